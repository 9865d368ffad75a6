/*
 * Names the cache regions shared by platform and business code, and each value is the string used
 * as the region key.
 */
namespace Kingdee.BOS.Core.Const
{
    public class CacheRegionConst
    {
        /// <summary>
        /// The value, not the constant name, is the key, and here it is upper case while the name
        /// is mixed case, as with the two AuxProperty regions below.
        /// </summary>
        public const string BD_AcctPolicy = "BD_ACCTPOLICY";

        /// <summary>
        /// Unlike BD_AcctPolicy, this value keeps the mixed case of its name, so region keys do not
        /// follow one casing convention.
        /// </summary>
        public const string BD_Currency = "BD_Currency";
        public const string BD_Material_AuxProperty = "BD_MATERIAL_AUXPROPERTY";
        public const string BD_Org_AuxProperty = "BD_ORG_AUXPROPERTY";

        public const string ORG_Organizations = "ORG_Organizations";
        public const string BOS_SubSystem = "BOS_SubSystem";
        public const string BOS_FormMetaRegion = "BOS_FormMetaRegion";

        /// <summary>
        /// The value ends in "Cache" rather than "Region", unlike the constant name.
        /// </summary>
        public const string BOS_MultiApprovalRegion = "BOS_MultiApprovalCache";

        public const string BOS_QuickBaseDataCache = "BOS_QuickBaseDataCache";

        public const string BOS_QuickTextFieldCache = "BOS_QuickTextFieldCache";

        public const string FIN_CR_ScopeType = "FIN_CR_ScopeType";

        public const string FIN_GL_AccountSystem = "FIN_GL_AccountSystem";

        /// <summary>
        /// 金额单位设置
        /// </summary>
        public const string GARTEDOR_AmountUnit = "GARTEDOR_AmountUnit";
        public const string FIN_GL_CustomCheckAccount = "FIN_GL_CustomCheckAccount";

        /// <summary>
        /// 文件服务流控
        /// </summary>
        public const string BOS_FileServiceFlowControl = "BOS_FileServiceFlowControl";

        /// <summary>
        /// 文件导出后生成的文件缓存
        /// </summary>
        public const string DownloadExportFile = "DownloadExportFile";

        /// <summary>
        /// 掩码数据区
        /// </summary>
        public const string CvpMkRule = "CvpMkRule";
        /// <summary>
        /// 掩码字段区
        /// </summary>
        public const string CvpMkFields = "CvpMkFields";

        /// <summary>
        /// 辅助资料区
        /// </summary>
        public const string BOS_FlexItemInfo = "BOS_FlexItemInfo";

        /// <summary>
        /// 跨数据中心连接配置
        /// </summary>
        public const string DbConfiguration = "BOS_DbConfiguration_Region";

        /// <summary>
        /// WebAPI配置
        /// </summary>
        public const string WebAPIConfiguration = "BOS_WebAPIConfiguration_Region";

        /// <summary>
        /// The value carries a BOS_ prefix and upper case that the constant name IscHub lacks.
        /// </summary>
        public const string IscHub = "BOS_ISCHUB";

        public const string BOS_BillCode_IsAutoRepair = "BOS_BillCode_IsAutoRepair";
        public const string BOS_BillCode_RunningComputeRepair = "BOS_BillCode_RunningComputeRepair";
    }
}
