/*
 * Extends FormOperation for allotting a whole-bill discount. It can copy selected settings from an
 * existing operation, then names the fields that hold the discount total, the per-row amount, the
 * row discount, the currency and the organization.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.Operation
{
    /// <summary>
    /// 分配整单折扣元数据
    /// </summary>
    [Serializable]
    public class AllotHolisticDiscountOperationMeta : FormOperation
    {
        /// <summary>
        /// Passing null copies nothing, so only the base constructor's defaults and
        /// InitDefaultValue apply.
        /// </summary>
        public AllotHolisticDiscountOperationMeta() : this(null)
        {

        }

        /// <summary>
        /// Only the members listed below are copied. ServicePlugins, PermissionItemId and
        /// ServiceClass keep the base constructor's defaults. Validations and Parmeter share their
        /// instances with baseOperation.
        /// </summary>
        public AllotHolisticDiscountOperationMeta(FormOperation baseOperation)
        {
            if (baseOperation != null)
            {
                this.OperationId = baseOperation.OperationId;
                this.OperationName = baseOperation.OperationName;
                this.Parmeter = baseOperation.Parmeter;
                this.Validations = baseOperation.Validations;
                this.IsConfirm = baseOperation.IsConfirm;
                this.Name = baseOperation.Name;
                this.Operation = baseOperation.Operation;

                this.OperEleIds = baseOperation.OperEleIds;
                this.ReLoadKeys = baseOperation.ReLoadKeys;
                // This setter deserializes baseOperation's keys into a new list, so ReLoadKeys
                // ends up as a separate copy and no longer the shared list assigned just above.
                this.LoadKeys = baseOperation.LoadKeys;
            }
            // Runs even when a base operation was given, so the key fields always start from these
            // values.
            InitDefaultValue();
        }
        private void InitDefaultValue()
        {
            // FRowTypeKey and FGiveAwayKey are not set here and stay null, because DefaultValue
            // attributes do not assign a value.
            this.FAllDiscountKey = "FAllotHolisticDiscount";
            this.FAmountDetailKey = "FAllAmount";
            this.FDisCountDetailKey = "FEntryDiscount";
            this.FCurrencyKey = "FSettleCurrId";
            this.FOrgIDKey = "FPurchaseOrgId";
        }

        /// <summary>
        /// 整单折扣金额
        /// </summary>
        [SimpleProperty,DefaultValue("FAllotHolisticDiscount")]
        public virtual string FAllDiscountKey { get; set; }
        /// <summary>
        /// 最小分配额所在字段. eg : 单据体的分录明情被认为最小的分配额，同时有"0"的值被作为被分配值.
        /// </summary>
        [SimpleProperty,DefaultValue("FAllAmount")]
        public virtual string FAmountDetailKey { get; set; }
        /// <summary>
        /// 单据体录中折扣额所在字段
        /// </summary>
        [DefaultValue("FEntryDiscount"),SimpleProperty]
        public virtual string FDisCountDetailKey { get; set; }

        /// <summary>
        /// 币别所在字段
        /// </summary>
        [SimpleProperty,DefaultValue("FSettleCurrId")]
        public virtual string FCurrencyKey { get; set; }
        /// <summary>
        /// 组织所在的字段，为了获取币别和税率所在单据体的绝对位置 
        /// </summary>
        [SimpleProperty,DefaultValue("FPurchaseOrgId")]
        public virtual string FOrgIDKey { get; set; }
        /// <summary>
        /// 行类型所在的字段
        /// </summary>
        [SimpleProperty,DefaultValue("")]
        public virtual string FRowTypeKey { get; set; }
        /// <summary>
        /// 赠品首段
        /// </summary>
        [SimpleProperty,DefaultValue("")]
        public virtual string FGiveAwayKey { get; set; }
    }
}
