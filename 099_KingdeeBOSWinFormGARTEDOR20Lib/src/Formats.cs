// Part 099: the number formats and cell types of the report control (numbers, currency, accounting,
// percent, scientific, Chinese capital amounts) over the FarPoint cell types; a cell's format is kept
// in its style's cell type. Written from 046's calls.
using System;
using System.Globalization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace Kingdee.BOS.WinForm.GARTEDOR20Lib
{
    [Serializable]
    public class KDGeneralFormat
    {
        /// <summary>
        /// A null value formats as the empty string, and anything else uses the current culture's
        /// conversion.
        /// </summary>
        public virtual string FormatValue(object value) { return value == null ? "" : Convert.ToString(value, CultureInfo.CurrentCulture); }
    }

    [Serializable]
    public abstract class KDDecimalFormat : KDGeneralFormat
    {
        public int DecimalPlaces { get; set; }
        public bool NegativeRed { get; set; }
        public bool ShowSeparator { get; set; }
        protected abstract string Pattern { get; }
        public override string FormatValue(object value)
        {
            decimal d;
            // The value is round-tripped through its invariant string and parsed with
            // NumberStyles.Any. Text that is not a number, such as "abc", falls back to the
            // general format unchanged.
            if (value == null || !decimal.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out d))
                return base.FormatValue(value);
            // The format string is the pattern letter followed by DecimalPlaces. Pattern "N" with
            // 2 places gives "N2", so 1234.5 shows as 1,234.50 under an English culture.
            return d.ToString(Pattern + DecimalPlaces, CultureInfo.CurrentCulture);
        }
    }

    [Serializable] public class KDNumberFormat : KDDecimalFormat
    {
        public KDNumberFormat() { Separator = ","; MaximumValue = double.MaxValue; MinimumValue = double.MinValue; }
        /// <summary>The thousands separator shown when ShowSeparator is set.</summary>
        public string Separator { get; set; }
        /// <summary>Values above / below these are not accepted in the cell.</summary>
        public double MaximumValue { get; set; }
        public double MinimumValue { get; set; }
        /// <summary>
        /// ShowSeparator chooses "N", which groups thousands, over "F", which does not. With 1
        /// place, 1234.5 shows as 1,234.5 or as 1234.5.
        /// </summary>
        protected override string Pattern { get { return ShowSeparator ? "N" : "F"; } }
    }
    [Serializable] public class KDCurrencyFormat : KDDecimalFormat { public string CurrencySymbol { get; set; } protected override string Pattern { get { return "N"; } }
        /// <summary>
        /// The symbol is prefixed to the grouped number, so "$" with 2 places gives $1,234.50. A
        /// null symbol adds nothing, and non-numeric text still gets the prefix.
        /// </summary>
        public override string FormatValue(object value) { return (CurrencySymbol ?? "") + base.FormatValue(value); } }
    [Serializable] public class KDAccountFormat : KDCurrencyFormat { }
    /// <summary>
    /// The "P" pattern multiplies by 100, so 0.125 with 1 place shows as 12.5 followed by the
    /// culture's percent sign.
    /// </summary>
    [Serializable] public class KDPercentFormat : KDDecimalFormat { protected override string Pattern { get { return "P"; } } }
    /// <summary>
    /// With 2 places, 12345 shows as 1.23E+004.
    /// </summary>
    [Serializable] public class KDScientCountFormat : KDDecimalFormat { protected override string Pattern { get { return "E"; } } }
    [Serializable] public class KDHyperLinkFormat : KDGeneralFormat { public string Link { get; set; } }

    /// <summary>Cell type that shows a value through a KD format.</summary>
    public class KDFormatCellType : GeneralCellType
    {
        public KDGeneralFormat KDFormat { get; set; }
        /// <summary>
        /// When no KD format is attached, the general cell type's own formatting is used.
        /// </summary>
        public override string Format(object value) { return KDFormat == null ? base.Format(value) : KDFormat.FormatValue(value); }
    }
    public class KDChnCellType : GeneralCellType { public bool ToUpper { get; set; } public int DecimalPlaces { get; set; } }
    public class KDScientCountCellType : GeneralCellType { public int DecimalPlaces { get; set; } }
    public class KDAccountCellType : GeneralCellType { public int DecimalPlaces { get; set; } public string CurrencySymbol { get; set; } }
    public class KDPercentCellType : GeneralCellType { public int DecimalPlaces { get; set; } }

    internal static class KDFormats
    {
        public static object Get(GARTEDORWorkSheet sheet, int row, int column)
        {
            // Only cells whose cell type is a KDFormatCellType report a format, and every other
            // cell gives null.
            var ct = sheet.GARTEDORSheet.Cells[row, column].CellType as KDFormatCellType;
            return ct == null ? null : ct.KDFormat;
        }
        public static void Set(GARTEDORWorkSheet sheet, int row, int column, object format)
        {
            var f = format as KDGeneralFormat;
            // Any argument that is not a KDGeneralFormat, null included, clears the cell's type.
            // Otherwise each call wraps the format in a new cell type for that one cell.
            sheet.GARTEDORSheet.Cells[row, column].CellType = f == null ? null : new KDFormatCellType { KDFormat = f };
        }
    }
}
