/*
 * Describes a cost-fetching business service. Three strings name the local currency, exchange-rate
 * type and exchange-rate fields, CostFields holds EntityCostField entries, and HideFields holds
 * KeyValue pairs. The constructors set nothing, so all five properties start null.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    [Serializable]
    public class GetHSCostBusinessServiceMeta : FormBusinessService
    {
        public GetHSCostBusinessServiceMeta() : base()
        { }

        public GetHSCostBusinessServiceMeta(FormBusinessService baseService) : base(baseService)
        { }


        /// <summary>
        /// 本位币
        /// </summary>
        [SimpleProperty()]
        public string LocaleCurrencyField { get; set; }

        /// <summary>
        /// 汇率类型
        /// </summary>
        [SimpleProperty()]
        public string ExchangeRateTypeField { get; set; }

        /// <summary>
        /// 汇率
        /// </summary>
        [SimpleProperty()]
        public string ExchangeRateField { get; set; }

        /// <summary>
        /// 成本字段
        /// </summary>
        [CollectionProperty()]
        public List<EntityCostField> CostFields { get; set; }

        /// <summary>
        /// 隐藏字段
        /// </summary>
        [CollectionProperty()]
        public List<KeyValue> HideFields { get; set; }
    }

    /// <summary>
    /// Groups the field keys for one set of cost values: currency, local-currency unit price,
    /// original-currency cost, local-currency cost and quantity. Only CostLocaleField passes true
    /// to SimpleProperty.
    /// </summary>
    [Serializable]
    public class EntityCostField
    {
        /// <summary>
        /// 成本币别字段
        /// </summary>
        [SimpleProperty(true)]
        public string CostLocaleField { get; set; }

        /// <summary>
        /// 成本本位币单价字段
        /// </summary>
        [SimpleProperty()]
        public string CostPriceLocField { get; set; }


        /// <summary>
        /// 原币成本
        /// </summary>
        [SimpleProperty()]
        public string CostField { get; set; }

        /// <summary>
        /// 本位币成本
        /// </summary>
        [SimpleProperty()]
        public string CostPriceField { get; set; }


        /// <summary>
        /// 数量
        /// </summary>
        [SimpleProperty()]
        public string CostQtyField { get; set; }
    }
}
