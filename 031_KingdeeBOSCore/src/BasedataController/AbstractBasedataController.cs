/*
 * Builds SQL WHERE fragments and query select-column descriptions for base-data lookup fields. The
 * BuildCoreFilterWith* methods AND a key condition (one id, a set of ids, a number or a typed
 * field value) with BuildCoreFilter. BuildCoreFilter combines the field's plain Filter, with its
 * GetValue(...) placeholders filled from the active row, and the enabled advanced filters. For
 * each advanced filter, a precondition picks a branch, placeholders are substituted, and bracketed
 * runtime settings are turned into SQL by a list-filter model created through reflection.
 * GetSelectFields adds hidden master-id, number and name columns for the looked-up table and
 * adjusts their captions and visibility. Most interface members are virtual defaults that do
 * nothing or return empty values.
 */
using Kingdee.BOS.BusinessEntity.BillGlobalParam;
using Kingdee.BOS.Core.Base.BasedataController.Args;
using Kingdee.BOS.Core.BasedataController.Args;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.ListFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Core.ReportFilter;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace Kingdee.BOS.Core.BasedataController
{
    /// <summary>
    /// 基础资料业务处理抽象类
    /// </summary>
    [Serializable]
    public class AbstractBasedataController : IBasedataController
    {
        /// <summary>
        /// 是否满足是对应的预制条件
        /// </summary>
        /// <param name="condition">PreCondition属性值</param>
        /// <param name="model"></param>
        /// <param name="dynamicRow">当前活动行</param>
        /// <param name="entityKey">AdvancedFilter对应的EntityKey值</param>
        /// <returns></returns>
        private bool ValidatePreCondition(string condition, IDynamicFormModel model, string entityKey, DynamicObject dynamicRow)
        {
            // An empty condition counts as met, so an advanced filter with no precondition always
            // contributes its WhenTrueFilter.
            if (StringUtils.IsEmpty(condition))
            {
                return true;
            }
            // Evaluation is handed to ConditionParser with the row, the entity key and the model's
            // function library. Its boolean result picks the true or false branch in
            // BuildCoreAdvancedFilterByString.
            return ConditionParser.VerifyExpression(model, dynamicRow, entityKey, condition, model.FunctionLib);
        }


        /// <summary>
        /// 根据传入的条件集合条件，得到对应的过滤条件
        /// </summary>
        /// <param name="model"></param>
        /// <param name="dynamicRow"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        private string BuildCoreAdvancedFiltersByString(IDynamicFormModel model, DynamicObject dynamicRow, BaseDataField field)
        {
            // With no active row, no precondition or placeholder can be resolved, so advanced
            // filters add nothing. BuildCoreFilter then falls back to the common filter alone.
            if (dynamicRow == null)
            {
                return "";
            }
            // The capacity is sized for every advanced filter, although only enabled ones are
            // added below.
            List<string> sqlFilterList = new List<string>(field.AdvancedFilters.Count);
            // This is a lazy query, so both Any and the foreach below enumerate it and re-check
            // IsEnabled each time.
            IEnumerable<AdvancedFilter> enableFilters = field.AdvancedFilters.Where(f => f.IsEnabled);

            // The row wrapper is built once and reused for the GetValue substitution of every
            // filter in the loop.
            BOSDynamicRow bosRow = GetDynamicRow(model, dynamicRow, field);
            // 获取特殊字符，用于解析过滤条件
            JSONObject customParam = new JSONObject();
            // The special characters are fetched from system parameters only when at least one
            // enabled filter exists to parse them.
            if (enableFilters.Any())
            {
                customParam["SpecialChars"] = SysParameterUtils.GetSpecialChars(model.Context);
            }
            // Each filter passes through three steps in this order: the precondition picks a
            // branch, GetValue placeholders are replaced from the row, and bracketed runtime
            // settings are turned into SQL.
            foreach (AdvancedFilter f in enableFilters)
            {
                string filterItem = BuildCoreAdvancedFilterByString(model, dynamicRow, field.EntityKey, f.PreCondition, f.WhenTrueFilter, f.WhenFalseFilter);
                filterItem = DoBuildCoreFilterByString(model, filterItem, bosRow);
                //解析过滤条件中可能的用户变量(当前日期、当前组织等)
                filterItem = GetRuntimeFilterSql(model.Context, field, filterItem, customParam);
                // Empty results are still added here and are dropped when the list is joined
                // below.
                sqlFilterList.Add(filterItem);
            }
            //所有非空条件以AND连接
            string resultFilter = string.Join(" AND ", sqlFilterList.Where(s => !StringUtils.IsEmpty(s)));
            // Example: filters yielding "A=1", "" and "B=2" give "A=1 AND B=2". If no filter
            // yields text, the result is an empty string.
            return resultFilter;

        }


        /// <summary>
        /// 处理动态字段定义的过滤条件，给populateField使用
        /// </summary>
        /// <param name="model"></param>
        /// <param name="filter"></param>
        /// <param name="dynamicRow"></param>
        /// <returns></returns>
        private string DoBuildCoreFilterByString(IDynamicFormModel model, string filter, BOSDynamicRow dynamicRow)
        {
            // sqlWhere is only scanned for placeholders, while the substitutions are applied to
            // filter.
            string sqlWhere = filter;
            List<string> filterExp = new List<string>();
            // Collects each placeholder from "GetValue(" through the first ")" after it. For
            // example, "FOrgId = GetValue(FUseOrgId,0)" yields "GetValue(FUseOrgId,0)". The search
            // resumes after that ")" and stops when no closing parenthesis follows.
            int startIndex = sqlWhere.IndexOf("GetValue(");
            int endIndex = 0;
            while (startIndex > 0)
            {
                endIndex = sqlWhere.IndexOf(")", startIndex);
                if (endIndex > 0)
                {
                    filterExp.Add(sqlWhere.Substring(startIndex, endIndex - startIndex + 1));
                    startIndex = sqlWhere.IndexOf("GetValue(", endIndex);
                }
                else
                {
                    break;
                }
            }
            string invokeExp = "";
            string keyStr = "";
            string defaultValue = string.Empty;
            foreach (var filterValue in filterExp)
            {
                // The wrapper is stripped, so "GetValue(FUseOrgId,0)" becomes "FUseOrgId,0". Its
                // comma segments 2 and 1 are then taken as the default text and the field key.
                keyStr = filterValue.Replace("GetValue(", "");
                keyStr = keyStr.Replace(")", "");
                defaultValue = StringUtils.GetString(keyStr, 2, ",");
                keyStr = StringUtils.GetString(keyStr, 1, ",");
                invokeExp = filterValue;
                dynamic replaceValue = null;
                // If GetFieldValue returns false (the key names no field, or has more than two
                // dotted parts), the placeholder is left in the filter text unchanged.
                bool invoke = GetFieldValue(model, dynamicRow, keyStr, ref replaceValue);
                if (invoke)
                {
                    // Single quotes are doubled, so a substituted text value stays inside the SQL
                    // string literal written around the placeholder.
                    if (replaceValue is string)
                    {
                        replaceValue = ((string)replaceValue).Replace("'", "''");
                    }
                    // A field with no value, or a null row, falls back to the default written
                    // inside the placeholder.
                    if (replaceValue == null)
                    {
                        replaceValue = defaultValue;
                    }

                    // 日期转换为{ts'...'}格式，并连同两侧的引号一起替换
                    if (replaceValue is DateTime)
                    {
                        string datetime = "{ts'";
                        datetime += ((DateTime)replaceValue).ToString("yyyy-M-d HH:mm:ss");
                        datetime += "'}";
                        replaceValue = datetime;

                        invokeExp = "'" + filterValue + "'";
                    }
                    // Base-data values are reduced to their key. A BaseFieldDynamicRow uses the
                    // "Id" entry of its ActiveObject, or its own Id when that object is null. A
                    // plain DynamicObject reads Id through dynamic binding.
                    if (replaceValue != null && (replaceValue is BaseFieldDynamicRow || replaceValue is DynamicObject))
                    {
                        if (replaceValue is BaseFieldDynamicRow)
                        {
                            DynamicObject dyn = (replaceValue as BaseFieldDynamicRow).ActiveObject;
                            if (dyn != null)
                            {
                                replaceValue = dyn["Id"];
                            }
                            else
                            {
                                replaceValue = replaceValue.Id;
                            }
                        }
                        else
                        {
                            replaceValue = replaceValue.Id;
                        }
                    }
                    // 复选框的值转换为1或0
                    if (replaceValue is bool && model.BusinessInfo.GetField(keyStr) is CheckBoxField)
                    {
                        replaceValue = (bool)replaceValue ? '1' : '0';
                    }
                    // string.Replace swaps every occurrence of the same placeholder text at once.
                    // A null value at this point, such as a null "Id" entry, is written as the
                    // default text.
                    filter = filter.Replace(invokeExp, null == replaceValue ? defaultValue : replaceValue.ToString());
                }
            }

            // The result still holds any placeholders whose key could not be resolved.
            return filter;
        }


        /// <summary>
        /// 根据条件,返回对应真假，为真则返回真的字符串，为假则返回假的字符串
        /// </summary>
        /// <param name="model"></param>
        /// <param name="dynamicRow"></param>
        /// <param name="entityKey"></param>
        /// <param name="preCondition"></param>
        /// <param name="whenTrueFilter"></param>
        /// <param name="whenFalseFilter"></param>
        /// <returns></returns>
        private string BuildCoreAdvancedFilterByString(IDynamicFormModel model, DynamicObject dynamicRow, string entityKey, string preCondition, string whenTrueFilter, string whenFalseFilter)
        {
            // Only one of the two filter texts is returned. An empty branch is dropped later by
            // the AND join in BuildCoreAdvancedFiltersByString.
            if (ValidatePreCondition(preCondition, model, entityKey, dynamicRow))
            {
                return whenTrueFilter;
            }
            else
            {
                return whenFalseFilter;
            }
        }




        /// <summary>
        /// 根据单据对象动态行，控件上下文解析字段参数值的实际值
        /// </summary>
        /// <param name="model"></param>
        /// <param name="dynamicRow"></param>
        /// <param name="strKey"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool GetFieldValue(IDynamicFormModel model, BOSDynamicRow dynamicRow, string strKey, ref object value)
        {
            // The key has two shapes. "FKey" reads that field from the row, and "FBase.FProp"
            // reads property FProp of the object referenced by base-data field FBase. Three or
            // more dotted parts, or a field not found in the business info, return false.
            bool result = true;
            string[] arrKeys = strKey.Split(new char[] { '.' });
            if (arrKeys.Length == 1)
            {
                Field field = model.BusinessInfo.GetField(strKey);
                if (field == null)
                {
                    result = false;
                    return result;
                }
                // With a null row the method still returns true and leaves value untouched, so the
                // caller writes the placeholder's default.
                if (dynamicRow != null)
                {
                    value = dynamicRow.GetFieldValue(strKey);
                }
            }
            else if (arrKeys.Length == 2)
            {
                BaseDataField baseField = model.BusinessInfo.GetField(arrKeys[0]) as BaseDataField;
                if (baseField == null)
                {
                    result = false;
                    return result;
                }
                if (dynamicRow != null)
                {
                    // If the field's value is not a BaseFieldDynamicRow, value stays as passed in,
                    // which is null from DoBuildCoreFilterByString.
                    BaseFieldDynamicRow baseFieldDynamicRow = dynamicRow.GetFieldValue(arrKeys[0]) as BaseFieldDynamicRow;
                    if (baseFieldDynamicRow != null)
                    {
                        // GetRefPropertyValue2 reads the named reference property from the
                        // referenced object, which is how a dotted key reaches into the looked-up
                        // base data.
                        value = baseField.GetRefPropertyValue2(baseFieldDynamicRow.ActiveObject, arrKeys[1]);
                    }
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        #region oper with spring fork

        /// <summary>
        /// 构造Id过滤条件
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        protected string BuildIdFilter(BaseDataField field, object id)
        {

            string idFilter = string.Empty;
            // A string primary key is quoted with its quotes doubled, and any other key type is
            // written bare. For example, numeric 100 on FID gives "FID = 100", and string A'B
            // gives "FID = 'A''B'".
            if (field.LookUpObject.PkFieldType == EnumPkFieldType.STRING)
            {
                idFilter = string.Format("{0} = '{1}'", field.LookUpObject.PkFieldName, EscapeSqlValue(id));
            }
            else
            {
                idFilter = string.Format("{0} = {1}", field.LookUpObject.PkFieldName, id);
            }
            return idFilter;
        }

        /// <summary>
        /// 构造Id集合的过滤条件
        /// </summary>
        /// <param name="field">字段</param>
        /// <param name="ids">Id集合</param>
        /// <returns></returns>
        protected string BuildIdsFilter(BaseDataField field, object[] ids)
        {
            string idsFilter = string.Empty;
            bool isString = field.LookUpObject.PkFieldType == EnumPkFieldType.STRING;
            // There are three shapes by count. One id gives an equality, up to 49 ids give an
            // inline IN list, and 50 or more give an IN over the "@MulPkIds" parameter built by
            // GetSqlWithCardinality. In that last case no id value is written into the text.
            if (ids.Length == 1)
            {
                idsFilter = string.Format("{0}={1}", field.LookUpObject.PkFieldName, isString ? "'" + EscapeSqlValue(ids[0]) + "'" : ids[0]);
            }
            else if (ids.Length < 50)
            {
                // Example: numeric ids 1, 2, 3 give "FID IN (1,2,3)", and strings a and b give
                // "FID IN ('a','b')" with each quote doubled.
                idsFilter = string.Format("{0} IN ({1})", field.LookUpObject.PkFieldName, isString ? "'" + string.Join("','", ids.Select(id => EscapeSqlValue(id))) + "'" : string.Join(",", ids));
            }
            else
            {
                // The type code passed is 2 for string keys and 1 otherwise, matching the key type
                // the parameter must carry.
                string sqlWithCardinality = StringUtils.GetSqlWithCardinality(ids.Length, "@MulPkIds", isString ? 2 : 1, true);
                idsFilter = string.Format("{0} IN ({1})", field.LookUpObject.PkFieldName, sqlWithCardinality);
            }
            return idsFilter;
        }

        #endregion

        #region implement IBaseDataController
        /// <summary>
        /// 获取显示字段需要的字段
        /// </summary>
        public virtual List<string> GetMustLoadFieldsKey()
        {
            // By default no extra field keys must be loaded. Subclasses override this to add their
            // own.
            return new List<string>();
        }

        /// <summary>
        /// The list is created here, so SelectControlFieldKeys is never null unless a caller
        /// assigns null.
        /// </summary>
        public AbstractBasedataController()
        {
            SelectControlFieldKeys = new List<string>();
        }

        /// <summary>
        /// 选择控件的字段标识集合
        /// </summary>
        public List<string> SelectControlFieldKeys
        {
            get;
            set;
        }

        /// <summary>
        /// 构造查询的基础资料字段
        /// </summary>
        /// <param name="e"></param>
        public virtual void GetSelectFields(GetSelectFieldsArgs e)
        {
            // SelectFields[0] is the field's own column. New lookup columns are appended after it,
            // and at the end it is hidden, so its visibility passes to the last lookup column
            // built.
            if (e.SelectFields.Count() == 0)
            {
                return;
            }
            // With no looked-up object, no columns can be added, so the field's own column is just
            // hidden.
            if (e.Field.LookUpObject == null)
            {
                e.SelectFields[0].Visible = Enu_SelectFieldVisble.None;
                return;
            }
            // The master-id column is added first and is always hidden. It is null when the
            // looked-up object has no master id field.
            SelectLookUpField selectMasterField = GetSelectMasterField(e.Field, e.EntityTable);
            if (selectMasterField != null)
            {
                e.SelectFields.Add(selectMasterField);
            }
            SelectLookUpField selectLookUp = null;
            // When display and find keys are the same, one column is added: a name column if that
            // key is the lookup's name field, otherwise a number-style column built for that key.
            if (StringUtils.EqualsIgnoreCase(e.Field.SrcDisplayFieldName, e.Field.SrcFindFieldName))
            {
                if (StringUtils.EqualsIgnoreCase(e.Field.SrcDisplayFieldName, e.Field.LookUpObject.NameFieldName))
                {
                    selectLookUp = GetSelectNameField(e.Field, e.EntityTable, e.Field.SrcDisplayFieldName);
                    ModifyNameField(selectLookUp, e);
                }
                else
                {
                    selectLookUp = GetSelectNumberField(e.Field, e.EntityTable, e.Field.SrcDisplayFieldName);
                }
                if (selectLookUp != null)
                {
                    e.SelectFields.Add(selectLookUp);
                }
            }
            else
            {
                // When they differ, the find column (number) is added first and the display column
                // (name) second, each only when its key is set.
                if (!string.IsNullOrWhiteSpace(e.Field.SrcFindFieldName))
                {
                    selectLookUp = GetSelectNumberField(e.Field, e.EntityTable, e.Field.SrcFindFieldName);
                    if (selectLookUp != null)
                    {
                        e.SelectFields.Add(selectLookUp);
                    }
                }
                if (!string.IsNullOrWhiteSpace(e.Field.SrcDisplayFieldName))
                {
                    // With both columns present, the find column becomes filter-only. Its caption
                    // gains a ".number" suffix per language so it can be told apart from the name
                    // column.
                    if (selectLookUp != null)
                    {
                        selectLookUp.Visible = Enu_SelectFieldVisble.Filter;
                        // A copy of the caption is kept before any change, because the fallback
                        // branch below rebuilds the caption from this copy.
                        LocaleValue caption = selectLookUp.Caption.Clone() as LocaleValue;
                        if (e.Field.LookUpObject != null && e.Field.LookUpObject.NumberFieldCaption != null)
                        {
                            LocaleValue mergeCaption = new LocaleValue();
                            mergeCaption.Merger(selectLookUp.Caption, "", true);
                            // The locale ids in the caption are collected, and each gets the
                            // lookup's number caption for that locale as a suffix. Where that
                            // caption is empty, 2052, 1033 and 3076 get a built-in word and other
                            // locales stay unchanged. Example: "Customer" with number caption
                            // "Number" becomes "Customer.Number".
                            HashSet<int> lids = new HashSet<int>();
                            foreach (KeyValuePair<int, string> kv in mergeCaption)
                            {
                                lids.Add(kv.Key);
                            }
                            foreach (int lid in lids)
                            {
                                string search = e.Field.LookUpObject.NumberFieldCaption[lid];
                                if (search.IsNullOrEmptyOrWhiteSpace())
                                {
                                    if (lid == 2052)
                                    {
                                        mergeCaption[lid] = string.Format("{0}.{1}", mergeCaption[lid], "编码");
                                    }
                                    else if (lid == 1033)
                                    {
                                        mergeCaption[lid] = string.Format("{0}.{1}", mergeCaption[lid], "Code");
                                    }
                                    else if (lid == 3076)
                                    {
                                        mergeCaption[lid] = string.Format("{0}.{1}", mergeCaption[lid], "編碼");
                                    }
                                }
                                else
                                {
                                    mergeCaption[lid] = string.Format("{0}.{1}", mergeCaption[lid], search);
                                }

                            }
                            selectLookUp.Caption = mergeCaption;
                        }
                        else
                        {
                            // Without a number caption on the lookup, the caption is rebuilt from
                            // its string form and fixed suffixes are set for locale ids 2052, 1033
                            // and 3076.
                            selectLookUp.Caption = new LocaleValue((string)selectLookUp.Caption);
                            selectLookUp.Caption[2052] = (string)new LocaleValue(string.Format("{0}.{1}", caption[2052], "编码"), 2052);
                            selectLookUp.Caption[1033] = string.Format("{0}.{1}", caption[1033], "Code");
                            selectLookUp.Caption[3076] = string.Format("{0}.{1}", caption[3076], "編碼");
                        }
                    }
                    // selectLookUp now refers to the name column. The number column already added
                    // stays in SelectFields with Filter visibility.
                    selectLookUp = GetSelectNameField(e.Field, e.EntityTable, e.Field.SrcDisplayFieldName);
                    ModifyNameField(selectLookUp, e);
                    if (selectLookUp != null)
                    {
                        e.SelectFields.Add(selectLookUp);
                    }
                }
            }
            // The last lookup column built takes the visibility the field's own column had. The
            // own column is then hidden so only lookup columns show.
            if (selectLookUp != null)
            {
                selectLookUp.Visible = e.SelectFields[0].Visible;
            }
            e.SelectFields[0].Visible = Enu_SelectFieldVisble.None;
        }

        /// <summary>
        /// 依据指定Id构造过滤条件
        /// </summary>
        /// <param name="e"></param>
        public virtual string BuildCoreFilterWithId(BuildCoreFilterWithIdArgs e)
        {
            // The id condition and the core filter are joined with AND. The same args object
            // serves both, since it is passed on to BuildCoreFilter.
            string idFilter = BuildIdFilter(e.Field, e.Id);
            string coreFilter = string.Empty;
            coreFilter = BuildCoreFilter(e);
            return StringUtils.JoinFilterString(idFilter, coreFilter, "AND");
        }

        /// <summary>
        /// 依据指定Id集构造过滤条件
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public virtual string BuildCoreFilterWithIds(BuildCoreFilterWithIdsArgs e)
        {
            // Same pattern as the single-id form, with the count-based IN shapes from
            // BuildIdsFilter.
            string idsFilter = BuildIdsFilter(e.Field, e.Ids);
            string coreFilter = string.Empty;
            coreFilter = BuildCoreFilter(e);
            return StringUtils.JoinFilterString(idsFilter, coreFilter, "AND");
        }

        /// <summary>
        /// 构造查询包含某个字段值的资料的过滤条件
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public string BuildCoreFilterWithField(BuildCoreFilterWithFieldArgs e)
        {
            // The typed field-value condition from BulidFieldFilter is ANDed with the core filter.
            // The global parameter decides between equality and LIKE matching.
            string fieldFilter = BulidFieldFilter(e.Field, e.FieldKey, e.FieldValue, e.BaseDataGlobalParameter);
            string coreFilter = BuildCoreFilter(e);
            return StringUtils.JoinFilterString(fieldFilter, coreFilter, "AND");
        }

        /// <summary>
        /// 依据指定编码构造过滤条件
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public virtual string BuildCoreFilterWithNumber(BuildCoreFilterWithNumberArgs e)
        {
            // The number condition is built on the find field or the lookup's number field, then
            // ANDed with the core filter.
            string numberFilter = BuildNumberFilter(e.Field, e.Number);
            string coreFilter = string.Empty;
            coreFilter = BuildCoreFilter(e);
            return StringUtils.JoinFilterString(numberFilter, coreFilter, "AND");
        }
        /// <summary>
        /// There are two routes: with at least one enabled advanced filter, or without any. In a
        /// common filter model whose business info lacks this field, FilterUICondition is used with
        /// no row instead of Filter.
        /// </summary>
        public virtual string BuildCoreFilter(BuildCoreFilterArgs e)
        {
            if (CheckFieldUseAdvancedFilter(e.Field))
            {
                //过滤方案的控件不一定存在于当前表单，字段不存在时使用界面过滤条件
                if (e.Model is ICommonFilterModel)
                {
                    Field field = e.Model.BusinessInfo.GetField(e.Field.Key);
                    if (field == null)
                    {
                        return BuildCoreFilterByString(e.Model, e.Field.FilterUICondition, null);
                    }
                }
                // The common and advanced parts are each parenthesised before the AND, so OR terms
                // inside either stay grouped. Example: "A=1 OR A=2" and "B=3" give "(A=1 OR A=2)
                // AND (B=3)".
                BOSDynamicRow bosRow = GetDynamicRow(e.Model, e.ActiveRow, e.Field);
                string commonFilter = BuildCoreFilterByString(e.Model, e.Field.Filter, bosRow);
                //高级过滤条件
                string advanceFilter = BuildCoreAdvancedFiltersByString(e.Model, e.ActiveRow, e.Field);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(commonFilter) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(advanceFilter))
                {
                    return string.Format("({0}) AND ({1})", commonFilter, advanceFilter);
                }
                else if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(commonFilter))
                {
                    return advanceFilter;
                }
                else
                {
                    return commonFilter;
                }
            }
            else
            {
                BOSDynamicRow bos = null;
                // For system report filter models no active row is resolved, so any placeholder
                // substitution sees no row values and uses the defaults.
                if (e.Model is ISysReportFilterModel)
                {
                    return BuildCoreFilterByString(e.Model, e.Field.Filter, bos);
                }
                if (e.Model is ICommonFilterModel)
                {
                    Field field = e.Model.BusinessInfo.GetField(e.Field.Key);
                    if (field == null)
                        return BuildCoreFilterByString(e.Model, e.Field.FilterUICondition, bos);
                }
                // Otherwise the plain Filter is resolved against the active row, using its parent
                // row for sub-head fields.
                bos = GetDynamicRow(e.Model, e.ActiveRow, e.Field);
                return BuildCoreFilterByString(e.Model, e.Field.Filter, bos);
            }
        }


        /// <summary>
        /// 更新模型数据
        /// </summary>
        /// <param name="e"></param>
        public virtual void UpdateView(UpdateViewArgs e)
        {
        }

        /// <summary>
        /// This hook and the other virtual members down to BeforeFlexValComShowForm are defaults.
        /// They do nothing or return false, empty strings, empty lists, null, or -1 out values, and
        /// subclasses override them.
        /// </summary>
        public virtual void BindValue(BindValueArgs e)
        {
        }

        /// <summary>
        /// 获取小数位数
        /// </summary>
        /// <param name="e"></param>
        public virtual void GetScale(GetScaleArgs e)
        {
        }

        /// <summary>
        /// 填入子表时的值做一次处理
        /// </summary>
        /// <param name="e"></param>
        public virtual void FormatChildStoreValue(FormatChildValueArgs e)
        {
        }

        /// <summary>
        /// 子表的显示值做一次处理
        /// </summary>
        /// <param name="e"></param>
        public virtual void FormatChildDisplayValue(FormatChildValueArgs e)
        {
        }

        public virtual void BeforeGetLookUpData(BeforeGetLookUpDataArgs e)
        {

        }
        public virtual void BeforeSetItemValueByNumber(BeforeCtrlSetItemValueByNumberArgs e)
        {

        }
        public virtual bool IsValComControl(string key, DynamicObject baseDataObj, Context ctx = null)
        {
            return false;
        }

        public virtual List<string> FlexValueDisplayOrder(IDynamicFormView view, DynamicObject baseDataObj)
        {
            return new List<string>();
        }
        /// <summary>
        /// 获取辅助业务字段字典
        /// </summary>
        /// <param name="row">html传过来的值</param>
        /// <param name="key">字段名</param>
        /// <param name="lookUpField">字段</param>
        /// <param name="Model">模型</param>
        /// <returns></returns>
        public virtual string GetFlexFilter(int row, string key, ILookUpField lookUpField, IDynamicFormModel Model)
        {
            return string.Empty;
        }

        /// <summary>
        /// Callers get a null list and -1 for both out ids from this default, not an empty list.
        /// </summary>
        public virtual List<DynamicObject> GetInUseFlexItemInfo(Context ctx, BusinessInfo info, RelatedFlexGroupField field, DynamicObject obj, string filter, out int flexItemId, out int flexItemMasterId)
        {
            flexItemId = -1;
            flexItemMasterId = -1;
            return null;
        }

        public virtual DynamicObject GetFlexItemDefValueInfo(Context ctx, DynamicFormShowParameter para, string flexNumber)
        {
            return null;
        }

        public virtual void SetDefaulutFlexValue(AbstractFormBusinessService afb, int rowIndex, Field baseField, RelatedFlexGroupField flexField, string flexFieldKey, RelatedFlexGroupFieldAppearance flexFieldAp)
        {
        }

        /// <summary>
        /// This default returns null, not an empty list.
        /// </summary>
        public virtual List<string> GetFlexEnableList(DynamicObject baseDataObj)
        {
            return null;
        }

        public virtual string GetFlexFilterBeforeSetValue(string key)
        {
            return string.Empty;
        }

        public virtual void BeforeFlexValComShowForm(BeforeFlexValComShowFormArgs e)
        {
        }

        #endregion

        #region private method
        /// <summary>
        /// 通过过滤字段和过滤值生成过滤条件
        /// </summary>
        /// <param name="field">指定过滤字段</param>
        /// <param name="fieldValue">指定过滤值</param>
        /// <returns></returns>
        protected string BulidFieldFilter(BaseDataField field, string fieldKey, string fieldValue, BillGlobalParameter paramer = null)
        {
            // A blank key or value yields an empty condition, leaving only the core filter after
            // the join.
            if (string.IsNullOrWhiteSpace(fieldKey) || string.IsNullOrWhiteSpace(fieldValue))
            {
                return string.Empty;
            }
            // A multi-select field whose value contains ';' past its first character is split into
            // OR terms. Blank items are skipped, and ContainsMath gives LIKE '%v%' while anything
            // else gives equality. Example: "A;B;;C" on K gives " K = 'A' OR K = 'B' OR K = 'C' ".
            if ((field is MulBaseDataField || field is MulAssistantField) && fieldValue.IndexOf(';') > 0)
            {
                string result = string.Empty;
                string[] arrValues = fieldValue.Split(new char[] { ';' });
                // 最多取前15个值
                int maxCount = 0;
                foreach (var value in arrValues)
                {
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(value.Trim()))
                    {
                        // The post-increment tests the count before adding, so the first 15
                        // non-blank values are kept and the 16th stops the loop.
                        if (maxCount++ >= 15)
                        {
                            break;
                        }
                        if (paramer == null)
                        {
                            result += string.Format(" {0} = '{1}' OR", fieldKey, EscapeSqlValue(value));
                        }
                        else
                        {
                            switch (paramer.QuickInputSearchType)
                            {
                                case Enums.BOSEnums.Enu_QuickInputSearchType.ContainsMath:
                                    result += string.Format(" {0} like '%{1}%' OR", fieldKey, EscapeSqlValue(value));
                                    break;
                                default:
                                    result += string.Format(" {0} = '{1}' OR", fieldKey, EscapeSqlValue(value));
                                    break;
                            }
                        }
                    }
                }
                // The trailing "OR" is cut off. With no non-blank values, the result is empty.
                if (result.EndsWith("OR"))
                {
                    result = result.Remove(result.Length - 2);
                }
                return result;
            }
            else
            {
                // A single value, or a value not split, is matched as one term using the same LIKE
                // or equality rule.
                if (paramer != null)
                {
                    switch (paramer.QuickInputSearchType)
                    {
                        case Enums.BOSEnums.Enu_QuickInputSearchType.ContainsMath:
                            return string.Format(" {0} like '%{1}%' ", fieldKey, EscapeSqlValue(fieldValue));
                        default:
                            return string.Format(" {0} = '{1}' ", fieldKey, EscapeSqlValue(fieldValue));
                    }
                }
                else
                {
                    return string.Format(" {0} = '{1}' ", fieldKey, EscapeSqlValue(fieldValue));
                }
            }
        }

        /// <summary>
        /// 构造编码过滤条件
        /// </summary>
        /// <param name="field"></param>
        /// <param name="number"></param>
        /// <returns></returns>
        protected string BuildNumberFilter(BaseDataField field, string number)
        {
            // Multi-select numbers with ';' become OR-joined equalities with no N prefix and no
            // count limit. Any other number becomes one equality whose string prefix depends on
            // the column's database type.
            string numberFilter = string.Empty;
            if (field is MulBaseDataField || field is MulAssistantField)
            {
                if (number.IndexOf(';') > 0)
                {
                    //多选的编码集合
                    string[] arrNumber = number.Split(new char[] { ';' });
                    // Each non-blank number uses SrcFindFieldName when set, otherwise the lookup's
                    // NumberFieldName. With neither, the item is skipped.
                    foreach (var no in arrNumber)
                    {
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(no.Trim()))
                        {
                            if (!string.IsNullOrEmpty(field.SrcFindFieldName))
                            {
                                numberFilter += string.Format(" {0} = '{1}' OR", field.SrcFindFieldName, EscapeSqlValue(no));
                            }
                            else if (field.LookUpObject != null && !string.IsNullOrEmpty(field.LookUpObject.NumberFieldName))
                            {
                                numberFilter += string.Format(" {0} = '{1}' OR", field.LookUpObject.NumberFieldName, EscapeSqlValue(no));
                            }
                        }
                    }
                    if (numberFilter.EndsWith("OR"))
                    {
                        numberFilter = numberFilter.Remove(numberFilter.Length - 2);
                    }
                    return numberFilter;
                }
            }
            //根据查找字段的数据库类型决定字符串前缀，默认为varchar(167)
            int dateType = 167;
            if (!string.IsNullOrEmpty(field.SrcFindFieldName))
            {
                // The database type comes from the number or name property whose key matches the
                // find field. If neither matches, it stays 167 and no N prefix is written.
                if (field.NumberProperty != null && StringUtils.EqualsIgnoreCase(field.NumberProperty.Key, field.SrcFindFieldName))
                {
                    dateType = field.NumberProperty.DatabaseType;
                }
                else if (field.NameProperty != null && StringUtils.EqualsIgnoreCase(field.NameProperty.Key, field.SrcFindFieldName))
                {
                    dateType = field.NameProperty.DatabaseType;
                }
                // Example: find field FNumber with a non-167 type and number 001 gives "FNumber =
                // N'001'".
                numberFilter = string.Format("{0} = {2}'{1}'", field.SrcFindFieldName, EscapeSqlValue(number), GetDataBaseTypePrefix(dateType));
            }
            else if (field.LookUpObject != null && !string.IsNullOrEmpty(field.LookUpObject.NumberFieldName))
            {
                // Without a find field, the number property's type decides the prefix for the
                // lookup's number column.
                if (field.NumberProperty != null)
                {
                    dateType = field.NumberProperty.DatabaseType;
                }
                numberFilter = string.Format("{0} = {2}'{1}'", field.LookUpObject.NumberFieldName, EscapeSqlValue(number), GetDataBaseTypePrefix(dateType));
            }
            // The result is empty when there is neither a find field nor a lookup number field.
            return numberFilter;
        }


		/// <summary>
        /// 如果数据库类型是167（varchar），则无须字符串前缀，否则需要N前缀
        /// </summary>
        /// <param name="dataBaseType"></param>
        /// <returns></returns>
        private string GetDataBaseTypePrefix(int dataBaseType)
        {
            if (dataBaseType == 167)
            {
                return "";
            }
            else
            {
                return "N";
            }
        }

        /// <summary>
        /// 转义SQL字符串值中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlValue(object value)
        {
            // A null value returns null, which string.Format writes as nothing, so a quoted slot
            // becomes ''. Example: O'Neil becomes O''Neil.
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 解析过滤条件中的GetValue表达式；通用过滤模型中含GetValue的条件直接忽略
        /// </summary>
        /// <param name="model"></param>
        /// <param name="dynamicRow"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected string BuildCoreFilterByString(IDynamicFormModel model, string filter, BOSDynamicRow dynamicRow)
        {
            // An empty filter returns "" before any model checks.
            string extendFilter = filter;
            if (string.IsNullOrEmpty(extendFilter))
            {
                return "";
            }
            // SQL report filter models are checked before common filter models, so a model
            // implementing both gets placeholder substitution.
            if (model is ISQLReportFilterModel)
            {
                return DoBuildCoreFilterByString(model, filter, dynamicRow);
            }
            else if (model is ICommonFilterModel)
            {
                // A common filter model keeps its filter text only when IndexOf finds no
                // "GetValue(" past position 0. Otherwise the whole filter is dropped, not just the
                // placeholder.
                if (extendFilter.IndexOf("GetValue(") > 0)
                {
                    extendFilter = "";
                }
                return extendFilter;
            }
            else
            {
                return DoBuildCoreFilterByString(model, filter, dynamicRow);
            }
        }

        /// <summary>
        /// 根据单据对象动态行，控件上下文解析字段参数值的实际值(性能优化)
        /// </summary>
        /// <param name="model"></param>
        /// <param name="activeRow"></param>
        /// <param name="activeField"></param>
        /// <returns></returns>
        protected BOSDynamicRow GetDynamicRow(IDynamicFormModel model, DynamicObject activeRow, Field activeField)
        {
            // A missing row or field yields null, and DoBuildCoreFilterByString then writes each
            // placeholder's default.
            if (activeRow == null || activeField == null)
            {
                return null;
            }
            BOSTable bosTable;
            // The table is looked up by the active field's entity key, and the result is passed to
            // the row wrapper as found.
            model.BillBusinessInfo.TryGetBOSTableByKey(activeField.EntityKey, out bosTable);//当前行
            // For sub-head fields the active row's Parent object is wrapped instead of the row
            // itself, so placeholders read the parent's values.
            if (activeField.Entity is SubHeadEntity)
            {
                return new BOSDynamicRow((DynamicObject)activeRow.Parent, bosTable, model);
            }
            else
            {
                return new BOSDynamicRow(activeRow, bosTable, model);
            }
        }

        /// <summary>
        /// 解析过滤条件中可能的用户变量(当前日期、当前组织等)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="field"></param>
        /// <param name="filter"></param>
        /// <param name="customParam">定制参数,如Filter里的特殊字符</param>
        /// <returns></returns>
        private string GetRuntimeFilterSql(Context ctx, BaseDataField field, string filter, JSONObject customParam = null)
        {
            // Without a looked-up object there is no metadata to resolve bracketed settings, so
            // the filter is returned unchanged.
            if (field.LookUpObject == null)
            {
                return filter;
            }
            // The form-metadata cache and list filter model are reached by type name through
            // reflection. These lookups and the model creation repeat on every call, which happens
            // once per enabled advanced filter.
            Type type = TypesContainer.GetOrRegister("Kingdee.BOS.ServiceHelper.FormMetaDataCache,Kingdee.BOS.ServiceHelper");
            MethodInfo methodGetFormMetaData = type.GetMethod("GetCachedFormMetaData", new Type[] { typeof(Context), typeof(String) });
            MethodInfo methodGetFilterMetaData = type.GetMethod("GetCachedFilterMetaData", BindingFlags.Public | BindingFlags.Static);
            FormMetadata lookUpModel = (FormMetadata)methodGetFormMetaData.Invoke(null, new object[] { ctx, field.LookUpObject.FormId });
            type = TypesContainer.GetOrRegister("Kingdee.BOS.Model.ListFilter.ListFilterModel,Kingdee.BOS.Model");
            IListFilterModelService fm = (IListFilterModelService)Activator.CreateInstance(type);
            // The filter model is set up in sequence: context and the looked-up form's business
            // info, then filter metadata, then its field list, and finally the special characters.
            fm.SetContext(ctx, lookUpModel.BusinessInfo, lookUpModel.BusinessInfo.GetForm().GetForgaldeRoProvider(false));
            fm.FilterObject.FilterMetaData = (FilterMetaData)methodGetFilterMetaData.Invoke(null, new object[] { ctx });
            fm.InitFieldList(lookUpModel);
            FilterObject filterObject = fm.FilterObject;
            if (customParam != null)
            {
                filterObject.SpecialChars = customParam.GetString("SpecialChars");
            }

            string replacedFilter = filter;
            // The non-greedy pattern matches each [...] segment on its own, so "[a] OR [b]" yields
            // two matches, not one spanning both. Each segment is handed to the filter object as a
            // setting and replaced by the SQL it produces.
            Regex regex = new Regex("\\[(.+?)\\]", RegexOptions.Multiline);
            MatchCollection matchCollection = regex.Matches(filter);
            string filterSql = null;
            // The user's current time is fetched at most once, only when some segment involves a
            // time-typed field, and is then reused.
            DateTime? userNow = default(DateTime?);
            foreach (Group match in matchCollection)
            {
                // Rows left from the previous segment are cleared first, so each setting's SQL is
                // built from that segment alone.
                filterObject.ClearFilterRow();
                filterObject.Setting = match.Value;
                if (CheckIsIncludeTimeField(filterObject))//包含时间字段
                {
                    if (!userNow.HasValue)
                    {
                        userNow = GetUserNow(ctx);
                    }
                    filterSql = filterObject.GetFilterSQLString(ctx, userNow);
                }
                else
                {
                    filterSql = filterObject.GetFilterSQLString(ctx);
                }
                // Replace swaps every occurrence of the same bracket text, so repeated identical
                // settings are all replaced in one pass.
                replacedFilter = replacedFilter.Replace(match.Value, filterSql);
            }
            // The shared filter object is cleared again so no rows remain after the last segment.
            filterObject.ClearFilterRow();
            return replacedFilter;
        }

        /// <summary>
        /// 获取时区时间
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private DateTime GetUserNow(Context ctx)
        {
            // The static GetUserDateTime method is invoked by reflection with the context, and its
            // result is unboxed to DateTime.
            Type type = TypesContainer.GetOrRegister("Kingdee.BOS.ServiceHelper.TimeServiceHelper,Kingdee.BOS.ServiceHelper");
            MethodInfo methodInfo = type.GetMethod("GetUserDateTime");
            return (DateTime)methodInfo.Invoke(null, new object[] { ctx });
        }

        /// <summary>
        /// 检查过滤条件中是否包含时间字段
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        private bool CheckIsIncludeTimeField(FilterObject filter)
        {
            // True when any filter row's field is stored as datetime, as time, or with storage
            // type code 189.
            bool result = filter.FilterRows.Any(item => item.FilterField.FieldType == SqlStorageType.Sqldatetime || (int)item.FilterField.FieldType == 189 || item.FilterField.FieldType == SqlStorageType.SqlTime);
            return result;
        }

        /// <summary>
        /// 检查是否启用高级过滤方案
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        private bool CheckFieldUseAdvancedFilter(BaseDataField field)
        {
            // Null or empty advanced filters count as not enabled. Otherwise at least one must be
            // enabled for BuildCoreFilter to take the advanced route.
            if (field.AdvancedFilters != null && field.AdvancedFilters.Count > 0)
            {
                return field.AdvancedFilters.Any(e => e.IsEnabled);
            }
            return false;
        }

        /// <summary>
        /// 弹性域明细查询时，名称字段标题追加名称后缀
        /// </summary>
        /// <param name="selectField"></param>
        /// <param name="e"></param>
        private void ModifyNameField(SelectLookUpField selectField, GetSelectFieldsArgs e)
        {
            // This applies only when the query's business info belongs to form
            // "BD_FLEXVALUESDETAIL". There, each of locale ids 2052, 1033 and 3076 gets a fixed
            // suffix on the column caption.
            if (selectField != null && e.QueryInfo != null && e.QueryInfo.Businessinfo != null && e.QueryInfo.Businessinfo.GetForm().Id.Equals("BD_FLEXVALUESDETAIL"))
            {
                LocaleValue caption = selectField.Caption.Clone() as LocaleValue;
                selectField.Caption = new LocaleValue((string)selectField.Caption);
                selectField.Caption[2052] = (string)new LocaleValue(string.Format("{0}.{1}", caption[2052], "名称"), 2052);
                selectField.Caption[1033] = string.Format("{0}.{1}", caption[1033], "Code");
                selectField.Caption[3076] = string.Format("{0}.{1}", caption[3076], "名稱");
            }
        }

        /// <summary>
        /// 根据主数据字段取得对应的选择字段描述
        /// </summary>
        /// <param name="field"></param>
        /// <param name="entityTable"></param>
        /// <returns></returns>
        private SelectLookUpField GetSelectMasterField(BaseDataField field, EntityTable entityTable)
        {
            // Null when there is no lookup or it has no master id field, in which case
            // GetSelectFields adds no master column.
            if (field.LookUpObject == null || string.IsNullOrWhiteSpace(field.LookUpObject.MasterIdFieldName))
            {
                return null;
            }
            string pkFieldName = field.LookUpObject.MasterIdFieldName;
            Table lookUpTable = new Table()
            {
                TableName = field.LookUpObject.TableName,
                TableNameAs = entityTable.GetSubTableAs(field.Key)
            };
            // The column alias is the field key plus "_" plus the master id field name, cut back
            // to key plus "_M" when longer than 30 characters. For example, FMaterialId and
            // FMASTERID give FMaterialId_FMASTERID (21 characters), which is kept.
            string fieldName = field.Key + "_" + pkFieldName;
            if (fieldName.Length > 30)
            {
                fieldName = field.Key + "_M";
            }
            string dspFieldName = pkFieldName;
            // FullFieldName names the field's own column in the entity table, while SrcTable names
            // the looked-up table under the alias given for this field's key.
            SelectLookUpField selectMasterField = new SelectLookUpField()
            {
                Key = string.Format("{0}.{1}", field.Key, pkFieldName),
                Caption = field.Name,
                EntityTable = entityTable,
                FieldName = fieldName,
                FullFieldName = entityTable.TableNameAs + "." + field.FieldName.ToUpperInvariant(),
                DispalyFieldName = dspFieldName,
                LookUpField = field,
                FieldType = (SqlStorageType)field.FieldType,
                PropertyType = field.GetPropertyType(),
                SrcTable = lookUpTable
            };
            // The primary key's full name is built from the alias, matching how the looked-up
            // table is named in the query.
            selectMasterField.SrcTable.PkFieldName = field.LookUpObject.PkFieldName;
            selectMasterField.SrcTable.PkFullFieldName = selectMasterField.SrcTable.TableNameAs + "." + selectMasterField.SrcTable.PkFieldName;
            // The master-id column is fetched but never shown.
            selectMasterField.Visible = Enu_SelectFieldVisble.None;
            return selectMasterField;
        }

        /// <summary>
        /// 根据字段构造正确的选择字段描述
        /// </summary>
        /// <param name="field">字段</param>
        /// <param name="entityTable"></param>
        /// <param name="dspFieldName">显示字段</param>
        /// <returns></returns>
        private SelectLookUpField GetSelectNameField(BaseDataField field, EntityTable entityTable, string dspFieldName)
        {
            // Null when the field has no name property, in which case GetSelectFields skips adding
            // the column.
            if (field.NameProperty == null)
            {
                return null;
            }
            // The alias follows the same 30-character rule as the master column, falling back to
            // key plus "_N".
            string fieldName = field.Key + "_" + field.NameProperty.Key;
            if (fieldName.Length > 30)
            {
                fieldName = field.Key + "_N";
            }
            // The display key is resolved with the name property checked first and the number
            // property second.
            string displayFieldName = GetRefRealFieldName(field, field.NameProperty, field.NumberProperty, dspFieldName);
            SelectLookUpField selectLookUp = new SelectLookUpField()
            {
                Key = string.Format("{0}.{1}", field.Key, field.NameProperty.Key),
                Caption = field.Name,
                EntityTable = entityTable,
                FieldName = fieldName,
                FieldType = SqlStorageType.Nvarchar_255,
                PropertyType = typeof(string),
                FullFieldName = entityTable.TableNameAs + "." + field.FieldName.ToUpperInvariant(),
                Visible = Enu_SelectFieldVisble.All,
                DispalyFieldName = displayFieldName,
                LookUpField = field,
                SrcTable = new BOS.Core.Metadata.QueryElement.Table(),
                DatabaseType = field.NameProperty.DatabaseType
            };
            // The locale flag starts from the lookup's NameFieldIsLocale setting. It is overridden
            // when the resolved property type is found, being true when that type implements
            // ILocaleValue.
            DynamicProperty pro = field.GetRefPropertyType(displayFieldName);
            bool isLocale = field.LookUpObject.NameFieldIsLocale != 0;
            if (pro != null)
            {
                isLocale = pro.PropertyType.GetInterface(typeof(ILocaleValue).FullName, true) != null;
            }
            // Locale-dependent values are read from the looked-up table name with "_L" appended,
            // under an alias also suffixed "_L".
            if (isLocale)
            {
                selectLookUp.SrcTable.TableName = field.LookUpObject.TableName + "_L";
                selectLookUp.SrcTable.TableNameAs = entityTable.GetSubTableAs(field.Key) + "_L";
                selectLookUp.IsLocale = true;
            }
            else
            {
                selectLookUp.SrcTable.TableName = field.LookUpObject.TableName;
                selectLookUp.SrcTable.TableNameAs = entityTable.GetSubTableAs(field.Key);
                selectLookUp.IsLocale = false;
            }
            // The primary key's full name uses whichever alias was chosen above, so it names the
            // "_L" table when the value is locale-dependent.
            selectLookUp.SrcTable.PkFieldName = field.LookUpObject.PkFieldName;
            selectLookUp.SrcTable.PkFullFieldName = selectLookUp.SrcTable.TableNameAs + "." + selectLookUp.SrcTable.PkFieldName;

            return selectLookUp;
        }


        /// <summary>
        /// 构造正确的选择字段
        /// </summary>
        /// <param name="field">字段</param>
        /// <param name="entityTable"></param>
        /// <param name="findFieldKey">查找字段</param>
        /// <returns></returns>
        private SelectLookUpField GetSelectNumberField(BaseDataField field, EntityTable entityTable, string findFieldKey)
        {
            {
                // Null when the field has no number property, in which case GetSelectFields skips
                // the column.
                if (field.NumberProperty == null)
                {
                    return null;
                }
                Table lookUpTable = new Table()
                {
                    TableName = field.LookUpObject.TableName,
                    TableNameAs = entityTable.GetSubTableAs(field.Key)
                };
                // Same 30-character alias rule, falling back to key plus "_U".
                string fieldName = field.Key + "_" + field.NumberProperty.Key;
                if (fieldName.Length > 30)
                {
                    fieldName = field.Key + "_U";
                }
                // The find key is resolved with the number property checked first and the name
                // property second.
                string displayFieldName = GetRefRealFieldName(field, field.NumberProperty, field.NameProperty, findFieldKey);
                SelectLookUpField selectLookUp = new SelectLookUpField()
                {
                    Key = string.Format("{0}.{1}", field.Key, field.NumberProperty.Key),
                    Caption = field.Name,
                    EntityTable = entityTable,
                    FieldName = fieldName,
                    FullFieldName = entityTable.TableNameAs + "." + field.FieldName.ToUpperInvariant(),
                    DispalyFieldName = displayFieldName,
                    LookUpField = field,
                    FieldType = SqlStorageType.Nvarchar_255,
                    PropertyType = typeof(string),
                    SrcTable = lookUpTable,
                    DatabaseType = field.NumberProperty.DatabaseType
                };
                DynamicProperty pro = field.GetRefPropertyType(displayFieldName);
                // Unlike the name column, there is no lookup-level default here. Only a resolved
                // property implementing ILocaleValue switches the source to the "_L" table.
                bool isLocale = false;
                if (pro != null)
                {
                    isLocale = pro.PropertyType.GetInterface(typeof(ILocaleValue).FullName, true) != null;
                }
                if (isLocale)
                {
                    selectLookUp.SrcTable.TableName = field.LookUpObject.TableName + "_L";
                    selectLookUp.SrcTable.TableNameAs = entityTable.GetSubTableAs(field.Key) + "_L";
                    selectLookUp.IsLocale = true;
                }
                // The primary key's full name follows the alias set above, whether plain or "_L".
                selectLookUp.SrcTable.PkFieldName = field.LookUpObject.PkFieldName;
                selectLookUp.SrcTable.PkFullFieldName = selectLookUp.SrcTable.TableNameAs + "." + selectLookUp.SrcTable.PkFieldName;
                return selectLookUp;
            }
        }

        /// <summary>
        /// 获取正确的引用字段名
        /// </summary>
        /// <param name="field">指定字段</param>
        /// <param name="firstProperty">第一引用值</param>
        /// <returns>最终字段</returns>
        private string GetRefRealFieldName(BaseDataField field, BaseDataFieldRefProperty firstProperty, BaseDataFieldRefProperty secondProperty, string refFieldKey)
        {
            // Matches refFieldKey in order: the first property's key, the second property's key,
            // then the lookup's primary key, name or number field name. A primary key, name or
            // number match returns the key as is, skipping the alias check below. Any other
            // reference property key yields its property name.
            string dspFieldName = string.Empty;
            string pkFieldName = string.Empty;
            if (firstProperty != null && StringUtils.EqualsIgnoreCase(firstProperty.Key, refFieldKey))
            {
                dspFieldName = firstProperty.PropertyName;
            }
            else if (secondProperty != null && StringUtils.EqualsIgnoreCase(secondProperty.Key, refFieldKey))
            {
                dspFieldName = secondProperty.PropertyName;
            }
            else if (StringUtils.EqualsIgnoreCase(field.LookUpObject.PkFieldName, refFieldKey))
            {
                pkFieldName = refFieldKey;
            }
            else if (!string.IsNullOrWhiteSpace(field.LookUpObject.NameFieldName) && StringUtils.EqualsIgnoreCase(field.LookUpObject.NameFieldName, refFieldKey))
            {
                pkFieldName = refFieldKey;
            }
            else if (!string.IsNullOrWhiteSpace(field.LookUpObject.NumberFieldName) && StringUtils.EqualsIgnoreCase(field.LookUpObject.NumberFieldName, refFieldKey))
            {
                pkFieldName = refFieldKey;
            }
            else if (field.RefProperties.ExistsKey(refFieldKey))
            {
                dspFieldName = field.GetRefPropertyNameByKey(refFieldKey);
            }
            if (!string.IsNullOrWhiteSpace(pkFieldName))
            {
                return pkFieldName;
            }
            // If nothing matched, the first property's name is used, then the second's. With
            // neither property present, a validation exception names the field and the missing
            // key.
            if (string.IsNullOrWhiteSpace(dspFieldName))
            {
                if (firstProperty != null)
                {
                    dspFieldName = firstProperty.PropertyName;
                }
                else if (secondProperty != null)
                {
                    dspFieldName = secondProperty.PropertyName;
                }
                else
                {
                    throw new KDExceptionValidate("", ResManager.LoadKDString("引用属性不正确", "002024030011338", SubSystemType.BOS), string.Format(ResManager.LoadKDString("{0}引用的属性{1}不存在，请重新指定！", "002024030011341", SubSystemType.BOS), field.Name.ToString(), refFieldKey));
                }
            }
            // If the looked-up form's property carries a SimplePropertyAttribute with a non-empty
            // Alias, that alias is returned in place of the property name.
            if (field.RefFormDynamicObjectType.Properties.ContainsKey(dspFieldName))
            {
                DynamicProperty oriProp = field.RefFormDynamicObjectType.Properties[dspFieldName];
                if (oriProp == null) return dspFieldName;
                object[] sa = oriProp.GetCustomAttributes(typeof(SimplePropertyAttribute), true);
                if (sa != null && sa.Length > 0)
                {
                    string newdsp = ((SimplePropertyAttribute)sa[0]).Alias;
                    if (!string.IsNullOrEmpty(newdsp))
                        return newdsp;
                }
            }
            return dspFieldName;
        }
        #endregion
    }
}
