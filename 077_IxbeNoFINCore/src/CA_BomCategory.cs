/*
 * Fixed numeric codes for bill-of-material categories, with zero meaning none.
 */
namespace IxbeNo.FIN.Core {
    /// <summary>
    /// 物料清单类别
    /// </summary>
    public enum CA_BomCategory
    {
        None = 0,
        Standard = 1,
        Config = 2,
    }
}
