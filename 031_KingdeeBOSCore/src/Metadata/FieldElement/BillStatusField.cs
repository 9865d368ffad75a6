/*
 * Defines a combo-style field whose choices are a list of status items, each pairing a stored
 * value string with a display name. That list drives three paths: GetPropertyAttribute turns it
 * into a value map on the registered property, GetStatusName maps a stored value back to its name,
 * and Check warns when the list is null or empty. Each FunControl assignment passes through
 * FilterFunControl and then MustIncludeFunControl before it is stored, while the starting value
 * skips both. Editlen always reads as 1 or more.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class BillStatusField : ComboField
    {
        /// <summary>
        /// The parameterless form chains to the keyed constructor with an empty key, so ElementType
        /// is set to 40 either way.
        /// </summary>
        public BillStatusField() : this("")
        {
        }

        /// <summary>
        /// Backing list behind the virtual StatusItems. It starts empty rather than null, but the
        /// setter accepts null, and each reader in this class checks for that.
        /// </summary>
        private List<StatusItem> _statusItems = new List<StatusItem>();
        /// <summary>
        /// Starts at the same value as DefaultFunControl and the DefaultValue attribute. A field
        /// initializer does not go through the setter, so this starting value is stored without
        /// filtering.
        /// </summary>
        private int _funControl = 62543;

        public BillStatusField(string key) : base(key)
        {
            // Set after the base constructor has run, so it replaces whatever element type
            // ComboField assigned.
            ElementType = 40;
        }

        [SimpleProperty]
        [DefaultValue(40)]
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

        /// <summary>
        /// In this class the name StatusList is only the property key that CheckStatusItems locates
        /// and reports against; the entries themselves live in StatusItems.
        /// </summary>
        [SimpleProperty]
        public string StatusList { get; set; }

        private int _editlen;

        [SimpleProperty]
        public override int Editlen
        {
            get
            {
                // Zero or negative lengths are written back as 1 on the first read, so 0 or -5
                // read as 1 while 3 stays 3.
                if (_editlen <= 0)
                {
                    _editlen = 1;
                }
                return _editlen;
            }
            set
            {
                _editlen = value;
            }
        }

        /// <summary>
        /// Virtual so a subclass can supply its own items. GetPropertyAttribute, GetStatusName and
        /// CheckStatusItems all read through this property rather than through the field.
        /// </summary>
        [CollectionProperty]
        public virtual List<StatusItem> StatusItems
        {
            get
            {
                return _statusItems;
            }
            set
            {
                _statusItems = value;
            }
        }

        /// <summary>
        /// Appends to the base attributes a value map with one entry per item, using StatusValue as
        /// the value and StatusName as the name. A null list adds no map.
        /// </summary>
        internal override List<Attribute> GetPropertyAttribute()
        {
            List<Attribute> propertyAttribute = base.GetPropertyAttribute();

            if (StatusItems != null)
            {
                var dataItem = StatusItems.Select(p => new ValueMapItem() { Value = p.StatusValue, Name = p.StatusName });
                propertyAttribute.Add(new ValueMapAttribute(dataItem));
            }

            return propertyAttribute;
        }

        /// <summary>
        /// Returns the name of the first item whose StatusValue equals the value's ToString text,
        /// using an ordinal, case-sensitive compare and skipping null entries. For example, an int
        /// 1 becomes "1" and matches an item valued "1". Null, DBNull, a null list or no match all
        /// give an empty string.
        /// </summary>
        public string GetStatusName(object value)
        {
            if (value == null || value is DBNull || this.StatusItems == null)
            {
                return "";
            }
            else
            {
                for (int i = 0; i < this.StatusItems.Count; ++i)
                {
                    var statusItem = this.StatusItems[i];
                    if (statusItem != null)
                    {
                        if (statusItem.StatusValue == value.ToString())
                        {
                            return statusItem.StatusName;
                        }
                    }
                }
                return "";
            }
        }

        /// <summary>
        /// Always reports "1", whatever Editlen holds.
        /// </summary>
        public override string GetFieldLengthDescription()
        {
            return "1";
        }

        [SimpleProperty]
        [DefaultValue(62543)]
        public override int FunControl
        {
            get
            {
                return this._funControl;
            }
            set
            {
                // The incoming value is filtered first, and the filtered result is then passed to
                // MustIncludeFunControl. Only that final value is stored, and the getter returns
                // it unchanged.
                this._funControl = this.FilterFunControl(value);
                this._funControl = this.MustIncludeFunControl(this._funControl);
            }
        }

        protected override int DefaultFunControl
        {
            get
            {
                return 62543;
            }
        }

        /// <summary>
        /// Each test requires every bit of the flag to be set before subtracting. The subtraction
        /// therefore clears exactly those bits without borrowing into others, and a value without
        /// the flag passes through unchanged.
        /// </summary>
        protected override int FilterFunControl(int funControl)
        {
            if ((funControl & FUNCONTROL_IMPORT_FIELD) == FUNCONTROL_IMPORT_FIELD)
            {
                funControl -= FUNCONTROL_IMPORT_FIELD;
            }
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
        /// 检查界面操作层的元数据是否错误
        /// </summary>
        /// <returns></returns>
        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
        {
            // The base check runs first, and its result object also collects the status-item
            // warning, so both sets of findings come back together.
            PropertyCheckResult checkRet = base.Check(metadata, currentLocaleId, propertys, isv);
            CheckStatusItems(metadata, propertys, checkRet);
            return checkRet;
        }

        private void CheckStatusItems(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            var erroKey = "StatusList";
            ElementProperty locateProperty = null;
            // When the property list has no StatusList definition, the status check is skipped,
            // because there is no property to attach the warning to.
            if (!TryGetPropertyDefine(propertys, erroKey, out locateProperty))
            {
                return;
            }
            // A null or empty list is reported as a Warning rather than an error. The localized
            // message names the property, and the entry is tagged with the form's id and name,
            // this field's key and the StatusList key.
            if (StatusItems == null || StatusItems.Count == 0)  //业务状态选项不应清空
            {                
                var message = string.Format(ResManager.LoadKDString("未设置{0}", "002024030022811", SubSystemType.BOS), locateProperty.Name);
                checkResult.Add(message, metadata.Id, metadata.Name, this.Key, base.Name, erroKey, locateProperty.Name, PropertyCheckResultRow.CheckResultType.Warning);
            }
        }
    }
}
