/*
 * Repeats BomUse's codes 0, 2, 3, 4 and 99 under its own names, but has no member for 5.
 */
namespace IxbeNo.FIN.Core {
    /// <summary>
    /// 物料清单类型
    /// </summary>
    public enum CA_BomUseType
    {
        None = 0,
        SelfRestraint = 2,
        Outsourcing = 3,
        Assembly = 4,
        Common = 99,
    }
}
