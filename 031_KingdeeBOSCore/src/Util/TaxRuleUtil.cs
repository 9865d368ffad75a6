using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Core.Util
{
    /// <summary>
    /// 税务规则辅助方法
    /// </summary>
    public static class TaxRuleUtil
    {
        /// <summary>
        /// The tax-rule business service of a tax detail sub-entry: its tax entry is the sub-entry, its tax rate and tax
        /// combination keys are the parent entry's fields the sub-entry relates to; the other settings keep the meta's
        /// defaults.
        /// </summary>
        public static FormBusinessService GetTaxRuleBusinessService(Context ctx, TaxDetailSubEntryEntity subEntity)
        {
            if (subEntity == null)
            {
                return null;
            }
            return new TaxRuleBusinessServiceMeta
            {
                FTaxEntryKey = subEntity.Key,
                FTaxRateKey = subEntity.RelateTaxRate,
                FTaxCombinationKey = subEntity.RelateTaxCombination,
            };
        }
    }
}
