/*
 * Fills new or copied data rows with field defaults. ApplyDefaultValue first stamps creator and
 * create-date fields with the current user and the system time. It then visits the entity's fields
 * in Tabindex order and, for each one, either leaves the value alone, clears it, writes a
 * configured constant, evaluates a function default through ExpressionEvaluator, or picks a
 * fallback for must-input combo, bill-type and base-data fields. Every write except the large-text
 * one goes through Model, so Initialize must run first. Subclasses supply the clock, and may
 * supply the function loader and the base-data lookup, which return null by default.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.Expression;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm.Function;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// <para>提供缺省的默认值实现</para>
    /// <para>具有缺省值的字段控件：</para>
    /// <para>1、文本类</para>
    /// <para>2、数值类</para>
    /// <para>3、长文本类</para>
    /// <para>4、组合类</para>
    /// <para>5、日期类</para>
    /// <para>6、基础资料类</para>
    /// <para>7、用户、单据状态、系统固定用户（创建人、修改人）</para>
    /// </summary>
    public abstract class AbstractDefaultValueCalculator : IDefaultValueCalculator
    {
        /// <summary>
        /// When true, a field that already holds a value keeps it; the only write such a field can
        /// still get is the bill-status reset in ApplyFieldDefaultValue.
        /// </summary>
        public bool SkipIfNotNull { get; set; }

        public IDynamicFormModel Model { get; set; }

        public Context Context { get; set; }

        public virtual void Initialize(IDynamicFormModel model)
        {
            Model = model;
        }

        public abstract DateTime GetCurrentUserTime();

        public abstract DateTime GetCurrentSystemTime();

        /// <summary>
        /// 为实体对象设置缺省值
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="rowDataEntity"></param>
        /// <param name="row"></param>
        /// <summary>The defaults of a header object: row 0.</summary>
        public void ApplyDefaultValue(Entity entity, DynamicObject dataEntity)
        {
            // Header data is always written as row 0.
            this.ApplyDefaultValue(entity, dataEntity, 0);
        }

        public void ApplyDefaultValue(Entity entity, DynamicObject rowDataEntity, int row, string InOpertion = "")
        {
            // Copy mode is chosen when the operation name equals "Copy", ignoring case. The
            // default empty string means a plain new record.
            var fromCopy = InOpertion != null && StringUtils.EqualsIgnoreCase(InOpertion, "Copy");

            // System fields are stamped before the per-field loop, on every call including copies.
            // The clear branch in ApplyFieldDefaultValue excludes creator and create-date fields,
            // so those stamps survive it.
            ApplySystemFieldDefaultValue(entity, rowDataEntity, row);
            // The fields are copied into a new list so that sorting leaves entity.Fields in its
            // own order. List.Sort is not stable, so fields with equal Tabindex have no fixed
            // order among themselves.
            var list = new List<Field>();
            list.AddRange(entity.Fields);
            list.Sort((x, y) => { return x.Tabindex.CompareTo(y.Tabindex); });
            foreach (var field in list)
            {
                ApplyFieldDefaultValue(rowDataEntity, fromCopy, field, row);
            }
        }

        /// <summary>
        /// Decides whether a field that passed the early checks should be left alone. A bill-type
        /// field that already has a value is always kept. In copy mode, a BasePropertyField with a
        /// value is also kept, so the copied data stays valid. Every other case returns false.
        /// </summary>
        internal bool IsSkipApplyDefValue(Field field, bool hasValue, bool inCopy)
        {
            // 根据单据类型，如果已经设置单据类型，
            // 则不再设置；
            // 新建的时候有默认单据类型.
            if (hasValue && field is BillTypeField) { return true; }

            if (hasValue)
            {
                // 复制时，表格字段不需要设置默认值，否则复制过来的数据就无效了
                if (inCopy && field is BasePropertyField)
                {
                    return true;
                }
            }
            return false;
        }

        private void ApplyFieldDefaultValue(DynamicObject rowDataEntity, bool inCopy, Field field, int row)
        {
            // hasValue treats null and empty values alike as missing.
            var defValue = GetDefaltValue(field);
            var hasValue = !ObjectUtils.IsNullOrEmpty(field.GetFieldValue(rowDataEntity));
            
            // Early exit when existing values are to be kept, or when this is a copy and
            // IsCopyControl returns true for the field. In both cases the only write is resetting
            // a bill-status field that is not a RedBlueField to its default, so the record starts
            // in the default status.
            if ((SkipIfNotNull && hasValue) || (inCopy && field.IsCopyControl()))
            {
                // 复制或跳过默认值情况下, 需要设置单据状态为默认状态
                if ((field is BillStatusField) && !(field is RedBlueField))
                {
                    ApplyFieldValue(field, rowDataEntity, defValue, true, row);
                }
                return;
            }
            else
            {
                var skip = IsSkipApplyDefValue(field, hasValue, inCopy);
                if (skip) { return; }

                // 如果为空，长文本字段有默认值时赋值
                if (!hasValue && field is LargeTextField)
                {
                    var largeTxtField = field as LargeTextField;
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(largeTxtField.TagDefaultValue))
                    {
                        // An empty large text field gets its non-blank tag default stored as UTF-8
                        // bytes directly on the property, not through Model. Processing then
                        // continues with the normal default logic below.
                        largeTxtField.TagDynamicProperty.SetValue(rowDataEntity, Extentions.GetUtf8Bytes(largeTxtField.TagDefaultValue));
                    }
                }

                // Clear branch: in copy mode, a field that has a value, for which IsCopyControl is
                // false and which has no configured default, is set to null, except creator and
                // create-date fields. Example: copying a row whose text field holds "A" under
                // these conditions leaves that field empty.
                if (hasValue && inCopy != false && !field.IsCopyControl() && defValue == null)
                {
                    // 放开创建人(操作员）的限制
                    if (!(field is CreaterField) && !(field is CreateDateField))
                    {
                        // 复制的情况下，字段没有选中复制=》默认值被清空
                        Model.SetValue(field.Key, null, row);
                    }
                }
                else
                {
                    // 根据配置的默认值，设置字段的值
                    if (defValue == null)
                    {
                        // 根据类型设置值，并不是所有控件都需要设置默认值
                        ApplyNomalMustInputFieldDefaultValue(field, row);
                        return;
                    }
                    else if (defValue != null && !(defValue is FunctionDefaultValue))
                    {
                        // 常量
                        if (string.IsNullOrWhiteSpace(defValue.Value))
                        {
                            // A constant that is empty or whitespace counts as no default, so the
                            // same must-input fallback used for a null default applies.
                            ApplyNomalMustInputFieldDefaultValue(field, row);
                        }
                        else
                        {
                            // defValue is non-null here, so ApplyFieldValue with checkNull true
                            // writes the constant.
                            ApplyFieldValue(field, rowDataEntity, defValue, true, row);
                        }
                        return;
                    }
                    // Reaching this line means defValue is non-null and a FunctionDefaultValue, so
                    // the cast cannot fail.
                    var funtionDefValue = (FunctionDefaultValue)defValue;//函数
                    // && binds tighter than ||, so the fallback runs only when both Parameter and
                    // Value are blank. A function default with either part set is applied.
                    if (funtionDefValue == null || string.IsNullOrWhiteSpace(funtionDefValue.Parameter)
                        && string.IsNullOrWhiteSpace(funtionDefValue.Value))
                    {
                        // 根据类型设置值，并不是所有控件都需要设置默认值
                        ApplyFunctionMustInputFieldDefaultValue(field, row);
                        return;
                    }
                    else
                    {
                        ApplyFieldValue(field, rowDataEntity, defValue, true, row);
                    }
                }
            }
            
        }

        private void ApplySystemFieldDefaultValue(Entity entity, DynamicObject rowDataEntity, int row)
        {
            // Every creator field gets the current user id, overwriting whatever the row held.
            var creatorFields = entity.Fields.Where(p => p is CreaterField).Select(p => (CreaterField)p);

            foreach (var creatorField in creatorFields)
            {
                Model.SetValue(creatorField.Key, Model.Context.UserId, row);
            }
            
            {
                var creatorFields2 = entity.Fields.Where(p => p is CreateDateField).Select(p => (CreateDateField)p);
                foreach (var creatorField in creatorFields2)
                {
                    // Create-date fields take the subclass's system time, not the user time.
                    Model.SetValue(creatorField.Key, GetCurrentSystemTime(), row);
                }
            }
        }

        private void ApplyFunctionMustInputFieldDefaultValue(Field field, int row)
        {
            // 只有基础资料的情况，才要设置默认值
            if ((field is BaseDataField) && !(field is ItemClassField) && field.MustInput == 1)
            {
                DynamicObject lookUpObjectInfo = null;
                var lookUpObject = ((BaseDataField)field).LookUpObject;
                if (lookUpObject != null && lookUpObject.FormId != null)
                {
                    lookUpObjectInfo = GetLookUpObjectInfo(Model.Context, (BaseDataField)field, lookUpObject.FormId);
                    if (lookUpObjectInfo != null)
                    {
                        // User and organization fields are set by the primary-key value; other
                        // base data is set by number through SetItemValueByNumber.
                        if ((field is UserField) || (field is OrgField))
                        {
                            Model.SetValue(field.Key, lookUpObjectInfo[lookUpObject.PkFieldName].ToString(), row);
                        }
                        else
                        {
                            Model.SetItemValueByNumber(field.Key, lookUpObjectInfo[lookUpObject.NumberFieldName].ToString(), row);
                        }
                    }
                }
            }
        }

        private void ApplyNomalMustInputFieldDefaultValue(Field field, int row)
        {
            // 是下拉框类型，应该设置默认值为第一个选项
            if ((field is ComboField) && field.MustInput == 1)
            {
                // A bill-type field takes the Id of the first entry in BillTypeInfo, and only
                // while the model still reports the field as empty.
                if ((field is BillTypeField))
                {
                    var billTypes = ((BillTypeField)field).BillTypeInfo;
                    // 设置单据类型
                    if (billTypes != null && billTypes.Count > 0)
                    {
                        var fieldValue = Model.GetValue(field);
                        if (ObjectUtils.IsNullOrEmpty(fieldValue))
                        {
                            Model.SetValue(field.Key, billTypes[0]["Id"], row);
                        }
                    }
                }
                //主业务组织字段特殊处理（主业务组织字段不能配置成不允许默认空值）
                else if ((field is ComboField) && ((ComboField)field).MustInputDefNull == 0)
                {
                    var enumObject = (EnumObject)((ComboField)field).EnumObject;
                    if (enumObject != null && enumObject.Items != null && enumObject.Items.Count > 0)
                    {
                        // 获取下拉框的第一个可用的值
                        var items = enumObject.Items.Where(p => !p.Invalid).OrderBy(p => p.Seq).ToList();
                        if (items.Count > 0)
                        {
                            Model.SetValue(field.Key, items[0].Value.Trim(), row);
                        }
                    }
                }
            }
        }

        public virtual DefaultValue GetDefaltValue(Field field)
        {
            // Subclasses can override this to supply a default other than the one stored on the
            // field.
            var defValue = field.DefValue;
            return defValue;
        }

        /// <summary>
        ///  行号，行号不填且为常量时，为台头赋值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="rowDataEntity"></param>
        /// <param name="defValue"></param>
        [Obsolete("请使用带行号row的ApplyFieldValue重载")]
        public void ApplyFieldValue(Field field, DynamicObject rowDataEntity, DefaultValue defValue, bool checkNull)
        {
            // Callers that pass no row write to row 0, the header.
            ApplyFieldValue(field, rowDataEntity, defValue, checkNull, 0);
        }


        /// <summary>
        /// 行号，行号不填且为常量时，为台头赋值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="rowDataEntity"></param>
        /// <param name="defValue"></param>
        private void ApplyFieldValue(Field field, DynamicObject rowDataEntity, DefaultValue defValue, bool checkNull, int row)
        {
            // With checkNull set, a missing default writes nothing. A null row is never written
            // to.
            if ((checkNull && defValue == null) || rowDataEntity == null)
            {
                return;
            }
            object value;
            // 默认值情况
            if (defValue != null && !(defValue is FunctionDefaultValue))
            {
                // A multi-language constant that starts with "[" is read as JSON pairs of locale
                // id and text. If parsing throws, the raw string is set instead.
                if (field is MultiLangTextField && defValue.Value != null && defValue.Value.StartsWith("["))
                {
                    // 多语默认值需要1033和2052等多语ID
                    // 赋值对象格式为IEnumerable<KeyValuePair<int, string>>，反序列化失败时按原字符串赋值
                    try
                    {
                        value = JsonUtil.DeserializeObject<IEnumerable<KeyValuePair<int, string>>>(defValue.Value);
                    }
                    catch (Exception)
                    {
                        value = defValue.Value;
                    }
                    Model.SetValue(field, rowDataEntity, value, row);
                    return;
                }
                Model.SetValue(field, rowDataEntity, defValue.Value, row);
            }
            else
            {
                // 函数
                object fieldValue = null;
                // Only a function default, or null when checkNull is false, reaches this branch;
                // null returns without writing anything.
                var funtionDefValue = (FunctionDefaultValue)defValue;
                if (funtionDefValue == null)
                {
                    return;
                }
                // With a parameter, the default is computed by evaluating
                // "FunctionName(Parameter)" against the model at this row, using the subclass's
                // function loader.
                if (!StringUtils.IsEmpty(funtionDefValue.Parameter))
                {
                    var expressionEvaluator = new ExpressionEvaluator
                    {
                        CalcField = field,
                        FuncValue = (string)funtionDefValue,
                        ValueType = field.GetPropertyType(),
                        Model = Model,
                        Row = row,
                        FunctionLoader = GetFunctionLoader(),
                        Expression = funtionDefValue.FunctionName + "(" + funtionDefValue.Parameter + ")"
                    };
                    fieldValue = expressionEvaluator.Evaluate();

                    // 默认值为ture异常问题处理
                    if (field.GetPropertyType() == typeof(Boolean))
                    {
                        if (fieldValue.Equals("0"))
                        {
                            fieldValue = false;
                        }
                        else if (fieldValue.Equals("1"))
                        {
                            fieldValue = true;
                        }
                        else
                        {
                            fieldValue = bool.Parse(fieldValue.ToString());
                        }
                    }
                    Model.SetValue(field, rowDataEntity, fieldValue, row);
                }
                else if (field is UserField)
                {
                    // Without a parameter, the stored Value is used, and a user field takes it as
                    // it is.
                    Model.SetValue(field, rowDataEntity, funtionDefValue.Value, row);
                }
                else if (field is OrgField)
                {
                    // An organization default applies only when it names the current organization
                    // and that organization has a function id listed in the field's
                    // comma-separated OrgFuncs. Example: OrgFuncs "1,2" and current functions {2,
                    // 5} match on 2, so the current organization id is set; with no match the
                    // field is left unchanged.
                    if (funtionDefValue.Value.Equals(Model.Context.CurrentOrganizationInfo.ID.ToString())
                        && Model.Context.CurrentOrganizationInfo.FunctionIds != null
                        && ((OrgField)field).OrgFuncs != null)
                    {
                        var orgFuncIds = ((OrgField)field).OrgFuncs;
                        var orgFuncs = Array.ConvertAll(orgFuncIds.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries), long.Parse);
                        if (Model.Context.CurrentOrganizationInfo.FunctionIds.Any(a => orgFuncs.Contains(a)))
                        {
                            Model.SetValue(field, rowDataEntity, Model.Context.CurrentOrganizationInfo.ID, row);
                        }
                    }
                }
                else if (field is BaseDataField)
                {
                    // Id、Number的默认赋值要按照新的方式来，通过SetItemValueByNumber赋值
                    Model.SetItemValueByNumber(field.Key, funtionDefValue.Value, row);

                }
                else
                {
                    Model.SetValue(field, rowDataEntity, funtionDefValue.Value, row);
                }
            }
        }

        /// <summary>
        /// 计算默认值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="defValue">为null时表示，默认值就是为空</param>
        /// <param name="checkNull"></param>
        public object GetFieldValue(Field field, DefaultValue defValue, bool checkNull)
        {
            // Computes the default without writing it anywhere. A null default with checkNull set
            // yields an empty string rather than null.
            if (checkNull && defValue == null) //webApi 兼容逻辑处理
            {
                return "";
            }

            object value = null;
            // 默认值情况
            if (defValue != null && !(defValue is FunctionDefaultValue))
            {
                value = defValue.Value;
            }
            else
            {
                // 函数
                var funtionDefValue = (FunctionDefaultValue)defValue;
                // With checkNull false and no default, value stays null. Function evaluation here
                // always uses row 0, whatever row the caller has in mind.
                if (funtionDefValue != null)
                {
                    if (!string.IsNullOrWhiteSpace(funtionDefValue.Parameter))
                    {
                        var expressionEvaluator = new ExpressionEvaluator
                        {
                            CalcField = field,
                            FuncValue = (string)funtionDefValue,
                            ValueType = field.GetPropertyType(),
                            Model = Model,
                            Row = 0,
                            FunctionLoader = GetFunctionLoader(),
                            Expression = funtionDefValue.FunctionName + "(" + funtionDefValue.Parameter + ")"
                         };
                        value = expressionEvaluator.Evaluate();

                        if (field.GetPropertyType() == typeof(Boolean))
                        {
                            if (value.Equals("0"))
                            {
                                value = false;
                            }
                            else if (value.Equals("1"))
                            {
                                value = true;
                            }
                            else
                            {
                                value = bool.Parse(value.ToString());
                            }
                        }
                    }
                    else
                    {
                        // A function default without a parameter returns its stored Value
                        // unchanged.
                        value = funtionDefValue.Value;
                    }
                }
            }
            return value;
        }

        protected virtual IFunctionLoader GetFunctionLoader()
        {
            // Null by default; subclasses supply the loader that is passed to ExpressionEvaluator
            // for function defaults.
            return null;
        }

        /// <summary>
        /// 获取基础资料信息
        /// </summary>
        /// <returns></returns>
        protected virtual DynamicObject GetLookUpObjectInfo(Context ctx, BaseDataField field, string formId)
        {
            // Null by default, which turns off the must-input base-data fallback until a subclass
            // overrides it.
            return null;
        }
    }
}
