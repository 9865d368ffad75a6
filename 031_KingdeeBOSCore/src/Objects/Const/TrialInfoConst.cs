namespace Kingdee.BOS.Core.Objects.Const
{
    /// <summary>
    /// 试用Const
    /// </summary>
    public static class TrialInfoConst
    {
        #region 常量

        #region 混淆KEY
        /// <summary>
        /// Cache Key
        /// </summary>
        public const string CacheRegion = "TrialInfo";
        /// <summary>
        /// Cache Key
        /// </summary>
        public const string CacheArea = "TrialInfoArea";
        /// <summary>
        /// Cache Key
        /// </summary>
        public const string CacheKey = "TrialInfoCache";
        /// <summary>
        /// 盐字符
        /// </summary>
        public const string Salt = "SALT_PLACEHOLDER";
        #endregion

        #region 对应Kingdee.BOS.License.FeatureItem里的值，要保持同步
        /// <summary>
        /// 未试用
        /// </summary>
        public const string Limtrial = "0";
        /// <summary>
        /// 已试用可以续期
        /// </summary>
        public const string Ontrial = "1";
        /// <summary>
        /// 到期试用
        /// </summary>
        public const string Exptrial = "2";
        /// <summary>
        /// 授权功能过期(已购买可以延期的功能，内部的按各自的已购来判断，这个是应该明细级判断)
        /// </summary>
        public const string TrialForbid = "3";

        /// <summary>
        /// 不判断
        /// </summary>
        public const string Untrial = "5";

        #region 授权功能码
        /// <summary>
        /// 往来之家原始版
        /// </summary>
        public const string WLZZYS = "10001";

        /// <summary>
        /// 报表原始版模板
        /// </summary>
        public const string BBYMB = "10002";

        /// <summary>
        /// 凭证原始版模板
        /// </summary>
        public const string PZYMB = "10003";

        /// <summary>
        /// 内部往来系统
        /// </summary>
        public const string NBWLXT = "10004";

        /// <summary>
        /// 经营报表原始版模板
        /// </summary>
        public const string JYBBYMB = "10006";
        
        /// <summary>
        /// 总部分析版
        /// </summary>
        public const string ZBFX="10008";
        
        /// <summary>
        /// 云审核智能分析决策
        /// </summary>
        public const string YSHZFXJK="10014";

        /// <summary>
        /// 风险预警
        /// </summary>
        public const string FXYJ="FXYJ";
        /// <summary>
        /// 往来之家-动态跨期对账
        /// </summary>
        public const string DTAQKC = "10009";

        /// <summary>
        /// 往来之家-动态跨期对账-本地计算
        /// </summary>
        public const string DTAQKCBDJS = "BDJSDTAQKC";
        #endregion
        #endregion

        /// <summary>
        /// Feature codes that may be bought after trial; a new feature code must be added here as
        /// well as declared above, or it is left out of this list.
        /// </summary>
        public static readonly string[] CanBuyTrialFeature = new string[]{WLZZYS,BBYMB,PZYMB,NBWLXT,ZBFX,YSHZFXJK, FXYJ,JYBBYMB,DTAQKC,DTAQKCBDJS};
        #endregion
    }
}
