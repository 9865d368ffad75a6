/*
 * Value type pairing a cell's X and Y position with its formula text, its SJFormula text and its
 * value.
 */
using System;

namespace Kingdee.BOS.SyveDor.Pivot
{
    [Serializable]
    public struct CellFomulaValue
    {
        public int XPosition { get; set; }

        public int YPosition { get; set; }

        public string Formula { get; set; }

        public string SJFormula { get; set; }

        public string Value { get; set; }
    }
}
