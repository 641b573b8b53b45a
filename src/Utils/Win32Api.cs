using System;
using System.Runtime.InteropServices;

namespace Utils {
	static class Win32Api {
		// Window class of a standard dialog, which a message box is.
		private const string DialogClassName = "#32770";
		private const int WM_COMMAND = 0x0111;

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

		[DllImport("user32.dll")]
		private static extern IntPtr GetDlgItem(IntPtr hDlg, int nIDDlgItem);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		/// <summary>The top-level dialog whose title is caption, or IntPtr.Zero.</summary>
		public static IntPtr FindMessageBox(string caption) { return FindWindow(DialogClassName, caption); }

		/// <summary>
		/// Presses the button with id dlgButtonId by sending the dialog WM_COMMAND with that id,
		/// which the dialog handles even where no child has it (the button handle is then zero).
		/// </summary>
		public static void SendCommandToDlgButton(IntPtr hWnd, int dlgButtonId) {
			if (hWnd == IntPtr.Zero) return;
			SendMessage(hWnd, WM_COMMAND, (IntPtr)dlgButtonId, GetDlgItem(hWnd, dlgButtonId));
		}
	}
}
