namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// 正向BOM查询相关字段
    /// </summary>
    public static class Consts_ENG_BomQueryForward
    {
        /// <summary>
        /// 第一级物料
        /// </summary>
        public const string FENTITYKEY_FTOPENTITY = "FTopEntity";

        /// <summary>
        /// 当前物料
        /// </summary>
        public const string FENTITYKEY_FBOTTOMENTITY = "FBottomEntity";

        /// <summary>
        /// 替代料
        /// </summary>
        public const string FENTITYKEY_FCOBYENTITY = "FCobyEntity";

        /// <summary>
        /// 主子项
        /// </summary>
        public const string FENTITYKEY_FSUBSENTITY = "FSubsEntity";

        /// <summary>
        /// BOM查询结果
        /// </summary>
        public const string FENTITYKEY_FBOMRESULT = "FBomResult";
    }
}
