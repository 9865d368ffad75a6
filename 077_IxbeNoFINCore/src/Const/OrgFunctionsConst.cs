using System;

namespace IxbeNo.FIN.Core.Const
{
    /// <summary>
    /// 描   述：组织职能常量
    /// </summary>
    public class OrgFunctionsConst
    {
        /// <summary>
        /// 描	述：组织职能类型-销售组织
        /// </summary>
        public const String Func_Sales = "101";

        /// <summary>
        /// 描	述：组织职能类型-采购组织
        /// </summary>
        public const String Func_Purchase = "102";

        /// <summary>
        /// 描	述：组织职能类型-仓储组织
        /// </summary>
        public const String Func_Stock = "103";

        /// <summary>
        /// 描	述：组织职能类型-生产基地
        /// </summary>
        public const String Func_Factory = "104";

        /// <summary>
        /// 描	述：组织职能类型-质量管理类型
        /// </summary>
        public const String Func_Quality = "105";

        /// <summary>
        /// 描	述：组织职能类型-人力资源组织
        /// </summary>
        public const String Func_HR = "106";

        /// <summary>
        /// 描	述：组织职能类型-结算组织
        /// </summary>
        public const String Func_Settle = "107";

        /// <summary>
        /// 描 述：组织职能类型-固定资产管理组织
        /// </summary>
        public const String Func_Asset = "108";

        /// <summary>
        /// 描   述：组织职能类型-行政组织
        /// </summary>
        public const String Func_Administration = "109";

        /// <summary>
        /// 描 述：组织职能类型-财务核算组织
        /// </summary>
        public const String Func_RecPayOrg = "110";

        /// <summary>
        /// 描	述：组织职能类型-财务共享组织
        /// </summary>
        public const String Func_FundsOrg = "111";
    }
}
