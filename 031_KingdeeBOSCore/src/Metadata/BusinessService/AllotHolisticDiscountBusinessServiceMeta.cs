/*
 * Business service metadata naming the fields used to allot a holistic discount. Both constructors
 * call InitDefaultValue, so the discount, amount-detail, entry-discount and currency keys hold
 * their default names even when the object is built from a base service.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    [DataEntityType]
    [Serializable]
    public class AllotHolisticDiscountBusinessServiceMeta : FormBusinessService
    {
        /// <summary>
        /// The parameterless constructor sets ActionId to 50010; the other keeps the base
        /// service's value.
        /// </summary>
        [DefaultValue(50010)]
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

        [DefaultValue("FAllotHolisticDiscount")]
        [SimpleProperty]
        public virtual string FAllDiscountKey { get; set; }

        [DefaultValue("FAllAmount")]
        [SimpleProperty]
        public virtual string FAmountDetailKey { get; set; }

        [SimpleProperty]
        [DefaultValue("FEntryDiscount")]
        public virtual string FDisCountDetailKey { get; set; }

        [SimpleProperty][DefaultValue("FSettleCurrId")]
        public virtual string FCurrencyKey { get; set; }

        /// <summary>
        /// InitDefaultValue does not assign the org, row type and give-away keys, so they stay null
        /// until set, despite their empty-string DefaultValue.
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string FOrgIDKey { get; set; }

        [DefaultValue("")]
        [SimpleProperty]
        public virtual string FRowTypeKey { get; set; }

        [SimpleProperty][DefaultValue("")]
        public virtual string FGiveAwayKey { get; set; }

        /// <summary>
        /// Chaining to this(null) runs InitDefaultValue once in that constructor and again below
        /// with the same values, so the result is unchanged.
        /// </summary>
        public AllotHolisticDiscountBusinessServiceMeta()
            : this(null)
        {
            ActionId = 50010;
            InitDefaultValue();
        }

        public AllotHolisticDiscountBusinessServiceMeta(FormBusinessService baseService)
            : base(baseService)
        {
            InitDefaultValue();
        }

        /// <summary>
        /// DefaultValue attributes only describe defaults to serializers and designers, so the
        /// properties themselves get their values here.
        /// </summary>
        private void InitDefaultValue()
        {
            FAllDiscountKey = "FAllotHolisticDiscount";
            FAmountDetailKey = "FAllAmount";
            FDisCountDetailKey = "FEntryDiscount";
            FCurrencyKey = "FSettleCurrId";
        }
    }
}
