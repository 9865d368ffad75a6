/*
 * Marks #TMPBOM rows with Fflag 3 when the child item has no group (FsonGroup -1) and the NOT
 * EXISTS subquery finds no #ITEMS row whose FITEM is that child, with #ITEMS joined to
 * #ITEMINDEGREE by FMASTERID. InsertTmpItemsForIndegreeAction reads this mark to count flagged
 * rows per parent. TmpTableNameCollection needs "#TMPBOM", "#ITEMS" and "#ITEMINDEGREE" keys
 * before InitializeStatement.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.NestingCheckAction
{
    /// <summary>
    /// 用于计算低位码一次bom展开用
    /// </summary>
    public class UpdateTmpBomAction : SqlUpdateStatement
    {
        public UpdateTmpBomAction(Context ctx)
            : base(ctx)
        {
            this.Context = ctx;
            this.Description = ResManager.LoadKDString("用于更新物料的低位码（即一次BOM展开）", "015095000003034", SubSystemType.MFG);
        }

        public Context Context
        {
            get;
            private set;
        }

        /// <summary>
        /// 变量集合
        /// </summary>
        public SqlVarItemCollection SqlVarItemCollection
        {
            get;
            set;
        }


        /// <summary>
        /// 临时表表名集合
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection
        {
            get;
            set;
        }

        public override void InitializeStatement()
        {
            BuildActionFields();
            BuildActionTables();
        }

        /// <summary>
        /// 构造表
        /// </summary>        
        protected virtual void BuildActionTables()
        {
            MasterTable.Name = TmpTableNameCollection["#TMPBOM"];
            // FsonM inside the subquery carries no alias and is compared with T1.FITEM for each
            // #TMPBOM row being updated. A row that is already flagged and still matches is simply
            // set to 3 again.
            WhereCondition = string.Format("WHERE NOT EXISTS (SELECT 1 FROM {0} T1 " +
                                           "INNER JOIN {1} T2 ON T1.FMASTERID=T2.FMASTERID WHERE FsonM=T1.FITEM) " +
                                           "AND FsonGroup = -1", TmpTableNameCollection["#ITEMS"],TmpTableNameCollection["#ITEMINDEGREE"]);

        }

        /// <summary>
        /// 构造本次执行中需要操作的字段
        /// </summary>        
        protected virtual void BuildActionFields()
        {
            
            // The value is the literal 3, the same number the indegree-collection statement
            // filters on.
            Fields.Add(new SqlFieldItem()
            {
                Name = "Fflag",
                Value = "3"
            });
        }
    }
}
