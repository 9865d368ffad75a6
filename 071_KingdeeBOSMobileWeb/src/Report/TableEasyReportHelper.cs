/*
 * Builds the SQL text for a table-style mobile report over a source form. It assembles a
 * comma-separated select list from the setting's chosen fields and rebuilds the form's filter
 * scheme. It then overwrites saved filter values with the values the mobile user entered and lets
 * the platform query service produce the select, from, where and order pieces, which are joined
 * into one statement. ParseSelectKey and the ContainsEx extension keep repeated columns out of the
 * select list. A key-to-expression map carried from ParseSelectKey to ToSqlQueryString swaps
 * certain column names for a concatenated expression. GetOrderString turns the setting's sort
 * fields into an order clause.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.Report;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.Mobile.Web.Report
{
    class TableEasyReporthelper
    {
        /// <summary>
        /// The select list always starts with the form's primary key field, and the same
        /// StringBuilder is handed to ParseSelectKey so that each field can be checked against what
        /// is already selected.
        /// </summary>
        internal static string GetQuerySql(
            Kingdee.BOS.Context context,
            TableEasyReportSettingInfo settingInfo,
            List<MobileFilterRow> filterRows)
        { 
            // 目标表表单模型
            var srcBillMetadata = FormMetaDataCache.GetCachedFormMetaData(context, settingInfo.SourceFormId);

            StringBuilder sbSelectItems = new StringBuilder();
            // Filled by ParseSelectKey with column-name-to-expression pairs and applied to the
            // generated select text in ToSqlQueryString.
            Dictionary<string, string> selectKeysToReplace = new Dictionary<string, string>();
            sbSelectItems.Append(srcBillMetadata.BusinessInfo.GetForm().PkFieldName);
            var shownFields = from sf in settingInfo.SelectedFields select sf;
            foreach (var field in shownFields)
            {
                // A null or empty key means the column, together with any extra reference columns,
                // is already in the list, so nothing is appended.
                var key = ParseSelectKey(srcBillMetadata, field, sbSelectItems, selectKeysToReplace);
                if (!string.IsNullOrEmpty(key)) sbSelectItems.Append(",").Append(key);
            }

             //过滤条件
             FilterObject filter = BuildFilterObject(context, srcBillMetadata);
             // With no saved filter setting the filter keeps a null setting and the user's filter
             // rows are not applied at all.
             filter.Setting = settingInfo.FilterSetting;
             if (settingInfo.FilterSetting != null)
             {
                 JSONArray jsonArray = new JSONArray(settingInfo.FilterSetting);
                 // Each element of the saved setting must be a dictionary holding a FieldName
                 // entry; another element type or a missing key throws here.
                 foreach (Dictionary<string, object> dict in jsonArray)
                 {
                     // Client rows name fields with underscores instead of dots, so a saved
                     // FieldName "A.B" is matched against keyword "A_B". The first matching row
                     // wins, and entries with no match keep their saved value.
                     string fieldKey_Rep = dict["FieldName"].ToString().Replace('.', '_');
                     var pairs = filterRows.FirstOrDefault(row => row.KeyWord.Equals(fieldKey_Rep));
                     if (pairs != null)
                     {
                         dict["Value"] = pairs.Value;//替换字典
                     }
                     
                     
                 }
                 // Serialising the edited array back puts the user's values into the setting the
                 // filter turns into SQL.
                 var setting = jsonArray.ToJSONString();
                 filter.Setting = setting;
             }
             string filterCondition = string.Empty;
             //获取当前用户年月日带时分秒的时间，并不带时区
             DateTime? clientNow = GetUserNow(context, filter);
             //移动端用户的可能设备和服务器时区不一样
             filterCondition = filter.GetFilterSQLString(context, clientNow);
             // 查询条件
             QueryBuilderParemeter qbParam = new QueryBuilderParemeter()
             {
                 FormId = settingInfo.SourceFormId,
                 BusinessInfo = srcBillMetadata.BusinessInfo,
                 SelectItems = SelectorItemInfo.CreateItems(sbSelectItems.ToString()),
                 FilterClauseWihtKey = filterCondition
             };
             // The query service turns the select items and the filter clause into separate SQL
             // fragments, and ToSqlQueryString joins them.
             QueryObject oQuery = QueryServiceHelper.GetQueryObject(context, qbParam);
             return ToSqlQueryString(oQuery, selectKeysToReplace);
        }
        /// <summary>
        /// Collects every query field whose Visible value has its lowest bit set and whose layout
        /// appearance exists and is filter-visible. Lookup fields also carry their lookup target
        /// and display field name into the filter.
        /// </summary>
        private static FilterObject BuildFilterObject(Kingdee.BOS.Context ctx, FormMetadata formmetadata)
        {
            FilterObject filterObject = new FilterObject();
            filterObject.FilterMetaData = CommonFilterServiceHelper.GetFilterMetaData(ctx, string.Empty);
            QueryInfo queryInfo = formmetadata.BusinessInfo.GetQueryInfo();
            LayoutInfo layoutInfo = formmetadata.GetLayoutInfo();
            foreach (SelectField selectField in queryInfo.SelectFields)
            {
                //过滤界面控件“是否可见”的控制
                if (((int)selectField.Visible & 1) == 1)
                {
                    string realFieldKey = StringUtils.GetString(selectField.Key, 1, ".");
                    FieldAppearance fieldAppearance = layoutInfo.GetFieldAppearance(realFieldKey);
                    if (fieldAppearance != null && fieldAppearance.IsFilterVisible())
                    {
                        FilterField item;
                        if (selectField is SelectLookUpField)
                        {
                            item = new FilterLookUpField();
                            ((FilterLookUpField)(object)item).LookUpField  = ((SelectLookUpField)(object)selectField).LookUpField;
                            ((FilterLookUpField)(object)item).SrcFieldName = ((SelectLookUpField)(object)selectField).DispalyFieldName;
                        }
                        else
                        {
                            item = new FilterField();
                        }
                        item.Caption = fieldAppearance.Caption;
                        item.FieldName = selectField.Key;
                        item.EntityKey = selectField.EntityTable.Key;
                        item.FieldType = selectField.FieldType;
                        item.CompareGroupID = fieldAppearance.Field.ConditionType;
                        item.Editor = fieldAppearance.CreateFilterEditorControl();
                        filterObject.AddField(item);
                    }
                }
            }
            filterObject.SetSelectEntity(string.Empty);
            return filterObject;
        }


        /// <summary>
        /// Walks the filter rows and stops at the first one on a small-datetime, timestamp or
        /// datetime column. Only then is the user's current time fetched; otherwise null is
        /// returned and no time lookup is made.
        /// </summary>
        private static DateTime? GetUserNow(Context ctx, FilterObject filter)
        {
            bool flag = false;
            foreach (FilterRow filterRow in filter.FilterRows)
            {
                if (filterRow.FilterField.FieldType == SqlStorageType.SqlSmalldatetime || filterRow.FilterField.FieldType == SqlStorageType.SqlTimestamp || filterRow.FilterField.FieldType == SqlStorageType.SqlDatetime)
                {
                    flag = true;
                    break;
                }
            }
            DateTime? result;
            if (flag)
            {
                result = new DateTime?(TimeServiceHelper.GetUserDateTime(ctx));
            }
            else
            {
                result = null;
            }
            return result;
        }



        /// <summary>
        /// 解析查询的字段
        /// </summary>
        private static string ParseSelectKey(FormMetadata srcBillMetadata, GridFieldInfo fieldInfo, StringBuilder sb, Dictionary<string, string> selectKeysToReplace = null)
        {
            // Returns the text to append to the select list, or null when that text already stands
            // as a whole item in sb. Three cases are handled: base-data linked fields, fields of
            // element type 60523 that have reference columns, and all other fields.
            QueryInfo srcQueryInfo = srcBillMetadata.BusinessInfo.GetQueryInfo();
            if (!string.IsNullOrEmpty(fieldInfo.BaseDataFormId))
            {
                //处理基础资料关联字段，把关联字段的对应的所有字段查出来
                var fieldName = fieldInfo.FieldKey.Split('_').LastOrDefault();
                var fieldKeyWithOutFieldName = fieldInfo.FieldKey.Replace("_" + fieldName, "");
                string keySql = fieldInfo.SelectKey;
                if (srcQueryInfo.SelectRefFieldsMap.ContainsKey(fieldKeyWithOutFieldName))
                {
                    var refListFields = srcQueryInfo.SelectRefFieldsMap[fieldKeyWithOutFieldName];
                    foreach (var refListField in refListFields)
                    {
                        // The field's own column is skipped because keySql already starts with its
                        // SelectKey. The comparison ignores case.
                        if (string.Compare(refListField.FieldName, fieldInfo.FieldKey, true) != 0)
                        {
                            var fieldStr = string.Format("{0} As {1}", refListField.Key, refListField.FieldName);
                            // Each extra column is added as "Key As FieldName" unless that exact
                            // text already appears as a whole item in the list.
                            if (!sb.ToString().ToUpper().ContainsEx(fieldStr.ToUpper()))
                            {
                                keySql += "," + fieldStr;
                            }
                        }
                    }
                }
                // The combined text is tested as a single item, so the whole group is dropped only
                // when the list already holds it in that exact form.
                if (!sb.ToString().ToUpper().ContainsEx(keySql.ToUpper()))
                    return keySql;

                return null;
            }
            else
            {
                if ((fieldInfo.FieldElementType == 60523) && srcQueryInfo.SelectRefFieldsMap.ContainsKey(fieldInfo.FieldKey))
                {
                    string keySql = fieldInfo.SelectKey;
                    var refListFields = srcQueryInfo.SelectRefFieldsMap[fieldInfo.FieldKey];
                    string custFields = "";
                    // The separator joins the values with a literal ';' between them in the
                    // resulting SQL expression.
                    string concatSqlSplit = " || ';' || ";
                    string fieldName = fieldInfo.SelectKey;
                    foreach (var refListField in refListFields)
                    {
                        if (string.Compare(refListField.FieldName, fieldInfo.FieldKey, true) != 0)
                        {
                            var fieldStr = string.Format("{0} As {1}", refListField.Key, refListField.FieldName);
                            if (!sb.ToString().ToUpper().ContainsEx(fieldStr.ToUpper()))
                            {
                                keySql += "," + fieldStr;
                                // Display properties of flex fields, except the one named FOPCODE,
                                // are gathered into one expression. Each value is wrapped in
                                // tochar and linked to the next by the separator.
                                if (refListField is Kingdee.BOS.Core.Metadata.QueryElement.SelectFlexField
                                   && (refListField as Kingdee.BOS.Core.Metadata.QueryElement.SelectFlexField).IsDisplayProperty
                                   && string.Compare((refListField as Kingdee.BOS.Core.Metadata.QueryElement.SelectFlexField).DispalyFieldName, "FOPCODE", true) != 0)
                                {
                                    //对于核算项目，取所有核算项目  
                                    custFields = custFields + concatSqlSplit + " tochar(" + refListField.GetSelectFieldNameNoAs() + ")";
                                }
                            }
                        }
                        else
                        {
                            // The field's own reference entry supplies the column name that
                            // ToSqlQueryString will later replace in the generated select text.
                            fieldName = refListField.GetSelectFieldName();
                        }
                    }
                    if (!string.IsNullOrEmpty(custFields))
                    {
                        // Substring strips the leading separator. Display columns X and Y give "
                        // tochar(X) || ';' ||  tochar(Y) As <SelectKey>".
                        custFields = string.Format("{0} As {1}", custFields.Substring(concatSqlSplit.Length), fieldInfo.SelectKey);
                        // Dictionary.Add throws if the same column name is already a key, for
                        // example when one flex field is selected twice.
                        if (selectKeysToReplace != null)
                            selectKeysToReplace.Add(fieldName, custFields);
                    }

                    if (!sb.ToString().ToUpper().ContainsEx(keySql.ToUpper()))
                        return keySql;

                    return null;
                }
                else
                {
                    // A plain field contributes only its SelectKey, or nothing if that key is
                    // already a whole item in the list.
                    if (!sb.ToString().ToUpper().ContainsEx(fieldInfo.SelectKey.ToUpper()))
                        return fieldInfo.SelectKey;

                    return null;
                }
            }
        }
        /// <summary>
        /// 输出sql语句
        /// </summary>
        static string ToSqlQueryString(QueryObject oQuery, Dictionary<string, string> selectKeysToReplace = null)
        {
            // A null query yields an empty string rather than partial SQL.
            if (oQuery == null) return "";
            StringBuilder sb = new StringBuilder();
            string sqlSelect = oQuery.SQLSelect;
            //某些查询字段需转意替换，比如核算维度字段，需把所有核算维度字段用concat拼接到一起
            if (selectKeysToReplace != null && selectKeysToReplace.Count > 0)
            {
                foreach (KeyValuePair<string, string> replace in selectKeysToReplace)
                {
                    // Each pass upper-cases the whole select text before replacing, so the result
                    // is upper case apart from the inserted expressions. Every occurrence of the
                    // key is replaced, including ones embedded in longer names.
                    sqlSelect = sqlSelect.ToUpper().Replace(replace.Key.ToUpper(), replace.Value);
                }
            }
            // WHERE, GROUP BY and ORDER BY are added only when the query object supplies non-blank
            // text for them.
            sb.Append(" SELECT ").Append(oQuery.IsDistincted ? " DISTINCT " : "").Append(sqlSelect);
            sb.Append(" FROM ").Append(oQuery.SQLFrom);
            if (!string.IsNullOrWhiteSpace(oQuery.SQLWhere))
                sb.Append(" WHERE ").Append(oQuery.SQLWhere);
            if (!string.IsNullOrWhiteSpace(oQuery.SQLGroupBy))
                sb.Append(" GROUP BY ").Append(oQuery.SQLGroupBy);
            if (!string.IsNullOrWhiteSpace(oQuery.SQLOrderBy))
                sb.Append(" ORDER BY ").Append(oQuery.SQLOrderBy);
            return sb.ToString();
        }

        /// <summary>
        /// OrderType 0 sorts ascending and any other value sorts descending. The SortObject renders
        /// the rows, in the setting's order, as the clause text.
        /// </summary>
        internal static string GetOrderString(TableEasyReportSettingInfo settingInfo)
        {
            //排序过滤条件
            SortObject sort = new SortObject();
            foreach (var sortedField in settingInfo.SortedFields)
            {
                var sortRow = new SortRow();
                var sortField = new SortField() { FieldName = sortedField.FieldName, Key = sortedField.FieldKey };
                sortRow.SortField = sortField;
                sortRow.SortType = (sortedField.OrderType == 0 ? Enu_SortType.ASC : Enu_SortType.DESC);
                sort.SortRows.Add(sortRow);
            }
            var sortStr = sort.GetSQLString();

            return sortStr;
        }
    }
    /// <summary>
    /// Supplies the whole-item test that ParseSelectKey runs on the upper-cased select list.
    /// </summary>
    public static class StringContainsExtend
    {
        /// <summary>
        /// 含有子字符串。结尾带空格
        /// </summary>
        public static bool ContainsEx(this string source, string target)
        {
            // True only when one occurrence of target is preceded by the start of source, a space
            // or a comma and followed by a space, a comma or the end of source, so a key that is
            // a prefix or the tail of a longer name is not treated as present.
            if (!source.Contains(target))
                return false;
            // The prepended comma and appended space let matches at the very start and end count.
            string endStr = "," + source + " ";
            // With source "FID,FNUMBER", the target "FID" matches through ",FID,". The target
            // "FNUM" is contained, but neither ",FNUM " nor " FNUM," nor the like appears, so the
            // result is false.
            foreach (var pre in new[] { ",", " " })
            {
                if (endStr.Contains(pre + target + " ") || endStr.Contains(pre + target + ","))
                    return true;
            }
            return false;
        }
    }
}
