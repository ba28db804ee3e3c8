// Stand-in for ShellLib, a wrapper of the Windows shell's browse-for-folder dialog: there is no
// shell and no network to browse here, so the dialog is a Windows Forms one in which the printer's
// path is typed. There is no COM site either: OnIUnknown gets IntPtr.Zero, and the filter types
// only compile.
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ShellLib
{
	/// <summary>
	/// Each ShowDialog call builds a new modal form: OnInitialized and OnIUnknown fire from its
	/// Load, and each edit of the path enables OK and, if OnSelChanged has handlers, passes the
	/// typed text as the pidl, a Unicode string in unmanaged memory that is freed once they return.
	/// A handler turns it into a name through GetDesktopFolder's GetDisplayNameOf, then
	/// StrRetToBSTR, which copies and frees it. SetOkText and EnableOk ignore hwnd and act on the
	/// one OK button, which ShowDialog resets to OK and disabled before showing.
	/// </summary>
	public class ShellBrowseForFolderDialog
	{
		public enum BrowseInfoFlag { BIF_BROWSEFORPRINTER = 0x2000 }
		public enum RootTypeOptions { BySpecialFolder }

		public class InitializedEventArgs : EventArgs
		{
			public readonly IntPtr hwnd;
			public InitializedEventArgs(IntPtr hwnd) { this.hwnd = hwnd; }
		}

		public class IUnknownEventArgs : EventArgs
		{
			public readonly IntPtr iunknown;
			public IUnknownEventArgs(IntPtr iunknown) { this.iunknown = iunknown; }
		}

		public class SelChangedEventArgs : EventArgs
		{
			public readonly IntPtr hwnd, pidl;
			public SelChangedEventArgs(IntPtr hwnd, IntPtr pidl) { this.hwnd = hwnd; this.pidl = pidl; }
		}

		public class ValidateFailedEventArgs : EventArgs
		{
			public readonly string invalidSel;
			public ValidateFailedEventArgs(string invalidSel) { this.invalidSel = invalidSel; }
		}

		public delegate void InitializedHandler(ShellBrowseForFolderDialog sender, InitializedEventArgs args);
		public delegate void IUnknownHandler(ShellBrowseForFolderDialog sender, IUnknownEventArgs args);
		public delegate void SelChangedHandler(ShellBrowseForFolderDialog sender, SelChangedEventArgs args);
		public delegate int ValidateFailedHandler(ShellBrowseForFolderDialog sender, ValidateFailedEventArgs args);

		public event InitializedHandler OnInitialized;
		public event IUnknownHandler OnIUnknown;
		public event SelChangedHandler OnSelChanged;
		// Never raised: the dialog is asked for no validation.
		public event ValidateFailedHandler OnValidateFailed;

		public IntPtr hwndOwner;
		public BrowseInfoFlag DetailsFlags;
		public RootTypeOptions RootType;
		public ShellApi.CSIDL RootSpecialFolder;
		public bool cancel;
		public string FullName;
		private Button ok = new Button();

		public void SetOkText(IntPtr hwnd, string text)
		{
			ok.Text = text;
		}

		public void EnableOk(IntPtr hwnd, bool enable)
		{
			ok.Enabled = enable;
		}

		/// <summary>
		/// Opens the modal dialog owned by hwndOwner; OK sets FullName, Cancel sets cancel.
		/// </summary>
		public void ShowDialog()
		{
			using (Form form = new Form())
			{
				TextBox path = new TextBox();
				Button cancelButton = new Button();
				Label label = new Label();
				form.Text = "Browse for Printer";
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.MinimizeBox = form.MaximizeBox = false;
				form.StartPosition = FormStartPosition.CenterParent;
				form.ClientSize = new Size(320, 92);
				label.Text = "Type the path of a printer on the network:";
				label.Bounds = new Rectangle(8, 8, 304, 16);
				path.Bounds = new Rectangle(8, 28, 304, 20);
				ok.Text = "OK";
				ok.Enabled = false;
				ok.DialogResult = DialogResult.OK;
				ok.Bounds = new Rectangle(156, 60, 75, 23);
				cancelButton.Text = "Cancel";
				cancelButton.DialogResult = DialogResult.Cancel;
				cancelButton.Bounds = new Rectangle(237, 60, 75, 23);
				form.Controls.AddRange(new Control[] { label, path, ok, cancelButton });
				form.AcceptButton = ok;
				form.CancelButton = cancelButton;
				form.Load += delegate
				{
					if (OnInitialized != null)
						OnInitialized(this, new InitializedEventArgs(form.Handle));
					if (OnIUnknown != null)
						OnIUnknown(this, new IUnknownEventArgs(IntPtr.Zero));
				};
				path.TextChanged += delegate
				{
					ok.Enabled = true;
					if (OnSelChanged == null)
						return;
					IntPtr pidl = Marshal.StringToHGlobalUni(path.Text);
					try
					{
						OnSelChanged(this, new SelChangedEventArgs(form.Handle, pidl));
					}
					finally
					{
						Marshal.FreeHGlobal(pidl);
					}
				};
				cancel = form.ShowDialog(Control.FromHandle(hwndOwner)) != DialogResult.OK;
				if (!cancel)
					FullName = path.Text;
			}
		}
	}

	public class ShellGUIDs
	{
		public static Guid IID_IFolderFilterSite;
	}

	public interface IFolderFilterSite
	{
		void SetFilter(object punk);
	}

	public class FilterByExtension
	{
		public string[] ValidExtension;
	}

	public interface IShellFolder
	{
		int GetDisplayNameOf(IntPtr pidl, uint uFlags, out ShellApi.STRRET pName);
	}

	public class ShellFunctions
	{
		public static Type GetFolderFilterSiteType()
		{
			return typeof(IFolderFilterSite);
		}

		public static IShellFolder GetDesktopFolder()
		{
			return new DesktopFolder();
		}

		/// <summary>Here a pidl is the path itself, as a string in unmanaged memory.</summary>
		private class DesktopFolder : IShellFolder
		{
			public int GetDisplayNameOf(IntPtr pidl, uint uFlags, out ShellApi.STRRET pName)
			{
				pName.pOleStr = Marshal.StringToCoTaskMemUni(Marshal.PtrToStringUni(pidl));
				return 0;
			}
		}
	}

	public class ShellApi
	{
		public enum CSIDL { CSIDL_NETWORK = 0x0012 }

		public struct STRRET
		{
			public IntPtr pOleStr;
		}

		/// <summary>Reads the name out of pstr and frees it.</summary>
		public static int StrRetToBSTR(ref STRRET pstr, IntPtr pidl, out string pbstr)
		{
			pbstr = Marshal.PtrToStringUni(pstr.pOleStr);
			Marshal.FreeCoTaskMem(pstr.pOleStr);
			pstr.pOleStr = IntPtr.Zero;
			return 0;
		}
	}
}
