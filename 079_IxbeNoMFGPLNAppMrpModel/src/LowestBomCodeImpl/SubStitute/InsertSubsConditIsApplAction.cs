/*
 * Builds an INSERT ... SELECT DISTINCT that fills the "#SUBSTITUTECONDITIONS" table with one row
 * per BOM and replace group. It reads BOM child rows of material type '3' whose header passes the
 * same status and use filter as InsertBomAction. InsertBomAction later left-joins these rows to
 * tag BOM edges with a substitute id. TmpTableNameCollection must be set before
 * InitializeStatement.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using IxbeNo.MFG.App.SqlMetaImpl;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.SubStitute
{
    /// <summary>
    /// 替代关系的作用域：收集适用型的bom列表
    /// </summary>
    public class InsertSubsConditIsApplAction : SqlInsertSelectStatement
    {
        public InsertSubsConditIsApplAction(Context ctx)
            : base(ctx)
        {
            this.Name = "InsertSubstituteCondtionIsApplicableBomAction";
            this.Description = ResManager.LoadKDString("替代关系的作用域：收集适用型的bom列表", "015095000003050", SubSystemType.PLN);
            this.Context = ctx;
            //返回的结果集要求进行去重
            this.IsSqlSelectDistinct = true;
        }
        public Context Context { get; set; }
        public Dictionary<string, string> TmpTableNameCollection { get; set; }
        public SqlVarItemCollection SqlVarItemCollection { get; set; }

        public override void InitializeStatement()
        {
            this.BuildActionTables();
            this.BuildActionFields();
        }

        //创建SQL语句 
        public override string ToString()
        {
            return this.ToSqlString();
        }

        protected virtual void BuildActionTables()
        {
            this.MasterTable.Name = this.TmpTableNameCollection["#SUBSTITUTECONDITIONS"];
            this.LinkTables.Clear();
            // The aliases are the reverse of those in InsertBomAction: here t1 is the child row
            // and t2 the header.
            this.LinkTables.Add(new SqlTableItem()
            {
                Name = "t_eng_bomchild",
                AliasName = "t1",
                IsMasterTable = true
            });
            this.LinkTables.Add(new SqlTableItem()
            {
                Name = "t_eng_bom",
                AliasName = "t2",
                IsMasterTable = false,
                JoinTypeString = "inner join",
                JoinOnString = "ON t1.FID = t2.FID "
            });

            // Only child rows with fmaterialType '3' are collected, and only from headers with
            // status 'C', forbid status 'A' and a FBOMUSE of '99', '2' or '3'.
            this.WhereCondition = string.Format(" where t1.fmaterialType='3' and t2.FDOCUMENTSTATUS ='{0}' and t2.FFORBIDSTATUS = '{1}' and t2.FBOMUSE IN ('99','2','3')   ", 'C', 'A');

        }

        protected virtual void BuildActionFields()
        {
            //构造查询字段
            this.Fields.Clear();
            // Joins BOM id and replace group with a hyphen; for example, FID 100 with
            // FREPLACEGROUP 2 gives "100-2". Together with distinct, several children in one group
            // collapse into a single row.
            this.Fields.Add(new SqlFieldItem() { Name = "FSUBSID", Value = "TO_CHAR(t1.FID) || '-' || TO_CHAR(t1.FREPLACEGROUP)" });
            this.Fields.Add(new SqlFieldItem() { Name = "FBOMID", Value = "t1.FID" });
            this.Fields.Add(new SqlFieldItem() { Name = "FREPLACEGROUP", Value = "t1.FREPLACEGROUP" });
            // Every row is marked as an applicable BOM with the constant 1.
            this.Fields.Add(new SqlFieldItem() { Name = "FISAPPLICABLEBOM", Value = "1" });
        }
    }
}
