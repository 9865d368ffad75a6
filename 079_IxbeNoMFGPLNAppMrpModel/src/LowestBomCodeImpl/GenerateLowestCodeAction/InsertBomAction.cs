/*
 * Builds an INSERT ... SELECT DISTINCT that fills the "#BOM" temporary table with one row per
 * parent material, child material, BOM id and substitute id, read from BOM headers and their child
 * rows. Substitute ids come from the "#SUBSTITUTECONDITIONS" temporary table.
 * TmpTableNameCollection must be set before InitializeStatement runs, which builds the tables and
 * then the fields. ToString renders the finished SQL.
 */
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using System;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.GenerateLowestCodeAction
{
    /// <summary>
    /// 收集bom关系
    /// </summary>
    public class InsertBomAction : SqlInsertSelectStatement
    {
        /// <summary>
        /// The Description set here is replaced when BuildActionTables runs.
        /// </summary>
        public InsertBomAction(Context ctx)
            : base(ctx)
        {
            this.Name = "InsertBomAction";
            this.Description = ResManager.LoadKDString("收集BOM关系", "015095000003028", SubSystemType.PLN);
            this.Context = ctx;
        }
        public Context Context { get; set; }
        public SqlVarItemCollection SqlVarItemCollection { get; set; }
        /// <summary>
        /// Maps logical temp-table keys to real table names; "#BOM" and "#SUBSTITUTECONDITIONS"
        /// must both be present or the indexer throws.
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection { get; set; }

        public override void InitializeStatement()
        {
            // Tables are built before fields, so the aliases T1, T2 and t3 used in the field
            // values exist by then.
            this.BuildActionTables();
            this.BuildActionFields();
        }

        //创建SQL语句 
        public override string ToString()
        {
            return this.ToSqlString();
        }

        protected virtual void BuildActionFields()
        {
            this.Fields.Clear();
            // The parent comes from the header T1 and the child from the child row T2, so each row
            // is one parent-to-child edge.
            this.Fields.Add(new SqlFieldItem() { Name = "FFATHERM", Value = "T1.FMATERIALID", AllowNull = true });
            this.Fields.Add(new SqlFieldItem() { Name = "FSONM", Value = "T2.FMATERIALID", AllowNull = true });
            this.Fields.Add(new SqlFieldItem() { Name = "FBOMID", Value = "T1.FID", AllowNull = true });
            this.Fields.Add(new SqlFieldItem() { Name = "FSUBSID", Value = "T3.FSUBSID" });
            // FFLAG is always inserted as the constant 0.
            this.Fields.Add(new SqlFieldItem() { Name = "FFLAG", Value = "0", AllowNull = true });
        }

        protected virtual void BuildActionTables()
        {
            this.Description = ResManager.LoadKDString("正常的BOM信息", "015095000003029", SubSystemType.PLN);
            //返回的结果集要求进行去重
            this.IsSqlSelectDistinct = true;
            this.MasterTable.Name = this.TmpTableNameCollection["#BOM"];
            this.LinkTables.Clear();
            this.LinkTables.Add(new SqlTableItem()
            {
                Name = "T_ENG_BOMCHILD",
                AliasName = "T2",
                IsMasterTable = true
            });
            this.LinkTables.Add(new SqlTableItem()
            {
                Name = "T_ENG_BOM",
                AliasName = "T1",
                IsMasterTable = false,
                JoinTypeString = "inner join",
                JoinOnString = "ON T1.FID=T2.FID "
            });
            // Left join: a child row with no matching substitute scope still produces a row, with
            // FSUBSID taken as null from t3.
            this.LinkTables.Add(new SqlTableItem()
            {
                Name = this.TmpTableNameCollection["#SUBSTITUTECONDITIONS"],
                AliasName = "t3",
                IsMasterTable = false,
                JoinTypeString = "left join",
                JoinOnString = " on T2.FID = t3.FBOMID AND T2.FREPLACEGROUP = t3.FREPLACEGROUP "
            });
            // Only headers with document status 'C', forbid status 'A' and a FBOMUSE of '99', '2'
            // or '3' contribute edges.
            this.WhereCondition = String.Format(" where T1.FDOCUMENTSTATUS ='{0}' and T1.FFORBIDSTATUS = '{1}' and T1.FBOMUSE IN ('99','2','3') ", 'C', 'A');
        }

    }
}
