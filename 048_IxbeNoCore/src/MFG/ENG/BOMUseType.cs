namespace IxbeNo.Core.MFG.ENG
{
    /// <summary>
    /// The use status of a BOM version (its FBOMUSE), in the order a default BOM is chosen:
    /// values as 058 SpInStockService's rule "默认（1优先级高） >使用状态（1、2、3）" gives them.
    /// </summary>
    public enum BOMUseType
    {
        SystemMust = 1,
        SystemDefault = 2,
        Operation = 3
    }
}
