/*
 * Checks a selected production order entry on the platform and, if every check passes, opens the
 * split-row form for it. MoSplitRow loads the full order by the entry's ORDERID and finds the tree
 * entity row matching ORDERENTRYID. It then runs checks in a fixed order: function permission,
 * cancel state, account-close date, product, suspension, quantity, product type, status,
 * selectable quantities, downstream process plans, process validation and unaudited change bills.
 * Each failing check shows a message and returns, and most also set e.Cancel. Before the form
 * opens, stock-ready quantity and production org are stored in View.Session; a confirmed result
 * logs the split and reloads the platform data.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper.SFC;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
	public partial class PCPlatForm : AbstractDynamicFormPlugIn
	{
		/// <summary>
		/// 生产订单分录拆分行
		/// </summary>
		/// <param name="orderEntryData">生产订单分录对象</param>
		/// <param name="e">单据界面插件的菜单事件参数</param>
		private void MoSplitRow(DynamicObject orderEntryData, BarItemClickEventArgs e)
		{
			// Function permission is checked against the PRD_MO business object for one permission
			// item, before any order data is loaded.
			var permissionResult = PermissionServiceHelper.FuncPermissionAuth(this.Context, new Kingdee.BOS.Core.Permission.BusinessObject
			{
				Id = "PRD_MO",
				SubSystemId = "47"
			}, "61c308592a590f");
			if (!permissionResult.Passed)
			{
				this.View.ShowMessage(ResManager.LoadKDString("没有“生产订单”的“拆分行”权限！", "015078030039870", SubSystemType.MFG), MessageBoxType.Notice);
				return;
			}

			// 生产订单内码
			object oMoid = orderEntryData.GetDynamicValue<object>("ORDERID");
			// 生产订单分录内码
			long moEntryId = orderEntryData.GetDynamicValue<long>("ORDERENTRYID");

			// The whole order is loaded through PRD_MO metadata, so the entry is checked against
			// stored data rather than the platform row's copy.
			FormMetadata formMetadata = MetaDataServiceHelper.Load(this.Context, "PRD_MO", true) as FormMetadata;
			DynamicObject moData = BusinessDataServiceHelper.LoadSingle(this.Context, oMoid, formMetadata.BusinessInfo.GetDynamicObjectType(), null);
			var treeEntity = moData.GetDynamicValue<DynamicObjectCollection>("TreeEntity");

			DynamicObject wEntryData = null;
			if (!treeEntity.IsEmpty())
			{
				// The platform row is matched to the order's tree entity row by entry ID; every
				// later entry-level check reads this stored row.
				wEntryData = treeEntity.Where(w => w.GetDynamicValue<long>("ID") == moEntryId).FirstOrDefault();
			}
			if (ObjectUtils.IsNullOrEmpty(wEntryData))
            {
				this.View.ShowMessage("选中的分录在生产订单上不存在，无法进行拆分行操作！", MessageBoxType.Notice);
				e.Cancel = true;
				return;
			}

			//取消状态：[A:未取消,B:已取消]
			var cancelStatus = moData.GetDynamicValue<string>("CancelStatus");
			if (cancelStatus == "B")
			{
				this.View.ShowErrMessage("", ResManager.LoadKDString("生产订单已经作废，不允许拆分行！", "015078000002349", SubSystemType.MFG, new object[0]));
				e.Cancel = true;
				return;
			}

			long lgPrdOrgId = moData.GetDynamicValue<long>("PrdOrgId_Id");
			// The close-date check below runs only when this production parameter for the
			// production org is false.
			bool isPermitConveryBfHsClose = ServiceHelper.MFGServiceHelper.GetSystemProfile<bool>
				(this.Context, lgPrdOrgId, "MFG_ProducutonParameter", "IsPermitDoConveryBfHSClose", true);
			if (!isPermitConveryBfHsClose)
			{
				// The org list holds the production org plus the entrust org when one is set;
				// Distinct drops the duplicate when both are the same org.
				List<long> orgIds = new List<long>();
				orgIds.Add(lgPrdOrgId);
				long lgENTrustOrgId = moData.GetDynamicValue<long>("ENTrustOrgId_Id");
				if (0 != lgENTrustOrgId )
				{
					orgIds.Add(lgENTrustOrgId);
				}
				var orgHsclosedates = FINServiceHelperForMFG.GetHSLastClosedDate(this.Context, orgIds.Distinct().ToList());
				if (!ObjectUtils.IsNullOrEmpty(orgHsclosedates))
				{
					var planDate = wEntryData.GetDynamicValue<DateTime>("ConveyDate")
					;
					// Only a convey date strictly inside the system date range is compared; an
					// empty or out-of-range date skips the close-date check.
					if (!ObjectUtils.IsNullOrEmpty(planDate) &&
						planDate > KDTimeZone.MinSystemDateTime && planDate < KDTimeZone.MaxSystemDateTime)
					{
						var systimeZone = this.Context.SystemTimeZone;
						// The convey date and both close dates are converted from the system time
						// zone to the user's zone, so they are compared in the same zone.
						planDate = systimeZone.ConvertTime(planDate, this.Context.CurrentUserTimeZone);
						KeyValuePair<long, string> prdOrgHsClosedate = orgHsclosedates.Where(x => x.Key == lgPrdOrgId).FirstOrDefault();
						// If the production org has no entry in the result, the pair's Value is
						// null and converts to default(DateTime), so no convey date can fall
						// before it.
						DateTime prdOrgClosedatedate = prdOrgHsClosedate.Value.ConvertTo<DateTime>(default(DateTime));
						prdOrgClosedatedate = systimeZone.ConvertTime(prdOrgClosedatedate, this.Context.CurrentUserTimeZone);
						string tip = "若您不需要控制，可以进入生产管理系统参数中勾选“允许变更或拆分关账前下达的生产订单”";
						string closedPeriodMessage = ResManager.LoadKDString("生产订单下达日期，在关账日期之前，不允许订单拆分行!", "015078000025179", SubSystemType.MFG, new object[0]);
						string fInfo = closedPeriodMessage + " " + tip;
						// A convey date even one day before the production org's close date blocks
						// the split.
						if (DateTime.Compare(planDate, prdOrgClosedatedate) < 0)
                        {
							this.View.ShowErrMessage(fInfo,"",MessageBoxType.Notice);
							return;
                        }
						// The entrust org's close date is checked separately, and only when that
						// org is set and differs from the production org.
						if (lgENTrustOrgId != lgPrdOrgId && lgENTrustOrgId != 0)
                        {
							KeyValuePair<long, string> trustOrgHsClosedate = orgHsclosedates.Where(x => x.Key == lgENTrustOrgId).FirstOrDefault();
							DateTime trustOrgClosedate = trustOrgHsClosedate.Value.ConvertTo<DateTime>(default(DateTime));
							trustOrgClosedate = systimeZone.ConvertTime(trustOrgClosedate, this.Context.CurrentUserTimeZone);
							if (DateTime.Compare(planDate, trustOrgClosedate) < 0)
							{
								this.View.ShowErrMessage(fInfo, "", MessageBoxType.Notice);
								e.Cancel = true;
								return;
							}
						}
					}
				}
			}

			// 产品ID
			long materialId = wEntryData.GetDynamicValue<long>("MaterialId_Id");
			if (materialId == 0)
			{
				this.View.ShowErrMessage("", ResManager.LoadKDString("请选择有主产品的行进行拆分行！", "015078000002350", SubSystemType.MFG, new object[0]));
				e.Cancel = true;
				return;
			}

			// 是否挂起 0- 1-是
			var isSuspand = wEntryData.GetDynamicValue<string>("ISSUSPEND");
			if (isSuspand == "1")
			{
				this.View.ShowErrMessage("", ResManager.LoadKDString("生产订单分录已经挂起，不允许拆分行！", "015078000002351", SubSystemType.MFG, new object[0]));
				e.Cancel = true;
				return;
			}

			// 数量
			decimal walQty = wEntryData.GetDynamicValue<decimal>("Qty");
			if (walQty <= 0)
			{
				this.View.ShowErrMessage("", ResManager.LoadKDString("请选择主产品数量大于0的行进行拆分行！", "015078000002352", SubSystemType.MFG, new object[0]));
				e.Cancel = true;
				return;
			}

			// 产品类型 .1- 主产品，   .2-联副产品-计划，   .3-联副产品-实际
			var productType = wEntryData.GetDynamicValue<string>("ProductType");
			// 计划订单分录：产品类型必须是主产品
			if (productType != "1")
			{
				this.View.ShowErrMessage("", ResManager.LoadKDString("请选择主产品进行拆分行！", "015078000002353", SubSystemType.MFG, new object[0]));
				return;
			}

			// 单据状态：.1- 计划，   .2-计划确认，   .3-下达,  .4-开工，   .5- 完工，   .6-结案
			var status = wEntryData.GetDynamicValue<string>("Status");
			// Only statuses 1 to 4 (plan, plan confirmed, released, started) may be split;
			// finished and closed entries are rejected.
			if (status != "1" && status != "2" && status != "3" && status != "4")
			{
				this.View.ShowErrMessage("",
					ResManager.LoadKDString("生产订单分录的业务状态必须为计划、计划确认、下达、开工，才允许拆分行！",
					 "015078000002355", SubSystemType.MFG, new object[0]));
				e.Cancel = true;
				return;
			}
			//// 生产订单的拆分行目前增加严格控制：生产订单分录的生产数量-合格品入库选单数量-不合格品入库选单数-报废品入库选单数-返工品入库选单数>0,才允行拆分
			DynamicObjectCollection qtyData = MOServiceHelper.GetMoEntrySelQty(this.Context, moEntryId);
			// All remaining checks and the opening of the split form sit inside this block, so an
			// empty quantity result opens nothing.
			if (!qtyData.IsEmpty())
			{
                // Only the first returned row is read; FREPQTY must stay above zero after report
                // selections are deducted.
                if (qtyData.FirstOrDefault().GetDynamicValue<decimal>("FREPQTY") <= 0)
                {
					this.View.ShowErrMessage("",
						ResManager.LoadKDString("生产订单分录的生产数量-汇报选单数量<=0,不能进行拆分！",
										"015078000012446", SubSystemType.MFG, new object[0]));
					e.Cancel = true;
					return;
				}

				// FSTOCKINQTY must stay above zero after all stock-in selections are deducted.
				if (qtyData.FirstOrDefault().GetDynamicValue<decimal>("FSTOCKINQTY") <= 0)
				{
					this.View.ShowErrMessage("",
						ResManager.LoadKDString("生产订单分录的生产数量-合格品入库选单数量-不合格品入库选单数-报废品入库选单数-返工品入库选单数<=0,不能进行拆分！",
						"015078000021672", SubSystemType.MFG, new object[0]));
					e.Cancel = true;
					return;
				}
				// A true result blocks the split because downstream audited process plans exist
				// for this entry.
				if (this.ValidateLowerOperPlaning(moEntryId))
				{
					this.View.ShowErrMessage(ResManager.LoadKDString("当前生产订单分录下游存在审核态工序计划，不可拆分行!", "015078000022004", SubSystemType.MFG),"", MessageBoxType.Notice);
					e.Cancel = true;
					return;
				}
				// Process validation runs with the SPLITROW operation for this entry alone, and
				// only the first error message is shown.
				var errors = OperationPlanningServiceHelper.MoProcessHandleValidate(this.Context, new List<DynamicObject>() { wEntryData }, "SPLITROW");
				if (errors.Count > 0)
				{
					this.View.ShowErrMessage("", errors.First().Message, MessageBoxType.Notice);
					e.Cancel = true;
					return;
				}

				List<long> fids = new List<long>(); ;
				// Unaudited change bills are looked up only for a positive order ID; their
				// distinct bill numbers are joined with commas in the message.
				if (Convert.ToInt64(oMoid) > 0)
				{
					fids.Add(Convert.ToInt64(oMoid));
					var notAuditChangeDatas = MOServiceHelper.GetMoChNotAuditDatas(this.Context, fids);
					if (!notAuditChangeDatas.IsEmpty())
					{
						List<DynamicObject> changeDatas = notAuditChangeDatas.Values.FirstOrDefault().ToList();
						List<string> billNos = changeDatas.Select(x => x.GetDynamicValue<string>("FBILLNO")).Distinct().ToList();
						this.View.ShowErrMessage(
							($"当前选中行存在未审核的生产订单变更单{string.Join(",", billNos)},不允许拆分！"), "", MessageBoxType.Notice);
						e.Cancel = true;
						return;
					}
				}

				//记录当动态表单的参数
				this.View.Session["StockReadyQty"] = wEntryData.GetDynamicValue<decimal>("StockReady");//已备料数量
				this.View.Session["BaseStockReadyQty"] = wEntryData.GetDynamicValue<decimal>("StockReady");//基本单位已备料数量
				this.View.Session["PrdOrgID"] = lgPrdOrgId;//生产组织
				// The split form opens on the stored entry row; the callback acts only when
				// ReturnData is a DynamicObject, meaning the user confirmed.
				MFGBillUtil.ShowForm(this.View, "PRD_MOBILL_SPLITROW", wEntryData, result =>
				{
					if (result.ReturnData is DynamicObject) // 确定
					{
						var billNo = moData.GetDynamicValue<string>("BillNo");
						var operSeq = wEntryData.GetDynamicValue<int>("Seq");
						var str = string.Format("生产订单{0}第{1}行明细分录行拆分成功", billNo, operSeq);
						// The log text names the order's bill number and the entry's Seq.
						this.WriteSplitLog(str);//记录日志

						// The platform grid is reloaded with the current filter so the split rows
						// appear.
						this.GetPlatDatas(filterParam);
					}
				}, ShowType.Default);
			}
		}
	}
}
