namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 子系统类型ID
    /// </summary> 
    public class ReleaseSubSystemIdConst
    {
        /// <summary>
        /// 应收款管理系统
        /// </summary>
        public const string AR = "5";

        /// <summary>
        /// 应付款管理系统
        /// </summary>
        public const string AP = "6";

        /// <summary>
        /// 出纳管理系统
        /// </summary>
        public const string CN = "8";

        /// <summary>
        /// 销售管理系统
        /// </summary>
        public const string SC = "SC";

        /// <summary>
        /// 银企互联系统
        /// </summary>
        public const string WB = "WB";

        /// <summary>
        /// 核算系统
        /// </summary>
        public const string HS = "22";

        /// <summary>
        /// 进销存发票
        /// </summary>
        public const string IV = "IV";

        /// <summary>
        /// 税务系统
        /// </summary>
        public const string TM = "TM";

        /// <summary>
        /// 总账系统
        /// </summary>
        public const string GL = "GL";

        /// <summary>
        /// 固定资产系统
        /// </summary>
        public const string FA = "FA";

        /// <summary>
        /// 成本管理系统
        /// </summary>
        public const string CB = "CB";

        /// <summary>
        /// 标准成本系统
        /// </summary>
        public const string JCGL = "104104";
    }
}
