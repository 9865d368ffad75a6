/*
 * Adjusts the production order change bill list. When a push is started, it queries the selected
 * change bills against a status and change-type filter. If any of them match, it adds a
 * replacement relation between PRD_PPBOM and PRD_MOChange to the push. A click on the FMoNo entry
 * button opens the related PRD_MO bills.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.Core.MFG.Utils;
using Kingdee.BOS;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
	[Description("生产订单变更单列表插件")]
	public class MOChangeList : BaseControlList
	{
		public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
		{
			base.OnShowConvertOpForm(e);
			if (e.ConvertOperation == FormOperationEnum.Push)
			{
				// Without a selection no query runs and the push is left unchanged.
				if (!ListUtils.IsEmpty(this.ListView.SelectedRowsInfo))
				{
					IEnumerable<long> source = from s in this.ListView.SelectedRowsInfo
					select Convert.ToInt64(s.PrimaryKeyValue);
					// Several selected rows can share one primary key, so Distinct passes each FID
					// only once.
					List<long> spFId = source.Distinct<long>().ToList<long>();
					QueryBuilderParemeter qbp = new QueryBuilderParemeter
					{
						FormId = "PRD_MOChange",
						FilterClauseWihtKey = string.Format(" (({0} = 'C') OR ({0} <> 'Z' AND FCHANGETYPE <> '{1}')) ", "FDocumentStatus", 1),
						SelectItems = SelectorItemInfo.CreateItems("FID")
					};
					// Joining the split ID parameter limits the query to the selected bills.
					ExtJoinTableDescription item = new ExtJoinTableDescription
					{
						TableName = "TABLE(fn_StrSplit(@spFId,',',1))",
						TableNameAs = "sp",
						FieldName = "FId",
						ScourceKey = "FID"
					};
					qbp.ExtJoinTables.Add(item);
					qbp.SqlParams.Add(new SqlParam("@spFId", KDDbType.udt_inttable, spFId.ToArray()));
					DynamicObjectCollection dynamicObjectCollection = MFGServiceHelper.GetDynamicObjectCollection(this.Context, qbp, null);
					// One matching bill is enough to add the relation.
					if (!ListUtils.IsEmpty(dynamicObjectCollection))
					{
						e.AddReplaceRelation("PRD_PPBOM", "PRD_MOChange");
					}
				}
			}
		}

		public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
		{
			base.EntryButtonCellClick(e);
			if (e.FieldKey == "FMoNo")
			{
				MFGBillUtil.ShowBillListByNumber(this.ListView, e.Row, "FEntity_FEntryId", "FMoId", "PRD_MO", new Tuple<string, string>("PRD_MOChange", ""), "");
			}
		}
	}
}
