/*
 * Produces the SQL that declares and initialises the three integer variables the low-level-code
 * steps use: level, updatecount and updatecount_pre. GetVarsSql fills the declaration statement
 * and a separate assignment buffer, then returns the declarations followed by the assignments, so
 * the variables exist before they receive values. Each call replaces both properties, so calling
 * it twice does not accumulate text.
 */
using Kingdee.BOS;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using System;
using System.Data;
using System.Text;

namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.GenerateLowestCodeAction
{
    /// <summary>
    /// 一些变量声明
    /// </summary>
    public class VarDefLowestCodeAction
    {
        /// <summary>
        /// 用于定义一些变量
        /// </summary>
        public SqlVarDefStatement LowestCodeVariable { get; private set; }

        /// <summary>
        /// Holds the assignment statements produced by EvalVariable; it is null until GetVarsSql
        /// has run.
        /// </summary>
        public StringBuilder LowestCodeVariableEval { get; private set; }

        /// <summary>
        /// 生成变量申明与发值的SQL语句
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public string GetVarsSql(Context ctx)
        {
            StringBuilder sbSql = new StringBuilder();
            this.InitVariable(ctx);
            // The buffer is created here rather than in EvalVariable, so EvalVariable, and any
            // override of it, only appends and relies on this line having run first.
            this.LowestCodeVariableEval = new StringBuilder();
            this.EvalVariable(ctx);
            sbSql.AppendLine(this.LowestCodeVariable.ToString());
            sbSql.AppendLine(this.LowestCodeVariableEval.ToString());
            return sbSql.ToString();
        }

        protected void InitVariable(Context ctx)
        {
            this.LowestCodeVariable = new SqlVarDefStatement(ctx);
            // level is the value that the update and count actions compare FLOWESTCODE against,
            // and it is the base that UpdateItemsAction adds one to.
            SqlVarItem varItem = new SqlVarItem(ctx.DatabaseType)
            {
                Name = "level",
                DbType = DbType.Int32
            };
            this.LowestCodeVariable.SqlVarItemCollection.Add(varItem); //声明BOM展开的层级数等于低位码

            //点睛所在，每次递归更新BOM记录时，改变FLOWCODE的数值（即级数），并且上一级的更新记录数（更新记录数是指递归操作的次数）存储在此变量中，以便于停止递归操作
            varItem = new SqlVarItem(ctx.DatabaseType)
            {
                Name = "updatecount",
                DbType = DbType.Int32
            };
            this.LowestCodeVariable.SqlVarItemCollection.Add(varItem);

            varItem = new SqlVarItem(ctx.DatabaseType)
            {
                Name = "updatecount_pre",
                DbType = DbType.Int32
            };
            this.LowestCodeVariable.SqlVarItemCollection.Add(varItem);
        }

        protected virtual void EvalVariable(Context ctx)
        {
            // The initial values are level 0, updatecount 1 and updatecount_pre 2, so the two
            // counts start unequal and non-zero.
            this.LowestCodeVariableEval.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Var,
                VarName = "level",
                Value = "0"
            }.ToSqlString());
            this.LowestCodeVariableEval.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Var,
                VarName = "updatecount",
                Value = "1"
            }.ToSqlString());
            this.LowestCodeVariableEval.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Var,
                VarName = "updatecount_pre",
                Value = "2"
            }.ToSqlString());
        }
    }
}
