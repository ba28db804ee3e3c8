/*
 * Drives the printer wizard form through the buttons a user would press and checks the pages,
 * fields and dialogs that result. WizardRun builds the form, shows it and pumps its message loop,
 * while a timer answers each modal dialog, so a click that opens one still returns. WizardTests
 * writes driver folders and WMI instance files before each test and deletes them afterwards.
 * Driver is the entry point for a child process, which RunDriver starts for outcomes that end the
 * process, launch the help viewer or need a folder without the installer libraries.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Divelements.WizardFramework;
using Xunit;

namespace Printer_Wizard.Tests
{
	/// <summary>
	/// Form1 as the program starts it, used through the wizard's own buttons. Each modal form that
	/// it opens is kept in Dialog and handed to Answer, which closes it unless a test says otherwise.
	/// </summary>
	class WizardRun
	{
		public const string Next = "&Next >", Back = "< &Back";
		public readonly Form1 Form;
		public readonly Wizard Wizard;
		public Form Dialog;
		/// <summary>
		/// Runs on the timer tick, inside whatever modal loop is running, and must close or accept
		/// the dialog, or the click that opened it never returns.
		/// </summary>
		public Action<Form> Answer = dialog => dialog.Close();

		public WizardRun(string model)
		{
			// Set before Form1 is constructed: an empty model opens on the welcome page, while a
			// model name opens on its connection page.
			Form1.m_Printer = model;
			Form = new Form1();
			Wizard = (Wizard)Form.Controls[0];
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
			timer.Tick += delegate
			{
				// The last dialog handed to Answer is skipped, so a dialog that Answer leaves open
				// is not answered again on each 50 ms tick.
				Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != Form && f != Dialog && f.Visible);
				if (dialog != null)
					Answer(Dialog = dialog);
			};
			// The timer is disposed with the form, so it stops polling for dialogs once a test
			// throws the form away.
			Form.Disposed += delegate { timer.Dispose(); };
			timer.Start();
			Form.Show();
			Pump();
		}

		public T Find<T>(string name) where T : Control
		{
			// Searches nested controls too, so hidden fields on other pages are found; no match
			// throws instead of returning null.
			return (T)Form.Controls.Find(name, true)[0];
		}

		public Button Button(string text)
		{
			// The Next button's text becomes "&Finish" on a finish page, so Button("&Finish")
			// finds that same button.
			return Wizard.Controls.OfType<Button>().First(b => b.Text == text);
		}

		public void Click(string text)
		{
			Button(text).PerformClick();
			Pump();
		}

		/// <summary>
		/// About 300 ms of message handling, long enough for the wizard's BeginInvoke of
		/// AfterDisplay and for a timer tick to run.
		/// </summary>
		public static void Pump()
		{
			for (int i = 0; i < 30; i++)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}
	}

	/// <summary>
	/// Runs the wizard in a process of its own for what ends the process or starts another:
	/// "cancel", "finish" (a local install, then Finish) and "help" (the IP-address help link);
	/// and for an install that can't load the installer libraries: "local", "ip" or "unc" (a shared
	/// printer) installs, then prints the message's title and the page that the wizard is on.
	/// </summary>
	static class Driver
	{
		static void Main(string[] args)
		{
			WizardRun run = new WizardRun(args.Length > 1 ? args[1] : "");
			if (args[0] == "cancel")
				run.Click("Cancel");
			if (args[0] == "finish")
			{
				// Welcome page to printer page, to port page, to the finish page after the
				// install, as in the local-install test.
				for (int page = 0; page < 3; page++)
					run.Click(WizardRun.Next);
				run.Click("&Finish");
			}
			if (args[0] == "help")
			{
				run.Find<RadioButton>("rdoNetwork").PerformClick();
				run.Click(WizardRun.Next);
				LinkLabel link = run.Find<LinkLabel>("linkIPAddressHelp");
				// OnLinkClicked is protected, so it is called through reflection to raise
				// LinkClicked for the label's first link.
				typeof(LinkLabel).GetMethod("OnLinkClicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
					.Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
			}
			if (args[0] == "local" || args[0] == "ip" || args[0] == "unc")
			{
				run.Click(WizardRun.Next);
				if (args[0] != "local")
					run.Find<RadioButton>("rdoNetwork").PerformClick();
				run.Click(WizardRun.Next);
				if (args[0] == "unc")
					run.Find<RadioButton>("rdoUNC").PerformClick();
				// Both address fields are filled whatever the connection type, because Find
				// reaches them even when they are disabled or hidden.
				run.Find<TextBox>("txtIPAddress").Text = "127.0.0.1";
				run.Find<TextBox>("txtNetLocation").Text = "\\\\server\\printer";
				run.Click(WizardRun.Next);
				// Prints the dialog's title and the current page, e.g. "Error: Specify a Printer"
				// when a network install fails.
				Console.WriteLine(run.Dialog.Text + ": " + run.Wizard.SelectedPage.Text);
			}
		}
	}

	public class WizardTests : IDisposable
	{
		/// <summary>
		/// Driver folders are created under the machine-wide common application data folder, and
		/// Dispose deletes the whole tree after every test.
		/// </summary>
		static readonly string Garderio = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Garderio");
		static readonly string WmiData = Path.Combine(Path.GetTempPath(), "Printer_Wizard.Tests.wmi");
		WizardRun run;

		public WizardTests()
		{
			InstallDriver("DTC400", "DT400NT.inf");
			InstallDriver("HDP600", "HDP600.inf");
			Directory.CreateDirectory(WmiData);
			// ManagementObjectSearcher reads <class>.txt from the folder this variable names, so a
			// test lists parallel ports by writing a file there.
			Environment.SetEnvironmentVariable("WMI_DATA", WmiData);
		}

		public void Dispose()
		{
			if (run != null)
				run.Form.Dispose();
			Directory.Delete(Garderio, true);
			Directory.Delete(WmiData, true);
		}

		static void InstallDriver(string model, string inf)
		{
			string folder = Path.Combine(Garderio, "Printer Driver Software", model, "InstallNT");
			Directory.CreateDirectory(folder);
			// An empty .inf file is enough for the model to be listed; deleting it makes the
			// install fail.
			File.WriteAllText(Path.Combine(folder, inf), "");
		}

		static Process RunDriver(string scenario, string model, string folder = null)
		{
			folder = folder ?? AppDomain.CurrentDomain.BaseDirectory;
			// The current process's executable is started with the Driver assembly as its first
			// argument, so the scenario and model reach Driver.Main as args[0] and args[1].
			ProcessStartInfo start = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName,
				"\"" + Path.Combine(folder, Path.GetFileName(typeof(Driver).Assembly.Location)) + "\" " + scenario + " \"" + model + "\"");
			start.UseShellExecute = false;
			start.WorkingDirectory = folder;
			start.RedirectStandardOutput = true;
			// The child's windir points at the test output folder, not the system one.
			start.EnvironmentVariables["windir"] = AppDomain.CurrentDomain.BaseDirectory;
			return Process.Start(start);
		}

		string PageText
		{
			get { return run.Wizard.SelectedPage.Text; }
		}

		void ToNetworkPage()
		{
			run = new WizardRun("");
			run.Click(WizardRun.Next);
			run.Find<RadioButton>("rdoNetwork").PerformClick();
			run.Click(WizardRun.Next);
		}

		[Fact]
		public void WelcomeNextListsEachInstalledModelOnceAndKeepsTheChosenOne()
		{
			run = new WizardRun("");
			Assert.IsType<IntroductionPage>(run.Wizard.SelectedPage);
			run.Click(WizardRun.Next);
			ComboBox models = run.Find<ComboBox>("cboPrinterSelect");
			Assert.Equal("Select Printer and Connection", PageText);
			// Each installed model appears once, and the first is selected, with its driver folder
			// and .inf file recorded.
			Assert.Equal(new[] { "DTC400 Card Printer", "HDP600 Card Printer" }, models.Items.Cast<string>());
			Assert.Equal("DTC400 Card Printer", models.SelectedItem);
			Assert.EndsWith("\\DTC400\\installNT", run.Form.m_DriverPath);
			Assert.Equal("DT400NT.inf", run.Form.m_InfFile);
			Assert.True(run.Find<RadioButton>("rdoLocal").Checked);

			models.SelectedIndex = 1;
			run.Click(WizardRun.Next);
			// Back to the printer page must keep the list unchanged and the model chosen before
			// Next.
			run.Click(WizardRun.Back);
			Assert.Equal(new[] { "DTC400 Card Printer", "HDP600 Card Printer" }, models.Items.Cast<string>());
			Assert.Equal("HDP600 Card Printer", models.SelectedItem);
			Assert.Equal("HDP600.inf", run.Form.m_InfFile);
		}

		[Fact]
		public void StartWithAModelOpensOnTheConnectionPageForThatModel()
		{
			run = new WizardRun("HDP600 Card Printer");
			Assert.Equal("Local or Network Printer", PageText);
			Assert.False(run.Find<GroupBox>("gbxSelectPrinter").Visible);
			Assert.False(run.Button(WizardRun.Back).Enabled);
			Assert.Equal("HDP600 Card Printer", Form1.m_Printer);
			Assert.EndsWith("\\HDP600\\installNT", run.Form.m_DriverPath);
			Assert.Equal("HDP600.inf", run.Form.m_InfFile);
		}

		[Fact]
		public void LocalInstallListsUsbThenTheParallelPortsAndCompletes()
		{
			// One line per port; the wizard appends a colon and lists USB first.
			File.WriteAllLines(Path.Combine(WmiData, "Win32_ParallelPort.txt"), new[] { "LPT1", "LPT2" });
			run = new WizardRun("");
			run.Click(WizardRun.Next);
			run.Click(WizardRun.Next);
			ComboBox ports = run.Find<ComboBox>("cboPorts");
			Assert.Equal(new[] { "USB:", "LPT1:", "LPT2:" }, ports.Items.Cast<string>());
			Assert.Equal("USB:", ports.SelectedItem);
			run.Click(WizardRun.Next);
			Assert.IsType<FinishPage>(run.Wizard.SelectedPage);
		}

		[Fact]
		public void InstallErrorShowsAMessageAndGoesBackToThePortPage()
		{
			run = new WizardRun("");
			run.Click(WizardRun.Next);
			run.Click(WizardRun.Next);
			// Deleting the .inf after the port page makes the install fail, and the test expects
			// an "Error" dialog and a return to the port page.
			File.Delete(Path.Combine(Garderio, "Printer Driver Software", "DTC400", "InstallNT", "DT400NT.inf"));
			run.Click(WizardRun.Next);
			Assert.Equal("Error", run.Dialog.Text);
			Assert.Equal("Select a Printer Port", PageText);

			// Without the installer libraries, a local install, an install by IP address and a
			// connection to a shared printer show a message and go back to the port page too.
			string noLibrary = Path.Combine(Path.GetTempPath(), "Printer_Wizard.Tests.nolib");
			Directory.CreateDirectory(noLibrary);
			// Copies every file except the two installer libraries, so the child runs without
			// them.
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
				if (Path.GetFileName(file) != "libfgfInst.so" && Path.GetFileName(file) != "PRNADMINLib.dll")
					File.Copy(file, Path.Combine(noLibrary, Path.GetFileName(file)), true);
			Assert.EndsWith("Error: Select a Printer Port", RunDriver("local", "", noLibrary).StandardOutput.ReadToEnd().Trim());
			Assert.EndsWith("Error: Specify a Printer", RunDriver("ip", "", noLibrary).StandardOutput.ReadToEnd().Trim());
			Assert.EndsWith("Error: Specify a Printer", RunDriver("unc", "", noLibrary).StandardOutput.ReadToEnd().Trim());
			Directory.Delete(noLibrary, true);
		}

		[Fact]
		public void InstallByIpAddressAddsThePortThenReusesIt()
		{
			// The second pass installs on the same address after the first has finished.
			for (int install = 0; install < 2; install++)
			{
				ToNetworkPage();
				Assert.Equal("Specify a Printer", PageText);
				Assert.True(run.Find<RadioButton>("rdoIP").Checked);
				Assert.False(run.Find<TextBox>("txtNetLocation").Enabled);
				Assert.False(run.Find<Button>("btnBrowse").Enabled);
				run.Find<TextBox>("txtIPAddress").Text = "127.0.0.1";
				run.Click(WizardRun.Next);
				Assert.IsType<FinishPage>(run.Wizard.SelectedPage);
				run.Form.Dispose();
			}
		}

		[Fact]
		public void SharedPrinterIsTypedOrPickedWithBrowseThenConnected()
		{
			ToNetworkPage();
			run.Find<RadioButton>("rdoUNC").PerformClick();
			TextBox path = run.Find<TextBox>("txtNetLocation");
			Assert.False(run.Find<TextBox>("txtIPAddress").Enabled);
			Assert.True(path.Enabled);
			Button browse = run.Find<Button>("btnBrowse");
			bool okOnTemp = true;
			run.Answer = dialog =>
			{
				dialog.Controls.OfType<TextBox>().Single().Text = "C:\\TEMP";
				// Records whether OK is enabled for a local folder path, then enters a share path
				// and accepts it.
				okOnTemp = ((Button)dialog.AcceptButton).Enabled;
				dialog.Controls.OfType<TextBox>().Single().Text = "\\\\server\\printer";
				((Button)dialog.AcceptButton).PerformClick();
			};
			browse.PerformClick();
			Assert.False(okOnTemp);
			Assert.Equal("\\\\server\\printer", path.Text);
			// Cancelling the browse dialog is expected to clear the path.
			run.Answer = dialog => ((Button)dialog.CancelButton).PerformClick();
			browse.PerformClick();
			Assert.Equal("", path.Text);

			path.Text = "\\\\server\\printer";
			run.Click(WizardRun.Next);
			Assert.IsType<FinishPage>(run.Wizard.SelectedPage);
		}

		[Fact]
		public void NextWithNoPrinterAddressShowsAMessageAndStays()
		{
			ToNetworkPage();
			run.Click(WizardRun.Next);
			Assert.Equal("Error", run.Dialog.Text);
			Assert.Equal("Specify a Printer", PageText);
		}

		[Fact]
		public void HelpLinkOpensTheTopicOfTheModelInUse()
		{
			InstallDriver("DTC550", "DTC550.inf");
			Process driver = RunDriver("help", "DTC550 Card Printer");
			string output = driver.StandardOutput.ReadToEnd();
			// The help viewer's line in the child's output gives the help file in the test folder
			// and the topic built from the model's name.
			Assert.Contains("help file " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Add_Printer.chm") + ", topic DTC550_Help.htm", output);
		}

		[Fact]
		public void FinishAndCancelTellTheCallerTheOutcome()
		{
			Process finish = RunDriver("finish", "");
			Assert.Contains("installed printer \"DTC400 Card Printer\" on port USB:", finish.StandardOutput.ReadToEnd());
			finish.WaitForExit();
			// Finish is expected to end the process with exit code 0, and Cancel with exit code 2.
			Assert.Equal(0, finish.ExitCode);
			Process cancel = RunDriver("cancel", "");
			cancel.StandardOutput.ReadToEnd();
			cancel.WaitForExit();
			Assert.Equal(2, cancel.ExitCode);
		}
	}
}
