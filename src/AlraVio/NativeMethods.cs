/*
 * Exposes Win32 message constants, sequentially laid-out interop structs and a SendMessage import.
 * Together they let managed code toggle redraw, get or set scroll position and format a character
 * range of a rich edit control.
 */
using System;
using System.Runtime.InteropServices;

namespace AlraVio {
    public static class NativeMethods {
        public const int WM_SETREDRAW = 0x000B;
        public const int WM_USER = 0x0400;
        /// <summary>
        /// WM_USER is 0x0400, so this is 1024 + 57 = 1081 (0x0439), and the two scroll messages are
        /// 1245 and 1246.
        /// </summary>
        public const int EM_FORMATRANGE = WM_USER + 57;
        public const int EM_GETSCROLLPOS = WM_USER + 221;
        public const int EM_SETSCROLLPOS = WM_USER + 222;

        /// <summary>
        /// Sequential layout keeps the field order the same as the native struct, so marshalling
        /// maps each field correctly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CHARRANGE {
            public int cpMin;
            public int cpMax;
        }

        /// <summary>
        /// RECT and CHARRANGE are embedded by value, so all three structs must stay sequential for
        /// the native layout to match.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct FORMATRANGE {
            public IntPtr hdc;
            public IntPtr hdcTarget;
            public RECT rc;
            public RECT rcPage;
            public CHARRANGE chrg;
        }

        /// <summary>
        /// wParam and lParam are typed IntPtr, so the import fits both 32-bit and 64-bit processes.
        /// </summary>
        [DllImport("USER32.dll", EntryPoint = "SendMessage")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);
    }
}
