namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// 综合BOM查询相关字段
    /// </summary>
    public static class Consts_ENG_BomQueryIntegration
    {
        /// <summary>
        /// 第一级物料
        /// </summary>
        public const string FENTITYKEY_FTOPENTITY = "FTopEntity";

        /// <summary>
        /// 当前物料
        /// </summary>
        public const string FENTITYKEY_FBOTTOMENTITY = "FBottomEntity";
    }
}
