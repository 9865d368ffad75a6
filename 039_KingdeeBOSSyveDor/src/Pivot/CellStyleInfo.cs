/*
 * Plain carrier for a cell's style as strings and nullable numbers: lock flag, font, decoration,
 * alignments, colours, name, formatter, indent, four borders and two diagonals. BorderStyleInfo
 * and DiagonalUpInfo each hold a nullable style code and a colour string.
 */
using System;

namespace Kingdee.BOS.SyveDor.Pivot
{
    [Serializable]
    public class CellStyleInfo
    {
        public bool locked { get; set; }

        public string font { get; set; }

        /// <summary>
        /// Nullable, so a style can leave this unset, which is distinct from 0; the same holds for
        /// the other int? members.
        /// </summary>
        public int? textDecoration { get; set; }

        public int? hAlign { get; set; }

        public int? vAlign { get; set; }

        public string foreColor { get; set; }

        public string backColor { get; set; }

        public string name { get; set; }

        public string formatter { get; set; }

        public int? textIndent { get; set; }

        public BorderStyleInfo borderTop { get; set; }

        public BorderStyleInfo borderBottom { get; set; }

        public BorderStyleInfo borderLeft { get; set; }

        public BorderStyleInfo borderRight { get; set; }

        public DiagonalUpInfo diagonalUp { get; set; }
        public DiagonalUpInfo diagonalDown { get; set; }
    }

    [Serializable]
    public class BorderStyleInfo
    {
        public int? style { get; set; }

        public string color { get; set; }
    }

    [Serializable]
    public class DiagonalUpInfo
    {
        public int? style { get; set; }

        public string color { get; set; }
    }
}
