/*
 * Builds the SQL statements that refresh target-table rows for a given set of IDs. The caller
 * first sets IdListTableName and the clause properties; GetSynDataFromBillToList then returns four
 * statements in a fixed order. First, an ID temporary table is created from the ID values. Second,
 * each ID's existing fidentityid is copied into it from the target. Third, the target rows for
 * those IDs are deleted. Fourth, they are reinserted from the source, joined to the ID table,
 * carrying the saved fidentityid. Clause strings are concatenated exactly as given.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.SqlBuilder
{
    /// <summary>
    /// 关联不同子系统表构造Join SQL类
    /// </summary>
    public class SynDataFromBillToList
    {
        private string _idListTableName;
        /// <summary>
        /// Used only to pick the per-database form of the ID table statement.
        /// </summary>
        private Context ctx;

        /// <summary>
        /// 临时表名
        /// </summary>
        public string IdListTableName
        {
            get { return _idListTableName; }
            set { _idListTableName = value; }
        }

        /// <summary>
        /// Resets every clause property to an empty string; IdListTableName is not touched and
        /// stays null until set.
        /// </summary>
        private void InitContext()
        {
            TableName = "";
            SelectFields = "";
            WhereClause = "";
            OrderByClause = "";
            FromClause = "";
            JoinClause = "";
            InsertSql = "";
            UpdateSql = "";
            KeyFields = "";
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public SynDataFromBillToList(Context ctx)
        {
            InitContext();
            this.ctx = ctx;
        }

        /// <summary>
        /// 构造数据源对应获取SQL的必要元素--表名
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 构造数据源对应获取SQL的必要元素--查询列名
        /// </summary>
        public string SelectFields { get; set; }

        /// <summary>
        /// 构造数据源对应获取SQL的必要元素--关键字
        /// </summary>
        public string KeyFields { get; set; }

        /// <summary>
        /// 构造数据源对应获取SQL的必要元素--附加条件
        /// </summary>
        public string WhereClause { get; set; }

        /// <summary>
        /// 构造数据源对应获取SQL的必要元素--排序条件
        /// </summary>
        public string OrderByClause { get; set; }

        /// <summary>
        /// 构造数据源对应获取SQL的必要元素--表名
        /// </summary>
        public string FromClause { get; set; }

        /// <summary>
        /// 构造数据源对应获取SQL的必要元素--Join语句
        /// </summary>
        public string JoinClause { get; set; }

        /// <summary>
        /// 构造数据源对应获取SQL的必要元素--数据目标新增Sql
        /// </summary>
        public string InsertSql { get; set; }

        /// <summary>
        /// 构造数据源对应获取SQL的必要元素--数据目标更新Sql
        /// </summary>
        public string UpdateSql { get; set; }

        /// <summary>
        /// 构造tablename对应的删除SQL （如ClientSql、AccessSql）
        /// </summary>
        /// <param name="pkname">临时表的ID列的名称</param>
        /// <returns></returns>
        private string GeneralDeleteSqlByTableName(string pkname)
        {
            // The unqualified pkname in the subquery resolves to the ID table's column. With
            // TableName T, ID table IDS and pkname FID this gives DELETE FROM T WHERE
            // EXISTS(SELECT 1 FROM IDS WHERE T.FID = FID).
            return "DELETE FROM " + TableName + " WHERE  EXISTS(SELECT   1   FROM " + _idListTableName + " WHERE " + TableName + "." + pkname + " = " + pkname + ")\n";
        }

        /// <summary>
        /// 构造tablename对应的插入SQL （如ClientSql、AccessSql）
        /// </summary>
        /// <param name="pkName">目标表ID列的字段名</param>
        /// <param name="pkFullName">目标表ID列完整名</param>
        /// <returns></returns>
        private string GeneralInsertSqlByTableName(string pkName, string pkFullName)
        {
            // Nothing is built when SelectFields is empty, and an empty FromClause returns "".
            // KeyFields must list target columns in the same order as SelectFields, followed by
            // fidentityid taken from the ID table.
            if (!string.IsNullOrEmpty(SelectFields))
            {
                InsertSql = " INSERT INTO  " + TableName + "(" + KeyFields + ", fidentityid )";
                InsertSql = InsertSql + " SELECT " + SelectFields + "," + _idListTableName + ".fidentityid ";
                if (string.IsNullOrEmpty(FromClause))
                {
                    return "";
                }
                InsertSql = InsertSql + " FROM " + FromClause;
                InsertSql = InsertSql + JoinClause;
                // Joining the ID table on pkFullName limits the insert to the requested IDs and
                // supplies each row's saved fidentityid.
                InsertSql = InsertSql + " JOIN " + _idListTableName + " ON " + pkFullName + " = " + _idListTableName + "." + pkName;
                if (!string.IsNullOrEmpty(WhereClause))
                {
                    InsertSql = InsertSql + " WHERE " + WhereClause;
                }
            }
            return InsertSql;
        }

        /// <summary>
        /// 创建SQL Server的ID临时表的Sql语句
        /// </summary>
        ///<param name="pkname">目标表ID列的字段名</param>
        /// <param name="idlist">ID值列表</param>
        private string CreateIDListTable(string pkname, List<Object> idlist)
        {
            // Each ID is written into the SQL text through its ToString, one single-row select per
            // ID joined by UNION, which also drops duplicate IDs. For IDs 5 and 7 on SQL Server
            // the result selects 5 and 7 as pkname with fidentityid 0 into the table. An empty
            // list yields "", which the caller still adds to its list.
            string sql = "select * into " + _idListTableName + " from (";
            string valueSql = "";

            for (int i = 0; i < idlist.Count; i++)
            {
                valueSql = valueSql + "select " + idlist[i] + " as " + pkname + ", 0 as fidentityid ";
                // The SQL Server, DB2 and PostgreSQL branches are identical; every other database
                // type adds "from dual" to each row.
                if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
                {
                    valueSql = valueSql + "\n union ";
                }
                else if (ctx.DatabaseType == DatabaseType.DB2)
                {
                    valueSql = valueSql + "\n union ";
                }
                else if (ctx.DatabaseType == DatabaseType.PostgreSQL)
                {
                    valueSql = valueSql + "\n union ";
                }
                else
                {
                    valueSql = valueSql + " from dual\n union ";
                }
            }
            if (valueSql.Length > 0)
            {
                // Cuts the trailing "union " left after the last row before closing the derived
                // table.
                valueSql = valueSql.Substring(0, valueSql.Length - "union ".Length) + ") as t";
                return sql + valueSql;
            }
            return "";
        }

        /// <summary>
        /// 构造tablename对应的更新ID临时表SQL （如ClientSql、AccessSql）
        /// </summary>
        /// <param name="pkname">ID列的名称</param>
        /// <returns></returns>
        private string GeneralUpdateIDListSql(string pkname)
        {
            // Must run before the delete so that each ID keeps the fidentityid of its current
            // target row. IDs with no target row get NULL from the subquery.
            return "Update " + _idListTableName + " set fidentityid=(SELECT fidentityid from " + TableName + " v where " + " v." + pkname + "=" + _idListTableName + "." + pkname + ")\n";
        }

        /// <summary>
        /// 接收单据列表参数的Count、ID列activetaskid、SQLWhere等参数
        /// </summary>
        /// <param name="pkname">ID列的名称</param>
        /// <param name="pkFullName">ID列全名</param>
        /// <param name="idlist">ID列表</param>
        /// <returns></returns>
        public List<string> GetSynDataFromBillToList(string pkname, string pkFullName, List<Object> idlist)
        {
            List<string> sqlList = new List<string>();
            // The temporary table name has to be set beforehand; none of the statements can be
            // built without it.
            if (ObjectUtils.IsNullOrEmpty(_idListTableName))
            {
                throw new KDException("??????", ResManager.LoadKDString("属性IdListTableName临时表明必须事先通过应用层函数CreateTemporaryTableName设置", "002024030011851", SubSystemType.BOS));
            }
            // The order matters: the table is created, then fidentityid is saved, then rows are
            // deleted, then they are reinserted.
            sqlList.Add(CreateIDListTable(pkname, idlist));
            sqlList.Add(GeneralUpdateIDListSql(pkname));
            sqlList.Add(GeneralDeleteSqlByTableName(pkname));
            sqlList.Add(GeneralInsertSqlByTableName(pkname, pkFullName));
            return sqlList;
        }
    }
}
