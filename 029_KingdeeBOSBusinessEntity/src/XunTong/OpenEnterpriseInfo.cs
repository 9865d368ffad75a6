/*
 * Nested payload describing an enterprise. The outer object holds one CompanyInfo, which carries
 * identifiers, a data-center id and name, and a list of OrgInfo organisations.
 */
using System.Collections.Generic;
using Kingdee.BOS.Orm;
using Kingdee.BOS;

namespace Kingdee.BOS.BusinessEntity.XunTong
{
    /// <summary>
    /// 开通企业信息
    /// </summary>
    public class OpenEnterpriseInfo
    {
        public CompanyInfo company { get; set; }
    }

    public class CompanyInfo
    {
        public string eid { get; set; }
        public string companyName { get; set; }
        public string sn { get; set; }
        public string dataCenterId { get; set; }
        public string dataCenterName { get; set; }

        /// <summary>
        /// 组织
        /// </summary>
        public List<OrgInfo> orgs { get; set; }
    }

}
