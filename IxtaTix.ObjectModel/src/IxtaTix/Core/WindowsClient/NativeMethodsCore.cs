/*
 * Reads the screen's logical DPI through Win32 calls and derives a scale factor and a 96-DPI check
 * from it; every public call queries afresh.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using IxtaTix.Core;

namespace IxtaTix.Core.WindowsClient
{
    public static class NativeMethodsCore
    {
        [DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")]
        static extern int GetDeviceCaps(IntPtr hdc, int nIndex);
        [DllImport("user32.dll", EntryPoint = "GetDC")]
        static extern IntPtr GetDC(IntPtr hWnd);
        [DllImport("user32.dll", EntryPoint = "ReleaseDC")]
        static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        /// <summary>
        /// Index values GetDeviceCaps uses for horizontal and vertical logical pixels per inch.
        /// </summary>
        private static readonly int LOGPIXELSX = 88; 
        private static readonly int LOGPIXELSY = 90; 


        /// <summary>
        /// Gets the system Dpi.
        /// </summary>
        public static Point GetSystemDpi()
        {
            Point dpi=new Point() ;
            // A zero window handle gets the device context of the whole screen, which must be
            // released after use.
            IntPtr desktop = GetDC(IntPtr.Zero);
            dpi.X = GetDeviceCaps(desktop, LOGPIXELSX);
            dpi.Y = GetDeviceCaps(desktop, LOGPIXELSY);
            ReleaseDC(IntPtr.Zero, desktop);
            return dpi;
        }

        /// <summary>
        /// Gets the system Dpi Scale value.
        /// </summary>
        public static PointF GetSystemDpiScale()
        {
            Point dpi = GetSystemDpi();
            // 96 DPI is the 100% baseline, so 120 DPI gives a scale of 1.25 on that axis.
            return new PointF((float)dpi.X/96F, (float)dpi.Y/96F);
        }

        /// <summary>
        /// Checks whether the system Dpi differs from the default 96 Dpi
        /// </summary>
        public static bool IsDifferentFont()
        {
            Point dpi = GetSystemDpi();
            return dpi.X != 96 || dpi.Y != 96;
        }
    }


}
