/*
 * Runs an action on the control's UI thread: from another thread it is queued with BeginInvoke and
 * can optionally block until done; on the UI thread it runs inline and returns null.
 */
using System;
using System.Windows.Forms;

namespace GaldaVel.Controls
{
	public static class ExtensionClasses
	{
		public static IAsyncResult InvokeAction(this Control control, Action action) { return InvokeAction(control, action, false); }
		public static IAsyncResult InvokeAction(this Control control, Action action, bool wait)
		{
			if (control.InvokeRequired)
			{
				IAsyncResult ar = control.BeginInvoke(action);
				if (wait && ar.AsyncWaitHandle != null)
				{
					ar.AsyncWaitHandle.WaitOne();
				}
				return ar;
			}
			else
			{
				action();
				return null;
			}
		}
	}
}
