namespace IxbeNo.Core.FIN
{
    /// <summary>
    /// 财务共用到表
    /// </summary>
    public class FINTableConst
    {
        /// <summary>会计体系基本信息表</summary>
        public const string T_ORG_ACCOUNTSYSTEM = "T_ORG_ACCOUNTSYSTEM";
        /// <summary>会计体系分录表</summary>
        public const string T_ORG_ACCTSYSENTRY = "T_ORG_ACCTSYSENTRY";
        /// <summary>会计体系明细表</summary>
        public const string T_ORG_ACCTSYSDETAIL = "T_ORG_ACCTSYSDETAIL";
        /// <summary>会计账簿表</summary>
        public const string T_BD_ACCOUNTBOOK = "T_BD_ACCOUNTBOOK";
        /// <summary>会计期间表</summary>
        public const string T_BD_ACCOUNTPERIOD = "T_BD_ACCOUNTPERIOD";
        /// <summary>会计范围表</summary>
        public const string T_HS_ACCTGRANGE = "T_HS_ACCTGRANGE";
        /// <summary>会计范围明细表</summary>
        public const string T_HS_ACCTGRANGEENTRY = "T_HS_ACCTGRANGEENTRY";
        /// <summary>采购挂账关系</summary>
        public const string T_HS_PURHOOKLOG = "T_HS_PURHOOKLOG";
        /// <summary>采购挂账关系明细</summary>
        public const string T_HS_PURHOOKLOGENTRY = "T_HS_PURHOOKLOGENTRY";

    }
}
