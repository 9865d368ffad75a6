namespace Kingdee.BOS.Core.Objects.Const
{
    /// <summary>
    /// Shared keys and ids for mobile features; callers reference these constants instead of
    /// repeating the strings.
    /// </summary>
    public class MobileConst
    {
        /// <summary>
        /// 云之家相关配置参数
        /// </summary>
        public class CvpConst
        {
            /// <summary>
            /// 云之家审批动态表单的SCHEMEID 
            /// 用于获取云之家审批动态单据的动态KEY
            /// </summary>
            public const string QUICKAPPROVALCVPKEY = "MOB_QuickApprovalKey";
            /// <summary>
            /// 微办公小程序审批动态表单的SCHEMEID 
            /// 用于获取小程序审批动态单据的动态KEY
            /// </summary>
            public const string GWBMINIPROGRAMCVPKEY = "GWB_MiniProgramApprovalKey";

            /// <summary>
            /// 报销银行账户的动态KEY
            /// </summary>
            public const string MOBILEREIMBBANKACOUNTCVPKEY = "MOB_ReimbBankAcountKey";
        }

        /// <summary>
        /// 小应用相关配置参数
        /// </summary>
        public class FormConst
        {
            /// <summary>
            /// 轻应用配置表
            /// </summary>
            public const string LIGHTAPPCONFIG = "MOB_LightAppConfig";
        }

        /// <summary>
        /// 小应用相关配置参数
        /// </summary>
        public class KeyConst
        {
            /// <summary>
            /// 审批引擎AppSecret列表配置值
            /// </summary>
            public const string QuickApprovalPubKey = "FKDCAppPubKey";
            /// <summary>
            /// 门户-轻应用-银行账户列表 本机不可修改
            /// </summary>
            public const string MBReimbBankList_ConfigKey = "624D5CB8-101D-43A1-A7B8-2B57AFBE1626";
        }

        /// <summary>
        /// 轻应用ID定义
        /// 代码里有出现请引用。取值不要写死。
        /// </summary>
        public class LightAppIdConst {
            /// <summary>
            /// 供应商管理
            /// </summary>
            public const string Supplier = "10295";
        }
    }
}
