/*
 * Turns the rows of a FilterObject into one boolean filter string. It can produce either a query
 * script from field names and quoted values, or a readable description from field captions and
 * compare-type names. BuildFilterScript walks the rows in order, keeps a running bracket balance
 * through CheckBracket, and asks MakeCondition for a script/description pair per row.
 * MakeCondition routes each row by input control type to the manual-input, combo or reference
 * branches, or sends variable compare types to GetConstValue. The validators throw
 * KDBusinessException with a row-numbered message on bad input. Date values are shifted from the
 * user's time zone to the system time zone using the Context given to the constructor.
 */
using System;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Text.RegularExpressions;
using Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis;
using System.Reflection;


namespace Kingdee.BOS.Core.CommonFilter
{
    [System.Serializable]
    public class FilterScriptBuilder
    {
        #region 成员变量  
        /// <summary>
        /// Quote character that CheckInputValue wraps around text values. It is static, so every
        /// instance shares it. BuildFilterScript reassigns it at the start of each call: from the
        /// filter metadata when present, with a single quote when that is empty, and an empty
        /// string when there is no metadata at all.
        /// </summary>
        private static String marks { get; set; }
        /// <summary>
        /// Null-handling formats that are copied from the filter metadata on every build. Because
        /// they are static, whatever the last build stored remains for any later instance.
        /// </summary>
        private static String nullMarks = "ISNULL({0},0)";
        private static String nullMarks1 = "ISNULL({0},'')";
        /// <summary>
        /// Reference time for relative date variables, passed into the condition variable context.
        /// GetSystemDate(int) and the week, month and year helpers read now.Value, so they need it
        /// to be set.
        /// </summary>
        private DateTime? now = null;
        /// <summary>
        /// Supplies the current user's time zone and the system time zone to ToSystemDate, and is
        /// handed to condition variables. The parameterless constructor leaves it null, so rows
        /// that convert dates need the other constructor.
        /// </summary>
        private Context Context;
        #endregion

        #region 构造函数
        public FilterScriptBuilder()
        {
        }
        /// <summary>
        /// Keeps the context used for time zone conversion and the optional reference time that
        /// condition variables receive.
        /// </summary>
        public FilterScriptBuilder(Context ctx, DateTime? now = null)
        {
            this.Context = ctx;
            this.now = now;
        }
        #endregion

        #region 公用方法
        /// <summary>
        /// Joins the per-row conditions in row order. returnScript picks element 0 of MakeCondition
        /// (the script) or element 1 (the description). With ignoreBlandValue, rows whose compare
        /// type needs input but whose value is blank are skipped entirely, brackets included.
        /// Example: a single row F = 1 with logic AND yields " F = 1   and ". The trailing "and" is
        /// then stripped, the text trimmed, and the script form returned as "( F = 1 )".
        /// </summary>
        public String BuildFilterScript(FilterObject filterObj, Boolean returnScript, Boolean ignoreBlandValue = false)
        {
            int countOfBracket = 0;
            String sFilter = string.Empty;
            // Reset before reading the metadata so a quote mark from an earlier build is not
            // reused. Without metadata it stays empty, and text values are then emitted without
            // quotes.
            marks = string.Empty;

            if (filterObj.FilterMetaData != null)
            {
                marks = filterObj.FilterMetaData.Marks;
                if (string.IsNullOrEmpty(marks))
                {
                    marks = "'";
                }
                // The null formats are taken as given, even when the metadata leaves them empty.
                nullMarks = filterObj.FilterMetaData.NullMarks;
                nullMarks1 = filterObj.FilterMetaData.NullMarksExt;
            }


            int n = filterObj.FilterRows.Count;
            for (int i = 0; i < n; i++)
            {
                var row = filterObj.FilterRows[i];
                
                // Operators are rewritten in place on the caller's row objects. From here on "=="
                // is "=" and "<>" is "!=" for CheckInputValue, the date branches and any later
                // build over the same rows.
                if (row.CompareType.Operate== "==")
                {
                    row.CompareType.Operate = "=";
                }
                if (row.CompareType.Operate == "<>")
                {
                    row.CompareType.Operate = "!=";
                }

                // RowIndex is zero-based and is set even for rows that are skipped afterwards.
                // Most error messages show it as RowIndex + 1.
                row.RowIndex = i;
           
                // Rows without a field or field name add no text and are not counted for brackets.
                if (row != null && row.FilterField != null && !string.IsNullOrEmpty(row.FilterField.FieldName))
                {
                    // 忽略未设置值的行
                    if (ignoreBlandValue && string.IsNullOrWhiteSpace(row.Value) && row.CompareType.NeedInput)
                        continue;
                    // The bracket count is updated before the condition is built. An unmatched
                    // right bracket therefore fails at the row where it appears, not at the end.
                    countOfBracket = CheckBracket(countOfBracket, row);
                    try
                    {
                        string[] strConditon = MakeCondition(row);
                        // 连接各条表达式
                        if (returnScript)
                        {
                            // Each fragment already ends with its own connective, so plain
                            // concatenation gives "c1 and c2 or c3 and ". Only the final trailing
                            // connective needs removing after the loop.
                            sFilter = string.Format("{0} {1} ", sFilter, strConditon[0]);
                        }
                        else
                        {
                            sFilter = string.Format("{0} {1} ", sFilter, strConditon[1]);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure while building a row, including validation errors, is
                        // rethrown as a KDBusinessException that carries only the inner message.
                        throw new KDBusinessException("BuildFilterScript", ex.Message);
                    }
                }
            }
            // 检查括号是否匹配
            if (countOfBracket != 0)
            {
                // A positive count here means left brackets were still open after the last row.
                throw new KDBusinessException("BuildFilterScript", ResManager.LoadKDString("左括号与右括号不匹配，请重新设置！", "002022030011428", SubSystemType.BOS));
            }

            // 去空格
            sFilter = sFilter.Trim();

            //去除尾巴上的Logic
            if (sFilter.EndsWith("and", StringComparison.OrdinalIgnoreCase))
            {
                // Each suffix check runs once, in sequence, on the same string. The "and" test
                // ignores case, while "NONE", "&&", "or" and "||" must match exactly.
                sFilter = sFilter.Substring(0, sFilter.Length - 3);
            }
            if (sFilter.EndsWith("NONE"))
            {
                sFilter = sFilter.Substring(0, sFilter.Length - 4);
            }
            if (sFilter.EndsWith("&&"))
            {
                sFilter = sFilter.Substring(0, sFilter.Length - 2);
            }
            if (sFilter.EndsWith("or"))
            {
                sFilter = sFilter.Substring(0, sFilter.Length - 2);
            }
            if (sFilter.EndsWith("||"))
            {
                sFilter = sFilter.Substring(0, sFilter.Length - 2);
            }
            sFilter = sFilter.Trim();

            // 如果表达式为空
            if (string.IsNullOrEmpty(sFilter))
            {
                // An empty result, for example when every row was skipped, is returned as an empty
                // string without parentheses.
                return sFilter;
            }
            if (returnScript)
            {
                // The script form is wrapped in parentheses so the whole filter acts as one term
                // when it is joined to other conditions.
                return "( " + sFilter + " )";
            }
            else
            {
                return sFilter;
            }
        }

        /// <summary>
        /// Counts every non-space character of LeftBracket as +1 and of RightBracket as -1, so any
        /// text in those fields counts, not only bracket characters. Example: a running count of 1
        /// with LeftBracket "((" and RightBracket ")" gives 1 + 2 - 1 = 2. A negative total means a
        /// closing bracket came before its opening one, and it throws at once.
        /// </summary>
        private int CheckBracket(int countOfBracket, FilterRow row)
        {
            if (!string.IsNullOrEmpty(row.LeftBracket))
                countOfBracket += row.LeftBracket.Replace(" ", "").Length;
            if (!string.IsNullOrEmpty(row.RightBracket))
                countOfBracket -= row.RightBracket.Replace(" ", "").Length;

            if (countOfBracket < 0)
            {
                throw new KDBusinessException("BuildFilterScript", ResManager.LoadKDString("左括号与右括号不匹配，请重新设置！", "002022030011428", SubSystemType.BOS));
            }

            return countOfBracket;
        }

        /// <summary>
        /// Returns two strings: index 0 is the script fragment built from the field name, and index
        /// 1 is the description built from the caption. Rows that need input go through the
        /// value-driven branches. The eight today-relative compare values, and compare types that
        /// need no input, go through GetConstValue instead, once for the field name and once for
        /// the caption.
        /// </summary>
        private String[] MakeCondition(FilterRow filterRow)
        {
            String[] strCondition = { string.Empty, string.Empty };

            var strFilterDesc = (String)filterRow.FilterField.Caption;
            var compareType = filterRow.CompareType.Value;
            var sFilter = filterRow.FilterField.FieldName;
            var fieldCaption = (String)filterRow.FilterField.Caption;

            if (filterRow.CompareType.NeedInput && 
                !compareType.Equals("TODAYBEFORE", StringComparison.OrdinalIgnoreCase) &&
                !compareType.Equals("TODAYAFTER", StringComparison.OrdinalIgnoreCase) &&
                !compareType.Equals("TODAYIN", StringComparison.OrdinalIgnoreCase) &&
                !compareType.Equals("TODAYBEFOREDAYSBEFORE", StringComparison.OrdinalIgnoreCase) &&
                !compareType.Equals("TODAYBEFOREDAYSAFTER", StringComparison.OrdinalIgnoreCase) &&
                !compareType.Equals("TODAYAFTERDAYSBEFORE", StringComparison.OrdinalIgnoreCase) &&
                !compareType.Equals("TODAYAFTERDAYSAFTER", StringComparison.OrdinalIgnoreCase) &&
                !compareType.Equals("DAYBEFORETODAY", StringComparison.OrdinalIgnoreCase)
                )
            {
                // An InputCtlType other than these three leaves the script as the bare field name
                // and the description as the caption.
                switch (filterRow.CompareType.InputCtlType)
                {
                    case InputControlType.ManuInput:
                        GetManuInputFilterString(filterRow, ref strFilterDesc, ref sFilter);
                        break;
                    case InputControlType.ComBox:
                        GetComboxFilterString(filterRow, ref strFilterDesc, ref sFilter);
                        break;
                    case InputControlType.ReferInput:

                        string _CompareValue = string.Empty;
                        // CheckInputValue validates and quotes the value for the script, and
                        // returns the display text through _CompareValue.
                        string _InFilter = CheckInputValue(filterRow, ref _CompareValue);
                        
                        // 如果 运算符 是 包含 则sFilter放到右边值得位置
                        if (filterRow.CompareType.Operate.Trim().ToUpperInvariant().Equals("LIKE", StringComparison.OrdinalIgnoreCase) || filterRow.CompareType.Operate.Trim().ToUpperInvariant().Equals("lIKE", StringComparison.OrdinalIgnoreCase))
                        {
                            // For LIKE the quoted value goes on the left and "in" is used.
                            // Example: value abc on field FNAME gives 'abc' in FNAME.
                            sFilter = string.Format("{0} {1} {2}", _InFilter.Trim(), "in", sFilter);
                            
                        }
                        else if (filterRow.CompareType.Operate.Trim().ToUpperInvariant().Equals("NOT LIKE", StringComparison.OrdinalIgnoreCase))
                        {
                            sFilter = string.Format("{0} {1} {2}", _InFilter.Trim(), "not in", sFilter);
                        }
                        else
                        {
                            sFilter = string.Format("{0} {1} {2}", sFilter, filterRow.CompareType.Operate, _InFilter.Trim());
                        }
                      

                        // The description uses the compare type's display name and the unquoted
                        // display text, for example Name contains abc.
                        strFilterDesc = string.Format("{0} {1} {2}", strFilterDesc, filterRow.CompareType.Name, _CompareValue);
                        break;
                }
            }
            else
            {
                // The caption is passed where the field name would go, so the description is
                // produced by the same variable code with the caption substituted.
                sFilter = GetConstValue(filterRow, filterRow.CompareType, sFilter);
                strFilterDesc = GetConstValue(filterRow, filterRow.CompareType, strFilterDesc);
            }

            // Logic is trimmed and upper-cased before matching. "OR", "||" and "|" map to " or ",
            // and "AND", "&&" and "&" map to " and ". Anything else keeps the default " AND ",
            // which the final suffix check also removes because it ignores case.
            string logic = " AND ";
            if (filterRow.Logic.ToString().Trim().ToUpperInvariant().Equals("OR", StringComparison.OrdinalIgnoreCase))
            {
                logic = " or ";
            }
            if (filterRow.Logic.ToString().Trim().ToUpperInvariant().Equals("||", StringComparison.OrdinalIgnoreCase))
            {
                logic = " or ";
            }
            if (filterRow.Logic.ToString().Trim().ToUpperInvariant().Equals("|", StringComparison.OrdinalIgnoreCase))
            {
                logic = " or ";
            }
            if (filterRow.Logic.ToString().Trim().ToUpperInvariant().Equals("AND", StringComparison.OrdinalIgnoreCase))
            {
                logic = " and ";
            }
            if (filterRow.Logic.ToString().Trim().ToUpperInvariant().Equals("&&", StringComparison.OrdinalIgnoreCase))
            {
                logic = " and ";
            }
            if (filterRow.Logic.ToString().Trim().ToUpperInvariant().Equals("&", StringComparison.OrdinalIgnoreCase))
            {
                logic = " and ";
            }

            //左括号+条件+右括号+逻辑操作符
            strFilterDesc = string.Format(" {0} {1} {2} {3}", filterRow.LeftBracket, strFilterDesc, filterRow.RightBracket, logic);
            // Brackets and the connective wrap the script exactly as they wrap the description.
            // Example: LeftBracket "(", condition "F = 1", RightBracket "" and logic " and " give
            // " ( F = 1   and ".
            strCondition[0] = string.Format(" {0} {1} {2} {3}", filterRow.LeftBracket, sFilter, filterRow.RightBracket, logic);
            strCondition[1] = strFilterDesc;

            return strCondition;
        }
        
        /// <summary>
        ///   下拉框，可以选择  等于，小于等比较类型
        /// </summary>
        /// <param name="filterRow"></param>
        /// <param name="strFilterDesc"></param>
        /// <param name="sFilter"></param>
        private void GetComboxFilterString(FilterRow filterRow, ref string strFilterDesc, ref string sFilter)
        {
            // An empty combo value is rejected with a one-based row number before any branch runs.
            string _CompareValue = filterRow.Value;
            if (string.IsNullOrEmpty(_CompareValue))
            {
                throw new KDBusinessException("GetComboxFilterString", string.Format(ResManager.LoadKDString("第 {0} 行：比较值不能为空", "002022030011431", SubSystemType.BOS), filterRow.RowIndex + 1));
            }

            // For numeric and bit storage types the value must pass IsNumeric and is inserted
            // trimmed and unquoted. Example: operator ">" with value " 5 " gives "F > 5".
            if (filterRow.FilterField.FieldType == SqlStorageType.Sqlbit || filterRow.FilterField.FieldType == SqlStorageType.SqlBigInt || filterRow.FilterField.FieldType == SqlStorageType.SqlDecimal || filterRow.FilterField.FieldType == SqlStorageType.SqlFloat || filterRow.FilterField.FieldType == SqlStorageType.SqlInt || filterRow.FilterField.FieldType == SqlStorageType.SqlMoney || filterRow.FilterField.FieldType == SqlStorageType.SqlNumeric || filterRow.FilterField.FieldType == SqlStorageType.SqlReal || filterRow.FilterField.FieldType == SqlStorageType.SqlSmallInt || filterRow.FilterField.FieldType == SqlStorageType.SqlTinyInt)
            {
                if (string.IsNullOrEmpty(_CompareValue))
                {
                    throw new KDBusinessException("GetComboxFilterString", string.Format(ResManager.LoadKDString("第 {0} 行：比较值不能为空", "002022030011431", SubSystemType.BOS), filterRow.RowIndex + 1));
                }
                IsNumeric(_CompareValue, true);
                sFilter = string.Format("{0} {1} {2}", sFilter, filterRow.CompareType.Operate, _CompareValue.Trim());

            }
            else if (filterRow.CompareType.Operate == "StatusEqualto")
            {
                // The status operators always use single quotes, whatever marks holds. They double
                // embedded quotes and leave a trailing space, for example F = 'A' .
                sFilter = sFilter + " = '" + _CompareValue.Replace("'", "''") + "' ";
            }
            else if (filterRow.CompareType.Operate == "StatusUnequalto")
            {
                sFilter = sFilter + " != '" + _CompareValue.Replace("'", "''") + "' ";
            }
            else
            {
                // Other combo fields fall back to the generic string comparison, which decides
                // quoting by compare group.
                sFilter = GetStringFilterString(filterRow.CompareType, sFilter, _CompareValue);
            }

            // The description shows the caption of the matching store item, or nothing when the
            // value is not in the editor's store.
            strFilterDesc = string.Format("{0} {1} {2}", strFilterDesc, filterRow.CompareType.Name, GetComboxItemCaption(filterRow));
        }

        /// <summary>
        /// Handles free-typed values. CheckInputValue first yields the script value and the display
        /// text; then the field's storage type chooses numeric, date/time or text handling. For a
        /// kdcombo editor, the display text is replaced by the store caption whenever one matches.
        /// </summary>
        private void GetManuInputFilterString(FilterRow filterRow, ref string strFilterDesc, ref string sFilter)
        {
            string _CompareValue = string.Empty;
            string _InFilter = this.CheckInputValue(filterRow, ref _CompareValue);

            if (filterRow.FilterField.Editor != null)
            {
                if (StringUtils.EqualsIgnoreCase(filterRow.FilterField.Editor["xtype"].ToString(), "kdcombo"))
                {
                    string _ComboItemCaption = GetComboxItemCaption(filterRow);
                    if (!string.IsNullOrWhiteSpace(_ComboItemCaption))
                    {
                        _CompareValue = _ComboItemCaption;
                    }
                }
            }
            
            if (filterRow.FilterField.FieldType == SqlStorageType.Sqlbit || filterRow.FilterField.FieldType == SqlStorageType.SqlBigInt || filterRow.FilterField.FieldType == SqlStorageType.SqlDecimal || filterRow.FilterField.FieldType == SqlStorageType.SqlFloat || filterRow.FilterField.FieldType == SqlStorageType.SqlInt || filterRow.FilterField.FieldType == SqlStorageType.SqlMoney || filterRow.FilterField.FieldType == SqlStorageType.SqlNumeric || filterRow.FilterField.FieldType == SqlStorageType.SqlReal || filterRow.FilterField.FieldType == SqlStorageType.SqlSmallInt || filterRow.FilterField.FieldType == SqlStorageType.SqlTinyInt)
            {
                // StatusAssistantEqualto maps "1" to "F = 1" and "0" to a null test. Any other
                // value leaves the script as the bare field name and the description as the
                // caption.
                if (filterRow.CompareType.Operate == "StatusAssistantEqualto")
                {
                    sFilter = filterRow.FilterField.FieldName;
                    if (_InFilter == "1")
                    {
                        sFilter = string.Format("{0} {1} {2}", sFilter, "=", _InFilter);
                        strFilterDesc = string.Format("{0} {1} {2}", strFilterDesc, "=", "True");
                    }
                    else if (_InFilter == "0")
                    {
                        sFilter = string.Format("{0} {1}", sFilter, " = null "); //不是真值和假值，而是空状态
                        strFilterDesc = string.Format("{0} {1} {2}", strFilterDesc, "=", "False");
                    }
                }
                else
                {
                    // Other numeric comparisons insert the validated value unquoted, e.g. "F >=
                    // 10".
                    sFilter = string.Format("{0} {1} {2}", sFilter, filterRow.CompareType.Operate, _InFilter);
                    strFilterDesc = string.Format("{0} {1} {2}", strFilterDesc, filterRow.CompareType.Name, _CompareValue);                        
                }
            }
            else if (filterRow.FilterField.FieldType == SqlStorageType.SqlSmalldatetime || filterRow.FilterField.FieldType == SqlStorageType.SqlDatetime)
            {
                // ElementTypeID 43 takes the time path, which compares against the exact parsed
                // instant. Other date fields go through GetDateTimeFilterString, which widens
                // date-only values to a whole day. Both the script and the description call the
                // same builder, so the display text must also parse as a date.
                if (filterRow.FilterField.ElementTypeID == 43)
                {
                    sFilter = GetTimeFileterString(filterRow.CompareType, sFilter, _InFilter);
                    strFilterDesc = GetTimeFileterString(filterRow.CompareType, strFilterDesc, _CompareValue);
                }
                else
                {
                    sFilter = GetDateTimeFilterString(filterRow, sFilter, _InFilter);
                    strFilterDesc = GetDateTimeFilterString(filterRow, strFilterDesc, _CompareValue);
                }
            }
            else
            {
                //// 如果 运算符 是 包含 则sFilter放到右边值得位置
                if (filterRow.CompareType.Operate.Trim().ToUpperInvariant().Equals("LIKE", StringComparison.OrdinalIgnoreCase) || filterRow.CompareType.Operate.Trim().ToUpperInvariant().Equals("lIKE", StringComparison.OrdinalIgnoreCase))
                {
                    // As in the reference branch, LIKE puts the quoted value on the left with
                    // "in", and NOT LIKE uses "not in".
                    sFilter = string.Format("{0} {1} {2}", _InFilter, "in", sFilter);
                }
                else if (filterRow.CompareType.Operate.Trim().ToUpperInvariant().Equals("NOT LIKE", StringComparison.OrdinalIgnoreCase))
                {
                    sFilter = string.Format("{0} {1} {2}", _InFilter, "not in", sFilter);
                }
                else
                {
                    sFilter = string.Format("{0} {1} {2}", sFilter, filterRow.CompareType.Operate, _InFilter);
                }
                
                // Built first and then replaced below when the value is empty.
                strFilterDesc = string.Format("{0} {1} {2}", strFilterDesc, filterRow.CompareType.Name, _CompareValue);
                //// 如果比较值= "" 则 =
                if (_InFilter == "''")
                {
                    if (filterRow.CompareType.Operate == "=")
                    {
                        sFilter = string.Format("({0} or {1} = null)", sFilter, filterRow.FilterField.FieldName);
                        strFilterDesc = ResManager.LoadKDString("%1为空值", "002022030024396", SubSystemType.BOS, new object[] { filterRow.FilterField.Caption });
                    }
                    else if (filterRow.CompareType.Operate == "<>" || filterRow.CompareType.Operate == "!=")
                    {
                        sFilter = string.Format("({0} != null and {0} != ' ')", filterRow.FilterField.FieldName);
                        strFilterDesc = ResManager.LoadKDString("%1不为空值", "002022030024397", SubSystemType.BOS, new object[] { filterRow.FilterField.Caption });
                    }
                }
            }
        }

        /// <summary>
        /// Compare types in groups 13, 200 and 201 take the value exactly as given. All others get
        /// it trimmed, with single quotes doubled and wrapped in single quotes, so O'Neil becomes
        /// 'O''Neil'.
        /// </summary>
        private String GetStringFilterString(CompareType compareType, String sFilter, String sValue)
        {
            if (compareType.GroupID == 13 ||
                compareType.GroupID == 200 ||
                compareType.GroupID == 201)
            {
                sFilter = string.Format("{0} {1} {2}", sFilter, compareType.Operate, sValue);
            }
            else
            {
                sFilter = string.Format("{0} {1} '{2}'", sFilter, compareType.Operate, sValue.Trim().Replace("'", "''"));
            }
            return sFilter;
        }
        private String GetDateTimeFilterString(FilterRow filterRow, String sFilter, String sValue)
        {
            // sValue must parse as a date, or DateTime.Parse throws, and that failure surfaces
            // through BuildFilterScript's wrapper.
            DateTime date = DateTime.Parse(sValue);

            // The exact instant is compared only when the raw row value has a colon after its
            // second character and the value is not at midnight. Everything else is treated as a
            // whole day D, from its start to 23:59:59.
            if (filterRow.Value.IndexOf(":", 0) > 1 && sValue.IndexOf("00:00:00") < 0)
            {
                sFilter = GetUnaryString(sFilter, filterRow.CompareType.Operate, ToSystemDate(date));
            }
            else
            {
                DateTime maxDateTime = date;
                if (date == KDTimeZone.MaxSystemDateTime)
                {
                    // At the maximum system date the end of day is built by replacing "00:00:00"
                    // in the text and parsing again, instead of constructing a new DateTime.
                    var valueString = sValue.Replace("00:00:00", "23:59:59");
                    maxDateTime = DateTime.Parse(valueString);
                }
                else
                {
                    maxDateTime = new DateTime(date.Year, date.Month, date.Day, 23, 59, 59);
                }

                // 如果比较类型是等于
                if (filterRow.CompareType.Operate.Trim().Equals("="))
                {
                    // "=" becomes a range from the start of D to the end of D, both converted to
                    // system time. GetSystemDate drops any time part for the lower bound.
                    sFilter = GetCompareDateTimeString(sFilter, "BETWEEN", GetSystemDate(date, 0), ToSystemDate(maxDateTime));
                }
                else if (filterRow.CompareType.Operate.Trim().Equals("<=") || filterRow.CompareType.Operate.Trim().Equals(">"))
                {
                    // "<=" and ">" compare against the end of D, so "<= D" includes the whole day
                    // and "> D" starts from the next one.
                    sFilter = GetUnaryString(sFilter, filterRow.CompareType.Operate, ToSystemDate(maxDateTime));
                }
                else if (filterRow.CompareType.Operate.Trim().Equals("<>") || filterRow.CompareType.Operate.Trim().Equals("!="))
                {
                    var less = GetUnaryString(sFilter, "<", ToSystemDate(date));
                    var greater = GetUnaryString(sFilter, ">", ToSystemDate(maxDateTime));
                    // Not-equal keeps values before the start of D or after the end of D.
                    sFilter = string.Format("({0} or {1})", less, greater);
                }
                else
                {
                    // The remaining operators, such as "<" and ">=", compare against the start of
                    // D.
                    sFilter = GetUnaryString(sFilter, filterRow.CompareType.Operate, ToSystemDate(date));
                }
            }
            return sFilter;
        }
        private String GetDateFilterString(CompareType compareType, String sFilter, String sValue)
        {
            DateTime date = DateTime.Parse(sValue);
            // Compares against the exact parsed instant after conversion to system time.
            sFilter = GetUnaryString(sFilter, compareType.Operate, ToSystemDate(date));
            return sFilter;
        }
        private String GetTimeFileterString(CompareType compareType, String sFilter, String sValue)
        {
            DateTime value = DateTime.Parse(sValue);
            // Only "<>" becomes an either-side test around the same instant. Every other operator,
            // including "!=", goes straight into a single comparison.
            if (compareType.Operate.Trim().Equals("<>"))
            {
                var less = GetUnaryString(sFilter, "<", ToSystemDate(value));
                string greater = string.Empty;
                greater = GetUnaryString(sFilter, ">", ToSystemDate(value));
                sFilter = string.Format("({0} or {1})", less, greater);
            }
            else
            {
                sFilter = GetUnaryString(sFilter, compareType.Operate, ToSystemDate(value));
            }
            return sFilter;
        }

        /// <summary>
        /// 筛选条件中包含 数值或者常量
        /// </summary>
        /// <param name="sFilter">值</param>
        /// <param name="compareType">比较符</param>
        /// <returns></returns>
        private String GetConstValue(FilterRow filterRow, CompareType compareType, String sFilter)
        {
            // 如果是数值
            if (this.IsNumeric(filterRow.Value, false))
            {
                // A numeric value becomes the integer passed as the variable constant. IsNumeric
                // also accepts an empty value; TryParse then fails and the constant stays 0.
                // Convert.ToInt32 rounds to the nearest even number, so 2.5 gives 2 and 3.5 gives
                // 4.
                var subvalue = 0;
                decimal value = 0;
                if (decimal.TryParse(filterRow.Value, out value))
                {
                    subvalue = Convert.ToInt32(value);
                }
                    sFilter = GetConstValue(filterRow.FilterField.FieldType, sFilter, compareType.Operate, compareType.Value, compareType.ClassName, subvalue);
            }
            else
            {
                var _CompareValue = compareType.Value.ToUpperInvariant();
                // A non-numeric value is rejected for the eight today-relative variables, because
                // they need a day count. This message shows the zero-based RowIndex.
                if (_CompareValue.Equals("TODAYBEFORE", StringComparison.OrdinalIgnoreCase) ||
                    _CompareValue.Equals("TODAYAFTER", StringComparison.OrdinalIgnoreCase) ||
                    _CompareValue.Equals("TODAYIN", StringComparison.OrdinalIgnoreCase) || 
                    _CompareValue.Equals("TODAYBEFOREDAYSBEFORE", StringComparison.OrdinalIgnoreCase) ||
                    _CompareValue.Equals("TODAYBEFOREDAYSAFTER", StringComparison.OrdinalIgnoreCase) ||
                    _CompareValue.Equals("TODAYAFTERDAYSBEFORE", StringComparison.OrdinalIgnoreCase) ||
                    _CompareValue.Equals("TODAYAFTERDAYSAFTER", StringComparison.OrdinalIgnoreCase) ||
                    _CompareValue.Equals("DAYBEFORETODAY", StringComparison.OrdinalIgnoreCase)
                    )
                {
                    throw new KDBusinessException("BuildFilterScript", string.Format(ResManager.LoadKDString("第 {0} 行：无效的输入值，请输入整数", "002022030011434", SubSystemType.BOS), filterRow.RowIndex));
                }
                else
                {
                    // Other variables are resolved with a constant of 0.
                    sFilter = GetConstValue(filterRow.FilterField.FieldType, sFilter, compareType.Operate, compareType.Value, compareType.ClassName, 0);
                }               
            }           
            
            return sFilter;
        }

        /// <summary>
        /// 检查输入框中的值
        /// </summary>
        /// <param name="filterRow">行</param>
        /// <param name="valueDesc">比较值描述</param>
        /// <returns> </returns>
        private String CheckInputValue(FilterRow filterRow, ref string valueDesc)
        {
            // Returns the script-ready value and writes the display text to valueDesc, which
            // starts as the raw value. The trimmed, upper-cased operator picks the rules:
            // comparison operators validate by storage type, the LIKE forms quote the text, and
            // StatusAssistantEqualto maps True/False to 1/0. Any other operator returns an empty
            // string.
            string _CompareValue = filterRow.Value;
            valueDesc = _CompareValue;
            String _InFilter = string.Empty;
            var operater = filterRow.CompareType.Operate.Trim().ToUpperInvariant();
            if (operater.Equals("=") ||
               operater.Equals("==") ||
               operater.Equals("!=") ||
               operater.Equals("<=") ||
               operater.Equals(">=") ||
               operater.Equals(">") ||
               operater.Equals("<") ||
               operater.Equals("<>"))
            {
                // Decimal-like types must be non-blank and pass IsNumeric, and are emitted
                // unquoted.
                if (filterRow.FilterField.FieldType == SqlStorageType.SqlDecimal || filterRow.FilterField.FieldType == SqlStorageType.SqlFloat || filterRow.FilterField.FieldType == SqlStorageType.SqlMoney || filterRow.FilterField.FieldType == SqlStorageType.SqlNumeric || filterRow.FilterField.FieldType == SqlStorageType.SqlReal || filterRow.FilterField.FieldType == SqlStorageType.SqlSmallMoney)
                {
                    CheckIsEmtry(filterRow);
                    IsNumeric(_CompareValue, true);
                    _InFilter = _CompareValue.Trim();
                }
                else if (filterRow.FilterField.FieldType == SqlStorageType.SqlBigInt || filterRow.FilterField.FieldType == SqlStorageType.SqlInt || filterRow.FilterField.FieldType == SqlStorageType.SqlSmallInt || filterRow.FilterField.FieldType == SqlStorageType.SqlTinyInt)
                {
                    // Integer types must be non-blank and pass IsInt, so "1.5" is rejected here.
                    CheckIsEmtry(filterRow);
                    IsInt(_CompareValue, true);
                    _InFilter = _CompareValue.Trim();
                }
                else if (filterRow.FilterField.FieldType == SqlStorageType.SqlSmalldatetime)
                {
                    CheckIsEmtry(filterRow);
                    // Small date-time values keep the raw text, and gain " 00:00:00" when they
                    // contain no colon.
                    _InFilter = CheckInputDate(filterRow, _CompareValue);
                }
                else if (filterRow.FilterField.FieldType == SqlStorageType.SqlDatetime)
                {
                    CheckIsEmtry(filterRow);
                    // Date-time values are reparsed and reformatted by CheckInputDateTime, not
                    // taken as typed.
                    _InFilter = CheckInputDateTime(filterRow);
                }
                else if (filterRow.FilterField.FieldType == SqlStorageType.Sqlbit)
                {
                    CheckIsEmtry(filterRow);
                    // Bit accepts True or False in any case, or an integer string, and passes it
                    // on trimmed and unquoted.
                    if (!StringUtils.EqualsIgnoreCase(_CompareValue.Trim(), "True") && !StringUtils.EqualsIgnoreCase(_CompareValue.Trim(), "False"))
                    {
                        IsInt(_CompareValue, true);
                    }
                    _InFilter = _CompareValue.Trim();
                }
                else if (filterRow.FilterField.ElementTypeID == 8 
                    || (filterRow.FilterField.Editor!=null && filterRow.FilterField.Editor.Get("xtype").ToString() == "kdcheckbox"))
                {
                    // Anything other than True or 1 counts as 0. A blank value therefore becomes
                    // marks + "0" + marks instead of raising an error.
                    if (StringUtils.EqualsIgnoreCase(_CompareValue, "True") || StringUtils.EqualsIgnoreCase(_CompareValue, "1"))
                    {
                        _CompareValue = "1";
                        valueDesc = ResCacheManager.Yes;
                    }
                    else
                    {
                        _CompareValue = "0";
                        valueDesc = ResCacheManager.No;
                    }
                    _InFilter = marks + _CompareValue + marks;
                }
                else
                {
                    // Text values have their single quotes doubled and are then wrapped in marks.
                    // Example: O'Neil with marks ' gives 'O''Neil'.
                    _CompareValue = _CompareValue.Replace("'", "''");

                    if (marks.Equals("'"))
                    {
                        _InFilter = marks + _CompareValue + marks;
                    }
                    else
                    {
                        _InFilter = marks + _CompareValue + marks;
                    }
                }
            }
            else if (operater.Equals("LIKE", StringComparison.OrdinalIgnoreCase) || operater.Equals("NOT LIKE", StringComparison.OrdinalIgnoreCase) || operater.Equals("lIKE", StringComparison.OrdinalIgnoreCase))
            {
                // LIKE values are quoted the same way, and no wildcards are added here.
                _CompareValue = _CompareValue.Replace("'", "''");

                if (filterRow.CompareType.Operate.Equals("lIKE"))
                {
                    _InFilter = marks + string.Format("{0}", _CompareValue) + marks;
                }
                else
                {
                    _InFilter = marks + string.Format("{0}", _CompareValue) + marks;
                }
                
            }
            else if (operater.Equals("StatusAssistantEqualto", StringComparison.OrdinalIgnoreCase))
            {
                // True and False (any case) become 1 and 0 with localised yes/no text. Anything
                // else must already be an integer string.
                CheckIsEmtry(filterRow);
                if (StringUtils.EqualsIgnoreCase(_CompareValue, "True"))
                {
                    _CompareValue = "1";
                    valueDesc = ResCacheManager.Yes;
                }
                else if (StringUtils.EqualsIgnoreCase(_CompareValue, "false"))
                {
                    _CompareValue = "0";
                    valueDesc = ResCacheManager.No;
                }
                IsInt(_CompareValue, true);
                _InFilter = _CompareValue.Trim();
            }
            return _InFilter;
        }

        private void CheckIsEmtry(FilterRow filterRow)
        {
            String value = filterRow.Value;
            // Whitespace-only values count as missing. The message shows RowIndex + 1.
            if (value.Trim().Length == 0)
            {
                throw new KDBusinessException("CheckIsEmtry", string.Format(ResManager.LoadKDString("第 {0} 行：未输入比较值", "002022030011437", SubSystemType.BOS), filterRow.RowIndex + 1));
            }
        }
        private String CheckInputDateTime(FilterRow filterRow)
        {
            String timeValue;
            DateTime tDate;
            // A failed TryParse leaves DateTime.MinValue, which still formats as a valid string.
            // In the non-relative branch only the minimum-year check can then reject it.
            DateTime.TryParse(filterRow.Value, out tDate);
            // Every value is normalised to yyyy-MM-dd HH:mm:ss, whatever format was typed.
            String CompareValue = String.Format("{0:yyyy-MM-dd HH:mm:ss}", tDate);
            String operat = filterRow.CompareType.Operate;
            if (operat.Equals("TODAYBEFORE", StringComparison.OrdinalIgnoreCase) ||
                operat.Equals("TODAYAFTER", StringComparison.OrdinalIgnoreCase) ||
                operat.Equals("TODAYIN", StringComparison.OrdinalIgnoreCase) ||
                operat.Equals("TODAYBEFOREDAYSBEFORE", StringComparison.OrdinalIgnoreCase) ||
                operat.Equals("TODAYBEFOREDAYSAFTER", StringComparison.OrdinalIgnoreCase) ||
                operat.Equals("TODAYAFTERDAYSBEFORE", StringComparison.OrdinalIgnoreCase) ||
                operat.Equals("TODAYAFTERDAYSAFTER", StringComparison.OrdinalIgnoreCase) ||
                operat.Equals("DAYBEFORETODAY", StringComparison.OrdinalIgnoreCase)
                )
            {
                IsUint(CompareValue, true);
                timeValue = CompareValue.Trim();
            }
            else
            {
                IsDateTimeString(CompareValue, true);
                if (tDate.Year < KDTimeZone.MinSystemDateTime.Year)
                {
                    // The year must be at least the system minimum year. This message shows the
                    // zero-based RowIndex.
                    throw new KDBusinessException("CheckInputVale", string.Format(ResManager.LoadKDString("第 {0} 行：无效的输入值，输入日期必须大于等于{1}年", "002022030011440", SubSystemType.BOS), filterRow.RowIndex, KDTimeZone.MinSystemDateTime.Year));
                }

                if (CompareValue.IndexOf(":") > 0)
                {
                    timeValue = CompareValue;
                }
                else
                {
                    timeValue = CompareValue + " 00:00:00";
                }
            }

            return timeValue;
        }
        public bool IsDateString(string value, bool bThrowErr)
        {
            DateTime tempvalue;
            // Accepts whatever DateTime.TryParse accepts under the current culture. It throws only
            // when bThrowErr is true; otherwise it returns false.
            bool valueresult = DateTime.TryParse(value, out tempvalue);

            if (!valueresult)
            {
                if (bThrowErr)
                {
                    throw new KDBusinessException("IsDateString", ResManager.LoadKDString("无效的输入值，请输入日期，格式如：2010/12/25或2010-12-25 10:30:30", "002022030011443", SubSystemType.BOS));
                }
            }
            return valueresult;
        }
        public bool IsTimeString(string value)
        {
            // Matches H:m:s with hour 0–23 and one- or two-digit minutes and seconds. Example:
            // 9:5:30 and 23:59:59 pass, while 24:00:00 fails.
            string MaxLengthVar1 = @"^((20|21|22|23|[0-1]?\d):[0-5]?\d:[0-5]?\d)$";

            return Regex.IsMatch(value, MaxLengthVar1);
        }
        public bool IsDateTimeString(string StrSource, bool bThrowErr)
        {
            bool valueresult;
            DateTime value;
            // Same check as IsDateString with a different example in its message; it throws only
            // when bThrowErr is true.
            valueresult = DateTime.TryParse(StrSource, out value);

            if (!valueresult)
            {
                if (bThrowErr)
                {
                    throw new KDBusinessException("IsDateTimeString", ResManager.LoadKDString("无效的输入值，请输入日期，格式如：1999/12/25或1999-12-25 10:30:30", "002022030011446", SubSystemType.BOS));
                }
            }
            return valueresult;
        }

        private string CheckInputDate(FilterRow filterRow, string value)
        {
            String sValue;
            String operat = filterRow.CompareType.Value;
            // Today-relative compare values need a numeric day count, returned trimmed. Otherwise
            // filterRow.Value must parse as a date at or after the system minimum year, and the
            // value argument gains " 00:00:00" when it has no colon.
            if (operat.Equals("TODAYBEFORE", StringComparison.OrdinalIgnoreCase) ||
                operat.Equals("TODAYAFTER", StringComparison.OrdinalIgnoreCase) ||
                operat.Equals("TODAYIN", StringComparison.OrdinalIgnoreCase) ||
                operat.Equals("TODAYBEFOREDAYSBEFORE", StringComparison.OrdinalIgnoreCase) ||
                operat.Equals("TODAYBEFOREDAYSAFTER", StringComparison.OrdinalIgnoreCase) ||
                operat.Equals("TODAYAFTERDAYSBEFORE", StringComparison.OrdinalIgnoreCase) ||
                operat.Equals("TODAYAFTERDAYSAFTER", StringComparison.OrdinalIgnoreCase) ||
                operat.Equals("DAYBEFORETODAY", StringComparison.OrdinalIgnoreCase)
                )
            {
                IsNumeric(filterRow.Value.Trim(), true);
                sValue = filterRow.Value.Trim();
            }
            else
            {
                IsDateString(filterRow.Value, true);
                if (DateTime.Parse(value).Year < KDTimeZone.MinSystemDateTime.Year)
                {
                    throw new KDBusinessException("CheckInputVale", string.Format(ResManager.LoadKDString("第 {0} 行：无效的输入值，输入日期必须大于等于{1}年", "002022030011440", SubSystemType.BOS), filterRow.RowIndex, KDTimeZone.MinSystemDateTime.Year));
                }

                sValue = value.IndexOf(":") > 0 ? value : value + " 00:00:00";
            }

            return sValue;
        }

        private bool IsUint(string value, bool bThrowErr)
        {
            // A positive integer without sign or leading zero, after trimming. "7" and "120" pass;
            // "0", "07" and "+7" fail.
            bool valueResult = Regex.IsMatch(value.Trim(), @"^[1-9]\d*$");
            if (bThrowErr && valueResult == false)
            {
                throw new KDBusinessException("IsNumeric", ResManager.LoadKDString("无效的输入值，请输入正整数", "002022030011449", SubSystemType.BOS));
            }
            return valueResult;
        }

        private bool IsNumeric(string value, bool bThrowErr)
        {
            // Optional sign, digits and at most one dot, with every part optional. So "", "-", "."
            // and "+." also match, while "1e5" and "1,000" do not.
            bool valueResult = Regex.IsMatch(value.Trim(), @"^[+-]?\d*[.]?\d*$");
            if (bThrowErr && valueResult == false)
            {
                throw new KDBusinessException("IsNumeric", ResManager.LoadKDString("无效的输入值", "002022030011452", SubSystemType.BOS));
            }
            return valueResult;
        }

        public bool IsInt(string value, bool bThrowErr)
        {
            // Optional sign followed by digits. "" and "-" match as well, which is why callers run
            // CheckIsEmtry first when a value is required.
            bool valueresult = Regex.IsMatch(value.Trim(), @"^[+-]?\d*$");

            if (!valueresult)
            {
                if (bThrowErr)
                {
                    throw new KDBusinessException("IsInt", ResManager.LoadKDString("无效的输入值，请输入整数", "002022030011455", SubSystemType.BOS));
                }
            }
            return valueresult;
        }

        public String GetConstValue(SqlStorageType colType, String field, String operater, String compareValue, string className, int constantEnum)
        {
            // With a class name, the factory returns or registers the variable instance for it.
            // That instance builds the script from a context holding the field, storage type,
            // operator, reference time and integer constant.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(className))
            {
                ConditionVariableContext context = new ConditionVariableContext
                {
                    Context = this.Context,
                    FieldName = field,
                    ColType = colType,
                    Operater = operater,
                    NowTime = this.now,
                    ConstantValue = constantEnum
                };

                return ConditionVariableFactory.GetSingleInstance().GetOrRegisterVariableInstance(className).GetScriptFilter(context);

            }

            // Without a class name, a localised cannot-resolve text plus the upper-cased compare
            // value is returned, and it ends up inside the filter text.
            return string.Format(ResManager.LoadKDString("无法解析变量的值:", "002022030011458", SubSystemType.BOS) + compareValue.ToUpperInvariant(), new object[0]);
        }

        private string GetUnaryString(string field, string operater, DateTime dateTime)
        {
            // No spaces are added around the operator. Example: field F with ">=" gives F>=
            // 'yyyy-M-d HH:mm:ss'.
            return field + operater + GetKSQlFormat(dateTime);
        }

        private string GetBetweenTimeString(string field, DateTime minDateTime, DateTime maxDateTime)
        {
            // A half-open range: the lower bound is inclusive and the upper bound exclusive.
            return "(" + field + ">=" + GetKSQlFormat(minDateTime) + " and " + field + "<" + GetKSQlFormat(maxDateTime) + ")";
        }

        private string GetCompareDateTimeString(string field, string operator1, params DateTime[] datetimes)
        {

            // Only BETWEEN, in any case, is supported, and it uses the first two datetimes. Any
            // other operator throws NotSupportedException.
            switch (operator1.ToUpperInvariant())
            {
                case "BETWEEN":
                    return GetBetweenTimeString(field, datetimes[0], datetimes[1]);
                default:
                    throw new NotSupportedException(operator1);
            }
        }

        private string GetKSQlFormat(DateTime dateTime)
        {
            // Month and day carry no leading zeros, hours use the 24-hour clock, and the value has
            // a leading space and single quotes. The ":" in a .NET custom format is the current
            // culture's time separator.
            return " '" + dateTime.ToString("yyyy-M-d HH:mm:ss") + "'";
        }

        private DateTime ToSystemDate(DateTime datetime)
        {
            // Treats the value as the current user's local time and converts it to the system time
            // zone, using the Context supplied at construction.
            return this.Context.CurrentUserTimeZone.ConvertTime(datetime, this.Context.SystemTimeZone);
        }
        private DateTime GetSystemDate(DateTime dateTime, int diff)
        {
            // Midnight of the given date shifted by diff days, then converted. Example: diff -1
            // gives the start of the previous day.
            var localDatetime = dateTime.Date.AddDays(diff);
            return ToSystemDate(localDatetime);
        }
        private DateTime GetSystemDate(int diff)
        {
            // Same calculation relative to now, which must be set.
            return GetSystemDate(now.Value, diff);
        }
        private Tuple<DateTime, DateTime> GetSystemWeek(int diff)
        {
            // Weeks run Sunday to Saturday because DayOfWeek.Sunday is 0, and diff moves by whole
            // weeks. Example: now is a Wednesday (3) and diff is 0, so the start is Wednesday - 3
            // (Sunday) and the end is Wednesday + 7 - 3 - 1 (Saturday). The end is the last day's
            // midnight, not the next week's start.
            var localDatetime = now.Value.Date.AddDays(diff * 7);
            var localDate = localDatetime.AddDays(-(int)localDatetime.DayOfWeek);
            var localDate2 = localDatetime.AddDays(7 - (int)localDatetime.DayOfWeek - 1);
            return Tuple.Create(ToSystemDate(localDate), ToSystemDate(localDate2));
        }
        private Tuple<DateTime, DateTime> GetSystemMonth(int diff)
        {
            var localDatetime = now.Value.Date.AddMonths(diff);
            // The start is the 1st of the shifted month and the end is the 1st of the following
            // month, which suits a half-open range.
            var localDate = new DateTime(localDatetime.Year, localDatetime.Month, 1);
            var localDate2 = localDate.AddMonths(1);
            return Tuple.Create(ToSystemDate(localDate), ToSystemDate(localDate2));
        }
        private Tuple<DateTime, DateTime> GetSystemYear(int diff)
        {
            var localDatetime = now.Value.Date.AddYears(diff);
            // The start is January 1 of the shifted year and the end is January 1 of the next
            // year.
            var localDate = new DateTime(localDatetime.Year, 1, 1);
            var localDate2 = localDate.AddYears(1);
            return Tuple.Create(ToSystemDate(localDate), ToSystemDate(localDate2));
        }

        private ConstantsEnum GetConstantsEnumString(string campareValue)
        {
            // Matches by exact, case-sensitive name over the enum's static fields, and throws when
            // no name matches.
            foreach (ConstantsEnum e in GetEnumValues(typeof(ConstantsEnum)))
            {
                if (e.ToString().Equals(campareValue))
                {
                    return e;
                }
            }

            throw new KDBusinessException("GetConstantsEnumString", ResManager.LoadKDString("未知的比较类型", "002024030011350", SubSystemType.BOS));
        }

        private static object[] GetEnumValues(Type enumType)
        {
            // Reads the raw constant of every static field of the enum type. These values are
            // boxed as the enum's underlying integer type, which the caller's foreach unboxes back
            // to ConstantsEnum.
            FieldInfo[] fieldInfo = enumType.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            object[] value = new object[fieldInfo.Length];
            for (int i = 0; i < fieldInfo.Length; i++)
            {
                value[i] = fieldInfo[i].GetRawConstantValue();
            }
            return value;
        }

        /// <summary>
        /// 获取下拉列表枚举项的显示值
        /// </summary>
        /// <param name="filterRow"></param>
        /// <returns></returns>
        private string GetComboxItemCaption(FilterRow filterRow)
        {
            // Scans the editor's store, a JSON array of [value, caption] arrays, for a
            // case-insensitive match on the first element. It returns the caption, or the value
            // itself when the item has only one element.
            var compareValue = filterRow.Value;
            if (string.IsNullOrWhiteSpace(compareValue))
            {
                // A blank value, a missing editor or a missing store all give an empty string,
                // which callers treat as no caption.
                return string.Empty;
            }

            if (filterRow.FilterField.Editor == null)
            {
                return string.Empty;
            }

            var jsonStore = filterRow.FilterField.Editor.Get("store") as JSONArray;
            if (jsonStore == null)
            {
                return string.Empty;
            }

            foreach (JSONArray jsonItem in jsonStore)
            {
                if (StringUtils.EqualsIgnoreCase(compareValue, Convert.ToString(jsonItem[0])))
                {
                    return jsonItem.Count > 1 ? Convert.ToString(jsonItem[1]) : Convert.ToString(jsonItem[0]);
                }
            }
            return string.Empty;
        }

        #endregion
    }
}
