/*
 * Carries one measurement request to a measuring delegate: the text, its font family and a
 * character pitch multiple. The parameterless constructor sets the multiple to 1, the value
 * SplitBlocks treats as normal pitch.
 */
using System;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine
{
    internal class MeasureStringArgs : EventArgs
    {
        internal string Text { get; set; }
        internal string FontFamily { get; set; }
        internal float CharPitchMultiple { get; set; }
        public MeasureStringArgs()
        {
            this.CharPitchMultiple = 1f;
        }
        public MeasureStringArgs(string text, string fontFamily, float charPitchMultiple)
        {
            Text = text;
            FontFamily = fontFamily;
            CharPitchMultiple = charPitchMultiple;
        }
    }
}
