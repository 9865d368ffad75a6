/*
 * Metadata for a form business service that checks where sales prices come from. It holds the
 * service's ActionId and the field keys the service reads from a bill, such as the bill number,
 * material, price, sales organization, customer, tax and price-list fields. Both constructors run
 * InitDefaultValue, so each key starts equal to its DefaultValue attribute and ActionId starts at
 * 49001. In the constructor that takes a base service, InitDefaultValue runs after the base
 * constructor, so any values the base constructor set on these properties are replaced by the
 * defaults.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    [Serializable]
    [Description("销售价格来源检查字段元数据类")]
    public class CheckPriceSourceBusinessServiceMeta : FormBusinessService
    {
        public CheckPriceSourceBusinessServiceMeta()
        {
            InitDefaultValue();
        }

        public CheckPriceSourceBusinessServiceMeta(FormBusinessService baseService)
            : base(baseService)
        {
            InitDefaultValue();
        }

        /// <summary>
        /// 初始化参数默认值
        /// </summary>
        private void InitDefaultValue()
        {
            // Kept equal to the DefaultValue attribute on ActionId below. That attribute only
            // declares a default and does not assign it, which is why the value is set explicitly
            // here.
            this.ActionId = 49001L;

            // These strings are field keys that name bill fields, not data values, and each one
            // repeats the DefaultValue attribute of its property.
            this.FBillNo = "FBillNo";
            this.FMaterialId = "FMaterialId";
            this.FSysPrice = "FSysPrice";
            this.FSaleOrgId = "FSaleOrgId";
            this.FBillTypeId = "FBillTypeId";
            this.FIsFree = "FIsFree";
            this.FRowTypeKey = "FRowType";
            this.FCustIdKey = "FCustId";
            this.FIsIncludedTaxKey = "FIsIncludedTax";
            this.FTaxPriceKey = "FTaxPrice";
            this.FPriceKey = "FPrice";
            this.FPriceListKey = "FPriceListId";
            this.FEntryPriceListKey = "FPriceListEntry";
        }

        /// <summary>
        /// The override only forwards to the base property; it exists to attach this class's
        /// default and the SimpleProperty marker.
        /// </summary>
        [DefaultValue(49001)]
        [SimpleProperty]
        public override long ActionId
        {
            get
            {
                return base.ActionId;
            }
            set
            {
                base.ActionId = value;
            }
        }

        /// <summary>
        /// 检查业务处理，单号标识
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FBillNo")]
        public string FBillNo { get; set; }

        /// <summary>
        /// 检查业务处理，物料标识
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FMaterialId")]
        public string FMaterialId { get; set; }

        /// <summary>
        /// 检查业务处理，销售价标识
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FSysPrice")]
        public string FSysPrice { get; set; }

        /// <summary>
        /// 检查业务处理，销售组织（签单组织）标识
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FSaleOrgId")]
        public string FSaleOrgId { get; set; }

        /// <summary>
        /// 检查业务处理，单据类型标识
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FBillTypeId")]
        public string FBillTypeId { get; set; }

        /// <summary>
        /// 检查业务处理，是赠品的标识
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FIsFree")]
        public string FIsFree { get; set; }

        /// <summary>
        /// 查价参数处理，分录行类型Key
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FRowType")]
        public string FRowTypeKey { get; set; }

        /// <summary>
        /// 查价参数处理，客户标识
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FCustId")]
        public string FCustIdKey { get; set; }

        /// <summary>
        /// 查价参数处理，是否含税
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FIsIncludedTax")]
        public string FIsIncludedTaxKey { get; set; }

        /// <summary>
        /// 查价参数处理，价税合计
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FTaxPrice")]
        public string FTaxPriceKey { get; set; }

        /// <summary>
        /// 查价参数处理，销售价标识
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FPrice")]
        public string FPriceKey { get; set; }

        /// <summary>
        /// 查价参数处理，价格表标识
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FPriceListId")]
        public string FPriceListKey { get; set; }

        /// <summary>
        /// 查价参数处理，价格表分录标识
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FPriceListEntry")]
        public string FEntryPriceListKey { get; set; }
    }
}
