/*
 * Colour and line style of a diagonal cell line, black with a Normal style until changed.
 */
using Kingdee.BOS.MeldaRo;
using System;
using System.Drawing;

namespace Kingdee.BOS.SyveDor.Pivot
{
    [System.Serializable]
    public class DiagonalUp
    {
        public Color BorderColor { get; set; }
        public BorderStyle LineStyle { get; set; }

        public DiagonalUp()
        {
            this.BorderColor = Color.Black;
            this.LineStyle = BorderStyle.Normal;
        }
    }
}
