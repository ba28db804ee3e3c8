// Stand-in for Divelements.WizardFramework, a commercial wizard control that no registry serves:
// a small working wizard made of Windows Forms controls, with only the members that Form1 uses.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Divelements.WizardFramework
{
	public delegate void WizardPageEventHandler(object sender, CancelEventArgs e);

	/// <summary>
	/// Shows one of the pages it holds at a time, with a banner or margin above or beside it and
	/// Back, Next (Finish on a finish page) and Cancel below.
	/// </summary>
	public class Wizard : Control
	{
		private WizardPage selectedPage;
		private bool afterDisplayPosted;
		private Button btnBack = new Button();
		private Button btnNext = new Button();
		private Button btnCancel = new Button();

		public event EventHandler Cancel;
		public event EventHandler Finish;
		public Image BannerImage { get; set; }
		public Image MarginImage { get; set; }

		public Wizard()
		{
			// Pages sit at 19,73 (459x227) or 177,66 (307x234) and a caption at 16,352: the buttons
			// go between them.
			Size = new Size(504, 366);
			AddButton(btnBack, "< &Back", 248, delegate { SelectedPage = selectedPage.PreviousPage; });
			AddButton(btnNext, "&Next >", 328, delegate { MoveNext(); });
			AddButton(btnCancel, "Cancel", 416, delegate { if (Cancel != null) Cancel(this, EventArgs.Empty); });
		}

		private void AddButton(Button button, string text, int x, EventHandler click)
		{
			button.Text = text;
			button.Bounds = new Rectangle(x, 316, 75, 23);
			button.Click += click;
			Controls.Add(button);
		}

		/// <summary>
		/// Raises the page's BeforeDisplay, shows it alone, and raises its AfterDisplay once it is
		/// painted.
		/// </summary>
		public WizardPage SelectedPage
		{
			get { return selectedPage; }
			set
			{
				selectedPage = value;
				value.Display(false);
				foreach (Control control in Controls)
				{
					if (control is WizardPage)
						control.Visible = control == value;
				}
				UpdateButtons();
				Invalidate();
				PostAfterDisplay();
			}
		}

		private void UpdateButtons()
		{
			btnBack.Enabled = selectedPage.PreviousPage != null;
			btnNext.Enabled = selectedPage.NextPage != null || selectedPage is FinishPage;
			btnNext.Text = selectedPage is FinishPage ? "&Finish" : "&Next >";
		}

		private void PostAfterDisplay()
		{
			if (!IsHandleCreated || afterDisplayPosted)
				return;
			afterDisplayPosted = true;
			BeginInvoke(new MethodInvoker(delegate
			{
				afterDisplayPosted = false;
				Update();
				selectedPage.Update();
				// The owner may have changed the page's links since it was selected.
				UpdateButtons();
				selectedPage.Display(true);
			}));
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			if (selectedPage != null)
				PostAfterDisplay();
		}

		private void MoveNext()
		{
			if (selectedPage is FinishPage)
			{
				if (Finish != null)
					Finish(this, EventArgs.Empty);
			}
			else if (selectedPage.MoveNext() && selectedPage.NextPage != null)
			{
				SelectedPage = selectedPage.NextPage;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (selectedPage == null)
				return;
			// Laid out around the page, which the form may have scaled.
			Graphics g = e.Graphics;
			Rectangle page = selectedPage.Bounds;
			g.DrawLine(SystemPens.ControlDark, 0, page.Bottom + 6, Width, page.Bottom + 6);
			if (selectedPage is ExteriorPage)
			{
				if (MarginImage != null)
					g.DrawImage(MarginImage, 0, 0, page.Left - 13, page.Bottom + 6);
				using (Font title = new Font(Font.FontFamily, 12, FontStyle.Bold))
					g.DrawString(selectedPage.Text, title, Brushes.Black, new RectangleF(page.Left, 8, page.Width, page.Top - 8));
			}
			else
			{
				g.FillRectangle(Brushes.White, 0, 0, Width, page.Top - 9);
				g.DrawLine(SystemPens.ControlDark, 0, page.Top - 9, Width, page.Top - 9);
				using (Font bold = new Font(Font, FontStyle.Bold))
					g.DrawString(selectedPage.Text, bold, Brushes.Black, 16, 10);
				g.DrawString(selectedPage.Description, Font, Brushes.Black, new RectangleF(32, 28, Width - 104, page.Top - 37));
				if (BannerImage != null)
					g.DrawImage(BannerImage, Width - 56, 8, 48, 48);
			}
		}
	}

	/// <summary>
	/// An interior page: the wizard shows its Text and Description in a banner above it.
	/// </summary>
	public class WizardPage : Panel
	{
		public event EventHandler BeforeDisplay;
		public event EventHandler AfterDisplay;
		public event WizardPageEventHandler BeforeMoveNext;
		public WizardPage NextPage { get; set; }
		public WizardPage PreviousPage { get; set; }
		public string Description { get; set; }

		internal void Display(bool after)
		{
			EventHandler handler = after ? AfterDisplay : BeforeDisplay;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		/// <summary>Raises BeforeMoveNext; false when a handler cancelled the move.</summary>
		internal bool MoveNext()
		{
			CancelEventArgs e = new CancelEventArgs();
			if (BeforeMoveNext != null)
				BeforeMoveNext(this, e);
			return !e.Cancel;
		}
	}

	/// <summary>
	/// A welcome or finish page: the wizard shows MarginImage down the left and the page's Text as
	/// a title; the page shows its own text.
	/// </summary>
	public class ExteriorPage : WizardPage
	{
		internal string PageText;

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			e.Graphics.DrawString(PageText, Font, Brushes.Black, ClientRectangle);
		}
	}

	public class IntroductionPage : ExteriorPage
	{
		public string IntroductionText
		{
			get { return PageText; }
			set { PageText = value; }
		}
	}

	public class FinishPage : ExteriorPage
	{
		public string FinishText
		{
			get { return PageText; }
			set { PageText = value; }
		}
	}

	/// <summary>An information icon beside its Text.</summary>
	public class InformationBox : Control
	{
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			e.Graphics.DrawIcon(SystemIcons.Information, new Rectangle(0, 0, 32, 32));
			e.Graphics.DrawString(Text, Font, Brushes.Black, new RectangleF(40, 0, Width - 40, Height));
		}
	}
}
