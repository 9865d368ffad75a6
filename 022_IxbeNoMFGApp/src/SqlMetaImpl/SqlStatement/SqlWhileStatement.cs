/*
 * Wraps a body of SQL in a while loop, using "begin ... end;" on SQL Server and "loop ... end
 * loop;" on other databases. The condition text is inserted exactly as given. The body delegate is
 * handed to the base constructor, and its text is fetched through SubSqlStatement() each time
 * ToSqlString runs. Only ToSqlString is supported.
 */
using System;
using System.Text;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlStatement;
using Kingdee.BOS;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.App.SqlMetaImpl.SqlStatement
{
    /// <summary>
    /// T系统内部循环语句，通用定义
    /// </summary>
    [System.Serializable]
    public class SqlWhileStatement : AbstractSqlStatement
    {
        public SqlWhileStatement(Context ctx, string sCondition, Func<string> subSqlStatement) :
            base(subSqlStatement,ctx)
        {
            Description = ResManager.LoadKDString("ksql通用循环语句的对象化结构描述", "015064000002305", SubSystemType.MFG);
            Condition = sCondition;
        }

        /// <summary>
        /// 循环语句表达式
        /// </summary>
        public string Condition { get; set; }

        /// <summary>
        /// 转化为Sql表达式
        /// </summary>
        /// <returns></returns>
        public override string ToSqlString()
        {
            StringBuilder strBuilder = new StringBuilder();
            if (base.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                // With Condition "@i<10", this writes "while @i<10", then "begin", then the body,
                // then "end;", each on its own line.
                strBuilder.AppendFormat("while {0}\r\n", Condition);
                strBuilder.AppendLine("begin");
                strBuilder.AppendLine(SubSqlStatement());
                strBuilder.AppendLine("end;");
            }
            else
            {
                strBuilder.AppendFormat("while {0}\r\n", Condition);
                strBuilder.AppendLine("loop");
                strBuilder.AppendLine(SubSqlStatement());
                strBuilder.AppendLine("end loop;");
            }
            return strBuilder.ToString();
        }

        /// <summary>
        /// 转化为K/3 Sql 表达式
        /// </summary>
        /// <returns></returns>
        public override string ToKSqlString()
        {
            // Loops are only rendered in final database syntax, never as ksql.
            throw new Kingdee.BOS.SQL.Exception.NotSupportedException();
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
