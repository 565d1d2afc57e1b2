using System;
using System.Runtime.InteropServices;

namespace AlraVio {
    public static class NativeMethods {
        [DllImport("USER32.dll", EntryPoint = "SendMessage")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);
    }
}
