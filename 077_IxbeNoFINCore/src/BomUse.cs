/*
 * Fixed numeric codes for bill-of-material uses; stored values skip 1 and jump to 99.
 */
namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 物料清单类型
    /// </summary>
    public enum BomUse
    {
        None = 0,
        SelfRestraint = 2,
        Outsourcing = 3,
        Assemble = 4,
        Offer =5,
        General = 99
    }
}
