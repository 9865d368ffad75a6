/*
 * Builds SQL text that splits the rows of the #SUBSTITUTE temp table into numbered groups, where a
 * row with FGROUP = -1 is still unassigned. VarDefSubStituteAction emits the declarations of the
 * GROUPNO and FLAG variables and sets them to 1 and 0. UpdateSubStituteAction then emits a nested
 * loop. The loop seeds a group, grows it through shared FMATERIALID and FSUBSID values until no
 * more rows join, and then moves to the next number. Both outputs refer to the same variable
 * names, so the declaration text has to run before the loop text in the same SQL batch.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlStatement;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.App.SqlMetaImpl;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.GenerateLowestCodeAction;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.SubStitute
{
    public class VarDefSubStituteAction
    {
        public SqlVarDefStatement SubStituteVariable { get; private set; }
        public StringBuilder SubStituteVariableEval { get; private set; }

        /// <summary>
        /// Creates a new evaluation buffer on every call so repeated calls do not pile up SET
        /// statements. It returns the declarations followed by their initial assignments, in that
        /// order, because a SQL variable must be declared before it is set.
        /// </summary>
        public string GetVarsSql(Context ctx)
        {
            StringBuilder sb = new StringBuilder();
            this.SubStituteVariableEval = new StringBuilder();
            InitVariable(ctx);
            EvalVariable(ctx);
            // Concatenating with an empty string turns the statement object into its text, and
            // gives an empty line rather than an exception if the object is null.
            sb.AppendLine(SubStituteVariable + "");
            sb.AppendLine(SubStituteVariableEval + "");
            return sb.ToString();
        }

        /// <summary>
        /// Declares two Int32 variables. GROUPNO is the number given to the group being built. FLAG
        /// is the count that keeps the inner loop of UpdateSubStituteAction running.
        /// </summary>
        protected virtual void InitVariable(Context ctx)
        {
            this.SubStituteVariable = new SqlVarDefStatement(ctx);
            SqlVarItem item = new SqlVarItem(ctx.DatabaseType)
            {
                Name = "GROUPNO",
                DbType = DbType.Int32
            };
            this.SubStituteVariable.SqlVarItemCollection.Add(item);
            item = new SqlVarItem(ctx.DatabaseType)
            {
                Name = "FLAG",
                DbType = DbType.Int32
            };
            this.SubStituteVariable.SqlVarItemCollection.Add(item);
        }

        /// <summary>
        /// GROUPNO starts at 1 so the first group built is numbered 1, and FLAG starts at 0.
        /// </summary>
        protected virtual void EvalVariable(Context ctx)
        {
            //序号变量
            this.SubStituteVariableEval.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Set,
                VarName = "GROUPNO",
                Value = "1"
            }.ToSqlString());
            //是否存在记录
            this.SubStituteVariableEval.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Set,
                VarName = "FLAG",
                Value = "0"
            }.ToSqlString());          
        }

    }

    /// <summary>
    /// Emits the grouping loop over #SUBSTITUTE. SqlVarItemCollection must hold entries for
    /// GROUPNO, FLAG and whileExists, and VarDefSubStituteAction does not declare whileExists.
    /// TmpTableNameCollection maps the key #SUBSTITUTE to the temp table name used in the generated
    /// statements.
    /// </summary>
    public class UpdateSubStituteAction
    {
        public SqlVarItemCollection SqlVarItemCollection { get; set; }

        public Dictionary<string, string> TmpTableNameCollection { get; set; }

        /// <summary>
        /// Example: rows A (FSUBSID 10, material M1), B (10, M2), C (20, M2) and D (30, M3). Group
        /// 1 is seeded with A and B through FSUBSID 10, and FLAG becomes 2. The material pass then
        /// pulls in C through M2. No unassigned row shares a FSUBSID with the group, so FLAG
        /// becomes 0 and the inner loop ends. GROUPNO becomes 2 and D is seeded alone; FLAG is 0,
        /// so the inner loop is skipped. With no row left at -1, the outer loop stops.
        /// </summary>
        public string GetUpdateSubsSql(Context ctx)
        {
            StringBuilder sb = new StringBuilder();
            WhileOrIfConditionAction action = new WhileOrIfConditionAction()
            {
                SqlVarItemCollection = this.SqlVarItemCollection,
                TmpTableNameCollection = this.TmpTableNameCollection,
                sVarname = "whileExists",
                sTableName = "#SUBSTITUTE",
                sWhereCondition = " WHERE FGROUP =-1"
            };

            // whileExists is evaluated from the rows still at FGROUP = -1 before the outer loop
            // starts, and again at the end of each pass below. The loop condition only reads the
            // variable.
            sb.AppendLine(action.GetVarEvalSql(ctx));
            sb.AppendLine(new SqlWhileStatement(ctx,
             $" {SqlVarItemCollection["whileExists"].PlaceHolderName}>0 ", () =>
             {
                 StringBuilder sb2 = new StringBuilder();
                 sb2.AppendLine(this.UpdateFirstGroupNo(ctx));
                 sb2.AppendLine(this.SetFlagFirst(ctx));
                 // Each inner pass first adds the unassigned rows that share a material with the
                 // current group. It then sets FLAG to the number of unassigned rows that share a
                 // FSUBSID with the group, and assigns those rows. FLAG is counted after the
                 // material step, so rows that step just added are checked for a shared FSUBSID in
                 // the same pass. When FLAG is 0 the subs update matches nothing and the group is
                 // closed.
                 sb2.AppendLine(new SqlWhileStatement(ctx, $"{SqlVarItemCollection["FLAG"].PlaceHolderName}>0", () =>
                 {
                     StringBuilder sb3 = new StringBuilder();
                     sb3.AppendLine(this.UpdateGroupNoByMaterial(ctx));
                     sb3.AppendLine(this.SetFlagNext(ctx));
                     sb3.AppendLine(this.UpdateGroupNoBySubs(ctx));
                     return sb3.ToString() + "";
                 }).ToSqlString());
                 // GROUPNO advances only after the group is closed, so every row reached from one
                 // seed keeps the same number.
                 sb2.AppendLine(this.GoupNoInc(ctx));
                 // A new condition action re-evaluates whileExists at the end of each outer pass.
                 // Without it, the variable would keep its value from before the pass.
                 action = new WhileOrIfConditionAction()
                 {
                     SqlVarItemCollection = this.SqlVarItemCollection,
                     TmpTableNameCollection = this.TmpTableNameCollection,
                     sVarname = "whileExists",
                     sTableName = "#SUBSTITUTE",
                     sWhereCondition = " WHERE FGROUP =-1"
                 };

                 sb2.AppendLine(action.GetVarEvalSql(ctx));
                 return sb2.ToString() + "";
             }).ToSqlString());
            return sb.ToString();
        }


        /// <summary>
        /// Seeds the current group. The subquery takes the FSUBSID of one unassigned row, and every
        /// row with that FSUBSID gets GROUPNO, not only that one row. TOP 1 has no ORDER BY, so
        /// which unassigned row is chosen is not fixed.
        /// </summary>
        protected virtual String UpdateFirstGroupNo(Context ctx)
        {
            StringBuilder sb = new StringBuilder();
            SqlFieldItemCollection fields = new SqlFieldItemCollection()
            {
                new SqlFieldItem{ Name = "FGROUP", Value = SqlVarItemCollection["GROUPNO"].PlaceHolderName }
            };
            sb.AppendLine(new SqlUpdateStatement(ctx)
            {
                MasterTable = new SqlTableItem()
                {
                    Name = TmpTableNameCollection["#SUBSTITUTE"],
                    AliasName = "T1"
                },
                Fields = fields,
                WhereCondition = $" WHERE FSUBSID = (SELECT TOP 1 FSUBSID FROM {TmpTableNameCollection["#SUBSTITUTE"]} WHERE FGROUP = -1) "
            }.ToSqlString());
            return sb.ToString();          
        }

        /// <summary>
        /// Gives GROUPNO to each unassigned row whose FMATERIALID also appears on a row already in
        /// the current group. The T1.FGROUP = -1 test leaves rows of earlier groups untouched.
        /// </summary>
        protected virtual String UpdateGroupNoByMaterial(Context ctx)
        {
            StringBuilder sb = new StringBuilder();
            SqlFieldItemCollection fields = new SqlFieldItemCollection()
            {
                new SqlFieldItem{ Name = "FGROUP", Value = SqlVarItemCollection["GROUPNO"].PlaceHolderName }
            };
             sb.AppendLine(new SqlUpdateStatement(ctx)
            {
                MasterTable = new SqlTableItem()
                {
                    Name = TmpTableNameCollection["#SUBSTITUTE"],
                    AliasName = "T1"
                },
                Fields = fields,
                WhereCondition = $" WHERE (EXISTS (SELECT TOP 1 1 FROM {TmpTableNameCollection["#SUBSTITUTE"]} T2 WHERE (T2.FGROUP = {SqlVarItemCollection["GROUPNO"].PlaceHolderName} AND T2.FMATERIALID = T1.FMATERIALID)) AND T1.FGROUP = -1) "
             }.ToSqlString());
            return sb.ToString();
        }

        /// <summary>
        /// Same as the material step, but it links rows through FSUBSID. Its WHERE matches the
        /// count in SetFlagNext, so the number of rows it changes equals the FLAG counted just
        /// before it.
        /// </summary>
        protected virtual String UpdateGroupNoBySubs(Context ctx)
        {
            StringBuilder sb = new StringBuilder();
            SqlFieldItemCollection fields = new SqlFieldItemCollection()
            {
                new SqlFieldItem{ Name = "FGROUP", Value = SqlVarItemCollection["GROUPNO"].PlaceHolderName }
            };
            sb.AppendLine(new SqlUpdateStatement(ctx)
            {
                MasterTable = new SqlTableItem()
                {
                    Name = TmpTableNameCollection["#SUBSTITUTE"],
                    AliasName = "T1"
                },
                Fields = fields,
                WhereCondition = $" WHERE (EXISTS (SELECT TOP 1 1 FROM {TmpTableNameCollection["#SUBSTITUTE"]} T2 WHERE (T2.FGROUP = {SqlVarItemCollection["GROUPNO"].PlaceHolderName} AND T2.FSUBSID = T1.FSUBSID)) AND t1.FGROUP = -1) "

            }.ToSqlString());
            return sb.ToString();
        }
        /// <summary>
        /// Sets FLAG to the number of rows still at FGROUP = -1 after seeding. If the seed took the
        /// last unassigned rows, FLAG is 0 and the inner loop is skipped.
        /// </summary>
        protected virtual String SetFlagFirst(Context ctx)
        {
            StringBuilder sb = new StringBuilder();
            SqlTableItemCollection tables = new SqlTableItemCollection();
            tables.Clear();
            tables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#SUBSTITUTE"],
                IsMasterTable = true
            });
            SqlVarEvalStatement statement = new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Select,
                VarName = SqlVarItemCollection["FLAG"].VarName,
            };
            statement.SelectStatement.Fields = new SqlFieldItemCollection { new SqlFieldItem { Name = "isnull(COUNT(*),0)", Alias = "FCount", AllowNull = true} };
            statement.SelectStatement.LinkTables = tables;
            statement.SelectStatement.WhereCondition = $" WHERE FGROUP = -1";
            sb.AppendLine(statement.ToSqlString());
            return sb.ToString();
        }

        /// <summary>
        /// Counts the unassigned rows that share a FSUBSID with the current group, using the same
        /// condition as UpdateGroupNoBySubs. FLAG therefore tells whether that update will add
        /// anything, and so whether the inner loop goes on.
        /// </summary>
        protected virtual String SetFlagNext(Context ctx)
        {
            StringBuilder sb = new StringBuilder();
            SqlTableItemCollection tables = new SqlTableItemCollection();
            tables.Clear();
            tables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#SUBSTITUTE"],
                AliasName = "T1",
                IsMasterTable = true
            });
            SqlVarEvalStatement statement = new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Select,
                VarName = SqlVarItemCollection["FLAG"].VarName,
            };
            statement.SelectStatement.Fields = new SqlFieldItemCollection { new SqlFieldItem { Name = "isnull(COUNT(*),0)", Alias = "FCount", AllowNull = true } };
            statement.SelectStatement.LinkTables = tables;
            statement.SelectStatement.WhereCondition = $" WHERE (EXISTS (SELECT * FROM {TmpTableNameCollection["#SUBSTITUTE"]} T2 WHERE (T2.FGROUP = {SqlVarItemCollection["GROUPNO"].PlaceHolderName} " +
                $"AND T2.FSUBSID = T1.FSUBSID)) AND t1.FGROUP = -1) ";
            sb.AppendLine(statement.ToSqlString());
            return sb.ToString();
        }

        /// <summary>
        /// Emits GROUPNO = GROUPNO + 1, for example from 1 to 2 after the first group closes.
        /// </summary>
        protected virtual String GoupNoInc(Context ctx)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Set,
                VarName = SqlVarItemCollection["GROUPNO"].VarName,
                Value = $"{SqlVarItemCollection["GROUPNO"].PlaceHolderName}+1"
            }.ToSqlString());
            return sb.ToString();  
        }


    }
}
