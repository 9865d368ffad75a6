/*
 * Describes one tax-administration request: its handling type and object type, the tax
 * administration id and, per business organization, the tax number details.
 */
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.TaxManagement
{
    public class TaxAdministration
    {
        //处理类型（业务活动单据/财务活动单据）
        public string CurTaxType { get; set; }

        public string ObjectType { get; set; }
        /// <summary>
        /// String codes for the two handling types named in the CurTaxType comment,
        /// business-activity bills and finance-activity bills.
        /// </summary>
        public class TaxType
        {
            public const string BizBill = "1";
            public const string FinBill = "2";
        }

        //税控Id
        public long TaxAdministrationId { get; set; }
        public List<BisOrgTaxNumberInfo> BisOrgTaxNumberInfos { get; set; }

    }

    public class BisOrgTaxNumberInfo
    {
        //组织Id
        public long OrgId { get; set; }
        public DynamicObject Org { get; set; }
        public TaxNumberInfo TaxNumberInfo { get; set; }
    }
}
