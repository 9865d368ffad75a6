/*
 * Wraps SQL text from a delegate in a conditional block. ToSqlString writes one layout for SQL
 * Server and an if-then-end-if layout for every other database type. The delegate is invoked each
 * time ToSqlString runs, so the body reflects the state at that moment rather than at
 * construction.
 */
using System;
using System.Text;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlStatement;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using Kingdee.BOS;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.App.SqlMetaImpl.SqlStatement
{
    /// <summary>
    /// if语法块
    /// </summary>
    [Serializable]
    public class SqlIfStatement : AbstractSqlStatement
    {
        public SqlIfStatement(Context ctx,string sCondition,Func<string> subSqlStatement)
            : base(subSqlStatement,ctx)
        {
            this.Description = ResManager.LoadKDString("ksql通用条件语句的对象化结构描述","015064000002297", SubSystemType.MFG);
            this.Condition = sCondition;          
        }              

        /// <summary>
        /// 条件
        /// </summary>
        public string Condition { get; set; }

        public override string ToSqlString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("begin");
            // SQL Server gives "begin if cond begin body end end;". Other database types give
            // "begin if cond then begin body end; end if; end;". Condition is inserted as written,
            // so it must already be valid in the target dialect.
            if (this.DatabaseType == Kingdee.BOS.DatabaseType.SQLSERVER)
            {
                sb.AppendFormat("if {0} \r\n", this.Condition);
                sb.AppendLine("begin");
                sb.AppendLine(this.SubSqlStatement.Invoke());
                sb.AppendLine("end");
            }
            else
            {
                sb.AppendFormat("if {0} then \r\n", this.Condition);
                sb.AppendLine("begin");
                sb.AppendLine(this.SubSqlStatement.Invoke());
                sb.AppendLine("end;");
                sb.AppendLine("end if;");
            }
            
            sb.AppendLine("end;");
            return sb.ToString();
        }

        /// <summary>
        /// There is no KSQL form, so this statement can only be rendered through ToSqlString or
        /// ToString.
        /// </summary>
        public override string ToKSqlString()
        {
            //IF一般嵌入带 update 语句中用
            throw new NotSupportedException();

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
