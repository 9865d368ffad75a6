/*
 * Wraps a drawing surface over a caller-supplied Image in the GdiGraphics base, bound to a
 * DevExpress PrintingSystem. The constructor creates the Graphics from the image, and Dispose
 * releases the base first and then that Graphics.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using DevExpress.XtraPrinting;

namespace Kingdee.BOS.NotePrinting.Native
{
    public class ImageGraphics : GdiGraphics, IDisposable
    {
        /// <summary>
        /// Standard GDI raster-operation code for BitBlt that copies source pixels straight to the
        /// destination.
        /// </summary>
        const int SRCCOPY = 0x00CC0020;
        /// <summary>
        /// Holds the image the base Graphics was created from.
        /// </summary>
        Image img;
        public ImageGraphics(Image img, PrintingSystem ps)
            : base(Graphics.FromImage(img), ps) 
        {
            this.img = img;
        }
        [DllImport("Gdi32.dll", CharSet = CharSet.Auto)]
        static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);
        [DllImport("Gdi32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr CreateCompatibleDC(IntPtr hdc);
        [DllImport("Gdi32.dll", CharSet = CharSet.Auto)]
        static extern bool DeleteDC(IntPtr hdc);
        [DllImport("Gdi32.dll", CharSet = CharSet.Auto)]
        static extern bool DeleteObject(IntPtr hObject);
        [DllImport("Gdi32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);
        #region IDisposable Implementation

        public void Dispose()
        {
            base.Dispose();
            // Runs after base.Dispose so the base is released before the Graphics it draws on.
            base.Graphics.Dispose();
        }



        #endregion
    }
}
