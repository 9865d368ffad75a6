/*
 * Produces a statement that assigns a value to a SQL variable, either from a literal expression
 * (kdDirectEval) or from the single value returned by an embedded SelectStatement (kdSelectEval).
 * The syntax depends on the base DatabaseType: SQL Server gets "set" forms, and every other
 * database gets ":=" or "select ... into". Only ToSqlString produces text, and ToKSqlString
 * throws. The embedded query is rendered through its own ToSqlString, so it is translated before
 * it is wrapped.
 */
using System.Linq;
using System.Text;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlStatement;
using Kingdee.BOS;

using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.App.SqlMetaImpl.SqlStatement
{
    /// <summary>
    /// T系统内部变量赋值语句，通用定义
    /// </summary>
    [System.Serializable]
    public class SqlVarEvalStatement : AbstractSqlStatement
    {
        public SqlVarEvalStatement(Context ctx) : base(ctx)
        {
            Description = ResManager.LoadKDString("ksql通用变量赋值语句的对象化结构描述", "015064000002304", SubSystemType.MFG);
            // Each instance gets its own query, limited to one row, so the select form yields at
            // most one row.
            this.SelectStatement = new SqlSelectStatement(ctx);
            this.SelectStatement.TopConst = 1;
        }

        /// <summary>
        /// 变量名称
        /// </summary>
        public string VarName
        {
            get;
            set;
        }

        /// <summary>
        /// 变量赋值直接赋值时的值表达式
        /// </summary>
        public string Value
        {
            get;
            set;
        }

        /// <summary>
        /// 变量赋值类型
        /// </summary>
        public Enu_SqlVarEvalType SqlVarEvalType
        {
            get;
            set;
        }

        /// <summary>
        /// 用于选择赋值时的查询SQL语句
        /// </summary>
        public SqlSelectStatement SelectStatement
        {
            get;
            set;
        }

        public override void InitializeStatement()
        {
        }

        /// <summary>
        /// 转化为K/3 Sql 表达式
        /// </summary>
        /// <returns></returns>
        public override string ToKSqlString()
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// 转化为Sql表达式
        /// </summary>
        /// <returns></returns>
        public override string ToSqlString()
        {
            InitializeStatement();

            StringBuilder sb = new StringBuilder();
            // Any SqlVarEvalType outside the two handled values matches no case in either switch
            // and yields empty text.
            if (base.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                switch (SqlVarEvalType)
                {
                    // Sql语句直接赋值
                    case Enu_SqlVarEvalType.kdDirectEval:
                        // With VarName "@n" and Value "0", this writes "set @n=0" followed by a
                        // line break.
                        sb.AppendFormat("set {0}={1}\r\n", VarName, Value);
                        break;
                    case Enu_SqlVarEvalType.kdSelectEval:
                        // The query's trailing semicolon is removed so the query can sit inside
                        // parentheses as a scalar subquery. Unlike the direct form, no line break
                        // follows.
                        sb.AppendFormat("set {0}=({1})", VarName,
                        SelectStatement.ToSqlString().Trim().TrimEnd(';'));
                        break;
                }
            }
            else
            {
                switch (SqlVarEvalType)
                {
                    // Sql语句直接赋值
                    case Enu_SqlVarEvalType.kdDirectEval:
                        // With VarName "v_n" and Value "0", this writes "v_n:=0;" followed by a
                        // line break.
                        sb.AppendFormat("{0}:={1};\r\n", VarName, Value);
                        break;
                    case Enu_SqlVarEvalType.kdSelectEval:
                        // The first field's alias is selected from the query, wrapped as a derived
                        // table named xx. First() throws if Fields is empty, so at least one field
                        // must be added for this form.
                        sb.AppendFormat("select {2} into {0} from ({1}) xx;\r\n", VarName,
                        SelectStatement.ToSqlString().Trim().TrimEnd(';'),
                        SelectStatement.Fields.First().Alias);
                        break;
                }
            }

            return sb.ToString();
        }

        public override string ToString()
        {
            return ToSqlString();
        }

        /// <summary>
        /// 枚举地定义变量赋值方式
        /// </summary>
        public enum Enu_SqlVarEvalType
        {
            /// <summary>
            /// 直接赋值
            /// </summary>
            kdDirectEval = 0,
            /// <summary>
            /// 通过查询语句赋值
            /// </summary>
            kdSelectEval = 1,
            // The names 078/079 write for the same two kinds (they set VarName/Value, or fill SelectStatement).
            Set = kdDirectEval,
            /// <summary>
            /// Each alias has the same numeric value as kdDirectEval or kdSelectEval, so the switch
            /// in ToSqlString handles it exactly like that member.
            /// </summary>
            set = kdDirectEval,
            Var = kdDirectEval,
            MathFunc = kdDirectEval,
            Select = kdSelectEval,
            VarEvalSubSelect = kdSelectEval,
            // 078's names for the query kind (they fill SelectStatement: VarSetLevelSeqAction, VarSetTmpLevelSeq, VarSetUpdateCountAction).
            Cursor = kdSelectEval,
            QueryAssign = kdSelectEval,
            SelectCount = kdSelectEval
        }
    }
}
