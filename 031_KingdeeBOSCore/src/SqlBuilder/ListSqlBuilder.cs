/*
 * Generates the SQL behind a list view. BuildSqlForList turns the query's FROM, select fields,
 * where condition, filter, permission, data-rule, org-isolation and form-id clauses into a SELECT
 * ... INTO a temporary table, numbered by ROW_NUMBER as fidentityid, followed by two CREATE INDEX
 * statements. It must run first, because it fills SQLFrom, SQLSelect and the SynDataFromBillToList
 * key fields that the tree builders reuse when they copy rows from that table into a second one.
 * The summary builders aggregate over an already filled table, and BuidSqlForSynSQl re-reads
 * chosen rows by key through a table-valued parameter.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Objects.SqlBuilder;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.Core.SqlBuilder
{
	public class ListSqlBuilder : DynamicSqlBuilder, IListSqlBuilder, ISqlBuilder
	{
		/// <summary>
		/// Set by subclasses; nothing in this class assigns it.
		/// </summary>
		public DynamicObjectType DynamicObjectType { get; protected set; }

		/// <summary>
		/// Maps each selected field's FieldName to its field Key. It is rebuilt on every
		/// BuildSQLSelect call, and a repeated FieldName keeps the last Key added.
		/// </summary>
		public Dictionary<string, string> FieldKeyMap { get; protected set; }

		/// <summary>
		/// When true on a non-standard edition with zero or several isolation orgs, BuildSqlForList
		/// keeps only rows whose primary key equals their master key.
		/// </summary>
		public bool IsSingleForQuery { get; set; }

		/// <summary>
		/// Forwards to the shared SynDataFromBillToList instance, which the constructor creates.
		/// The setter ignores the value while that instance is null.
		/// </summary>
		public string IdListTableName
		{
			get
			{
				return this.synDataFromBillToList.IdListTableName;
			}
			set
			{
				if (this.synDataFromBillToList != null)
				{
					this.synDataFromBillToList.IdListTableName = value;
				}
			}
		}

		protected SynDataFromBillToList synDataFromBillToList
		{
			get
			{
				return this._synDataFromBillToList;
			}
			set
			{
				this._synDataFromBillToList = value;
			}
		}

		public string ListType { get; set; }

		/// <summary>
		/// Backed by iRowCount, which starts at 2000.
		/// </summary>
		public int MaxRowCount
		{
			get
			{
				return this.iRowCount;
			}
			set
			{
				this.iRowCount = value;
			}
		}

		/// <summary>
		/// The FROM and WHERE text BuildSqlForList assembled, without the master-key restriction.
		/// It is empty until that method runs.
		/// </summary>
		public string SQLFromAndWhere { get; protected set; }

		/// <summary>
		/// The same SELECT that BuildSqlForList writes into the temporary table, but without INTO,
		/// so it can be run on its own.
		/// </summary>
		public string SelectWhereFullSQL { get; protected set; }

		/// <summary>
		/// The select list plus the ROW_NUMBER column, without the SELECT keyword.
		/// </summary>
		public string SelectFullSQL { get; protected set; }

		/// <summary>
		/// tableName is the temporary table that BuildSqlForList fills and that the tree builders
		/// read as T1. It is also handed to SynDataFromBillToList so both use the same table.
		/// </summary>
		public ListSqlBuilder(Context context, QueryInfo queryInfo, SqlBuilderParameter sqlbuilderparameter, string tableName) : base(context, queryInfo, sqlbuilderparameter)
		{
			this._tableName = tableName;
			this.UserTopSearch = true;
			this.synDataFromBillToList = new SynDataFromBillToList(this.Context);
			this.synDataFromBillToList.TableName = this._tableName;
		}

		/// <summary>
		/// Returns three statements to run in order: the SELECT ... INTO that creates and fills
		/// _tableName, then an index on fidentityid, then an index on the primary-key column. The
		/// indexes need the table to exist. tableName receives _tableName.
		/// </summary>
		public virtual List<string> BuildSqlForList(ref string tableName)
		{
			List<string> list = new List<string>();
			// BuildSQLFROM and BuildSQLSelect fill SQLFrom, SQLSelect and SQLFields, which the
			// rest of this method and the tree builders read.
			base.BuildSQLFROM();
			this.BuildSQLSelect();
			this.synDataFromBillToList.KeyFields = this.SQLFields;
			string orderBy;
			// Without an explicit order, rows are numbered by primary key, so fidentityid is
			// always defined.
			if (!string.IsNullOrEmpty(this.OrderByClauseString))
			{
				orderBy = this.OrderByClauseString;
			}
			else
			{
				orderBy = this.pkFullname;
			}
			StringBuilder stringBuilder = new StringBuilder();
			StringBuilder fromWhereBuilder = new StringBuilder();
			fromWhereBuilder.Append(" FROM ");
			fromWhereBuilder.AppendLine(this.SQLFrom);
			// text is the connector for the next clause. It starts as WHERE and becomes AND after
			// the first clause, so clauses are only ever joined by AND.
			string text = " WHERE ";
			if (!string.IsNullOrEmpty(this.WhereConditionString))
			{
				fromWhereBuilder.Append(text);
				fromWhereBuilder.AppendLine(this.WhereConditionString);
				text = " AND ";
			}
			string permissionFilter;
			// For forms that cannot be issued, the user filter, dynamic permission and data rule
			// are each added as a parenthesised AND clause. Issuable forms fold these into the
			// isolation filter below instead.
			if (base.QueryInfo.Businessinfo.GetForm().IsCanIssue != 1)
			{
				if (!string.IsNullOrEmpty(this.FilterClauseString))
				{
					fromWhereBuilder.Append(text);
					fromWhereBuilder.Append("(");
					fromWhereBuilder.Append(this.FilterClauseString);
					fromWhereBuilder.AppendLine(")");
					text = " AND ";
				}
				if (!string.IsNullOrEmpty(base.DynamicFilterPermissionString))
				{
					fromWhereBuilder.Append(text);
					fromWhereBuilder.Append("(");
					fromWhereBuilder.Append(base.DynamicFilterPermissionString);
					fromWhereBuilder.AppendLine(")");
					text = " AND ";
				}
				if (!string.IsNullOrEmpty(this.DataRuleFilterString))
				{
					fromWhereBuilder.Append(text);
					fromWhereBuilder.Append("(");
					fromWhereBuilder.Append(this.DataRuleFilterString);
					fromWhereBuilder.AppendLine(")");
					text = " AND ";
				}
			}
			if (!base.Context.IsStandardEdition() && base.QueryInfo.IsolationOrgField != null)
			{
				string isolationOrgIds = "";
				string isolationFilter = "";
				// A single isolation org gives an equality test. A list gives IN with 0 added, so
				// rows whose org is 0 are also shown: orgs [100, 200] produce " <field> IN
				// (100,200, 0) ".
				if (this.IsolationOrgId != 0L)
				{
					isolationOrgIds = this.IsolationOrgId.ToString();
					isolationFilter = base.QueryInfo.IsolationOrgField.FullFieldName + " = " + isolationOrgIds;
				}
				else if (this.IsolationOrgList != null && this.IsolationOrgList.Count > 0)
				{
					isolationOrgIds = string.Join<long>(",", this.IsolationOrgList);
					// For this form id an org list turns isolation off, and the check below then
					// clears the filter.
					if (StringUtils.EqualsIgnoreCase(base.QueryInfo.Businessinfo.GetForm().Id, "BOS_ASSISTANTDATA_DETAIL"))
					{
						this.IsIsolationOrg = false;
					}
					else
					{
						isolationFilter = string.Format(" {0} IN ({1}, 0) ", base.QueryInfo.IsolationOrgField.FullFieldName, isolationOrgIds);
					}
				}
				// For element type 400 with an org-separated strategy, having no isolation filter
				// yields "1=0", so the list comes back empty rather than unfiltered.
				if (isolationFilter.Length == 0 && base.QueryInfo.Businessinfo.GetForm().ElementType == 400 && BaseDataField.CheckOrgSeprStrategyType((Enu_BaseDataStrategyType)base.QueryInfo.Businessinfo.GetForm().StrategyType))
				{
					isolationFilter = "1=0";
				}
				if (!this.IsIsolationOrg)
				{
					isolationFilter = "";
				}
				// For issuable forms the result becomes (filter AND own-org isolation) OR
				// (permission AND pk IN keys issued to the orgs, read from the first entity's
				// table with "_Issue" appended). Records issued to an org are shown even when they
				// belong to another org. Without an isolation filter or org ids, only filter,
				// permission and data rule are ANDed.
				if (base.QueryInfo.Businessinfo.GetForm().IsCanIssue == 1)
				{
					if (!string.IsNullOrWhiteSpace(isolationFilter) && !string.IsNullOrWhiteSpace(isolationOrgIds))
					{
						string ownOrgFilter = this.CombineFilter(this.FilterClauseString, isolationFilter, "AND");
						permissionFilter = this.FilterClauseString;
						if (!string.IsNullOrEmpty(base.DynamicFilterPermissionString))
						{
							permissionFilter = StringUtils.JoinFilterString(permissionFilter, base.DynamicFilterPermissionString, "AND");
						}
						if (!string.IsNullOrEmpty(this.DataRuleFilterString))
						{
							permissionFilter = StringUtils.JoinFilterString(permissionFilter, this.DataRuleFilterString, "AND");
						}
						if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(permissionFilter))
						{
							// The trailing AND lets permissionFilter sit directly in front of the
							// IN test inside issuedFilter.
							permissionFilter = string.Format("{0} AND ", permissionFilter);
						}
						string issuedFilter = string.Format(" ({4}{0} IN (SELECT {1} FROM {2} WHERE FIssueOrgid in ({3}))) ", new object[]
						{
							this.pkFullname,
							base.QueryInfo.Businessinfo.GetForm().PkFieldName,
							base.QueryInfo.Businessinfo.GetEntity(0).TableName + "_Issue",
							isolationOrgIds,
							permissionFilter
						});
						isolationFilter = this.CombineFilter(ownOrgFilter, issuedFilter, "OR");
					}
					else
					{
						isolationFilter = this.FilterClauseString;
						if (!string.IsNullOrEmpty(base.DynamicFilterPermissionString))
						{
							isolationFilter = StringUtils.JoinFilterString(isolationFilter, base.DynamicFilterPermissionString, "AND");
						}
						if (!string.IsNullOrEmpty(this.DataRuleFilterString))
						{
							isolationFilter = StringUtils.JoinFilterString(isolationFilter, this.DataRuleFilterString, "AND");
						}
					}
				}
				if (!string.IsNullOrWhiteSpace(isolationFilter))
				{
					fromWhereBuilder.AppendLine(text).Append(isolationFilter);
					text = " AND ";
				}
			}
			else if (base.QueryInfo.Businessinfo.GetForm().IsCanIssue == 1 && !string.IsNullOrEmpty(this.FilterClauseString))
			{
				string rightsFilter = string.Empty;
				if (!string.IsNullOrEmpty(base.DynamicFilterPermissionString))
				{
					rightsFilter = StringUtils.JoinFilterString(rightsFilter, base.DynamicFilterPermissionString, "AND");
				}
				if (!string.IsNullOrEmpty(this.DataRuleFilterString))
				{
					rightsFilter = StringUtils.JoinFilterString(rightsFilter, this.DataRuleFilterString, "AND");
				}
				fromWhereBuilder.Append(text);
				fromWhereBuilder.Append("(");
				fromWhereBuilder.Append(this.FilterClauseString);
				fromWhereBuilder.AppendLine(")");
				text = " AND ";
				if (!string.IsNullOrWhiteSpace(rightsFilter))
				{
					fromWhereBuilder.Append(text);
					fromWhereBuilder.Append(rightsFilter);
					text = " AND ";
				}
			}
			else
			{
				// Otherwise only the dynamic permission and the data rule are joined and appended.
				permissionFilter = string.Empty;
				if (!string.IsNullOrEmpty(base.DynamicFilterPermissionString))
				{
					permissionFilter = StringUtils.JoinFilterString(permissionFilter, base.DynamicFilterPermissionString, "AND");
				}
				if (!string.IsNullOrEmpty(this.DataRuleFilterString))
				{
					permissionFilter = StringUtils.JoinFilterString(permissionFilter, this.DataRuleFilterString, "AND");
				}
				if (!string.IsNullOrWhiteSpace(permissionFilter))
				{
					fromWhereBuilder.Append(text);
					fromWhereBuilder.Append(permissionFilter);
					text = " AND ";
				}
			}
			// Restricts rows to the current form id unless the form opts out with
			// IsNotUseFormIdForFilter.
			if (base.QueryInfo.FormIdField != null)
			{
				Form form = base.QueryInfo.Businessinfo.GetForm();
				if (form.IsNotUseFormIdForFilter != 1)
				{
					fromWhereBuilder.AppendLine(text).Append(base.QueryInfo.FormIdField.FullFieldName).Append(" = ").Append("'").Append(form.Id).Append("'");
					text = " AND ";
				}
			}
			StringBuilder selectBuilder = new StringBuilder();
			selectBuilder.Append(" SELECT ");
			// The row number over orderBy becomes fidentityid. Both index statements and the tree
			// builders' ORDER BY rely on this column.
			this.SelectFullSQL = this.SQLSelect + string.Format(",ROW_NUMBER() OVER(ORDER BY {0} ) fidentityid", orderBy);
			selectBuilder.Append(this.SelectFullSQL);
			stringBuilder.Append(selectBuilder.ToString());
			stringBuilder.Append(" INTO ");
			stringBuilder.AppendLine(this._tableName);
			// Keeps one row per master record: only rows whose pk equals their master pk, and only
			// when some row matching the full filter shares that master pk. With alias t0 the
			// subquery alias is t0sfq.
			if (!base.Context.IsStandardEdition() && this.IsSingleForQuery && (ListUtils.IsEmpty<long>(this.IsolationOrgList) || this.IsolationOrgList.Count > 1))
			{
				Form form2 = base.QueryInfo.Businessinfo.GetForm();
				Entity entity = base.QueryInfo.Businessinfo.GetEntity(0);
				string entityAlias = entity.TableAlias;
				string subQueryAlias = entityAlias + "sfq";
				stringBuilder.AppendLine("").Append(" FROM ");
				stringBuilder.AppendLine(this.SQLFrom);
				// selectBuilder gets the same FROM and WHERE as the INTO statement, so
				// SelectWhereFullSQL always matches what was written to the table.
				selectBuilder.AppendLine("").Append(" FROM ");
				selectBuilder.AppendLine(this.SQLFrom);
				StringBuilder masterSelectBuilder = new StringBuilder();
				masterSelectBuilder.Append(" SELECT ");
				masterSelectBuilder.AppendFormat(" {0}.{1} ", entityAlias, form2.MasterPKFieldName);
				masterSelectBuilder.AppendLine("").Append(fromWhereBuilder.ToString());
				string masterFilter = string.Format("{0}.{1}={0}.{2} AND EXISTS(SELECT 1 FROM ({3}) {4} WHERE {5})", new object[]
				{
					entityAlias,
					form2.PkFieldName,
					form2.MasterPKFieldName,
					masterSelectBuilder.ToString(),
					subQueryAlias,
					string.Format("{0}.{1}={2}.{1}", entityAlias, form2.MasterPKFieldName, subQueryAlias)
				});
				stringBuilder.Append(" WHERE ");
				stringBuilder.AppendLine(masterFilter);
				selectBuilder.Append(" WHERE ");
				selectBuilder.AppendLine(masterFilter);
			}
			else
			{
				stringBuilder.AppendLine("").Append(fromWhereBuilder.ToString());
				selectBuilder.AppendLine("").Append(fromWhereBuilder.ToString());
			}
			list.Add(stringBuilder.ToString());
			this.SQLFromAndWhere = fromWhereBuilder.ToString();
			this.SelectWhereFullSQL = selectBuilder.ToString();
			tableName = this._tableName;
			string tableName2 = this._tableName;
			// The index name suffix is the first 13 characters of the table name with hyphens
			// removed, so the name must be at least 13 characters long. Example: "TM1A2B3C-4D5E6F"
			// gives "TM1A2B3C4D5E".
			string indexSuffix = tableName2.Substring(0, 13).ToString().Replace("-", "").ToString();
			list.Add(string.Format(this.Clusteredindex, indexSuffix, tableName2));
			list.Add(string.Format(this.pkindex, indexSuffix, tableName2, this._pkname));
			return list;
		}

		[Obsolete]
		public virtual string BuildSqlForListByPkTmpTbExport()
		{
			throw new NotSupportedException();
		}

		public virtual List<string> BuildSqlsForListByPkTmpTbExport()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Clears FieldKeyMap before the base select is built, so AddFieldToSelected fills it
		/// afresh on every build.
		/// </summary>
		protected override void BuildSQLSelect()
		{
			this.FieldKeyMap = new Dictionary<string, string>();
			base.BuildSQLSelect();
		}

		protected override void AddFieldToSelected(SelectField selectField)
		{
			base.AddFieldToSelected(selectField);
			this.FieldKeyMap[selectField.FieldName] = selectField.Key;
		}

		protected string CombineFilter(string filter1, string filter2, string oper)
		{
			return StringUtils.JoinFilterString(filter1, filter2, oper);
		}

		/// <summary>
		/// Returns empty when there are no fields or no pk column. The inner SELECT DISTINCT on pk
		/// plus the field keys makes a header value that repeats across several entry rows of one
		/// record count only once in the outer aggregate.
		/// </summary>
		public virtual string BuildSqlForHeadFieldSummary(string tableName, List<Field> summaryHeadFields)
		{
			if (summaryHeadFields.Count == 0 || ObjectUtils.IsNullOrEmptyOrWhiteSpace(this._pkname))
			{
				return string.Empty;
			}
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(" SELECT ");
			stringBuilder.Append(" DISTINCT ");
			stringBuilder.AppendFormat(" {0},", this._pkname);
			StringBuilder stringBuilder2 = new StringBuilder();
			foreach (Field field in summaryHeadFields)
			{
				stringBuilder2.AppendFormat("{0}", field.Key);
				stringBuilder2.Append(",");
			}
			stringBuilder2.Remove(stringBuilder2.Length - 1, 1);
			stringBuilder.Append(stringBuilder2);
			stringBuilder.Append(" FROM ");
			stringBuilder.Append(tableName);
			StringBuilder stringBuilder3 = new StringBuilder();
			stringBuilder3.Append(" SELECT ");
			foreach (Field field2 in summaryHeadFields)
			{
				// Summary type 1 is SUM, 2 is COUNT(*), 3 is MAX, 4 is MIN and 5 is AVG rounded to
				// 10 places. Any other value, including -1, adds no column.
				int summaryType = this.GetSummaryType(field2);
				int num = summaryType;
				if (num != 2)
				{
					if (num != 1)
					{
						if (num != 3)
						{
							if (num != 4)
							{
								if (num == 5)
								{
									stringBuilder3.AppendFormat("ROUND(AVG({0}),10) AS {1}", field2.Key, field2.Key);
									stringBuilder3.Append(",");
								}
							}
							else
							{
								stringBuilder3.AppendFormat("MIN({0}) AS {1}", field2.Key, field2.Key);
								stringBuilder3.Append(",");
							}
						}
						else
						{
							stringBuilder3.AppendFormat("MAX({0}) AS {1}", field2.Key, field2.Key);
							stringBuilder3.Append(",");
						}
					}
					else
					{
						stringBuilder3.AppendFormat("SUM({0}) AS {1}", field2.Key, field2.Key);
						stringBuilder3.Append(",");
					}
				}
				else
				{
					stringBuilder3.AppendFormat("Count(*) AS {0}", field2.Key);
					stringBuilder3.Append(",");
				}
			}
			// Drops the comma after the last aggregate column.
			stringBuilder3.Remove(stringBuilder3.Length - 1, 1);
			stringBuilder3.Append(" FROM ");
			stringBuilder3.Append("(");
			stringBuilder3.Append(stringBuilder);
			stringBuilder3.Append(") lst ");
			return DbQueryUtils.OptimizeSelectSQL(base.Context, stringBuilder3.ToString(), base.QueryInfo.IsParallelQeury);
		}

		/// <summary>
		/// Only DecimalField and BasePropertyField carry a summary type. Every other field gets -1,
		/// which no aggregate case matches.
		/// </summary>
		protected int GetSummaryType(Field field)
		{
			int result = -1;
			if (field is DecimalField)
			{
				result = ((DecimalField)field).SummaryType;
			}
			else if (field is BasePropertyField)
			{
				result = ((BasePropertyField)field).SummaryType;
			}
			return result;
		}

		/// <summary>
		/// Aggregates each field over the whole table, aliased by its key. Example: one SUM field
		/// FAMOUNT gives " SELECT SUM(FAMOUNT) AS FAMOUNT FROM &lt;table&gt;". Returns empty when
		/// there are no fields.
		/// </summary>
		public virtual string BuildSqlForSummary(string tableName, List<Field> summaryFields)
		{
			if (summaryFields.Count == 0)
			{
				return string.Empty;
			}
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(" SELECT ");
			foreach (Field field in summaryFields)
			{
				int summaryType = this.GetSummaryType(field);
				int num = summaryType;
				if (num != 2)
				{
					if (num != 1)
					{
						if (num != 3)
						{
							if (num != 4)
							{
								if (num == 5)
								{
									stringBuilder.AppendFormat("ROUND(AVG({0}),10) AS {0}", field.Key);
									stringBuilder.Append(",");
								}
							}
							else
							{
								stringBuilder.AppendFormat("MIN({0}) AS {0}", field.Key);
								stringBuilder.Append(",");
							}
						}
						else
						{
							stringBuilder.AppendFormat("MAX({0}) AS {0}", field.Key);
							stringBuilder.Append(",");
						}
					}
					else
					{
						stringBuilder.AppendFormat("SUM({0}) AS {0}", field.Key);
						stringBuilder.Append(",");
					}
				}
				else
				{
					stringBuilder.AppendFormat("Count(*) AS {0}", field.Key);
					stringBuilder.Append(",");
				}
			}
			stringBuilder.Remove(stringBuilder.Length - 1, 1);
			stringBuilder.Append(" FROM ");
			stringBuilder.Append(tableName);
			return DbQueryUtils.OptimizeSelectSQL(base.Context, stringBuilder.ToString(), base.QueryInfo.IsParallelQeury);
		}

		/// <summary>
		/// Copies rows of _tableName (as T1) that belong to the selected groups into tableName,
		/// renumbering fidentityid in T1 order. It needs BuildSqlForList to have run first for the
		/// key fields. It returns an empty list when groupFieldName or groupTableName is empty.
		/// </summary>
		public virtual List<string> BuildSqlForBaseDataTree(List<GroupNodeInfo> groupNodeInfo, FilterParameter tvFilter, string groupTableName, string groupFieldName, string groupTblPKFieldName, ref string tableName, bool DisplayChildData = false)
		{
			string strSelectedGroupIds = string.Join<object>(",", from p in groupNodeInfo
			select p.Id);
			List<string> list = new List<string>();
			StringBuilder stringBuilder = new StringBuilder();
			if (tvFilter != null && tvFilter.SelectedGroupIds != null && tvFilter.SelectedGroupIds.Count > 0)
			{
				// Selected group ids from the filter win. Their Value is the T1 column and their
				// Key is the id, and each pair is ORed onto "1=0". Integer-looking ids are
				// unquoted and others are quoted with quotes doubled. A non-empty FilterString
				// replaces all of this.
				stringBuilder.Append("  WHERE  ");
				if (string.IsNullOrEmpty(tvFilter.FilterString))
				{
					stringBuilder.AppendLine(" 1=0 ");
					foreach (KeyValuePair<string, object> keyValuePair in tvFilter.SelectedGroupIds)
					{
						if (StringUtils.IsInt(keyValuePair.Value.ToString()))
						{
							stringBuilder.AppendLine(" Or T1." + keyValuePair.Value.ToString().ToUpperInvariant() + " = " + keyValuePair.Key);
						}
						else
						{
							stringBuilder.AppendLine(" Or T1." + keyValuePair.Value.ToString().ToUpperInvariant() + " = '" + keyValuePair.Key.Replace("'", "''") + "'");
						}
					}
				}
				else
				{
					stringBuilder.Append(tvFilter.FilterString);
				}
			}
			else
			{
				List<string> groupIdList = new List<string>();
				if (!string.IsNullOrEmpty(strSelectedGroupIds))
				{
					groupIdList = strSelectedGroupIds.Split(new char[]
					{
						','
					}).ToList<string>();
					// Remove drops only the first "0" entry.
					groupIdList.Remove("0");
				}
				if (groupIdList.Count > 0)
				{
					// This text starts with a comma, so T2 (the group table) and T3 (the selected
					// groups) join T1 in the FROM list.
					stringBuilder.AppendLine(string.Format(", {0} T2 ", groupTableName));
					// T3 lists the chosen group ids with FFullId, the group's full parent id plus
					// "." plus its id. Example: group 12 under parent path "3" gets "3.12".
					stringBuilder.AppendLine(string.Format(", (select {0},  LTrim(Convert(varchar, Ffullparentid)) || '.' || Convert(varchar, {0}) as FFullId  from {1} where ", groupTblPKFieldName, groupTableName, stringBuilder));
					if (groupIdList.Count == 1)
					{
						if (StringUtils.IsInt(groupIdList[0]))
						{
							stringBuilder.Append(groupTblPKFieldName + " = " + groupIdList[0]);
						}
						else
						{
							stringBuilder.Append(groupTblPKFieldName + " = '" + groupIdList[0].Replace("'", "''") + "'");
						}
					}
					else
					{
						string text = " (";
						foreach (string groupId in groupIdList)
						{
							if (StringUtils.IsInt(groupId))
							{
								string intGroupPrefix = text;
								text = string.Concat(new string[]
								{
									intGroupPrefix,
									groupTblPKFieldName,
									" = ",
									groupId,
									" or "
								});
							}
							else
							{
								string textGroupPrefix = text;
								text = textGroupPrefix + groupTblPKFieldName + " = '" + groupId.Replace("'", "''") + "' or ";
							}
						}
						// Cuts the trailing "or " and closes the bracket: ids 5 and 7 give " (<pk>
						// = 5 or <pk> = 7  )".
						text = text.Substring(0, text.Length - 3) + " )";
						stringBuilder.Append(text);
					}
					stringBuilder.Append(" ) T3 ");
					stringBuilder.AppendLine(" WHERE ");
					stringBuilder.AppendLine(string.Format(" T1.{0} = T2.{1}", groupFieldName, groupTblPKFieldName));
					string value = string.Empty;
					if (DisplayChildData)
					{
						// With child data, any group whose full parent path starts with a selected
						// FFullId also matches. Parent paths "3.12" and "3.12.40" both match
						// "3.12".
						value = " OR CHARINDEX(T3.FFullId ,T2.Ffullparentid) = 1 ";
					}
					stringBuilder.AppendLine(string.Format(" AND ( T2.{0} = T3.{0} {1}) ", groupTblPKFieldName, value));
				}
			}
			StringBuilder stringBuilder2 = new StringBuilder();
			if (string.IsNullOrEmpty(groupFieldName) || string.IsNullOrEmpty(groupTableName))
			{
				return list;
			}
			stringBuilder2.Append(" SELECT " + this.GetSelectField(this.synDataFromBillToList.KeyFields));
			stringBuilder2.AppendLine(", ROW_NUMBER() OVER(ORDER BY T1.fidentityid) fidentityid INTO " + tableName);
			stringBuilder2.AppendLine(" FROM ");
			stringBuilder2.AppendLine(string.Format(" {0} T1 ", this._tableName));
			stringBuilder2.AppendLine(stringBuilder.ToString());
			if (tvFilter != null && tvFilter.QuickFilter != null && tvFilter.QuickFilter.Count > 0)
			{
				// Without any earlier WHERE, "1=1" is added so the quick-filter text, which begins
				// with And, stays valid.
				if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(stringBuilder))
				{
					stringBuilder2.Append("  WHERE  ");
					stringBuilder2.AppendLine(" 1=1 ");
				}
				using (Dictionary<string, object>.Enumerator enumerator = tvFilter.QuickFilter.GetEnumerator())
				{
					if (enumerator.MoveNext())
					{
						KeyValuePair<string, object> keyValuePair2 = enumerator.Current;
						stringBuilder2.AppendLine(" And T1." + keyValuePair2.Key.ToString() + " = '" + keyValuePair2.Value.ToString().Replace("'", "''") + "'");
					}
				}
			}
			string tableName2 = tableName;
			string groupIndexSuffix = tableName2.Substring(0, 13).ToString().Replace("-", "").ToString();
			list.Add(stringBuilder2.ToString());
			list.Add(string.Format(this.Clusteredindex, groupIndexSuffix, tableName2));
			list.Add(string.Format(this.pkindex, groupIndexSuffix, tableName2, this._pkname));
			return list;
		}

		/// <summary>
		/// Prefixes every comma-separated column with T1: "FID,FNUMBER" becomes "
		/// T1.FID,T1.FNUMBER". Blank input is returned unchanged.
		/// </summary>
		protected string GetSelectField(string selectField)
		{
			if (string.IsNullOrWhiteSpace(selectField))
			{
				return selectField;
			}
			string[] arryFields = selectField.Split(new char[]
			{
				','
			});
			return " T1." + string.Join(",T1.", arryFields);
		}

		/// <summary>
		/// Copies rows of _tableName into tableName, filtered by one group column. The key and
		/// comma-separated ids come from the last entry of SelectedGroupIds. Returns an empty list
		/// when there is no key.
		/// </summary>
		public virtual List<string> BuildSqlForTree(Dictionary<string, object> SelectedGroupIds, FilterParameter tvFilter, ref string tableName)
		{
			List<string> list = new List<string>();
			StringBuilder stringBuilder = new StringBuilder();
			string key = "";
			object obj = 0;
			List<string> treeGroupIds = new List<string>();
			if (SelectedGroupIds != null)
			{
				foreach (KeyValuePair<string, object> keyValuePair in SelectedGroupIds)
				{
					key = keyValuePair.Key.ToUpperInvariant();
					obj = keyValuePair.Value;
				}
			}
			if (string.IsNullOrEmpty(key))
			{
				return list;
			}
			// The ids are compared as quoted strings; only the first "0" entry is removed.
			treeGroupIds = obj.ToString().Split(new char[]
			{
				','
			}).ToList<string>();
			treeGroupIds.Remove("0");
			base.QueryInfo.GetSelectField(key);
			stringBuilder.Append(" SELECT " + this.synDataFromBillToList.KeyFields);
			stringBuilder.Append(", ROW_NUMBER() OVER(ORDER BY fidentityid) fidentityid INTO " + tableName + " FROM ");
			stringBuilder.Append(this._tableName + " T1 ");
			// Priority: the filter's own FilterString when selected ids are usable, then the group
			// ids; next a FilterString that ignores selected ids; then the group ids alone.
			if (this.CanUseSelectedGroupIds(tvFilter))
			{
				if (string.IsNullOrEmpty(tvFilter.FilterString))
				{
					if (treeGroupIds.Count > 0)
					{
						stringBuilder.Append("  WHERE ");
						if (treeGroupIds.Count == 1)
						{
							stringBuilder.AppendLine(key + " = '" + treeGroupIds[0].Replace("'", "''") + "'");
						}
						else
						{
							string text = " (";
							foreach (string headGroupId in treeGroupIds)
							{
								string str = text;
								text = str + key + " = '" + headGroupId.Replace("'", "''") + "' or ";
							}
							// Trims the last "or " and closes: ids 5 and 7 give " (FGROUP = '5' or
							// FGROUP = '7'  )".
							text = text.Substring(0, text.Length - 3) + " )";
							stringBuilder.Append(text);
						}
					}
				}
				else
				{
					stringBuilder.Append("  WHERE ");
					stringBuilder.Append(tvFilter.FilterString);
				}
			}
			else if (this.CanUseParamFilterString(tvFilter))
			{
				stringBuilder.Append("  WHERE ");
				stringBuilder.AppendLine(tvFilter.FilterString);
			}
			else if (treeGroupIds.Count > 0)
			{
				stringBuilder.Append("  WHERE ");
				if (treeGroupIds.Count == 1)
				{
					stringBuilder.AppendLine(key + " = '" + treeGroupIds[0].Replace("'", "''") + "'");
				}
				else
				{
					string text = " (";
					foreach (string treeGroupId in treeGroupIds)
					{
						string treeFilterPrefix = text;
						text = treeFilterPrefix + key + " = '" + treeGroupId.Replace("'", "''") + "' or ";
					}
					text = text.Substring(0, text.Length - 3) + " )";
					stringBuilder.Append(text);
				}
			}
			string tableName2 = tableName;
			// Keeps rows in the source table's fidentityid order, which the new ROW_NUMBER also
			// follows.
			stringBuilder.Append(" ORDER BY ").Append("t1.fidentityid");
			string treeIndexSuffix = tableName2.Substring(0, 13).ToString().Replace("-", "").ToString();
			list.Add(stringBuilder.ToString());
			list.Add(string.Format(this.Clusteredindex, treeIndexSuffix, tableName2));
			list.Add(string.Format(this.pkindex, treeIndexSuffix, tableName2, this._pkname));
			return list;
		}

		/// <summary>
		/// True when the filter has selected group ids and is not a TreeViewFilterParameter told to
		/// ignore them.
		/// </summary>
		protected bool CanUseSelectedGroupIds(FilterParameter tvFilter)
		{
			return tvFilter != null && !(tvFilter is TreeViewFilterParameter && ((TreeViewFilterParameter)tvFilter).IgnoreSelectedGroupIds) && tvFilter.SelectedGroupIds != null && tvFilter.SelectedGroupIds.Count != 0;
		}

		/// <summary>
		/// True only for a TreeViewFilterParameter that ignores selected group ids but has a
		/// non-blank FilterString.
		/// </summary>
		protected bool CanUseParamFilterString(FilterParameter tvFilter)
		{
			return tvFilter != null && tvFilter is TreeViewFilterParameter && ((TreeViewFilterParameter)tvFilter).IgnoreSelectedGroupIds && !string.IsNullOrWhiteSpace(tvFilter.FilterString);
		}

		/// <summary>
		/// SQL that re-reads the selected rows (by bill keys, or by entry keys when the first row has
		/// an entry key), the keys passed as one table-valued parameter; no rows gives "0=1".
		/// </summary>
		public Tuple<string, List<SqlParam>> BuidSqlForSynSQl(ListSelectedRowCollection rows)
		{
			StringBuilder sbSQL = new StringBuilder();
			sbSQL.Append(" SELECT ").Append(SQLSelect).Append(" FROM ");
			sbSQL.AppendLine(SQLFrom);
			sbSQL.AppendLine(" WHERE ");
			List<SqlParam> parameterList = new List<SqlParam>();
			// Parameters the builder already holds are carried over ahead of @PKValue, so they
			// still bind when the statement runs.
			if (SqlParams != null)
			{
				parameterList.AddRange(SqlParams);
			}
			if (rows.Count == 0)
			{
				sbSQL.Append(" 0=1 ");
				return Tuple.Create(sbSQL.ToString(), parameterList);
			}
			bool byBill = StringUtils.IsEmpty(rows[0].EntryEntityKey);
			// Distinct keeps a record that was selected on several rows from appearing twice in
			// the parameter table.
			string[] pksValue = (byBill ? rows.GetPrimaryKeyValues() : rows.GetEntryPrimaryKeyValues()).Distinct().ToArray();
			string keyField = byBill ? pkFullname : EntryPkFullName;
			bool isString = QueryInfo.Businessinfo.GetForm().PkFieldType == EnumPkFieldType.STRING;
			string pkSelect = StringUtils.GetSqlWithCardinality(pksValue.Length, "@PKValue", isString ? 2 : 1, false);
			// The parameter is a varchar table for string primary keys and an int table otherwise.
			// This matches the element type code passed to GetSqlWithCardinality on the line
			// above.
			parameterList.Add(new SqlParam("@PKValue", isString ? KDDbType.udt_varchartable : KDDbType.udt_inttable, pksValue));
			sbSQL.Append(keyField).Append(" in (" + pkSelect + " )");
			return Tuple.Create(sbSQL.ToString(), parameterList);
		}

		public bool UserTopSearch { get; set; }

		protected const string KSQL_SEQ = " KSQL_SEQ  fidentityid ";

		protected const string TEMPTABLEPREFIX = "tlist";

		protected string _tableName;

		private SynDataFromBillToList _synDataFromBillToList;

		/// <summary>
		/// Format arguments: {0} is the name suffix and {1} is the table. The pkindex template adds
		/// {2}, the primary-key column.
		/// </summary>
		protected string Clusteredindex = " CREATE  INDEX IDX_{0} ON {1}(fidentityid) ";

		protected string pkindex = " CREATE  INDEX IDX_{0}_Pk ON {1}({2}) ";

		protected int iRowCount = 2000;

		protected int AllRowCount = 1000000000;
	}
}
