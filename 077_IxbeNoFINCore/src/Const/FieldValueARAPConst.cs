namespace IxbeNo.FIN.Core.Const
{
    /// <summary>
    /// 应收、应付系统标准的业务类型的字段值
    /// </summary>
    public class FieldValueARAPConst
    {
        /// <summary>
        /// 应付-单据用途-外购
        /// </summary>
        public const string APConst_BussValue_WW = "WW";

        /// <summary>
        /// 应付-单据用途-采购
        /// </summary>
        public const string APConst_BussValue_CG = "CG";

        /// <summary>
        /// 应付-单据用途-资产
        /// </summary>
        public const string APConst_BussValue_ZC = "ZC";

        /// <summary>
        /// 应付-单据用途-费用
        /// </summary>
        public const string APConst_BussValue_FY = "FY";

        /// <summary>
        /// 应付-业务类型-资金往来单
        /// </summary>
        public const string APConst_BussValue_ZY = "ZY";

        /// <summary>
        /// 应收-业务类型-资金往来单
        /// </summary>
        public const string ARConst_BussValue_BZ = "BZ";


        /// <summary>
        /// 参数ID，标识 对金额等公共控件的方法
        /// </summary>
        public const string CST_FFUNCTION = "FFUNCTION";

        /// <summary>
        /// 系统参数中的子系统类型
        /// </summary>
        public const string CST_SubSystem = "SubSystem";
    }
}
