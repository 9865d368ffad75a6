/*
 * Property descriptors used when editing function parameters: a base-data lookup, combo boxes with
 * fixed or caller-supplied items, a date field and a filter-scheme picker. The lookup-style
 * descriptors open a modal form through the view, and when it returns data they write a string
 * form of the result into the model field FieldKey. The combo descriptors fill Items in
 * InitEnumItems and default to the first item. DatePropertyDesc builds its own field and editor
 * and formats values as date text without a time part.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class DynamicBaseDataPropertyDesc : StringPropertyDesc, ICustomPropertyDesc
    {
        /// <summary>
        /// Selection modes. SingleSelect is the default here, and any mode other than SingleSelect
        /// opens the lookup with multi-select enabled.
        /// </summary>
        private const int SingleSelect = 1;
        private const int IntervalMultipleSelect = 2;
        private const int MultipleSelect = 3;

        /// <summary>
        /// 值转为字符串显示（多选时，将实体 Number 用逗号 "," 拼接）
        /// </summary>
        public override string ValueToString
        {
            // Example with rows A01, A02, A05: MultipleSelect gives "A01,A02,A05",
            // IntervalMultipleSelect gives "A01:A05", and SingleSelect or any other code gives
            // "A01"; an empty collection gives an empty string.
            get
            {
                string val = string.Empty;
                if (Value is ListSelectedRowCollection)
                {
                    ListSelectedRowCollection list = Value as ListSelectedRowCollection;
                    if (list.Count > 0)
                    {
                        switch (SelectType)
                        {
                            case MultipleSelect:
                                val = string.Join(",", list.Select(p => p.Number));  
                                break;
                            case IntervalMultipleSelect:
                                val = string.Format("{0}:{1}", list[0].Number, list[list.Count - 1].Number);
                                break;
                            default:
                                val = list[0].Number;  
                                break;
                        }
                    }
                }                
                else
                {
                    val = base.ValueToString;
                }
                return val;
            }
        }


        private string _baseDataFormID = string.Empty;
        public virtual string BaseDataFormID { get { return _baseDataFormID; } set { _baseDataFormID = value; } }

        private string _dbTableName = string.Empty;
        public virtual string DBTableName { get { return _dbTableName; } set { _dbTableName = value; } }

        /// <summary>
        /// The key column defaults to "FID"; these properties are virtual so that a subclass can
        /// return fixed values instead.
        /// </summary>
        private string _dbPrimaryKey = "FID";
        public virtual string DBPrimaryKey { get { return _dbPrimaryKey; } set { _dbPrimaryKey = value; } }

        private int _selectType = SingleSelect;
        public virtual int SelectType { get { return _selectType; } set { _selectType = value; } }

        /// <summary>
        /// 是否存在编辑器
        /// </summary>
        public override bool ShowEditButton
        {
            get
            {
                return true;
            }
        }

        private string _filter = string.Empty;
        public virtual string ListFilter { get { return _filter; } set { _filter = value; } }

        /// <summary>
        /// Opens BaseDataFormID as a modal lookup list filtered by ListFilter and including
        /// approved records. The callback sets Value before writing ValueToString into FieldKey,
        /// and it leaves both alone when nothing is returned.
        /// </summary>
        public void EditValue(IDynamicFormView view, FunctionElementAdpter adpter)
        {
            ListShowParameter listShowParam = new ListShowParameter();
            listShowParam.FormId = BaseDataFormID;
            listShowParam.OpenStyle.ShowType = ShowType.Modal;
            listShowParam.IsLookUp = true;
            listShowParam.Height = 550;
            listShowParam.Width = 800;
            listShowParam.ListFilterParameter.Filter = this._filter;
            listShowParam.IsShowApproved = true;
            listShowParam.IsShowUsed = true; //KDS为报表设计工具，需获取禁用数据
            // Interval mode also allows several rows to be selected; ValueToString then keeps only
            // the first and last numbers.
            listShowParam.MultiSelect = _selectType != SingleSelect;
            view.ShowForm(listShowParam, p =>
            {
               if (p.ReturnData != null)
                {
                    Value = p.ReturnData;
                    view.Model.SetValue(FieldKey, ValueToString);
                }
            });
        }
    }

    public class DynamicComboPropertyDesc : ComboxPropertyDesc
    {
        /// <summary>
        /// Items has a setter so the caller supplies the entries, and InitEnumItems is left empty
        /// so nothing else fills them.
        /// </summary>
        public List<EnumItem> Items { get { return base.Items; } set { base.Items = value; } }

        protected override void InitEnumItems() { }

        public override object DefaultValue
        {
            get
            {
                // The first item's value is the default, e.g. items with values "A" and "B"
                // default to "A"; with no items the base default is used.
                if (Items.Count > 0)
                {
                    return Items[0].Value;
                }
                return base.DefaultValue;
            }
        }
    }

    /// <summary>
    /// 日期属性描述
    /// </summary>
    public class DatePropertyDesc : GARTEDORPropertyDescBase
    {
        /// <summary>
        /// Each call builds a new DateField and DateFieldAppearance, and a fresh Guid serves as
        /// both Id and Key, so every created field is distinct. The field defaults to today's date
        /// and is required when IsMustInput is true. Its editor is created with the "fireUpdate"
        /// option set to 1 before it is assigned to KDPropertyDescriptor.Editor.
        /// </summary>
        public override void CreateDescriptorControl(string fieldKey, ElementProperty property)
        {
            base.CreateDescriptorControl(fieldKey, property);
            DateFieldAppearance dateField = new DateFieldAppearance(fieldKey);
            dateField.Caption = new LocaleValue(this.DisplayName);
            DateField field = new DateField(fieldKey);
            string id = Guid.NewGuid().ToString();
            field.Id = id;
            field.Name = property.Name;
            field.PropertyName = fieldKey;
            field.MustInput = this.IsMustInput ? 1 : 0;
            field.DefValue = DateTime.Now.ToString("yyyy-MM-dd");
            field.Key = id;
            dateField.Field = field;
            PropertyField = field;
            PropertyAppearance = dateField;
            var editor = dateField.CreateEditorControl();
            editor.Put("fireUpdate", 1);
            KDPropertyDescriptor.Editor = editor;
        }

        /// <summary>
        /// 值转为日期字符串显示（yyyy-MM-dd）
        /// </summary>
        public override string ValueToString
        {
            get
            {
                // Blank values give an empty string. Otherwise the text of Value is parsed with
                // Convert.ToDateTime, which throws if the text is not a date, and the time part is
                // dropped.
                return !Value.IsNullOrEmptyOrWhiteSpace() ? Convert.ToDateTime(Value.ToString()).ToString("yyyy-MM-dd") : string.Empty;
            }
        }
    }

    public class ExpencePropertyDesc: MultBaseDataPropertyDesc
    {
        /// <summary>
        /// The table, key column and form id are fixed constants in this class rather than
        /// configurable values.
        /// </summary>
        public override string DBPrimaryKey
        {
            get
            {
                return "FEXPID";
            }
        }

        public override string DBTableName
        {
            get
            {
                return "T_BD_EXPENSE";
            }
        }

        public override string BaseDataFormID
        {
            get
            {
                return "BD_Expense";
            }
        }
    }

    /// <summary>
    /// 方案表属性描述
    /// </summary>
    public class FilterSchemeListDesc : StringPropertyDesc, ICustomPropertyDesc
    {
        /// <summary>
        /// 是否存在编辑器
        /// </summary>
        public override bool ShowEditButton
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Opens the CR_FilterSchemeList form with ObjectType fixed to
        /// CB_PRODUCTRESTORECOSTDIFFRPT. The "FilterScheme" entry of the returned object is written
        /// directly into FieldKey, and Value is not touched.
        /// </summary>
        public void EditValue(IDynamicFormView view, FunctionElementAdpter adpter)
        {
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.FormId = "CR_FilterSchemeList";
            param.OpenStyle.ShowType = ShowType.Modal;
            param.CustomComplexParams.Add("ObjectType", "CB_PRODUCTRESTORECOSTDIFFRPT");
            view.ShowForm(param, p =>
            {
                if (p.ReturnData != null)
                {
                    DynamicObject returnData = p.ReturnData as DynamicObject;
                    view.Model.SetValue(FieldKey, returnData["FilterScheme"]);
                }
            });
        }
    }

    public class IsCountOrgPropertyDesc : ComboxPropertyDesc
    {
        #region "实现性方法"

        /// <summary>
        /// Two items are added, "1" first and "0" second, so once they are initialized the default
        /// value below is "1"; this parameter is always required.
        /// </summary>
        protected override void InitEnumItems()
        {
            Items = new System.Collections.Generic.List<Kingdee.BOS.Core.Metadata.EnumItem>();
            Items.Add(new EnumItem { Value = "1", Caption = new LocaleValue(ResManager.LoadKDString("是", "002410000001424", SubSystemType.REPORTENGINE)) });
            Items.Add(new EnumItem { Value = "0", Caption = new LocaleValue(ResManager.LoadKDString("否", "002410000001425", SubSystemType.REPORTENGINE)) });
        }

        public override bool IsMustInput
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 默认值
        /// </summary>
        public override object DefaultValue
        {
            get
            {
                if (Items.Count > 0)
                {
                    return Items[0].Value;
                }
                return base.DefaultValue;
            }
        }
        #endregion
    }

    ///库存出入库类型
    ///数量&金额
    public class InventoryTransceiverTakingTypeDesc : ComboxPropertyDesc
    {
        #region "实现性方法"

        /// <summary>
        /// Calls the base initialization first, then turns each of the eight code and caption pairs
        /// into an EnumItem with the code as Value and the localized text as Caption.
        /// </summary>
        protected override void InitEnumItems()
        {
            base.InitEnumItems();
            //初始化下拉的数据
            _itemDict.Add("QC", ResManager.LoadKDString("QC期初结存数量", "002410000001416", SubSystemType.REPORTENGINE));
            _itemDict.Add("C", ResManager.LoadKDString("C期初结存金额", "002410000001417", SubSystemType.REPORTENGINE));
            _itemDict.Add("QJF", ResManager.LoadKDString("QJF本期收入数量", "002410000001418", SubSystemType.REPORTENGINE));
            _itemDict.Add("JF", ResManager.LoadKDString("JF本期收入金额", "002410000001419", SubSystemType.REPORTENGINE));
            _itemDict.Add("QDF", ResManager.LoadKDString("QDF本期发出数量", "002410000001420", SubSystemType.REPORTENGINE));
            _itemDict.Add("DF", ResManager.LoadKDString("DF本期发出金额", "002410000001421", SubSystemType.REPORTENGINE));
            _itemDict.Add("QY", ResManager.LoadKDString("QY期末结存数量", "002410000001422", SubSystemType.REPORTENGINE));
            _itemDict.Add("Y", ResManager.LoadKDString("Y期末结存金额", "002410000001423", SubSystemType.REPORTENGINE));

            foreach (var item in _itemDict)
            {
                var newItem = new EnumItem();
                newItem.Value = item.Key;
                newItem.Caption = new LocaleValue(item.Value);
                this.Items.Add(newItem);
            }
        }
        #endregion
        /// <summary>
        /// Instance field initializers run before any base constructor, so this dictionary exists
        /// whenever InitEnumItems runs. Keys are added without clearing the dictionary first, so
        /// InitEnumItems must run only once per instance.
        /// </summary>
        private Dictionary<string, string> _itemDict = new Dictionary<string, string>();
    }
}
