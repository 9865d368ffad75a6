/*
 * Extends PDFsharp's XTextFormatter with a layout driven by TextAlignmentUtil. DrawString copies
 * one parameter object into the formatter's fields and derives the font metrics. It then lets
 * TextAlignmentUtil break the text into blocks through a measuring callback backed by this
 * formatter's graphics, and draws each visible block offset from the layout rectangle's origin.
 * Fonts are created per family name on demand and kept for the formatter's lifetime.
 */
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model;
using Kingdee.BOS.NotePrinting.Model;
using Kingdee.BOS.NotePrinting.Util;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.DrawingCtrl
{
    internal class XTextFormatterEx : XTextFormatter
    {
        private readonly XGraphics _gfx;
        private readonly List<Block> _blocks = new List<Block>();
        /// <summary>
        /// Per-family font cache with case-insensitive keys; each entry keeps the size and style
        /// that were current when it was first created.
        /// </summary>
        private readonly Dictionary<string, XFont> _fonts = new Dictionary<string, XFont>(StringComparer.OrdinalIgnoreCase);
        protected string[] FontFamilies;
        protected double FontSize;
        protected XFontStyleEx FontStyle;
        protected double LineHeight;
        protected double CyAscent;
        protected double CyDescent;
        protected double SpaceWidth;

        protected KDVerticalAlignment VerticalAlignment = KDVerticalAlignment.Center;
        protected KDTextAlignment TextAlignment = KDTextAlignment.Center;
        protected bool IsWrap = true;
        protected System.Text.RegularExpressions.Regex Regex = new System.Text.RegularExpressions.Regex(@"\b");
        protected System.Text.RegularExpressions.Regex EnRegex = new System.Text.RegularExpressions.Regex(@"^[A-Za-z0-9\.]+$");
        protected System.Text.RegularExpressions.Regex CnRegex = new System.Text.RegularExpressions.Regex(@"^[\u4e00-\u9fa5]+$");

        public XTextFormatterEx(XGraphics gfx)
            : base(gfx)
        {
            if (gfx == null) throw new ArgumentException("gfx is null!");

            _gfx = gfx;
        }

        internal void DrawString(TextDrawParam param)
        {
            // A null text becomes empty, and a null font or brush throws before the formatter's
            // fields are set.
            if (param.Text == null) param.Text = string.Empty;

            if (param.Font == null)
            {
                throw new ArgumentNullException("Font is null");
            }

            if (param.Brush == null)
            {
                throw new ArgumentNullException("Brush is null");
            }

            Text = param.Text;
            Font = param.Font;

            FontFamilies = param.FontFamilies;
            FontSize = param.FontSize;
            FontStyle = param.FontStyle;

            LayoutRectangle = param.LayoutRectangle;

            LineHeight = Font.GetHeight();
            // Ascent and descent split the line height in the ratio of the font's cell ascent and
            // descent to its cell space.
            CyAscent = LineHeight * Font.CellAscent / Font.CellSpace;
            CyDescent = LineHeight * Font.CellDescent / Font.CellSpace;
            SpaceWidth = _gfx.MeasureString("x\u00A0x", param.Font).Width - _gfx.MeasureString("xx", param.Font).Width;
            VerticalAlignment = param.VerticalAlignment;
            TextAlignment = param.TextAlignment;
            IsWrap = param.IsWrap;

            // Empty text returns here after the metrics and alignment fields are set, so nothing
            // is measured or drawn.
            if (param.Text.Length == 0)
            {
                return;
            }

            var xTextAlignmentUtil = new TextAlignmentUtil();
            xTextAlignmentUtil.SetText(Text);
            // Only the first family in the list is handed to the alignment utility, so
            // FontFamilies must be non-null and non-empty.
            xTextAlignmentUtil.SetFontFamily(FontFamilies[0]);
            xTextAlignmentUtil.SetWidth(LayoutRectangle.Width);
            xTextAlignmentUtil.SetHeight(LayoutRectangle.Height);
            xTextAlignmentUtil.SetLineHeight(LineHeight);
            xTextAlignmentUtil.SetTextAlignment(TextAlignment);
            xTextAlignmentUtil.SetVerticalAlignment(VerticalAlignment);
            xTextAlignmentUtil.SetIsTextCutOff(param.IsTextCutOff);
            xTextAlignmentUtil.SetIsWarp(IsWrap);
            xTextAlignmentUtil.SetLineHeightMultiple(param.LineHeightMultiple);
            xTextAlignmentUtil.SetCharPitchMultiple(param.CharPitchMultiple);

            // The callback measures with the cached font for the requested family and scales only
            // the width by CharPitchMultiple. A run 10 points wide with a multiple of 1.5 reports
            // 15, and the height is unchanged.
            xTextAlignmentUtil.MeasureString += (agrs =>
            {
                XFont font = GetFont(agrs.FontFamily);
                var Size = _gfx.MeasureString(agrs.Text, font);
                return new SizeF((float)Size.Width * agrs.CharPitchMultiple, (float)Size.Height);
            });
            // Blocks from an earlier call are cleared so that only this text's blocks are drawn.
            _blocks.Clear();
            _blocks.AddRange(xTextAlignmentUtil.GetBlocks());

            var x = param.LayoutRectangle.Location.X;
            var y = param.LayoutRectangle.Location.Y;

            int blkCnt = _blocks.Count;
            for (int idx = 0; idx < blkCnt; idx++)
            {
                Block block = _blocks[idx];
                // Line-break blocks, whitespace-only blocks and blocks not marked IsDraw are
                // skipped. The rest are drawn at the rectangle origin plus their own Location:
                // origin (50, 20) with block location (12, 0) draws at (62, 20).
                if ((block.Type != BlockType.LineBreak) && (block.Type != BlockType.OriginalLineBreak))
                {
                    if (string.IsNullOrWhiteSpace(block.Text))
                    {
                        continue;
                    }

                    if (!block.IsDraw)
                    {
                        continue;
                    }

                    // Get font
                    XFont font = GetFont(block.FontFamily);

                    _gfx.DrawString(block.Text, font, param.Brush, x + block.Location.X, y + block.Location.Y);
                }
            }
        }

        private XFont GetFont(string fontFamily)
        {
            if (_fonts.ContainsKey(fontFamily))
            {
                return _fonts[fontFamily];
            }
            else
            {
                var font = new XFont(fontFamily, FontSize, FontStyle, XPdfFontOptions.UnicodeDefault);
                _fonts[fontFamily] = font;
                return font;
            }
        }
    }
}
