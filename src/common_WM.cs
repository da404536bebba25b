using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;

namespace SelbeZa
{
    class common_WM
    {
        public enum DBT : int
        {
            /// <summary>
            /// A device or piece of media has been inserted and is now available.
            /// </summary>
            DBT_DEVICEARRIVAL = 0x8000,
            /// <summary>
            /// Permission is requested to remove a device or piece of media. Any application can deny this request and cancel the removal.
            /// </summary>
            DBT_DEVICEQUERYREMOVE = 0x8001,
            DBT_DEVICEQUERYREMOVEFAILED = 0x8002,
            /// <summary>
            /// TThis device or piece of media is being removed and is unavailable.
            /// </summary>
            DBT_DEVICEREMOVEPENDING = 0x8003,
            /// <summary>
            /// A device or piece of media has been removed.
            /// </summary>
            DBT_DEVICEREMOVECOMPLETE = 0x8004,
        }
        public const int WM_DEVICECHANGE = 537;  //ส่ง message เมื่อ plug USB
        public const int WM_COPYDATA = 74;
        public const int WM_MOUSEWHEEL = 522;
        public const int WM_MOUSEHWHEEL = 526;
        public const int WM_HSCROLL = 276;
        public const int WM_VSCROLL = 277;
        public const int SB_THUMBPOSITION = 4;
        public const int SB_HORZ = 0;
        public const int SB_VERT = 1;
        public const int LVM_SCROLL = 4116;
        /// <summary>
        /// Unicode layout keeps lpData as UTF-16, matching the two-bytes-per-character sizes used
        /// below.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpData;
        }
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);
        [DllImport("USER32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
        [DllImport("USER32.dll")]
        public static extern bool GetScrollRange(IntPtr hWnd, int nBar, out int lpMinPos, out int lpMaxPos);
        [DllImport("USER32.DLL", CharSet = CharSet.Auto)]
        public static extern int GetScrollPos(IntPtr handle, int kind);
        /// <summary>
        /// Only meaningful for a WM_COPYDATA message whose lParam points at a COPYDATASTRUCT.
        /// </summary>
        public static string ReceiveString(Message m)
        {
            string str = null;
            // Any failure, such as a missing or malformed payload or cbData beyond the string
            // length, yields null rather than an exception, so callers must check for null.
            try
            {
                COPYDATASTRUCT cds = (COPYDATASTRUCT)m.GetLParam(typeof(COPYDATASTRUCT));
                str = cds.lpData;
                // cbData is a byte count and each UTF-16 char is two bytes, so 20 bytes keeps the
                // first 10 characters; this drops anything the marshalled string carries past the
                // sent length.
                str = str.Substring(0, cds.cbData / 2);
            }
            catch
            {
                str = null;
            }
            return str;
        }
        public static int SendString(IntPtr targetWindowHandle, string str)
        {
            COPYDATASTRUCT cds;
            cds.dwData = IntPtr.Zero;
            cds.lpData = str;
            // Byte count for UTF-16 with no terminator counted; the receiver halves it back to a
            // character count, e.g. "abc" sends 6.
            cds.cbData = str.Length * 2;
            // The sender's own main window handle goes in wParam, so this is zero if the process
            // has no main window.
            IntPtr _msgHWND = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            // Blocks until the target window's handler returns, and yields that handler's result.
            return (SendMessage(targetWindowHandle, WM_COPYDATA, _msgHWND, ref cds));
        }
    }

}
