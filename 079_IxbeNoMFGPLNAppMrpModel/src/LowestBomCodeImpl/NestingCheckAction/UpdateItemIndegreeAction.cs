/*
 * Lowers each item's count in #ITEMINDEGREE by the matching count in #TEMPITEMS, leaving items
 * without a match unchanged. It uses the counts gathered by InsertTmpItemsForIndegreeAction, so it
 * runs after that statement.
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
    /// 为重新计算入度服务，用于更新物料的入度信息
    /// </summary>
    public class UpdateItemIndegreeAction : SqlUpdateStatement
    {
        public UpdateItemIndegreeAction(Context ctx)
            : base(ctx)
        {
            this.Context = ctx;
            this.Description = ResManager.LoadKDString("用于更新物料的入度信息", "015095000003043", SubSystemType.MFG);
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
            MasterTable.Name = TmpTableNameCollection["#ITEMINDEGREE"];
            // The alias T1 is the name that the correlated subquery in the FINDEGREE value refers
            // to.
            MasterTable.AliasName = "T1";         
        }

        /// <summary>
        /// 构造本次执行中需要操作的字段
        /// </summary>        
        protected virtual void BuildActionFields()
        {
            // The subquery is correlated on FITEM through T1, and ISNULL keeps the old value when
            // #TEMPITEMS has no row for the item. Example: FINDEGREE 5 and a #TEMPITEMS count of 2
            // gives 3. #TEMPITEMS must hold at most one row per FITEM, or the scalar subquery
            // fails.
            Fields.Add(new SqlFieldItem()
            {
                Name = "FINDEGREE",
                Value = string.Format("isnull((SELECT T1.FINDEGREE - T2.FINDEGREE FROM {0} T2 WHERE T1.FITEM = T2.FITEM), T1.FINDEGREE)",
                TmpTableNameCollection["#TEMPITEMS"])
            });
        }
    }
}
