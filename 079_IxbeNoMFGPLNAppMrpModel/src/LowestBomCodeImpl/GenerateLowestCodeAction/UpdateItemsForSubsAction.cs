/*
 * Produces, in ToSqlString, a three-statement SQL batch that pulls substitute materials to the
 * current low-level code. It first marks #ITEMS rows at the current level whose item appears in
 * #SUBSTITUTE. It then writes to #MFGFID every material that shares an FGROUP with such an item.
 * Finally it sets FLOWESTCODE and FSUBSFLAG of those #ITEMS rows to level. BuildActionTables and
 * BuildActionFields are empty, so all of the SQL comes from this override.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using IxbeNo.MFG.App;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.GenerateLowestCodeAction
{
    public class UpdateItemsForSubsAction : SqlUpdateStatement
    {
        public UpdateItemsForSubsAction(Context ctx)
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
        }

        protected virtual void BuildActionFields()
        {
        }


        public override string ToSqlString()
        {
            #region SQL生成过程
            // 记录所有物料替代组的变更
            StringBuilder sql1 = new StringBuilder();
            sql1.AppendLine(@"
---记录引起同步更新替代组的物料---
");
            // FIRESUBFLAG records the level at which the item triggered a substitute update.
            sql1.AppendLine(string.Format(@"
UPDATE {0} AS T1 SET FIRESUBFLAG ={1}", this.TmpTableNameCollection["#ITEMS"],
                  this.SqlVarItemCollection["level"].PlaceHolderName));
            sql1.AppendLine(string.Format(@"
WHERE EXISTS (SELECT 1 FROM {0} T2 WHERE T1.FITEM=T2.FMATERIALID) AND T1.FLOWESTCODE={1};",
                       this.TmpTableNameCollection["#SUBSTITUTE"],
                       this.SqlVarItemCollection["level"].PlaceHolderName));
            sql1.AppendLine(@"
--按替代关系更新当前级的物料的低位码---
");
            sql1.AppendLine(string.Format(@"
INSERT INTO {0}(FID)", TmpTableNameCollection["#MFGFID"]));
            // Example: if group G holds materials X and Y and X is in #ITEMS at level 2, both X
            // and Y are inserted into #MFGFID, once for each matching #SUBSTITUTE row.
            sql1.AppendLine(@"
SELECT T2.FMATERIALID "); //先找到变更的替代物料相关的更新数据
            sql1.AppendLine(string.Format(@"
FROM {0} T2 ", this.TmpTableNameCollection["#SUBSTITUTE"])); //新的替代关系表        
            sql1.AppendLine(@"
WHERE EXISTS(");
            sql1.AppendLine(@"
	SELECT 1 ");
            sql1.AppendLine(string.Format(@"
	FROM {0} T3", this.TmpTableNameCollection["#SUBSTITUTE"])); //新的替代关系表
            sql1.AppendLine(string.Format(@"
	INNER JOIN {0} T4 ON T3.FMATERIALID =T4.FITEM AND T4.FLOWESTCODE ={1} ", this.TmpTableNameCollection["#ITEMS"],
                this.SqlVarItemCollection["level"].PlaceHolderName));
            sql1.AppendLine(@"
	WHERE T3.FGROUP=T2.FGROUP");
            sql1.AppendLine(@"
);");

            // Rows in #ITEMS whose FITEM is in #MFGFID get FLOWESTCODE = level whatever their code
            // was, so in the example Y also moves to 2. FSUBSFLAG is set to the same level.
            sql1.AppendLine(string.Format(@"
UPDATE {0} AS T1 SET FLOWESTCODE ={1},FSUBSFLAG={1}", this.TmpTableNameCollection["#ITEMS"],
                this.SqlVarItemCollection["level"].PlaceHolderName));
            sql1.AppendLine(@"
WHERE EXISTS(");
            sql1.AppendLine(string.Format(@"
SELECT 1 FROM {0} T2 WHERE T2.FID=T1.FITEM", TmpTableNameCollection["#MFGFID"]));
            sql1.AppendLine(@"
);");

            // The batch is written in the generic form that KSqlUtil.Translate converts for the
            // database type in Context. A semicolon is appended when the translated text lacks
            // one, so the returned text always ends with a statement terminator.
            var outSql = AppServiceContext.KSqlUtil.Translate(sql1, Context.DatabaseType);
            if (!outSql.EndsWith(";"))
            {
                outSql += ";";
            }
            return outSql;

            #endregion
        }
    }
}
