/*
 * Holds one colour shared by all four sides of a cell border and a separate line style for each
 * side.
 */
using Kingdee.BOS.MeldaRo;
using System;
using System.Drawing;

namespace Kingdee.BOS.SyveDor.Pivot
{
    [Serializable]
    public class Border
    {
        public Color BorderColor { get; set; }
        public BorderStyle BorderTop { get; set; }
        public BorderStyle BorderBottom { get; set; }
        public BorderStyle BorderLeft { get; set; }
        public BorderStyle BorderRight { get; set; }
    }
}
