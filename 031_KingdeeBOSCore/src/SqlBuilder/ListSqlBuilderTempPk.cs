/*
 * Builds the SQL for a paged list query that first stores ordered primary keys in a temporary
 * table and then reads one page at a time by row number. BuildSqlClauseString must run first: it
 * captures the main key names and fills the FROM text, the base select list and the key columns
 * that the other builders reuse. BuildSqlForList or BuildSqlForTree then return statements that
 * fill the temporary table with at most MaxRowCount rows, numbered in fidentityid by ROW_NUMBER
 * over the sort order. BuildSqlForReadPageData joins that table back to the business tables for
 * one fidentityid range, and the summary builders aggregate over a named table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.SQL.Dom.Expr;
using Kingdee.BOS.SQL.Formater;

namespace Kingdee.BOS.Core.SqlBuilder
{
    /// <summary>
    /// 生成List方法中列表查询SQL;（基于临时表+分页的主键查询实现方案）
    /// </summary>
    public class ListSqlBuilderTempPk : DynamicSqlBuilder
    {
        /// <summary>
        /// 临时表主键列名
        /// </summary>
        protected const string CONST_KSQL_SEQ = " KSQL_SEQ  fidentityid ";
        protected string CONST_CREATECLUSTEREDINDEX = " CREATE  INDEX IDX_{0} ON {1}(fidentityid) ";
        /// <summary>
        /// Placeholders: {0} becomes the shortened table id, {1} the temporary table and {2} the
        /// main primary key column, so the index is named IDX_ plus the id plus _PK.
        /// </summary>
        protected string CONST_CREATEINDEX = " CREATE  INDEX IDX_{0}_PK ON {1}({2}) ";
        /// <summary>
        /// Prefix used by BuildTempTableName, so names from that method always start with tlist.
        /// </summary>
        protected const string TEMPTABLEPREFIX = "tlist";
        /// <summary>
        /// Row-number column of every temporary table; it becomes the table's primary key and pages
        /// are selected by ranges of it.
        /// </summary>
        protected const string FIDENTITYID = "fidentityid";
        /// <summary>
        /// Default cap of 5000 rows written into the temporary table through SELECT TOP; rows past
        /// the cap in sort order are never stored, so no page can reach them.
        /// </summary>
        private int iRowCount = 5000;
        /// <summary>
        /// Reads and writes the same cap; no range check is made, so the value is written into TOP
        /// as given.
        /// </summary>
        public int MaxRowCount
        {
            get
            {
                return iRowCount;
            }
            set
            {
                iRowCount = value;
            }
        }
        #region 属性
        public string SQLFromAndWhere { get; private set; }

        /// <summary>
        /// Set by BuildSQLFROM: the main table, its left-joined companion tables and the joins the
        /// used complex fields need, without the FROM keyword.
        /// </summary>
        public string SQLFrom { get; private set; }

        /// <summary>
        /// Set by BuildSQLSelectForInsertTempTable: the main key column and, when an entry table is
        /// selected, the entry key column, in the order the temporary table's columns are created.
        /// </summary>
        public string SQLSelectForInsertTempTable { get; private set; }
        #endregion

        public ListSqlBuilderTempPk(Context context, QueryInfo queryInfo, SqlBuilderParameter sqlbuilderparameter) : base(context, queryInfo, sqlbuilderparameter)
        {
        }
        /// <summary>
        /// 创建查询的临时表生成语句
        /// </summary>      
        public void BuildSqlClauseString()
        {
            // Both key names come from the first selected table, the one all other selected tables
            // chain from; SelectTables[0] requires at least one selected table.
            this._pkname = SelectTables[0].PkFieldName;
            this.pkFullname = SelectTables[0].PkFullFieldName;

            // Order matters: SQLFrom, the select list and the key columns must exist before the
            // list, tree and page builders run, as those read them without rebuilding.
            BuildSQLFROM();
            BuildSQLSelect();//只构建查询字段列表，不带from grid搜索
            BuildSQLSelectForInsertTempTable();
        }

        /// <summary>
        /// Returns four statements to run in order: a SELECT INTO that creates and fills the
        /// temporary table, a change making fidentityid NOT NULL, a clustered primary key on
        /// fidentityid, and an index on the main key column.
        /// </summary>
        public List<string> BuildSqlForList(string tablename)
        {
            string temptablename = tablename;

            List<string> lstSqlstring = new List<string>();


            string orderSQL;
            // Without a caller sort, rows are numbered in main key order.
            if (!string.IsNullOrEmpty(OrderByClauseString))//排序未优化，
            {
                orderSQL = OrderByClauseString;
            }
            else
            {
                orderSQL = pkFullname;
            }

            StringBuilder sbSQLString = new StringBuilder();
            sbSQLString.AppendLine(" SELECT ");//第一步创建一个临时表			

            sbSQLString.Append(" TOP "); //拼上记录数
            sbSQLString.Append(iRowCount + " ");// 临时表大小
            sbSQLString.Append(SQLSelectForInsertTempTable);//主键全名

            // ROW_NUMBER gives the rows 1, 2, 3 and so on in this order, so fidentityid 1 to 20 is
            // the first page of 20.
            sbSQLString.Append(",ROW_NUMBER() OVER(ORDER BY ");
            sbSQLString.Append(orderSQL);  //分页排序
            sbSQLString.Append(") fidentityid");


            // SELECT INTO creates the temporary table from this select's columns, so a table of
            // that name must not already exist.
            sbSQLString.Append(" INTO " + temptablename + " ");
            sbSQLString.AppendLine(" FROM ");

            sbSQLString.AppendLine(this.SQLFrom);
            //增加过滤条件
            string whereSql = BuildSQLWHERE();
            // BuildSQLWHERE may return an empty string, in which case no WHERE is written.
            if (!string.IsNullOrWhiteSpace(whereSql))
            {
                sbSQLString.AppendLine(" WHERE  " + whereSql);

            }
            if (!string.IsNullOrEmpty(OrderByClauseString))//排序动态构建不优化
            {
                sbSQLString.AppendLine(" ORDER BY " + OrderByClauseString);
            }
            lstSqlstring.Add(sbSQLString.ToString());
            // The id used in constraint and index names drops a leading TMP and all hyphens; for
            // example TMPab-cd gives abcd.
            string tabid = temptablename.StartsWith("TMP") ? temptablename.Substring(3).Replace("-", "") : temptablename.Replace("-", "");
            // Kept to at most 23 characters, so IDX_ plus the id plus _PK is at most 30
            // characters.
            string indexId = tabid.Length > 23 ? tabid.Substring(0, 23) : tabid;
            //处理聚集主键。
            string pktable;
            // Kept to at most 27 characters, so pk_ plus the id is at most 30 characters.
            pktable = tabid.Length > 27 ? tabid.Substring(0, 27) : tabid;
            // The column made by ROW_NUMBER is altered to NOT NULL before the primary key is
            // added, since a primary key cannot sit on a nullable column; Oracle gets a MODIFY to
            // NUMBER, other databases an ALTER COLUMN to BIGINT.
            switch (Context.DatabaseType)
            {
                case DatabaseType.Oracle:
                case DatabaseType.Oracle9:
                case DatabaseType.Oracle10:
                    lstSqlstring.Add(string.Format("/*dialect*/  ALTER TABLE {0} MODIFY {1} NUMBER NOT null ", temptablename, FIDENTITYID));
                    break;
                default:
                    lstSqlstring.Add(string.Format("ALTER TABLE {0} ALTER COLUMN {1} BIGINT NOT null ", temptablename, FIDENTITYID));
                    break;
            }

            // The clustered primary key keeps row numbers unique and serves the fidentityid range
            // reads in BuildSqlForReadPageData.
            lstSqlstring.Add(string.Format("ALTER TABLE {0} ADD CONSTRAINT pk_{1} PRIMARY KEY CLUSTERED ({2}) ", temptablename, pktable, FIDENTITYID));

            // A second index on the main key column serves the join from the temporary table back
            // to the main table on that key.
            lstSqlstring.Add(string.Format(CONST_CREATEINDEX, indexId, temptablename, SelectTables[0].PkFieldName));

            return lstSqlstring;
        }

        /// <summary>
        /// Like BuildSqlForList, but the temporary table is created up front by
        /// BuildSQLCreateTempTable and filled by INSERT with SELECT, and the selected group nodes
        /// narrow the rows; returns the CREATE TABLE, its index and the INSERT, in that order.
        /// </summary>
        public List<string> BuildSqlForTree(Dictionary<string, object> SelectedGroupIds, String tableName)
        {
            string temptablename = tableName;
            List<string> lstSqlstring = BuildSQLCreateTempTable(temptablename);
            //         拼sqlstring 语句  创建临时表；                    

            string orderSQL;
            if (!string.IsNullOrEmpty(OrderByClauseString))//排序未优化，
            {
                orderSQL = OrderByClauseString;
            }
            else
            {
                orderSQL = pkFullname;
            }
            StringBuilder sbSQLString = new StringBuilder();
            // The INSERT names no columns, so the select list must match the created columns by
            // position: main key, entry key when present, then fidentityid.
            sbSQLString.Append(" INSERT INTO  " + temptablename + " ");
            sbSQLString.AppendLine(" SELECT ");//第一步创建一个临时表			

            sbSQLString.Append(" TOP "); //拼上记录数
            sbSQLString.Append(iRowCount + " ");// 临时表大小
            sbSQLString.Append(SQLSelectForInsertTempTable);//主键全名
            sbSQLString.Append(",ROW_NUMBER() OVER(ORDER BY ");
            sbSQLString.Append(orderSQL);  //分页排序
            sbSQLString.Append(") fidentityid");

            sbSQLString.AppendLine(" FROM ");
            sbSQLString.AppendLine(this.SQLFrom);
            //增加过滤条件
            string sqlWHERE = BuildSQLWHERE();
            string groupWHERE = BuildSQLWhereGroupNode(SelectedGroupIds);
            string strall = string.Empty;
            if (!string.IsNullOrWhiteSpace(sqlWHERE)
                && !string.IsNullOrWhiteSpace(groupWHERE))//都不为空
            {
                // The group condition is an OR chain, so it is wrapped in parentheses; without
                // them AND would bind only to its first term. Example: filter A with groups X OR Y
                // gives WHERE A AND (X OR Y).
                strall = string.Format("{0} {1} AND ({2})", " WHERE ", sqlWHERE, groupWHERE);
            }
            else
            {
                // With only one side present it is used alone; with neither, strall stays empty
                // and no WHERE is written.
                if (!string.IsNullOrWhiteSpace(sqlWHERE))//groupwhere条件为空
                    strall = " WHERE " + sqlWHERE;
                else if (!string.IsNullOrWhiteSpace(groupWHERE))//pageWhere条件为空
                    strall = " WHERE " + groupWHERE;
            }
            sbSQLString.AppendLine(strall);

            if (!string.IsNullOrEmpty(OrderByClauseString))//排序动态构建不优化
            {
                sbSQLString.AppendLine(" ORDER BY " + OrderByClauseString);
            }
            lstSqlstring.Add(sbSQLString.ToString());
            return lstSqlstring;
        }


        /// <summary>
        /// 构建获取列表分组行的字段数据语句。
        /// </summary>
        /// <param name="tableName">临时表</param>
        /// <param name="summaryHeadFields">分组汇总的单据体字段集合。</param>
        public virtual string BuildSqlForHeadFieldSummary(string tableName, List<Field> summaryHeadFields)
        {
            // Returns an empty string when there is nothing to summarize or no main key is known,
            // as the DISTINCT step below depends on that key.
            if (summaryHeadFields.Count == 0 || ObjectUtils.IsNullOrEmptyOrWhiteSpace(pkFullname))
            {
                return string.Empty;
            }
            //注：工作流由于表有特殊性，主键是fkey_S列， 由于按主键计算，比如合计时，该fkey_S对应的任务有多条，将导致汇总统计数据重复累计。
            StringBuilder strSql = new StringBuilder();

            // Inner query: DISTINCT over the main key and the fields keeps one row per key and
            // values, so a header value repeated on several rows of tableName is aggregated once.
            strSql.Append(" SELECT ");
            strSql.Append(" DISTINCT ");
            strSql.AppendFormat("{0} {1} ,", pkFullname, _pkname);

            StringBuilder sbWhere = new StringBuilder();
            DecimalField entryDecimalField = null;
            foreach (Field field in summaryHeadFields)
            {
                entryDecimalField = field as DecimalField;

                #region ---------------获取数据库中的字段名称 非KEY--------------------------------
                //兼容Oracle数据库下，Key为Number类型；需取SQL字段名
                SelectField selectField = QueryInfo.GetSelectField(field.Key);
                #endregion

                // Each column is aliased to the field Key so the outer query can refer to it by
                // Key; for SummaryType 1 on field F the outer text becomes SUM(F) AS F.
                sbWhere.AppendFormat("{0} as {1}", selectField.FullFieldName, field.Key);
                sbWhere.Append(",");
            }
            // Drops the comma after the last column.
            sbWhere.Remove(sbWhere.Length - 1, 1);
            strSql.Append(sbWhere);
            strSql.Append(" FROM ");
            strSql.Append(tableName);

            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" SELECT ");

            foreach (Field field in summaryHeadFields)
            {
                entryDecimalField = field as DecimalField;

                #region ---------------获取数据库中的字段名称 非KEY--------------------------------
                //兼容Oracle数据库下，Key为Number类型；需取SQL字段名
                SelectField selectField = QueryInfo.GetSelectField(field.Key);
                #endregion

                // The cast assumes every field is a DecimalField; a SummaryType outside 1 to 5
                // adds no column for that field.
                switch (entryDecimalField.SummaryType)
                {
                    //记录数
                    case 2:
                        sbSql.AppendFormat("Count(*) AS {0}", field.Key);
                        sbSql.Append(",");
                        break;
                    //汇总求和
                    case 1:
                        sbSql.AppendFormat("SUM({0}) AS {1}", field.Key, field.Key);
                        sbSql.Append(",");
                        break;
                    //最大值
                    case 3:
                        sbSql.AppendFormat("MAX({0}) AS {1}", field.Key, field.Key);
                        sbSql.Append(",");
                        break;
                    //最小值
                    case 4:
                        sbSql.AppendFormat("MIN({0}) AS {1}", field.Key, field.Key);
                        sbSql.Append(",");
                        break;
                    //平均值
                    case 5:
                        sbSql.AppendFormat("ROUND(AVG({0}),10) AS {1}", field.Key, field.Key);
                        sbSql.Append(",");
                        break;

                }
            }
            sbSql.Remove(sbSql.Length - 1, 1);
            sbSql.Append(" FROM ");
            // The inner query becomes a derived table named lst that the aggregates read.
            sbSql.Append("(");
            sbSql.Append(strSql);
            sbSql.Append(") lst");
            return sbSql.ToString();
        }

        /// <summary>
        /// 构建列表统计语句。
        /// </summary>
        public string BuildSqlForSummary(string tableName, List<Field> summaryFields)
        {
            //注：工作流由于表有特殊性，主键是fkey_S列， 由于按主键计算，比如合计时，该fkey_S对应的任务有多条，将导致汇总统计数据重复累计，此处已通过动态构建SQL实现。
            if (summaryFields.Count == 0)
            {
                // No fields yields an empty string rather than a SELECT with no columns.
                return string.Empty;
            }

            // Unlike the head summary, aggregates run directly on tableName by FieldName with no
            // DISTINCT, so every row counts. Example: FieldName FQty with SummaryType 1 gives
            // SELECT SUM(FQty) AS FQty FROM tableName.
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" SELECT ");

            DecimalField entryDecimalField = null;
            foreach (Field field in summaryFields)
            {
                entryDecimalField = field as DecimalField;//兼容Oracle，Oracle字段不支持小数点长度；Decimal类型

                switch (entryDecimalField.SummaryType)
                {
                    //记录数
                    case 2:
                        sbSql.AppendFormat("Count(*) AS {0}", field.FieldName);
                        sbSql.Append(",");
                        break;
                    //汇总求和
                    case 1:
                        sbSql.AppendFormat("SUM({0}) AS {0}", field.FieldName);
                        sbSql.Append(",");
                        break;
                    //最大值
                    case 3:
                        sbSql.AppendFormat("MAX({0}) AS {0}", field.FieldName);
                        sbSql.Append(",");
                        break;
                    //最小值
                    case 4:
                        sbSql.AppendFormat("MIN({0}) AS {0}", field.FieldName);
                        sbSql.Append(",");
                        break;
                    //平均值
                    case 5:
                        sbSql.AppendFormat("ROUND(AVG({0}),10) AS {0}", field.FieldName);
                        sbSql.Append(",");
                        break;

                }
            }
            sbSql.Remove(sbSql.Length - 1, 1);
            sbSql.Append(" FROM ");
            sbSql.Append(tableName);
            return sbSql.ToString();
        }

        /// <summary>
        /// 构建列表取数SqlString.
        /// </summary>
        public string BuildSqlForReadPageData(string tablename, int startrow, int endrow)
        {
            // The FROM text starts from the temporary table and joins the business tables back
            // onto it, so only stored keys are read; SQLSelect comes from BuildSqlClauseString,
            // which must have run.
            string temptablename = BuildSQLFromWithTempTable(tablename);
            //         拼sqlstring 语句  创建临时表；                    

            StringBuilder sbSQLString = new StringBuilder();
            sbSQLString.Append(" SELECT  ");//第一步创建一个临时表
            // The row number comes first, qualified by the temporary table name because that table
            // has no alias.
            sbSQLString.AppendFormat("{0}.{1},", tablename, FIDENTITYID);
            sbSQLString.Append(SQLSelect);//创建临时表；SQLSelect动态构建SQL
            sbSQLString.AppendLine(" FROM " + temptablename);

            sbSQLString.AppendLine(" WHERE ");//分页查询的临时表语句th
            // Both bounds are inclusive and counted from 1 like ROW_NUMBER: startrow 21 and endrow
            // 40 read the second page of 20.
            sbSQLString.AppendFormat(" {0} >= {1} AND {0} <= {2} ", FIDENTITYID, startrow, endrow);

            return sbSQLString.ToString();
        }
        /// <summary>
        /// 构建创建临时表的语句
        /// </summary>
        /// <param name="tempTableName">临时表名</param>
        private List<string> BuildSQLCreateTempTable(string tempTableName)
        {
            // Builds a CREATE TABLE whose key column types follow the form's key type, plus an
            // index on the main key column; BuildSqlForTree runs these before its INSERT.
            List<string> lstSqlstring = new List<string>();
            StringBuilder sbSQL = new StringBuilder();
            // Key types other than INT and LONG keep varchar(36).
            string pkFieldType = "varchar(36)";

            //主键类型取值修改
            EnumPkFieldType pkType = QueryInfo.Businessinfo.GetForm().PkFieldType;
            if (pkType == EnumPkFieldType.INT)
            {
                pkFieldType = "int";
            }
            else if (pkType == EnumPkFieldType.LONG)
            {
                pkFieldType = "bigint";
            }

            // When an entry table is selected, an extra nullable column of the same type holds its
            // key, matching the second column from BuildSQLSelectForInsertTempTable.
            EntityTable entityTable = GetEntityTable();
            // Same naming as BuildSqlForList: strip TMP and hyphens, then 23 characters for the
            // index id and 27 for the constraint id.
            string tabid = tempTableName.StartsWith("TMP") ? tempTableName.Substring(3).Replace("-", "") : tempTableName.Replace("-", "");
            string indexId = tabid.Length > 23 ? tabid.Substring(0, 23) : tabid;
            tabid = tabid.Length > 27 ? tabid.Substring(0, 27) : tabid;
            if (entityTable == null)
            {
                sbSQL.AppendFormat("CREATE TABLE {0} ({1} {2} NOT NULL, {3} bigint NOT NULL, CONSTRAINT pk_{4} PRIMARY KEY({3}))", tempTableName, SelectTables[0].PkFieldName, pkFieldType, FIDENTITYID, tabid);
            }
            else
            {
                sbSQL.AppendFormat("CREATE TABLE {0} ({1} {2} NOT NULL, {3} {2} NULL, {4} bigint NOT NULL, CONSTRAINT pk_{5} PRIMARY KEY({4}))", tempTableName, SelectTables[0].PkFieldName, pkFieldType, entityTable.EntryPkFieldName, FIDENTITYID, tabid);
            }
            lstSqlstring.Add(sbSQL.ToString());
            lstSqlstring.Add(string.Format(CONST_CREATEINDEX, indexId, tempTableName, SelectTables[0].PkFieldName));

            return lstSqlstring;
        }
        /// <summary>
        /// 构建插入临时表时选取的主键字段
        /// </summary>

        protected void BuildSQLSelectForInsertTempTable()
        {
            // Main key first, entry key second; this order must match the columns of
            // BuildSQLCreateTempTable because the tree INSERT lists none.
            StringBuilder sb = new StringBuilder();
            sb.Append(SelectTables[0].PkFullFieldName);
            EntityTable entable = GetEntityTable();
            if (entable != null)
            {
                sb.Append("," + entable.EntryPkFullFieldName);
            }
            SQLSelectForInsertTempTable = sb.ToString();

        }
        /// <summary>
        /// 构建FROM语句实现
        /// </summary>
        protected override void BuildSQLFROM()
        {
            // With no selected tables SQLFrom is left as it was.
            StringBuilder sbSQLFROM = new StringBuilder();

            if (SelectTables.Count == 0)
            {
                return;
            }

            EntityTable selecttable = this.SelectTables[0];
            sbSQLFROM.Append(selecttable.TableName)
                .Append(" ")
                .Append(selecttable.TableNameAs);

            EntityTable fromtable = selecttable;
            // Each further table is left-joined on its key equal to the previous table's key,
            // forming a chain: tables T0, T1, T2 give T0 key = T1 key, then T1 key = T2 key.
            for (int i = 1; i < this.SelectTables.Count; i++)
            {
                selecttable = this.SelectTables[i];
                sbSQLFROM.AppendLine(string.Format(" {0} {1} {2} ", " LEFT JOIN ", selecttable.TableName, selecttable.TableNameAs));
                sbSQLFROM.Append(" ").Append(" ON ");
                sbSQLFROM.Append(string.Format(" ({0} = {1} ) ", fromtable.PkFullFieldName, selecttable.PkFullFieldName));
                fromtable = selecttable;
            }
            // Complex select fields add their own join text, but only those whose entity table is
            // among the selected tables and whose key is in UsedFieldKeys; both matches ignore
            // case.
            IEnumerable<SelectComplexField> dynSelectFields = from p in this.QueryInfo.SelectFields
                                                              where (SelectTables.FirstOrDefault(table => StringUtils.EqualsIgnoreCase(table.Key, p.EntityTable.Key))) != null
                                                              && (p is SelectComplexField)
                                                              && ((UsedFieldKeys).FirstOrDefault(strKey => StringUtils.EqualsIgnoreCase(strKey, p.Key))) != null
                                                              select (SelectComplexField)p;
            // One tableNames list is passed to every GetSQLFrom call, so all fields in the loop
            // share it.
            List<string> tableNames = new List<string>();
            foreach (SelectComplexField sField in dynSelectFields)
            {
                string sFrom = sField.GetSQLFrom(Context, tableNames);
                sbSQLFROM.Append(sFrom);
            }

            SQLFrom = sbSQLFROM.ToString();
        }

        /// <summary>
        /// 分页时构建滤掉临时表数据语句。
        /// </summary>
        private string BuildSQLFromWithTempTable(string tableName)
        {
            // Returns an empty string when no tables are selected.
            StringBuilder sbSQLFROM = new StringBuilder();

            if (SelectTables.Count == 0)
            {
                return string.Empty;
            }

            // The temporary table leads and the first selected table is left-joined on the
            // temporary table's copy of the main key, so every stored key yields a row even
            // without a match.
            sbSQLFROM.Append(tableName);

            EntityTable selecttable = this.SelectTables[0];
            sbSQLFROM.AppendLine(string.Format(" {0} {1} {2} ", " LEFT JOIN ", selecttable.TableName, selecttable.TableNameAs));
            sbSQLFROM.Append(" ").Append(" ON ");
            sbSQLFROM.Append(string.Format(" ({0}.{1} = {2} ) ", tableName, selecttable.PkFieldName, selecttable.PkFullFieldName));

            EntityTable fromtable = selecttable;
            // The rest of the chain and the complex field joins are built as in BuildSQLFROM, so
            // the select list from BuildSqlClauseString resolves here too.
            for (int i = 1; i < this.SelectTables.Count; i++)
            {
                selecttable = this.SelectTables[i];
                sbSQLFROM.AppendLine(string.Format(" {0} {1} {2} ", " LEFT JOIN ", selecttable.TableName, selecttable.TableNameAs));
                sbSQLFROM.Append(" ").Append(" ON ");
                sbSQLFROM.Append(string.Format(" ({0} = {1} ) ", fromtable.PkFullFieldName, selecttable.PkFullFieldName));
                fromtable = selecttable;
            }
            IEnumerable<SelectComplexField> dynSelectFields = from p in this.QueryInfo.SelectFields
                                                              where SelectTables.FirstOrDefault(table => StringUtils.EqualsIgnoreCase(table.Key, p.EntityTable.Key)) != null
                                                              && (p is SelectComplexField)
                                                              && ((UsedFieldKeys).FirstOrDefault(strKey => StringUtils.EqualsIgnoreCase(strKey, p.Key))) != null
                                                              select (SelectComplexField)p;
            List<string> tableNames = new List<string>();
            foreach (SelectComplexField sField in dynSelectFields)
            {
                string sFrom = sField.GetSQLFrom(Context, tableNames);
                sbSQLFROM.Append(sFrom);
            }
            return sbSQLFROM.ToString();
        }
        /// <summary>
        /// 构建sql where过滤条件
        /// </summary>
        private string BuildSQLWHERE()
        {
            //where 条件连接符号 第一条为空，后续变为“ AND ”
            string whereAddString = " ";
            // Conditions are joined with AND in this order: custom where, filter, dynamic
            // permission, data rule, organization isolation, form id; only the filter and both
            // permission terms get parentheses. With none present the result is empty.
            StringBuilder sbSQLWHERE = new StringBuilder();

            #region ---------------自定义过滤条件--------------------------------
            if (!string.IsNullOrEmpty(WhereConditionString))
            {
                sbSQLWHERE.Append(whereAddString);
                sbSQLWHERE.AppendLine(WhereConditionString);
                whereAddString = " AND ";
            }
            #endregion

            #region ---------------过滤条件--------------------------------
            if (!string.IsNullOrEmpty(FilterClauseString))
            {
                sbSQLWHERE.Append(whereAddString);
                sbSQLWHERE.Append("(");
                sbSQLWHERE.Append(FilterClauseString);
                sbSQLWHERE.AppendLine(")");
                whereAddString = " AND ";
            }
            #endregion

            #region ---------------动态权限--------------------------------
            if (!string.IsNullOrEmpty(DynamicFilterPermissionString))
            {
                sbSQLWHERE.Append(whereAddString);
                sbSQLWHERE.Append("(");
                sbSQLWHERE.Append(DynamicFilterPermissionString);
                sbSQLWHERE.AppendLine(")");
                //二次where条件连接符 AND
                whereAddString = " AND ";
            }
            #endregion

            #region ---------------静态数据权限--------------------------------
            if (!string.IsNullOrEmpty(DataRuleFilterString))
            {
                sbSQLWHERE.Append(whereAddString);
                sbSQLWHERE.Append("(");
                sbSQLWHERE.Append(DataRuleFilterString);
                sbSQLWHERE.AppendLine(")");

                whereAddString = " AND ";
            }
            #endregion

            #region 组织隔离过滤
            // Organization isolation applies only outside the standard edition and only when the
            // query has an isolation field; a nonzero IsolationOrgId takes precedence over
            // IsolationOrgList.
            if (!this.Context.IsStandardEdition())
            {
                //Standard标准版成网对接的本地化版本；因此成网对接Pro也需要判定上
                if (QueryInfo.IsolationOrgField != null)
                {
                    if (this.IsolationOrgId != 0)
                    {
                        sbSQLWHERE.AppendLine(whereAddString).Append(this.QueryInfo.IsolationOrgField.FullFieldName).Append(" = ").Append(this.IsolationOrgId.ToString());
                        whereAddString = " AND ";
                    }
                    #region 当前账套存在跨组织；将当前账套对应的组织进行输出
                    else if (!this.Context.IsStandardEdition() && this.IsolationOrgList != null && this.IsolationOrgList.Count > 0)
                    {
                        string orgIdstr = "";//过滤出所有与其关联的组织的数据

                        string isolationOrgWhere = "";
                        // Ids are joined with commas and the last comma cut, so a list of 100 and
                        // 200 gives IN (100,200); the list is known to be non-empty here.
                        foreach (long pk in this.IsolationOrgList)
                        {
                            orgIdstr += pk + ",";
                        }
                        orgIdstr = orgIdstr.Substring(0, orgIdstr.Length - 1);

                        isolationOrgWhere = QueryInfo.IsolationOrgField.FullFieldName + " IN (" + orgIdstr + ")";

                        //支持本地对象发放；标准版要求发放的对象都在CrossApply层面；因此此处不能支持此功能类发放
                        if (QueryInfo.Businessinfo.GetForm().IsCanIssue == 1 && !string.IsNullOrWhiteSpace(orgIdstr))
                        {
                            // For forms with IsCanIssue 1, a record also passes when its main key
                            // appears in the first entity's table name plus _Issue for one of the
                            // organizations; both tests are OR-ed inside one parenthesized term.
                            isolationOrgWhere = "((" + isolationOrgWhere + ") OR (" + pkFullname + " IN (SELECT " + this.QueryInfo.Businessinfo.GetForm().PkFieldName + " FROM " + this.QueryInfo.Businessinfo.GetEntity(0).TableName + "_Issue WHERE FIssueOrgid in (" + orgIdstr + "))))";
                        }
                        sbSQLWHERE.AppendLine(whereAddString).Append(isolationOrgWhere);
                        whereAddString = " AND ";
                    }
                    #endregion
                }
            }

            #endregion

            #region 表单数据隔离过滤
            if (QueryInfo.FormIdField != null)
            {
                Form form = QueryInfo.Businessinfo.GetForm();
                // The form id test is added unless IsNotUseFormIdForFilter is 1, with the id
                // written as a quoted literal.
                if (form.IsNotUseFormIdForFilter != 1)
                {
                    sbSQLWHERE.AppendLine(whereAddString).Append(this.QueryInfo.FormIdField.FullFieldName).Append(" = ").Append("'").Append(form.Id).Append("'");
                    whereAddString = " AND ";
                }
            }

            #endregion
            return sbSQLWHERE.ToString();
        }

        /// <summary>
        /// 构建sql where 分组节点动态条件
        /// </summary>
        private string BuildSQLWhereGroupNode(Dictionary<string, object> SelectedGroupIds)
        {
            // Builds an OR chain with one equality per selected group entry; a null or empty
            // dictionary gives an empty string.
            string strTreeWhere = string.Empty;
            if (SelectedGroupIds != null && SelectedGroupIds.Count > 0)
            {
                //树形列表拼where条件
                var sbTree = new StringBuilder();
                string strWhereTree = string.Empty;
                foreach (var pair in SelectedGroupIds)//多个分组条件连接，类似关键字查询
                {
                    // Numeric values go in unquoted; others are quoted with single quotes doubled,
                    // so A'B becomes 'A''B'.
                    if (StringUtils.IsNumeric(pair.Value.ToString()))
                    {
                        sbTree.AppendFormat("{0} {1} = {2} ", strWhereTree, GetRealName(pair.Key), pair.Value);
                        //处理关键字查询
                    }
                    else
                    {
                        sbTree.AppendFormat("{0} {1} = '{2}' ", strWhereTree, GetRealName(pair.Key), pair.Value.ToString().Replace("'", "''"));
                    }
                    // Only the first term has no leading OR.
                    strWhereTree = " OR ";
                }
                strTreeWhere = sbTree.ToString();
                sbTree = null;
            }
            return strTreeWhere;
        }

        /// <summary>
        /// Renders an SQL expression with the formatter for the current database type and returns
        /// the formatter's buffered text.
        /// </summary>
        protected override string FormatExpress(SqlExpr exp)
        {
            SQLFormater formater = FormaterFactory.GetFormater((int)this.Context.DatabaseType);
            formater.FormatExpr(exp);
            return formater.GetBuffer();
        }

        /// <summary>
        /// Returns the first selected table with EntityType 1, whose entry key the temporary table
        /// stores, or null when there is none.
        /// </summary>
        private EntityTable GetEntityTable()
        {

            return SelectTables.FirstOrDefault(table => table.EntityType == 1);
        }

        /// <summary>
        /// A new Guid's first nine characters are eight hex digits and a hyphen; removing the
        /// hyphen leaves eight, so names are tlist plus eight hex digits, 13 characters in all.
        /// </summary>
        private string BuildTempTableName()
        {
            string pk = TEMPTABLEPREFIX + Guid.NewGuid().ToString().Substring(0, 9).ToString().Replace("-", "").ToString();
            return pk;
        }
    }
}
