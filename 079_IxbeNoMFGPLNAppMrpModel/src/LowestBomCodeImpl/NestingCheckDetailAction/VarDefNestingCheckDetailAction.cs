/*
 * Produces the SQL that declares nine variables and sets their starting values for the nesting
 * check. GetVarsSql is the entry point. It rebuilds the declaration statement, appends one Set
 * statement per variable, and returns the declarations followed by the assignments. Each call
 * replaces both properties, so the text does not grow across calls. InitVariable must run before
 * EvalVariable, because EvalVariable appends to the builder that InitVariable creates.
 */
using Kingdee.BOS;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using System.Data;
using System.Text;

namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.NestingCheckDetailAction
{
    public class VarDefNestingCheckDetailAction
    {
        /// <summary>
        /// Holds the declarations; it is replaced on every GetVarsSql call.
        /// </summary>
        public SqlVarDefStatement NestingCheckDetailVariable { get; private set; }
        /// <summary>
        /// Holds the Set statements as newline-separated text, built fresh each call.
        /// </summary>
        public StringBuilder NestingCheckDetailVariableEval { get; private set; }

        public string GetVarsSql(Context ctx)
        {
            var result = new StringBuilder();
            // Declarations come first in the result, so every variable exists before any Set
            // statement assigns it.
            this.InitVariable(ctx);
            this.EvalVariable(ctx);
            result.AppendLine(NestingCheckDetailVariable.ToString());
            result.AppendLine(NestingCheckDetailVariableEval.ToString());
            return result.ToString();
        }

        /// <summary>
        /// Types follow the database type of ctx, so the same code emits declarations for whichever
        /// database the context uses.
        /// </summary>
        protected void InitVariable(Context ctx)
        {
            this.NestingCheckDetailVariable = new SqlVarDefStatement(ctx);
            this.NestingCheckDetailVariableEval = new StringBuilder();

            SqlVarItem sqlVarItem;
            sqlVarItem = new SqlVarItem(ctx.DatabaseType) { Name = "stackCount", DbType = DbType.Int32 };
            this.NestingCheckDetailVariable.SqlVarItemCollection.Add(sqlVarItem);
            sqlVarItem = new SqlVarItem(ctx.DatabaseType) { Name = "stackflag", DbType = DbType.Int32 };
            this.NestingCheckDetailVariable.SqlVarItemCollection.Add(sqlVarItem);
            sqlVarItem = new SqlVarItem(ctx.DatabaseType) { Name = "lastitem", DbType = DbType.Int32 };
            this.NestingCheckDetailVariable.SqlVarItemCollection.Add(sqlVarItem);
            sqlVarItem = new SqlVarItem(ctx.DatabaseType) { Name = "lastsubsgroup", DbType = DbType.Int32 };
            this.NestingCheckDetailVariable.SqlVarItemCollection.Add(sqlVarItem);
            sqlVarItem = new SqlVarItem(ctx.DatabaseType) { Name = "nextitem", DbType = DbType.Int32 };
            this.NestingCheckDetailVariable.SqlVarItemCollection.Add(sqlVarItem);
            sqlVarItem = new SqlVarItem(ctx.DatabaseType) { Name = "nextbom", DbType = DbType.Int32 };
            this.NestingCheckDetailVariable.SqlVarItemCollection.Add(sqlVarItem);
            // nextsubs is the only String variable; the other eight are Int32.
            sqlVarItem = new SqlVarItem(ctx.DatabaseType) { Name = "nextsubs", DbType = DbType.String };
            this.NestingCheckDetailVariable.SqlVarItemCollection.Add(sqlVarItem);
            sqlVarItem = new SqlVarItem(ctx.DatabaseType) { Name = "nextsubsgroup", DbType = DbType.Int32 };
            this.NestingCheckDetailVariable.SqlVarItemCollection.Add(sqlVarItem);
            sqlVarItem = new SqlVarItem(ctx.DatabaseType) { Name = "group", DbType = DbType.Int32 };
            this.NestingCheckDetailVariable.SqlVarItemCollection.Add(sqlVarItem);

        }

        /// <summary>
        /// Virtual so a subclass can change the starting values. Any Set it emits must use a name
        /// declared in InitVariable.
        /// </summary>
        protected virtual void EvalVariable(Context ctx)
        {
            NestingCheckDetailVariableEval.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Set,
                VarName = "stackCount",
                Value = "0"
            }.ToSqlString());
            NestingCheckDetailVariableEval.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Set,
                VarName = "stackflag",
                Value = "0"
            }.ToSqlString());
            NestingCheckDetailVariableEval.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Set,
                VarName = "lastitem",
                Value = "0"
            }.ToSqlString());
            // lastsubsgroup starts at -1, unlike the 0 used for stackCount, stackflag, lastitem,
            // nextitem and nextbom.
            NestingCheckDetailVariableEval.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Set,
                VarName = "lastsubsgroup",
                Value = "-1"
            }.ToSqlString());
            NestingCheckDetailVariableEval.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Set,
                VarName = "nextitem",
                Value = "0"
            }.ToSqlString());
            NestingCheckDetailVariableEval.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Set,
                VarName = "nextbom",
                Value = "0"
            }.ToSqlString());
            // The value is passed as a quoted SQL literal because nextsubs is a string variable.
            NestingCheckDetailVariableEval.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Set,
                VarName = "nextsubs",
                Value = "''"
            }.ToSqlString());
            // nextsubsgroup starts at -1, the same value as lastsubsgroup.
            NestingCheckDetailVariableEval.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Set,
                VarName = "nextsubsgroup",
                Value = "-1"
            }.ToSqlString());
            // group is the only variable that starts at 1.
            NestingCheckDetailVariableEval.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Set,
                VarName = "group",
                Value = "1"
            }.ToSqlString());
        }
    }
}
