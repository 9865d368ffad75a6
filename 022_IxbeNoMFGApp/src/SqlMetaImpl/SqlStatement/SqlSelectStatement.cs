/*
 * Builds a SELECT query from a field collection, a table collection, an optional raw where clause
 * and an optional TOP count. ToSqlString calls ToKSqlString and passes that ksql text to
 * KSqlUtil.Translate with the base DatabaseType. ToKSqlString first runs InitializeStatement,
 * which is empty here. It returns empty text when either collection is empty.
 */
using System.Linq;
using System.Text;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlStatement;
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;

namespace IxbeNo.MFG.App.SqlMetaImpl.SqlStatement
{
    /// <summary>
    /// T系统内部查询SQL语句，通用定义
    /// </summary>
    [System.Serializable]
    public class SqlSelectStatement : AbstractSqlStatement
    {
        /// <summary>
        /// Both collections start empty and distinct is off. TopConst keeps its default of 0, so no
        /// TOP is written until a positive count is set.
        /// </summary>
        public SqlSelectStatement(Context ctx) : base(ctx)
        {
            Description = ResManager.LoadKDString("ksql通用查询语句的对象化结构描述", "015064000002301", SubSystemType.MFG);

            LinkTables = new SqlTableItemCollection();
            Fields = new SqlFieldItemCollection();

            IsSqlSelectDistinct = false;
        }

        /// <summary>
        /// 连接的表集合
        /// </summary>
        public SqlTableItemCollection LinkTables { get; set; }

        /// <summary>
        /// 是否排除重复行(Select distinct)
        /// </summary>
        public bool IsSqlSelectDistinct { get; set; }

        /// <summary>
        /// 查询结果集中的字段集合
        /// </summary>
        public SqlFieldItemCollection Fields { get; set; }

        /// <summary>
        /// Where 条件表达式
        /// </summary>
        public string WhereCondition { get; set; }

        /// <summary>
        /// SQL 数据库Top 关键字（限制取出数据的条数，大于0时有效）
        /// </summary>
        public long TopConst { get; set; }

        /// <summary>
        /// 转化为Sql表达式(兼容K/3 ksql语句以兼容不同的DBMS)
        /// </summary>
        public override string ToSqlString()
        {
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.AppendLine(this.ToKSqlString());
            // Semicolons at the very end of the translated text are stripped and one is appended.
            // For example, "x;;" becomes "x;" and "x" becomes "x;".
            return (AppServiceContext.KSqlUtil.Translate(strBuilder, base.DatabaseType)).TrimEnd(';')+";";
        }

        /// <summary>
        /// 转化为K/3 Sql 表达式(ksql 需要翻译为具体的数据库语法)
        /// </summary>
        /// <returns></returns>
        public override string ToKSqlString()
        {
            this.InitializeStatement();
            // With no fields or no tables there is nothing valid to select, so the method returns
            // empty text instead of a partial query.
            if (Fields.Count <= 0 || LinkTables.Count <= 0)
            {
                return string.Empty;
            }

            StringBuilder sqlBuilder = new StringBuilder();

            // With distinct on and TopConst 10, this writes "select distinct TOP 10 <fields>".
            // With both off, the empty slots leave extra spaces but the text is still valid.
            sqlBuilder.AppendFormat("select {0} {1} {2} \r\n", IsSqlSelectDistinct ? "distinct" : "", TopConst <= 0 ? "" : string.Format("TOP {0}", TopConst), Fields.ToSelectSqlString());
            sqlBuilder.AppendFormat("{0} \r\n", LinkTables.ToFromSqlString());
            // No "where" keyword is written here, so WhereCondition must carry its own keyword. A
            // null condition adds only a line break.
            sqlBuilder.AppendLine(WhereCondition);

            return sqlBuilder.ToString();
        }

        public override string ToString()
        {
            return this.ToSqlString();
        }

        public override void InitializeStatement()
        {
        }
    }
}
