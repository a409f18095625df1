/*
 * Wraps the Desktop Window Manager and GDI calls a form needs to show a glass band at the top of
 * its client area. Initialise checks composition through IsCompositionEnabled and, when it is on,
 * extends the window frame down by the caption height and keeps the result in GlassCaptionHeight
 * and GlassMargins. PaintGlassPanel is called during painting and overwrites a region with a
 * freshly created 32-bit bitmap drawn through a memory device context. The nested structs mirror
 * the native layouts that are passed by position to these calls.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace SyvoVik.aData.Dialogs
{
    public class Dwm
    {
        private const int BI_RGB = 0;
        private const int DIB_RGB_COLORS = 0;
        /// <summary>
        /// Standard GDI raster operation that copies source pixels straight to the destination,
        /// used by the single BitBlt call.
        /// </summary>
        private const int SRCCOPY = 13369376;

        /// <summary>
        /// Extends the window frame into the client area by the given margins; Initialise sets only
        /// the top margin.
        /// </summary>
        [DllImport("dwmapi.dll", EntryPoint = "DwmExtendFrameIntoClientArea")]
        protected internal static extern void DwmExtendFrameIntoClientArea(IntPtr hWnd, ref Margins margin);

        [DllImport("gdi32.dll", EntryPoint = "BitBlt")]
        private static extern bool BitBlt(IntPtr hdc, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc,
            int nXSrc, int nYSrc, uint dwRop);

        [DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC", ExactSpelling = true, SetLastError = true)]
        private static extern IntPtr CreateCompatibleDC(IntPtr hDC);

        [DllImport("gdi32.dll", EntryPoint = "CreateDIBSection", ExactSpelling = true, SetLastError = true)]
        private static extern IntPtr CreateDIBSection(
            IntPtr hdc,
            ref BITMAPINFO pbmi,
            uint iUsage,
            int ppvBits,
            IntPtr hSection,
            uint dwOffset
            );

        [DllImport("gdi32.dll", EntryPoint = "DeleteDC", ExactSpelling = true, SetLastError = true)]
        private static extern bool DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll", EntryPoint = "DeleteObject", ExactSpelling = true, SetLastError = true)]
        private static extern bool DeleteObject(IntPtr hObject);


        /// <summary>
        /// Writes a nonzero value into enabledptr when composition is on.
        /// </summary>
        [DllImport("dwmapi.dll", EntryPoint = "DwmIsCompositionEnabled")]
        private static extern void DwmIsCompositionEnabled(ref int enabledptr);

        [DllImport("user32.dll", EntryPoint = "ReleaseDC", ExactSpelling = true, SetLastError = true)]
        private static extern int ReleaseDC(IntPtr hdc, int state);

        [DllImport("gdi32.dll", EntryPoint = "SaveDC", ExactSpelling = true, SetLastError = true)]
        private static extern int SaveDC(IntPtr hdc);

        [DllImport("gdi32.dll", EntryPoint = "SelectObject", ExactSpelling = true)]
        private static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

        /// <summary>
        /// Height in pixels of the glass band, stored by Initialise whether or not composition is
        /// enabled.
        /// </summary>
        protected internal int GlassCaptionHeight { get; set; }

        /// <summary>
        /// Holds the margins actually applied; left at its all-zero default when Initialise found
        /// composition off.
        /// </summary>
        protected internal Margins GlassMargins { get; set; }

        #region Methods

        /// <summary>
        /// Gets the target DC from gph, builds a 32-bit DIB the size of rgn, selects it into a
        /// compatible memory DC and blits it onto rgn. It then restores the previous selection and
        /// frees the bitmap and memory DC before returning the DC to gph. gph cannot be drawn on
        /// while its HDC is held, so GetHdc and ReleaseHdc bracket all the native work.
        /// </summary>
        public void PaintGlassPanel(Graphics gph, Rectangle rgn)
        {
            var rect = new Rect();
            rect.Left = rgn.Left;
            rect.Right = rgn.Right;
            rect.Top = rgn.Top;
            rect.Bottom = rgn.Bottom;
            var hDc = gph.GetHdc();
            var inMemoryDc = CreateCompatibleDC(hDc);
            var ptr = IntPtr.Zero;
            var bitmapInfo = new BITMAPINFO();
            // A negative height makes a top-down DIB whose first row is the top edge; for rgn from
            // y=10 to y=50 this gives -40, and x=0 to x=120 gives a width of 120.
            bitmapInfo.bmiHeader.biHeight = (rect.Top - rect.Bottom);
            bitmapInfo.bmiHeader.biWidth = (rect.Right - rect.Left);
            bitmapInfo.bmiHeader.biPlanes = 1;
            // biSize must hold the header's own byte size so GDI can tell which header layout it
            // receives.
            bitmapInfo.bmiHeader.biSize = Marshal.SizeOf(typeof (BITMAPINFOHEADER));
            bitmapInfo.bmiHeader.biBitCount = 32;
            // 0 is BI_RGB, meaning uncompressed pixels.
            bitmapInfo.bmiHeader.biCompression = 0;
            // SaveDC returns 0 on failure; in that case no bitmap is created and only the GDI+ HDC
            // is released.
            if (SaveDC(inMemoryDc) != 0)
            {
                var dibSection = CreateDIBSection(inMemoryDc, ref bitmapInfo, 0, 0, IntPtr.Zero, 0);
                if (dibSection != IntPtr.Zero)
                {
                    // Keeps the bitmap that was selected before, so it can be put back before the
                    // DIB is deleted; GDI does not delete a bitmap still selected into a DC.
                    ptr = SelectObject(inMemoryDc, dibSection);
                    // Copies from the memory DC's origin to rgn's top-left corner on the target,
                    // using rgn's width and height.
                    BitBlt(hDc, rect.Left, rect.Top, (rect.Right - rect.Left), (rect.Bottom - rect.Top), inMemoryDc, 0,
                        0, SRCCOPY);
                }
                SelectObject(inMemoryDc, ptr);
                DeleteObject(dibSection);
                ReleaseDC(inMemoryDc, -1);
                DeleteDC(inMemoryDc);
            }
            gph.ReleaseHdc();
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Returns true only when composition is enabled, after extending the frame by
        /// glassCaptionHeight at the top; otherwise returns false and leaves GlassMargins
        /// unchanged. For glassCaptionHeight 30 the margins are 0, 0, 30, 0 in Left, Right, Top,
        /// Bottom order.
        /// </summary>
        protected internal bool Initialise(IntPtr handle, int glassCaptionHeight)
        {
            GlassCaptionHeight = glassCaptionHeight;

            var extendedFrame = new Margins()
            {
                Left = 0,
                Right = 0,
                Bottom = 0,
                Top = GlassCaptionHeight
            };

            if (IsCompositionEnabled())
            {
                DwmExtendFrameIntoClientArea(handle, ref extendedFrame);
                GlassMargins = extendedFrame;
                return true;
            }

            return false;
        }

        protected internal bool IsCompositionEnabled()
        {
            // dwmapi.dll exists only from Windows version 6 on, so older systems return false
            // before the P/Invoke that could not load it.
            if (Environment.OSVersion.Version.Major < 6)
            {
                return false;
            }

            var enabled = 0;
            DwmIsCompositionEnabled(ref enabled);

            // Any positive value counts as enabled; the variable starts at 0, so a call that
            // leaves it untouched reads as disabled.
            if (enabled > 0)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Nested type: BITMAPINFO

        /// <summary>
        /// Header followed by a single colour entry; with 32-bit BI_RGB pixels the colour table is
        /// not used.
        /// </summary>
        private struct BITMAPINFO
        {
            public BITMAPINFOHEADER bmiHeader;
            public RGBQUAD bmiColors;
        }

        #endregion

        #region Nested type: BITMAPINFOHEADER

        private struct BITMAPINFOHEADER
        {
            public int biSize;
            public int biWidth;
            public int biHeight;
            public short biPlanes;
            public short biBitCount;
            public int biCompression;
            public int biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public int biClrUsed;
            public int biClrImportant;
        }

        #endregion

        #region Nested type: Margins

        /// <summary>
        /// Field order matches the native MARGINS layout (left, right, top, bottom), which
        /// DwmExtendFrameIntoClientArea reads by position.
        /// </summary>
        public struct Margins
        {
            public int Left;
            public int Right;
            public int Top;
            public int Bottom;
        }

        #endregion

        #region Nested type: RGBQUAD

        private struct RGBQUAD
        {
            public byte rgbBlue;
            public byte rgbGreen;
            public byte rgbRed;
            public byte rgbReserved;
        }

        #endregion

        #region Nested type: Rect

        /// <summary>
        /// Holds a region's edges for PaintGlassPanel, which derives the width as Right minus Left
        /// and the height as Bottom minus Top.
        /// </summary>
        public struct Rect
        {
            public int Bottom;
            public int Left;
            public int Right;
            public int Top;
        }

        #endregion
    }
}
