/*
 * Holds the field keys used to work out local currency: organization, exchange rate type, local
 * and settlement currency, owner type and owner, plus a rule type.
 */
namespace IxbeNo.Core.SCM.Args
{
    public class GetLocalCurrencyArgs
    {
        public GetLocalCurrencyArgs(string ruleType, string orgIdKey, string rateTypeIdKey, string localCurrIdKey,
                                    string settleCurrIdKey, string ownerTypeIdKey, string ownerIdKey)
        {
            this.OrgIdKey = orgIdKey;
            // The rateTypeIdKey argument lands in ExchangeTypeIdKey, and ruleType comes first in
            // the argument list though it is assigned last.
            this.ExchangeTypeIdKey = rateTypeIdKey;
            this.LocalCurrencyIdKey = localCurrIdKey;
            this.SettleCurrencyIdKey = settleCurrIdKey;
            this.OwnerTypeIdKey = ownerTypeIdKey;
            this.OwnerIdKey = ownerIdKey;
            RuleType = ruleType;
        }

        public string OrgIdKey { get; set; }
        public string ExchangeTypeIdKey { get; set; }
        public string LocalCurrencyIdKey { get; set; }
        public string SettleCurrencyIdKey { get; set; }
        public string OwnerTypeIdKey { get; set; }
        public string OwnerIdKey { get; set; }
        public string RuleType{get;set;}
    }
}
