/*
 * Describes a DELETE on a single table with an optional WHERE text and an optional correlated
 * sub-select. ToKSqlString writes the statement in KSQL, and ToSqlString translates it for the
 * context's database type. When the sub-select renders to non-empty text, it is added as an EXISTS
 * condition.
 */
using System;
using System.Linq;
using System.Text;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlStatement;
using Kingdee.BOS;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.App.SqlMetaImpl.SqlStatement
{
    /// <summary>
    /// delete语法块
    /// </summary>
    [Serializable]
    public class SqlDeleteStatement : AbstractSqlStatement
    {
        public SqlDeleteStatement(Context ctx) : base(ctx)
        {
            this.Description = ResManager.LoadKDString("ksql通用删除语句的对象化结构描述","015064000002296", SubSystemType.MFG);
            this.MasterTable = new SqlTableItem();
            this.SubSelectStatement = new SqlSelectStatement(ctx);
        }

        /// <summary>
        /// 主表名
        /// </summary>
        public SqlTableItem MasterTable { get; set; }

        /// <summary>
        /// 子选择语句
        /// </summary>
        public SqlSelectStatement SubSelectStatement { get; set; }

        /// <summary>
        /// 条件语句
        /// </summary>
        public string WhereCondition { get; set; }

        public override string ToSqlString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(ToKSqlString());
            return AppServiceContext.KSqlUtil.Translate(sb, this.DatabaseType).TrimEnd(';')+";";
        }

        public override string ToKSqlString()
        {
            this.InitializeStatement();

            StringBuilder sb = new StringBuilder();
                        
            // The sub-select is always rendered first, and its text decides which form is written.
            // Blank text means a plain delete with only WhereCondition.
            string sSubSelectSql = this.SubSelectStatement.ToKSqlString();
            if (string.IsNullOrWhiteSpace(sSubSelectSql))
            {
                // On SQL Server the alias is repeated after "delete" (delete u1 from T u1). Other
                // database types get nothing there.
                sb.AppendFormat(" delete {2} from {0} {1} \r\n",this.MasterTable.Name, this.MasterTable.AliasName
                    ,this.Context.DatabaseType== Kingdee.BOS.DatabaseType.SQLSERVER?this.MasterTable.AliasName:"");
                sb.AppendFormat(" {0}; \r\n", this.WhereCondition);
            }
            else
            {
                sb.AppendFormat(" delete {2} from {0} {1} \r\n", this.MasterTable.Name, this.MasterTable.AliasName
                    , this.Context.DatabaseType == Kingdee.BOS.DatabaseType.SQLSERVER ? this.MasterTable.AliasName : "");
                // WhereCondition must carry its own "where" keyword. For example, "where u1.FID>0"
                // plus a sub-select "select 1 from T2 where T2.FID=u1.FID" gives "... where
                // u1.FID>0 and exists (select 1 ...);".
                sb.AppendFormat(" {0} \r\n", this.WhereCondition);
                // When WhereCondition is blank, the EXISTS condition starts the WHERE clause
                // itself.
                sb.AppendFormat(" {0} exists ({1}); \r\n", string.IsNullOrWhiteSpace(WhereCondition) ? " where " : " and ", sSubSelectSql);
            }
            return sb.ToString();
        }

        public override string ToString()
        {
            return ToSqlString();
        }

        public override void InitializeStatement()
        {            
        }
    }
}
