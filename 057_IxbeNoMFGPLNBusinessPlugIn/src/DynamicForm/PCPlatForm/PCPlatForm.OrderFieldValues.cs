/*
 * Fills the platform's order rows and its material, expected-receipt and shortage grids from
 * lookup dictionaries grouped beforehand, keyed by order entry id for order data and by
 * material-list entry id for receipts and shortages. For each order row it reports progress to the
 * task proxy and chooses the manufacturing-order or subcontract dictionaries by the row's form id.
 * It then copies header fields from the first matched record onto the row and appends that order's
 * material lines to the material grid. Each material line then looks up its expected receipts and
 * shortages, which go to SetInComDatas and SetShorDatas with running sequence counters passed by
 * ref. After all rows, SetShorSumDatas builds the summary grid from the filled shortage grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.Core.MFG.Common;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
	public partial class PCPlatForm : AbstractDynamicFormPlugIn
	{
		/// <summary>
		/// 设置订单字段值
		/// </summary>
		private void SetOrderFiledValue(TaskProxyItem taskProxyItem, List<DynamicObject> orderEntryDatas,
			Dictionary<long, IGrouping<long, DynamicObject>> dicMoDatas, Dictionary<long, IGrouping<long, DynamicObject>> dicSubDatas,
			Dictionary<long, IGrouping<long, DynamicObject>> dicPrdPPBOMDatas, Dictionary<long, IGrouping<long, DynamicObject>> dicSubPPBOMDatas,
			Dictionary<long, IGrouping<long, DynamicObject>> dicPrdINCOMDatas, Dictionary<long, IGrouping<long, DynamicObject>> dicSubINCOMDatas,
			Dictionary<long, IGrouping<long, DynamicObject>> dicPrdShorDatas, Dictionary<long, IGrouping<long, DynamicObject>> dicSubShorDatas)
		{
			// Progress starts at 30, and each row adds an equal integer share of 60. With 4 rows,
			// perc is 15 and the steps are 45, 60, 75 and 90; with 7 rows, perc is 8 and the last
			// step is 86. The list must hold at least one row, since a count of zero would divide
			// by zero.
			int execPerc = 30;
			int perc = 60 / orderEntryDatas.Count;
			// The system date is read once and serves as the cutoff for judging every order
			// overdue below.
			DateTime sysDate = MFGServiceHelper.GetSysDate(Context);
			//序号
			int seqPPBOM = 1;
			//材料信息
			var entityPPBOM = this.View.BusinessInfo.GetEntity("FPPBOMEntity");
			DynamicObjectCollection dyObjPPBOMs = this.View.Model.GetEntityDataObject(entityPPBOM);
			// Each of the four grids is emptied before filling, so a rerun replaces earlier rows
			// instead of appending to them, and every sequence counter restarts at 1 to match.
			dyObjPPBOMs.Clear();
			//序号
			int seqINCOM = 1;
			//预计入信息
			var entityINCOM = this.View.BusinessInfo.GetEntity("FINCOMEntity");
			DynamicObjectCollection dyObjINCOMs = this.View.Model.GetEntityDataObject(entityINCOM);
			dyObjINCOMs.Clear();
			//序号
			int seqShor = 1;
			//缺料明细
			var entityShor = this.View.BusinessInfo.GetEntity("FSHORTAGEEntity");
			DynamicObjectCollection dyObjShors = this.View.Model.GetEntityDataObject(entityShor);
			dyObjShors.Clear();
			//序号
			int seqShorSum = 1;
			//缺料汇总
			var entityShorSum = this.View.BusinessInfo.GetEntity("FSHORSUMEntity");
			DynamicObjectCollection dyObjShorSums = this.View.Model.GetEntityDataObject(entityShorSum);
			dyObjShorSums.Clear();
			// These lists record the entry ids already handled, one list per form type. A repeated
			// id within the same form type leaves itemPrd and itemPrdPPBOM null, so that row keeps
			// its own values and its material lines are not added twice.
			List<long> lsOrderEntryIdMO = new List<long>();
			List<long> lsOrderEntryIdSubReqOrder = new List<long>();
			foreach (var orderEy in orderEntryDatas)
			{
				// The progress value is raised before the message, so the first row already shows
				// 30 plus one share.
				execPerc = execPerc + perc;
				string orderBillNo = orderEy.GetDynamicValue<string>("OrderBillNo", null);
				TaskProxyServiceHelper.SetTaskProgressMessage(Context, taskProxyItem.TaskId,
					string.Format(ResManager.LoadKDString("订单编码{0}正在进行字段设值和获取材料信息、预计入信息、缺料明细、缺料汇总操作", "0151515153521030042775", SubSystemType.MFG), orderBillNo.Trim()));
				TaskProxyServiceHelper.SetTaskProgressValue(Context, taskProxyItem.TaskId, execPerc);
				long orderEntryId = orderEy.GetDynamicValue<long>("ORDERENTRYID", 0);
				string orderFormId = orderEy.GetDynamicValue<string>("ORDERFORMID_Id", null);
				IGrouping<long, DynamicObject> itemPrd = null;
				IGrouping<long, DynamicObject> itemPrdPPBOM = null;
				// Form ids other than these two leave both groups null, and the row passes through
				// unchanged.
				if (orderFormId == "PRD_MO")
				{
					if (!lsOrderEntryIdMO.Contains(orderEntryId))
					{
						lsOrderEntryIdMO.Add(orderEntryId);
						dicMoDatas.TryGetValue(orderEntryId, out itemPrd);
						dicPrdPPBOMDatas.TryGetValue(orderEntryId, out itemPrdPPBOM);
					}
				}
				else if (orderFormId == "SUB_SUBREQORDER")
				{
					if (!lsOrderEntryIdSubReqOrder.Contains(orderEntryId))
					{
						lsOrderEntryIdSubReqOrder.Add(orderEntryId);
						dicSubDatas.TryGetValue(orderEntryId, out itemPrd);
						dicSubPPBOMDatas.TryGetValue(orderEntryId, out itemPrdPPBOM);
					}
				}
				// Only the first record of the matched group is read for every header field below.
				if (!ListUtils.IsEmpty(itemPrd))
				{
					//订单维编码字段
					string prdBillNo = itemPrd.FirstOrDefault().GetDynamicValue<string>("BILLNO", null);
					int prdOrderSeq = itemPrd.FirstOrDefault().GetDynamicValue<int>("ORDERSEQ", 0);
					// When FilterDimenSion is "1", six leading spaces are added to the number. For
					// number MO001 with sequence 2, the result is "      MO001-2" with the spaces,
					// otherwise "MO001-2".
					if (FilterDimenSion == "1")
					{
						orderEy.SetDynamicObjectItemValue("OrderBillNo", "      " + prdBillNo + "-" + prdOrderSeq);
					}
					else
					{
						orderEy.SetDynamicObjectItemValue("OrderBillNo", prdBillNo + "-" + prdOrderSeq);
					}
					
					//状态
					string prdOrderStatus = itemPrd.FirstOrDefault().GetDynamicValue<string>("OrderStatus", null);
					orderEy.SetDynamicObjectItemValue("OrderStatus", prdOrderStatus);
					//领料状态
					string prdPickMtrlStatus = itemPrd.FirstOrDefault().GetDynamicValue<string>("PICKMTRLSTATUS", null);
					orderEy.SetDynamicObjectItemValue("PICKMTRLSTATUS", prdPickMtrlStatus);
					//生产车间
					long orderWorkshopId = itemPrd.FirstOrDefault().GetDynamicValue<long>("ORDERWORKSHOPID_Id", 0);
					orderEy.SetDynamicObjectItemValue("ORDERWORKSHOPID_Id", orderWorkshopId);
					//生产单位
					long orderUnitId = itemPrd.FirstOrDefault().GetDynamicValue<long>("ORDERUNITID_Id", 0);
					orderEy.SetDynamicObjectItemValue("ORDERUNITID_Id", orderUnitId);
					//生产数量
					decimal orderQty = itemPrd.FirstOrDefault().GetDynamicValue<decimal>("ORDERQTY", 0);
					orderEy.SetDynamicObjectItemValue("ORDERQTY", orderQty);
					//辅助属性id
					long orderAuxPropId = itemPrd.FirstOrDefault().GetDynamicValue<long>("ORDERAUXPROPID_ID", 0);
					orderEy.SetDynamicObjectItemValue("ORDERAUXPROPID_ID", orderAuxPropId);
					//所用bom
					long orderBomId = itemPrd.FirstOrDefault().GetDynamicValue<long>("ORDERBOMID_Id", 0);
					orderEy.SetDynamicObjectItemValue("ORDERBOMID_Id", orderBomId);
					//物料计划跟踪号
					string orderMtoNo = itemPrd.FirstOrDefault().GetDynamicValue<string>("ORDERMTONO", null);
					orderEy.SetDynamicObjectItemValue("ORDERMTONO", orderMtoNo);
					//采购组织
					long purOrgId = itemPrd.FirstOrDefault().GetDynamicValue<long>("PURORGID_Id", 0);
					orderEy.SetDynamicObjectItemValue("PURORGID_Id", purOrgId);
					//供应商
					long orderSupplier = itemPrd.FirstOrDefault().GetDynamicValue<long>("ORDERSUPPLIER_Id", 0);
					orderEy.SetDynamicObjectItemValue("ORDERSUPPLIER_Id", orderSupplier);
					//优先级
					int orderPriority = itemPrd.FirstOrDefault().GetDynamicValue<int>("ORDERPRIORITY", 0);
					orderEy.SetDynamicObjectItemValue("ORDERPRIORITY", orderPriority);
					//计划开始日期
					DateTime planStartDate = itemPrd.FirstOrDefault().GetDynamicValue<DateTime>("PlanStartDate", new DateTime());
					orderEy.SetDynamicObjectItemValue("PlanStartDate", planStartDate);
					//计划完工日期
					DateTime planFinishDate = itemPrd.FirstOrDefault().GetDynamicValue<DateTime>("PlanFinishDate", new DateTime());
					orderEy.SetDynamicObjectItemValue("PlanFinishDate", planFinishDate);
					//已领料数量
					decimal pickMtlQty = itemPrd.FirstOrDefault().GetDynamicValue<decimal>("PICKMTLQTY", 0);
					orderEy.SetDynamicObjectItemValue("PICKMTLQTY", pickMtlQty);
					//执行情况
					if (planFinishDate.EndDateTimeOfDay() < sysDate)
					{
						// Only an order whose planned finish day has fully ended before the system
						// date gets an execution status. Statuses 1 to 4 give "1", statuses 5 or 6
						// below give "2", and any other case leaves EXECUTESTATUS as it was.
						if (prdOrderStatus == "1" || prdOrderStatus == "2" || prdOrderStatus == "3" || prdOrderStatus == "4")
						{
							orderEy.SetDynamicObjectItemValue("EXECUTESTATUS", "1");
						}
					}
					if (planFinishDate.EndDateTimeOfDay() < sysDate)
					{
						if (prdOrderStatus == "5" || prdOrderStatus == "6")
						{
							orderEy.SetDynamicObjectItemValue("EXECUTESTATUS", "2");
						}
					}
					//报工数量
					decimal reportQty = itemPrd.FirstOrDefault().GetDynamicValue<decimal>("REPORTQTY", 0);
					orderEy.SetDynamicObjectItemValue("REPORTQTY", reportQty);
					//已入库数量
					decimal inStockQty = itemPrd.FirstOrDefault().GetDynamicValue<decimal>("INSTOCKQTY", 0);
					orderEy.SetDynamicObjectItemValue("INSTOCKQTY", inStockQty);
					//未入库数量
					decimal noInStockQty = itemPrd.FirstOrDefault().GetDynamicValue<decimal>("NOINSTOCKQTY", 0);
					orderEy.SetDynamicObjectItemValue("NOINSTOCKQTY", noInStockQty);
					//单据状态
					string documentStatus = itemPrd.FirstOrDefault().GetDynamicValue<string>("DOCUMENTSTATUS", null);
					orderEy.SetDynamicObjectItemValue("DOCUMENTSTATUS", documentStatus);
					//库存单位生产数量
					decimal baseUnitQty = itemPrd.FirstOrDefault().GetDynamicValue<decimal>("BASEUNITQTY", 0);
					orderEy.SetDynamicObjectItemValue("BASEUNITQTY", baseUnitQty);
					//库存单位未入库数量
					decimal baseNoStockInQty = itemPrd.FirstOrDefault().GetDynamicValue<decimal>("BASENOSTOCKINQTY", 0);
					orderEy.SetDynamicObjectItemValue("BASENOSTOCKINQTY", baseNoStockInQty);
				}
				if (!ListUtils.IsEmpty(itemPrdPPBOM))
				{
					// All material, receipt and shortage rows for this order are added between
					// BeginIniti and the matching EndIniti below.
					this.Model.BeginIniti();
					foreach (var ppBomItem in itemPrdPPBOM)
					{
						long ppBomEntryId = ppBomItem.GetDynamicValue<long>("PPBOMENTRYID", 0);
						//订单单号
						string orderBillNo1 = ppBomItem.GetDynamicValue<string>("ORDERNUMBER", null);
						int orderModel = ppBomItem.GetDynamicValue<int>("MOORSUBSEQ", 0);
						// ORDERNUMBER is overwritten with the order number joined to its sequence,
						// so MO001 with sequence 3 becomes "MO001-3". PPBOMBILLNO, by contrast, is
						// built from PPBOMNUMBER and leaves that source field as it is.
						ppBomItem.SetDynamicObjectItemValue("ORDERNUMBER", orderBillNo1 + "-" + orderModel);
						//生产包单号
						string prdBillNo1 = ppBomItem.GetDynamicValue<string>("PPBOMNUMBER", null);
						int PPBOMSeq = ppBomItem.GetDynamicValue<int>("PPBOMSEQ", 0);
						ppBomItem.SetDynamicObjectItemValue("PPBOMBILLNO", prdBillNo1 + "-" + PPBOMSeq);
						dyObjPPBOMs.Add(ppBomItem);
						// The sequence is set after the line is added, and it counts across all
						// orders, so the material grid is numbered 1 to n in the order lines are
						// added.
						ppBomItem.SetDynamicObjectItemValue("Seq", seqPPBOM);
						seqPPBOM++;
						// Receipts and shortages are keyed by the material line's entry id, not
						// the order's. They use the same form type branch as the order itself.
						IGrouping<long, DynamicObject> itemPrdINCOM = null;
						if (orderFormId == "PRD_MO")
						{
							dicPrdINCOMDatas.TryGetValue(ppBomEntryId, out itemPrdINCOM);
						}
						else if (orderFormId == "SUB_SUBREQORDER")
						{
							dicSubINCOMDatas.TryGetValue(ppBomEntryId, out itemPrdINCOM);
						}
						//获取预计入信息
						if (!ListUtils.IsEmpty(itemPrdINCOM))
						{
							// The counter is passed by ref so receipt numbering continues across
							// every material line and every order.
							SetInComDatas(itemPrdINCOM, dyObjINCOMs, ref seqINCOM);
						}
						IGrouping<long, DynamicObject> itemPrdShor = null;
						if (orderFormId == "PRD_MO")
						{
							dicPrdShorDatas.TryGetValue(ppBomEntryId, out itemPrdShor);
						}
						else if (orderFormId == "SUB_SUBREQORDER")
						{
							dicSubShorDatas.TryGetValue(ppBomEntryId, out itemPrdShor);
						}
						//获取缺料明细
						if (!ListUtils.IsEmpty(itemPrdShor))
						{
							SetShorDatas(itemPrdShor, dyObjShors, ref seqShor);
						}
					}
					this.Model.EndIniti();
				}
			}
			// The summary is built once after the loop, so it covers the shortages of all orders.
			// Its counter is passed by value and starts at 1.
			SetShorSumDatas(dyObjShors, dyObjShorSums, entityShorSum, seqShorSum);
		}
	}
}
