/*
 * Reads the screen's DPI through GDI device capabilities and derives a scale relative to 96 DPI.
 * GetSystemDpi borrows the desktop device context, reads the horizontal and vertical pixels per
 * inch, and releases it, and both other methods build on that call.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace IxtaTix.Core.ObjectModel
{
	public static class NativeMethodsCore
	{
		private static readonly int LOGPIXELSX = 88;
		private static readonly int LOGPIXELSY = 90;

		[DllImport("gdi32.dll")]
		static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

		[DllImport("user32.dll")]
		static extern IntPtr GetDC(IntPtr hWnd);

		[DllImport("user32.dll")]
		static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		public static Point GetSystemDpi()
		{
			Point systemDpi = new Point();
			IntPtr screenDC = NativeMethodsCore.GetDC(IntPtr.Zero);
			systemDpi.X = GetDeviceCaps(screenDC, LOGPIXELSX);
			systemDpi.Y = GetDeviceCaps(screenDC, LOGPIXELSY);
			// The desktop device context from GetDC with a zero window handle must be handed back
			// once both values are read.
			NativeMethodsCore.ReleaseDC(IntPtr.Zero, screenDC);
			
			return systemDpi;
		}

		public static PointF GetSystemDpiScale()
		{
			Point	dpi		= GetSystemDpi();
			// For example, 144 DPI gives a scale of 1.5.
			float	scaleX	= dpi.X / 96f;
			float	scaleY	= dpi.Y / 96f;

			return new PointF( scaleX, scaleY );
		}


		public static bool IsDifferentFont()
		{
			Point dpi = GetSystemDpi();
			return dpi.X != 96 || dpi.Y != 96;
		}
	}
}
