/*
 * Turns the rows of a FilterObject into one filter expression, either as SQL text (or a
 * Python-style boolean expression when ExpressionBuildType is Python) or as a readable description
 * of the same conditions. BuildFilterSQL walks the rows in order and tracks bracket balance
 * through CheckBracket. MakeCondition turns each row into a pair of SQL text and description; it
 * sends rows that need input to the manual, combo or custom helpers, and date-variable rows to
 * GetConstValue. GetConstValue and GetCustomerFilter hand the real text building to condition
 * variable classes resolved by ConditionVariableFactory. BuildBatchFilterSQL and
 * BuilderBatchFilerSQLWithRow instead turn each row's value list into "field in (...)" lists or
 * OR-joined date ranges. The quote marks, null formats and business info are instance fields that
 * each build call overwrites, so every helper depends on a build entry point having set them
 * first.
 */
using Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Kingdee.BOS.Core.CommonFilter
{
	/// <summary>
	/// 过滤条件组合SQL
	/// </summary>
	[Serializable()]
	public class FilterSqlBuilder
	{
		/// <summary>
		/// Compared with CompareType.Id in GetDateTimeFilterString to choose a whole-day,
		/// whole-month or whole-year range instead of a plain comparison.
		/// </summary>
		public const string SINGLEDATE = "40";
		public const string MONTH = "170";
		public const string YEAR = "420";

		/// <summary>
		/// 是否启用特殊字符查询，如果启用，用户可以查询%%等
		/// 已废弃，请使用SpecialChars属性
		/// </summary>
		[Obsolete("改用SpecialChars")]
		public bool SpecialCharQueryEnabled
		{
			get;
			set;
		}

		/// <summary>
		/// 启用特殊字符查询的字符串[_,%]
		/// </summary>
		public string SpecialChars
		{
			// When not blank, MakeCondition passes these characters to
			// SpecialCharacterUtil.EscapeNew for LIKE and NOT LIKE rows. A true result means the
			// row's value was rewritten and the finished SQL must carry an ESCAPE clause.
			get;
			set;
		}

		/// <summary>
		/// 是否启用空白字符分词查询，启用后，如输入“物料：a1_05 b”，SQL语句为“物料 like '%a1/_05%b%'”，对’_’做转义了
		/// </summary>
		public bool BlankSplitQueryEnabled
		{
			// Read only in CheckInputValue for non-Python LIKE values, where every space becomes
			// '%': with "a b" the literal is N'%a%b%', so both parts must occur in that order.
			get;
			set;
		}

		/// <summary>
		/// 是否忽略Oracle的NLS_COMP
		/// </summary>
		private bool IgnoreOracleNLSCOMP
		{
			// Set only by the three-argument constructor. When true and the compare type names a
			// ClassName, GetManuInputFilterString builds string comparisons through that condition
			// variable class, and falls back to "field op value" if the class throws.
			get;
			set;
		}
		
		/// <summary>
		/// Assembly-qualified class names matched case-insensitively against CompareType.ClassName
		/// in MakeCondition. A matching row is described as "caption compare-name" rather than
		/// through GetConstValue.
		/// </summary>
		private static readonly string[] NULLAnalysisClassNames = { "Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis.ISNULLAnalysis,Kingdee.BOS.Core", "Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis.NOTISNULLAnalysis,Kingdee.BOS.Core" };
		/// <summary>
		/// CompareType.Value codes whose comparison is widened with "OR field IS NULL", so rows
		/// where the field is null still pass a not-equal, not-contain or not-in filter.
		/// </summary>
		private static readonly string[] NOTEXCEPTNULLVALUES = new string[] { "NOTEQUALNULL", "NOTCONTAINNULL", "NOTINNULL" };

		/// <summary>
		/// 为空时格式化字符串“{0} is null”
		/// </summary>
		string nullMarks;

		/// <summary>
		/// 为空时格式化字符串“{0} = ''“
		/// </summary>
		string nullMarks1;

		/// <summary>
		/// Quote mark put around literal values. Each build sets it from FilterMetaData.Marks,
		/// using "'" when that is empty, and leaves it empty when there is no metadata, so literals
		/// then go out unquoted. The N prefix is added only when it is exactly "'".
		/// </summary>
		string marks;

		/// <summary>
		/// Reference time. GetConstValue passes it to variable classes as NowTime, and
		/// GetSystemDate, GetSystemWeek, GetSystemMonth and GetSystemYear read now.Value, so those
		/// throw when it was left null.
		/// </summary>
		private DateTime? now = null;
		/// <summary>
		/// Supplies CurrentUserTimeZone and SystemTimeZone for ToSystemDate and is passed on to
		/// SpecialCharacterUtil and the variable classes. The parameterless constructor leaves it
		/// null, so any path that converts time zones needs one of the other constructors.
		/// </summary>
		private Context Context;

		/// <summary>
		/// 业务实体元数据信息
		/// </summary>
		private Metadata.BusinessInfo _businessInfo
		{
			// Captured from the FilterObject only by BuildFilterSQL; GetComboxFilterString uses it
			// to look up the combo field's enum items.
			get; set;
		}

		public FilterExpressionBuildType ExpressionBuildType
		{
			// When Python, quotes are escaped with backslashes instead of being doubled, no N
			// prefix is added, special-character escaping is skipped, and LIKE variants become
			// find, startswith or endswith calls.
			get; set;
		}

		/// <summary>
		/// Leaves Context and now null; only paths that need neither time zones nor a reference
		/// time can run on such an instance.
		/// </summary>
		public FilterSqlBuilder()
		{
		}

		public FilterSqlBuilder(Context ctx, DateTime? now = null)
		{
			this.Context = ctx;
			this.now = now;
		}

		public FilterSqlBuilder(Context ctx, DateTime? now, bool ignoreOracleNLSCOMP)
		{
			this.Context = ctx;
			this.now = now;
			IgnoreOracleNLSCOMP = ignoreOracleNLSCOMP;
		}

		/// <summary>
		///  是否执行变量替换、SQL拼接等逻辑处理
		/// </summary>
		/// <param name="filterObj"></param>
		/// <param name="returnSQL"></param>
		/// <param name="ignoreBlankValue"></param>
		/// <returns></returns>
		public string BuildFilterSQL(FilterObject filterObj, bool returnSQL, bool ignoreBlankValue = false)
		{
			// The returnSQL flag chooses between element 0 (SQL) and element 1 (description) of
			// each MakeCondition result. Rows are appended in list order, each ending with its own
			// Logic word, and the last row's trailing connective is cut off below.
			_businessInfo = filterObj.BusinessInfo;

			// --- 构建并验证过滤字符串
			int countOfBracket = 0;						// 左括号与右括号的数量
			string strFilter = string.Empty;

			marks = string.Empty;
			// Without metadata, marks stays empty and the null formats fall back to ISNULL
			// templates with 0 and '' as the replacement values.
			if (filterObj.FilterMetaData != null)
			{
				marks = filterObj.FilterMetaData.Marks;
				if (string.IsNullOrEmpty(marks))
				{
					marks = "'";
				}

				nullMarks = filterObj.FilterMetaData.NullMarks;
				nullMarks1 = filterObj.FilterMetaData.NullMarksExt;
			}
			else
			{
				nullMarks = "ISNULL({0},0)";
				nullMarks1 = "ISNULL({0},'')";
			}

			for (int i = 0, count = filterObj.FilterRows.Count; i < count; i++)
			{
				FilterRow filterRow = filterObj.FilterRows[i];

				// Rows with no field or field name are dropped without error. RowIndex is still
				// the row's position in the full list, so messages refer to the row number the
				// user sees.
				if (filterRow == null || filterRow.FilterField == null || string.IsNullOrEmpty(filterRow.FilterField.FieldName))
				{
					continue;
				}

				// An IN or NOT IN row with an empty value that needs input is always skipped,
				// because it cannot form a value list. Other operators are skipped on an empty
				// value only when ignoreBlankValue is true.
				bool isInOrNotIn = filterRow.CompareType.Operate != null && (filterRow.CompareType.Operate.Trim().EqualsIgnoreCase("in") || filterRow.CompareType.Operate.Trim().EqualsIgnoreCase("not in"));
				if (ignoreBlankValue || isInOrNotIn)
				{
					if (string.IsNullOrEmpty(filterRow.Value) && filterRow.CompareType.NeedInput)
					{
						continue;
					}
				}

				filterRow.RowIndex = i;
				// Runs before the row is converted so the running count includes this row's
				// brackets; a right bracket with no open left bracket throws here.
				countOfBracket = CheckBracket(countOfBracket, filterRow);

				try
				{
					// Every exception from building the row, including the validation errors of
					// the helpers, is rethrown below as a KDBusinessException that keeps only the
					// message.
					string[] var = MakeCondition(filterRow);
					if (returnSQL)
					{
						// Each fragment from MakeCondition already starts with spaces and ends
						// with its Logic word, so the accumulated string always begins with a
						// space and ends with "Logic ".
						strFilter = string.Format("{0} {1} ", strFilter, var[0]);
					}
					else
					{
						strFilter = string.Format("{0} {1} ", strFilter, var[1]);
					}
				}
				catch (Exception ex)
				{
					throw new KDBusinessException("Kingdee.BOS.Core.CommonFilter.SqlBuilder.BuildFilterSQL", ex.Message);
				}
			}

			// A positive count after the last row means a left bracket was never closed; the
			// message is prefixed with filterObj.ExceptionMsg.
			if (countOfBracket != 0)
			{
				string strTemp = ResManager.LoadKDString("左括号与右括号不匹配，请重新设置！", "002022030011428", SubSystemType.BASE);
				strTemp = string.Format("{0}", filterObj.ExceptionMsg) + strTemp;
				throw new KDBusinessException("Kingdee.BOS.Core.CommonFilter.SqlBuilder.BuildFilterSQL", strTemp);
			}

			// Each trim removes the leading space and the trailing connective together: for " a =
			// 1 AND " the Substring(1, Length - 5) call keeps "a = 1 " by dropping one char in
			// front and the four of "AND " at the end. The NONE, &&, OR and || checks do the same
			// with their own lengths.
			if (strFilter.EndsWith("AND "))
			{
				strFilter = strFilter.Substring(1, strFilter.Length - 5);
			}
			if (strFilter.EndsWith("NONE "))
			{
				strFilter = strFilter.Substring(1, strFilter.Length - 6);
			}

			if (strFilter.EndsWith("&& "))
			{
				strFilter = strFilter.Substring(1, strFilter.Length - 4);
			}
			if (strFilter.EndsWith("OR "))
			{
				strFilter = strFilter.Substring(1, strFilter.Length - 4);
			}

			if (strFilter.EndsWith("|| "))
			{
				strFilter = strFilter.Substring(1, strFilter.Length - 4);
			}			

			// An empty or whitespace-only result is returned as it is, without the outer
			// parentheses, so callers can test it for emptiness.
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(strFilter))
			{
				return strFilter;
			}
			if (returnSQL)
			{
				return "( " + strFilter + " )";
			}
			else
			{
				return strFilter;
			}
		}
		/// <summary>
		/// 构建批量的过滤条件SQL
		/// </summary>
		/// <param name="filterObj"></param>
		/// <param name="returnSQL"></param>
		/// <param name="ignoreBlandValue"></param>
		/// <returns></returns>
		public string BuildBatchFilterSQL(FilterObject filterObj, bool returnSQL, bool ignoreBlandValue = false)
		{
			// Batch objects whose MakeUpType is "Row" are built as an OR of row groups. Everything
			// else is an in-list per row, and compare types, brackets and variable classes are not
			// consulted.
			if (filterObj is BatchFilterObject && ((BatchFilterObject)filterObj).MakeUpType == "Row")
			{
				return BuilderBatchFilerSQLWithRow((BatchFilterObject)filterObj, returnSQL, ignoreBlandValue);
			}
			// --- 构建并验证过滤字符串
			int countOfBracket = 0;     // 左括号与右括号的数量
			marks = string.Empty;
			if (filterObj.FilterMetaData != null)
			{
				marks = filterObj.FilterMetaData.Marks;
				if (string.IsNullOrEmpty(marks))
				{
					marks = "'";
				}
				nullMarks = filterObj.FilterMetaData.NullMarks;
				nullMarks1 = filterObj.FilterMetaData.NullMarksExt;
			}
			else
			{
				nullMarks = "ISNULL({0},0)";
				nullMarks1 = "ISNULL({0},'')";
			}

			string strFilter = string.Empty;
			for (int i = 0, count = filterObj.FilterRows.Count; i < count; i++)
			{
				FilterRow filterRow = filterObj.FilterRows[i];
				filterRow.RowIndex = i;
				// Only rows with a non-empty value reach the conversion, so ignoreBlandValue only
				// changes the result for values that are all whitespace.
				if (filterRow != null && !string.IsNullOrEmpty(filterRow.Value) && filterRow.FilterField != null && !string.IsNullOrEmpty(filterRow.FilterField.FieldName))
				{
					if (ignoreBlandValue && string.IsNullOrWhiteSpace(filterRow.Value))
					{
						continue;
					}
					string filter = string.Empty;

					// Date and datetime fields become an OR of one-day ranges, one per listed
					// date, rather than an in-list.
					if (filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_date || filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_DateTime)
					{
						filter = GetDateTimeFileterString(filterRow);
					}
					else
					{
						string[] filterValueArray = null;
						// The value is either a JSON array such as ["a","b"] or a comma list such
						// as a,b; both give the item array {"a","b"}.
						if (IsArray(filterRow.Value))
						{
							var jarray = JArray.Parse(filterRow.Value);
							filterValueArray = jarray.Select(j => ObjectUtils.GetString(j)).ToArray();
						}
						else
						{
							filterValueArray = filterRow.Value.Split(',').ToArray();
						}

						// Empty items are dropped, checkbox-style True/False items become 1 or 0,
						// and quotes inside an item are doubled. For "x,O'k" on a field that takes
						// the N prefix the list is N'x',N'O''k', giving "F in (N'x',N'O''k') "
						// followed by the row's Logic.
						var filterValueString = string.Join(",", filterValueArray.Where(p => !p.IsNullOrEmpty()).Select(a => GetDataBaseTypePrefix(filterRow) + "'" + ConvertBoolToChar(filterRow, a).Replace("'", "''") + "'").ToArray());
						filter = filterRow.FilterField.FieldName + " in (" + filterValueString + ") " + filterRow.Logic;
					}
					strFilter = string.Format("{0} {1} ", strFilter, filter);

				}
			}

			if (countOfBracket != 0)
			{
				string strTemp = ResManager.LoadKDString("左括号与右括号不匹配，请重新设置！", "002022030011428", SubSystemType.BASE);
				throw new KDBusinessException("Kingdee.BOS.Core.CommonFilter.SqlBuilder.BuildFilterSQL", strTemp);
			}

			// The same trailing-connective trim as in BuildFilterSQL, limited to AND and OR.
			if (strFilter.EndsWith("AND "))
			{
				strFilter = strFilter.Substring(1, strFilter.Length - 5);
			}
			if (strFilter.EndsWith("OR "))
			{
				strFilter = strFilter.Substring(1, strFilter.Length - 4);
			}

			if (string.IsNullOrWhiteSpace(strFilter))
			{
				return strFilter;
			}
			if (returnSQL)
			{
				return "( " + strFilter + " )";
			}
			else
			{
				return strFilter;
			}
		}

		/// <summary>
		/// 生成通过右侧按钮组合的查询条件OR（field1=1 and field1=1n||field2=2 and field2=3）
		/// </summary>
		/// <param name="filterObj"></param>
		/// <returns></returns>
		private string BuilderBatchFilerSQLWithRow(BatchFilterObject filterObj, bool returnSQL, bool ignoreBlandValue = false)
		{
			// Each group in FilterRowsByRow becomes its own parenthesized chain of in-lists joined
			// by the rows' Logic words, and the groups are joined with OR. Values here are split
			// only on commas, with no JSON array parsing and no True/False conversion.
			marks = string.Empty;
			if (filterObj.FilterMetaData != null)
			{
				marks = filterObj.FilterMetaData.Marks;
				if (string.IsNullOrEmpty(marks))
				{
					marks = "'";
				}
			}
			string filterOr = string.Empty;
			foreach (var filterRowGroupByRow in filterObj.FilterRowsByRow)
			{
				string strFilter = string.Empty;
				foreach (var filterRow in filterRowGroupByRow.Value)
				{
					if (filterRow != null && !string.IsNullOrEmpty(filterRow.Value) && filterRow.FilterField != null && !string.IsNullOrEmpty(filterRow.FilterField.FieldName))
					{
						if (ignoreBlandValue && string.IsNullOrWhiteSpace(filterRow.Value))
						{
							continue;
						}
						string filter = string.Empty;

						if (filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_date || filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_DateTime)
						{
							filter = GetDateTimeFileterString(filterRow);
						}
						else
						{
							string[] filterValueArray = filterRow.Value.Split(',').ToArray();
							var filterValueString = string.Join(",", filterValueArray.Where(p => !p.IsNullOrEmpty()).Select(a => GetDataBaseTypePrefix(filterRow) + "'" + a.Replace("'", "''") + "'").ToArray());
							filter = filterRow.FilterField.FieldName + " in (" + filterValueString + ") " + filterRow.Logic;
						}
						strFilter = string.Format("{0} {1} ", strFilter, filter);
					}
				}

				if (!strFilter.IsNullOrEmptyOrWhiteSpace())
				{
					if (strFilter.EndsWith("AND "))
					{
						strFilter = strFilter.Substring(1, strFilter.Length - 5);
					}
					if (strFilter.EndsWith("OR "))
					{
						strFilter = strFilter.Substring(1, strFilter.Length - 4);
					}
					// The groups build up as " (A) OR  (B) OR ", and groups that produced no text
					// are left out.
					filterOr = string.Format("{0} ({1}) OR ", filterOr, strFilter);
				}
			}

			if (filterOr.EndsWith("OR "))
			{
				// Length - 4 removes the space before the last "OR" as well as "OR " itself; the
				// leading space stays.
				filterOr = filterOr.Substring(0, filterOr.Length - 4);
			}
			if (string.IsNullOrWhiteSpace(filterOr))
			{
				return filterOr;
			}
			if (returnSQL)
			{
				return "( " + filterOr + " )";
			}
			else
			{
				return filterOr;
			}
		}
		/// <summary>
		/// 检查括号是否匹配
		/// </summary>
		/// <param name="countOfBracket"></param>
		/// <param name="row"></param>
		/// <returns></returns>
		private int CheckBracket(int countOfBracket, FilterRow row)
		{
			// The count goes up by the number of characters in LeftBracket once spaces are
			// removed, and down by the same count for RightBracket. With rows "((", ")" and ")"
			// the running count is 2, 1, 0. A row whose first bracket is ")" gives -1 and throws
			// at once, and so does any bracket text holding a character other than the bracket or
			// whitespace.
			bool invalidBracket = false;
			if (!string.IsNullOrEmpty(row.LeftBracket))
			{
				invalidBracket = row.LeftBracket.Any(c => c != '(' && !char.IsWhiteSpace(c));
				countOfBracket = countOfBracket + row.LeftBracket.Replace(" ", "").Length;
			}

			if (!string.IsNullOrEmpty(row.RightBracket))
			{
				invalidBracket = invalidBracket || row.RightBracket.Any(c => c != ')' && !char.IsWhiteSpace(c));
				countOfBracket = countOfBracket - row.RightBracket.Replace(" ", "").Length;
			}

			if (countOfBracket < 0 || invalidBracket)
			{
				string strTemp = ResManager.LoadKDString("左括号与右括号不匹配，请重新设置！", "002022030011428", SubSystemType.BASE);
				throw new KDBusinessException("Kingdee.BOS.Core.CommonFilter.SqlBuilder.BuildFilterSQL", strTemp);
			}

			return countOfBracket;
		}

		/// <summary>
		/// [敏捷BI]提取方法，它解析自FormVarFilterCondition
		/// </summary>
		/// <param name="filterRow"></param>
		/// <returns></returns>
		private string[] MakeCondition(FilterRow filterRow)
		{
			// Returns {SQL text, description}. For an escaped LIKE row, filterRow.Value holds the
			// escaped text while the helpers run and is set back from backupValue before
			// returning.
			bool needEscape = false;
			string backupValue = filterRow.Value;
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.SpecialChars))
			{
				if (filterRow.CompareType.Operate.Trim().EqualsIgnoreCase("LIKE") ||
			   filterRow.CompareType.Operate.Trim().EqualsIgnoreCase("NOT LIKE"))
				{
					string quoter = filterRow.Value;
					// Python expressions are never escaped, so needEscape stays false for them.
					needEscape = (this.ExpressionBuildType != FilterExpressionBuildType.Python) && SpecialCharacterUtil.EscapeNew(Context, ref quoter, this.SpecialChars);
					if (needEscape)
					{
						filterRow.Value = quoter;
					}
				}
			}

			// --- 字符串过滤条件
			string[] strFilter = { string.Empty, string.Empty };
			string strFilterDesc = (string)filterRow.FilterField.Caption;     // 过滤条件描述（中文）
			string compareTypeValue = filterRow.CompareType.Value;       // 如果是TODAY类的变量比较，则该值不为空

			string sFilter = filterRow.FilterField.FieldName;       // DB字段名
			string strFilterName = (string)filterRow.FilterField.Caption; // 中文字段名

			// The TODAY* and DAYBEFORETODAY codes take a day count rather than a comparison value,
			// so even when NeedInput is set they go to GetConstValue. For example TODAYBEFORE with
			// value "3" reaches the variable class as ConstantValue 3.
			if (filterRow.CompareType.NeedInput &&
				!compareTypeValue.Equals("TODAYBEFORE", StringComparison.OrdinalIgnoreCase) &&
				!compareTypeValue.Equals("TODAYAFTER", StringComparison.OrdinalIgnoreCase) &&
				!compareTypeValue.Equals("TODAYIN", StringComparison.OrdinalIgnoreCase) &&
				!compareTypeValue.Equals("TODAYBEFOREDAYSBEFORE", StringComparison.OrdinalIgnoreCase) &&
				!compareTypeValue.Equals("TODAYBEFOREDAYSAFTER", StringComparison.OrdinalIgnoreCase) &&
				!compareTypeValue.Equals("TODAYAFTERDAYSBEFORE", StringComparison.OrdinalIgnoreCase) &&
				!compareTypeValue.Equals("TODAYAFTERDAYSAFTER", StringComparison.OrdinalIgnoreCase) &&
				!compareTypeValue.Equals("DAYBEFORETODAY", StringComparison.OrdinalIgnoreCase))
			{
				//需要录入值
				switch (filterRow.CompareType.InputCtlType)
				{
					// InputCtlType 0 is manual input, 1 a combo, 2 a value checked and inserted
					// directly, 9 a custom class through its script filter. Any other value leaves
					// both the SQL text and the description as the bare field name and caption.
					case 0:
						GetManuInputFilterString(filterRow, ref strFilterDesc, ref sFilter, needEscape);
						break;
					case 1:
						GetComboxFilterString(filterRow, ref strFilterDesc, ref sFilter);
						break;
					case 2:
						string valueDesc = string.Empty;
						string sValue = this.CheckInputValue(filterRow, ref valueDesc);
						sFilter = string.Format("{0} {1} {2}", sFilter, filterRow.CompareType.Operate, sValue.Trim());
						strFilterDesc = string.Format("{0} {1} {2}", strFilterDesc, filterRow.CompareType.Name, valueDesc);
						break;
					case 9:
						sFilter = this.GetCustomerFilter(filterRow);
						break;
					default:
						//strFilterDesc保持为字段名称
						//querySql保持为字段名称
						break;

				}
			}
			else
			{
				//不需要录入值的比较类型(如等于今天、属于今年等)
				sFilter = this.GetConstValue(filterRow, filterRow.CompareType, sFilter);
				// For null-analysis classes the description is just caption plus compare name. Any
				// other variable class also builds the description, through the same GetConstValue
				// call.
				if (filterRow.CompareType != null && NULLAnalysisClassNames.Contains(filterRow.CompareType.ClassName, StringComparer.OrdinalIgnoreCase))
				{
					strFilterDesc = string.Format("{0} {1}", strFilterDesc, filterRow.CompareType.Name);
				}
				else
				{
					strFilterDesc = this.GetConstValue(filterRow, filterRow.CompareType, strFilterDesc);
				}
			}

			// The description is laid out exactly like the SQL text, with brackets and Logic, so
			// the trailing-connective trim in BuildFilterSQL works on either.
			strFilterDesc = string.Format(" {0} {1} {2} {3}", filterRow.LeftBracket, strFilterDesc, filterRow.RightBracket, filterRow.Logic);
			if (needEscape)
			{
				// GetManuInputFilterString may already have added an ESCAPE clause inside its "OR
				// field IS NULL" wrapper; checking for " ESCAPE " keeps a second clause from being
				// appended.
				if (sFilter.IndexOf(" ESCAPE ") < 0)
				{
					sFilter = SpecialCharacterUtil.DefineEscapeChar(Context, sFilter);
				}
				filterRow.Value = backupValue;
			}
			strFilter[0] = string.Format(" {0} {1} {2} {3}", filterRow.LeftBracket, sFilter, filterRow.RightBracket, filterRow.Logic);
			strFilter[1] = strFilterDesc;

			return strFilter;
		}

		/// <summary>
		/// Unlike GetConstValue this calls GetScriptFilter and passes the raw row value as
		/// CompareValue. DbTableName is set only for lookup fields, from the lookup object's table.
		/// </summary>
		private string GetCustomerFilter(FilterRow filterRow)
		{
			string className = filterRow.CompareType.ClassName;
			string operater1 = filterRow.CompareType.Value.ToUpperInvariant();
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(className))
			{
				throw new KDBusinessException("Kingdee.BOS.Core.CommonFilter.SqlBuilder.GetCustomerFilter", string.Format(ResManager.LoadKDString("无法解析变量的值:", "002022030011458", SubSystemType.BASE) + operater1));
			}

			var builderContext = new ConditionVariableContext();
			builderContext.ExpressionBuildType = this.ExpressionBuildType;
			builderContext.Context = Context;
			builderContext.FieldName = filterRow.FilterField.FieldName;
			builderContext.ColType = filterRow.FilterField.FieldType;
			builderContext.Operater = filterRow.CompareType.Operate;
			builderContext.CompareValue = filterRow.Value;

			builderContext.DbTableName = filterRow.FilterField is FilterLookUpField
				? (filterRow.FilterField as FilterLookUpField).LookUpField.LookUpObject.TableName : null;

			// One shared factory instance resolves the variable class from its name on every call.
			ConditionVariableFactory variableFactory = ConditionVariableFactory.GetSingleInstance();

			return variableFactory.GetOrRegisterVariableInstance(className).GetScriptFilter(builderContext);
		}

		/// <summary>
		/// 下拉类型的比较值
		/// </summary>
		/// <param name="filterRow"></param>
		/// <param name="strFilterDesc"></param>
		/// <param name="sFilter"></param>
		/// <returns></returns>
		private void GetComboxFilterString(FilterRow filterRow, ref string strFilterDesc, ref string sFilter)
		{
			// The row number in the message is RowIndex + 1, the one-based number the user sees.
			string value = filterRow.Value;
			if (string.IsNullOrEmpty(value))
			{
				// “第 {0} 行：比较值不能为空”
				throw new KDBusinessException("Kingdee.BOS.Core.CommonFilter.SqlBuilder.GetComboxFilterString", string.Format(ResManager.LoadKDString("第 {0} 行：比较值不能为空", "002022030011431", SubSystemType.BASE), filterRow.RowIndex + 1));
			}
			if (this._businessInfo != null)
			{
				// For an editable combo field with element type 9 and an enum, a value typed as an
				// item caption is replaced by that item's value. The trimmed text must equal the
				// caption exactly, and when nothing matches the original text is kept.
				var fieldObj = this._businessInfo.GetField(filterRow.FilterField.Key) as ComboField;
				if (fieldObj != null && fieldObj.ElementType == 9 && fieldObj.EnumObject != null && fieldObj.IsCanEdit)
				{
					DynamicObjectViewCollection<EnumItem> items = ((EnumObject)fieldObj.EnumObject).Items;
					string text = items.Where(v1 => v1.Caption.ToString() == value.Trim()).Select(v1 => v1.Value).FirstOrDefault();
					if (!string.IsNullOrWhiteSpace(text))
					{
						value = text;
					}
				}
			}
			// For numeric storage types each comma part must be True/False or pass IsNumeric. The
			// value then goes into the SQL unquoted, so "5" with "=" gives "F = 5".
			if (filterRow.FilterField.FieldType == SqlStorageType.SqlServer_Bit ||
				filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_Bigint ||
				filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_decimal ||
				filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_float ||
				filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_Int ||
				filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_money ||
				filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_numeric ||
				filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_real ||
				filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_Smallint ||
				filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_Tinyint
				)
			{
				if (string.IsNullOrEmpty(value))
				{
					// “第 {0} 行：比较值不能为空”
					throw new KDBusinessException("Kingdee.BOS.Core.CommonFilter.SqlBuilder.GetComboxFilterString", string.Format(ResManager.LoadKDString("第 {0} 行：比较值不能为空", "002022030011431", SubSystemType.BASE), filterRow.RowIndex + 1));
				}
				else
				{
					foreach (var part in value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
					{
						if (!TrueFalseStr.Contains(part.Trim(), StringComparer.OrdinalIgnoreCase))
						{
							this.IsNumeric(part, true);
						}
					}
					sFilter = string.Format("{0} {1} {2}", sFilter, filterRow.CompareType.Operate, value);
				}
			}
			else if (filterRow.CompareType.Operate == "StatusEqualto")
			{
				// The StatusEqualto and StatusUnequalto operators become plain = and <> against a
				// prefixed, quote-escaped literal.
				sFilter = sFilter + " = " + GetDataBaseTypePrefix(filterRow) + "'" + EscapeQuote(value) + "' ";
			}
			else if (filterRow.CompareType.Operate == "StatusUnequalto")
			{
				sFilter = sFilter + " <> " + GetDataBaseTypePrefix(filterRow) + "'" + EscapeQuote(value) + "' ";
			}
			else if (filterRow.CompareType.Operate.Equals("Like") && 29 == filterRow.FilterField.ElementTypeID)//多选基础资料
			{
				string fieldname = sFilter;
				string[] sValues = value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				sFilter = "(";
				for (int i = 0; i < sValues.Length; i++)
				{
					if (i != 0)
						sFilter += " AND ";
					sFilter += string.Format("{0} {1} '%{2}%'", fieldname, "like", EscapeQuote(sValues[i]));
				}
				sFilter += ")";
			}
			else
			{
				// Every other combo case is handled by GetStringFilterString with the raw or
				// enum-mapped value.
				sFilter = this.GetStringFilterString(filterRow, filterRow.CompareType, sFilter, value);
			}

			// The description uses the caption found in the editor's store; it is empty when the
			// value is not listed.
			strFilterDesc = string.Format("{0} {1} {2}", strFilterDesc, filterRow.CompareType.Name, GetComboxItemCaption(filterRow));
		}

		/// <summary>
		/// 用户手工输入的的比较值
		/// </summary>
		/// <param name="filterRow"></param>
		/// <param name="strFilterDesc"></param>
		/// <param name="sFilter"></param>
		/// <param name="needEscape"></param>
		/// <returns></returns>
		private void GetManuInputFilterString(FilterRow filterRow, ref string strFilterDesc, ref string sFilter, bool needEscape)
		{
			//用户手工输入的的比较值
			string valueDesc = string.Empty;
			// CheckInputValue validates the text and returns it as a ready SQL literal such as
			// N'abc' or 12, and it sets valueDesc. With a kdcombo editor the description shows the
			// matching store caption instead of the raw value.
			string sValue = CheckInputValue(filterRow, ref valueDesc);
			if (filterRow.FilterField.Editor != null && StringUtils.EqualsIgnoreCase(filterRow.FilterField.Editor["xtype"].ToString(), "kdcombo"))
			{
				string combItemVal = this.GetComboxItemCaption(filterRow);
				if (!string.IsNullOrWhiteSpace(combItemVal))
				{
					valueDesc = combItemVal;
				}
			}
			if (filterRow.FilterField.FieldType == SqlStorageType.SqlServer_Bit ||
				filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_Bigint ||
				filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_decimal ||
				filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_float ||
				filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_Int ||
				filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_money ||
				filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_numeric ||
				filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_real ||
				filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_Smallint ||
				filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_Tinyint
				)
			{
				// For StatusAssistantEqualto, "1" gives "F = 1" and "0" gives "F  is null ". Any
				// other value leaves the SQL as the bare field name and the description unchanged.
				if (filterRow.CompareType.Operate == "StatusAssistantEqualto")
				{
					sFilter = filterRow.FilterField.FieldName;
					if (sValue == "1")
					{
						sFilter = string.Format("{0} {1} {2}", sFilter, "=", sValue);
						strFilterDesc = string.Format("{0} {1} {2}", strFilterDesc, "=", "True");
					}
					else if (sValue == "0")
					{
						sFilter = string.Format("{0} {1}", sFilter, " is null ");
						strFilterDesc = string.Format("{0} {1} {2}", strFilterDesc, "=", "False");
					}
				}
				else
				{
					sFilter = string.Format("{0} {1} {2}", sFilter, filterRow.CompareType.Operate, sValue);
					strFilterDesc = string.Format("{0} {1} {2}", strFilterDesc, filterRow.CompareType.Name, valueDesc);

					// 满足比较类型是不等于/非空，但查询条件中没有包含空值的查询
					// 物料不等于电脑，实际的SQL是物料<>’电脑‘所以对应的其他为空的物料无法查询出来
					if (NOTEXCEPTNULLVALUES.Contains(filterRow.CompareType.Value, StringComparer.OrdinalIgnoreCase))
					{
						// For a not-equal style code, 5 with "<>" becomes "(F <> 5 OR F IS NULL)".
						sFilter = string.Format("({0} OR {1} IS NULL)", sFilter, filterRow.FilterField.FieldName);
					}
				}
			}
			else if (filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_date || filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_DateTime)
			{
				// For both the SQL and the description the same range builder runs: the SQL gets
				// the validated value, the description the user's text on the caption.
				if (filterRow.FilterField.ElementTypeID == (int)BaseDataTypeEnum.TIME) //时间类型
				{
					sFilter = GetTimeFileterString(filterRow.CompareType, sFilter, sValue);
					strFilterDesc = GetTimeFileterString(filterRow.CompareType, strFilterDesc, valueDesc);
				}
				else
				{
					sFilter = this.GetDateTimeFilterString(filterRow, sFilter, sValue);
					strFilterDesc = this.GetDateTimeFilterString(filterRow, strFilterDesc, valueDesc);
				}
			}
			else
			{
				// The condition variable path gets the already quoted literal as CompareValue. Its
				// result replaces sFilter only; the description is rebuilt further down either
				// way.
				if (this.IgnoreOracleNLSCOMP && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterRow.CompareType.ClassName))
				{
					try
					{
						var builderContext = new ConditionVariableContext();
						builderContext.ExpressionBuildType = this.ExpressionBuildType;
						builderContext.Context = Context;
						builderContext.filterRow = filterRow;
						builderContext.FieldName = sFilter;
						builderContext.ColType = filterRow.FilterField.FieldType;
						builderContext.Operater = filterRow.CompareType.Operate;
						builderContext.CompareValue = sValue;

						builderContext.DbTableName = filterRow.FilterField is FilterLookUpField
							? (filterRow.FilterField as FilterLookUpField).LookUpField.LookUpObject.TableName : null;

						ConditionVariableFactory variableFactory = ConditionVariableFactory.GetSingleInstance();

						sFilter = variableFactory.GetOrRegisterVariableInstance(filterRow.CompareType.ClassName).GetVariableFilter(builderContext);
					}
					catch (Exception)
					{
						sFilter = string.Format("{0} {1} {2}", sFilter, filterRow.CompareType.Operate, sValue);
					}
				}
				else
				{
					sFilter = string.Format("{0} {1} {2}", sFilter, filterRow.CompareType.Operate, sValue);
					strFilterDesc = string.Format("{0} {1} {2}", strFilterDesc, filterRow.CompareType.Name, valueDesc);

					// Each branch returns at once, so Python rows skip the IS NULL widening and
					// the description rebuild below. The operator spellings "Like", "lIKE" and
					// "like" are told apart only by letter case and mean contains, starts-with and
					// ends-with.
					if (ExpressionBuildType == FilterExpressionBuildType.Python)
					{
						if (filterRow.CompareType.Operate == "=")
						{
							// CheckInputValue returns '' for an empty value, so "=" on an empty
							// value here means empty, a single blank or None.
							if (sValue == "''")
							{
								sFilter = $"({filterRow.FilterField.FieldName}==\'\' or {filterRow.FilterField.FieldName}==\' \' or {filterRow.FilterField.FieldName}==None)";
							}
							return;
						}
						else if (filterRow.CompareType.Operate == "<>")
						{
							if (sValue == "''")
							{
								sFilter = $"({filterRow.FilterField.FieldName}!=\'\' and {filterRow.FilterField.FieldName}!=\' \' and {filterRow.FilterField.FieldName}!=None)";
							}
							return;
						}
						else if (filterRow.CompareType.Operate == "Like")
						{
							string filExp = GetFieldNullPythonExpression(filterRow.FilterField.FieldName, "!=");
							// CheckInputValue returns the Python LIKE value unquoted, so quotes
							// are added here: Like with ab gives "(F != None and
							// F.find('ab')>=0)".
							sFilter = $"({filExp} and {filterRow.FilterField.FieldName}.find('{sValue}')>=0)";
							return;
						}
						else if (filterRow.CompareType.Operate == "Not Like")
						{
							string filExp = GetFieldNullPythonExpression(filterRow.FilterField.FieldName, "==");
							sFilter = $"({filExp} or {filterRow.FilterField.FieldName}.find('{sValue}')<0)";
							return;
						}
						else if (filterRow.CompareType.Operate == "lIKE")
						{
							string filExp = GetFieldNullPythonExpression(filterRow.FilterField.FieldName, "!=");
							sFilter = $"({filExp} and {filterRow.FilterField.FieldName}.startswith('{sValue}'))";
							return;
						}
						else if (filterRow.CompareType.Operate == "like")
						{
							string filExp = GetFieldNullPythonExpression(filterRow.FilterField.FieldName, "!=");
							sFilter = $"({filExp} and {filterRow.FilterField.FieldName}.endswith('{sValue}'))";
							return;
						}
						else if (filterRow.CompareType.Operate == "in")
						{
							string filExp = GetFieldNullPythonExpression(filterRow.FilterField.FieldName, "!=");
							// For "in" and "not in", sValue is the parenthesized quoted list from
							// CheckInputValue, such as ('a','b'), inserted straight after the
							// operator.
							sFilter = $"({filExp} and {filterRow.FilterField.FieldName} {filterRow.CompareType.Operate} {sValue})";
							return;
						}
						else if (filterRow.CompareType.Operate == "not in")
						{
							string filExp = GetFieldNullPythonExpression(filterRow.FilterField.FieldName, "==");
							sFilter = $"({filExp} or {filterRow.FilterField.FieldName} {filterRow.CompareType.Operate} {sValue})";
							return;
						}
					}
				}
				// 满足比较类型是不等于/非空，但查询条件中没有包含空值的查询
				// 物料不等于电脑，实际的SQL是物料<>’电脑‘所以对应的其他为空的物料无法查询出来
				if (NOTEXCEPTNULLVALUES.Contains(filterRow.CompareType.Value, StringComparer.OrdinalIgnoreCase))
				{
					if (needEscape)
					{
						sFilter = SpecialCharacterUtil.DefineEscapeChar(this.Context, sFilter);
					}
					sFilter = string.Format("(({0}) OR {1} IS NULL)", sFilter, filterRow.FilterField.FieldName);
				}

				// Rebuilt from the caption, replacing any description set above in this branch.
				strFilterDesc = string.Format("{0} {1} {2}", filterRow.FilterField.Caption, filterRow.CompareType.Name, valueDesc);
				// An empty literal changes meaning. "=" becomes "(F = N'' OR F IS NULL)". "<>" is
				// replaced entirely by ISNULL(F,' ')<>' ', which turns nulls into a blank so they
				// fail the test along with empty values.
				if (sValue == "''" || sValue == "N''")
				{
					if (filterRow.CompareType.Operate == "=")
					{
						sFilter = string.Format("({0} OR {1} IS NULL)", sFilter, filterRow.FilterField.FieldName);
						strFilterDesc = ResManager.LoadKDString("%1为空值", "002022030024396", SubSystemType.BASE, filterRow.FilterField.Caption);
					}
					else if (filterRow.CompareType.Operate == "<>")
					{
						sFilter = string.Format("( ISNULL({0},' ')<>' ')", filterRow.FilterField.FieldName);
						strFilterDesc = ResManager.LoadKDString("%1不为空值", "002022030024397", SubSystemType.BASE, filterRow.FilterField.Caption);
					}
				}
			}
		}

		/// <summary>
		/// With "!=" this gives "F != None"; callers join it with "and" or "or" so a None field is
		/// tested before any string call on it.
		/// </summary>
		private string GetFieldNullPythonExpression(string fieldName, string operate)
		{
			string val = $"{fieldName} {operate} None";
			return val;
		}

		/// <summary>
		/// 获取字符串过滤条件db的一般为varchar和nvarchar
		/// </summary>
		/// <param name="filterRow"></param>
		/// <param name="compareType"></param>
		/// <param name="sFilter"></param>
		/// <param name="sValue"></param>
		/// <returns></returns>
		private string GetStringFilterString(FilterRow filterRow, CompareType compareType, string sFilter, string sValue)
		{
			// For string, assistant and string-variable groups the value is inserted as given, so
			// it must already be a literal. Other groups quote, prefix and escape the trimmed
			// value themselves: ab becomes N'ab' when the prefix applies.
			if (compareType.GroupID == (int)FilterTypeEnum.StringType || //字符串的
				compareType.GroupID == (int)FilterTypeEnum.AssistantType || //辅助资料类型
				compareType.GroupID == (int)FilterTypeEnum.StringVariableType) //带字符串变量的
			{
				sFilter = string.Format("{0} {1} {2}", sFilter, compareType.Operate, sValue);
			}
			else
			{
				sFilter = string.Format("{0} {1} " + GetDataBaseTypePrefix(filterRow) + "'{2}'", sFilter, compareType.Operate, EscapeQuote(sValue.Trim()));
			}

			return sFilter;
		}

		private string EscapeQuote(string value)
		{
			// SQL doubles quotes, so O'k becomes O''k. Python doubles backslashes first and then
			// puts a backslash before each quote, so O'k becomes O\'k; the other order would
			// double the new backslashes.
			return this.ExpressionBuildType != FilterExpressionBuildType.Python ? value.Replace("'", "''") : value.Replace("\\", "\\\\").Replace("'", "\\'");
		}

		#region 时间类型比较    
		/// <summary>
		/// 获取时间区间的比较格式
		/// </summary>
		/// <param name="field"></param>
		/// <param name="operator1"></param>
		/// <param name="dates"></param>
		/// <returns></returns>
		private string GetCompareDateString(string field, string operator1, params DateTime[] dates)
		{
			// Day-level ranges with an exclusive upper bound at the next midnight. BETWEEN D and D
			// gives F >= D 00:00:00 AND F < D+1 00:00:00. ">" on D gives F >= D+1, "<=" gives F <
			// D+1, and "<>" gives F < D OR F >= D+1. On the last representable day
			// DateTime.AddDays(1) would throw, so DateTime.MaxValue is used instead. Any other
			// operator throws NotImplementedException.
			switch (operator1.ToUpperInvariant())
			{
				case "BETWEEN":
					if (dates[1].Year == 9999 && dates[1].Month == 12 && dates[1].Day == 31)
					{
						return "(" + field + ">=" + GetKSQlFormat(dates[0].Date) + " AND " + field + "<=" + GetKSQlFormat(DateTime.MaxValue) + ")";
					}
					else
					{
						return "(" + field + ">=" + GetKSQlFormat(dates[0].Date) + " AND " + field + "<" + GetKSQlFormat(dates[1].Date.AddDays(1)) + ")";
					}

				case ">":
					if (dates[0].Year == 9999 && dates[0].Month == 12 && dates[0].Day == 31)
					{
						return "(" + field + ">" + GetKSQlFormat(DateTime.MaxValue) + ")";
					}
					else
					{
						return "(" + field + ">=" + GetKSQlFormat(dates[0].Date.AddDays(1)) + ")";
					}

				case "<=":
					if (dates[0].Year == 9999 && dates[0].Month == 12 && dates[0].Day == 31)
					{
						return "(" + field + "<=" + GetKSQlFormat(DateTime.MaxValue) + ")";
					}
					else
					{
						return "(" + field + "<" + GetKSQlFormat(dates[0].Date.AddDays(1)) + ")";
					}

				case "<>":
					string onlyDate = GetUnaryString(field, "<", dates[0].Date);
					string onlyDatetime = null;
					if (dates[0].Year == 9999 && dates[0].Month == 12 && dates[0].Day == 31)
					{
						onlyDatetime = "(" + field + ">" + GetKSQlFormat(DateTime.MaxValue) + ")";
					}
					else
					{
						onlyDatetime = "(" + field + ">=" + GetKSQlFormat(dates[0].Date.AddDays(1)) + ")";
					}
					return string.Format("({0} OR {1})", onlyDate, onlyDatetime);
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// 日期时间类型的比较条件
		/// </summary>
		/// <param name="filterRow"></param>
		/// <param name="sFilter"></param>
		/// <param name="sValue"></param>
		/// <returns></returns>
		private string GetDateTimeFilterString(FilterRow filterRow, string sFilter, string sValue)
		{
			// DateTime.Parse throws on text it cannot read. Long date fields and values with a
			// time of day are converted from the user's time zone to the system zone. Date-only
			// values on other fields are compared as entered.
			var itemValue = DateTime.Parse(sValue);
			if (TimeZoneUtils.IsLongDateField(filterRow) || itemValue != itemValue.Date)
			{
				if (filterRow.CompareType.Id == SINGLEDATE)
				{
					// The single-date compare type spans the whole day, from D 00:00:00 to D
					// 23:59:59, both ends inclusive.
					sFilter = GetCompareDateTimeString(sFilter, "BETWEEN", ToSystemDate(itemValue.Date), ToSystemDate(itemValue.Date.AddDays(1).AddSeconds(-1)));
				}
				else if (filterRow.CompareType.Id == MONTH)
				{
					Tuple<DateTime, DateTime> month = GetMonth(itemValue);
					sFilter = GetCompareDateTimeString(sFilter, "BETWEEN", ToSystemDate(month.Item1), ToSystemDate(month.Item2));
				}
				else if (filterRow.CompareType.Id == YEAR)
				{
					Tuple<DateTime, DateTime> year = GetYear(itemValue);
					sFilter = GetCompareDateTimeString(sFilter, "BETWEEN", ToSystemDate(year.Item1), ToSystemDate(year.Item2));
				}
				else if (TimeZoneUtils.IsCreateDateField(filterRow) || TimeZoneUtils.IsModifyDateField(filterRow))
				{
					// Creation and modification date fields compare by calendar day for "=" and
					// "<>". For ">" and "<=" they compare by day only when the entered time is
					// midnight, and otherwise against the exact moment.
					if (filterRow.CompareType.Operate == "=")
					{
						sFilter = GetCompareDateString(sFilter, "BETWEEN", ToSystemDate(itemValue.Date), ToSystemDate(itemValue.Date));
					}
					else if (filterRow.CompareType.Operate == ">" || filterRow.CompareType.Operate == "<=")
					{
						if (itemValue.TimeOfDay == TimeSpan.Zero)
						{
							sFilter = GetCompareDateString(sFilter, filterRow.CompareType.Operate, ToSystemDate(itemValue.Date));
						}
						else
						{
							sFilter = GetUnaryString(sFilter, filterRow.CompareType.Operate, ToSystemDate(itemValue));
						}
					}
					else if (filterRow.CompareType.Operate == "<>")
					{
						sFilter = GetCompareDateString(sFilter, filterRow.CompareType.Operate, ToSystemDate(itemValue.Date));
					}
					else
					{
						sFilter = GetUnaryString(sFilter, filterRow.CompareType.Operate, ToSystemDate(itemValue));
					}
				}
				else
				{
					sFilter = GetUnaryString(sFilter, filterRow.CompareType.Operate, ToSystemDate(itemValue));
				}
			}
			else
			{
				if (filterRow.CompareType.Id == SINGLEDATE)
				{
					sFilter = GetCompareDateTimeString(sFilter, "BETWEEN", itemValue.Date, itemValue.Date.AddDays(1).AddSeconds(-1));
				}
				else if (filterRow.CompareType.Id == MONTH)
				{
					Tuple<DateTime, DateTime> month = GetMonth(itemValue);
					sFilter = GetCompareDateTimeString(sFilter, "BETWEEN", month.Item1, month.Item2);
				}
				else if (filterRow.CompareType.Id == YEAR)
				{
					Tuple<DateTime, DateTime> year = GetYear(itemValue);
					sFilter = GetCompareDateTimeString(sFilter, "BETWEEN", year.Item1, year.Item2);
				}
				else
				{
					// Date-only values on ordinary fields: "=" spans D 00:00:00 to D 23:59:59. ">"
					// and "<=" compare against D 23:59:59, so ">" starts at the next day. "<>"
					// excludes the whole day, and other operators such as ">=" use D 00:00:00.
					DateTime localEndDate = itemValue;
					if (itemValue == KDTimeZone.MaxSystemDateTime)
					{
						// For the system's maximum date the end of day is made by replacing
						// "00:00:00" in the text, which CheckInputDate appends to date-only input.
						string newDateString = sValue.Replace("00:00:00", "23:59:59");
						localEndDate = DateTime.Parse(newDateString);
					}
					else
					{
						localEndDate = new DateTime(itemValue.Year, itemValue.Month, itemValue.Day, 23, 59, 59);
					}
					if (filterRow.CompareType.Operate.Trim().Equals("="))
					{
						sFilter = this.GetCompareDateTimeString(sFilter, "BETWEEN", itemValue, localEndDate);
					}
					else if (filterRow.CompareType.Operate.Trim().Equals("<=") || filterRow.CompareType.Operate.Trim().Equals(">"))
					{
						sFilter = this.GetUnaryString(sFilter, filterRow.CompareType.Operate, localEndDate);
					}
					else if (filterRow.CompareType.Operate.Trim().Equals("<>"))
					{
						string condition2 = this.GetUnaryString(sFilter, "<", itemValue);
						string condition3 = this.GetUnaryString(sFilter, ">", localEndDate);
						sFilter = string.Format("({0} OR {1})", condition2, condition3);
					}
					else
					{
						sFilter = this.GetUnaryString(sFilter, filterRow.CompareType.Operate, itemValue);
					}
				}
			}
			return sFilter;
		}

		/// <summary>
		/// 单选按钮SQL查询拼接
		/// </summary>
		/// <param name="filterRow"></param>
		/// <returns></returns>
		private string GetDateTimeFileterString(FilterRow filterRow)
		{
			// Each listed date becomes its own parenthesized range, and the ranges are joined with
			// "or" and followed by the row's Logic. With no dates the result is an empty string
			// with no Logic.
			var sFilter = filterRow.FilterField.FieldName;
			string[] filterValueArray = null;
			if (IsArray(filterRow.Value))
			{
				var jarray = JArray.Parse(filterRow.Value);
				filterValueArray = jarray.Select(j => ObjectUtils.GetString(j)).ToArray();
			}
			else
			{
				filterValueArray = filterRow.Value.Split(',').ToArray();
			}

			List<string> filter = new List<string>();

			foreach (String item in filterValueArray)
			{
				if (item.IsNullOrEmptyOrWhiteSpace())
					continue;
				StringBuilder sb = new StringBuilder();
				var itemValue = DateTime.Parse(item);
				if (TimeZoneUtils.IsLongDateField(filterRow) || itemValue != itemValue.Date)
				{
					string subFilter;
					if (TimeZoneUtils.IsCreateDateField(filterRow) || TimeZoneUtils.IsModifyDateField(filterRow))
					{
						subFilter = GetCompareDateTimeString(sFilter, "BETWEEN", ToSystemDate(itemValue.Date), ToSystemDate(itemValue.Date.AddDays(1).AddSeconds(-1)));
					}
					else
					{
						// Long date fields other than creation or modification dates must equal
						// the converted moment exactly.
						subFilter = GetUnaryString(sFilter, "=", ToSystemDate(itemValue));
					}
					sb.Append("(");
					sb.Append(subFilter);
					sb.Append(")");
					filter.Add(sb.ToString());
				}
				else
				{
					// A date-only value covers its day from 00:00:00 to 23:59:59, with no time
					// zone conversion.
					DateTime start = itemValue;
					DateTime end = itemValue.Date.AddDays(1).AddSeconds(-1);
					String subFilter = GetCompareDateTimeString(sFilter, "BETWEEN", start, end);
					sb.Append("(");
					sb.Append(subFilter);
					sb.Append(")");
					filter.Add(sb.ToString());
				}

			}
			string result = string.Join(" or ", filter);
			if (filter.Count > 0)
			{
				result = "(" + result + ") " + filterRow.Logic;
			}
			return result;
		}
		#region 时间类型比较  
		/// <summary>
		/// 生成时间筛选条件
		/// </summary>
		/// <param name="compareType"></param>
		/// <param name="sFilter"></param>
		/// <param name="sValue"></param>
		/// <returns></returns>
		private string GetTimeFileterString(CompareType compareType, string sFilter, string sValue)
		{
			// A time-only text parses onto the current date, so the literal carries today's date
			// with the entered time. "<>" becomes F < t OR F > t.
			DateTime dtime = DateTime.Parse(sValue);

			if (compareType.Operate.Trim().Equals("<>"))
			{
				string condition2 = this.GetUnaryString(sFilter, "<", dtime);
				string condition3 = this.GetUnaryString(sFilter, ">", dtime);
				sFilter = string.Format("({0} OR {1})", condition2, condition3);
			}
			else
			{
				sFilter = this.GetUnaryString(sFilter, compareType.Operate, dtime);
			}


			return sFilter;
		}

		#endregion

		/// <summary>
		/// 检查用户输入的值是否是预定义常量
		/// </summary>
		/// <param name="filterRow"></param>
		/// <param name="compareType"></param>
		/// <param name="sFilter"></param>
		/// <returns></returns>
		private string GetConstValue(FilterRow filterRow, CompareType compareType, string sFilter)
		{
			// A numeric value becomes the integer constant through decimal and Convert.ToInt32,
			// which rounds halves to even: "2.5" gives 2 and "3.5" gives 4. An empty value passes
			// IsNumeric, fails TryParse and becomes 0.
			if (IsNumeric(filterRow.Value, false))
			{
				int constantsVar = 0;
				decimal compareValue = 0;
				if (decimal.TryParse(filterRow.Value, out compareValue))
				{
					constantsVar = Convert.ToInt32(compareValue);
				}
				sFilter = this.GetConstValue(filterRow, compareType.Operate, compareType.Value, compareType.ClassName, constantsVar);
			}
			else
			{
				// Day-count codes need a number, so a non-numeric value throws for them; other
				// codes go to the variable class with constant 0.
				string compareValue = compareType.Value.ToUpperInvariant();
				if (compareValue.Equals("TODAYBEFORE", StringComparison.OrdinalIgnoreCase) ||
					   compareValue.Equals("TODAYAFTER", StringComparison.OrdinalIgnoreCase) ||
					   compareValue.Equals("TODAYIN", StringComparison.OrdinalIgnoreCase) ||
					   compareValue.Equals("TODAYBEFOREDAYSBEFORE", StringComparison.OrdinalIgnoreCase) ||
					   compareValue.Equals("TODAYBEFOREDAYSAFTER", StringComparison.OrdinalIgnoreCase) ||
					   compareValue.Equals("TODAYAFTERDAYSBEFORE", StringComparison.OrdinalIgnoreCase) ||
					   compareValue.Equals("TODAYAFTERDAYSAFTER", StringComparison.OrdinalIgnoreCase) ||
					   compareValue.Equals("DAYBEFORETODAY", StringComparison.OrdinalIgnoreCase))
				{
					// “第 {0} 行：无效的输入值，请输入整数”
					throw new KDBusinessException("Kingdee.BOS.Core.CommonFilter.SqlBuilder.GetConstValue", string.Format(ResManager.LoadKDString("第 {0} 行：无效的输入值，请输入整数", "002022030011434", SubSystemType.BASE), filterRow.RowIndex));
				}
				else
				{
					sFilter = this.GetConstValue(filterRow, compareType.Operate, compareType.Value, compareType.ClassName, 0);
				}
			}

			return sFilter;
		}

		/// <summary>
		/// 验证用户输入的比较值
		/// </summary>
		/// <param name="filterRow"></param>
		/// <param name="valueDesc"></param>
		/// <returns></returns>
		private string CheckInputValue(FilterRow filterRow, ref string valueDesc)
		{
			// Returns the comparison value as a finished literal for the operator family: unquoted
			// numbers, normalized date text, quoted and prefixed strings, or a parenthesized list
			// for IN. Operators it does not handle get an empty string. valueDesc starts as the
			// raw text and is replaced for boolean inputs.
			string sValue = filterRow.Value;
			valueDesc = sValue;
			string returnVal = string.Empty;
			var operate = filterRow.CompareType.Operate.Trim().ToUpperInvariant();
			if (operate.Equals("=") || operate.Equals("==") || operate.Equals("!=") || operate.Equals("<=") || operate.Equals(">=") || operate.Equals(">") || operate.Equals("<") || operate.Equals("<>"))
			{
				// For numeric storage types in a comparison the value must be non-blank and
				// numeric, and it is inserted trimmed and unquoted, so " 12.5 " gives 12.5.
				if (filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_decimal ||     // 数值
					filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_float ||
					filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_money ||
					filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_numeric ||
					filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_real ||
					filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_smallmoney)
				{
					this.CheckIsEmtry(filterRow);
					this.IsNumeric(sValue, true);
					returnVal = sValue.Trim();
				}
				else if (filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_Bigint || //大整数
					filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_Int || //整数
					filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_Smallint || //小整数
					filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_Tinyint)
				{
					this.CheckIsEmtry(filterRow);
					this.IsInt(sValue, true);
					returnVal = sValue.Trim();
				}
				else if (filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_Tinyint) // 无符号整数
				{
					this.CheckIsEmtry(filterRow);
					this.IsUint(sValue, true);
					returnVal = sValue.Trim();
				}
				else if (filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_date)// 日期类型
				{
					this.CheckIsEmtry(filterRow);
					returnVal = CheckInputDate(filterRow, sValue);
				}
				else if (filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_DateTime)// 日期类型
				{
					this.CheckIsEmtry(filterRow);
					returnVal = CheckInputDateTime(filterRow);
				}
				else if (filterRow.FilterField.FieldType == SqlStorageType.SqlServer_Bit)
				{
					// Bit fields accept True/False as they are; other values must be integers. The
					// text is not trimmed or quoted here.
					this.CheckIsEmtry(filterRow);
					if (!TrueFalseStr.Contains(sValue.Trim(), StringComparer.OrdinalIgnoreCase))
					{
						this.IsInt(sValue, true);
					}
					returnVal = sValue;
				}
				else if (filterRow.FilterField.ElementTypeID == (int)BaseDataTypeEnum.CHECKBOX ||
					(filterRow.FilterField.Editor != null && filterRow.FilterField.Editor.Get("xtype").ToString() == "kdcheckbox"))
				{
					// For checkbox-style fields True or 1 become "1" and anything else "0", shown
					// as the localized yes or no, then quoted with marks; the N prefix is added
					// only when marks is "'".
					if (StringUtils.EqualsIgnoreCase(sValue, "True") || StringUtils.EqualsIgnoreCase(sValue, "1"))
					{
						sValue = "1";
						valueDesc = ResCacheManager.Yes;
					}
					else
					{
						sValue = "0";
						valueDesc = ResCacheManager.No;
					}
					if (this.marks.Equals("'"))
					{
						var prefix = GetDataBaseTypePrefix(filterRow);
						returnVal = prefix + marks + sValue + marks;
					}
					else
					{
						returnVal = marks + sValue + marks;
					}
				}
				else if ((int)filterRow.FilterField.FieldType == 175 &&
					(StringUtils.EqualsIgnoreCase(sValue, "True") || StringUtils.EqualsIgnoreCase(sValue, "False")))
				{
					if (StringUtils.EqualsIgnoreCase(sValue, "True"))
					{
						sValue = "1";
						valueDesc = ResCacheManager.Yes;
					}
					else
					{
						sValue = "0";
						valueDesc = ResCacheManager.No;
					}

					if (this.marks.Equals("'"))
					{
						var prefix = GetDataBaseTypePrefix(filterRow);
						returnVal = prefix + marks + sValue + marks;
					}
					else
					{
						returnVal = marks + sValue + marks;
					}
				}
				else
				{
					// General text is quote-escaped and wrapped in marks. O'k becomes N'O''k' when
					// the prefix applies, or 'O\'k' for Python, which has no prefix.
					if (this.ExpressionBuildType != FilterExpressionBuildType.Python)
					{
						sValue = sValue.Replace("'", "''");
					}
					else
					{
						sValue = sValue.Replace("\\", "\\\\").Replace("'", "\\'");
					}
					if (this.marks.Equals("'"))
					{
						returnVal = GetDataBaseTypePrefix(filterRow) + marks + sValue + marks;
					}
					else
					{
						returnVal = marks + sValue + marks;
					}
				}
			}
			else if (operate.EqualsIgnoreCase("in") || operate.EqualsIgnoreCase("not in"))
			{
				// For numeric IN lists every non-empty item must pass the type check, and the
				// trimmed original text goes into parentheses, so "1,2" gives (1,2).
				var filterValueArrary = sValue.Split(',');
				var filterValueList = filterValueArrary.Where(s => !string.IsNullOrEmpty(s)).ToList();
				if (filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_decimal ||     // 数值
					filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_float ||
					filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_money ||
					filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_numeric ||
					filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_real ||
					filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_smallmoney)
				{
					this.CheckIsEmtry(filterRow);
					foreach (var filterValue in filterValueList)
					{
						this.IsNumeric(filterValue, true);
					}
					returnVal = string.Format("({0})", sValue.Trim());
				}
				else if (filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_Bigint || //大整数
					filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_Int || //整数
					filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_Smallint || //小整数
					filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_Tinyint)
				{
					this.CheckIsEmtry(filterRow);
					foreach (var filterValue in filterValueList)
					{
						this.IsInt(filterValue, true);
					}
					returnVal = string.Format("({0})", sValue.Trim());
				}
				else if (filterRow.FilterField.FieldType == SqlStorageType.Sqlserver_Tinyint) // 无符号整数
				{
					this.CheckIsEmtry(filterRow);
					foreach (var filterValue in filterValueList)
					{
						this.IsUint(filterValue, true);
					}
					returnVal = string.Format("({0})", sValue.Trim());
				}
				else
				{
					this.CheckIsEmtry(filterRow);
					if (this.ExpressionBuildType != FilterExpressionBuildType.Python)
					{
						sValue = sValue.Replace("'", "''");
					}
					else
					{
						sValue = sValue.Replace("\\", "\\\\").Replace("'", "\\'");
					}
					// Quotes are escaped before splitting, so commas still separate items. "a,b"
					// gives (N'a',N'b'), and a value made only of commas throws.
					filterValueArrary = sValue.Split(',');
					filterValueList = filterValueArrary.Where(s => !string.IsNullOrEmpty(s)).ToList();
					if (filterValueList.Count == 0)
					{
						// 无效的输入值
						throw new KDBusinessException("Kingdee.BOS.Core.CommonFilter.SqlBuilder.CheckInputValue", ResManager.LoadKDString("无效的输入值", "002022030011452", SubSystemType.BASE));
					}
					if (this.marks.Equals("'"))
					{
						returnVal = string.Format("({0})", string.Join(",", filterValueList.Select(s => GetDataBaseTypePrefix(filterRow) + marks + s + marks)));
					}
					else
					{
						returnVal = string.Format("({0})", string.Join(",", filterValueList.Select(s => marks + s + marks)));
					}
				}
			}
			else if (operate.Equals("LIKE", StringComparison.OrdinalIgnoreCase) ||
					 operate.Equals("NOT LIKE", StringComparison.OrdinalIgnoreCase) ||
					 operate.Equals("lIKE", StringComparison.OrdinalIgnoreCase) ||
					 operate.Equals("like", StringComparison.OrdinalIgnoreCase))
			{
				// 针对Python移动端适配
				if (this.ExpressionBuildType != FilterExpressionBuildType.Python)
				{
					// Quotes are doubled first, then spaces become '%' if blank splitting is on.
					// The original operator spelling picks the pattern: "lIKE" gives 'v%', "like"
					// gives '%v', and the other LIKE spellings give '%v%'.
					sValue = sValue.Replace("'", "''");
					if (this.BlankSplitQueryEnabled)
					{
						sValue = sValue.Replace(" ", "%");
					}

					var prefix = GetDataBaseTypePrefix(filterRow);
					if (filterRow.CompareType.Operate.Equals("lIKE"))
					{
						returnVal = prefix + marks + string.Format("{0}%", sValue) + marks;
					}
					else if (filterRow.CompareType.Operate.Equals("like"))
					{
						returnVal = prefix + marks + string.Format("%{0}", sValue) + marks;
					}
					else
					{
						returnVal = prefix + marks + string.Format("%{0}%", sValue) + marks;
					}
				}
				else
				{
					// python 字段需要对单引号进行转义
					sValue = sValue.Replace("\\", "\\\\").Replace("'", "\\'");
					// For Python the escaped value is returned without quotes or wildcards;
					// GetManuInputFilterString puts it inside a find, startswith or endswith call.
					returnVal = sValue;
				}
			}
			else if (operate.Equals("StatusAssistantEqualto", StringComparison.OrdinalIgnoreCase))
			{
				// For StatusAssistantEqualto, True and false map to 1 and 0 before the integer
				// check, and other text must already be an integer.
				this.CheckIsEmtry(filterRow);
				// 转换显示值 "True" / "False"
				if (StringUtils.EqualsIgnoreCase(sValue, "True"))
				{
					sValue = "1";
					valueDesc = ResCacheManager.Yes;
				}
				else if (StringUtils.EqualsIgnoreCase(sValue, "false"))
				{
					sValue = "0";
					valueDesc = ResCacheManager.No;
				}
				this.IsInt(sValue, true);
				returnVal = sValue.Trim();
			}

			return returnVal;
		}

		/// <summary>
		/// 判断布尔类型
		/// </summary>
		/// <param name="filterRow"></param>
		/// <param name="boolVal"></param>
		/// <returns></returns>
		private bool IsNeedConverBoolType(FilterRow filterRow, string boolVal)
		{
			// True only for checkbox-style fields (element type, kdcheckbox editor or field type
			// 175) when the value is True or False in any letter case.
			return (filterRow.FilterField.ElementTypeID == (int)BaseDataTypeEnum.CHECKBOX ||
				(filterRow.FilterField.Editor != null && filterRow.FilterField.Editor.Get("xtype").ToString() == "kdcheckbox") ||
				((int)filterRow.FilterField.FieldType == 175)) && TrueFalseStr.Contains(boolVal, StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>
		/// 过滤器输入值中含有Bool类型，则对其转换为数据库类型字符。控件value中的值为中文值。
		/// </summary>
		/// <param name="filterRow"></param>
		/// <param name="boolVal"></param>
		/// <returns></returns>
		private string ConvertBoolToChar(FilterRow filterRow, string boolVal)
		{
			// For checkbox-style fields True becomes "1" and False becomes "0"; every other value
			// is returned unchanged.
			if (!IsNeedConverBoolType(filterRow, boolVal))
			{
				return boolVal;
			}
			string sValue = "0";
			if (StringUtils.EqualsIgnoreCase(boolVal, "True") || StringUtils.EqualsIgnoreCase(boolVal, "1"))
			{
				sValue = "1";
			}
			return sValue;
		}

		/// <summary>
		/// A value made only of whitespace counts as missing; the message gives the one-based row
		/// number.
		/// </summary>
		private void CheckIsEmtry(FilterRow filterRow)
		{
			string checkStr = filterRow.Value;
			if (checkStr.Trim().Length == 0)
			{
				// “第 {0} 行：未输入比较值”
				throw new KDBusinessException("Kingdee.BOS.Core.CommonFilter.SqlBuilder.CheckIsEmtry", string.Format(ResManager.LoadKDString("第 {0} 行：未输入比较值", "002022030011437", SubSystemType.BASE), filterRow.RowIndex + 1));
			}
		}

		/// <summary>
		/// 检查日期类型比较值
		/// </summary>
		/// <param name="filterRow"></param>
		/// <returns></returns>
		private string CheckInputDateTime(FilterRow filterRow)
		{
			string sValue;
			// The TryParse result is not checked: text that cannot be read leaves
			// DateTime.MinValue, year 1. The year check below rejects that value whenever the
			// minimum system year is above 1.
			DateTime.TryParse(filterRow.Value, out DateTime tmpDateTime);        // 日期
			string sValue01 = String.Format("{0:yyyy-MM-dd HH:mm:ss}", tmpDateTime);
			var operater = filterRow.CompareType.Operate;
			if (operater.Equals("TODAYBEFORE", StringComparison.OrdinalIgnoreCase) ||
				operater.Equals("TODAYAFTER", StringComparison.OrdinalIgnoreCase) ||
				operater.Equals("TODAYIN", StringComparison.OrdinalIgnoreCase) ||
				operater.Equals("TODAYBEFOREDAYSBEFORE", StringComparison.OrdinalIgnoreCase) ||
				operater.Equals("TODAYBEFOREDAYSAFTER", StringComparison.OrdinalIgnoreCase) ||
				operater.Equals("TODAYAFTERDAYSBEFORE", StringComparison.OrdinalIgnoreCase) ||
				operater.Equals("TODAYAFTERDAYSAFTER", StringComparison.OrdinalIgnoreCase) ||
				operater.Equals("DAYBEFORETODAY", StringComparison.OrdinalIgnoreCase))
			{
				this.IsUint(sValue01, true);
				sValue = sValue01.Trim();
			}
			else
			{
				this.IsDateTimeString(sValue01, true);
				if (tmpDateTime.Year < KDTimeZone.MinSystemDateTime.Year)
				{
					// “第 {0} 行：无效的输入值，输入日期必须大于等于{1}年”
					throw new KDBusinessException("Kingdee.BOS.Core.CommonFilter.SqlBuilder.CheckInputDateTime", string.Format(ResManager.LoadKDString("第 {0} 行：无效的输入值，输入日期必须大于等于{1}年", "002022030011440", SubSystemType.BASE), filterRow.RowIndex, KDTimeZone.MinSystemDateTime.Year));
				}

				if (sValue01.IndexOf(":") > 0)
				{
					sValue = sValue01;
				}
				else
				{
					sValue = sValue01 + " 00:00:00";
				}
			}

			return sValue;
		}

		/// <summary>
		/// 检查日期字符
		/// </summary>
		/// <param name="value"></param>
		/// <param name="bThrowErr"></param>
		/// <returns></returns>
		/// <exception cref="KDBusinessException"></exception>
		public bool IsDateString(String value, bool bThrowErr)
		{

			DateTime time;
			// DateTime.TryParse reads the text with the current culture, so which formats are
			// accepted depends on that culture.
			bool success = DateTime.TryParse(value, out time);

			if (!success)
			{
				if (bThrowErr)
				{
					// “无效的输入值，请输入日期，格式如：2010/12/25或2010-12-25 10:30:30”
					throw new KDBusinessException("Kingdee.BOS.Core.CommonFilter.SqlBuilder.IsDateString", ResManager.LoadKDString("无效的输入值，请输入日期，格式如：2010/12/25或2010-12-25 10:30:30", "002022030011443", SubSystemType.BASE));
				}

			}
			return success;
		}
		/// <summary>
		/// 检查时间字符
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public bool IsTimeString(String value)
		{
			// Accepts hours 0 to 23 and one- or two-digit minutes and seconds: "7:5:9" and
			// "23:59:59" match, "24:00:00" does not.
			return Regex.IsMatch(value, "^((20|21|22|23|[0-1]?\\d):[0-5]?\\d:[0-5]?\\d)$");
		}

		/// <summary>
		/// 检查日期和时间字符
		/// </summary>
		/// <param name="StrSource"></param>
		/// <param name="bThrowErr"></param>
		/// <returns></returns>
		/// <exception cref="KDBusinessException"></exception>
		public bool IsDateTimeString(String StrSource, bool bThrowErr)
		{
			DateTime time;
			bool success = DateTime.TryParse(StrSource, out time);

			if (!success)
			{

				if (bThrowErr)
				{
					//“无效的输入值，请输入日期，格式如：1999/12/25或1999-12-25 10:30:30”
					throw new KDBusinessException("Kingdee.BOS.Core.CommonFilter.SqlBuilder.IsDateTimeString", ResManager.LoadKDString("无效的输入值，请输入日期，格式如：1999/12/25或1999-12-25 10:30:30", "002022030011446", SubSystemType.BASE));

				}
			}
			return success;
		}


		/// <summary>
		/// 检查日期类型比较值
		/// </summary>
		/// <param name="filterRow"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		private string CheckInputDate(FilterRow filterRow, string value)
		{
			// 1:"2010/12/30"
			// 2:"2010/12/30 12:12:12.000"
			// 3:2010

			string sValue;
			// The day-count codes sit in CompareType.Value, not Operate. For them the value must
			// be numeric and is returned trimmed; any other value must parse as a date no earlier
			// than the minimum system year.
			string operater = filterRow.CompareType.Value;
			if (operater.Equals("TODAYBEFORE", StringComparison.OrdinalIgnoreCase) || //同昨天、同上月、同本年的也是在操作符的value中
				operater.Equals("TODAYAFTER", StringComparison.OrdinalIgnoreCase) ||
				operater.Equals("TODAYIN", StringComparison.OrdinalIgnoreCase) ||
				operater.Equals("TODAYBEFOREDAYSBEFORE", StringComparison.OrdinalIgnoreCase) ||
				operater.Equals("TODAYBEFOREDAYSAFTER", StringComparison.OrdinalIgnoreCase) ||
				operater.Equals("TODAYAFTERDAYSBEFORE", StringComparison.OrdinalIgnoreCase) ||
				operater.Equals("TODAYAFTERDAYSAFTER", StringComparison.OrdinalIgnoreCase) ||
				operater.Equals("DAYBEFORETODAY", StringComparison.OrdinalIgnoreCase))

			{
				// 判断为整数
				this.IsNumeric(filterRow.Value.Trim(), true);
				sValue = filterRow.Value.Trim();
			}
			else
			{
				// 判断为日期格式的字符串
				this.IsDateString(filterRow.Value, true);

				if (DateTime.Parse(value).Year < KDTimeZone.MinSystemDateTime.Year)
				{
					// “第 {0} 行：无效的输入值，输入日期必须大于等于{1}年”
					throw new KDBusinessException("Kingdee.BOS.Core.CommonFilter.SqlBuilder.CheckInputDate", string.Format(ResManager.LoadKDString("第 {0} 行：无效的输入值，输入日期必须大于等于{1}年", "002022030011440", SubSystemType.BASE), filterRow.RowIndex, KDTimeZone.MinSystemDateTime.Year));
				}

				// Text with no ':' is treated as a date only and gets " 00:00:00" appended. This
				// suffix is what the end-of-day replacement in GetDateTimeFilterString looks for.
				sValue = value.IndexOf(":") > 0 ? value : value + " 00:00:00";
			}

			return sValue;
		}

		/// <summary>
		/// 判断输入是否是正整数
		/// </summary>
		/// <param name="value"></param>
		/// <param name="bThrowErr"></param>
		/// <returns></returns>
		private bool IsUint(string value, bool bThrowErr)
		{
			// Positive integers without leading zeros: "12" passes, while "0" and "007" fail.
			bool success = Regex.IsMatch(value.Trim(), @"^[1-9]\d*$");  // 正整数

			if (bThrowErr && !success)
			{
				// “无效的输入值，请输入正整数”
				throw new KDBusinessException("Kingdee.BOS.Core.CommonFilter.SqlBuilder.IsUint", ResManager.LoadKDString("无效的输入值，请输入正整数", "002022030011449", SubSystemType.BASE));
			}

			return success;
		}

		/// <summary>
		/// 判断输入是否是数值
		/// </summary>
		/// <param name="value"></param>
		/// <param name="bThrowErr"></param>
		/// <returns></returns>
		private bool IsNumeric(string value, bool bThrowErr)
		{
			// Every part of the pattern is optional, so "", "+" and "." pass along with "-3.25".
			// Exponent forms such as "1e5" fail.
			bool success = Regex.IsMatch(value.Trim(), @"^[+-]?\d*[.]?\d*$");  // 数字
			if (bThrowErr && !success)
			{
				// “无效的输入值”
				throw new KDBusinessException("Kingdee.BOS.Core.CommonFilter.SqlBuilder.IsNumeric", ResManager.LoadKDString("无效的输入值", "002022030011452", SubSystemType.BASE));
			}

			return success;
		}

		/// <summary>
		/// 判断输入是否的整数
		/// </summary>
		/// <param name="value"></param>
		/// <param name="bThrowErr"></param>
		/// <returns></returns>
		public bool IsInt(string value, bool bThrowErr)
		{
			// Digits are optional, so "" and "-" pass as integers, while "1.0" fails.
			bool success = Regex.IsMatch(value.Trim(), @"^[+-]?\d*$");  // 整数
			if (!success)
			{
				if (bThrowErr)
				{
					// “无效的输入值，请输入整数”
					throw new KDBusinessException("Kingdee.BOS.Core.CommonFilter.SqlBuilder.IsInt", ResManager.LoadKDString("无效的输入值，请输入整数", "002022030011455", SubSystemType.BASE));
				}
			}
			return success;
		}
		#endregion

		#region [敏捷BI] - 变量类型比较，继承自FormVarFilterCondition.GetConstVarValue
		/// <summary>
		/// 预定义常量查询条件拼接
		/// 提取方法，它解析自FormVarFilterCondition.GetConstVarValue
		/// </summary>
		/// <param name="filterRow"></param>
		/// <param name="operater"></param>
		/// <param name="compareValue"></param>
		/// <param name="className"></param>
		/// <param name="constantEnum"></param>
		/// <returns></returns>
		public string GetConstValue(FilterRow filterRow, string operater, string compareValue, string className, int constantEnum)
		{
			// The variable class named by className builds the text from the field name, the
			// operator, the reference time and the integer constant, such as the number of days.
			// Without a class name the call throws and shows the compare value in upper case.
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(className))
			{
				throw new KDBusinessException("Kingdee.BOS.Core.CommonFilter.SqlBuilder.GetConstValue", string.Format(ResManager.LoadKDString("无法解析变量的值:", "002022030011458", SubSystemType.BASE) + compareValue.ToUpperInvariant()));
			}

			var builderContext = new ConditionVariableContext();
			builderContext.ExpressionBuildType = this.ExpressionBuildType;
			builderContext.Context = Context;
			builderContext.filterRow = filterRow;
			builderContext.FieldName = filterRow.FilterField.FieldName;
			builderContext.ColType = filterRow.FilterField.FieldType;
			builderContext.Operater = operater;
			builderContext.NowTime = now;
			builderContext.ConstantValue = constantEnum;

			ConditionVariableFactory variableFactory = ConditionVariableFactory.GetSingleInstance();

			return variableFactory.GetOrRegisterVariableInstance(className).GetVariableFilter(builderContext);
		}
		#endregion
		#region 内置参数

		#region 常用构建方法
		private string GetUnaryString(string field, string operater, DateTime dateTime)
		{
			// No spaces are inserted: F with ">=" gives F>={ts'...'}.
			return field + operater + GetKSQlFormat(dateTime);
		}

		private string GetBetweenTimeString(string field, DateTime minDateTime, DateTime maxDateTime)
		{
			// Both ends are inclusive, which is why callers pass end times such as 23:59:59.
			return "(" + field + ">=" + GetKSQlFormat(minDateTime) + " and " + field + "<=" + GetKSQlFormat(maxDateTime) + ")";
		}

		/// <summary>
		/// BETWEEN is the only operator; anything else throws NotImplementedException.
		/// </summary>
		private string GetCompareDateTimeString(string field, string operator1, params DateTime[] datetimes)
		{
			switch (operator1.ToUpperInvariant())
			{
				case "BETWEEN":
					return GetBetweenTimeString(field, datetimes[0], datetimes[1]);
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Produces the ODBC timestamp escape with whole seconds only, so any fraction of a second
		/// is dropped.
		/// </summary>
		private string GetKSQlFormat(DateTime dateTime)
		{
			//转换成{ts'yyyy-MM-dd HH:mm:ss'}，避免日期格式错误：月份超出范围
			return "{ts'" + dateTime.ToString("yyyy-MM-dd HH:mm:ss") + "'}";
		}

		private DateTime ToSystemDate(DateTime datetime)
		{
			// Treats the value as a time in the current user's zone and returns the same moment in
			// the system zone; it needs Context to be set.
			return Context.CurrentUserTimeZone.ConvertTime(datetime, Context.SystemTimeZone);
		}
		private DateTime GetSystemDate(DateTime dateTime, int diff)
		{
			// Midnight of the given day shifted by diff days, then converted to the system zone:
			// diff -1 on now gives the start of yesterday.
			DateTime systemDate = dateTime.Date.AddDays(diff);
			return ToSystemDate(systemDate);
		}

		private DateTime GetSystemDate(int diff)
		{
			return GetSystemDate(now.Value, diff);
		}

		private Tuple<DateTime, DateTime> GetSystemWeek(int diff)
		{
			// Weeks run Sunday to Saturday because DayOfWeek counts Sunday as 0. On a Wednesday
			// (3), diff 0 gives start = date - 3 and end = date + 3, both at midnight.
			DateTime systemDate = now.Value.Date.AddDays(diff * 7);
			DateTime start = systemDate.AddDays(0 - (int)systemDate.DayOfWeek);
			DateTime end = systemDate.AddDays(7 - (int)systemDate.DayOfWeek - 1);
			return new Tuple<DateTime, DateTime>(ToSystemDate(start), ToSystemDate(end));
		}

		private Tuple<DateTime, DateTime> GetSystemMonth(int diff)
		{
			// The end is the first day of the next month, so callers compare against it as an
			// exclusive bound.
			DateTime systemDate = now.Value.Date.AddMonths(diff);
			DateTime start = new DateTime(systemDate.Year, systemDate.Month, 1);
			DateTime end = start.AddMonths(1);
			return new Tuple<DateTime, DateTime>(ToSystemDate(start), ToSystemDate(end));
		}

		private Tuple<DateTime, DateTime> GetMonth(DateTime dateTime)
		{
			// The end is the last second of the month, an inclusive bound. December of year 9999
			// is special-cased because AddMonths(1) would go past DateTime's range.
			DateTime start = new DateTime(dateTime.Year, dateTime.Month, 1);
			DateTime end = new DateTime();
			if (dateTime.Year == 9999 && dateTime.Month == 12)
				end = new DateTime(9999, 12, 31, 23, 59, 59);
			else
				end = start.AddMonths(1).AddSeconds(-1);
			return new Tuple<DateTime, DateTime>(start, end);
		}

		private Tuple<DateTime, DateTime> GetSystemYear(int diff)
		{
			// The end is the first day of the next year, an exclusive bound like GetSystemMonth.
			DateTime systemDate = now.Value.Date.AddYears(diff);
			DateTime start = new DateTime(systemDate.Year, 1, 1);
			DateTime end = start.AddYears(1);
			return new Tuple<DateTime, DateTime>(ToSystemDate(start), ToSystemDate(end));
		}

		private Tuple<DateTime, DateTime> GetYear(DateTime dateTime)
		{
			// The end is the last second of the year; year 9999 is special-cased for the same
			// overflow reason as GetMonth.
			DateTime start = new DateTime(dateTime.Year, 1, 1);
			DateTime end = new DateTime();
			if (dateTime.Year == 9999)
				end = new DateTime(9999, 12, 31, 23, 59, 59);
			else
				end = start.AddYears(1).AddSeconds(-1);
			return new Tuple<DateTime, DateTime>(start, end);
		}
		#endregion
		#region 常量变量
		private ConstantsEnum GetConstantsEnumString(string campareValue)
		{
			// The member name must match exactly, letter case included; an unknown name throws.
			foreach (ConstantsEnum constants in GetEnumValues(typeof(ConstantsEnum)))
			{
				if (constants.ToString().Equals(campareValue))
				{
					return constants;
				}
			}
			throw new KDBusinessException("Kingdee.BOS.Core.CommonFilter.SqlBuilder.GetConstantsEnumString", ResManager.LoadKDString("未知的比较类型", "002024030011350", SubSystemType.BASE));
		}

		private static Object[] GetEnumValues(Type enumType)
		{
			// Reads every static field of the enum type; for an enum GetRawConstantValue gives
			// each member's underlying number, which the caller's loop casts back to
			// ConstantsEnum.
			System.Reflection.FieldInfo[] fieldInfo = enumType.GetFields(System.Reflection.BindingFlags.Static |
				System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			Object[] objValues = new Object[fieldInfo.Length];
			for (int i = 0; i < fieldInfo.Length; i++)
			{
				objValues[i] = fieldInfo[i].GetRawConstantValue();
			}
			return objValues;
		}

		/// <summary>
		/// 下拉类型的包括单选按钮用的下拉类型
		/// </summary>
		/// <param name="filterRow"></param>
		/// <returns></returns>
		private string GetComboxItemCaption(FilterRow filterRow)
		{
			// The editor's store holds [value, caption] arrays. The value is matched without
			// regard to case and its caption returned, or the value itself when an entry has no
			// caption. A blank value, a missing editor or store, or no match gives an empty
			// string.
			string selectValue = filterRow.Value;

			if (string.IsNullOrWhiteSpace(selectValue))
			{
				return string.Empty;
			}

			if (filterRow.FilterField.Editor == null)
			{
				return string.Empty;
			}

			JSONArray storeArray = filterRow.FilterField.Editor.Get("store") as JSONArray;
			if (storeArray == null)
			{
				return string.Empty;
			}

			foreach (JSONArray item in storeArray)
			{
				if (StringUtils.EqualsIgnoreCase(selectValue, Convert.ToString(item[0])))
				{
					return item.Count > 1 ? Convert.ToString(item[1]) : Convert.ToString(item[0]);
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// 获取db对应前缀
		/// </summary>
		/// <param name="filterRow"></param>
		/// <returns></returns>
		private string GetDataBaseTypePrefix(FilterRow filterRow)
		{
			// Python never gets a prefix. A row without a field gets "N". DatabaseType 167 gets
			// none, and every other database type gets "N", the Unicode string literal prefix.
			if (this.ExpressionBuildType == FilterExpressionBuildType.Python)
			{
				return "";
			}
			if (filterRow == null || filterRow.FilterField == null)
			{
				return "N";
			}
			if (filterRow.FilterField.DatabaseType == 167)
			{
				return "";
			}
			return "N";
		}
		/// <summary>
		/// 判断是否为数组格式的字符串
		/// </summary>
		/// <param name="inputStr"></param>
		/// <returns></returns>
		private bool IsArray(string inputStr)
		{
			// Only the outer brackets are checked after trimming, so text that passes can still
			// make JArray.Parse throw.
			if (inputStr == null || !inputStr.Trim().StartsWith("[") || !inputStr.Trim().EndsWith("]"))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Always compared without regard to case, so true, TRUE and True are treated alike.
		/// </summary>
		private string[] TrueFalseStr = new string[] { "True", "False" };
		#endregion
		#endregion
	}
}
