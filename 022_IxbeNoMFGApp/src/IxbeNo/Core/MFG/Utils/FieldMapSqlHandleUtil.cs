/*
 * Builds select lists and runs queries that read a destination form's values into rows shaped like
 * a source form's control entity, driven by a mapping object holding both form ids, a filter, the
 * control entity key and a LinkEntity collection of field pairs. GetMappingDstFields walks the
 * pairs, resolves each source field to a property with GetFieldDynamicProperty, and emits
 * "expression as propertyName" items whose expression is a destination field key, a typed SQL
 * constant or text with bracketed variables substituted. Both DoFieldMapping overloads pass those
 * items to the query service, run the SQL against the source entity's type and load referenced
 * objects.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace IxbeNo.Core.MFG.Utils
{
    public static class FieldMapSqlHandleUtil
    {
        /// <summary>
        /// Filters combine like this: DstFilter "A=1" with innerFilter "B=2" gives "A=1 and B=2"; a
        /// blank DstFilter takes innerFilter alone; a blank innerFilter keeps DstFilter. DstFilter
        /// and innerFilter must both be non-null, since ToString and Trim are called on them.
        /// </summary>
        public static List<DynamicObject> DoFieldMapping(Context ctx, DynamicObject fileMapObject, string innerFilter = "")
        {
            var filter = fileMapObject["DstFilter"].ToString();
            if (filter.Trim().Length > 0 && innerFilter.Trim().Length > 0)
            {
                filter = $"{filter} and {innerFilter}";
            }
            else
            {
                if (filter.Trim().Length == 0 && innerFilter.Trim().Length > 0)
                {
                    filter = innerFilter;
                }
            }
            var fieldSources = new List<string>();
            // No except keys and no parameter cache are passed, so every resolvable pair is
            // selected and every bracketed variable takes its written default.
            fieldSources.AddRange(GetMappingDstFields(ctx, fileMapObject, null));
            var qb = new QueryBuilderParemeter
            {
                FormId = GetDstFormIdString(fileMapObject),
                FilterClauseWihtKey = filter,
                SelectItems = SelectorItemInfo.CreateItems(fieldSources.ToArray())
            };
            QueryObject sqlObject = AppServiceContext.QueryService.GetQueryObject(ctx, qb);
            // 类型处理
            var srcForm = AppMetadataContext.LoadWithNoVerCheck(ctx, GetSrcFormIdString(fileMapObject));
            var entity = srcForm.BusinessInfo.GetEntity(fileMapObject["SrcControlEntity"].ToString());
            // Rows are built with the source control entity's type, which is why each select item
            // is aliased to a source property name.
            DynamicObjectCollection docEntity = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sqlObject.ToSqlQueryString(), entity.DynamicObjectType);
            // Referenced objects are loaded into the rows themselves, so the list returned below
            // already carries them.
            AppServiceContext.DBService.LoadReferenceObject(ctx, docEntity.ToArray(), entity.DynamicObjectType);
            return docEntity.ToList();
        }
        /// <summary>
        /// Uses the caller's query parameters, creating them when null and defaulting FormId to the
        /// destination form. Mapped items are appended through Except, which drops those equal, by
        /// SelectorItemInfo equality, to items already selected, and also repeats among the new
        /// ones.
        /// </summary>
        public static List<DynamicObject> DoFieldMapping(Context ctx, DynamicObject fileMapObject, QueryBuilderParemeter queryPara)
        {
            var fieldSources = new List<string>();
            fieldSources.AddRange(GetMappingDstFields(ctx, fileMapObject, null));

            if (queryPara == null)
            {
                queryPara = new QueryBuilderParemeter();
            }
            if (string.IsNullOrEmpty(queryPara.FormId))
            {
                queryPara.FormId = GetDstFormIdString(fileMapObject);
            }

            queryPara.SelectItems.AddRange(SelectorItemInfo.CreateItems(fieldSources.ToArray()).Except(queryPara.SelectItems));
            QueryObject sqlObject = AppServiceContext.QueryService.GetQueryObject(ctx, queryPara);
            // 类型处理
            var srcForm = AppMetadataContext.LoadWithNoVerCheck(ctx, GetSrcFormIdString(fileMapObject));
            var entity = srcForm.BusinessInfo.GetEntity(fileMapObject["SrcControlEntity"].ToString());
            DynamicObjectCollection docEntity;
            // The parameter array is bound only when the caller supplied parameters, so filters
            // that reference parameters can run.
            if (queryPara.SqlParams != null && queryPara.SqlParams.Count > 0)
            {
                docEntity = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sqlObject.ToSqlQueryString(), entity.DynamicObjectType, null, System.Data.CommandType.Text, queryPara.SqlParams.ToArray());
            }
            else
            {
                docEntity = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sqlObject.ToSqlQueryString(), entity.DynamicObjectType);
            }
            
            AppServiceContext.DBService.LoadReferenceObject(ctx, docEntity.ToArray(), entity.DynamicObjectType);
            return docEntity.ToList();
        }

        public static string GetDstEntityNameString(DynamicObject billLinkRow)
        {
            return ((billLinkRow["DstEntityKey"] != null) ? billLinkRow["DstEntityKey"].ToString() : null);
        }

        public static string GetDstFieldKeyString(DynamicObject billLinkRow)
        {
            return ((billLinkRow["DstFieldKey"] != null) ? billLinkRow["DstFieldKey"].ToString() : null);
        }

        /// <summary>
        /// Unlike the null-checked getters here, this and the two form id getters call ToString
        /// directly, so the value must be present.
        /// </summary>
        public static string GetDstFilterString(DynamicObject billLinkDataEntity)
        {
            return billLinkDataEntity["DstFilter"].ToString();
        }

        public static string GetDstFormIdString(DynamicObject billLinkDataEntity)
        {
            return billLinkDataEntity["DstFormId_Id"].ToString();
        }

        /// <summary>
        /// Resolves a field key to the property a query column should fill. A key found as a field
        /// wins, with base data and related flex group fields giving their reference id property
        /// instead of the object property. Otherwise the key is tried against the form's master
        /// key, form id field, primary key and entry key names, and null is returned when nothing
        /// matches.
        /// </summary>
        public static DynamicProperty GetFieldDynamicProperty(string fieldKey, BusinessInfo businessInfo, string entityKey)
        {
            DynamicProperty _retDynamicProperty = null;
            Field field;
            if ((field = businessInfo.GetField(fieldKey)) != null)
            {
                _retDynamicProperty = field.DynamicProperty;
                if (field is BaseDataField)
                {
                    _retDynamicProperty = (field as BaseDataField).RefIDDynamicProperty;
                }
                if (field is RelatedFlexGroupField)
                {
                    _retDynamicProperty = (field as RelatedFlexGroupField).RefIDDynamicProperty;
                }
                return _retDynamicProperty;
            }
            Entity entity = businessInfo.GetEntity(entityKey);
            // These checks run before the entry key check; the PkFieldName check is skipped when
            // the entity key is not found.
            if (StringUtils.EqualsIgnoreCase(fieldKey, businessInfo.GetForm().MasterPKFieldName))
            {
                return businessInfo.GetForm().MasterIdDynamicProperty;
            }
            if (StringUtils.EqualsIgnoreCase(fieldKey, businessInfo.GetForm().FormIdFieldName))
            {
                return businessInfo.GetForm().FormIdDynamicProperty;
            }
            if (entity != null && StringUtils.EqualsIgnoreCase(fieldKey, businessInfo.GetForm().PkFieldName))
            {
                return entity.DynamicObjectType.PrimaryKey;
            }
            // The entry key is written as entity key, underscore, entry key field name, for
            // example "FEntity_FEntryID" for entity "FEntity" with entry key "FEntryID".
            if (entity != null && StringUtils.EqualsIgnoreCase($"{entity.Key}_{entity.EntryPkFieldName}", fieldKey))
            {
                _retDynamicProperty = entity.DynamicObjectType.PrimaryKey;
            }
            return _retDynamicProperty;
        }
        public static DynamicObjectCollection GetLinkEntityDatas(DynamicObject billLinkDataEntity)
        {
            return billLinkDataEntity["LinkEntity"] as DynamicObjectCollection;
        }

        /// <summary>
        /// Text that does not parse, such as blank, gives 0, which GetMappingDstFields treats as a
        /// plain field mapping; 1 means a constant and 2 a variable expression.
        /// </summary>
        public static int GetMatchTypeIntValue(DynamicObject billLinkRow)
        {
            int val = 0;
            int.TryParse(billLinkRow["MapType"].ToString(), out val);
            return val;
        }

        public static string GetSrcControlEntityNameString(DynamicObject billLinkDataEntity)
        {
            return ((billLinkDataEntity["SrcControlEntity"] != null) ? billLinkDataEntity["SrcControlEntity"].ToString() : null);
        }

        public static string GetSrcEntityNameString(DynamicObject billLinkRow)
        {
            return ((billLinkRow["SrcEntityKey"] != null) ? billLinkRow["SrcEntityKey"].ToString() : null);
        }

        public static string GetSrcFieldKeyString(DynamicObject billLinkRow)
        {
            return ((billLinkRow["SrcFieldKey"] != null) ? billLinkRow["SrcFieldKey"].ToString() : null);
        }

        public static string GetSrcFormIdString(DynamicObject billLinkDataEntity)
        {
            return billLinkDataEntity["SrcFormId_Id"].ToString();
        }

        /// <summary>
        /// Source keys in lstExceptKeys are skipped, compared ignoring case, and pairs whose source
        /// key resolves to no property are dropped silently. The cache and callback are used only
        /// for MapType 2 pairs.
        /// </summary>
        public static IEnumerable<string> GetMappingDstFields(Context ctx, DynamicObject billLinkDataEntity, IEnumerable<string> lstExceptKeys, Dictionary<string, string> dctParamCache=null, Func<Dictionary<string, string>, string, string> procVarFunc = null)
        {
            if(dctParamCache == null)
            {
                dctParamCache = new Dictionary<string, string>();
            }
            if (lstExceptKeys == null)
            {
                lstExceptKeys = new List<string>();
            }
            var srcForm = AppMetadataContext.LoadWithNoVerCheck(ctx, GetSrcFormIdString(billLinkDataEntity));
            FormMetadata form = AppMetadataContext.LoadWithNoVerCheck(ctx, GetDstFormIdString(billLinkDataEntity));
            List<string> strFields = new List<string>();
            DynamicObjectCollection linkEntityDatas = GetLinkEntityDatas(billLinkDataEntity);
            foreach (DynamicObject item in linkEntityDatas)
            {
                string dstFieldKeyString = GetDstFieldKeyString(item);
                string srcFieldKeyString = GetSrcFieldKeyString(item);
                string srcEntityKeyString = GetSrcEntityNameString(item);
                string strDstKey = dstFieldKeyString;
                if (!lstExceptKeys.Contains(srcFieldKeyString, new IgnoreCaseStringComparer()))
                {
                    DynamicProperty fieldDynamicProperty = FieldMapSqlHandleUtil.GetFieldDynamicProperty(srcFieldKeyString, srcForm.BusinessInfo, srcEntityKeyString);
                    if (fieldDynamicProperty != null)
                    {
                        int matchTypeIntValue = GetMatchTypeIntValue(item);
                        //获取字段实际来源 字段ID，常量值,变量
                        switch (matchTypeIntValue)
                        {
                            case 1:
                                // A constant is emitted even when blank, since GetDstConstValue
                                // turns blank into a typed empty value instead of skipping.
                                strDstKey = GetDstConstValue(ctx, fieldDynamicProperty, strDstKey);
                                break;
                            case 2:
                                // Blank variable text is skipped, as is a blank field key in the
                                // default branch.
                                if (string.IsNullOrWhiteSpace(strDstKey)) continue;
                                ProcessVariableString(dctParamCache, ref strDstKey, procVarFunc);
                                break;
                            default:
                                if (string.IsNullOrWhiteSpace(strDstKey)) continue;
                                var srcField = srcForm.BusinessInfo.GetField(srcFieldKeyString) as LotField;
                                var dstField = form.BusinessInfo.GetField(dstFieldKeyString) as LotField;
                                // When both fields are lot fields and the source has a text
                                // property, an extra column is selected: destination key "FLot"
                                // with text property "T" adds "FLot_Text as T".
                                if (srcField != null && dstField != null && !string.IsNullOrWhiteSpace(srcField.TextPropertyName))
                                {
                                    strFields.Add($"{strDstKey}_Text as {srcField.TextPropertyName}");
                                }
                                break;
                        }
                        // For example, destination key "FQty" mapped to property "Qty" yields
                        // "FQty as Qty", and a string constant "ABC" yields "'ABC' as Qty".
                        strFields.Add($"{strDstKey} as {fieldDynamicProperty.Name}");
                    }
                }
            }
            return strFields;
        }
        /// <summary>
        /// Returns an empty array for a null mapping object instead of failing.
        /// </summary>
        private static IEnumerable<string> GetMappingFields(Context ctx, DynamicObject fileMapObject)
        {
            var result = new List<string>();
            if (fileMapObject != null)
            {
                result.AddRange(GetMappingDstFields(ctx, fileMapObject, null));
            }
            return result.ToArray();
        }
        /// <summary>
        /// Turns constant text into a SQL literal by the source property's type. The order of
        /// checks matters: Boolean and DateTime are value types, so they must be tested before the
        /// general ValueType branch.
        /// </summary>
        private static string GetDstConstValue(Context ctx, DynamicProperty dpSource, string strDstKey)
        {
            if (dpSource.PropertyType == typeof(string))
            {
                // "abc" becomes "'abc'"; blank becomes "''" on SQL Server and "' '" on other
                // databases. Embedded quotes are not escaped.
                strDstKey = string.IsNullOrWhiteSpace(strDstKey) ? ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "''" : "' '" : string.Format("'{0}'", strDstKey);
            }
            else if (dpSource.PropertyType == typeof(Boolean) || dpSource.PropertyType == typeof(Boolean?))
            {
                // Blank Boolean constants become '0'; other text is quoted as written, for example
                // "1" gives "'1'".
                strDstKey = string.IsNullOrWhiteSpace(strDstKey) ? "'0'" : string.Format("'{0}'", strDstKey);
            }
            else if (dpSource.PropertyType == typeof(DateTime) || dpSource.PropertyType == typeof(DateTime?))
            {
                DateTime dt = KDTimeZone.MinSystemDateTime;
                // The initial value is overwritten by TryParse, so blank or unparsable text always
                // ends as "null".
                if (DateTime.TryParse(strDstKey, out dt))
                {
                    strDstKey = dt.KsqlStr();
                }
                else
                {
                    strDstKey = "null";
                }
            }
            else if (typeof(ValueType).IsAssignableFrom(dpSource.PropertyType))
            {
                // Other value types, such as numbers, take the text unquoted, with blank becoming
                // 0.
                strDstKey = string.IsNullOrWhiteSpace(strDstKey) ? "0" : strDstKey;
            }
            else
            {
                // Reference types other than string take the text unquoted, or "null" when blank.
                strDstKey = string.IsNullOrWhiteSpace(strDstKey) ? "null" : strDstKey;
            }

            return strDstKey;
        }
        /// <summary>
        /// Replaces each bracketed variable in strDstKey with its cache value or its written
        /// default. A null cache leaves the text unchanged.
        /// </summary>
        private static void ProcessVariableString(Dictionary<string, string> dctParamCache, ref string strDstKey, Func<Dictionary<string, string>, string, string> procVarFunc = null)
        {
            if (dctParamCache == null || dctParamCache.Count < 0)
            {
                return;
            }
            var match = Regex_Pattern_SQLVAR.Match(strDstKey);
            while (match != null && match.Success)
            {
                // For "[qty, 0]" the brackets are trimmed to "qty, 0", the name becomes "QTY" and
                // the default "0"; with no default part the default is "null".
                string val = match.Value.Trim().Trim(new char[] { '[', ']' });
                var otherStrs = val.Split(new char[] { ',' });
                string strValue = string.Empty, strDefaultValue = string.Empty;
                string strDefault = "null";
                if (otherStrs.Length >= 1)
                {
                    strValue = otherStrs[0].Trim().ToUpper();
                }
                if (otherStrs.Length >= 2)
                {
                    strDefault = otherStrs[1].Trim();
                }
                // The name is upper-cased before lookup, so with an ordinal dictionary only
                // upper-case keys hit.
                if (!dctParamCache.TryGetValue(strValue, out strDefaultValue))
                {
                    strDefaultValue = strDefault;
                }
                //替换SQL中的变量
                var replaceStr = match.Value.Replace("[", "\\[").Replace("]", "\\]");
                // Only the brackets are escaped before the text is used as a pattern. Every
                // occurrence of the same variable text is replaced at once, ignoring case.
                strDstKey = Regex.Replace(strDstKey, replaceStr, $"{strDefaultValue}", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);

                //执行附加变量处理方法
                if (procVarFunc != null)
                {
                    // The callback receives the cache and the text after each single substitution
                    // and may rewrite it further.
                    strDstKey = procVarFunc(dctParamCache, strDstKey);
                }
                // NextMatch walks the original text, not the replaced one. With cache {A: "5"},
                // "[A] + [B,1]" becomes "5 + [B,1]" and then "5 + 1".
                match = match.NextMatch();
            }
        }

        /// <summary>
        /// Matches any run of spaces or tabs, including none.
        /// </summary>
        private static string CST_Pattern_NullString = @"[ \t]*";
        /// <summary>
        /// Doubled braces are literal braces in the interpolated string, so this matches
        /// {ts'yyyy-M-d hh:mm:ss'} with one- or two-digit month and day and optional spaces or tabs
        /// before the time.
        /// </summary>
        internal static string CST_Pattern_KsqlDateTime = $@"{{ts'[\d]{{4}}-[\d]{{1,2}}-[\d]{{1,2}}{CST_Pattern_NullString}[0-9]{{2}}:[0-9]{{2}}:[0-9]{{2}}'}}";

        /// <summary>
        /// The first branch matches a variable with a default such as [NAME, 0], [NAME, 'x'] or
        /// [NAME, {ts'...'}]; the second matches a bare [NAME]. Both stop at the closing bracket, so
        /// two variables on one line are matched separately.
        /// </summary>
        internal static string CST_Pattern_SQLVAR = $@"(\[[a-zA-Z][^\[\],]*{CST_Pattern_NullString}[,]{CST_Pattern_NullString}(()|([0-9]*)|(\'[^\']*\')|({CST_Pattern_KsqlDateTime})){CST_Pattern_NullString}\])|(\[[a-zA-Z][^\[\]]*{CST_Pattern_NullString}\])";
        /// <summary>
        /// Built once and compiled, ignoring case, so lower-case variable names also match.
        /// </summary>
        internal static Regex Regex_Pattern_SQLVAR = new Regex(CST_Pattern_SQLVAR, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);
    }
}
