namespace IxbeNo.Core.FIN
{
    /// <summary>财务通用参数常量</summary>
    public class SystemKeyConst
    {
        /// <summary>总账系统KEY</summary>
        public const string SYSTEM_GL = "GL";
        /// <summary>核算系统KEY</summary>
        public const string SYSTEM_HS = "HS";
        /// <summary>应付系统KEY</summary>
        public const string SYSTEM_AP = "AP";
        /// <summary>应收系统KEY</summary>
        public const string SYSTEM_AR = "AR";
        /// <summary>核算系统参数框架KEY</summary>
        public const string HS_SYSPARAMETER = "HS_SystemParameter";
        /// <summary>应付系统参数框架KEY</summary>
        public const string AP_SYSPARAMETER = "AP_SystemParameter";
        /// <summary>财务系统期初年KEY</summary>
        public const string SYSTEM_StartYear = "StartYear";
        /// <summary>财务系统期初期间KEY</summary>
        public const string SYSTEM_StartPeriod = "StartPeriod";
        /// <summary>财务系统启用日KEY</summary>
        public const string SYSTEM_StartDate = "StartDate";
        /// <summary>财务系统当前年KEY</summary>
        public const string SYSTEM_CurrentYear = "CurrentYear";
        /// <summary>财务系统当前期间KEY</summary>
        public const string SYSTEM_CurrentPeriod = "CurrentPeriod";
        /// <summary>财务系统完结标记KEY</summary>
        public const string SYSTEM_IsEndInitial = "IsEndInitial";
        /// <summary>库存系统参数框架KEY</summary>
        public const string IV_SYSPARAMETER = "IV_SystemParameter";
        /// <summary>应付确认关系表KEY</summary>
        public const string ADTATARTICULATION = "ADTATARTICULATION";
        /// <summary>快速钩稽KEY</summary>
        public const string FullBillHook = "FullBillHook";
    }

}
