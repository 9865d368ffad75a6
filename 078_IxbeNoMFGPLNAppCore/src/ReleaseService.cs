/*
 * Releases planned orders into downstream bills, choosing the target bill per order from its
 * release type. A caller can pass loaded order objects, or pass primary keys; the key overload
 * loads PLN_PLANORDER views, attaches a task progress item and then hands off to the object
 * overload. The object overload drops SelfCombine orders and trims each order's PLCOBYENTRY rows
 * to those valid on its firm start date. It then stores the items and options in inherited state,
 * opens network control, runs Excute and commits network control. Excute groups orders by release
 * type and supply org and drops orgs where the user lacks add permission. It releases the rest in
 * size batches through a factory-made action, merges the results, writes business logs and updates
 * progress.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Log;
using System.Linq;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.Core.PlanOrder;
using System;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core
{
	/// <summary>
	/// Per-call state lives on the instance (ActionItems, Option, OperationResult, ReleaseOption
	/// and its TaskProItem), and each Release call overwrites it before Excute reads it.
	/// </summary>
	public class ReleaseService : AbstractPlanOrderAction, IReleaseService
	{
		/// <summary>
		/// 异步执行任务Id
		/// </summary>
		public string TaskId { get; set; }

		/// <summary>
		/// 进度服务
		/// </summary>
		public ITaskProgressService TaskProgressService { get; set; }

		/// <summary>
		/// 表单操作
		/// </summary>
		protected override string FormOperation => "ReleaseBill";

        /// <summary>
        /// Localized name of the release operation, loaded from the MFG resource table by key;
        /// Excute loads the same key again for its permission message.
        /// </summary>
        protected override string OperationName => ResManager.LoadKDString("投放", "015094000003128", SubSystemType.MFG,new object[0]);

		/// <summary>
		/// Holds the caller's options plus the TaskProItem, which Excute creates when missing and
		/// then fills with progress text and percentage.
		/// </summary>
		public ReleaseOption ReleaseOption { get; set; }

        public IOperationResult Release(Context ctx, IEnumerable<DynamicObject> plItems, ReleaseOption option)
        {
            // Only orders whose ReleaseType is not SelfCombine go on. ReleaseType is read as text
            // and parsed, so it must hold a number. ToList fixes the filtered set, so the trim
            // below and Excute see the same items.
            IEnumerable<DynamicObject> arrItems = plItems.Where(p => Convert.ToInt32(p["ReleaseType"].ToString()) != Convert.ToInt32(Enums.Enu_ReleaseType.SelfCombine)).ToList();
            foreach (DynamicObject od in arrItems)
            {
                // The PLCOBYENTRY rows are trimmed in place on the caller's objects before any
                // grouping.
                this.PLCobyTimeValidate(ctx, od);
            }
            this.ActionItems = arrItems;
            this.ReleaseOption = option;
            // Option is the inherited action option. The two lookups below read variables from it
            // and fall back to defaults when it is null or lacks them.
            this.Option = option.ActionOption;
            bool startNetCtrl = false;
            if (this.Option == null || !this.Option.TryGetVariableValue<bool>("StartNetCtrl", out startNetCtrl))
            {
                startNetCtrl = false;
            }
            this.StartNetCtrl = startNetCtrl;
            IOperationResult operationResult = null;
            // A caller-supplied OperationResult lets this release add to an existing result;
            // otherwise Excute merges into a fresh one.
            if (this.Option == null || !this.Option.TryGetVariableValue<IOperationResult>("OperationResult", out operationResult))
            {
                operationResult = new OperationResult();
            }
            this.OperationResult = operationResult;
            // Network control is opened before Excute, and the finally blocks below commit it on
            // both paths even when Excute throws.
            this.StartNetworkCtrl(ctx);
            // A null TaskProItem means a synchronous call, and any exception reaches the caller.
            // In that case CommitNetworkCtrl still runs before the exception leaves. With a task item,
            // which the background overload always sets, the exception is turned into a failed
            // result and network control is always committed.
            if (this.ReleaseOption.TaskProItem == null)
            {
                try
                {
                    this.Excute(ctx);
                }
                finally
                {
                    this.CommitNetworkCtrl(ctx);
                }
            }
            else
            {
                try
                {
                    this.Excute(ctx);
                }
                catch (Exception ex)
                {
                    // The partial result is dropped and replaced by a single failed entry that
                    // carries the exception message and stack trace, so a background caller
                    // receives a result instead of an exception.
                    this.OperationResult = new OperationResult();
                    this.OperationResult.OperateResult.Add(new OperateResult());
                    this.OperationResult.OperateResult[0].Name = "MFG_PlanOrder_Release";
                    this.OperationResult.OperateResult[0].SuccessStatus = false;
                    this.OperationResult.OperateResult[0].Message = ex.Message + ex.StackTrace;
                }
                finally
                {
                    this.CommitNetworkCtrl(ctx);
                }
            }
            return this.OperationResult;
        }

        public IOperationResult Release(Context ctx, IEnumerable<string> pkIds, ReleaseOption option)
        {
            this.ReleaseOption = option;
            this.Option = option.ActionOption;
            // ActionOption must be set, because it is read without a null check, and it must carry
            // "__TASKID__", which keys the progress item fetched below.
            this.TaskId = this.Option.GetVariableValue<string>("__TASKID__");
            this.TaskProgressService = AppServiceContext.GetService<ITaskProgressService>();
            FormMetadata formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_PLANORDER", true);
            // Loads full plan order view objects for the given keys using the PLN_PLANORDER
            // metadata; these are the items the other overload filters and releases.
            IEnumerable<DynamicObject> plItems = AppServiceContext.ViewService.Load(ctx, pkIds.ToArray(), formMetadata.BusinessInfo.GetDynamicObjectType());
            // With TaskProItem set, the other overload takes its catch path, so failures come back
            // as a result.
            this.ReleaseOption.TaskProItem = this.TaskProgressService.GetTaskProgress(ctx, this.TaskId);
            IOperationResult operationResult = this.Release(ctx, plItems, option);
            // The outcome is stored on the progress item for whoever polls the task; this assumes
            // GetTaskProgress returned an item.
            this.ReleaseOption.TaskProItem.Result = operationResult;
            return operationResult;
        }

        protected override void Excute(Context ctx)
        {
            // With no items, nothing runs: progress is not touched and OperationResult keeps what
            // it had.
            if (!ListUtils.IsEmpty(this.ActionItems))
            {
                // One group per ReleaseType value, taken from the PlanOrderBillView of each order;
                // GroupBy keeps the order in which each type first appears.
                IEnumerable<IGrouping<string, DynamicObject>> enumerable = from e in this.ActionItems
                                                                           group e by ((PlanOrderBillView)e).ReleaseType;
                IOperationResult result = new OperationResult();
                int num = 1;
                // count is the number of release-type groups and num is the current group's
                // 1-based index. Both feed the progress text, so its batch number moves once per
                // group, not once per size batch.
                int count = enumerable.Count<IGrouping<string, DynamicObject>>();
                if (ObjectUtils.IsNullOrEmpty(this.ReleaseOption.TaskProItem))
                {
                    this.ReleaseOption.TaskProItem = new TaskProgressItem();
                }
                // Progress starts at 10 and rises by 15 per size batch while below 85, then is set
                // to 99 at the end. Six or more batches step it through 10, 25, 40, 55, 70 and 85.
                this.ReleaseOption.TaskProItem.ProgressValue = 10;
                foreach (var releaseTypeGroup in enumerable)
                {
                    List<DynamicObject> list = new List<DynamicObject>();
                    // Placeholders: {0} is the target bill name, {1} the operation name and {2}
                    // the supply org name in the user's locale.
                    string text = "当前用户没有组织{2}下{0}的新增权限，不能进行{1}！";
                    string releaseOpName = ResManager.LoadKDString("投放", "015094000003128", SubSystemType.MFG,new object[0]);
                    Enums.Enu_ReleaseType releaseType = (Enums.Enu_ReleaseType)Convert.ToInt32(releaseTypeGroup.Key);
                    // Each case fetches the orgs where the user holds the given permission item on
                    // the target bill, then splits the group by supply org. Orders from permitted
                    // orgs go into list, and each denied org adds one failed entry with no
                    // PKValue. A release type with no case leaves list empty, so its orders are
                    // skipped with no entry at all.
                    switch (releaseType)
                    {
                        case Enums.Enu_ReleaseType.Mo:
                        // REM uses the same production-order permission check as Mo.
                        case Enums.Enu_ReleaseType.REM:
                            {
                                List<long> permissionOrg = AppServiceContext.GetService<IPermissionService>().GetPermissionOrg(ctx, new BusinessObject
                                {
                                    Id = "PRD_MO"
                                }, "fce8b1aca2144beeb3c6655eaf78bc34");
                                IEnumerable<IGrouping<long, DynamicObject>> moSupplyOrgGroups = from x in releaseTypeGroup.ToList<DynamicObject>()
                                                                                          group x by ((PlanOrderBillView)x).SupplyOrgId_Id;
                                foreach (var sourceOrgGroup in moSupplyOrgGroups)
                                {
                                    long key = sourceOrgGroup.Key;
                                    // The org name comes from the group's first order, since every
                                    // order in the group shares SupplyOrgId_Id.
                                    LocaleValue name = ((PlanOrderBillView)sourceOrgGroup.FirstOrDefault<DynamicObject>()).SupplyOrgId.Name;
                                    // Example: if the user may add orders only in orgs 1 and 2 and
                                    // the group holds orders from orgs 2 and 3, org 2's orders are
                                    // kept and org 3 yields one denial entry.
                                    if (!permissionOrg.Contains(key))
                                    {
                                        OperateResult operateResult = new OperateResult();
                                        string moBillName = ResManager.LoadKDString("生产订单", "015099000026716", SubSystemType.MFG,new object[0]);
                                        operateResult.Message = string.Format(text, moBillName, releaseOpName, name[ctx.UserLocale.LCID]);
                                        operateResult.SuccessStatus = false;
                                        result.OperateResult.Add(operateResult);
                                    }
                                    else
                                    {
                                        list.AddRange(sourceOrgGroup);
                                    }
                                }
                                break;
                            }
                        // Same check as the Mo case, against the SUB_SUBREQORDER bill.
                        case Enums.Enu_ReleaseType.SubRequest:
                            {
                                List<long> subPermissionOrgs = AppServiceContext.GetService<IPermissionService>().GetPermissionOrg(ctx, new BusinessObject
                                {
                                    Id = "SUB_SUBREQORDER"
                                }, "fce8b1aca2144beeb3c6655eaf78bc34");
                                IEnumerable<IGrouping<long, DynamicObject>> subSupplyOrgGroups = from x in releaseTypeGroup.ToList<DynamicObject>()
                                                                                          group x by ((PlanOrderBillView)x).SupplyOrgId_Id;
                                foreach (var subSourceOrgGroup in subSupplyOrgGroups)
                                {
                                    long subSupplyOrgId = subSourceOrgGroup.Key;
                                    LocaleValue subSupplyOrgName = ((PlanOrderBillView)subSourceOrgGroup.FirstOrDefault<DynamicObject>()).SupplyOrgId.Name;
                                    if (!subPermissionOrgs.Contains(subSupplyOrgId))
                                    {
                                        OperateResult subDeniedResult = new OperateResult();
                                        string subBillName = ResManager.LoadKDString("委外订单", "015099000026717", SubSystemType.MFG,new object[0]);
                                        subDeniedResult.Message = string.Format(text, subBillName, releaseOpName, subSupplyOrgName[ctx.UserLocale.LCID]);
                                        subDeniedResult.SuccessStatus = false;
                                        result.OperateResult.Add(subDeniedResult);
                                    }
                                    else
                                    {
                                        list.AddRange(subSourceOrgGroup);
                                    }
                                }
                                break;
                            }
                        // Same check again, against the PUR_Requisition bill.
                        case Enums.Enu_ReleaseType.PurChase:
                            {
                                List<long> reqPermissionOrgs = AppServiceContext.GetService<IPermissionService>().GetPermissionOrg(ctx, new BusinessObject
                                {
                                    Id = "PUR_Requisition"
                                }, "fce8b1aca2144beeb3c6655eaf78bc34");
                                IEnumerable<IGrouping<long, DynamicObject>> reqSupplyOrgGroups = from x in releaseTypeGroup.ToList<DynamicObject>()
                                                                                          group x by ((PlanOrderBillView)x).SupplyOrgId_Id;
                                foreach (var reqSourceOrgGroup in reqSupplyOrgGroups)
                                {
                                    long reqSupplyOrgId = reqSourceOrgGroup.Key;
                                    LocaleValue reqSupplyOrgName = ((PlanOrderBillView)reqSourceOrgGroup.FirstOrDefault<DynamicObject>()).SupplyOrgId.Name;
                                    if (!reqPermissionOrgs.Contains(reqSupplyOrgId))
                                    {
                                        OperateResult reqDeniedResult = new OperateResult();
                                        string reqBillName = ResManager.LoadKDString("采购申请单", "015099000026718", SubSystemType.MFG,new object[0]);
                                        reqDeniedResult.Message = string.Format(text, reqBillName, releaseOpName, reqSupplyOrgName[ctx.UserLocale.LCID]);
                                        reqDeniedResult.SuccessStatus = false;
                                        result.OperateResult.Add(reqDeniedResult);
                                    }
                                    else
                                    {
                                        list.AddRange(reqSourceOrgGroup);
                                    }
                                }
                                break;
                            }
                    }
                    List<DynamicObject> acrItems = list;
                    int totalItemCount = acrItems.Count;
                    // Batch size comes from the common MFG parameters for each target type, with
                    // defaults of 10000 for PurChase and 1000 for Mo and SubRequest. REM matches
                    // no case below and keeps 10000.
                    int i = 10000;
                    switch (releaseType)
                    {
                        case Enums.Enu_ReleaseType.PurChase:
                            i = AppServiceContext.Utils.GetMfgCommonParamByMeta<int>(ctx, "MFG_COMMONPARAMSET", "POReaBatchSize", "PO2PRBatchSize", 10000);
                            break;
                        case Enums.Enu_ReleaseType.Mo:
                            i = AppServiceContext.Utils.GetMfgCommonParamByMeta<int>(ctx, "MFG_COMMONPARAMSET", "POReaBatchSize", "PO2MOBatchSize", 1000);
                            break;
                        case Enums.Enu_ReleaseType.SubRequest:
                            i = AppServiceContext.Utils.GetMfgCommonParamByMeta<int>(ctx, "MFG_COMMONPARAMSET", "POReaBatchSize", "PO2ROBatchSize", 1000);
                            break;
                    }
                    int j = 0;
                    while (!ListUtils.IsEmpty(acrItems))
                    {
                        // Batch walk example: 2500 orders with a batch size of 1000 give batches
                        // of 1000, 1000 and 500. The running count j reads 1000, 2000 and then
                        // 2500, since it is capped at totalItemCount and does not show 3000. A batch size of
                        // 0 or less would take nothing each pass and never finish.
                        List<DynamicObject> batchItems = acrItems.Take(i).ToList<DynamicObject>();
                        // j is only a running count of items handed over, used for the progress
                        // text.
                        j += i;
                        if (j > totalItemCount)
                        {
                            j = totalItemCount;
                        }
                        if (this.ReleaseOption.TaskProItem != null)
                        {
                            string progressMessage = string.Format(ResManager.LoadKDString("正在执行第{0}批投放/合计{1}批", "015094000017032", SubSystemType.MFG,new object[0]), num, count) + string.Format("{0}/{1}", j, totalItemCount);
                            this.ReleaseOption.TaskProItem.Message = progressMessage;
                            if (this.ReleaseOption.TaskProItem.ProgressValue < 85)
                            {
                                this.ReleaseOption.TaskProItem.ProgressValue += 15;
                            }
                        }
                        // Batches are released one after another through ReleaseSingleType, and
                        // each batch's result is merged into result. A failed entry in one batch
                        // does not stop the next batch.
                        IOperationResult batchResult = this.ReleaseSingleType(ctx, batchItems, releaseType, this.ReleaseOption);
                        result.MergeResult(batchResult);
                        // Removes exactly the batch just taken from the front of the list, so the
                        // loop ends once every permitted order has been handed over.
                        acrItems.RemoveRange(0, batchItems.Count);
                    }
                    num++;
                }
                // Only this call's result entries are passed to logging, not entries the caller's
                // OperationResult already held.
                this.OperationResult.MergeResult(result);
                this.BatchWriteLog(ctx, result);

                if (this.ReleaseOption.TaskProItem != null)
                {
                    this.ReleaseOption.TaskProItem.Message = string.Format(ResManager.LoadKDString("操作完成", "015094000017033", SubSystemType.MFG, new object[0]));
                    this.ReleaseOption.TaskProItem.ProgressValue = 99;
                }
            }
        }

		/// <summary>
		/// Builds one business-log record for each result entry that has a PKValue and a non-blank
		/// message, and marks that entry HadWriteLog. The description joins the entry Name, the
		/// localized "generated" word and the Message. The permission denials built in Excute set
		/// no PKValue, so they are not logged, and with no qualifying entry the log service is
		/// never called.
		/// </summary>
		private void BatchWriteLog(Context ctx, IOperationResult result)
		{
			List<LogObject> list = new List<LogObject>();
			foreach (OperateResult operateResult in result.OperateResult)
			{
				if (operateResult.PKValue != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(operateResult.Message))
				{
					string arg = ResManager.LoadKDString("生成", "0151515153565000014209", SubSystemType.MFG,new object[0]);
					string text = string.Format("{0}{1}{2}", Convert.ToString(operateResult.Name), arg, operateResult.Message);
					LogObject logObject = new LogObject();
					logObject.pkValue = Convert.ToString(operateResult.PKValue);
					logObject.Description = text;
					logObject.OperateName = ResManager.LoadKDString("投放", "015098000033571", SubSystemType.MFG,new object[0]);
					logObject.ObjectTypeId = "PLN_PLANORDER";
					logObject.SubSystemId = "PLN";
					logObject.Environment = OperatingEnvironment.Server;
					list.Add(logObject);
					operateResult.HadWriteLog = true;
				}
			}
			if (!ListUtils.IsEmpty(list))
			{
				ILogService logService = ServiceFactory.GetLogService(ctx);
				logService.BatchWriteLog(ctx, list);
			}
		}

		/// <summary>
		/// ReleaseFactory picks the release action for the type, and the type is recorded in
		/// ActionOption under "releaseType" before the call. The option object is shared, so this
		/// value is rewritten for every batch.
		/// </summary>
		private IOperationResult ReleaseSingleType(Context ctx, IEnumerable<DynamicObject> plItems, Enums.Enu_ReleaseType releaseType, ReleaseOption option)
		{
			AbstractBaseRelease baseRelease = ReleaseFactory.CreateReleaseAction(releaseType);
			option.ActionOption.SetVariableValue("releaseType", releaseType);
			return baseRelease.PlanOrderRelease(ctx, plItems, option);
		}

		/// <summary>
		/// Keeps only the PLCOBYENTRY rows whose matching BOM row is valid on the order's
		/// FirmStartDate; a plan row's CobyEntryId is matched to the BOM row's CopyEntryId.
		/// </summary>
		private void PLCobyTimeValidate(Context ctx, DynamicObject planItem)
		{
			DynamicObjectCollection dynamicObjectCollection = planItem["PLCOBYENTRY"] as DynamicObjectCollection;
			if (dynamicObjectCollection != null && dynamicObjectCollection.Count > 0)
			{
				IBomQueryService mfgservice = AppServiceContext.GetMFGService<IBomQueryService>();
				// The BOM lookup uses the order's BomId_Id, which defaults to 0 when missing.
				List<DynamicObject> bomCobyData = mfgservice.GetBomCobyData(ctx, new List<long>
				{
					Convert.ToInt64(planItem.GetDynamicValue("BomId_Id", 0L))
				});
				if (bomCobyData != null && bomCobyData.Count > 0)
				{
					List<long> list = new List<long>();
					// Collects the entry ids present before any removal; the list is not updated
					// as rows are removed below.
					for (int i = 0; i < dynamicObjectCollection.Count; i++)
					{
						DynamicObject dynamicObject = dynamicObjectCollection[i];
						list.Add(Convert.ToInt64(dynamicObject["CobyEntryId"]));
					}
					for (int j = 0; j < bomCobyData.Count; j++)
					{
						DynamicObject item = bomCobyData[j];
						if (list.Contains(item.GetDynamicObjectItemValue<long>("CopyEntryId", 0L)))
						{
							DateTime dynamicValue = planItem.GetDynamicValue<DateTime>("FirmStartDate", default(DateTime));
							// The window is EffectDate inclusive to ExpireDate exclusive, and
							// missing bounds default to open ends. A firm start equal to
							// ExpireDate drops the row, while one equal to EffectDate keeps it. A
							// missing FirmStartDate is DateTime.MinValue, so any set EffectDate
							// drops the row.
							if (dynamicValue < item.GetDynamicObjectItemValue<DateTime>("EffectDate", DateTime.MinValue) || dynamicValue >= item.GetDynamicObjectItemValue<DateTime>("ExpireDate", DateTime.MaxValue))
							{
								// Removes the first plan row whose CobyEntryId matches this BOM
								// row's CopyEntryId.
								dynamicObjectCollection.Remove(dynamicObjectCollection.Where((DynamicObject p) => Convert.ToInt64(p["CobyEntryId"]) == item.GetDynamicObjectItemValue<long>("CopyEntryId", 0L)).FirstOrDefault<DynamicObject>());
							}
						}
					}
				}
			}
		}
	}
}
