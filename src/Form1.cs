/*
 * Drives a wizard that installs a card printer driver, either on a local port or on a network
 * printer reached by IP address or by a shared-printer path. As the user moves forward, the page
 * handlers fill shared fields: the model label, the driver folder, the .inf name and the
 * connection type. When the installing page is displayed, it reads those fields and calls the
 * native installer DLL or the print-admin COM object. A printer label given on the command line
 * skips the introduction and the model choice. The process ends through Environment.Exit with 0,
 * with 1 when the installer reports 1, or with 2 on cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Management;
using PRNADMINLib;

namespace Printer_Wizard
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Page flow is introduction, then model and connection, then either the port page or the
		/// network page, then installing and finish. The selection page's NextPage is reassigned at
		/// run time, so the designer value is only a default.
		/// </summary>
		private Divelements.WizardFramework.Wizard wizard1;
		private Divelements.WizardFramework.IntroductionPage introductionPage1;
		private Divelements.WizardFramework.FinishPage finishPage1;
		private Divelements.WizardFramework.WizardPage wizLocalPrinter;
		private Divelements.WizardFramework.WizardPage wizSelectPrinter;
		private Divelements.WizardFramework.WizardPage wizNetworkPrinter;
		private System.Windows.Forms.GroupBox gbxSelectPrinter;
		private System.Windows.Forms.Label lblSelectPrinterType;
		private System.Windows.Forms.ComboBox cboPrinterSelect;
		private System.Windows.Forms.GroupBox gbxSelectConnection;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.RadioButton rdoLocal;
		private System.Windows.Forms.RadioButton rdoNetwork;
		/// <summary>
		/// Static because Main sets it from the command line before any form exists. Afterwards it
		/// holds the display label of the chosen model, which getPrinterInfo and the help link
		/// match exactly.
		/// </summary>
		public static string m_Printer = "";
		private System.Windows.Forms.ComboBox cboPorts;
        private Divelements.WizardFramework.InformationBox informationBox1;
		private Divelements.WizardFramework.WizardPage wizInstallingPrinter;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.RadioButton rdoIP;
		private System.Windows.Forms.LinkLabel linkIPAddressHelp;
        private System.Windows.Forms.TextBox txtIPAddress;
		private System.Windows.Forms.RadioButton rdoUNC;
		private System.Windows.Forms.TextBox txtNetLocation;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.HelpProvider helpProvider1;
		

		/// <summary>
		/// Sequential layout keeps the declared field order when the object is marshaled to
		/// fnInstallPrinter, so the fields must stay in this order.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
			public class PRINTERPROPS
		{
			public string pPrinter;
			public string pDriverPath;
			public string pInfFile;
			public string pInfUsb;
			public string pPort;
		}

		/// <summary>
		/// Sequential layout fixes the field order seen by fnAddGarderioTcpPort, so keep the fields
		/// in this order.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
			public class PORTMONPROPS
		{
			public string pMonitorName;
			public string pPortName;
			public string pHostName;
			public int iPort;
		}

		/// <summary>
		/// Both imports return an int status that addPrinter and addPort interpret. Neither call is
		/// wrapped in a helper, so each caller catches its own exceptions.
		/// </summary>
		[DllImport("fgfInst.dll")]
		public static extern int fnInstallPrinter(IntPtr Handle, ref PRINTERPROPS printerProps);
		[DllImport("fgfInst.dll")]
		public static extern int fnAddGarderioTcpPort(IntPtr Handle, ref PORTMONPROPS portMonProps);

		/// <summary>
		/// These three fields are filled by getPrinterInfo and copied into PRINTERPROPS by
		/// addPrinter.
		/// </summary>
		public string m_DriverPath = "";
		public string m_InfFile = "";
		public string m_InfUsb = "";
		/// <summary>
		/// Process exit code: it stays 0, becomes 1 when the installer returns 1, and becomes 2 on
		/// cancel.
		/// </summary>
		public int exitcode = 0;
		/// <summary>
		/// Holds "Local" or "Net", set when the user leaves the port page or the network page. It
		/// decides which install path runs and which page an error returns to.
		/// </summary>
		public string m_ConnectionType = "";
		private System.ComponentModel.Container components = null;
		
		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( components != null )
					components.Dispose();

			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
            this.wizard1 = new Divelements.WizardFramework.Wizard();
            this.label3 = new System.Windows.Forms.Label();
            this.wizNetworkPrinter = new Divelements.WizardFramework.WizardPage();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.txtNetLocation = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.rdoUNC = new System.Windows.Forms.RadioButton();
            this.linkIPAddressHelp = new System.Windows.Forms.LinkLabel();
            this.txtIPAddress = new System.Windows.Forms.TextBox();
            this.rdoIP = new System.Windows.Forms.RadioButton();
            this.wizInstallingPrinter = new Divelements.WizardFramework.WizardPage();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.finishPage1 = new Divelements.WizardFramework.FinishPage();
            this.wizSelectPrinter = new Divelements.WizardFramework.WizardPage();
            this.gbxSelectConnection = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rdoNetwork = new System.Windows.Forms.RadioButton();
            this.rdoLocal = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.gbxSelectPrinter = new System.Windows.Forms.GroupBox();
            this.lblSelectPrinterType = new System.Windows.Forms.Label();
            this.cboPrinterSelect = new System.Windows.Forms.ComboBox();
            this.wizLocalPrinter = new Divelements.WizardFramework.WizardPage();
            this.informationBox1 = new Divelements.WizardFramework.InformationBox();
            this.cboPorts = new System.Windows.Forms.ComboBox();
            this.introductionPage1 = new Divelements.WizardFramework.IntroductionPage();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.wizard1.SuspendLayout();
            this.wizNetworkPrinter.SuspendLayout();
            this.panel2.SuspendLayout();
            this.wizInstallingPrinter.SuspendLayout();
            this.wizSelectPrinter.SuspendLayout();
            this.gbxSelectConnection.SuspendLayout();
            this.panel1.SuspendLayout();
            this.gbxSelectPrinter.SuspendLayout();
            this.wizLocalPrinter.SuspendLayout();
            this.SuspendLayout();
            // 
            // wizard1
            // 
            this.wizard1.BannerImage = ((System.Drawing.Image)(resources.GetObject("wizard1.BannerImage")));
            this.wizard1.Controls.Add(this.label3);
            this.wizard1.Controls.Add(this.wizLocalPrinter);
            this.wizard1.Controls.Add(this.wizNetworkPrinter);
            this.wizard1.Controls.Add(this.wizSelectPrinter);
            this.wizard1.Controls.Add(this.introductionPage1);
            this.wizard1.Controls.Add(this.wizInstallingPrinter);
            this.wizard1.Controls.Add(this.finishPage1);
            this.wizard1.Location = new System.Drawing.Point(8, 8);
            this.wizard1.MarginImage = ((System.Drawing.Image)(resources.GetObject("wizard1.MarginImage")));
            this.wizard1.Name = "wizard1";
            this.wizard1.SelectedPage = this.wizNetworkPrinter;
            this.wizard1.TabIndex = 0;
            this.wizard1.Cancel += new System.EventHandler(this.wizard1_Cancel);
            this.wizard1.Finish += new System.EventHandler(this.wizard1_Finish);
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label3.Location = new System.Drawing.Point(16, 352);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(176, 8);
            this.label3.TabIndex = 1010;
            this.label3.Text = "Copyright Garderio Electronics, Inc. 2006 v1.4";
            // 
            // wizNetworkPrinter
            // 
            this.wizNetworkPrinter.Controls.Add(this.panel2);
            this.wizNetworkPrinter.Description = "You can specify a printer by entering the IP address of the printer, or by printe" +
                "r name.";
            this.wizNetworkPrinter.Location = new System.Drawing.Point(19, 73);
            this.wizNetworkPrinter.Name = "wizNetworkPrinter";
            this.wizNetworkPrinter.NextPage = this.wizInstallingPrinter;
            this.wizNetworkPrinter.PreviousPage = this.wizSelectPrinter;
            this.wizNetworkPrinter.Size = new System.Drawing.Size(459, 227);
            this.wizNetworkPrinter.TabIndex = 1008;
            this.wizNetworkPrinter.Text = "Specify a Printer";
            this.wizNetworkPrinter.BeforeDisplay += new System.EventHandler(this.wizNetworkPrinter_BeforeDisplay);
            this.wizNetworkPrinter.BeforeMoveNext += new Divelements.WizardFramework.WizardPageEventHandler(this.wizNetworkPrinter_BeforeMoveNext);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.txtNetLocation);
            this.panel2.Controls.Add(this.btnBrowse);
            this.panel2.Controls.Add(this.rdoUNC);
            this.panel2.Controls.Add(this.linkIPAddressHelp);
            this.panel2.Controls.Add(this.txtIPAddress);
            this.panel2.Controls.Add(this.rdoIP);
            this.panel2.Location = new System.Drawing.Point(8, 8);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(432, 160);
            this.panel2.TabIndex = 6;
            // 
            // label2
            // 
            this.label2.Enabled = false;
            this.label2.Location = new System.Drawing.Point(32, 136);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(144, 16);
            this.label2.TabIndex = 10;
            this.label2.Text = "Example: \\\\server\\printer";
            // 
            // txtNetLocation
            // 
            this.txtNetLocation.Location = new System.Drawing.Point(32, 104);
            this.txtNetLocation.Name = "txtNetLocation";
            this.txtNetLocation.Size = new System.Drawing.Size(184, 20);
            this.txtNetLocation.TabIndex = 9;
            this.txtNetLocation.Text = "";
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(224, 104);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(88, 20);
            this.btnBrowse.TabIndex = 8;
            this.btnBrowse.Text = "&Browse";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // rdoUNC
            // 
            this.rdoUNC.Location = new System.Drawing.Point(8, 72);
            this.rdoUNC.Name = "rdoUNC";
            this.rdoUNC.Size = new System.Drawing.Size(232, 24);
            this.rdoUNC.TabIndex = 7;
            this.rdoUNC.Text = "Connect to this Printer:";
            this.rdoUNC.CheckedChanged += new System.EventHandler(this.rdoUNC_CheckedChanged);
            // 
            // linkIPAddressHelp
            // 
            this.linkIPAddressHelp.Location = new System.Drawing.Point(224, 40);
            this.linkIPAddressHelp.Name = "linkIPAddressHelp";
            this.linkIPAddressHelp.Size = new System.Drawing.Size(192, 16);
            this.linkIPAddressHelp.TabIndex = 6;
            this.linkIPAddressHelp.TabStop = true;
            this.linkIPAddressHelp.Text = "How do I find my Printer IP address?";
            this.linkIPAddressHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkIPAddressHelp_LinkClicked);
            // 
            // txtIPAddress
            // 
            this.txtIPAddress.Location = new System.Drawing.Point(32, 40);
            this.txtIPAddress.Name = "txtIPAddress";
            this.txtIPAddress.Size = new System.Drawing.Size(176, 20);
            this.txtIPAddress.TabIndex = 5;
            this.txtIPAddress.Text = "";
            // 
            // rdoIP
            // 
            this.rdoIP.Location = new System.Drawing.Point(8, 8);
            this.rdoIP.Name = "rdoIP";
            this.rdoIP.Size = new System.Drawing.Size(200, 24);
            this.rdoIP.TabIndex = 0;
            this.rdoIP.Text = "Enter the IP address of the printer:";
            this.rdoIP.CheckedChanged += new System.EventHandler(this.rdoIP_CheckedChanged);
            // 
            // wizInstallingPrinter
            // 
            this.wizInstallingPrinter.Controls.Add(this.pictureBox1);
            this.wizInstallingPrinter.Description = "";
            this.wizInstallingPrinter.Location = new System.Drawing.Point(19, 73);
            this.wizInstallingPrinter.Name = "wizInstallingPrinter";
            this.wizInstallingPrinter.NextPage = this.finishPage1;
            this.wizInstallingPrinter.PreviousPage = this.wizSelectPrinter;
            this.wizInstallingPrinter.Size = new System.Drawing.Size(459, 227);
            this.wizInstallingPrinter.TabIndex = 1009;
            this.wizInstallingPrinter.Text = "Installing Printer";
            this.wizInstallingPrinter.AfterDisplay += new System.EventHandler(this.wizInstallingPrinter_AfterDisplay);
            this.wizInstallingPrinter.BeforeDisplay += new System.EventHandler(this.wizInstallingPrinter_BeforeDisplay);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(190, 96);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(79, 35);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // finishPage1
            // 
            this.finishPage1.FinishText = "You have successfully completed the Garderio Add Printer Wizard.";
            this.finishPage1.Location = new System.Drawing.Point(177, 66);
            this.finishPage1.Name = "finishPage1";
            this.finishPage1.Size = new System.Drawing.Size(307, 234);
            this.finishPage1.TabIndex = 1006;
            this.finishPage1.Text = "Completing the                        Garderio Add Printer Wizard";
            this.finishPage1.BeforeDisplay += new System.EventHandler(this.finishPage1_BeforeDisplay);
            // 
            // wizSelectPrinter
            // 
            this.wizSelectPrinter.Controls.Add(this.gbxSelectConnection);
            this.wizSelectPrinter.Controls.Add(this.gbxSelectPrinter);
            this.wizSelectPrinter.Description = "The wizard needs to know what type of printer to set up.";
            this.wizSelectPrinter.Location = new System.Drawing.Point(19, 73);
            this.wizSelectPrinter.Name = "wizSelectPrinter";
            this.wizSelectPrinter.NextPage = this.wizLocalPrinter;
            this.wizSelectPrinter.PreviousPage = this.introductionPage1;
            this.wizSelectPrinter.Size = new System.Drawing.Size(459, 227);
            this.wizSelectPrinter.TabIndex = 1005;
            this.wizSelectPrinter.Text = "Select Printer and Connection";
            this.wizSelectPrinter.Enter += new System.EventHandler(this.wizSelectPrinter_Enter);
            this.wizSelectPrinter.BeforeDisplay += new System.EventHandler(this.wizSelectPrinter_BeforeDisplay);
            this.wizSelectPrinter.BeforeMoveNext += new Divelements.WizardFramework.WizardPageEventHandler(this.wizSelectPrinter_BeforeMoveNext);
            // 
            // gbxSelectConnection
            // 
            this.gbxSelectConnection.Controls.Add(this.panel1);
            this.gbxSelectConnection.Controls.Add(this.label1);
            this.gbxSelectConnection.Location = new System.Drawing.Point(16, 104);
            this.gbxSelectConnection.Name = "gbxSelectConnection";
            this.gbxSelectConnection.Size = new System.Drawing.Size(424, 96);
            this.gbxSelectConnection.TabIndex = 3;
            this.gbxSelectConnection.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.rdoNetwork);
            this.panel1.Controls.Add(this.rdoLocal);
            this.panel1.Location = new System.Drawing.Point(8, 32);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(344, 56);
            this.panel1.TabIndex = 1;
            // 
            // rdoNetwork
            // 
            this.rdoNetwork.Location = new System.Drawing.Point(8, 32);
            this.rdoNetwork.Name = "rdoNetwork";
            this.rdoNetwork.Size = new System.Drawing.Size(336, 24);
            this.rdoNetwork.TabIndex = 1;
            this.rdoNetwork.Text = "A network printer, or a printer attached to another computer";
            // 
            // rdoLocal
            // 
            this.rdoLocal.Location = new System.Drawing.Point(8, 8);
            this.rdoLocal.Name = "rdoLocal";
            this.rdoLocal.Size = new System.Drawing.Size(288, 24);
            this.rdoLocal.TabIndex = 0;
            this.rdoLocal.Text = "Local Printer attached to this computer";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(312, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Select the type of Connection to the printer:";
            // 
            // gbxSelectPrinter
            // 
            this.gbxSelectPrinter.Controls.Add(this.lblSelectPrinterType);
            this.gbxSelectPrinter.Controls.Add(this.cboPrinterSelect);
            this.gbxSelectPrinter.Location = new System.Drawing.Point(16, 16);
            this.gbxSelectPrinter.Name = "gbxSelectPrinter";
            this.gbxSelectPrinter.Size = new System.Drawing.Size(424, 64);
            this.gbxSelectPrinter.TabIndex = 2;
            this.gbxSelectPrinter.TabStop = false;
            // 
            // lblSelectPrinterType
            // 
            this.lblSelectPrinterType.Location = new System.Drawing.Point(16, 16);
            this.lblSelectPrinterType.Name = "lblSelectPrinterType";
            this.lblSelectPrinterType.Size = new System.Drawing.Size(184, 16);
            this.lblSelectPrinterType.TabIndex = 3;
            this.lblSelectPrinterType.Text = "Select the type of printer to add:";
            // 
            // cboPrinterSelect
            // 
            this.cboPrinterSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboPrinterSelect.Location = new System.Drawing.Point(40, 32);
            this.cboPrinterSelect.Name = "cboPrinterSelect";
            this.cboPrinterSelect.Size = new System.Drawing.Size(208, 21);
            this.cboPrinterSelect.TabIndex = 2;
            this.cboPrinterSelect.SelectedIndexChanged += new System.EventHandler(this.cboPrinterSelect_SelectedIndexChanged);
            // 
            // wizLocalPrinter
            // 
            this.wizLocalPrinter.Controls.Add(this.informationBox1);
            this.wizLocalPrinter.Controls.Add(this.cboPorts);
            this.wizLocalPrinter.Description = "Computers communicate with Garderio printers through ports.";
            this.wizLocalPrinter.Location = new System.Drawing.Point(19, 73);
            this.wizLocalPrinter.Name = "wizLocalPrinter";
            this.wizLocalPrinter.NextPage = this.wizInstallingPrinter;
            this.wizLocalPrinter.PreviousPage = this.wizSelectPrinter;
            this.wizLocalPrinter.Size = new System.Drawing.Size(459, 227);
            this.wizLocalPrinter.TabIndex = 1007;
            this.wizLocalPrinter.Text = "Select a Printer Port";
            this.wizLocalPrinter.BeforeDisplay += new System.EventHandler(this.wizLocalPrinter_BeforeDisplay);
            this.wizLocalPrinter.BeforeMoveNext += new Divelements.WizardFramework.WizardPageEventHandler(this.wizLocalPrinter_BeforeMoveNext);
            // 
            // informationBox1
            // 
            this.informationBox1.Location = new System.Drawing.Point(24, 16);
            this.informationBox1.Name = "informationBox1";
            this.informationBox1.Size = new System.Drawing.Size(300, 40);
            this.informationBox1.TabIndex = 2;
            this.informationBox1.Text = "Select a Port from the list below and click next to continue.";
            // 
            // cboPorts
            // 
            this.cboPorts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboPorts.Location = new System.Drawing.Point(24, 64);
            this.cboPorts.Name = "cboPorts";
            this.cboPorts.Size = new System.Drawing.Size(152, 21);
            this.cboPorts.TabIndex = 0;
            // 
            // introductionPage1
            // 
            this.introductionPage1.IntroductionText = "This wizard helps you install a Garderio printer or make Garderio printer connections.";
            this.introductionPage1.Location = new System.Drawing.Point(177, 66);
            this.introductionPage1.Name = "introductionPage1";
            this.introductionPage1.NextPage = this.wizSelectPrinter;
            this.introductionPage1.Size = new System.Drawing.Size(307, 234);
            this.introductionPage1.TabIndex = 1004;
            this.introductionPage1.Text = "Welcome to the                       Garderio Add Printer Wizard";
            this.introductionPage1.BeforeDisplay += new System.EventHandler(this.introductionPage1_BeforeDisplay);
            // 
            // Form1
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(520, 382);
            this.Controls.Add(this.wizard1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Add Garderio Printer Wizard";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.wizard1.ResumeLayout(false);
            this.wizNetworkPrinter.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.wizInstallingPrinter.ResumeLayout(false);
            this.wizSelectPrinter.ResumeLayout(false);
            this.gbxSelectConnection.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.gbxSelectPrinter.ResumeLayout(false);
            this.wizLocalPrinter.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
		
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] parameters) 
		{
			//Debugging code to make sure parameters can be passed.
			System.Console.WriteLine("Number of command line parameters is {0}", parameters.Length); 
			// Each argument overwrites the previous one, so only the last is kept. For example,
			// passing "DTC550 Card Printer" preselects that model; with no arguments m_Printer
			// stays empty and the wizard starts at the introduction.
			foreach(string s in parameters) 
			{ 
				m_Printer = s; 
			} 

			Application.Run(new Form1());
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
			// A model given on the command line skips the introduction, hides the model group and
			// defaults to a local connection.
			if (m_Printer != "")
			{
				wizard1.SelectedPage = wizSelectPrinter;
				// With no previous page set, the user cannot go back to the introduction that was
				// skipped.
				wizSelectPrinter.PreviousPage = null;
				wizSelectPrinter.Text = "Local or Network Printer";
				gbxSelectPrinter.Visible = false;
				rdoLocal.Checked = true;
				getPrinterInfo(m_Printer);
			}
			else
			{
				wizard1.SelectedPage = introductionPage1;
			}
		}

		private void wizSelectPrinter_Enter(object sender, System.EventArgs e)
		{
		
		}

		private void wizSelectPrinter_BeforeMoveNext(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Routes to the port page or the network page according to the connection choice.
			if (rdoLocal.Checked)
			{
				this.wizSelectPrinter.NextPage = wizLocalPrinter;
			}
			else
			{
				this.wizSelectPrinter.NextPage = wizNetworkPrinter;
			}
			
		}

		private void wizSelectPrinter_BeforeDisplay(object sender, System.EventArgs e)
		{

			// Resets to the local option each time the page is shown, then lists only the models
			// whose .inf file isInstalledPath finds on disk.
			rdoLocal.Checked = true;
			cboPrinterSelect.Items.Clear();
			if (isPrinterInstalled("DTC400"))
			{
				cboPrinterSelect.Items.Add("DTC400 Card Printer");
			}
			if (isPrinterInstalled("DTC550"))
			{
				cboPrinterSelect.Items.Add("DTC550 Card Printer");
			}
			if (isPrinterInstalled("HDP600"))
			{
				cboPrinterSelect.Items.Add("HDP600 Card Printer");
			}
			if (isPrinterInstalled("HDP600CR100"))
			{
				cboPrinterSelect.Items.Add("HDP600 CR100 Card Printer");
			}
			// Setting the index raises SelectedIndexChanged, which loads the paths for the model in
			// use, or for the first model found while none is in use.
			cboPrinterSelect.SelectedIndex = m_Printer == "" ? 0 : cboPrinterSelect.Items.IndexOf(m_Printer);
		}

 		private void wizLocalPrinter_BeforeMoveNext(object sender, System.ComponentModel.CancelEventArgs e)
		{
			m_ConnectionType = "Local" ;
		}

		private void wizLocalPrinter_BeforeDisplay(object sender, System.EventArgs e)
		{
			//Clear list, load with virtual USB port and Physical Ports.
			cboPorts.Items.Clear();
			// USB: is always offered first and is the default selection. Each parallel port
			// reported by WMI follows, with a colon appended to its Name.
			cboPorts.Items.Add("USB:");			
			string query = "SELECT * FROM Win32_ParallelPort";
			ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
			ManagementObjectCollection queryCollection = searcher.Get();
			foreach (ManagementObject mo in queryCollection)
			{
				cboPorts.Items.Add(mo.Properties["Name"].Value.ToString() + ":");
			}
			// Disposes the WMI collection and searcher once the loop has copied the names.
			queryCollection.Dispose();
			searcher.Dispose();
			cboPorts.SelectedIndex = 0;
		}

		#region Browse
		/// <summary>
		/// Relabels the dialog's OK button as soon as the dialog reports it is initialized.
		/// </summary>
		private void InitializedEvent(ShellLib.ShellBrowseForFolderDialog sender, ShellLib.ShellBrowseForFolderDialog.InitializedEventArgs args)
		{
			//Set the OK text
			sender.SetOkText(args.hwnd, "OK");
		}


		private void IUnknownEvent(ShellLib.ShellBrowseForFolderDialog sender, ShellLib.ShellBrowseForFolderDialog.IUnknownEventArgs args)
		{
			//Set up to ONLY allow bmp and txt files to be shown
			if (args.iunknown == IntPtr.Zero)
			{
				return;
			}

			// QueryInterface adds a reference to the returned pointer, so it is released once the
			// typed wrapper has been obtained.
			IntPtr punkFolderFilterSite;
			Marshal.QueryInterface(args.iunknown, ref ShellLib.ShellGUIDs.IID_IFolderFilterSite, out punkFolderFilterSite);
			object obj = Marshal.GetTypedObjectForIUnknown(punkFolderFilterSite, ShellLib.ShellFunctions.GetFolderFilterSiteType());
			Marshal.Release(punkFolderFilterSite);
			ShellLib.IFolderFilterSite FilterSite = (ShellLib.IFolderFilterSite) obj;

			ShellLib.FilterByExtension Filter = new ShellLib.FilterByExtension();
			Filter.ValidExtension = new string[] {"bmp", "txt"};
			FilterSite.SetFilter(Filter);
		}


		/// <summary>
		/// Asks the desktop folder for the selection's display name and disables OK when that name
		/// equals C:\TEMP, compared case-insensitively by upper-casing both sides. Any other
		/// selection leaves the OK state unchanged.
		/// </summary>
		private void SelChangedEvent(ShellLib.ShellBrowseForFolderDialog sender,ShellLib.ShellBrowseForFolderDialog.SelChangedEventArgs args)
		{
			//Check for any restricted directories
			string name;
			ShellLib.IShellFolder s = ShellLib.ShellFunctions.GetDesktopFolder();
			ShellLib.ShellApi.STRRET str;

			s.GetDisplayNameOf( args.pidl, 0x8000, out str );

			ShellLib.ShellApi.StrRetToBSTR( ref str, IntPtr.Zero, out name );
			if(name.ToUpper() == "C:\\TEMP".ToUpper())
			{
				sender.EnableOk(args.hwnd, false);
			}
		}

		//Something bad happened -tell the user
		private int ValidateFailedEvent(ShellLib.ShellBrowseForFolderDialog sender, ShellLib.ShellBrowseForFolderDialog.ValidateFailedEventArgs args)
		{
			// Shows the text the user typed that the dialog rejected, then returns 1 as the
			// handler's result.
			MessageBox.Show("You have written: " + args.invalidSel + "\nThis is not valid, please try again.");
			return 1;
		}

		/// <summary>
		/// Opens the shell browse dialog limited to printers and rooted at the Network folder,
		/// wiring the four handlers above. It returns the chosen printer's full name, or an empty
		/// string on cancel.
		/// </summary>
		private string ShowBrowseDialog()
		{
			//Create the dialog
			ShellLib.ShellBrowseForFolderDialog dlg = new ShellLib.ShellBrowseForFolderDialog();
			//Set owner
			dlg.hwndOwner = this.Handle;
			//Set to browse for printers on the network
			dlg.DetailsFlags = ShellLib.ShellBrowseForFolderDialog.BrowseInfoFlag.BIF_BROWSEFORPRINTER;
			dlg.RootType = ShellLib.ShellBrowseForFolderDialog.RootTypeOptions.BySpecialFolder;
			dlg.RootSpecialFolder = ShellLib.ShellApi.CSIDL.CSIDL_NETWORK;
			
			//Add event handlers
			dlg.OnInitialized += new ShellLib.ShellBrowseForFolderDialog.InitializedHandler(InitializedEvent);
			dlg.OnIUnknown += new ShellLib.ShellBrowseForFolderDialog.IUnknownHandler(IUnknownEvent);
			dlg.OnSelChanged += new ShellLib.ShellBrowseForFolderDialog.SelChangedHandler(this.SelChangedEvent);
			dlg.OnValidateFailed += new ShellLib.ShellBrowseForFolderDialog.ValidateFailedHandler(this.ValidateFailedEvent);
			//Display it
			dlg.ShowDialog();

			//OK or Cancel?
			if (dlg.cancel)
			{
				return "";
			}
			else
			{
				return dlg.FullName;
			}
		}
		#endregion
		private void wizNetworkPrinter_BeforeMoveNext(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Set before validation, so it is already "Net" even when the move is cancelled.
			m_ConnectionType = "Net";
			
			//Make sure they have entered the Path to the printer.
			if (this.txtNetLocation.Text == "" && this.txtIPAddress.Text == "")
			{
				MessageBox.Show("You must enter a printer address before continuing", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Cancel = true;
			}
		}

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			// A cancelled browse returns an empty string, so it clears any path already in the
			// box.
			this.txtNetLocation.Text = this.ShowBrowseDialog();
		}

		/// <summary>
		/// The two radio buttons share panel2, so checking one unchecks the other and both handlers
		/// fire. Each handler enables only its own inputs.
		/// </summary>
		private void rdoIP_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.rdoIP.Checked)
			{
				txtIPAddress.Enabled = true;
			}
			else
			{
				txtIPAddress.Enabled = false;
			}
		}

		private void rdoUNC_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rdoUNC.Checked)
			{
				txtNetLocation.Enabled = true;
				btnBrowse.Enabled = true;
			}
			else
			{
				txtNetLocation.Enabled = false;
				btnBrowse.Enabled = false;
			}
		}

		private void wizNetworkPrinter_BeforeDisplay(object sender, System.EventArgs e)
		{
			// Resets to the IP option each time the page appears. rdoIP's handler enables its box,
			// but the path box and Browse are disabled here directly because rdoUNC may already be
			// unchecked and then raises no event.
			rdoIP.Checked = true;
			txtNetLocation.Enabled = false;
			btnBrowse.Enabled = false;
		}

		private void linkIPAddressHelp_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			String ApplicationPath = AppDomain.CurrentDomain.BaseDirectory;
			String strHelpFile = "";

			// Picks the help topic from the model label; the two HDP600 labels share one topic.
			// Any other label leaves the topic empty, so hh.exe receives the .chm path followed by
			// an empty topic.
			switch (m_Printer)
			{
				case "DTC550 Card Printer":
					strHelpFile = "DTC550_Help.htm";
					break;
				case "DTC400 Card Printer":
					strHelpFile = "DTC400_Help.htm";
					break;
				case "HDP600 Card Printer":
					strHelpFile = "HDP600_Help.htm";
					break;
				case "HDP600OS Card Printer":
					strHelpFile = "HDP600_Help.htm";
					break;
			}
			// Launches the HTML Help viewer from the Windows folder with "<app
			// folder>Add_Printer.chm::<topic>"; for the DTC550 the topic is DTC550_Help.htm.
			System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo();

			//Use the HTML Help executable
			psi.FileName = System.Environment.GetEnvironmentVariable("windir") + "\\hh.exe";

			//Provide the help topic as command line arg
			psi.Arguments = ApplicationPath + "Add_Printer.chm::" + strHelpFile; 

			//Start the process
			System.Diagnostics.Process proc = new System.Diagnostics.Process();
			proc.StartInfo = psi;
			proc.Start();
		}

		/// <summary>
		/// Copies the model fields and the given port into PRINTERPROPS and calls the native
		/// installer. Codes 0 and 1 count as success, and 1 also sets exitcode to 1. Any other
		/// code, or an exception, shows a message, returns the wizard to the network or port page
		/// according to m_ConnectionType, and returns false.
		/// </summary>
		private bool addPrinter(string strPort)
		{
			int message;
			PRINTERPROPS printerProps = new PRINTERPROPS();

			printerProps.pPrinter = m_Printer;
			printerProps.pDriverPath = m_DriverPath;
			printerProps.pInfFile = m_InfFile;
			printerProps.pInfUsb = m_InfUsb;
			printerProps.pPort = strPort;

			// call printer driver installation dll
			try 
			{
				message = fnInstallPrinter(this.Handle, ref printerProps);
				if (message != 0 && message != 1)
				{
			 		MessageBox.Show("An error occurred adding the Printer. \nPlease verify that the printer is turned on and try again. \nMessagecode = " + message.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				 	if (m_ConnectionType == "Net")
					{
						wizard1.SelectedPage = wizNetworkPrinter;
					}
					else
					{
						wizard1.SelectedPage = wizLocalPrinter;
					}
					return false;
				}
				else
				{
					if (message == 1)
					{
						this.exitcode = 1;
					}
				}
				return true;
			}
			catch( System.Exception except) 
			{ 
				MessageBox.Show("An error occurred adding the Printer. \n" + except.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				wizard1.SelectedPage = m_ConnectionType == "Net" ? wizNetworkPrinter : wizLocalPrinter;
				return false;
			}
		}

		/// <summary>
		/// Adds a connection to a shared printer through the PRNADMIN print-master object.
		/// Exceptions are left to the caller, which reports them.
		/// </summary>
		private void addUNCPrinter(string strPrinterPath)
		{

			IPrintMaster p = new PrintMasterClass();

			p.PrinterConnectionAdd(strPrinterPath);
		}

		/// <summary>
		/// Creates a TCP/IP port through the native installer, always on port number 5400. It
		/// returns 0 on success and 1 for 0xB7, which the message treats as a port already existing
		/// for this host. Any other code, or an exception, shows a message, returns to the network
		/// page and gives -1. Code 1 is silent, so the caller installs onto the existing port.
		/// </summary>
		private int addPort(string strHostName)
		{
			PORTMONPROPS portMonProps = new PORTMONPROPS();
			int functionReturnValue, error;
			string msg;

			portMonProps.pMonitorName = "Garderio TCP/IP Printer Port";
			// wizInstallingPrinter_AfterDisplay builds the same prefixed name as the port for
			// addPrinter, so both strings must stay identical. For example, host prn1 becomes the
			// prefix followed by prn1.
			portMonProps.pPortName = "DORSALIA::" + strHostName;
			portMonProps.iPort = 5400;  //always use 5400 for the port number.
			portMonProps.pHostName = strHostName;

			// call function in Installer
			try
			{
				error = fnAddGarderioTcpPort(this.Handle, ref portMonProps);
				if (error != 0)
				{
					switch (error)
					{
						case 0xB7:
							functionReturnValue = 1;
							msg = "A port already exists with this IP address. \nPlease check the IP address of your printer and try again.";
							break;
						default:
							msg = "An error occurred adding the port monitor. \nPlease verify your information and try again.\nError code = " + error;
							functionReturnValue = -1;
							break;
						
					}					

					if (functionReturnValue == -1)
					{
						MessageBox.Show(msg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						wizard1.SelectedPage = wizNetworkPrinter;
					}
				}
				else
				{
					return 0;
				}
				return functionReturnValue;
			}
			catch( System.Exception except) 
			{ 
				MessageBox.Show("An error occurred adding the port monitor. \n" + except.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				wizard1.SelectedPage = wizNetworkPrinter;
				return -1;
			}
		}

		/// <summary>
		/// Maps a model label to its driver folder and .inf name under the common application data
		/// folder. For example, "DTC400 Card Printer" gives the DTC400\installNT folder and
		/// DT400NT.inf, and m_InfUsb is always cleared. A label not listed leaves all four fields
		/// as they were.
		/// </summary>
		private void getPrinterInfo(string strPrinterName)
		{
			//Get the common application data folder that holds the driver files.
			String AppPath;
			AppPath = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);

			switch (strPrinterName)
			{
				case "DTC550 Card Printer":
					m_Printer = "DTC550 Card Printer";
					m_DriverPath = AppPath + "\\Garderio\\Printer Driver Software\\DTC550\\installNT";
					m_InfFile = "DTC550.inf";
					m_InfUsb = "";
					break;
				case "HDP600 Card Printer":
					m_Printer = "HDP600 Card Printer";
					m_DriverPath = AppPath + "\\Garderio\\Printer Driver Software\\HDP600\\installNT";
					m_InfFile = "HDP600.inf";
					m_InfUsb = "";
					break;
				case "DTC400 Card Printer":
					m_Printer = "DTC400 Card Printer";
					m_DriverPath = AppPath + "\\Garderio\\Printer Driver Software\\DTC400\\installNT";
					m_InfFile = "DT400NT.inf";
					m_InfUsb = "";
					break;
				case "HDP600 CR100 Card Printer":
					m_Printer = "HDP600 CR100 Card Printer";
					m_DriverPath = AppPath + "\\Garderio\\Printer Driver Software\\HDP600CR100\\installNT";
					m_InfFile = "HDPCR100.inf";
					m_InfUsb = "";
					break;
			}
			return;
		}

		/// <summary>
		/// Runs the install once this page is shown. For an IP address it creates the port, then
		/// installs the driver on it; for a path it adds a printer connection; for a local printer
		/// it installs on the selected port. Success moves to the finish page; on failure the
		/// helpers have already moved back to the input page.
		/// </summary>
		private void wizInstallingPrinter_AfterDisplay(object sender, System.EventArgs e)
		{
			if (m_ConnectionType == "Net")
			{
				if (rdoIP.Checked)
				{
					// With an empty IP box no step runs, and the wizard stays on this page.
					if (txtIPAddress.Text != "")
					{
						int portResult;
						portResult = addPort(txtIPAddress.Text);
						// A result of 1 means the port already existed; the driver is still
						// installed onto it.
						if (portResult ==0 || portResult==1)
						{
							if (addPrinter("DORSALIA::" + txtIPAddress.Text))
							{
								wizard1.SelectedPage = finishPage1;					
							}
						}
					}
				}
				else
				{
					if (txtNetLocation.Text != "")
					{
						try
						{
							addUNCPrinter(txtNetLocation.Text);
							wizard1.SelectedPage = finishPage1;
						}
						catch( System.Exception except) 
						{ 
							MessageBox.Show("An error occurred connecting to the Printer. \n" + except.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							wizard1.SelectedPage = wizNetworkPrinter;
						}
					}
					else
					{
						// An empty path sends the user back to enter one.
						wizard1.SelectedPage = wizNetworkPrinter;
					}
				}
			}
			else
			{
				if (addPrinter(cboPorts.SelectedItem.ToString()))
				{
					wizard1.SelectedPage = finishPage1;
				}
			}
		}

		/// <summary>
		/// Exits with 0, or with 1 when addPrinter received code 1 from the installer.
		/// </summary>
		private void wizard1_Finish(object sender, System.EventArgs e)
		{
			Environment.Exit(this.exitcode);
		}

		/// <summary>
		/// Treats a model as installed when its .inf exists in the same folder getPrinterInfo uses.
		/// Only these four short prefixes are mapped, and they are not the combo labels.
		/// </summary>
		private bool isPrinterInstalled(string strPrinterPrefix)
		{

			//Check to see if each Printer is installed.
			String isInstalledPath = "";
			String AppPath;

			AppPath = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);

			switch (strPrinterPrefix)
			{
				case "DTC550":
					isInstalledPath = AppPath + "\\Garderio\\Printer Driver Software\\DTC550\\InstallNT\\DTC550.inf";
					break;
				case "DTC400":
					isInstalledPath = AppPath + "\\Garderio\\Printer Driver Software\\DTC400\\InstallNT\\DT400NT.inf";
					break;
				case "HDP600":
					isInstalledPath = AppPath + "\\Garderio\\Printer Driver Software\\HDP600\\InstallNT\\HDP600.inf";
					break;
				case "HDP600CR100":
					isInstalledPath = AppPath + "\\Garderio\\Printer Driver Software\\HDP600CR100\\InstallNT\\HDPCR100.inf";
					break;
			}
			
			FileInfo f = new FileInfo(isInstalledPath);
					
			if (f.Exists)
			{
				return true;
			}
			return false;
		}

		private void cboPrinterSelect_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Loads the paths for the newly selected label, so addPrinter installs that model.
			getPrinterInfo(cboPrinterSelect.SelectedItem.ToString());
		}

		private void wizard1_Cancel(object sender, System.EventArgs e)
		{
			// Code 2 distinguishes a cancel from the finish codes 0 and 1.
			exitcode = 2;
			Environment.Exit(this.exitcode);
		}

		private void wizInstallingPrinter_BeforeDisplay(object sender, System.EventArgs e)
		{
		
		}

		private void introductionPage1_BeforeDisplay(object sender, System.EventArgs e)
		{
		
		}

		private void finishPage1_BeforeDisplay(object sender, System.EventArgs e)
		{
		
		}
	}
}
