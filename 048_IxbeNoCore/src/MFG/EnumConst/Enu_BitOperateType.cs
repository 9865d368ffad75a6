namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>量位计算类型</summary>
    public enum Enu_BitOperateType
    {
        /// <summary>与</summary>
        KdAnd = 0,

        /// <summary>或</summary>
        KdOr = 1,

        /// <summary>异或</summary>
        KdXOr = 2
    }
}
