/*
 * Produces the client-side description of a combined field, whose row value is the key of the
 * selected sub-field in CombinedInfo. CreateEditorControl sends every sub-field's control under
 * "cfs" so the client can switch between them. The bind-state methods add only the selected
 * sub-field's state under "cfstate", and GetBindValue wraps that sub-field's value together with
 * its key. List cells are formatted by the selected sub-field's appearance, except base-data
 * sub-fields, whose text comes from the row's "<subKey>_Ref" object. Every method here casts Field
 * to CombinedField.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class CombinedFieldAppearance : FieldAppearance
    {
        /// <summary>
        /// ctor
        /// </summary>
        public CombinedFieldAppearance()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// ctor
        /// </summary>
        public CombinedFieldAppearance(string key)
            : base(key)
        {
            // 1800 matches the DefaultValue on ElementType below.
            ElementType = 1800;
        }

        /// <summary>
        /// “表单类型”元数据值
        /// </summary>        
        [SimpleProperty]
        [DefaultValue(1800)]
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
        /// 文本框的空值提示
        /// </summary>
        [SimpleProperty]
        public LocaleValue EmptyText { get; set; }

        /// <summary>
        /// 创建控件。
        /// </summary>
        /// <returns>组合字段编辑控件的描述，含各子字段的控件</returns>
        public override JSONObject CreateEditorControl()
        {
            JSONObject jsonObj = new JSONObject();
            jsonObj.Put("xtype", "combinedfield");
            jsonObj[FS_KEY] = this.Key;

            if (this.Field != null)
            {
                if (this.Field.IsMustInput())
                {
                    jsonObj.Put("mustinput", true);
                }
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.EmptyText))
                {
                    jsonObj.Put(KeyConst.EMPTYTIP, this.EmptyText.ToString());
                }

                // The client is asked to report changes when any one of three things holds: the
                // field is set to fire on change (FireUpdateEvent 1), it has at least one
                // non-forbidden update action, or it has child fields.
                var hasUpdateEvent = this.Field.UpdateActions != null && this.Field.UpdateActions.Any(f => !f.IsForbidden);
                var hasCombinedChildren = this.Field.ChildrenFields != null && this.Field.ChildrenFields.Count > 0;

                if (this.Field.FireUpdateEvent == 1 /* 值变化时触发事件 */|| hasUpdateEvent || hasCombinedChildren)
                {
                    jsonObj.Put("fireUpdate", 1);
                }
            }

            CombinedInfo cs = (this.Field as CombinedField).CombinedInfo;
            if (cs != null && cs.Appearances != null)
            {
                var subAppearances = cs.Appearances;
                JSONArray jsonCfs = new JSONArray();
                foreach (var appearance in subAppearances)
                {
                    var subFieldAppearance = appearance as FieldAppearance;
                    // Each sub control gets the sub appearance's key written over its FS_KEY, so
                    // the client can tell which entry in cfs belongs to which sub-field.
                    JSONObject subJsonObj = subFieldAppearance.CreateEditorControl();
                    subJsonObj[FS_KEY] = subFieldAppearance.Key;
                    jsonCfs.Add(subJsonObj);
                }
                jsonObj.Put("cfs", jsonCfs);
            }

            return jsonObj;
        }

        public override JSONObject GetBindStateCore(IDynamicFormView view)
        {
            JSONObject stateObj = base.GetBindStateCore(view);
            // With no selected key the result is the base state only. Otherwise the selected sub
            // appearance's state is nested under "cfstate".
            var okey = view.Model.GetValue(this.Key) as string;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(okey))
            {
                return stateObj;
            }
            var combinedField = (CombinedField)this.Field;
            CombinedInfo cs = combinedField.CombinedInfo;
            if (cs != null)
            {
                FieldAppearance subAppearance = cs.GetAppearance(okey) as FieldAppearance;
                stateObj.Put("cfstate", subAppearance.GetBindStateCore(view));
            }
            return stateObj;
        }

        public override JSONObject GetCellBindStateCore(IDynamicFormView view, DynamicObject row, int rowIndex)
        {
            JSONObject stateObj = base.GetCellBindStateCore(view, row, rowIndex);
            // Same as GetBindStateCore but for one row: it reads the key at rowIndex and asks the
            // sub appearance for that row's cell state.
            var okey = view.Model.GetValue(this.Key, rowIndex) as string;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(okey))
            {
                return stateObj;
            }
            var combinedField = (CombinedField)this.Field;
            CombinedInfo cs = combinedField.CombinedInfo;
            if (cs != null)
            {
                FieldAppearance subAppearance = cs.GetAppearance(okey) as FieldAppearance;
                stateObj.Put("cfstate", subAppearance.GetCellBindStateCore(view, row, rowIndex));
            }
            return stateObj;
        }

        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            JSONObject jsonObj = base.GetBindValue(arg);
            // The bound value becomes an object that carries the sub-field key under FS_KEY plus
            // whatever the selected sub appearance binds for this row.
            var key = this.Field.GetFieldValue(arg.RowData) as string;
            var combinedField = (CombinedField)this.Field;
            JSONObject jv = new JSONObject();
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(key))
            {
                CombinedInfo cs = combinedField.CombinedInfo;
                if (cs != null)
                {
                    // jv is replaced by the sub appearance's bind value and the key is added
                    // afterwards, so FS_KEY always holds the selected key. Without CombinedInfo,
                    // jv holds only the key.
                    jv = (cs.GetAppearance(key) as FieldAppearance).GetBindValue(arg);
                }
                jv[FS_KEY] = key;
            }
            else
            {
                // With nothing selected, the first sub-field's key is offered with an empty value,
                // so the client shows the first choice. With no sub-fields the key is empty.
                if (combinedField.CombinedInfo != null && combinedField.CombinedInfo.Fields.Count > 0)
                {
                    jv[FS_KEY] = combinedField.CombinedInfo.Fields[0].Key;
                }
                else
                {
                    jv[FS_KEY] = "";
                }
                jv[FS_VALUE] = "";
            }
            jsonObj[FS_VALUE] = jv;

            return jsonObj;
        }

        /// <summary>
        /// 格式化单元格值
        /// 基础资料型子字段按其显示属性取名称或编码，其他子字段由其外观格式化
        /// </summary>
        /// <param name="value">原始值</param>
        /// <param name="view">当前上下文环境</param>
        /// <param name="dr">当前行数据</param>
        /// <returns>格式化后的字符串</returns>
        public override string FormatListCellValue(object value, IDynamicFormView view, IDataRow dr)
        {
            // The row is read twice: first under this field's key to get the selected sub-field
            // key, then under that key to get the sub-field's value. The passed value is used only
            // when CombinedInfo is missing.
            string subKey = ObjectUtils.Object2String(dr[this.Field.Key]);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(subKey))
            {
                return string.Empty;
            }
            var combinedField = (CombinedField)this.Field;
            CombinedInfo cs = combinedField.CombinedInfo;
            if (cs != null)
            {
                object subValue = dr[subKey];
                FieldAppearance subAppearance = cs.GetAppearance(subKey) as FieldAppearance;
                if (subAppearance is BaseDataFieldAppearance)
                {
                    // For a sub-field "F_A" the base-data object sits in the row as "F_A_Ref". The
                    // name is shown when the sub-field's display field is its name property, and
                    // the number when it is its number property. Otherwise the text is an empty
                    // string.
                    var refPropertyName = subKey + "_Ref";
                    var parentAppearance = subAppearance as BaseDataFieldAppearance;
                    DynamicObject reftab = dr[refPropertyName] as DynamicObject;
                    object showValue = "";
                    if (parentAppearance.Field.NameProperty != null
                        && parentAppearance.Field.SrcDisplayFieldName.EqualsIgnoreCase(parentAppearance.Field.NameProperty.Key))
                    {
                        showValue = this.GetDisplayString(reftab, parentAppearance.Field.NameProperty.PropertyName);
                    }
                    else if (parentAppearance.Field.NumberProperty != null
                        && parentAppearance.Field.SrcDisplayFieldName.EqualsIgnoreCase(parentAppearance.Field.NumberProperty.Key))
                    {
                        showValue = this.GetDisplayString(reftab, parentAppearance.Field.NumberProperty.PropertyName);
                    }
                    // The as-cast gives null when the stored property is neither a string nor a
                    // LocaleValue, and also when the _Ref object is missing.
                    return showValue as string;
                }
                return subAppearance.FormatListCellValue(subValue, view, dr);
            }
            return base.FormatListCellValue(value, view, dr);
        }

        /// <summary>
        /// Returns one delegate for the whole list that repeats FormatListCellValue's logic per
        /// cell, capturing CombinedInfo once. Without CombinedInfo the base handler is used.
        /// </summary>
        public override Func<IDataRow, object, string> GetFormatListCellValueHandle(ListHeader lh, ListRow listRow, IDynamicFormView view)
        {
            var combinedField = (CombinedField)this.Field;
            CombinedInfo cs = combinedField.CombinedInfo;
            if (cs != null)
            {
                return (dr, value) =>
                {
                    string subKey = ObjectUtils.Object2String(dr[this.Field.Key]);
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(subKey))
                    {
                        return string.Empty;
                    }
                    object subValue = dr[subKey];
                    FieldAppearance subAppearance = cs.GetAppearance(subKey) as FieldAppearance;
                    if (subAppearance is BaseDataFieldAppearance)
                    {
                        var refPropertyName = subKey + "_Ref";
                        var parentAppearance = subAppearance as BaseDataFieldAppearance;
                        DynamicObject reftab = dr[refPropertyName] as DynamicObject;
                        object showValue = "";
                        if (parentAppearance.Field.NameProperty != null
                            && parentAppearance.Field.SrcDisplayFieldName.EqualsIgnoreCase(parentAppearance.Field.NameProperty.Key))
                        {
                            showValue = this.GetDisplayString(reftab, parentAppearance.Field.NameProperty.PropertyName);
                        }
                        else if (parentAppearance.Field.NumberProperty != null
                            && parentAppearance.Field.SrcDisplayFieldName.EqualsIgnoreCase(parentAppearance.Field.NumberProperty.Key))
                        {
                            showValue = this.GetDisplayString(reftab, parentAppearance.Field.NumberProperty.PropertyName);
                        }
                        return showValue as string;
                    }
                    // The sub appearance's handler is fetched for every cell, since each row may
                    // select a different sub-field. It is called with the sub-field's value rather
                    // than the combined one.
                    return subAppearance.GetFormatListCellValueHandle(lh, listRow, view).Invoke(dr, subValue);
                };
            }
            return base.GetFormatListCellValueHandle(lh, listRow, view);
        }

        /// <summary>
        /// Returns null when the object is not a DynamicObject, turns a LocaleValue into its
        /// string, and returns any other property value unchanged.
        /// </summary>
        private object GetDisplayString(object basedataObject, string propertyName)
        {
            DynamicObject bdObj = basedataObject as DynamicObject;
            if (bdObj == null)
            {
                return null;
            }
            var retStr = bdObj[propertyName];
            if (retStr is LocaleValue)
            {
                retStr = retStr.ToString();
            }
            return retStr;
        }
    }
}
