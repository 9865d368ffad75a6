/*
 * Builds an insert-select that reads the workshop temp table, follows each row's FPLANWORKSHOPR
 * through T_PLN_PLANAREA_R to its FPLANAREAIDR, and inserts the pairs back into the same temp
 * table with a flag value. TmpTableNameCollection and SqlVarItemCollection must be set before
 * InitializeStatement, which builds tables and then fields.
 */
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.PlanWorkshopNestingCheck
{
	internal class UpdateTmpPlanWorkshopRAction : SqlInsertSelectStatement
	{
		public UpdateTmpPlanWorkshopRAction(Context ctx)
			: base(ctx)
		{
			Name = "UpdateTmpPlanWorkshopRAction";
			Description = ResManager.LoadKDString("收集所有的物料信息", "015094000003117", SubSystemType.MFG, new object[0]);
			this.Context = ctx;
		}

		public Context Context { get; set; }

		public SqlVarItemCollection SqlVarItemCollection { get; set; }

		public Dictionary<string, string> TmpTableNameCollection { get; set; }

		public override void InitializeStatement()
		{
			BuildActionTables();
			BuildActionFields();
		}

	    public override string ToString()
	    {
	        return this.ToSqlString();
	    }

		#region 虚拟函数
		protected virtual void BuildActionTables()
		{
			// Source and target are the same temp table, so each execution appends new rows
			// alongside the existing ones; a missing "tmpplanworkshop" key throws
			// KeyNotFoundException.
			base.MasterTable.Name = TmpTableNameCollection["tmpplanworkshop"];
			base.LinkTables.Clear();
			base.LinkTables.Add(new SqlTableItem
			{
				Name = TmpTableNameCollection["tmpplanworkshop"],
				AliasName = "T1",
				IsMasterTable = true
			});

			base.LinkTables.Add(new SqlTableItem
			{
				Name = "T_PLN_PLANAREA_R",
				AliasName = "T2",
				IsMasterTable = false,
				JoinTypeString = "inner join",
                JoinOnString = "on t1.FPLANWORKSHOPR=t2.FPLANAREAID "
            });

			// Both joins are inner, so a temp row yields nothing unless its area has a relation
			// row and the area is in status C and not in forbid status B.
			base.LinkTables.Add(new SqlTableItem
			{
				Name = "T_PLN_PLANAREA",
				AliasName = "T3",
				IsMasterTable = false,
				JoinTypeString = "inner join",
				JoinOnString = string.Format("ON T3.FPLANAREAID=T2.FPLANAREAID AND T3.FDOCUMENTSTATUS ='{0}' and T3.FFORBIDSTATUS<>'{1}' ", 'C', 'B')
			});
		}

		protected virtual void BuildActionFields()
		{
			base.Fields.Clear();
			base.Fields.Add(new SqlFieldItem
			{
				Name = "FPLANWORKSHOP",
				Value = "t1.fplanworkshop"
			});
			base.Fields.Add(new SqlFieldItem
			{
				Name = "FPLANWORKSHOPR",
				Value = "t2.FPLANAREAIDR"
			});
			// FFLAG is filled from the caller's "flag" variable placeholder; a missing entry
			// throws KeyNotFoundException.
			base.Fields.Add(new SqlFieldItem
			{
				Name = "FFLAG",
				Value = SqlVarItemCollection["flag"].PlaceHolderName
			});
		}
		#endregion
	}
}
