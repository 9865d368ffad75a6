/*
 * Extends the data-rule filter parameter with the business info being filtered and the primary key
 * ids to test against the rule.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission.Objects;

namespace Kingdee.BOS.Core.Objects.Permission.Objects
{
    public class FilterObjectByDataRuleParamenter:DataRuleFilterParamenter
    {
        public List<string> PkIds { get; set; }

        /// <summary>
        /// The base constructor receives the form id from businessInfo.GetForm(), so businessInfo
        /// must be non-null. BusinessInfo is assigned only after that base call.
        /// </summary>
        public FilterObjectByDataRuleParamenter(BusinessInfo businessInfo, List<string> pkIds) : base(businessInfo.GetForm().Id)
        {
            this.BusinessInfo = businessInfo;
            this.PkIds = pkIds;
        }
    }
}
