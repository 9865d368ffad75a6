/*
 * Holds string constants and nothing else. They cover subsystem codes such as GL, AP and AR, the
 * names of each subsystem's parameter set, the parameter field names for start and current year or
 * period, and a few subsystem ids and service names. Because they are const, their values are
 * compiled into every caller, so changing one needs a rebuild of each assembly that uses it.
 */
namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 系统常量定义
    /// </summary>
    public class SystemKeyConst
    {
        /// <summary>
        /// 总账系统标识
        /// </summary>
        public const string SYSTEM_GL = "GL";

        /// <summary>
        /// 业务财务系统统一标识
        /// </summary>
        public const string SYSTEM_FINBI = "FINBI";
        /// <summary>
        /// 成本系统标识符
        /// </summary>
        public const string SYSTEM_CB = "CB";
        /// <summary>
        /// 核算系统标识符
        /// </summary>
        public const string SYSTEM_HS = "HS";
        /// <summary>
        /// 应付系统标识符
        /// </summary>
        public const string SYSTEM_AP = "AP";
        /// <summary>
        /// 应收系统标识符
        /// </summary>
        public const string SYSTEM_AR = "AR";

        /// <summary>
        /// 初级版发票系统标识符
        /// </summary>
        public const string SYSTEM_IV = "IV";
        /// <summary>
        /// These codes carry no doc comment; their meaning comes only from the places that compare
        /// against them.
        /// </summary>
        public const string SYSTEM_CN = "CN";
        public const string SYSTEM_FA = "FA";
        public const string SYSTEM_STK = "STK";

        /// <summary>
        /// 商机定价系统标识符
        /// </summary>
        public const string SYSTEM_GARTEDOR = "GARTEDOR";

        /// <summary>
        /// 会计管理系统标识符
        /// </summary>
        public const string SYSTEM_AMB = "AMB";

        public const string SYSTEM_CR = "CR";

        public const string SYSTEM_ER = "ER";
        public const string SYSTEM_ERX = "ERX";
        public const string SYSTEM_BM = "BM";
        /// <summary>
        /// Parameter-set names follow the pattern code plus "_SystemParameter"; the CN one is named
        /// CN_SYSTEMPARAMETER rather than CN_SYSPARAMETER, but its value keeps the same pattern.
        /// </summary>
        public const string HS_SYSPARAMETER = "HS_SystemParameter";
        public const string AP_SYSPARAMETER = "AP_SystemParameter";
        public const string AR_SYSPARAMETER = "AR_SystemParameter";
        public const string CN_SYSTEMPARAMETER = "CN_SystemParameter";

        /// <summary>
        /// These field names are the same strings as the matching SYSTEMPROFILE_ constants in
        /// SystemProfileKeyConst, e.g. "StartYear". A lookup through either class reads the same
        /// key.
        /// </summary>
        public const string SYSTEM_StartYear = "StartYear";
        public const string SYSTEM_StartPeriod = "StartPeriod";
        public const string SYSTEM_StartDate = "StartDate";
        public const string SYSTEM_CurrentYear = "CurrentYear";
        public const string SYSTEM_CurrentPeriod = "CurrentPeriod";
        public const string SYSTEM_IsEndInitial = "IsEndInitial";
        public const string SYSTEM_IsBizOrgEndInitial = "IsBizOrgEndInitial";

        public const string IV_SYSPARAMETER = "IV_SystemParameter";

        public const string ADTATARTICULATION = "ADTATARTICULATION";
        /// <summary>
        /// 财务全售守门员
        /// </summary>
        public const string FullBillHook = "FullBillHook";

        ///<summary>
        /// 参数值为6的子系统主ID
        /// MCompanyId：集团公司Id;ACCTG:核算；KH：客户；HR：人力资源；MATERIAL：物料；CFM：配置；CRE：信用；WF：工作流；SYS：系统
        /// FD：固定资产；MD：主数据； BD：基础数据
        /// </summary>
        public const string SubSystemId_AP = "6";
        /// <summary>
        /// Subsystem ids are stored as text, so comparisons against them are string comparisons and
        /// "5" does not equal the number 5.
        /// </summary>
        public const string SubSystemId_AR = "5";

        /// <summary>
        /// 成本系统标识符
        /// </summary>
        public const string CB_ActivityCost = "ActivityCost";

        /// <summary>
        /// This is a service name, not a subsystem code like the SYSTEM_ constants above.
        /// </summary>
        public const string GL_VCHAUTOBUILDSCHEME = "VchAutoBuildSchemeService";
        /// <summary>
        /// 会计管理系统标识符
        /// </summary>
        public const string SYSTEM_AM = "AM";
    }
}
