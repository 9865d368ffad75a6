/*
 * Carries the choices returned from a conversion selection form. The constructor fixes the
 * selected form, the rule key and the target organization, and the remaining options are set
 * afterwards through public setters.
 */
using Kingdee.BOS.Util;
using Newtonsoft.Json;

namespace Kingdee.BOS.BusinessEntity.ConvertTracker
{
    public class OpFormReturnInfo
    {
        public OpFormReturnInfo(string selFormId, string ruleKey, long targetOrgId)
        {
            this.SelFormId = selFormId;
            this.RuleKey = ruleKey;
            this.TargetOrgId = targetOrgId;
        }

        /// <summary>
        /// [JsonProperty] marks these private-setter properties so Json.NET can still assign them
        /// when it deserializes, keeping the three constructor values across a round trip.
        /// </summary>
        [JsonProperty]
        public string SelFormId { get; private set; }

        public string RealSourceFormId { get; set; }

        [JsonProperty]
        public string RuleKey { get; private set; }

        public string BillTypeId { get; set; }

        [JsonProperty]
        public long TargetOrgId { get; private set; }

        public bool SelectByBillId { get; set; }

        public bool ShowFilter { get; set; }

        public string FilterSchemeId { get; set; }

        public int EntryUpperLimitValue { get; set; }

        public object SelectedRows { get; set; }

        public object Rule { get; set; }

        public bool IsTest { get; set; }
    }
}
