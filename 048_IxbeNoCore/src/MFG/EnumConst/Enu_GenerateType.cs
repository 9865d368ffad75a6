namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>用料清单外部传入需求源单类型</summary>
    public enum Enu_GenerateType
    {
        /// <summary>无</summary>
        KdNone = 0,

        /// <summary>生产订单</summary>
        KdPrdOrder = 1,

        /// <summary>委外订单</summary>
        KdSubOrder = 2,
    }
}
