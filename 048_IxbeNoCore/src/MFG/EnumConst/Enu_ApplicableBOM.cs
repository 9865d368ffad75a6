namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>指定BOM、除外BOM</summary>
    public enum Enu_ApplicableBOM
    {
        /// <summary>空值</summary>
        KdNone = 0,

        /// <summary>指定</summary>
        DesignatedBom = 1,

        /// <summary>除外</summary>
        ExcludeBom = 2
    }
}
