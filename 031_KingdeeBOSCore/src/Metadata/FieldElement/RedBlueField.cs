/*
 * Narrows the status field to a fixed pair: blue stored as "0" and red stored as "1", each named
 * for locales 1033, 2052 and 3076. SetItems builds this pair in the constructor and again on every
 * read of StatusItems. Inherited code that reads StatusItems, such as GetStatusName and the
 * empty-list check, therefore sees these two items and no others. The function-control filter
 * keeps the import flag that the parent filter strips.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{

    /// <summary>
    /// 红蓝单据类的字段
    /// </summary>
    [Serializable]
    public class RedBlueField : BillStatusField
    {
        public RedBlueField() : this("")
        {
        }

        private List<StatusItem> defaultStatusItems = new List<StatusItem>();

        /// <summary>
        /// ElementType 76 replaces the 40 set by the parent constructor. The pair is then built, so
        /// both item fields are filled before first use.
        /// </summary>
        public RedBlueField(string key) : base(key)
        {
            ElementType = 76;
            SetItems();
        }

        /// <summary>
        /// A separate field from the parent's private list of the same name. Parent code reaches
        /// items only through the virtual StatusItems, which resolves to this class.
        /// </summary>
        private List<StatusItem> _statusItems = new List<StatusItem>();

        /// <summary>
        /// Builds a new two-item list on each call, blue first and red second, and points both
        /// defaultStatusItems and _statusItems at it before returning it.
        /// </summary>
        private List<StatusItem> SetItems()
        {
            if (_statusItems != null && _statusItems.Count > 0)
            {
                _statusItems.Clear();
            }
            List<StatusItem> items = new List<StatusItem>();
            StatusItem blueItem = new StatusItem();
            blueItem.Id = "A8737C32-CCC5-4242-B30B-3306DCE0DCE7";
            LocaleValue blueName = new LocaleValue();
            blueName[1033] = "BlueFont";
            blueName[2052] = "蓝字";
            blueName[3076] = "藍字";
            blueItem.StatusName = blueName;
            blueItem.StatusValue = "0";
            StatusItem redItem = new StatusItem();
            redItem.Id = "6F0B79BA-A57E-46DD-9699-ACBD4EBC713B";
            LocaleValue redName = new LocaleValue();
            redName[1033] = "RedFont";
            redName[2052] = "红字";
            redName[3076] = "紅字";
            redItem.StatusName = redName;
            redItem.StatusValue = "1";
            items.Add(blueItem);
            items.Add(redItem);
            this.defaultStatusItems = items;
            _statusItems = items;

            return items;
        }

        [SimpleProperty]
        [DefaultValue(76)]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }

        [CollectionProperty]
        public override List<StatusItem> StatusItems
        {
            get
            {
                // Every read rebuilds the pair through SetItems, so a list assigned through the
                // setter is replaced on the next read.
                return SetItems();
            }
            set
            {
                _statusItems = value;
            }
        }

        internal override List<Attribute> GetPropertyAttribute()
        {
            List<Attribute> attrs = base.GetPropertyAttribute();
            
            // After the base call, defaultStatusItems holds the pair that the base's StatusItems
            // read just rebuilt, so this map lists "0" and "1" with their blue and red names.
            if (defaultStatusItems != null)
            {
                var dataItem = defaultStatusItems.Select(p => new ValueMapItem() { Value = p.StatusValue, Name = p.StatusName });
                attrs.Add(new ValueMapAttribute(dataItem));
            }

            return attrs;
        }

        /// <summary>
        /// Unlike the parent filter, this one does not call base and keeps FUNCONTROL_IMPORT_FIELD,
        /// stripping only the other four flags.
        /// </summary>
        protected override int FilterFunControl(int funControl)
        {
            if ((funControl & FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE) == FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE)
            {
                funControl -= FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE;
            }
            if ((funControl & FUNCONTROL_CROSS_REPORT) == FUNCONTROL_CROSS_REPORT)
            {
                funControl -= FUNCONTROL_CROSS_REPORT;
            }

            if ((funControl & FUNCONTROL_SERIES_NEW_TOTE) == FUNCONTROL_SERIES_NEW_TOTE)
            {
                funControl -= FUNCONTROL_SERIES_NEW_TOTE;
            }
            if ((funControl & FUNCONTROL_BULK_EDIT) == FUNCONTROL_BULK_EDIT)
            {
                funControl -= FUNCONTROL_BULK_EDIT;
            }
            return funControl;
        }

        /// <summary>
        /// 允许红字单据负数录入
        /// </summary>
        [SimpleProperty]
        [DefaultValue(false)]
        public bool AllowRedInputNegative { get; set; }
    }
}
