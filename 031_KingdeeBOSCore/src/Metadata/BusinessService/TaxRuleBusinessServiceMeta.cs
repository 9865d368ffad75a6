/*
 * Stores the configuration of a tax-rule business service as eight string auto-properties, each
 * marked SimpleProperty and null until assigned. Six are field keys: tax entry, tax rate, tax
 * combination, bill type, trading partner and material. The other two hold the source business
 * form id and the source bill type id.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    [Serializable]
    public class TaxRuleBusinessServiceMeta : FormBusinessService
    {
        /// <summary>
        /// Unlike the two sibling service metas, the parameterless constructor calls the base
        /// constructor that takes a FormBusinessService. It passes null, with an explicit cast that
        /// picks that overload.
        /// </summary>
        public TaxRuleBusinessServiceMeta() : base((FormBusinessService)null) { }

        public TaxRuleBusinessServiceMeta(FormBusinessService baseService)
            : base(baseService)
        {
        }

        //税务分录KEY
        [SimpleProperty]
        public string FTaxEntryKey
        {
            get;
            set;
        }
        //税率KEY
        [SimpleProperty]
        public string FTaxRateKey
        {
            get;
            set;
        }
        //税率组合KEY
        [SimpleProperty]
        public string FTaxCombinationKey
        {
            get;
            set;
        }
        //单据类型KEY
        [SimpleProperty]
        public string FBillTypeKey
        {
            get;
            set;
        }
        //往来单位KEY
        [SimpleProperty]
        public string FCustomerOrsupplierKey
        {
            get;
            set;
        }
        //来源业务KEY
        [SimpleProperty]
        public string FFormIdValue
        {
            get;
            set;
        }
        //来源单据类型KEY
        [SimpleProperty]
        public string FBillTypeIdValue
        {
            get;
            set;
        }
        //物料KEY
        [SimpleProperty]
        public string FMaterialKey
        {
            get;
            set;
        }


    }
}
