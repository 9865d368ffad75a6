/*
 * Builds the display of a field that groups several sub-fields behind one value: the bound editor
 * value, the grid columns, the editor control and the list-cell text. The sub-fields come from
 * RelateFlexLayoutInfo, sorted by Tabindex. GetBindValue and FormatListCellValue then move first
 * the keys returned by the related base-data field controller's FlexValueDisplayOrder, and the
 * other sub-fields follow. CreateColumns splits the group into one column per sub-field only in
 * fixed-column format. When FlexUpdateField names a single sub-field, GetBindValue binds just that
 * one. The sub-field paths read RelateFlexLayoutInfo without a null check, so it has to be
 * assigned before they run.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Util;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class RelatedFlexGroupFieldAppearance : TextFieldAppearance, IRelatedFlexGroupFieldAppearance
    {
        /// <summary>
        /// Chains to the keyed constructor with an empty key, so both constructors set the same
        /// FlexUpdateField and ElementType defaults.
        /// </summary>
        public RelatedFlexGroupFieldAppearance() : this("") 
        {
        }

        public RelatedFlexGroupFieldAppearance(string key) : base(key)
        {
            // An empty FlexUpdateField keeps GetBindValue on the multi-value path until an update
            // key is assigned.
            FlexUpdateField = string.Empty;
            ElementType = 60523;
        }

        /// <summary>
        /// The DefaultValue matches the value the constructor assigns.
        /// </summary>
        [DefaultValue(60523)]
        [SimpleProperty]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        /// <summary>
        /// Single-field update key. When it is non-empty and differs from Field.Key, GetBindValue
        /// skips Key.Length + 4 characters of it and binds only the sub-field key that remains.
        /// </summary>
        public string FlexUpdateField
        {
            get;
            set;
        }

        /// <summary>
        /// The getter casts the base field, so an appearance bound to any other field type throws
        /// InvalidCastException on access.
        /// </summary>
        public RelatedFlexGroupField Field
        {
            get
            {
                return (RelatedFlexGroupField)base.Field;
            }
            set
            {
                base.Field = value;
            }
        }

        /// <summary>
        /// Merges the row's stored group value with the value the base class bound, then asks the
        /// field to bind each sub-field into a JSONArray. The result holds only FS_VALUE: either
        /// that whole array, or one value when a single sub-field is being updated.
        /// </summary>
        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            JSONObject jsonvalue = base.GetBindValue(arg);

            DynamicObject fieldValue = this.Field.GetFieldValue(arg.RowData) as DynamicObject;
            // 残缺数据是按当前值来进行绑定，否则一会儿按当前值显示，一会儿按最新的资料中编码+名称组合显示，会导致单据显示不一致的问题。
            DynamicObject bindFlexData = jsonvalue[FS_VALUE] as DynamicObject;
            // The row value is replaced by the base-bound object only when the row holds nothing,
            // so incomplete data still shows its current content.
            if (bindFlexData != null)
            {
                // 残缺数据
                if (fieldValue == null)
                {
                    fieldValue = bindFlexData;
                }
            }
            else
            {
                // If the base bound no DynamicObject, the sub-values bind from null even when the
                // row has a value.
                fieldValue = null;
            }

            JSONArray arry = new JSONArray();
            // True only when FlexUpdateField is set and is not the field's own key.
            bool isSingleValue = this.Field.Key != FlexUpdateField && !string.IsNullOrEmpty(FlexUpdateField);

            if (isSingleValue)//修改辅助属性启用批号字段再新建分录可能继承关联父级辅助属性明细值
            {
                // The skipped length equals the "$$KEY__" prefix that CreateColumns gives column
                // data indexes. For key "F1", "$$F1__FF2" becomes "FF2".
                string flexFieldKey = FlexUpdateField.Substring(this.Field.Key.Length + 4);
                // Only this path passes true. The context is null when the args carry no view.
                this.Field.GetBindSinleValueWithContext(flexFieldKey, fieldValue, arry, arg.RowIndex, true, arg.View!=null?arg.View.Context:null);
            }
            else
            {
                // list 类型可以修改显示的值, 所以这个地方需要竖线分割;
                List<FieldAppearance> gp = RelateFlexLayoutInfo.GetFieldAppearances().OrderBy(p => p.Tabindex).ToList();
                // Keyed by appearance key. Duplicate keys in the layout make Add throw.
                Dictionary<string, Field> dic = new Dictionary<string, Field>();
                foreach (var item in gp)
                {
                    dic.Add(item.Key,item.Field);
                }

                // gets the proper value sorting order
                List<string> order = this.GetValueOrder(arg);
                // The ordered keys bind first. For sub-fields A, B and C with the order [C, A],
                // binding runs C, A, then B.
                foreach (string k in order)
                {
                    // A null key in the display order stops binding with a localized error naming
                    // the field.
                    if (null == k)
                    {
                        throw new KDException("BOS", String.Format(ResManager.LoadKDString("操作执行失败，标识为{0}的{1}字段的维度列表，用于管理显示顺序的字段集合中存在为空的字段标识。", "002024000006582", SubSystemType.BOS), this.Field.Key, this.Field.Name));
                    }
                    // Removing the key first keeps the leftover pass from binding it twice. A key
                    // absent from the layout is still bound.
                    dic.Remove(k);
                    this.Field.GetBindSinleValueWithContext(k, fieldValue, arry, arg.RowIndex, false, arg.View!=null?arg.View.Context:null);
                }
                // fill others.
                foreach (Field fld in dic.Values)
                {
                    // Sub-fields that the display order did not name are bound after the ordered
                    // ones.
                    this.Field.GetBindSinleValueWithContext(fld.Key, fieldValue, arry, arg.RowIndex, false, arg.View != null ? arg.View.Context : null);
                }
            }
            // A fresh object replaces the base result, so only FS_VALUE reaches the caller.
            jsonvalue = new JSONObject();
            // In single mode the first appended entry is cast to a JSONArray, and its first item
            // becomes the value.
            jsonvalue.Put(FS_VALUE, isSingleValue ? ((JSONArray)arry[0])[0] : arry);
            return jsonvalue;
        }

        /// <summary>
        /// Returns the sub-field keys in the order the related base-data field's controller wants.
        /// The list is empty when there is no row, no such field, or no referenced object.
        /// </summary>
        private List<string> GetValueOrder(ControlBindValueArgs arg)
        {
            List<string> order = new List<string>();
            if (null == arg.RowData)
            {
                return order;
            }
            // gets the proper value sorting order

            // gets the basedata property name
            // 现在认为RelatedBaseDataFlexGroupField一定当前分录中的单据体上基础资料字段
            BaseDataField field = (BaseDataField)arg.View.BusinessInfo.GetField(this.Field.RelatedBaseDataFlexGroupField);

            // A missing related field leaves the order empty, and callers fall back to layout
            // order.
            if (null != field)
            {
                DynamicObject obj;
                // The base-data property is read from the entry row if its type has it, otherwise
                // from the row's parent (header) object.
                if (arg.RowData.DynamicObjectType.Properties.Contains(field.PropertyName))
                { // 通过"分录.基础资料字段名"绑定的
                    obj = (DynamicObject)arg.RowData[field.PropertyName];
                }
                else
                { // 通过"表头.基础资料字段名"绑定的
                    obj = (DynamicObject)((DynamicObject)arg.RowData.Parent)[field.PropertyName];
                }
                // With no referenced object, the controller is not asked and the order stays
                // empty.
                if (null != obj)
                {
                    // 修改FieldAppearance.GetBindValue，随机改值时，字段显示顺序要按照参数定义的顺序显示
                    order = field.Controller.FlexValueDisplayOrder(arg.View, obj);
                }
            }
            return order;
        }       

        /// <summary>
        /// Splits the group into one grid column per sub-field when the flex type uses fixed
        /// columns. Otherwise the group keeps the single column the base class creates.
        /// </summary>
        public override IEnumerable<JSONObject> CreateColumns(int colIndex)
        {
            if (null == this.Field.BDFlexType || this.Field.FlexDisplayFormat != FlexType.Format.FIXEDCOLUMN)
            {
                return base.CreateColumns(colIndex);
            }

            // Counts only the kept columns, so a skipped FOPCODE column leaves no gap in
            // flexcolindex.
            int flexColindex = 0;
            List<JSONObject> columns = new List<JSONObject>();
            List<FieldAppearance> gp = RelateFlexLayoutInfo.GetFieldAppearances().OrderBy(p => p.Tabindex).ToList();
            //这边要按顺序了

            foreach (FieldAppearance fld in gp)
            {
                // Each sub-field appearance may yield several columns, and all of them are
                // processed.
                JSONObject[] objs = fld.CreateColumns(colIndex).ToArray();

                foreach (var item in objs)
                {//按照辅助资料的父子层级字段来，如果以后还要自动映射有分录的字段，此处需要调整
                    // Columns whose dataIndex is FOPCODE are dropped from the split layout.
                    if (!("FOPCODE".Equals(item["dataIndex"].ToString())))
                    {
                        // For key "fAux" and sub-field FieldName "FF1", this gives "$$FAUX__FF1".
                        item["dataIndex"] = "$$" + Key.ToUpperInvariant() + "__" + fld.Field.FieldName;
                        JSONObject itemEditor = (JSONObject)item["editor"];
                        // Assistant and base-data sub-fields get an F7 lookup editor with a
                        // code/name popup and the parent's hyperlink setting.
                        if (fld is AssistantFieldAppearance || (fld is BaseDataFieldAppearance))
                        {
                            // 基础资料类型利用lookup配置来实现
                            itemEditor["xtype"] = "bosf7field";
                            //如果是 父子关系模式 editable 为true
                            itemEditor["editable"] = true;
                            itemEditor["IsLableHyperlink"] = this.LableHyperlink;
                            BuildLookupConfig(itemEditor);
                        }
                        // Each column also gets the parent key, the shared colIndex passed in, its
                        // own flexcolindex and the sub-field width.
                        itemEditor["fireUpdate"] = 1;
                        item.Put("parentkey", Key.ToUpperInvariant());
                        item.Put("colIndex", colIndex);
                        item.Put("flexcolindex", flexColindex);
                        item.Put("width", (int)fld.Width);
                        ++flexColindex;
                        columns.Add(item);
                    }

                }
            }

            return columns;
        }

        /// <summary>
        /// Returns a two-item array: the value, then its display text.
        /// </summary>
        protected JSONArray CreateEnumItem(Object value, string displayValue)
        {
            JSONArray item = new JSONArray();
            item.Add(value);
            item.Add(displayValue);
            return item;
        }

        /// <summary>
        /// 创建编辑控件
        /// </summary>
        public override JSONObject CreateEditorControl()
        {

            // Keeps the base editor settings and only replaces xtype.
            JSONObject ctlRet = base.CreateEditorControl();

            ctlRet.Put("xtype", "kdflextextfield");
            // List类型对应的编辑控件应该覆盖基类的textfield类型
            if (null != this.Field.BDFlexType)
            {
                // Separator and name style are sent only when a flex type is configured.
                ctlRet.Put("separator", this.Field.BDFlexType.Separator);
                ctlRet.Put("namespecies", this.Field.BDFlexType.DisplayNameSpecies);
            }
            return ctlRet;
        }

        /// <summary>
        /// 返回编辑框的类型名称
        /// </summary>
        public override string GetEditorXType()
        {
            // List控件在前端没有独立的实现，实际上要求前端类型实现编辑和显示相分离，这里暂时指定为kdflextextfield
            return "kdflextextfield";
        }

        /// <summary>
        /// Attaches a non-editable 400x500 lookup popup with two columns: number (width 150) and
        /// name (width 300).
        /// </summary>
        private static void BuildLookupConfig(JSONObject ctlRet)
        {
            JSONObject lookup = new JSONObject();
            ctlRet.Put("lookup", lookup);

            lookup.Put("editable", false);

            JSONArray columns = new JSONArray();
            lookup.Put("columns", columns);

            lookup.Put("width", 400);
            lookup.Put("height", 500);

            var item = new JSONObject();
            item.Put("dataIndex", "FNumber");
            item.Put("header", ResCacheManager.CODE);
            item.Put("colIndex", 0);
            item.Put("width", 150);
            columns.Add(item);

            item = new JSONObject();
            item.Put("dataIndex", "FName");
            item.Put("colIndex", 1);
            item.Put("header", ResCacheManager.NAME);
            item.Put("width", 300);
            columns.Add(item);
        }

        /// <summary>
        /// 格式化列表单元格的值
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="view">视图</param>
        public override string FormatListCellValue(object value, IDynamicFormView view, IDataRow dr)
        {
            // Null, DBNull, blank values and a missing row all give an empty string.
            if (value == null || value is System.DBNull || dr == null || string.IsNullOrWhiteSpace(value.ToString()))
                return "";
            long pkid = 0;
            // A failed TryParse leaves pkid at 0, so text like "abc" also returns "".
            long.TryParse(value.ToString(), out pkid);
            if (pkid == 0)
                return "";

            QueryInfo query = view.BillBusinessInfo.GetQueryInfo();
            StringBuilder sb = new StringBuilder();
            List<string> nameList = new List<string>();
            // 基础资料名称属性
            Field flexField = view.BillBusinessInfo.GetField(this.Field.RelatedBaseDataFlexGroupField);
            // Without the related base-data field there is no display order, so the cell is left
            // empty.
            if (flexField == null)
            {
                return "";
            }
            // Keyed by Field.Key here, not by appearance key as in GetBindValue.
            Dictionary<string, Field> dic = new Dictionary<string, Field>();
            List<FieldAppearance> gp = RelateFlexLayoutInfo.GetFieldAppearances().OrderBy(p => p.Tabindex).ToList();
            foreach (FieldAppearance item in gp)
            {
                dic.Add(item.Field.Key, item.Field);
            }
            // The referenced group object is read from the row column named with the related field
            // key plus "_Ref".
            DynamicObject fieldValue = (DynamicObject)dr[this.Field.RelatedBaseDataFlexGroupField + "_Ref"];
            List<string> order = ((BaseDataField)flexField).Controller.FlexValueDisplayOrder(view, fieldValue);
            // Ordered fields found in the layout go in first, then the rest. With layout A, B, C
            // and order [C, X, A], the result is C, A, B, and X is ignored.
            Dictionary<string, Field> dic2 = new Dictionary<string, Field>();
            foreach (string s in order)
            {
                Field f = null;
                if (dic.TryGetValue(s, out f))
                {
                    dic2.Add(s, f);
                }
                dic.Remove(s);
            }
            foreach (var item in dic)
            {
                dic2[item.Key] = item.Value;
            }

            foreach (Field f in dic2.Values)
            {
                // FOPCODE is left out of the list text, matching CreateColumns.
                if (f.Key == "FOPCODE")
                    continue;

                // The default value, name and number keys follow the "Key.SubKey[.FName|.FNumber]"
                // pattern. They are resolved through the query when possible.
                string fieldKey = string.Format("{0}.{1}", Key, f.Key);
                string nameKey = string.Format("{0}.{1}.FName", Key, f.Key);
                string numberKey = string.Format("{0}.{1}.FNumber", Key, f.Key);

                string valueKey = fieldKey;
                var selectFieldInfo = query.GetSelectField(fieldKey);
                if (selectFieldInfo != null)
                {
                    valueKey = selectFieldInfo.FieldName;
                }

                string alias = valueKey;

                // Lookup sub-fields read their ID through the entity table alias and their text
                // from the referenced object in column "RealKey_SubKey_Ref".
                if (f is ILookUpField && (f as ILookUpField).LookUpObject != null)
                {
                    ILookUpField lookField = f as ILookUpField;
                    if (lookField.NameProperty != null)
                    {
                        nameKey = lookField.NameProperty.PropertyName;
                    }
                    BaseDataField basef = f as BaseDataField;
                    // A configured source display property replaces the default name property.
                    if (basef != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(basef.SrcFormDisplayFieldKey))
                    {
                        var selectfieldinfo = basef.RefProperties.GetProperty(basef.SrcFormDisplayFieldKey);
                        if (selectfieldinfo != null)
                        {
                            nameKey = selectfieldinfo.PropertyName;
                        }
                    }
                    if (lookField.NumberProperty != null)
                    {
                        numberKey = lookField.NumberProperty.PropertyName;
                    }
                    string relateIDKey = string.Format("{0}_{1}_Id", f.Key, selectFieldInfo.RealKey);
                    valueKey = selectFieldInfo.EntityTable.GetRefFieldAs(relateIDKey, f.Key);
                    alias = string.Format("{0}_{1}_Ref", selectFieldInfo.RealKey, f.Key);
                }

                string relationNameKey = nameKey;
                string relationNumberKey = numberKey;

                if (!string.IsNullOrWhiteSpace(valueKey))
                {
                    // Sub-fields with a blank or DBNull value add nothing to the text.
                    object valueObject = dr[valueKey];
                    if (valueObject != null && !(valueObject is System.DBNull)
                        && !string.IsNullOrWhiteSpace(valueObject.ToString()))
                    {
                        DynamicObject refEntity = dr[alias] as DynamicObject;

                        string text = "";
                        // Non-base-data sub-fields show their raw value.
                        if (f is BaseDataField == false)
                        {
                            text = valueObject.ToString();
                        }
                        else
                        {
                            if (refEntity != null)
                            {
                                // The flex type picks name, code, or "number/name". For number
                                // "R01" and name "Red", the combined form is "R01/Red".
                                if (this.Field.BDFlexType.DisplayNameSpecies == Core.Metadata.FlexType.EnumDisplayNameSpecies.NAME)
                                {
                                    text = Convert.ToString(refEntity[relationNameKey]);
                                }
                                else if (this.Field.BDFlexType.DisplayNameSpecies
                                    == Core.Metadata.FlexType.EnumDisplayNameSpecies.CODE)
                                {
                                    text = Convert.ToString(refEntity[relationNumberKey]);
                                }
                                else
                                {
                                    string fname = Convert.ToString(refEntity[relationNameKey]);
                                    string fnumber = Convert.ToString(refEntity[relationNumberKey]);
                                    text = String.Format("{0}/{1}", fnumber, fname);
                                }
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(text))
                        {
                            // Fields with FieldType 175 skip the name-prefix step but are
                            // otherwise added the same way.
                            if (f.FieldType != 175)
                            {
                                if (f is BaseDataField && view != null && view.Context != null)
                                {
                                    bool IsShowFlexTypeNameInPopupBoxMode = SysParameterUtils.GetIsShowFlexTypeNameInPopupBoxMode(view.Context);
                                    if (IsShowFlexTypeNameInPopupBoxMode)
                                    {
                                        BaseDataField baseDataField = f as BaseDataField;
                                        if (baseDataField != null && baseDataField.LookUpObject != null && baseDataField.LookUpObject.Name != null
                                            && !string.IsNullOrEmpty(baseDataField.LookUpObject.Name.ToString()))
                                        {
                                            // With the system parameter on, the base-data field
                                            // name is prefixed. Field "Color" with "R01/Red" gives
                                            // "Color:R01/Red".
                                            text = GetFlexPropName(baseDataField, text);
                                        }
                                    }
                                }

                                sb.AppendFormat("{0}{1}", text, this.Field.BDFlexType.Separator);

                                nameList.Add(text);
                            }
                            else
                            {
                                if (!string.IsNullOrWhiteSpace(text))
                                {
                                    sb.AppendFormat("{0}{1}", text, this.Field.BDFlexType.Separator);
                                    nameList.Add(text);
                                }
                            }
                        }
                    }
                }
            }

            // Joining puts the separator only between parts. With parts "R01/Red" and "L" and
            // separator ";", the result is "R01/Red;L".
            string result = string.Join(this.Field.BDFlexType.Separator, nameList.ToArray());
            return result;
        }

        /// <summary>
        /// Formats as "field name:value".
        /// </summary>
        private string GetFlexPropName(BaseDataField baseField, string flexPropertyValue)
        {
            string baseFieldName = baseField.Name.ToString();
            string finalStr = string.Format("{0}:{1}", baseFieldName, flexPropertyValue);
            return finalStr;
        }

        /// <summary>
        /// The handler captures view. lh and listRow are not used.
        /// </summary>
        public override Func<IDataRow, object, string> GetFormatListCellValueHandle(ListHeader lh, ListRow listRow, IDynamicFormView view)
        {
            return (dr, value) => FormatListCellValue(value, view, dr);
        }

        /// <summary>
        /// Builds a reader that pulls one sub-field's lookup property from a list row. selectkey is
        /// split on '.' into group key, sub-field key and property key. For "FAux.FF1.FName", it
        /// reads property FName of the object in "FAux_FF1_Ref".
        /// </summary>
        internal override Func<DynamicObject, object> GetListCellValueHandle(DynamicObjectType dt, string selectkey)
        {
            string[] arr = selectkey.Split('.');
            FieldAppearance appearance = null;
            foreach (var item in this.RelateFlexLayoutInfo.Appearances)
            {
                if (item.Key == arr[1])
                {
                    appearance = (FieldAppearance)item;
                    break;
                }
            }
            if (appearance != null)
            {
                if (appearance.Field is ILookUpField)
                {
                    Func<DynamicObject, object> func = null;
                    ILookUpField field = appearance.Field as ILookUpField;
                    // The name or number property is chosen by the requested key. If the key
                    // matches neither, the field's source display setting decides, and number is
                    // the fallback.
                    string objPropertyName;
                    // 编码列是“文本”，显示文本，编码列是其它，显示名称
                    if (StringUtils.EqualsIgnoreCase(arr[2], field.NameProperty.Key))
                    {
                        objPropertyName = field.NameProperty.PropertyName;
                    }
                    else if (StringUtils.EqualsIgnoreCase(arr[2], field.NumberProperty.Key))
                    {
                        objPropertyName = field.NumberProperty.PropertyName;
                    }
                    else if (StringUtils.EqualsIgnoreCase(field.SrcDisplayFieldName, field.NameProperty.Key))
                    {
                        objPropertyName = field.NameProperty.PropertyName;
                    }
                    else
                    {
                        objPropertyName = field.NumberProperty.PropertyName;
                    }

                    // When the name was chosen, a base-data field's source display property
                    // replaces it if it resolves to a named property.
                    if (StringUtils.EqualsIgnoreCase(objPropertyName, field.NameProperty.PropertyName)
                        && appearance.Field is BaseDataField)
                    {
                        BaseDataField basedataFeild = appearance.Field as BaseDataField;
                        if (basedataFeild != null && !string.IsNullOrWhiteSpace(basedataFeild.SrcFormDisplayFieldKey) && basedataFeild.RefProperties != null)
                        {
                            BaseDataFieldRefProperty basedataProperty = basedataFeild.RefProperties.GetProperty(basedataFeild.SrcFormDisplayFieldKey);
                            if (basedataProperty != null && !string.IsNullOrWhiteSpace(basedataProperty.PropertyName))
                            {
                                objPropertyName = basedataProperty.PropertyName;
                            }
                        }

                    }

                    // The reader is returned only when the row type has the "_Ref" property.
                    // Otherwise the method falls through to the null reader.
                    if (dt.Properties.TryGetValue(string.Format("{0}_{1}_Ref", arr[0], arr[1]), out var refObjProperty))
                    {
                        if (func == null)
                        {
                            // A row without a referenced object yields null. The property name is
                            // looked up on each call.
                            func = o =>
                            {
                                // 获取关联对象属性
                                var refObj = refObjProperty.GetValueFast(o) as DynamicObject;
                                if (refObj == null)
                                {
                                    return null;
                                }
                                // 获取关联对象属性值
                                var result = refObj.DynamicObjectType.Properties[objPropertyName].GetValueFast(refObj);
                                // Localized values are flattened to a string for the list cell.
                                if (result is LocaleValue)
                                {
                                    result = result.ToString();
                                }
                                return result;
                            };
                        }
                        return func;
                    }
                }
            }
            // Non-lookup sub-fields, unmatched keys and rows without the reference all read as
            // null.
            return o => null;
        }

        /// <summary>
        /// Layout holding the grouped sub-field appearances.
        /// </summary>
        public LayoutInfo RelateFlexLayoutInfo { get; set; }
    }
}
