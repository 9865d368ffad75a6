namespace Kingdee.BOS.NotePrinting.DataProvider
{
    /// <summary>
    /// Group statistic of a grouped data-source field (one digit per group field in
    /// DataExtend.GroupStatType, read by BaseDataProvider.GetStatType): the codes StatGroupData
    /// computes (1 sum .. 5 count), and Formula, a field computed by formula, whose value is kept as
    /// it is (6: the next code; StatGroupData sums any code it does not know).
    /// </summary>
    internal enum StatType
    {
        Sum = 1,
        Avg = 2,
        Max = 3,
        Min = 4,
        Count = 5,
        Formula = 6,
    }
}
