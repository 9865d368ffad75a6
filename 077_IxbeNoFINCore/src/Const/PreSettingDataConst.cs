using System;

namespace IxbeNo.FIN.Core.Const
{
    /// <summary>
    /// 描    述：预置基础数据常量类
    /// </summary>
    public class PreSettingDataConst
    {

        #region 部门性质分类GUID

        /// <summary>
        /// 描述   研发部
        /// </summary>
        public const String DeptPro_Research = "96c6980903924cfeb458795372f18dc9";

        /// <summary>
        /// 描述   采购部
        /// </summary>
        public const String DeptPro_Purchase = "7dc0961d5fdd4e8db57ef1f02774a296";

        /// <summary>
        /// 描述   销售部
        /// </summary>
        public const String DeptPro_Sales = "8cc2e614ce1245c3abd747cffb2ecfa2";

        /// <summary>
        /// 描述   行政管理部
        /// </summary>
        public const String DeptPro_Manage = "ba0a5bada8244f8eaab13fb40a5567eb";

        /// <summary>
        /// 描述   直接生产部
        /// </summary>
        public const String DeptPro_BasicProduction = "4866f13a3a3940b9b2fe47895a6e7cbe";

        /// <summary>
        /// 描述   辅助生产部
        /// </summary>
        public const String DeptPro_AuxiliaryProduction = "d8b03c562ba941faace5e98ff6cc25ad";

        #endregion

        /// <summary>
        /// 描述  委外加工费
        /// </summary>
        public const Int64 ExpenseItem_OutSource = 20049;

        /// <summary>
        /// 描述  人工直接费用
        /// </summary>
        public const Int64 ExpenseItem_Salary = 20052;

        /// <summary>
        /// 描述  制造费用
        /// </summary>
        public const Int64 ExpenseItem_Depreciation = 20053;

        /// <summary>
        /// 描述  成本项目匹配方案ID 中国会计准则工业企业
        /// </summary>
        public const int CostItemMatch_CB = 20538;

         /// <summary>
        /// 描述  成本项目匹配方案ID 印度会计准则工业企业
        /// </summary>
        public const int CostItemMatch_HS = 20539;
    }
}
