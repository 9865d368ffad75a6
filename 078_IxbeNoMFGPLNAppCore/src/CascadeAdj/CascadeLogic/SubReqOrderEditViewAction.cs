/*
 * Handles sub-item orders not in document status "C" by editing their open edit views instead of
 * building change bills. GetBillAdjustRow picks the rows, and EditBillData applies quantity and
 * date adjustments through each order's view. EditBillData also returns (bill Id, entry Id) pairs
 * for rows with adjust type "C". SetBillStatus takes those pairs, reloads the affected orders and
 * removes the listed entries. It then deletes orders left with no entries and saves the rest,
 * skipping the save if deletion reported validation errors.
 */
using Kingdee.BOS;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.BusinessEntity.BillType;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.MFG.App;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper;
namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeLogic
{
	/// <summary>
	/// 描    述：子项订单计划变更，修改子项订单编辑页面数据
	/// </summary>
	public class SubReqOrderEditViewAction : AbstractCascadeToEditView
	{
		public SubReqOrderEditViewAction(Context ctx) : base(ctx, "SUB_SUBREQORDER")
		{
		}

		/// <summary>
		/// 更新计划变更传来数据的调整字段
		/// </summary>
		/// <param name="adjEntryData"></param>
		/// <returns></returns>
		public override List<DynamicObject> GetBillAdjustRow(IEnumerable<DynamicObject> adjEntryData)
		{
			List<DynamicObject> lstAdjData = new List<DynamicObject>();
			// Mirrors the filter in SubReqOrderAdjustAction with the status test negated: rows are
			// kept when their order's status is not "C" and its bill type is not in the parameter
			// list.
			List<DynamicObject> lstData = base.GetBillAdjustRow(adjEntryData);
			if (ListUtils.IsEmpty(lstData))
			{
				return lstAdjData;
			}
			List<SimpleBillType> lstAllowBillType = AppServiceContext.BusinessDataService.GetBillTypeInfos(this._context, "SUB_SUBREQORDER", "SubType", "2", "SubReqOrderParamSetting");
			BusinessInfo subBusinessInfo = this.GetFormMetadataByFormId(this.BillFormId).BusinessInfo.GetSubBusinessInfo(new List<string>
				{
					"FDocumentStatus",
					"FBillType"
				});
			//从传来的分录数据中的主键ID，ARelationInterId即为单据ID
			object[] Ids = lstData.Select(p => p["ARelationInterId"]).Distinct().ToArray();
			DynamicObject[] subReqs = AppServiceContext.ViewService.Load(this._context, Ids, subBusinessInfo.GetDynamicObjectType());
			// Orders are indexed by Id; each row's ARelationInterId was among the Ids requested in
			// the load above.
			Dictionary<long, DynamicObject> dicSubReqInfos = subReqs.ToDictionary(p => p.GetDynamicValue("Id", 0L));
			foreach (DynamicObject billrow in lstData)
			{
				//获取单据信息
				DynamicObject subReq = null;
				long did = billrow.GetDynamicValue("ARelationInterId", 0L);
				subReq = dicSubReqInfos[did];
				string billTypeId = subReq.GetDynamicValue<string>("BillType_Id", null);
				//过滤
				//未审核且单据类型不在计划入参中的单据
				if (!subReq.GetDynamicValue<string>("DocumentStatus", null).EqualsIgnoreCase("C")
					&& !lstAllowBillType.Any(p => p.Id.EqualsIgnoreCase(billTypeId)))
				{
					lstAdjData.Add(billrow);
				}
			}
			return lstAdjData;
		}

		/// <summary>
		/// 处理编辑单据
		/// </summary>
		/// <param name="lstAjdRows"></param>
		/// <param name="lstBillEditView"></param>
		/// <returns></returns>
		public override List<KeyValuePair<object, object>> EditBillData(List<DynamicObject> lstAjdRows, Dictionary<string, IDynamicFormView> lstBillEditView)
		{
			List<KeyValuePair<object, object>> lstDeleteEntryKey = new List<KeyValuePair<object, object>>();
			// With no views there is nothing to edit, so the empty delete list is returned.
			if (ListUtils.IsEmpty(lstBillEditView))
			{
				return lstDeleteEntryKey;
			}
			foreach (var adjust in lstAjdRows)
			{
				//根据调整数据找到单据视图
				long billId = adjust.GetDynamicValue("ARelationInterId", 0L);
				// Views are keyed by the order Id as a string, so the lookup goes through
				// billId.ToString().
				var billView = lstBillEditView[billId.ToString()];
				var model = billView.Model.DataObject;
				var view = billView as IBillViewService;

				var entity = model["TreeEntity"] as DynamicObjectCollection;//对应子项订单单据的单据体
				// Entry rows are indexed by their Id so the row named by ARelationEntryId can be
				// found directly.
				var entityDict = entity.ToDictionary(p => p.GetDynamicValue("Id", 0L));
				string adjType = adjust.GetDynamicValue<string>("AdjType", null);//调整类型
				long entryId = adjust.GetDynamicValue("ARelationEntryId", 0L);//对应单据体行ID
				var entityRow = entityDict[entryId];//单据体当前行
				//如果表层的调整类型是C（取消关联），则删除单据体该行
				if (adjType == "C")
				{
					// Cancelled entries are only collected here as (bill Id, entry Id) pairs and
					// are left in the view; SetBillStatus removes them.
					lstDeleteEntryKey.Add(new KeyValuePair<object, object>(billId, entryId));
				}
				else
				{
					// The row's position within TreeEntity is the row index passed to UpdateValue.
					int rowIndex = entity.IndexOf(entityRow);//对应行号
					//更新需求数量
					decimal baseQty = adjust.GetDynamicValue("ABaseQty", 0m);
					decimal adjQty = adjust.GetDynamicValue("AAdjustQty", 0m);
					decimal adjBaseQty = adjust.GetDynamicValue("ABaseAdjustQty", 0m);
					// Only a positive adjusted quantity that differs from ABaseQty is written,
					// e.g. ABaseQty 100 and AAdjustQty 120 set FQty to 120.
					if (adjQty > 0m && baseQty != adjQty)
					{
						//更新需求数量
						view.UpdateValue("FQty", rowIndex, adjQty);
					}
					//如果调整日期不是最小值并且不等于原来的日期，则更新子项订单投产和子项订单完工日期
					DateTime adjdate = adjust.GetDynamicValue("ADsAdjDate", default(DateTime));
					DateTime date = adjust.GetDynamicValue("ADate", default(DateTime));
					if (adjdate > DateTime.MinValue && adjdate != date)
					{
						//更新投产日期
						view.UpdateValue("FPlanStartDate", rowIndex, adjust.GetDynamicValue("APlanStartDate", default(DateTime)));
						//更新完工日期
						entityRow["PlanFinishDate"] = adjdate;
					}
				}
			}
			return lstDeleteEntryKey;
		}

		/// <summary>
		/// 删除需要删除的数据和保存数据
		/// </summary>
		/// <param name="kvp"></param>
		/// <returns></returns>
		public override IOperationResult SetBillStatus(List<KeyValuePair<object, object>> kvp)
		{
			IOperationResult operationResult = new OperationResult();
			// With no pairs, an empty result is returned and no order is reloaded, deleted or
			// saved here.
			if (ListUtils.IsEmpty(kvp))
			{
				return operationResult;
			}
			//保存需要删除的头行
			List<object> lstDeleteBill = new List<object>();
			//其他的需要保存的
			List<DynamicObject> lstSaveTargetBill = new List<DynamicObject>();

			//找到涉及的单据信息并统一赋值
			var lstBillId = kvp.Select(p => p.Key).Distinct().ToArray();
			var subReqData = AppServiceContext.ViewService.Load(this._context, lstBillId, billMetaData.BusinessInfo.GetDynamicObjectType()).ToList();
			foreach (DynamicObject subReq in subReqData)
			{
				//单据ID
				long billId = subReq.GetDynamicValue("Id", 0L);
				//要删除的子项订单单据体行ID
				var lstRemove = kvp.Where(p => Convert.ToInt64(p.Key) == billId).Select(d => Convert.ToInt64(d.Value)).ToList();
				//子项订单单据体
				var entity = subReq["TreeEntity"] as DynamicObjectCollection;
				//找到要删除的分录行
				var lstRemoveRow = entity.Where(p => lstRemove.Contains(p.GetDynamicValue("Id", 0L))).ToList();
				foreach (DynamicObject row in lstRemoveRow)
				{
					entity.Remove(row);
				}
				// An order whose entries were all removed is deleted as a whole rather than saved
				// with an empty entry list.
				if (ListUtils.IsEmpty(entity))
				{
					//全部都要删除的单据
					lstDeleteBill.Add(billId);
				}
				else
				{
					//需要进行手工保存的单据
					lstSaveTargetBill.Add(subReq);
				}
			}
			//删除单据
			if (!ListUtils.IsEmpty(lstDeleteBill))
			{
				//批量删除
				IOperationResult result = AppServiceContext.DeleteService.Delete(this._context, this.billMetaData.BusinessInfo, lstDeleteBill.ToArray(), null, "");
				// Deletion errors are copied into the result, and any of them stops the save
				// below.
				operationResult.ValidationErrors.AddRange(result.ValidationErrors);
			}
			//保存单据
			if (ListUtils.IsEmpty(operationResult.ValidationErrors) && !ListUtils.IsEmpty(lstSaveTargetBill))
			{
				// Orders that keep at least one entry are saved through SaveTargetBill, and its
				// validation errors are added to the same result.
				var result = this.SaveTargetBill(lstSaveTargetBill, this.BillFormId);
				operationResult.ValidationErrors.AddRange(result.ValidationErrors);
			}
			return operationResult;
		}
	}
}
