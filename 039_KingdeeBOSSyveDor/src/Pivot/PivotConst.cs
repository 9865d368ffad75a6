/*
 * Defines the summary type names Count, Sum, Min, Max and Average as shared string constants.
 */
namespace Kingdee.BOS.SyveDor.Pivot
{
    public class PivotConst
    {
        public const string SummaryType_Count = "Count";
        public const string SummaryType_Sum = "Sum";
        public const string SummaryType_Min = "Min";
        public const string SummaryType_Max = "Max";
        public const string SummaryType_Average = "Average";
    }
}
