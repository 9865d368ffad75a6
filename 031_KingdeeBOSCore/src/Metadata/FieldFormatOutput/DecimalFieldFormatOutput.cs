/*
 * Holds decimal output settings, starting with Scale at 10 and DisplayByReallyPrecision off; the
 * class only stores them.
 */
namespace Kingdee.BOS.Core.Metadata.FieldFormatOutput
{
    public class DecimalFieldFormatOutput : FieldFormatOutputBase
    {
        public int Scale { get; set; }

        public bool DisplayByReallyPrecision { get; set; }

        public DecimalFieldFormatOutput()
        {
            DisplayByReallyPrecision = false;
            Scale = 10;
        }
    }
}
