/*
 * Shows a message box that closes itself after a timeout. A one-shot timer is started just before
 * the blocking show call. When it fires, it finds the box by caption and hands its handle and a
 * button id to Win32Api. The result is first set from the button set and the requested default,
 * then replaced by whatever the show call returns. Factory captures a caller-supplied show method
 * and caption, so timeout, buttons and default can be chosen per call.
 */
using System;
using System.Threading;
using System.Windows.Controls.Extensions;
using Utils;

namespace System.Windows.Controls {
	public class AutoClosingMessageBox {
		private readonly string caption;
		private readonly MessageBoxResult result;

		/// <summary>
		/// A period of Timeout.Infinite makes the timer fire once, timeout milliseconds after
		/// creation. The using block disposes it as soon as the show call returns, so a box closed
		/// by the user does not leave a timer pending.
		/// </summary>
		private AutoClosingMessageBox(string caption, int timeout, Func<string, MessageBoxButton, MessageBoxResult> showMethod, MessageBoxButton buttons = MessageBoxButton.OK, MessageBoxResult defaultResult = MessageBoxResult.None) {
			this.caption = caption ?? string.Empty;
			// This preset value chooses the button id the timer sends. For example, YesNo with
			// default None gives Yes, and its id is (int)Yes.
			result = buttons.ToDialogResult(defaultResult);
			using (new Timer(OnTimerElapsed, result.ToDialogButtonId(buttons), timeout, Timeout.Infinite))
				result = showMethod(this.caption, buttons);
		}
		/// <summary>
		/// Runs on a timer thread, not on the thread blocked in the show call. The state is the
		/// boxed int id passed at construction.
		/// </summary>
		void OnTimerElapsed(object state) { CloseMessageBoxWindow((int)state); }
		void CloseMessageBoxWindow(int dlgButtonId) {
			var hMessageBox = Win32Api.FindMessageBox(caption);
			Win32Api.SendCommandToDlgButton(hMessageBox, dlgButtonId);
		}

		public static MessageBoxResult Show(string text, string caption =null, int timeout =5000, MessageBoxButton buttons = MessageBoxButton.OK, MessageBoxResult defaultResult = MessageBoxResult.None) {
			return new AutoClosingMessageBox(caption, timeout, (capt, btns) => MessageBox.Show(text, capt, btns), buttons, defaultResult).result;
		}

		public static MessageBoxResult Show(Window owner, string text, string caption = null, int timeout = 5000, MessageBoxButton buttons = MessageBoxButton.OK, MessageBoxResult defaultResult = MessageBoxResult.None) {
			return new AutoClosingMessageBox(caption, timeout, (capt, btns) => MessageBox.Show(owner, text, capt, btns), buttons, defaultResult).result;
		}

		public static IAutoClosingMessageBox Factory(Func<string, MessageBoxButton, MessageBoxResult> showMethod, string caption = null) {
			if (showMethod == null) throw new ArgumentNullException(nameof(showMethod));
			return new Impl(showMethod, caption);
		}

		private sealed class Impl : IAutoClosingMessageBox {
			readonly Func<int, MessageBoxButton, MessageBoxResult, MessageBoxResult> getResult;

			internal Impl(Func<string, MessageBoxButton, MessageBoxResult> showMethod, string caption) {
				// Each Show call builds a new instance, so every call gets its own timer and
				// result while sharing the captured caption and show method.
				getResult = (timeout, buttons, defaultResult) => new AutoClosingMessageBox(caption, timeout, showMethod, buttons, defaultResult).result;
			}

			MessageBoxResult IAutoClosingMessageBox.Show(int timeout, MessageBoxButton buttons, MessageBoxResult defaultResult) {
				return getResult(timeout, buttons, defaultResult);
			}
		}

		public interface IAutoClosingMessageBox {
			MessageBoxResult Show(int timeout = 5000, MessageBoxButton buttons = MessageBoxButton.OK, MessageBoxResult defaultResult = MessageBoxResult.None);
		}
	}

	namespace Extensions {
		static class MessageBoxButtonsExtension {
			/// <summary>
			/// Returns the requested default only when it names a non-first button of the set.
			/// Otherwise it returns OK or Yes. For example, YesNoCancel with Cancel gives Cancel,
			/// but with OK it gives Yes. Unlisted button sets return defaultResult unchanged.
			/// </summary>
			public static MessageBoxResult ToDialogResult(this MessageBoxButton buttons, MessageBoxResult defaultResult) {
				Func<MessageBoxResult> defaultResultProvider;
				switch (buttons) {
					case MessageBoxButton.OK: defaultResultProvider = () => MessageBoxResult.OK; break;
					case MessageBoxButton.OKCancel: defaultResultProvider = () => MessageBoxResult.Cancel == defaultResult ? MessageBoxResult.Cancel : MessageBoxResult.OK; break;
					case MessageBoxButton.YesNo: defaultResultProvider = () => MessageBoxResult.No == defaultResult ? MessageBoxResult.No : MessageBoxResult.Yes; break;
					case MessageBoxButton.YesNoCancel: defaultResultProvider = () => MessageBoxResult.No == defaultResult ? MessageBoxResult.No : MessageBoxResult.Cancel == defaultResult ? MessageBoxResult.Cancel : MessageBoxResult.Yes; break;
					default: return defaultResult;
				}
				return defaultResultProvider();
			}

			/// <summary>
			/// An OK-only box always gets the Cancel id, 2, whatever the result; for other button sets the
			/// MessageBoxResult value itself is sent as the dialog button id.
			/// </summary>
			public static int ToDialogButtonId(this MessageBoxResult result, MessageBoxButton buttons) { return buttons == MessageBoxButton.OK ? (int)MessageBoxResult.Cancel : (int)result; }
		}
	}
}
