/*
 * Two list-toolbar handlers for production orders. Each reads the list's selected rows, which must
 * be at entry level, and checks them. On any failed check it shows a message, sets e.Cancel and
 * stops. The reserve handler needs the planning reserve switch on. It keeps entries by status and
 * suspension, adds main products tied by group to selected by-products or co-products, and opens
 * the reserve form. The batch-edit handler checks the edit permission and queries the selected
 * entries under the data rule and the status, product and cancel conditions. It then opens the
 * batch-edit form with the entry ids returned.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Common.BusinessEntity.BD;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
	/// <summary>
	/// 任务单列表插件
	/// </summary>
	public partial class MOBillList : BaseControlList
	{
	    #region 通用动态单据操作单击事件
		
		/// <summary>
		/// 创建预留
		/// </summary>
		/// <param name="e">
		///		单据分录行选中数据
		/// </param>
		private void CreateReserve(BarItemClickEventArgs e)
		{
			//先判断计划管理参数【使用预留】是否启用,未启用直接给出提示
			var isEnableReserve = MFGServiceHelper.GetSystemProfile<bool>(base.Context, 0L, "MFG_PLNParam", "IsEnableReserve", false);
			//参数没有开启预留策略
			if (!isEnableReserve)
			{
				// Setting e.Cancel after the message keeps the toolbar click from going on once
				// the handler returns.
				this.View.ShowErrMessage(ResManager.LoadKDString("计划管理参数未启用预留，无法使用预留创建", "015078000016467", SubSystemType.PRD, new object[0]), "", MessageBoxType.Notice);
				e.Cancel = true;
				return;
			}
			
			// The focused row must carry a primary key that parses to a positive long; a missing
			// row, a non-numeric key or 0 all count as no selection.
			var primaryKeys = this.ListView.CurrentSelectedRowInfo;
			long moId = 0;
			
			// 判空
			if (primaryKeys == null || !long.TryParse(primaryKeys.PrimaryKeyValue, out moId) || moId <= 0)
			{
				this.View.ShowErrMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "015072000002180", SubSystemType.PRD, new object[0]), "", MessageBoxType.Notice);
				e.Cancel = true;
				return;
			}

			// An entry key is blank when the list shows header rows only, so entry-level selection
			// cannot be read.
			var enumerable = this.ListView.SelectedRowsInfo.GetEntryPrimaryKeyValues().ToList<string>();
			if (enumerable.Any((string a) => ObjectUtils.IsNullOrEmptyOrWhiteSpace(a)))
			{
				this.View.ShowErrMessage(ResManager.LoadKDString("当前列表未显示订单明细，过滤方案先勾选显示订单明细表体", "015078000017207", SubSystemType.PRD, new object[0]), "", MessageBoxType.Notice);
				e.Cancel = true;
				return;
			}
	     
			// Blank keys were rejected above, so each entry key is converted to a long id here.
			List<long> pEntryIds = //分录Id
				(from s in this.ListView.SelectedRowsInfo.GetEntryPrimaryKeyValues()
				 select Convert.ToInt64(s)).ToList<long>();

		    //传到表单的业务数据id
			IEnumerable<object> pkIdsSelect = 
				(from s in this.ListView.SelectedRowsInfo.GetPrimaryKeyValues()
				select (object)s).Distinct<object>();
			
			// Header ids are made distinct before loading, so an order with several selected
			// entries is loaded once.
			List<DynamicObject> tempMos = BusinessDataServiceHelper.Load(
				base.Context, pkIdsSelect.ToArray<object>(), 
				this.View.Model.BillBusinessInfo.GetDynamicObjectType()).ToList<DynamicObject>();
			
			List<long> pkIds = new List<long>();
		    // 根据订单状态校验
		    foreach (DynamicObject mo in tempMos)
		    {
		        // Only entries that are among the selected ids survive the filter below, together
		        // with the status and suspension checks.
		        var treeEntity = mo.GetDynamicValue<DynamicObjectCollection>("TreeEntity", null);
		        var entrys = treeEntity
			         // 任务单状态不为计划、结案、结算 ||
			         // 任务单明细未挂起||
		             .Where(w => w.GetDynamicValue<string>("Status", null) != "6" && w.GetDynamicValue<string>("Status", null) != "7" && 
		                         w.GetDynamicValue<string>("Status", null) != "1" &&
		                         w.GetDynamicValue<string>("IsSuspend", null) == "0" &&
		                         pEntryIds.Contains(w.GetDynamicValue<long>("Id", 0L)))
		             .ToList();
			    
		        // An order whose selected entries all fail the filter adds nothing to pkIds.
		        if (!ListUtils.IsEmpty(entrys))
		        {
			        // 明细表为主产品
		            var mainProduct = entrys.Where(w => w.GetDynamicValue<string>("ProductType", null) == "1").ToList();
			        // 说明明细为副产品或联产品
			        var relatedProduct = entrys.Where(w => w.GetDynamicValue<string>("ProductType", null) == "2" || w.GetDynamicValue<string>("ProductType", null) == "3").ToList();
			        // 副产品或联产品的组号
			        var groups = relatedProduct.Select(s => s.GetDynamicValue<int>("Group", 0)).Distinct().ToList();
			        // 同组的主产品
			        var allEntityIds = treeEntity.Where(w =>
				        w.GetDynamicValue<string>("ProductType", null) == "1"
				        && groups.Contains(w.GetDynamicValue<int>("Group", 0))).ToList();
			        
			        // 主产品分录Ids
			        var moIdstemp = mainProduct.Select(s => s.GetDynamicValue<long>("Id", 0L)).ToList();
			        // 联副产品同组主产品分录Ids
			        var relatedProductEntryIds = allEntityIds.Select(s => s.GetDynamicValue<long>("Id", 0L)).ToList();
			        
			        // The main products of the same group are taken from the whole entry
			        // collection, not from the filtered entries. Example: selecting only the
			        // by-product of group 2 adds the group-2 main product's id, not the
			        // by-product's own id.
			        pkIds.AddRange(moIdstemp);
			        pkIds.AddRange(relatedProductEntryIds);
		        }
		    }
			
		    // pkIds is empty when no loaded order kept a main product or a group-linked one.
		    if (ListUtils.IsEmpty(pkIds))
		    {
		        this.View.ShowErrMessage(
			        ResManager.LoadKDString("所选的生产订单分录是计划、结案、结算或挂起状态，不允许进行创建预留操作", 
			                                "015078000016469", SubSystemType.PRD, new object[0]),
			        "", MessageBoxType.Notice);
		        e.Cancel = true;
		        return;
		    }

			//显示表单
			var formParameter = new DynamicFormShowParameter();
			//弹窗展示
			formParameter.OpenStyle.ShowType = ShowType.Floating;
			// The ids are made distinct because a main product can be both selected and pulled in
			// through its group.
			formParameter.FormId = "PRD_REQORDERRESERVE";
			((Dictionary<string, object>)formParameter.CustomComplexParams).Add("MOENTRYIDS", pkIds.Distinct().ToList());
			// The parent page id ties the floating reserve form to this list.
			formParameter.ParentPageId = this.View.PageId;
			this.View.ShowForm(formParameter);
		}
		
		#endregion
		
		/// <summary>
		/// 【生产订单批量修改】
		/// </summary>
		private void ShowMoBatchEditForm(BarItemClickEventArgs e)
		{
			// An empty selection is refused with a plain message, before any entry or permission
			// check.
			var selectRows = this.ListView.SelectedRowsInfo;
			if (ListUtils.IsEmpty(selectRows))
			{
				this.View.ShowMessage(ResManager.LoadKDString("请选中要批改的生产订单！", "015078030041531", SubSystemType.PRD, new object[0]), MessageBoxType.Notice);
				e.Cancel = true;
				return;
			}
			
			var enumerable = selectRows.GetEntryPrimaryKeyValues().ToList<string>();
			if (enumerable.Any((string a) => ObjectUtils.IsNullOrEmptyOrWhiteSpace(a)))
			{
				this.View.ShowErrMessage(ResManager.LoadKDString("当前列表未显示订单明细，过滤方案先勾选显示订单明细表体", "015078000017207", SubSystemType.PRD, new object[0]), "", MessageBoxType.Notice);
				e.Cancel = true;
				return;
			}
			
			// This function-permission check uses the same permission item id that the data rule
			// filter below is loaded with.
			var objPermissionAuthResult = PermissionServiceHelper.FuncPermissionAuth(this.Context, 
			   new BusinessObject
			   {
				   Id = "PRD_MO"
			   }, "f323992d896745fbaab4a2717c79ce2e");
			
			// 当前用户没有生产订单修改权限
			if (!objPermissionAuthResult.Passed)
			{
				this.View.ShowMessage(
					ResManager.LoadKDString("当前用户没有生产订单修改权限！", "015078030041532", SubSystemType.PRD, new object[0]), MessageBoxType.Notice);
				e.Cancel = true;
				return;
			}

			// Duplicate entry keys are dropped before conversion, so each id is passed once to the
			// table parameter.
			var listMoIds = 
				(from s in selectRows.GetEntryPrimaryKeyValues().Distinct<string>()
					select Convert.ToInt64(s)).ToList<long>();
			//权限过滤
			var filterParameter = new DataRuleFilterParamenter("PRD_MO");
			filterParameter.BusinessInfo = this.View.BusinessInfo;
			filterParameter.PermissionItemId = "f323992d896745fbaab4a2717c79ce2e";
			
			// The data rule filter narrows the query to orders the user may edit under that
			// permission item.
			DataRuleFilterObject objDataRuleFilter = PermissionServiceHelper.LoadDataRuleFilter(this.Context, filterParameter);
			

            QueryBuilderParemeter queryBuilder = new QueryBuilderParemeter();
            // When no data rule filter or filter string exists, an empty string is used, and only
            // the fixed conditions apply.
            var dataRuleFilter = ObjectUtils.IsNullOrEmpty(objDataRuleFilter) == false 
                               && (ObjectUtils.IsNullOrEmpty(objDataRuleFilter.FilterString) == false) ?
                objDataRuleFilter.FilterString : "";
			
            queryBuilder.FormId = "PRD_MO";
            // The rule filter and the fixed conditions are joined with AND: status 1 or 2, product
            // type 1 and cancel status not B.
            queryBuilder.FilterClauseWihtKey = 
            StringUtils.JoinFilterString(dataRuleFilter, 
                                    " (FStatus='1' OR FStatus= '2') AND FProductType='1' AND FCancelStatus != 'B'  ", "AND");
            // Only the entry id is selected, aliased MoEntryID, which is the name read back below.
            queryBuilder.SelectItems = SelectorItemInfo.CreateItems("FTreeEntity_FEntryID AS MoEntryID");
            
            // 组装sql参数
            string moIdsStr = StringUtils.GetSqlWithCardinality(listMoIds.Count, "@FENTRYID", 1, true);
            // The selected ids go in as one table-valued integer parameter rather than a long IN
            // list.
            queryBuilder.SqlParams.Add(new SqlParam("@FENTRYID", KDDbType.udt_inttable, listMoIds.ToArray()));
            // Joining that table's FID to t1.FEntryId limits the result to the selected entries.
            ExtJoinTableDescription table1 = new ExtJoinTableDescription
            {
	            TableName = moIdsStr,
	            TableNameAs = "TT1",
	            FieldName = "FID",
	            ScourceKey = "t1.FEntryId"
            };
            queryBuilder.ExtJoinTables.Add(table1);

            // 执行查询
            DynamicObjectCollection moObjs = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryBuilder, null);
			
            // 如果是空的，报错提示
            if (ListUtils.IsEmpty(moObjs))
            {
	            // Rows dropped by the query are not reported one by one; the message appears only
	            // when none is left.
	            this.View.ShowErrMessage("当前所有选中行都不符合条件:\r\n1,生产订单业务状态为【计划】或者【 计划确认】；\r\n2,生产订单非作废；\r\n3,生产订单主产品；\r\n4,具有该生产订单的修改权限 ", "", MessageBoxType.Notice);
	            e.Cancel = true;
	            return;
            }

            // The ids are materialized with ToList before being handed to the form's custom
            // parameters.
            IEnumerable<long> moEntryIds = (from s in moObjs
                select s.GetDynamicValue<long>("MoEntryID", 0L)).ToList<long>();
            var dynamicBachFormModifyParameter = new DynamicFormShowParameter();
            dynamicBachFormModifyParameter.FormId = "PRD_MoBatchEdit";
            dynamicBachFormModifyParameter.ParentPageId = this.ListView.PageId;
            ((Dictionary<string, object>)dynamicBachFormModifyParameter.CustomComplexParams).Add("MoEntryIds", moEntryIds);
            dynamicBachFormModifyParameter.OpenStyle.ShowType = ShowType.Floating;

            // The form is opened from the list view, whose page id was set as its parent.
            this.ListView.ShowForm(dynamicBachFormModifyParameter);
		}
		
	}
}
