/*
 * Builds an update that gives #ITEMS rows the next low-level code. A row is set to level + 1 when
 * some #BOM row names its item as child (FSONM) and that row's parent (FFATHERM) is an #ITEMS row
 * whose FLOWESTCODE equals level. Table names come from TmpTableNameCollection and the level
 * placeholder from SqlVarItemCollection, and both are needed before InitializeStatement.
 */
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.GenerateLowestCodeAction
{
    public class UpdateItemsAction : SqlUpdateStatement
    {
        public UpdateItemsAction(Context ctx)
            : base(ctx)
        {
            this.Context = ctx;
            Description = ResManager.LoadKDString("用于更新物料的低位码（即一次BOM展开）", "015095000003034",
                SubSystemType.MFG);
        }

        public Context Context { get; private set; }

        /// <summary>
        /// 公式中的变量
        /// </summary>
        public SqlVarItemCollection SqlVarItemCollection { get; set; }

        public Dictionary<string, string> TmpTableNameCollection { get; set; }

        public override void InitializeStatement()
        {
            this.BuildActionFields();
            this.BuildActionTables();
        }

        protected virtual void BuildActionTables()
        {
            this.MasterTable.Name = TmpTableNameCollection["#ITEMS"];
            this.MasterTable.AliasName = "T1";

            // Example: with level 0, parent A at code 0 and a #BOM row from A to B, the row for B
            // becomes 1. An item whose parents all sit at other levels is left unchanged.
            this.WhereCondition = string.Format(" WHERE EXISTS (SELECT 1 FROM {0} t2 " +
@"INNER JOIN {1} t3 ON t2.FfatherM = t3.Fitem and  T3.FLOWESTCODE ={2} " +
@" WHERE (t2.Fsonm = t1.Fitem )) ", TmpTableNameCollection["#BOM"],
TmpTableNameCollection["#ITEMS"],
this.SqlVarItemCollection["level"].PlaceHolderName);
        }

        protected virtual void BuildActionFields()
        {
            // The new value is an expression on the placeholder, so the database evaluates it at
            // run time rather than fixing it when the SQL is built.
            this.Fields.Add(new SqlFieldItem
            {
                Name = "FLOWESTCODE",
                Value = string.Format("{0} + 1", this.SqlVarItemCollection["level"].PlaceHolderName),
                AllowNull = true
            });
        }
    }
}
