/*
 * Reloads the selected production-order (PRD_MO) and subcontract-order (SUB_SUBREQORDER) rows on
 * the platform form while a loading window with a progress bar is shown. A background callback
 * sorts the rows by order type and queries their order data. It then queries the material-list
 * (PPBOM) rows for those orders, and the expected-receipt and shortage rows for those
 * material-list entries. Each result is grouped by its owning entry id and handed to
 * SetOrderFiledValue, so the lookups pass between steps as dictionaries. The fields queryOption
 * and queryPPBOMOption are replaced before each query. Once loading finishes, the grids are
 * redrawn, field controls are reapplied and the earlier order row gets focus back.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EnumConst.PCPlatForm.ParamOption;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
	/// <summary>
	/// 描述 : 生管平台客户端插件
	/// </summary>
	public partial class PCPlatForm : AbstractDynamicFormPlugIn
	{
		#region 方法
		/// <summary>
		/// 刷新获取数据
		/// </summary>
		/// <param name="orderEntryDatas"></param>
		/// <param name="operation"></param>
		private void RefreshDatas(List<DynamicObject> orderEntryDatas, string operation)
		{
			// 行号
			int focusIndex = this.View.Model.GetEntryCurrentRowIndex("FOrderEntity");
			// The focused order row index read above is captured here and restored at the very
			// end, after every grid has been redrawn.
			TaskProxyItem taskProgressSvr = new TaskProxyItem();
			taskProgressSvr.ProgressQueryInterval = 1;
			taskProgressSvr.Title = ResManager.LoadKDString("生管平台刷新操作....", "0151515153521000022746", SubSystemType.MFG);
			// Runs as the loading window's task. Any exception is caught, logged and shown as an
			// error message, so a failure partway through leaves the rows with whatever values
			// were set before it.
			taskProgressSvr.BizActionCallback = o =>
			{
				try
				{
					// 进度提示-10%
					TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, taskProgressSvr.TaskId, ResManager.LoadKDString("正在获取生产、委外订单数据", "0151515153521000022747", SubSystemType.MFG));
					TaskProxyServiceHelper.SetTaskProgressValue(this.Context, taskProgressSvr.TaskId, 10);

					// The id lists start empty, so for an order type with no selected rows the
					// material-list stage below is skipped.
					List<long> prdMoEntryIds = new List<long>();
					List<long> subEntryIds = new List<long>();
					// Rows are split by form id alone. A row with any other form id, or none, gets
					// no lookup data, though it is still passed to SetOrderFiledValue.
					List<DynamicObject> moEntryDatas = orderEntryDatas.Where(w => w.GetDynamicValue<string>("ORDERFORMID_Id", null) == "PRD_MO").ToList();
					List<DynamicObject> subEntryDatas = orderEntryDatas.Where(w => w.GetDynamicValue<string>("ORDERFORMID_Id", null) == "SUB_SUBREQORDER").ToList();
					#region 关联信息处理

					// The lookups start as empty dictionaries, so later steps get empty maps
					// rather than null when a query returns nothing.
					Dictionary<long, IGrouping<long, DynamicObject>> prdOwnerEntryIdItems = new Dictionary<long, IGrouping<long, DynamicObject>>();
					Dictionary<long, IGrouping<long, DynamicObject>> subOwnerEntryIdItems = new Dictionary<long, IGrouping<long, DynamicObject>>();
					IOperationResult result;
					if (!ListUtils.IsEmpty(moEntryDatas))
					{
						// Distinct entry ids: two rows for entry 1001 and one for 1002 give [1001,
						// 1002]. A row without ORDERENTRYID contributes 0.
						prdMoEntryIds = moEntryDatas.Select(s => s.GetDynamicValue<long>("ORDERENTRYID", 0L)).Distinct().ToList();
						// A fresh option object is used, so the subcontract query below never
						// carries the production ids.
						this.queryOption = new PCPlatQueryOption();
						// 主项关联
						this.queryOption.moEntryIds = prdMoEntryIds;
						result = PCPlatForgaldeRoHelper.GetMoDatas(this.Context, this.queryOption);
						// FuncResult is cast straight to a list. Any other type throws and ends up
						// in the catch block.
						List<DynamicObject> prdOwnerDatas = (List<DynamicObject>)result.FuncResult;

						// GroupBy yields unique keys, so ToDictionary cannot hit a duplicate key;
						// each order entry id maps to all of its rows.
						if (!ListUtils.IsEmpty(prdOwnerDatas))
						{
							// 对业务数据进行分组处理 按照生产订单子项内码分组
							prdOwnerEntryIdItems = prdOwnerDatas.GroupBy(g => g.GetDynamicValue<long>("ORDERENTRYID", 0L)).ToDictionary(d => d.Key, d => d);
						}
					}

					if (!ListUtils.IsEmpty(subEntryDatas))
					{
						subEntryIds = subEntryDatas.Select(s => s.GetDynamicValue<long>("ORDERENTRYID", 0L)).Distinct().ToList();
						this.queryOption = new PCPlatQueryOption();
						// 主项关联
						this.queryOption.subEntryIds = subEntryIds;
						result = PCPlatForgaldeRoHelper.GetSubDatas(this.Context, this.queryOption);
						List<DynamicObject> subOwnerDatas = (List<DynamicObject>)result.FuncResult;

						if (!ListUtils.IsEmpty(subOwnerDatas))
						{
							// 对业务数据进行分组处理 按照委外订单子项内码分组
							subOwnerEntryIdItems = subOwnerDatas.GroupBy(g => g.GetDynamicValue<long>("ORDERENTRYID", 0L)).ToDictionary(d => d.Key, d => d);
						}
					}
					TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, taskProgressSvr.TaskId, ResManager.LoadKDString("正在根据生产、委外订单数据获取材料信息与预计入信息", "0151515153521000022748", SubSystemType.MFG));
					TaskProxyServiceHelper.SetTaskProgressValue(this.Context, taskProgressSvr.TaskId, 20);

					List<DynamicObject> prdPPBOMEntityDatas = new List<DynamicObject>();
					List<DynamicObject> subPPBOMEntityDatas = new List<DynamicObject>();
					Dictionary<long, IGrouping<long, DynamicObject>> ppbomPRDOwnerEntryIdItems = new Dictionary<long, IGrouping<long, DynamicObject>>();
					Dictionary<long, IGrouping<long, DynamicObject>> ppbomSUBOwnerEntryIdItems = new Dictionary<long, IGrouping<long, DynamicObject>>();

					List<DynamicObject> prdINCOMEntityDatas = new List<DynamicObject>();
					Dictionary<long, IGrouping<long, DynamicObject>> prdINCOMOwnerEntryIdItems = new Dictionary<long, IGrouping<long, DynamicObject>>();

					List<DynamicObject> subINCOMEntityDatas = new List<DynamicObject>();
					Dictionary<long, IGrouping<long, DynamicObject>> subINCOMOwnerEntryIdItems = new Dictionary<long, IGrouping<long, DynamicObject>>();

					List<DynamicObject> prdSHORTAGEENTITYDatas = new List<DynamicObject>();
					Dictionary<long, IGrouping<long, DynamicObject>> prdSHORTAGEOwnerEntryIdItems = new Dictionary<long, IGrouping<long, DynamicObject>>();

					List<DynamicObject> subSHORTAGEENTITYDatas = new List<DynamicObject>();
					Dictionary<long, IGrouping<long, DynamicObject>> subSHORTAGEOwnerEntryIdItems = new Dictionary<long, IGrouping<long, DynamicObject>>();
					// This second stage depends on the first: material-list rows are fetched by
					// order entry id, then expected receipts and shortages by the material-list
					// entry ids found. Nothing past the material-list query runs when it returns
					// no rows.
					if (!ListUtils.IsEmpty(prdMoEntryIds))
					{
						this.queryPPBOMOption = new PCPlatQueryPPBOMOption();
						// 主项关联
						this.queryPPBOMOption.moEntryIds = prdMoEntryIds;
						IOperationResult prdPPbomResult = PCPlatForgaldeRoHelper.GetPrdPPBOMDatas(this.Context, this.queryPPBOMOption);
						prdPPBOMEntityDatas = (List<DynamicObject>)prdPPbomResult.FuncResult;
						if (!ListUtils.IsEmpty(prdPPBOMEntityDatas))
						{
							// 对业务数据进行分组处理 按照生产订单子项内码分组
							ppbomPRDOwnerEntryIdItems = prdPPBOMEntityDatas.GroupBy(g => g.GetDynamicValue<long>("MOORSUBENTRYID", 0L)).ToDictionary(d => d.Key, d => d);

							// 预计入分
							List<long> prdPPBOMEntryIds = prdPPBOMEntityDatas.Select(s => s.GetDynamicValue<long>("PPBOMENTRYID", 0L)).Distinct().ToList();
							// The option is replaced so that only prdPPBOMEntryIds is set for the
							// expected-receipt query.
							this.queryPPBOMOption = new PCPlatQueryPPBOMOption();
							this.queryPPBOMOption.prdPPBOMEntryIds = prdPPBOMEntryIds;
							IOperationResult prdINcomResult = PCPlatForgaldeRoHelper.GetPRDIMCOMDatas(this.Context, this.queryPPBOMOption);
							prdINCOMEntityDatas = (List<DynamicObject>)prdINcomResult.FuncResult;
							if (!ListUtils.IsEmpty(prdINCOMEntityDatas))
							{
								// 对业务数据进行分组处理 按照预计入子项物料内码分组
								prdINCOMOwnerEntryIdItems = prdINCOMEntityDatas.GroupBy(g => g.GetDynamicValue<long>("INCOMPPBOMENTRYID", 0L)).ToDictionary(d => d.Key, d => d);
							}

							// 缺料明细-汇总
							IOperationResult prdSHORTAGEResult = PCPlatForgaldeRoHelper.GetPrdShorDatas(this.Context, this.queryPPBOMOption);
							// The shortage query reuses the same option object, which holds only
							// the material-list entry ids.
							prdSHORTAGEENTITYDatas = (List<DynamicObject>)prdSHORTAGEResult.FuncResult;
							if (!ListUtils.IsEmpty(prdSHORTAGEENTITYDatas))
							{
								// 对业务数据进行分组处理 按照用料清单子项内码分组
								prdSHORTAGEOwnerEntryIdItems = prdSHORTAGEENTITYDatas.GroupBy(g => g.GetDynamicValue<long>("SHORPPBOMENTRYID", 0L)).ToDictionary(d => d.Key, d => d);
							}
						}
					}

					// Mirrors the production branch, but passes subEntryIds and subPPBOMEntryIds
					// and calls the subcontract helpers.
					if (!ListUtils.IsEmpty(subEntryIds))
					{
						this.queryPPBOMOption = new PCPlatQueryPPBOMOption();
						// 主项关联
						this.queryPPBOMOption.subEntryIds = subEntryIds;
						IOperationResult subPPbomResult = PCPlatForgaldeRoHelper.GetSubPPBOMDatas(this.Context, this.queryPPBOMOption);
						subPPBOMEntityDatas = (List<DynamicObject>)subPPbomResult.FuncResult;
						if (!ListUtils.IsEmpty(subPPBOMEntityDatas))
						{
							// 对业务数据进行分组处理 按照委外订单子项内码分组
							ppbomSUBOwnerEntryIdItems = subPPBOMEntityDatas.GroupBy(g => g.GetDynamicValue<long>("MOORSUBENTRYID", 0L)).ToDictionary(d => d.Key, d => d);
							// 明细行预计入
							List<long> subPPBOMEntryIds = subPPBOMEntityDatas.Select(s => s.GetDynamicValue<long>("PPBOMENTRYID", 0L)).Distinct().ToList();
							// The option is reset so that the subcontract expected-receipt and
							// shortage queries see only subPPBOMEntryIds.
							this.queryPPBOMOption = new PCPlatQueryPPBOMOption();
							this.queryPPBOMOption.subPPBOMEntryIds = subPPBOMEntryIds;
							IOperationResult subIncomResult = PCPlatForgaldeRoHelper.GetSUBIMCOMDatas(this.Context, this.queryPPBOMOption);
							subINCOMEntityDatas = (List<DynamicObject>)subIncomResult.FuncResult;
							if (!ListUtils.IsEmpty(subINCOMEntityDatas))
							{
								// 对业务数据进行分组处理 按照预计入子项物料内码分组
								subINCOMOwnerEntryIdItems = subINCOMEntityDatas.GroupBy(g => g.GetDynamicValue<long>("INCOMPPBOMENTRYID", 0L)).ToDictionary(d => d.Key, d => d);
							}

							// 缺料明细-汇总
							IOperationResult subSHORTAGEResult = PCPlatForgaldeRoHelper.GetSubShorDatas(this.Context, this.queryPPBOMOption);
							subSHORTAGEENTITYDatas = (List<DynamicObject>)subSHORTAGEResult.FuncResult;
							if (!ListUtils.IsEmpty(subSHORTAGEENTITYDatas))
							{
								// 对业务数据进行分组处理 按照用料清单子项内码分组
								subSHORTAGEOwnerEntryIdItems = subSHORTAGEENTITYDatas.GroupBy(g => g.GetDynamicValue<long>("SHORPPBOMENTRYID", 0L)).ToDictionary(d => d.Key, d => d);
							}
						}
					}

					#endregion

					TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, taskProgressSvr.TaskId, ResManager.LoadKDString("正在刷新生产、委外订单字段并构建材料信息、预计入信息、缺料明细、缺料汇总等", "0151515153521030042773", SubSystemType.MFG));
					// The task object is passed on, so SetOrderFiledValue can report through the
					// same task id.
					TaskProxyServiceHelper.SetTaskProgressValue(this.Context, taskProgressSvr.TaskId, 30);

					// 字段赋值
					this.SetOrderFiledValue(taskProgressSvr, orderEntryDatas, prdOwnerEntryIdItems, subOwnerEntryIdItems, ppbomPRDOwnerEntryIdItems, ppbomSUBOwnerEntryIdItems, prdINCOMOwnerEntryIdItems, subINCOMOwnerEntryIdItems, prdSHORTAGEOwnerEntryIdItems, subSHORTAGEOwnerEntryIdItems);

					// 自定义属性赋值
					this.LoadCustProperty();
					// Runs after the field values and custom properties are set on the same rows.
					this.SetOrderConfirmUseRate(orderEntryDatas);
				}
				catch (Exception ex)
				{
					// The log keeps the full exception, while the user sees the localized text
					// followed by ex.Message.
					Kingdee.BOS.Log.LoggerWithContext.Error(this.Context, "PLN", ResManager.LoadKDString("生管平台刷新操作异常", "0151515153521000022750", SubSystemType.MFG), ex);
					this.View.ShowErrMessage(ResManager.LoadKDString("生管平台刷新操作异常", "0151515153521000022750", SubSystemType.MFG) + ex.Message.ToString());
				}
			};
			// 携带等待窗体
			FormUtils.ShowLoadingForm(this.View, taskProgressSvr, null, true, op =>
			{
				// The completion callback can run after the view has been closed; in that case it
				// returns without touching any grid.
				if (this.View == null)
				{
					return;
				}
				// 刷新界面
				this.View.UpdateView("FOrderEntity");

				#region 控件设置

				///生产订单头、订单行赋值、点击控制
				this.SetFieldControl();
				///材料信息赋值、控制
				this.View.UpdateView("FPPBOMEntity");
				// The material-list entity metadata is read after that grid is redrawn and handed
				// to SetPPBOMFiledContrl for its field controls.
				Entity PEntity = this.View.BusinessInfo.GetEntity("FPPBOMEntity");
				this.SetPPBOMFiledContrl(PEntity);
				///预计入
				this.View.UpdateView("FINCOMEntity");
				///缺料明细赋值、控件控制:运算数，权限
				this.View.UpdateView("FSHORTAGEEntity");
				//更新缺料汇总界面
				Entity SSEntity = this.View.BusinessInfo.GetEntity("FSHORSUMEntity");
				// Summary rows have their reference objects loaded before the redraw, so reference
				// fields display filled. This is skipped when there are no summary rows.
				DynamicObjectCollection sShortageSumEntities = this.View.Model.GetEntityDataObject(SSEntity);
				if (!ListUtils.IsEmpty(sShortageSumEntities))
				{
					DBServiceHelper.LoadReferenceObject(this.Context, sShortageSumEntities.ToArray(), SSEntity.DynamicObjectType, false);
				}
				// The summary grid is redrawn only after its references are loaded.
				this.View.UpdateView("FSHORSUMEntity");
				#endregion
				// 行号回焦
				this.View.SetEntityFocusRow("FOrderEntity", focusIndex);
			});
		}
		#endregion
	}
}
