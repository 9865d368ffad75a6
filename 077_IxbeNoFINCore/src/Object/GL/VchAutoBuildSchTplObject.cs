using System;

namespace IxbeNo.FIN.Core.Object.GL
{
    /// <summary>
    /// Template values for scheme generation. Id and BookID are strings here, while
    /// BookSelectTplObject uses a long BookID.
    /// </summary>
    public class VchAutoBuildSchTplObject
    {
        /// <summary>
        /// 自动生成凭证方案内码
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 入账日期
        /// </summary>
        public string VchDate { get; set; }
        /// <summary>
        /// 凭证核算组织
        /// </summary>
        public string VchAcctOrg { get; set; }

        /// <summary>
        /// 账簿核算组织
        /// </summary>
        public int AcctTableId { get; set; }

        /// <summary>
        /// 账簿ID
        /// </summary>
        public string BookID { get; set; }

        /// <summary>
        /// 账簿核算组织值列
        /// </summary>
        public long BookAcctOrgValue { get; set; }

        /// <summary>
        /// 账簿体系值列
        /// </summary>
        public long BookAcctSysValue { get; set; }

        /// <summary>
        /// 默认单据日期
        /// </summary>
        public DateTime BillDateValue { get; set; }

        /// <summary>
        /// 默认单据核算组织
        /// </summary>
        public long BillAcctOrgValue { get; set; }
    }

    public class BookSelectTplObject
    {
        /// <summary>
        /// 凭证模板Id
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 账簿Id
        /// </summary>
        public long BookID { get; set; }
    }
}
