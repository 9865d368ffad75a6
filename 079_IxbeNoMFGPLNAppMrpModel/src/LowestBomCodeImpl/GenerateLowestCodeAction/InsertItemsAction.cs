/*
 * Builds an INSERT ... SELECT that copies material ids and master ids from T_BD_MATERIAL into the
 * "#ITEMS" temporary table. Only materials with document status 'C' and forbid status 'A' are
 * copied. A common MFG parameter read at build time can narrow the set further to materials with
 * certain planning strategies. TmpTableNameCollection must hold "#ITEMS" before
 * InitializeStatement is called.
 */
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.SqlMetaImpl;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.GenerateLowestCodeAction
{
    /// <summary>
    /// 收集所有的物料信息
    /// </summary>
    public class InsertItemsAction : SqlInsertSelectStatement
    {
        public InsertItemsAction(Context ctx)
            : base(ctx)
        {
            // The statement Name differs from the class name, so look up this action by
            // "InsertMaterialAction".
            this.Name = "InsertMaterialAction";
            this.Description = ResManager.LoadKDString("收集所有的物料信息", "015095000003031", SubSystemType.PLN);
            this.Context = ctx;

        }

        public Context Context { get; set; }
        public SqlVarItemCollection SqlVarItemCollection { get; set; }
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
            this.MasterTable.Name = this.TmpTableNameCollection["#ITEMS"];
            this.LinkTables.Clear();
            this.LinkTables.Add(new SqlTableItem()
            {
                Name = "T_BD_MATERIAL",
                AliasName = "T1",
                IsMasterTable = true
            });
            // The parameter is read each time the tables are built and falls back to false when it
            // is not set.
            bool noAbortWhenMtrlWithoutLLC = AppServiceContext.Utils.GetMfgCommonParamByMeta<bool>(this.Context, "MFG_COMMONPARAMSET", "PLNPARAMSET", "NoAbortWhenMtrlWithoutLLC", false);
            if(noAbortWhenMtrlWithoutLLC)
            {
                // An inner join drops every material that has no T_BD_MATERIALPLAN row with
                // planning strategy '0' or '1'. When the parameter is false, the set is limited by
                // the where clause alone.
                this.LinkTables.Add(new SqlTableItem()
                {
                    Name = "T_BD_MATERIALPLAN",
                    AliasName = "T1P",
                    IsMasterTable = false,
                    JoinTypeString = "INNER JOIN",
                    JoinOnString = " ON T1.FMATERIALID=T1P.FMATERIALID AND T1P.FPLANNINGSTRATEGY IN ('0','1') "
                });
            }

            this.WhereCondition = string.Format(" where T1.FDOCUMENTSTATUS ='{0}' and T1.FFORBIDSTATUS = '{1}' ", 'C', 'A');
        }

        protected virtual void BuildActionFields()
        {
            this.Fields.Clear();
            this.Fields.Add(new SqlFieldItem() { Name = "FITEM", Value = "T1.FMATERIALID", AllowNull = true });
            // FMASTERID is copied alongside FITEM, so both the material id and its master id are
            // available to later steps.
            this.Fields.Add(new SqlFieldItem() { Name = "FMASTERID", Value = "T1.FMASTERID", AllowNull = true });
        }
    }
}
