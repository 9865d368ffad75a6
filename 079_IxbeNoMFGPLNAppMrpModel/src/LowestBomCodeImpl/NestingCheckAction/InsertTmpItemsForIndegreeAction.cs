/*
 * Writes into #TEMPITEMS, for each parent item, how many of its #TMPBOM rows carry Fflag 3, the
 * mark set by UpdateTmpBomAction. UpdateItemIndegreeAction then subtracts these counts from
 * #ITEMINDEGREE, so this statement runs after the flagging and before that update. It fills only
 * the FITEM and FINDEGREE columns of #TEMPITEMS.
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
    /// 为重新计算入度服务，用于收集入度需要改变的物料
    /// </summary>
    public class InsertTmpItemsForIndegreeAction : SqlInsertSelectStatement
    {
        public InsertTmpItemsForIndegreeAction(Context ctx)
            : base(ctx)
        {
            this.Name = "InsertTmpItemsForIndegreeAction";
            this.Description = ResManager.LoadKDString("收集入度需要改变的物料", "015095000003042", SubSystemType.MFG);
            Context = ctx;
        }

        public Context Context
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

        /// <summary>
        /// 变量集合
        /// </summary>
        public SqlVarItemCollection SqlVarItemCollection
        {
            get;
            set;
        }


        public override void InitializeStatement()
        {
            BuildActionTables();
            BuildActionFields();
        }

        public override string ToString()
        {
            return ToSqlString();
        }

        #region private method
        protected virtual void BuildActionTables()
        {
            MasterTable.Name = TmpTableNameCollection["#TEMPITEMS"];
            LinkTables.Clear();
            LinkTables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#TMPBOM"],               
                IsMasterTable = true
            });
            // string.Format is given no arguments, so the text is used as written. Parents with no
            // flagged row get no row here, which leaves their indegree untouched in the later
            // update.
            WhereCondition = string.Format(" where Fflag=3 group by FfatherM ");
        }

        protected virtual void BuildActionFields()
        {
            Fields.Clear();
            Fields.Add(new SqlFieldItem()
            {
                Name = "FITEM",
                Value = "FfatherM"
            });
            // Example: parent 100 with two rows flagged 3 and one unflagged row gives (FITEM 100,
            // FINDEGREE 2).
            Fields.Add(new SqlFieldItem()
            {
                Name = "FINDEGREE",
                Value = "COUNT(*)"
            });
        }
        #endregion
    }
}
