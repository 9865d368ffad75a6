// Part 099: print settings of a report sheet (paper, margins, header/footer texts and colours, whether
// row/column headers print). Written from 046's calls.
using System;
using System.Drawing;
using System.Drawing.Printing;

namespace Kingdee.BOS.WinForm.GARTEDOR20Lib
{
    [Serializable]
    public class KDPrintMargin
    {
        public KDPrintMargin() { }
        /// <summary>
        /// Sets all six margins at once, whereas the parameterless constructor leaves each margin
        /// at 0.
        /// </summary>
        public KDPrintMargin(int left, int right, int top, int bottom, int header, int footer)
        {
            Left = left; Right = right; Top = top; Bottom = bottom; Header = header; Footer = footer;
        }
        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
        public int Header { get; set; }
        public int Footer { get; set; }
    }

    [Serializable]
    public class KDPrintInfo
    {
        public KDPrintInfo()
        {
            // Header and Footer start as empty strings rather than null, and Colors starts as six
            // entries of the default Color value.
            Margin = new KDPrintMargin();
            Header = ""; Footer = "";
            Colors = new Color[6];
        }
        public string Header { get; set; }
        public string Footer { get; set; }
        public Color[] Colors { get; set; }
        public KDPrintMargin Margin { get; set; }
        /// <summary>
        /// The paper size is kept out of serialized output, so a deserialized KDPrintInfo has no
        /// paper size until one is set again.
        /// </summary>
        [NonSerialized] private PaperSize _paperSize;
        public PaperSize PaperSize { get { return _paperSize; } set { _paperSize = value; } }
        public KDPrintHeader ShowColumnHeader { get; set; }
        public KDPrintHeader ShowRowHeader { get; set; }
    }
}
