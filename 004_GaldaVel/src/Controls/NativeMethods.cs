/*
 * Imports the Win32 GetFocus call, returning the focused window's handle, or zero when the calling
 * thread's queue has none.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GaldaVel.Controls
{
    public static class NativeMethods
    {
        [DllImport("user32.dll", EntryPoint = "GetFocus", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Winapi)]
        internal static extern IntPtr GetFocus();
    }
}
