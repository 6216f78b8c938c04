/*
 * Holds Win32 P/Invoke declarations and message constants, plus helpers built on them. Two helpers
 * send WM_CHANGEUISTATE to hide a control's focus cues or clear its active state. The DPI helpers
 * read the screen's logical pixels per inch. MAKELONG packs the UI-state action into the low word
 * and the flag into the high word of wParam. GetSystemDpi takes the screen device context, queries
 * both axes and then releases it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

namespace IxtaTix.Core.WindowsClient
{
    public static class NativeMethods
    {
        /// <summary>
        /// ExactSpelling stops the runtime from trying A or W suffixed names, and Unicode
        /// marshalling passes both strings as wide characters.
        /// </summary>
        [DllImport("uxtheme.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public extern static int SetWindowTheme(IntPtr hWnd,
        String appName, String partList);


        [DllImport("user32.dll")]
        public extern static int SendMessage(IntPtr hWnd, int wMsg,
        int wParam, int lParam);

        public const int TCM_HITTEST = 0x1305;
        public const int WM_SETFONT = 0x0030;
        public const int WM_THEMECHANGED = 0x031A;
        public const int WM_DESTROY = 0x0002;
        public const int WM_NCDESTROY = 0x0082;

        public const int WM_WINDOWPOSCHANGING = 0x46;
        public const int WM_PARENTNOTIFY = 0x210;
        public const int WM_CREATE = 0x1;

        public const int WM_MOUSEMOVE = 0x0200;
        public const int WM_LBUTTONDOWN = 0x0201;

        private const int WM_CHANGEUISTATE = 0x0127;

        private const int UIS_SET = 1;
        private const int UIS_CLEAR = 2;

        // Change UI state
        private const short UISF_HIDEFOCUS = 0x1;
        private const short UISF_HIDEACCEL = 0x2;
        private const short UISF_ACTIVE = 0x4;

        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(
                    IntPtr hdc, // handle to DC
                    int nIndex // index of capability
                    );
        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(
                    IntPtr hWnd // handle to window
                    );
        [DllImport("user32.dll")]
        private static extern int ReleaseDC(
                    IntPtr hWnd, // handle to window
                    IntPtr hDC // handle to DC
                    );


        /// <summary>
        /// Index values passed to GetDeviceCaps for horizontal and vertical logical pixels per
        /// inch.
        /// </summary>
        private static readonly int LOGPIXELSX = 88;
        private static readonly int LOGPIXELSY = 90;

        /// <summary>
        /// Field order mirrors the Win32 POINT and WINDOWPOS layouts, so message data can be read
        /// into these structs.
        /// </summary>
        public struct POINT
        {
            public int x;
            public int y;
        }
        public struct WINDOWPOS
        {
            public IntPtr hwnd;
            public IntPtr hwndInsertAfter;
            public int x;
            public int y;
            public int cx;
            public int cy;
            public int flags;
        }

        /// <summary>
        /// Sets the hide-focus flag so focus rectangles are not drawn. Reading c.Handle creates the
        /// window handle if it does not exist yet.
        /// </summary>
        public static void MakeFocusInvisible(Control c)
        {
            SendMessage(c.Handle,
                        WM_CHANGEUISTATE,
                        MAKELONG(UIS_SET, UISF_HIDEFOCUS), 0);
        }
        /// <summary>
        /// Sends UIS_CLEAR with UISF_ACTIVE, giving wParam 0x00040002.
        /// </summary>
        public static void MakeActiveInvisible(Control c)
        {
            SendMessage(c.Handle,
                        WM_CHANGEUISTATE,
                        MAKELONG(UIS_CLEAR, UISF_ACTIVE), 0);
        }
        /// <summary>
        /// Keeps only the low 16 bits and reinterprets them as a signed short. For example, 0x8001
        /// becomes -32767.
        /// </summary>
        private static short LOWORD(int dw)
        {
            short retval = 0;
            ushort low = (ushort)(dw & 0xffff);
            ushort kHighBit = 0x8000;
            if ((dw & kHighBit) != 0)
            {
                retval = (short)(kHighBit | low);
            }
            else
            {
                retval = (short)low;
            }
            return retval;
        }

        /// <summary>
        /// For example, MAKELONG(UIS_SET, UISF_HIDEFOCUS) = 65536*1 | 1 = 0x00010001. The values
        /// passed here are small positives, so the OR simply joins the two words.
        /// </summary>
        private static int MAKELONG(int wLow, int wHigh)
        {
            short low = LOWORD(wLow);
            short high = LOWORD(wHigh);
            int retval = (65536 * high) | low;

            return retval;
        }
        /// <summary>
        /// Returns the current DPI
        /// </summary>
        public static Point GetSystemDpi()
        {
            Point dpiXY = new Point();
            // GetDC with a null window returns the device context for the whole screen. It is
            // released right after both reads.
            IntPtr screen = GetDC(IntPtr.Zero);
            dpiXY.X = GetDeviceCaps(screen, LOGPIXELSX);
            dpiXY.Y = GetDeviceCaps(screen, LOGPIXELSY);
            ReleaseDC(IntPtr.Zero, screen);

            return dpiXY;
        }
        /// <summary>
        /// Get the connected DPI return the ratio of current vs system (96 is 1:1, 120 is 1.25:1, etc)
        /// </summary>
        public static PointF GetSystemDpiScale()
        {
            Point dpiXY = GetSystemDpi();
            // 96 DPI is the 1.0 baseline. For example, 144 DPI gives 1.5 on that axis.
            return new PointF(dpiXY.X / 96f, dpiXY.Y / 96f);
        }
        public static bool IsDifferentFont()
        {
            Point dpiXY = GetSystemDpi();
            // True when either axis differs from 96 DPI, which is whenever GetSystemDpiScale would
            // not return 1, 1.
            return (dpiXY.X != 96 || dpiXY.Y != 96);
        }

    }
}
