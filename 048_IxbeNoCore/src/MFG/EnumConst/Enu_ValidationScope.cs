namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>校验范围</summary>
    public enum Enu_ValidationScope
    {
        /// <summary>空值</summary>
        KdNone = 0,

        /// <summary>所有校验行</summary>
        AllRow = 1,

        /// <summary>选中行</summary>
        SelectRow = 2
    }
}
