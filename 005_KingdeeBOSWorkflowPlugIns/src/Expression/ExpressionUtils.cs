/*
 * Converts the settings of an expression-editing pop-up page into a RuleExpression, and writes a
 * RuleExpression back into a form's show parameters. GetRuleExpression finds the child view by
 * page ID and reads its condition, filter and filter SQL fields. It passes the filter SQL through
 * FilterSQLToExpression, which strips N literal prefixes, rewrites timestamp escapes, and turns
 * Not Like and Like patterns into find-based calls. It then ANDs that result with the condition
 * expression and has GetCustomizeConditions collect the custom condition rows from the same child
 * view. SetExpressionParameter goes the other way, putting the filter, the condition and the
 * serialized custom rows into a DynamicFormShowParameter.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Util;
using Kingdee.BOS.Condition;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper.Deploy;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Enumeration;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.Models.Design;
using Kingdee.BOS.ServiceHelper;

namespace Kingdee.BOS.Workflow.PlugIns.Expression
{
    /// <summary>
    /// Holds only constants and static methods, with no state shared between calls.
    /// </summary>
    public class ExpressionUtils
    {
        /// <summary>
        /// Custom parameter key under which SetExpressionParameter stores the Base64-serialized
        /// custom condition rows; an empty string is stored when there are none.
        /// </summary>
        public const string KEY_CustomizeExpression = "CustomizeExpression";
        /// <summary>
        /// Entry key, followed by the per-row field keys that GetCustomizeConditions reads from the
        /// child view's custom condition entry.
        /// </summary>
        public const string KEY_EntityCustCondition = "FEntityCustCondition";
        public const string KEY_ConditionType = "FConditionType";
        public const string KEY_ConditionName = "FConditionName";
        public const string KEY_ConditionKey = "FConditionKey";
        public const string KEY_ConditionLeftBracket = "FLeftBracket";
        public const string KEY_ConditionRightBracket = "FRightBracket";
        public const string KEY_ConditionLogic = "FLogic";

        /// <summary>
        /// 条件表达式控件名称
        /// </summary>
        public const string CONDITIONEXPRESSION_PARAMETERKEY = "ConditionExpression";
        /// <summary>
        /// 过滤表达式控件名称
        /// </summary>
        public const string FILTEREXPRESSION_PARAMETERKEY = "FilterExpression";
        /// <summary>
        /// 条件表达式属性名称
        /// </summary>
        public const string CONDITIONEXPRESSION_FIELDKEY = "FExpresssionBak";
        /// <summary>
        /// 过滤表达式属性名称
        /// </summary>
        public const string FILTEREXPRESSION_FIELDKEY = "FFilterExpression";
        /// <summary>
        /// 数据权限
        /// </summary>
        public const string FILTERSQL_FIELDKEY = "FFilterSQL";

        /// <summary>
        /// 把FilterSQL转换为表达式
        /// </summary>
        /// <param name="filterSQL"></param>
        /// <returns></returns>
        public static string FilterSQLToExpression(string filterSQL)
        {
            // Null, empty or whitespace-only input comes back unchanged, so a null filter stays
            // null and GetRuleExpression's blank check treats it as no filter.
            if (string.IsNullOrWhiteSpace(filterSQL))
            {
                return filterSQL;
            }
            // Removes the N prefix only after =, >, < (with or without a space), after an opening
            // in ( and after list separators, so F = N'a' becomes F = 'a'; Like N' is left for the
            // Like rewrites below; {ts'x'} becomes datetime('x'), and every '} anywhere becomes
            // ').
            string express = filterSQL.Replace("= N'", "= '").Replace("=N'", "='")
                .Replace("> N'", "> '").Replace(">N'", ">'")
                .Replace("< N'", "< '").Replace("<N'", "<'")
                .Replace("in (N'", "in ('").Replace("',N'", "','").Replace("', N'", "', '")
                .Replace("{ts'", "datetime('").Replace("'}", "')");
            // Not Like must be rewritten first, because the Like patterns would otherwise match
            // the tail of F Not Like N'%x%' and capture Not as the field name.
            express = ConvertNotContainExpression(express);
            express = ConvertContainExpression(express);
            return express;
        }

        /// <summary>
        /// 把包含、开始于、结束于类型的系统sql表达式转换为动态语言的表达式
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        private static string ConvertContainExpression(string expression)
        {
            string express = expression;

            // 包含
            string pattern = @"([\w\.]+) Like N'%((?:[^']|'')*?)%'";
            // Contains runs before starts-with and ends-with, because the starts-with pattern
            // would match N'%abc%' taking %abc as the prefix, and the ends-with pattern would take
            // abc% as the suffix. (?:[^']|'') lets the value hold doubled quotes, which are copied
            // into the find argument as they are. Example: FName Like N'%abc%' becomes (FName <>
            // null And FName.find('abc') >= 0).
            System.Text.RegularExpressions.Regex rxContain = new System.Text.RegularExpressions.Regex(pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                System.Text.RegularExpressions.RegexOptions.Multiline);
            // Regex.Replace returns its input unchanged when nothing matches, so each IsMatch
            // check only skips the call.
            if (rxContain.IsMatch(expression))
            {
                string replacement = "($1 <> null And $1.find('$2') >= 0)";
                express = rxContain.Replace(expression, replacement);
            }

            // 以。。。开始
            pattern = @"([\w\.]+) Like N'((?:[^']|'')*?)%'";
            rxContain = new System.Text.RegularExpressions.Regex(pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                System.Text.RegularExpressions.RegexOptions.Multiline);
            if (rxContain.IsMatch(express))
            {
                // Example: FCode Like N'ab%' becomes (FCode <> null And FCode.find('ab') = 0),
                // true only when the text sits at position 0.
                string replacement = "($1 <> null And $1.find('$2') = 0)";
                express = rxContain.Replace(express, replacement);
            }

            // 以。。。结束
            pattern = @"([\w\.]+) Like N'%((?:[^']|'')*?)'(?!')";
            // (?!') keeps the match from ending on the first quote of a doubled '' inside the
            // value. Example: FCode Like N'%ab' becomes (FCode <> null And FCode[-len('ab'):] =
            // 'ab'), which compares the last len characters.
            rxContain = new System.Text.RegularExpressions.Regex(pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                System.Text.RegularExpressions.RegexOptions.Multiline);
            if (rxContain.IsMatch(express))
            {
                string replacement = "($1 <> null And $1[-len('$2'):] = '$2')";
                express = rxContain.Replace(express, replacement);
            }

            return express;
        }

        /// <summary>
        /// 把不包含类型的系统sql表达式转换为动态语言的表达式
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        private static string ConvertNotContainExpression(string expression)
        {
            string express = expression;
            // 不包含
            string pattern = @"([\w\.]+) Not Like N'%([\w\W]*?)%'";
            // [\w\W]*? matches any character, quotes included, lazily up to the first %'. Example:
            // FName Not Like N'%x%' becomes (FName == null Or FName.find('x') < 0), so a null
            // field counts as not containing the text.
            System.Text.RegularExpressions.Regex rxContain = new System.Text.RegularExpressions.Regex(pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                System.Text.RegularExpressions.RegexOptions.Multiline);
            if (rxContain.IsMatch(expression))
            {
                string replacement = "($1 == null Or $1.find('$2') < 0)";
                express = rxContain.Replace(expression, replacement);
            }
            return express;
        }

        /// <summary>
        /// 获取条件表达式：包含条件表达式、过滤表达式以及编译后的表达式
        /// </summary>
        /// <param name="view">表单视图</param>
        /// <param name="pageId">打开复制表达式的页面ID</param>
        /// <returns></returns>
        public static RuleExpression GetRuleExpression(IDynamicFormView view, string pageId)
        {
            // Missing arguments throw, but a page ID whose view is not open yields an empty
            // RuleExpression instead of an error.
            if (view == null)
            {
                throw new System.ArgumentNullException("view is null");
            }
            if (string.IsNullOrWhiteSpace(pageId))
            {
                throw new System.ArgumentNullException("pageId is null");
            }
            IDynamicFormView popWin = view.GetView(pageId);
            if (popWin == null)
            {
                return new RuleExpression();
            }

            string conditionExpress = popWin.Model.GetValue(CONDITIONEXPRESSION_FIELDKEY) as string;
            string filterExpress = popWin.Model.GetValue(FILTEREXPRESSION_FIELDKEY) as string;
            string filterSQL = popWin.Model.GetValue(FILTERSQL_FIELDKEY) as string;
            // Example: filter SQL FStatus = N'A' with condition FQty > 1 gives FStatus = 'A' AND (
            // FQty > 1 ). A blank filter leaves the condition alone, and a blank condition leaves
            // the converted filter SQL as it is, possibly null.
            string compiledExpress = FilterSQLToExpression(filterSQL);
            if (!string.IsNullOrWhiteSpace(conditionExpress))
            {
                compiledExpress = string.IsNullOrWhiteSpace(compiledExpress) ? conditionExpress : compiledExpress + " AND ( " + conditionExpress + " )";
            }
            // GetCustomizeConditions looks the child view up again by the same page ID, which was
            // just checked to be open. It throws when a row's condition type has no parse class,
            // and then no RuleExpression is returned.
            return new RuleExpression
            {
                CompiledExpression = compiledExpress,
                ConditionExpression = conditionExpress,
                FilterExpression = filterExpress,
                CustomizeConditionRows = GetCustomizeConditions(view, pageId)
            };
        }

        /// <summary>
        /// Returns null when the entry has no rows, but an empty list when rows exist and every one
        /// is skipped for lacking a condition type object with an Id property.
        /// </summary>
        private static List<CustomizeConditionRow> GetCustomizeConditions(IDynamicFormView view, string pageId)
        {
            List<CustomizeConditionRow> conditions = null;
            IDynamicFormModel model = view.GetView(pageId).Model;
            int count = model.GetEntryRowCount(KEY_EntityCustCondition);
            if (count > 0)
            {
                conditions = new List<CustomizeConditionRow>();
                for (int i = 0; i < count; i++)
                {
                    DynamicObject type = model.GetValue(KEY_ConditionType, i) as DynamicObject;
                    if (type != null && type.Contains("Id"))
                    {
                        CustomizeConditionRow row = new CustomizeConditionRow
                        {
                            LeftBracket = Convert.ToString(model.GetValue(KEY_ConditionLeftBracket, i)),
                            ConditionType = Convert.ToString(type["Id"]),
                            ConditionKey = Convert.ToString(model.GetValue(KEY_ConditionKey, i)),
                            ConditionName = Convert.ToString(model.GetValue(KEY_ConditionName, i)),
                            RightBracket = Convert.ToString(model.GetValue(KEY_ConditionRightBracket, i))
                        };
                        if (!model.GetValue(KEY_ConditionLogic, i).IsNullOrEmptyOrWhiteSpace())
                        {
                            // The stored logic value is converted to an integer and cast to
                            // ConditionLogic; a blank value leaves Logic at its default.
                            row.Logic = (ConditionLogic)Convert.ToInt32(model.GetValue(KEY_ConditionLogic, i));
                        }
                        if (!row.ConditionType.IsNullOrEmptyOrWhiteSpace())
                        {
                            // Loads the condition type record by its Id to read the class that
                            // evaluates it.
                            DynamicObject conditionType = BusinessDataServiceHelper.LoadSingle(view.Context, row.ConditionType, ConditionType.ConditionTypeObjectType, null);
                            if (conditionType != null)
                            {
                                row.ConditionClass = ((ConditionType)conditionType).ParseClass;
                            }
                        }
                        // A row with no resolvable class aborts the whole call with a localized
                        // error naming the type ID, and rows already collected are discarded.
                        if (row.ConditionClass.IsNullOrEmptyOrWhiteSpace())
                        {
                            string message = string.Format(ResManager.LoadKDString("自定义条件中的条件类型{0}，未解析到其执行类，请联系管理员进行配置", "002406000005284", SubSystemType.AUT, new object[0]), row.ConditionType);
                            throw new Exception(message);
                        }
                        conditions.Add(row);
                    }
                }
            }
            return conditions;
        }

        /// <summary>
        /// 附加条件表达式
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="par"></param>
        public static void SetExpressionParameter(RuleExpression condition, DynamicFormShowParameter par)
        {
            // A null par throws, but a null condition just returns and leaves par without any of
            // the three expression keys.
            if (par == null)
            {
                throw new System.ArgumentNullException("par is null");
            }
            if (condition == null)
            {
                return;
            }
            string filterExpression = condition.FilterExpression;
            string conditionExpression = condition.ConditionExpression;
            string compiledExpression = condition.CompiledExpression;

            // When only CompiledExpression is set, it is sent under the condition key, so
            // RuleExpression values carrying just a compiled expression still reach the page.
            if (string.IsNullOrWhiteSpace(filterExpression) && string.IsNullOrWhiteSpace(conditionExpression) && !string.IsNullOrWhiteSpace(compiledExpression))
            {
                // 兼容老版本
                conditionExpression = compiledExpression;
            }
            // Blank or null filter and condition values are still added, so the receiving page
            // finds both keys present.
            par.CustomParams.Add(FILTEREXPRESSION_PARAMETERKEY, filterExpression);
            par.CustomParams.Add(CONDITIONEXPRESSION_PARAMETERKEY, conditionExpression);

            // Starts empty so that the custom key is added even with no rows; with rows it holds
            // the Base64 form of the whole list.
            string expCustomize = string.Empty; 
            if (condition.CustomizeConditionRows != null && condition.CustomizeConditionRows.Count > 0)
            {
                expCustomize = SerializationHelper.SerializeToBase64(condition.CustomizeConditionRows);
            }
            par.CustomParams.Add(KEY_CustomizeExpression, expCustomize);
        }
    }
}
