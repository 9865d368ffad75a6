/*
 * Groups fixed numeric settings: two integer digit counts and one double position offset.
 */
namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Model
{
    internal class ConstParam
    {
        public const int DecimalDigits = 4;
        public const int KiLineDigits = 3;
        public const double CalcPositionOffset = 2;
    }
}
