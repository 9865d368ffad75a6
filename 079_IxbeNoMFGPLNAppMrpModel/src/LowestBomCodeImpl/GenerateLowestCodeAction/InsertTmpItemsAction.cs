/*
 * Builds an insert-select statement that copies the items at the current level into the
 * next-expansion table. It takes the physical names of #TEMPITEMS and #ITEMS from
 * TmpTableNameCollection and the level placeholder from SqlVarItemCollection. Both properties must
 * therefore be set before InitializeStatement runs, and a missing table key throws
 * KeyNotFoundException. ToString returns the generated SQL.
 */
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.GenerateLowestCodeAction
{
    /// <summary>
    /// 收集用于下一次展开的的物料信息的Action类
    /// </summary>
    public class InsertTmpItemsAction : SqlInsertSelectStatement
    {
        public InsertTmpItemsAction(Context ctx)
            : base(ctx)
        {
            Name = "InsertTmpItemsAction";
            Description = ResManager.LoadKDString("收集用于下一次展开的的物料信息", "015095000003033",
                SubSystemType.MFG);
            Context = ctx;
        }

        public Context Context { get; set; }

        /// <summary>
        /// 公式中的变量
        /// </summary>
        public SqlVarItemCollection SqlVarItemCollection { get; set; }

        /// <summary>
        /// 临时表命名集合
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection { get; set; }

        public override void InitializeStatement()
        {
            this.BuildActionTables();
            this.BuildActionFields();
        }

        public override string ToString()
        {
            return this.ToSqlString();
        }

        protected virtual void BuildActionTables()
        {
            // MasterTable gets the #TEMPITEMS name and the single linked table gets the #ITEMS
            // name. Clearing LinkTables first keeps a repeated call from leaving earlier link
            // tables in place.
            this.MasterTable.Name = TmpTableNameCollection["#TEMPITEMS"];
            this.LinkTables.Clear();
            this.LinkTables.Add(new SqlTableItem
            {
                Name = TmpTableNameCollection["#ITEMS"],
                IsMasterTable = true
            });
            // Only rows whose FLOWESTCODE equals the current value of the level variable are
            // taken, so the selection follows level as it is raised.
            this.WhereCondition = string.Format(" where FLOWESTCODE ={0} ",
                this.SqlVarItemCollection["level"].PlaceHolderName);
        }

        protected virtual void BuildActionFields()
        {
            this.Fields.Clear();
            this.Fields.Add(new SqlFieldItem
            {
                Name = "FITEM",
                Value = "FITEM"
            });
            this.Fields.Add(new SqlFieldItem
            {
                Name = "FMASTERID",
                Value = "FMASTERID"
            });
            // FgroupId is given the constant -1 for every inserted row rather than a column taken
            // from #ITEMS.
            this.Fields.Add(new SqlFieldItem
            {
                Name = "FgroupId",
                Value = "-1"
            });

        }
    }
}
