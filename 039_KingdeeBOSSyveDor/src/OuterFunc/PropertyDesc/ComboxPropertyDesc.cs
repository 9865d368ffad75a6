/*
 * Builds a drop-down editor for a function property. ComboxPropertyDesc turns its Items list into
 * a ComboField with an EnumObject and installs that field's editor control on the KD property
 * descriptor. BMPeriodTypePropertyDesc fills the list with the seven period types from year to
 * day. CreateDescriptorControl first lets the base class bind the element property and create the
 * descriptor, then calls InitEnumItems, so an override that fills Items is picked up
 * automatically.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using Kingdee.BOS.SyveDor.OuterFunc.Args;
using Kingdee.BOS.SyveDor.OuterFunc;
using Kingdee.BOS.Resource;
using Kingdee.BOS.MeldaRo;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class ComboxPropertyDesc : GARTEDORPropertyDescBase
    {
        private List<EnumItem> _enumItems = null;
        public List<EnumItem> Items
        {
            get { return _enumItems; }
            protected set { _enumItems = value; }
        }

       

        /// <summary>
        /// The base version only ensures Items is a non-null list and keeps any items already set.
        /// With nothing set, the combo ends up with no choices.
        /// </summary>
        protected virtual void InitEnumItems()
        {
            if (Items == null)
            {
                Items = new List<EnumItem>();
            }
        }

        /// <summary>
        /// Ids 8532 and 8526 always read as required. The setter still updates the base flag, but
        /// the getter returns true for those ids whatever was set.
        /// </summary>
        public override bool IsMustInput
        {
            get
            {
                //核算方案字段对应的编码为8532，多语言可能改变ElementProperty.Name导致不起效
                return ElementProperty.Id == "8532" || ElementProperty.Id == "8526" || base.IsMustInput;
            }
            set
            {
                base.IsMustInput = value;
            }
        }

        public override void CreateDescriptorControl(string fieldKey, Core.Metadata.ElementMetadata.ElementProperty property)
        {
            // Must run first: it sets ElementProperty and creates KDPropertyDescriptor, which
            // DisplayName and the Editor assignment below rely on.
            base.CreateDescriptorControl(fieldKey, property);
            ComboFieldAppearance appearance = new ComboFieldAppearance(fieldKey);
            // The caption is set for locale 2052 (Simplified Chinese) only.
            appearance.Caption = new LocaleValue(DisplayName, 2052);
            ComboField field = new ComboField(fieldKey);
            // A fresh GUID is created per call, so calling this twice yields fields with different
            // ids.
            field.Id = Guid.NewGuid().ToString();
            field.Name = property.Name;
            field.PropertyName = fieldKey;
            InitEnumItems();
            var enmObj = new EnumObject();
            // Adds each item to the new EnumObject in list order, after InitEnumItems has had its
            // chance to fill Items.
            foreach (var item in Items)
            {
                enmObj.Items.Add(item);
            }
            field.EnumObject = enmObj.DataEntity;
            // The field's required flag is taken from IsMustInput once, here, including the fixed
            // ids.
            field.MustInput = IsMustInput ? 1 : 0;
            appearance.Field = field;
            this.PropertyField = field;
            this.PropertyAppearance = appearance;
            var editControl = appearance.CreateEditorControl();
            editControl.Put("fireUpdate", 1);//下拉枚举数据类型需要将此值设为1
            KDPropertyDescriptor.Editor = editControl;
        }
    }

    //会计期间类型
    public class BMPeriodTypePropertyDesc : ComboxPropertyDesc
    {
        protected override void InitEnumItems()
        {
            // Unlike the base, this always starts a new list, so repeated calls rebuild the seven
            // items instead of appending duplicates.
            Items = new List<EnumItem>();

            string[] disItems = {
                ResManager.LoadKDString("年", "002410000007976", SubSystemType.REPORT),
                ResManager.LoadKDString("半年", "002410000007977", SubSystemType.REPORT),
                ResManager.LoadKDString("季", "002410000007978", SubSystemType.REPORT),
                ResManager.LoadKDString("月", "002410000007979", SubSystemType.REPORT),
                ResManager.LoadKDString("旬", "002410000007980", SubSystemType.REPORT),
                ResManager.LoadKDString("周", "002410000007981", SubSystemType.REPORT),
                ResManager.LoadKDString("日", "002410030022464", SubSystemType.REPORT)
            };
            // Values pair with the captions above by index, so both arrays must keep the same
            // order and length. Values are stored upper-cased; for example, halfyear becomes
            // HALFYEAR with Seq 2.
            string[] items = { "year", "halfyear", "season", "month", "tenday", "week", "day" };
            for (int i = 0; i < items.Length; i++)
            {
                Items.Add(new EnumItem()
                {
                    Caption = new LocaleValue(disItems[i]),
                    Seq = i + 1,
                    Value = items[i].ToUpperInvariant()
                });
            }
        }

        /// <summary>
        /// Returns null instead of the element property's default value.
        /// </summary>
        public override object DefaultValue
        {
            get
            {
                return null;
            }
        }

    }
}
