/*
 * Builds the client-side description of a drop-down field from its ComboField definition and
 * appearance settings. The normal and filter editors both take the inherited editor JSON and pass
 * it through CreateComboEditor, which sets the widget type, editability and listeners. GetStore
 * then attaches a store built from the field's enum items in Seq order. The must-input rules
 * decide whether the store begins with a blank entry, and the overridable AddBlankItem adds it.
 * Bound values and list cells go through the same enum name lookup, either directly or through a
 * per-cell formatting delegate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.List;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 下拉选项外观对象
    /// </summary>
    [Serializable]
    public class ComboFieldAppearance : FieldAppearance
    {
        /// <summary>
        /// 构造
        /// </summary>
        public ComboFieldAppearance()
            : this("")
        {
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="key"></param>
        public ComboFieldAppearance(string key)
            : base(key)
        {
            ElementType = 9;
            IsShowDropDown = true;
        }

        /// <summary>
        /// 标识类型
        /// </summary>
        [SimpleProperty, DefaultValue(9)]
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
        /// 提示信息
        /// </summary>
        [SimpleProperty]
        public LocaleValue EmptyText
        {
            get;
            set;
        }

        /// <summary>
        /// 是否显示下拉按钮
        /// </summary>
        [DefaultValue(true), SimpleProperty]
        public bool IsShowDropDown
        {
            get;
            set;
        }

        /// <summary>
        /// 下拉框的样式（普通样式[0]，勾选多选样式[1]）。必填项和是/否类型的下拉框不支持多选样式。
        /// </summary>
        [SimpleProperty, DefaultValue(0)]
        public int ComboStyle
        {
            // Besides 0 and 1, CreateComboEditor maps 2 to an action-sheet and 3 to a picker
            // select style; any other number is handled like 0.
            get;
            set;
        }

        /// <summary>
        /// 筛选方案中下拉框是否显示禁用枚举值
        /// </summary>
        public bool IsAllowFilterDisplayForbidEnum { get; set; }

        /// <summary>
        /// 创建编辑控件层数据对象
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateEditorControl()
        {
            JSONObject ret = base.CreateEditorControl();
            ComboField comboField = Field as ComboField;
            CreateComboEditor(ret, comboField);

            bool allowNull = false;//如果是非必录（常规非必录、需保存的动态必录），或者是必录被置为空，则增加空枚举值
            // A null field also allows the blank entry. Example: a must-input field with
            // MustInputDefNull 0 gets no blank row, and with MustInputDefNull 1 it gets one.
            if (comboField == null ||
                !comboField.IsMustInput() ||
                (comboField.IsMustInput() && (comboField.MustInputDefNull == 1)))
            {
                allowNull = true;
            }
            // GetStore fills the store only when the field is a ComboField with an EnumObject;
            // otherwise the client gets an empty array even when allowNull is true.
            JSONArray store = this.GetStore(allowNull);
            ret.Put("store", store);
            ret.Put("comboStyle", ComboStyle);
            return ret;
        }

        /// <summary>
        /// Writes the widget settings shared by the normal and filter editors; a null field is
        /// treated as non-editable with MustInputDefNull 0.
        /// </summary>
        private void CreateComboEditor(JSONObject ctlRet, ComboField field)
        {
            ctlRet.Put("lazyRender", true);
            ctlRet.Put("triggerAction", "all");
            ctlRet.Put("typeAhead", true);
            ctlRet.Put("isShowDropDown", this.IsShowDropDown);
            ctlRet.Put("mustInputDefNull", field == null ? 0 : field.MustInputDefNull);
            // Listeners are comma separated; empty pieces are dropped but pieces are not trimmed,
            // so "a,,b" yields ["a","b"] and "a, b" yields ["a"," b"].
            if (!string.IsNullOrWhiteSpace(ChangeListeners))
            {
                JSONArray listeners = new JSONArray();
                foreach (string each in ChangeListeners.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    listeners.Add(each);
                }
                ctlRet.Put("changeListeners", listeners);
            }
            // editable is always written, replacing any value the inherited editor JSON holds;
            // ContainsKey chooses between assigning the existing key and adding a new one.
            if (field != null && field.IsCanEdit)
            {
                if (ctlRet.ContainsKey("editable"))
                {
                    ctlRet["editable"] = true;
                }
                else
                {
                    ctlRet.Put("editable", true);
                }
            }
            else
            {
                if (ctlRet.ContainsKey("editable"))
                {
                    ctlRet["editable"] = false;
                }
                else
                {
                    ctlRet.Put("editable", false);
                }
            }

            // Only the default case looks at IsCanEdit for the xtype; styles 1 to 3 choose their
            // widget regardless of editability.
            switch (this.ComboStyle)
            {
                case 1:
                    ctlRet.Put("xtype", "kdmulist");
                    ctlRet.Put("mobileAutoHeight", true);
                    break;
                // Styles 2 and 3 keep the plain combo widget and change only how options are
                // presented, as an action sheet or a picker.
                case 2:
                    ctlRet.Put("selectStyle", "actionsheet");
                    ctlRet.Put("xtype", "kdcombo");
                    break;
                case 3:
                    ctlRet.Put("selectStyle", "picker");
                    ctlRet.Put("xtype", "kdcombo");
                    break;
                default:
                    if (field != null && field.IsCanEdit)
                    {
                        ctlRet.Put("xtype", "kdeditcombo");
                    }
                    else
                    {
                        ctlRet.Put("xtype", "kdcombo");
                    }
                    break;
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(EmptyText))
            {
                ctlRet.Put(KeyConst.EMPTYTIP, EmptyText.ToString());
            }
        }

        public override string GetEditorXType()
        {
            var field = this.Field as ComboField;
            if (field != null && field.IsCanEdit)
            {
                return "kdeditcombo";
            }
            return "kdcombo";
        }

        /// <summary>
        /// Normal editors never force invalid items in: editable combos drop them and non-editable
        /// combos flag them hidden.
        /// </summary>
        private JSONArray GetStore(bool allowNull)
        {
            return this.GetStore(allowNull, false);
        }

        /// <summary>
        /// Editable combos get one-element entries that hold only the caption, so the caption
        /// doubles as the value; non-editable combos get [value, caption, groupId, isVisible]
        /// entries with the value trimmed.
        /// </summary>
        private JSONArray GetStore(bool allowNull, bool isShowForbidEnum)
        {
            ComboField comboField = Field as ComboField;
            JSONArray store = new JSONArray();
            if (comboField != null && comboField.EnumObject != null)
            {
                this.AddBlankItem(allowNull, store);
                EnumObject enumObject = (EnumObject)comboField.EnumObject;
                List<EnumItem> ies = (from p in enumObject.Items
                                      orderby p.Seq
                                      select p).ToList<EnumItem>();
                foreach (EnumItem item in ies)
                {
                    if (item != null)
                    {
                        if (comboField.IsCanEdit)
                        {
                            if (!item.Invalid || isShowForbidEnum)
                            {
                                store.Add(this.CreateEnumValue(ObjectUtils.GetString(item.Caption)));
                            }
                        }
                        else
                        {
                            // Non-editable combos keep invalid items, marked "0". Example: an
                            // invalid item becomes [value, caption, "", "0"], or [value, caption,
                            // "", "1"] when isShowForbidEnum is set.
                            string isVisible = item.Invalid ? "0" : "1";
                            if (isShowForbidEnum)
                            {
                                isVisible = "1";
                            }
                            string groupId = string.Empty;
                            store.Add(this.CreateEnumItem(item.Value.Trim(), (string)item.Caption, groupId, isVisible));
                        }

                    }
                }
            }
            return store;
        }

        protected virtual void AddBlankItem(bool allowNull, JSONArray items)
        {
            if (allowNull)
            {
                // 增加一个空行
                string groupId = string.Empty;
                string isVisible = string.Empty;
                items.Add(this.CreateEnumItem("", "", groupId, isVisible));
            }
        }

        /// <summary>
        /// Filter editors reuse the combo setup but never get a blank entry, since allowNull is
        /// false. Invalid items appear only when IsAllowFilterDisplayForbidEnum is set, and no
        /// comboStyle key is written here.
        /// </summary>
        public override JSONObject CreateFilterEditorControl()
        {
            JSONObject ret = base.CreateEditorControl();
            ComboField comboField = this.Field as ComboField;
            CreateComboEditor(ret, comboField);
            JSONArray store = this.GetStore(false, this.IsAllowFilterDisplayForbidEnum);
            ret.Put("store", store);
            return ret;
        }

        /// <summary>
        /// 创建枚举类型下拉快速过滤编辑控件
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateQuickFilterEditorControl()
        {
            var ret = base.CreateQuickFilterEditorControl();
            JSONArray store;
            if (ret.TryGetValue("store", null, out store))
            {
                if (store != null)
                {
                    var storeList = store.FirstOrDefault() as JSONArray;
                    // A blank entry is inserted only when the first entry's display text at index
                    // 1 is non-blank. Example: a first entry ["A","Alpha"] gets ["",""] placed
                    // before it, while a store that already starts with ["",""] is left alone.
                    if (storeList != null && storeList.Count > 1 && !storeList[1].IsNullOrEmptyOrWhiteSpace())
                    {
                        store.Insert(0, CreateEnumItem("", "", "", ""));
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Value and display text are always added, but group id and visibility only when isVisible
        /// is non-empty, so entries have two or four elements; the blank row is the two-element
        /// ["",""].
        /// </summary>
        protected JSONArray CreateEnumItem(object value, string displayValue, string groupId, string isVisible)
        {
            JSONArray item = new JSONArray();
            item.Add(value);
            item.Add(displayValue);
            if (!string.IsNullOrEmpty(isVisible))
            {
                item.Add(groupId);
                item.Add(isVisible);
            }
            return item;
        }

        protected JSONArray CreateEnumValue(object value)
        {
            JSONArray item = new JSONArray();
            item.Add(value);
            return item;
        }

        /// <summary>
        /// A null field value is sent as an empty string, so FS_VALUE is set in both branches.
        /// </summary>
        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            JSONObject ret = base.GetBindValue(arg);
            object value = this.Field.GetFieldValue(arg.RowData);
            if (value != null)
            {
                ret[FS_VALUE] = value;
            }
            else
            {
                ret[FS_VALUE] = "";
            }
            return ret;
        }

        /// <summary>
        /// 监听下拉改变事件
        /// </summary>
        [SimpleProperty]
        public string ChangeListeners { get; set; }

        /// <summary>
        /// Resolution order: null or DBNull gives an empty string, and a non-combo field gives
        /// ToString. An editable combo of type 9 gives the item name, or the raw value when the
        /// name is blank. Other editable combos give the raw value, and non-editable combos give
        /// only the item name.
        /// </summary>
        public override string FormatListCellValue(object value, IDynamicFormView view, IDataRow dr)
        {
            if (value == null || value is DBNull)
            {
                return string.Empty;
            }
            var comboField = Field as ComboField;
            if (comboField == null)
            {
                return value.ToString();
            }
            if (comboField.IsCanEdit)
            {
                // Appearances that set another ElementType, such as 2011 on the private-enum
                // appearance, skip the name lookup here and show the raw stored text.
                if (this.ElementType == 9)
                {
                    string val = ((ComboField)this.Field).GetEnumItemName(value);
                    if (!string.IsNullOrWhiteSpace(val))
                    {
                        return val;
                    }
                }
                return value.ToString();
            }
            return ((ComboField)this.Field).GetEnumItemName(value);
        }

        /// <summary>
        /// Makes the branch choice of FormatListCellValue once, when the handle is requested, and
        /// returns a delegate for that branch; non-combo fields and editable combos of other types
        /// use the base handle.
        /// </summary>
        public override Func<IDataRow, object, string> GetFormatListCellValueHandle(ListHeader lh, ListRow listRow, IDynamicFormView view)
        {
            var comboField = Field as ComboField;
            if (comboField == null)
            {
                return base.GetFormatListCellValueHandle(lh, listRow, view);
            }
            if (comboField.IsCanEdit)
            {
                if (this.ElementType == 9)
                {
                    return (dr, value) =>
                    {
                        string val = ((ComboField)this.Field).GetEnumItemName(value);
                        if (!string.IsNullOrWhiteSpace(val))
                        {
                            return val;
                        }
                        // Unlike FormatListCellValue, null and DBNull are checked only after the
                        // name lookup fails, and then become an empty string.
                        if (value != null && !(value is DBNull))
                        {
                            return value.ToString();
                        }
                        return "";
                    };
                }
                return base.GetFormatListCellValueHandle(lh, listRow, view);
            }
            // Non-editable combos always go through the enum name lookup and do no null check of
            // their own.
            return (dr, value) =>
            {
                return ((ComboField)this.Field).GetEnumItemName(value);
            };
        }
    }
}
