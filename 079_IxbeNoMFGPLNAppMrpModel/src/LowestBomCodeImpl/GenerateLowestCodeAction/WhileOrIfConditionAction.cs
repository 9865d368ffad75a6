/*
 * Builds the SQL that sets a variable to a row count. GetVarEvalSql first assigns 0 to the
 * variable, then assigns it COUNT(*) from the table mapped by sTableName, filtered by
 * sWhereCondition. sVarname and sTableName are keys into SqlVarItemCollection and
 * TmpTableNameCollection, so all four of these properties must be set before the call.
 */
using Kingdee.BOS;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using System.Collections.Generic;
using System.Text;

namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.GenerateLowestCodeAction
{
    public class WhileOrIfConditionAction
    {
        /// <summary>
        /// 公式中的变量
        /// </summary>
        public SqlVarItemCollection SqlVarItemCollection { get; set; }

        /// <summary>
        /// 临时表命名集合
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection { get; set; }

        public string sVarname { get; set; }

        public string sTableName { get; set; }

        /// <summary>
        /// This text is inserted unchanged as the sub-select's WhereCondition. The other actions
        /// here pass such text with its leading WHERE keyword.
        /// </summary>
        public string sWhereCondition { get; set; }

        /// <summary>
        /// 生成变量赋值的SQL语句
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public string GetVarEvalSql(Context ctx)
        {
            StringBuilder sbSql = new StringBuilder();
            SqlTableItemCollection sbEvalTable = new SqlTableItemCollection();

            sbSql.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Var,
                VarName = this.SqlVarItemCollection[sVarname].VarName,
                Value = "0"
            }.ToSqlString());
            sbEvalTable.Clear();

            // sTableName is looked up in TmpTableNameCollection, so it must be a key there rather
            // than the physical table name.
            sbEvalTable.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection[sTableName],
                IsMasterTable = true
            });

            var sbEval = new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.VarEvalSubSelect,
                VarName = this.SqlVarItemCollection[sVarname].VarName
            };
            // Fields, LinkTables, TopConst and WhereCondition are all replaced on the new
            // statement's SelectStatement, so only COUNT(*) from the one table is selected.
            var sbField = sbEval.SelectStatement;
            {
                SqlFieldItemCollection list = new SqlFieldItemCollection();
                list.Add(new SqlFieldItem()
                {
                    Name = "COUNT(*)",
                    Alias = "cc",
                    AllowNull = true
                });
                // 赋值
                sbField.Fields = list;

                sbEval.SelectStatement.LinkTables = sbEvalTable;
                sbEval.SelectStatement.TopConst = 0;

                sbEval.SelectStatement.WhereCondition = sWhereCondition;
                // The returned text holds the zero assignment followed by the count assignment,
                // each on its own line.
                sbSql.AppendLine(sbEval.ToSqlString());
                return sbSql.ToString();

            }
        }
    }
}
