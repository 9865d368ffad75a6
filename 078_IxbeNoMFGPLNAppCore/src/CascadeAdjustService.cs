/*
 * Checks that order cascade-adjustment bills still agree with their reserve links, then rewrites
 * the affected orders and rebuilds those links. CascadeCreateChangeBill drives the main path: it
 * fetches the links and matches them row by row against BaseReserveQty, then parses the
 * material-list adjustments stored as XML on bill rows. Inside a new transaction it deletes the
 * links, runs a fixed list of adjustment actions, saves the bills and recreates the links. Parsed
 * rows and the analysis object travel to later steps as variables on the shared OperateOption. The
 * other public methods are helpers for usage formulas, calendar-shifted demand dates, order-status
 * filters and purchase-side SQL lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Transactions;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.Core.CascadeAdj;
using IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeCalcLogic;
using IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeLogic;
using Enums = IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// Holds no fields, so each call builds its own helpers, caches and actions from the Context
    /// and the arguments passed in.
    /// </summary>
    public class CascadeAdjustService : ICascadeAdjustService
    {
        /// <summary>
        /// Returns a successful, empty result when no bill carries AdjEntity rows. The order of
        /// steps matters. Links are read and matched before the transaction, deleted inside it
        /// before the actions run, and rebuilt only after the bills are saved. Problems are
        /// reported through ValidationErrors on the returned result instead of being thrown to the
        /// caller.
        /// </summary>
        public IOperationResult CascadeCreateChangeBill(Context ctx, IEnumerable<DynamicObject> lstCascadeBill, OperateOption option)
        {
            var result = new OperationResult();
            result.IsSuccess = true;
            if (ListUtils.IsEmpty(lstCascadeBill))
            {
                return result;
            }
            // Bills with an empty AdjEntity take no further part, although the link match below
            // still checks the full input list. ToList fixes the filtered set, so every later pass
            // enumerates the same bills.
            IEnumerable<DynamicObject> lstRealCascadeBill = lstCascadeBill.Where(p => !ListUtils.IsEmpty(p.GetDynamicValue<DynamicObjectCollection>("AdjEntity"))).ToList();
            if (ListUtils.IsEmpty(lstRealCascadeBill))
            {
                return result;
            }
            // The actions are built once and reused for every bill; each one already holds the
            // option on which the parsed adjustment rows are stored below.
            List<AbstractCascadeAdjustAction> lstAction = GetCascateUpdateAction(ctx, option);
            CascadeUpdateReserveLinkAction reserveAction = new CascadeUpdateReserveLinkAction(ctx);
            //获取关联的预留关系
            List<DynamicObject> lstAllLinks = reserveAction.GetReserveLinkForCascadeBill(ctx, lstRealCascadeBill);
            // Item2 maps each bill number to the Seq values of its failing rows. Each bill yields
            // one message line, and the call returns before anything is deleted or saved.
            if (!this.GetIsCascadeBillLinkMatch(ctx, lstCascadeBill, lstAllLinks).Item1)
            {
                var da = this.GetIsCascadeBillLinkMatch(ctx, lstCascadeBill, lstAllLinks).Item2;
                var sb = new StringBuilder();
                foreach (string key in da.Keys)
                {
                    var vals = da[key];
                    sb.AppendLine(string.Format("单据编号为{0}的第{1}行分录构建级联调整的预留关系己不存在，无法进行级联变更，请刷新！", key, string.Join(",", vals)));
                }
                result.IsSuccess = false;
                result.ValidationErrors.Add(new ValidationErrorInfo("FID", "FID", 0, 0, "FID", sb.ToString(), ResManager.LoadKDString("订单级联调整", "0151515151792000012649", SubSystemType.MFG), ErrorLevel.Error));
                return result;
            }
            //构建分析类
            CascadeCalDataManage calDataManage = new CascadeCalDataManage(ctx, lstAllLinks, false);

            #region 获取调整单中级联调整的数据
            FormMetadata ppbomAdjMeta = AppServiceContext.MetadataService.Load(ctx, "PLN_PPBOMADJUST") as FormMetadata;
            //获取待调整的行
            Dictionary<string, DynamicObject> dicAdjPPBomDataRow = new Dictionary<string, DynamicObject>();
            //用料清单分录ID为空,则代表新增的行
            Dictionary<string, DynamicObject> dicAdjNewPPBomDataRow = new Dictionary<string, DynamicObject>();
            // Both dictionaries are filled in place. Edited rows are keyed form
            // type||PPBomId||entry id, and new rows form type||PPBomId||RowId.
            GetPPBomAdjustDataFromXml(lstRealCascadeBill, ppbomAdjMeta, calDataManage, ref dicAdjPPBomDataRow, ref dicAdjNewPPBomDataRow);
            //将有效数据存储起来,以便后续使用
            option.SetVariableValue("dicAdjPPBomDataRow", dicAdjPPBomDataRow);
            //将新增的行存储起来
            option.SetVariableValue("dicAdjNewPPBomDataRow", dicAdjNewPPBomDataRow);
            option.SetVariableValue("calDataManage", calDataManage);
            #endregion

            try
            {
                //数据库层进行一次验证
                reserveAction.ValidatorLinkChange(lstCascadeBill, lstAllLinks, option);
                // RequiresNew gives the delete, save and relink their own transaction, apart from
                // any ambient one. Only the Complete call below commits it, so every early exit or
                // throw leaves the scope uncompleted. ValidatorLinkChange runs before this point,
                // so its throw reaches the generic catch with nothing deleted.
                using (KDTransactionScope transScope = new KDTransactionScope(TransactionScopeOption.RequiresNew))
                {
                    //级联调整只需要删除预留关系,最后重新生成新的预留关系
                    reserveAction.DeleteReserveLink(lstAllLinks.Select(p => p["Id"]).ToArray());
                    // ExcudeAction appends each action's success data to this shared list.
                    // Attaching the list to the result first lets the emptiness check below see
                    // those additions.
                    var lstSuccessData = new List<DynamicObject>();
                    result.SuccessDataEnity = lstSuccessData;
                    //加载相关的BOM级联调整的数据
                    foreach (DynamicObject cascadeBillData in lstRealCascadeBill)
                    {
                        DynamicObjectCollection rows = cascadeBillData["AdjEntity"] as DynamicObjectCollection;
                        if (ListUtils.IsEmpty(rows))
                        {
                            continue;
                        }
                        // rows.ToList hands the actions a separate list of the current AdjEntity
                        // rows.
                        ExcudeAction(cascadeBillData, rows.ToList(), lstAction, result, lstSuccessData);
                        // Once a bill's actions report errors, the remaining bills are not
                        // processed.
                        if (!result.IsSuccess && !ListUtils.IsEmpty(result.ValidationErrors))
                        {
                            break;
                        }
                    }
                    // Saving and relinking need both no errors and at least one row of success
                    // data. When the actions report nothing, no save happens and the scope is not
                    // completed, yet the result stays successful.
                    if (ListUtils.IsEmpty(result.ValidationErrors) && !ListUtils.IsEmpty(result.SuccessDataEnity))
                    {
                        AppServiceContext.SaveService.Save(ctx, lstRealCascadeBill.ToArray());
                        // Links are recreated after the save, so they are built from the saved
                        // bills; the old link Ids were removed at the start of the scope.
                        reserveAction.CascadeUpdateReserveLink(lstRealCascadeBill, lstAllLinks, option);
                        transScope.Complete();
                    }
                }
            }
            catch (TransactionAbortedException ex)
            {
                // An aborted transaction is reported with a fixed message about adjusted
                // quantities exceeding the linked upstream bill's quantity, not with the
                // exception's own text.
                result.IsSuccess = false;
                result.ValidationErrors.Add(new ValidationErrorInfo("FID", "FID", 0, 0, "FID", ResManager.LoadKDString("产生事务性错误，原因：单据调整数量超过其关联的上游单据数量(例如：销售订单调整数量超过其关联的上游预测单数量)！", "0151515151792000012648", SubSystemType.MFG),
                                                        ResManager.LoadKDString("订单级联调整", "0151515151792000012649", SubSystemType.MFG), ErrorLevel.Error));
            }
            catch (Exception ex)
            {
                // Any other exception becomes a validation error carrying its message and is also
                // logged. This includes a throw from ValidatorLinkChange or from an action.
                result.IsSuccess = false;
                result.ValidationErrors.Add(new ValidationErrorInfo("FID", "FID", 0, 0, "FID", ex.Message,
                                                       ResManager.LoadKDString("订单级联调整", "0151515151792000012649", SubSystemType.MFG), ErrorLevel.Error));
                LoggerWithContext.Error(ctx, "PLN", "IxbeNo.MFG.PLN.App.Core.CascadeAdjustService,Call Method (CascadeCreateChangeBill)", ex);
            }

            // The sales-order flag refresh is queued on a worker only after success, once the
            // transaction block has ended. Its failures are logged in the callback and never reach
            // the returned result.
            if (result.IsSuccess && ListUtils.IsEmpty<ValidationErrorInfo>(result.ValidationErrors))
            {
                //级联调整完成后需要队列刷新一下销售订单的锁定或者手工调整的标识
                MainWorker.QuequeTask(ctx, delegate()
                {
                    this.UpdateSalOrderFlag(ctx, lstRealCascadeBill);
                }, delegate(AsynResult asynResult)
                {
                    if (!asynResult.Success && asynResult.Exception != null)
                    {
                        LoggerWithContext.Error(ctx, "PLN", "IxbeNo.MFG.PLN.App.Core.CascadeAdjustService,Call Method (UpdateSalOrderFlag)", asynResult.Exception);
                    }
                });

            }
            return result;
        }

        /// <summary>
        /// 订单级联调整计算
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="cascadeBill"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public IOperationResult CascadeAdjustCalculate(Context ctx, DynamicObject cascadeBill, OperateOption option)
        {
            // A fresh result is used only when no progress item exists for the task id. Otherwise
            // the progress item's own Result object is filled, so the outcome lands where that
            // item keeps it.
            IOperationResult result = new OperationResult();
            CascadeCalUpdateBill updateBill = new CascadeCalUpdateBill(ctx);
            string cascadeId = cascadeBill["Id"].ToString();
            string taskId = string.Empty;
            option.TryGetVariableValue("__TASKID__", out taskId);
            ITaskProgressService taskProgressService = AppServiceContext.GetService<ITaskProgressService>();
            TaskProgressItem taskItem = taskProgressService.GetTaskProgress(ctx, taskId);
            if (taskItem == null)
            {
                taskItem = new TaskProgressItem();
            }
            else
            {
                result = taskItem.Result;
            }
            try
            {
                // Progress moves to 10 before the calculation and to 99 in the finally block,
                // which also runs when the catch returns early.
                taskItem.ProgressValue = 10;
                // The calculation's FuncResult is copied onto the result and the input bill
                // becomes its success data; the calculation's own IsSuccess and errors are not
                // merged here.
                IOperationResult saveResult = updateBill.CascadeCalBill(cascadeBill, option);
                result.SuccessDataEnity = new List<DynamicObject>() { cascadeBill };
                result.FuncResult = saveResult.FuncResult;

            }
            catch (Exception ex)
            {
                // An exception becomes one error keyed by the bill Id, with text formatted by
                // MFGExceptionUtil, and the method returns after the finally block.
                result.IsSuccess = false;
                result.ValidationErrors.Add(new ValidationErrorInfo(
                            string.Empty, cascadeId, 0, 0, cascadeId,
                            MFGExceptionUtil.FormatException(ex),
                            "CascadeAdjustCalculate", ErrorLevel.Error));
                return result;
            }
            finally
            {
                if (taskItem != null)
                {
                    taskItem.ProgressValue = 99;
                }
            }
            return result;
        }

        /// <summary>
        /// 验证预留与级联关系调整匹配关系
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="cascadeBill"></param>
        /// <param name="lstReserveLink"></param>
        /// <returns></returns>
        public Tuple<bool, List<int>> GetValidatorCascadeReserveMatch(Context ctx, DynamicObject cascadeBill, List<DynamicObject> lstReserveLink)
        {
            // Returns whether the TreeEntity quantities of the bill agree with the reserve links,
            // plus the Seq values of rows that do not. A null bill counts as a match. So does an
            // empty link list when no row points at a reserve entry.
            bool result = true;
            var errorOrderNoList = new List<int>();
            var errorResultsEntry = new Tuple<bool, List<int>>(result, errorOrderNoList);
            if (cascadeBill == null)
            {
                return errorResultsEntry;
            }
            DynamicObjectCollection welEntryEntitys = cascadeBill["TreeEntity"] as DynamicObjectCollection;
            // If any row points at a reserve entry while no links were supplied, the bill fails at
            // once. The Seq of every such row is returned, and no quantity is compared.
            if (welEntryEntitys.Any(p => p.GetDynamicValue<long>("ReserveEntryId", 0) > 0 && ListUtils.IsEmpty(lstReserveLink)))
            {
                result = false;
                foreach (DynamicObject entryRow in welEntryEntitys)
                {
                    var reserveEntryId = entryRow.GetDynamicValue<long>("ReserveEntryId", 0);
                    if (reserveEntryId > 0)//有预留关系
                    {
                        var materialSeqID = entryRow.GetDynamicValue<int>("Seq", 0);
                        errorOrderNoList.Add(materialSeqID);
                    }
                }
                return new Tuple<bool, List<int>>(result, errorOrderNoList);
            }
            if (ListUtils.IsEmpty(lstReserveLink))
            {
                return errorResultsEntry;
            }
            // Top-level rows from these forms are checked against links grouped by supply;
            // top-level rows from any other form are checked against links grouped by demand.
            Dictionary<string, string> formList = new Dictionary<string, string>();
            formList.Add("PLN_PLANORDER", "PLN_PLANORDER");
            formList.Add("PRD_MO", "PRD_PPBOM");
            formList.Add("SUB_SUBREQORDER", "SUB_PPBOM");
            // 获取预留关系中需求的信息
            Dictionary<long, DynamicObject> linkDemands = lstReserveLink.SelectMany(d => d.GetDynamicValue<DynamicObjectCollection>("Entity"))   // 获取主供应数据的需求信息
            .Where(p => p.GetDynamicValue<long>("Id") > 0).ToDictionary(d => d.GetDynamicValue<long>("Id"));
            // linkDemands, built just above, indexes every link's Entity rows by Id, and
            // ToDictionary throws if an Id repeats. The cache regroups the same links by key so
            // that top-level rows can be matched by formId||interId||entryId.
            ReserveLinkCacheManage cacheMamage = new ReserveLinkCacheManage(lstReserveLink.Select(p => new ReserveLinkView(p)).ToList());
            #region 验证单据的数量和预留关系中主供应的数量是否一致,不一致则返回false
            foreach (DynamicObject entryRow in welEntryEntitys)
            {
                var materialSeqID = entryRow.GetDynamicValue<int>("Seq", 0);
                // Rows without a ParentRowId are compared with the summed supply on their key.
                // Rows with a parent are compared with the single link entry named by
                // ReserveEntryId.
                string parentRowId = entryRow.GetDynamicValue<string>("ParentRowId", null);
                if (StringUtils.IsEmpty(parentRowId))
                {
                    var billFormId = entryRow.GetDynamicValue<string>("RelationFormId_Id", null);
                    var sourceBillInterId = entryRow.GetDynamicValue<string>("RelationInterId", null);
                    var sourceBillEntryId = entryRow.GetDynamicValue<string>("RelationEntryId", null);
                    // Example: form PRD_MO, inter id 100 and entry id 101 give the key
                    // PRD_MO||100||101, which must match the cache's key format exactly.
                    var sourceKey = String.Format("{0}||{1}||{2}", billFormId, sourceBillInterId, sourceBillEntryId);
                    var baseReserveQty = entryRow.GetDynamicValue<decimal>("BaseReserveQty", 0);
                    // Example: a row reserving 10 whose key groups supply entries of 6 and 4
                    // matches. Entries of 6 and 3 sum to 9 and mark the row as failed. A key
                    // absent from the cache is not treated as an error.
                    if (formList.Keys.Contains(billFormId))
                    {
                        List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> gbMergeDemands = null;
                        if (cacheMamage.ReserveDataGbSupplyInfos.TryGetValue(sourceKey, out gbMergeDemands))
                        {
                            var sumBaseSupplyQty = gbMergeDemands.Sum(p => p.Key.BaseSupplyQty);
                            if (baseReserveQty != sumBaseSupplyQty)
                            {
                                result = false;
                                errorOrderNoList.Add(materialSeqID);
                            }
                        }
                    }
                    else
                    {
                        List<ReserveLinkView> orderGroups = null;
                        if (cacheMamage.ReserveLinkDemandGroups.TryGetValue(sourceKey, out orderGroups))
                        {
                            // Only the first link in the demand group is used, summed over all of
                            // its entity rows.
                            var sumBaseSupplyQty = orderGroups.First().EntityList.Sum(p => p.BaseSupplyQty);
                            if (baseReserveQty != sumBaseSupplyQty)
                            {
                                result = false;
                                errorOrderNoList.Add(materialSeqID);
                            }
                        }
                    }
                }
                else
                {
                    // Child rows with ReserveEntryId 0 have no link and are skipped. A non-zero id
                    // missing from linkDemands marks the row as failed.
                    long reserveEntryId = entryRow.GetDynamicValue<long>("ReserveEntryId");
                    //有存在预留关系的,理论全部遍历完有关系就应该全部存在,如果有一条不满足的那么所有行都要重新生成
                    if (reserveEntryId != 0)
                    {
                        DynamicObject dymEntity = null;
                        if (linkDemands.TryGetValue(reserveEntryId, out dymEntity))
                        {
                            ReserveLinkView.Entity reserveEntity = new ReserveLinkView.Entity(dymEntity);
                            // For inventory supply, an exact match with the single entry passes.
                            // Otherwise the reserved quantity is compared with the total of the
                            // entries that GetSameInvReserveEntry returns for that entry. Example:
                            // reserved 8 against returned entries of 5 and 3 matches.
                            if (StringUtils.EqualsIgnoreCase(reserveEntity.SupplyFormID_Id, "STK_Inventory"))
                            {
                                var baseReserveQty = entryRow.GetDynamicValue<decimal>("BaseReserveQty", 0);
                                if (baseReserveQty == reserveEntity.BaseSupplyQty)
                                {
                                    continue;

                                }
                                //获取同仓的相应的预留数据
                                List<ReserveLinkView.Entity> sameData = CascadeCalReserveLink.GetSameInvReserveEntry(reserveEntity);
                                if (baseReserveQty != sameData.Sum(p => p.BaseSupplyQty))
                                {
                                    result = false;
                                    errorOrderNoList.Add(materialSeqID);
                                }
                            }
                            else
                            {
                                // Other supply types need exact equality between BaseReserveQty
                                // and BaseSupplyQty, read directly from the raw link row.
                                if (entryRow.GetDynamicValue<decimal>("BaseReserveQty", 0) != dymEntity.GetDynamicValue<decimal>("BaseSupplyQty", 0))
                                {
                                    result = false;
                                    errorOrderNoList.Add(materialSeqID);
                                }
                            }
                        }
                        else//预留关系没有相对的主供应数据
                        {
                            result = false;
                            errorOrderNoList.Add(materialSeqID);
                        }
                    }
                }
            }
            #endregion
            // Every failing row is collected, because this version does not stop at the first
            // mismatch.
            return new Tuple<bool, List<int>>(result, errorOrderNoList);
        }


        public bool ValidatorCascadeReserveMatch(Context ctx, DynamicObject cascadeBill, List<DynamicObject> lstReserveLink)
        {
            // Boolean counterpart of GetValidatorCascadeReserveMatch with the same checks and
            // empty-input rules, but it collects no Seq values.
            bool result = true;
            if (cascadeBill == null)
            {
                return result;
            }
            DynamicObjectCollection welEntryEntitys = cascadeBill["TreeEntity"] as DynamicObjectCollection;
            if (welEntryEntitys.Any(p => p.GetDynamicValue<long>("ReserveEntryId", 0) > 0 && ListUtils.IsEmpty(lstReserveLink)))
            {
                result = false;
                return result;
            }
            if (ListUtils.IsEmpty(lstReserveLink))
            {
                return result;
            }
            Dictionary<string, string> formList = new Dictionary<string, string>();
            formList.Add("PLN_PLANORDER", "PLN_PLANORDER");
            formList.Add("PRD_MO", "PRD_PPBOM");
            formList.Add("SUB_SUBREQORDER", "SUB_PPBOM");
            // 获取预留关系中需求的信息
            Dictionary<long, DynamicObject> linkDemands = lstReserveLink.SelectMany(d => d.GetDynamicValue<DynamicObjectCollection>("Entity"))   // 获取主供应数据的需求信息
            .Where(p => p.GetDynamicValue<long>("Id") > 0).ToDictionary(d => d.GetDynamicValue<long>("Id"));
            ReserveLinkCacheManage cacheMamage = new ReserveLinkCacheManage(lstReserveLink.Select(p => new ReserveLinkView(p)).ToList());
            #region 验证单据的数量和预留关系中主供应的数量是否一致,不一致则返回false
            foreach (DynamicObject entryRow in welEntryEntitys)
            {
                string parentRowId = entryRow.GetDynamicValue<string>("ParentRowId", null);
                if (StringUtils.IsEmpty(parentRowId))
                {
                    var billFormId = entryRow.GetDynamicValue<string>("RelationFormId_Id", null);
                    var sourceBillInterId = entryRow.GetDynamicValue<string>("RelationInterId", null);
                    var sourceBillEntryId = entryRow.GetDynamicValue<string>("RelationEntryId", null);
                    var sourceKey = String.Format("{0}||{1}||{2}", billFormId, sourceBillInterId, sourceBillEntryId);
                    var baseReserveQty = entryRow.GetDynamicValue<decimal>("BaseReserveQty", 0);
                    if (formList.Keys.Contains(billFormId))
                    {
                        List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> gbMergeDemands = null;
                        if (cacheMamage.ReserveDataGbSupplyInfos.TryGetValue(sourceKey, out gbMergeDemands))
                        {
                            var sumBaseSupplyQty = gbMergeDemands.Sum(p => p.Key.BaseSupplyQty);
                            if (baseReserveQty != sumBaseSupplyQty)
                            {
                                // A top-level mismatch clears the flag but the loop continues; the
                                // child-row failures below break out instead. Either way the
                                // method returns false.
                                result = false;
                            }
                        }
                    }
                    else
                    {
                        List<ReserveLinkView> orderGroups = null;
                        if (cacheMamage.ReserveLinkDemandGroups.TryGetValue(sourceKey, out orderGroups))
                        {
                            var sumBaseSupplyQty = orderGroups.First().EntityList.Sum(p => p.BaseSupplyQty);
                            if (baseReserveQty != sumBaseSupplyQty)
                            {
                                result = false;
                            }
                        }
                    }
                }
                else
                {
                    long reserveEntryId = entryRow.GetDynamicValue<long>("ReserveEntryId");
                    //有存在预留关系的,理论全部遍历完有关系就应该全部存在,如果有一条不满足的那么所有行都要重新生成
                    if (reserveEntryId != 0)
                    {
                        DynamicObject dymEntity = null;
                        if (linkDemands.TryGetValue(reserveEntryId, out dymEntity))
                        {
                            ReserveLinkView.Entity reserveEntity = new ReserveLinkView.Entity(dymEntity);
                            if (StringUtils.EqualsIgnoreCase(reserveEntity.SupplyFormID_Id, "STK_Inventory"))
                            {
                                var baseReserveQty = entryRow.GetDynamicValue<decimal>("BaseReserveQty", 0);
                                if (baseReserveQty == reserveEntity.BaseSupplyQty)
                                {
                                    continue;

                                }
                                //获取同仓的相应的预留数据
                                List<ReserveLinkView.Entity> sameData = CascadeCalReserveLink.GetSameInvReserveEntry(reserveEntity);
                                if (baseReserveQty != sameData.Sum(p => p.BaseSupplyQty))
                                {
                                    result = false;
                                    break;
                                }
                            }
                            else
                            {
                                if (entryRow.GetDynamicValue<decimal>("BaseReserveQty", 0) != dymEntity.GetDynamicValue<decimal>("BaseSupplyQty", 0))
                                {
                                    result = false;
                                    break;
                                }
                            }
                        }
                        else//预留关系没有相对的主供应数据
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }
            #endregion
            return result;
        }

        /// <summary>
        /// 计算标准用量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ppbomData"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public decimal CalStdQty(Context ctx, DynamicObject ppbomData, int row)
        {
            // Reads the PPBomEntry row at the given index, so an index outside the collection
            // throws. UseRate is stored as a percentage and divided by 100 below.
            DynamicObject rowData = ((ppbomData.GetDynamicValue<DynamicObjectCollection>("PPBomEntry"))as DynamicObjectCollection)[row];
            decimal stdQty = rowData.GetDynamicValue<decimal>("StdQty", 0);
            int dosageType = rowData.GetDynamicObjectItemValue<int>("DosageType", 0);
            int materialType = rowData.GetDynamicObjectItemValue<int>("MaterialType", 0);
            decimal numerator = rowData.GetDynamicValue<decimal>("Numerator");
            decimal denominator = rowData.GetDynamicValue<decimal>("Denominator");
            // A zero denominator is treated as 1, so the formulas never divide by zero.
            denominator = denominator == 0 ? 1 : denominator;
            var tqty = ppbomData.GetDynamicObjectItemValue<decimal>("FQty", 0);
            // 使用比例
            decimal useratio = rowData.GetDynamicValue<decimal>("UseRate", 0);
            useratio = useratio / 100;
            // Dosage type 1 gives an amount independent of the parent quantity FQty; types 2 and 3
            // scale by FQty; any other type keeps the stored StdQty. Example: type 2 with FQty
            // 100, UseRate 50, numerator 2 and denominator 1 gives 100 * 0.5 * 2 / 1 = 100.
            if (materialType == 2)//虚拟件
            {
                stdQty = 0;
            }
            else
            {
                switch (dosageType)
                {
                    case 1:
                        stdQty = ((useratio * numerator) / denominator);
                        break;
                    case 2:
                    case 3:
                        stdQty = (tqty * useratio * numerator) / denominator;
                        break;
                }
            }
            // 使用比例不为1时按单位精度多保留一位舍入
            if (useratio != 1)
            {
                // When UseRate is not 100, the value is rounded to one more decimal place than the
                // unit precision, so precision 2 turns 33.33333 into 33.333. At UseRate 100 the
                // unrounded value is returned.
                long precision = this.GetUnitPersion(ctx, rowData);
                return MathUtil.Round(stdQty, Convert.ToInt32(precision) + 1, RoundMode.Round);
            }
            return stdQty;
        }

        /// <summary>
        /// 计算子项物料需求
        /// </summary>
        /// <param name="ppbomData"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public decimal CalNeedQty(Context ctx, DynamicObject ppbomData, int row)
        {
            // Uses the same row access and denominator rule as CalStdQty and adds the scrap terms.
            // The loss formula comes from the engineering system parameter of the production
            // organization and defaults to the standard formula.
            DynamicObject rowData = ((ppbomData.GetDynamicValue<DynamicObjectCollection>("PPBomEntry")) as DynamicObjectCollection)[row];
            decimal mustQty = rowData.GetDynamicValue<decimal>("MustQty", 0);
            //FPrdOrgId_Id 委外申请单没有供应组织,用生产组织
            var orgId = ppbomData.GetDynamicValue<long>("FPrdOrgId_Id", 0L);
            // 损耗计算公式参数
            Enums.Enu_ScrapRateType sysParaLoseFormula = (Enums.Enu_ScrapRateType)AppServiceContext.CommonService.GetSystemProfile<int>(ctx, orgId, "MFG_EngParameter", "LossFormula", (int)Enums.Enu_ScrapRateType.StandScrapRate);
            int dosageType = rowData.GetDynamicValue<int>("DosageType", 0);
            int materialType = rowData.GetDynamicValue<int>("MaterialType", 0);
            decimal numerator = rowData.GetDynamicValue<decimal>("Numerator", 0);
            decimal denominator = rowData.GetDynamicValue<decimal>("Denominator", 0);
            denominator = denominator == 0 ? 1 : denominator;
            // 损耗率
            decimal scrapRate = rowData.GetDynamicValue<decimal>("ScrapRate", 0);
            scrapRate = scrapRate / 100;
            decimal fixedScrapQty = rowData.GetDynamicValue<decimal>("FixScrapQty", 0);
            // 使用比例
            decimal useratio = rowData.GetDynamicValue<decimal>("UseRate", 0);
            useratio = useratio / 100;
            var qty = ppbomData.GetDynamicValue<decimal>("FQty", 0);
            // In this branch the result is 0 with no scrap added, so FixScrapQty is not applied
            // either.
            if (materialType == 2 || useratio == 0 || numerator == 0)//虚拟件,使用比例为0或者分子为0,物料需求为0
            {
                mustQty = 0;
            }
            else
            {
                switch (dosageType)
                {
                    case 1:
                        // 损耗公式为损耗率分子
                        if (sysParaLoseFormula == Enums.Enu_ScrapRateType.DenominatorScrapRate)
                        {
                            // Type 1 uses the same two scrap formulas as types 2 and 3, but
                            // without the parent quantity FQty.
                            mustQty = (useratio * numerator) / (denominator * (1 - scrapRate)) + fixedScrapQty;
                        }
                        else
                        {
                            mustQty = (useratio * (1 + scrapRate) * numerator) / denominator + fixedScrapQty;
                        }
                        break;
                    case 2:
                    case 3:
                        if (sysParaLoseFormula == Enums.Enu_ScrapRateType.DenominatorScrapRate)
                        {
                            // The denominator formula divides by (1 - scrap). Example: FQty 100,
                            // UseRate 100, ScrapRate 10, numerator 1, denominator 1 and fixed
                            // scrap 2 give 100 / 0.9 + 2 = 113.11…. A ScrapRate of 100 would
                            // divide by zero and throw.
                            mustQty = (qty * useratio * numerator) / (denominator * (1 - scrapRate)) + fixedScrapQty;
                        }
                        else
                        {
                            // The standard formula multiplies by (1 + scrap), so the same inputs
                            // give 100 * 1.1 + 2 = 112.
                            mustQty = ((qty * useratio * (1 + scrapRate) * numerator) / denominator) + fixedScrapQty;
                        }
                        break;
                }
            }
            // 使用比例不为1时按单位精度多保留一位舍入
            if (useratio != 1)
            {
                // Rounding follows CalStdQty: one decimal beyond the unit precision when UseRate
                // is not 100. The examples above use UseRate 100 and stay unrounded.
                long precision = this.GetUnitPersion(ctx, rowData);
                return MathUtil.Round(mustQty, Convert.ToInt32(precision) + 1, RoundMode.Round);
            }
            return mustQty;
        }

        /// <summary>
        /// Gathers the serialized material-list adjustments held in each TreeEntity row's
        /// PPBomAdjustObj. It deserializes them with a serializer built from the PLN_PPBOMADJUST
        /// business info and passes each one to AnalysisPPbomChangData, which fills the two
        /// dictionaries.
        /// </summary>
        private void GetPPBomAdjustDataFromXml(IEnumerable<DynamicObject> lstCascadeBill, FormMetadata ppbomAdjMeta, CascadeCalDataManage calDataManage, ref Dictionary<string, DynamicObject> dicAdjPPBomDataRow, ref Dictionary<string, DynamicObject> dicAdjNewPPBomDataRow)
        {
            var lstPPBomXmlValue = new List<string>();
            foreach (DynamicObject cascadeBill in lstCascadeBill)
            {
                var adjEntity = cascadeBill["TreeEntity"] as DynamicObjectCollection;
                // An empty TreeEntity on any bill returns at once, so nothing gathered so far is
                // analysed and later bills are not read.
                if (ListUtils.IsEmpty(adjEntity))
                {
                    return;
                }
                foreach (DynamicObject adjRow in adjEntity)
                {
                    var adjObj = adjRow.GetDynamicValue<string>("PPBomAdjustObj", null);
                    // Blank or whitespace values are skipped, so rows without an adjustment
                    // contribute nothing.
                    if (!string.IsNullOrWhiteSpace(adjObj))
                    {
                        var rowId = adjRow.GetDynamicValue<string>("RowId", null);
                        lstPPBomXmlValue.Add(adjObj);
                    }
                }
            }
            if (ListUtils.IsEmpty(lstPPBomXmlValue))
            {
                return;
            }
            DcxmlSerializer serializer = MFGToolsUtil.GetXmlSerializer(ppbomAdjMeta.BusinessInfo);
            var lstPPbomData = new List<DynamicObject>();
            foreach (string xml in lstPPBomXmlValue)
            {
                // A deserialized value that is not a DynamicObject becomes null, which
                // AnalysisPPbomChangData returns on without effect.
                var ppbomAdjData = serializer.DeserializeFromString(xml, null) as DynamicObject;
                lstPPbomData.Add(ppbomAdjData);
            }
            foreach (DynamicObject data in lstPPbomData)
            {
                AnalysisPPbomChangData(data, calDataManage, ref dicAdjPPBomDataRow, ref dicAdjNewPPBomDataRow);
            }
            lstPPBomXmlValue.Clear();
        }

        /// <summary>
        /// Sorts adjustment rows into edited rows whose quantity-defining fields changed and newly
        /// added rows. Edited rows are compared with the original entry that calDataManage holds
        /// for the same form type, PPBomId and entry id.
        /// </summary>
        private void AnalysisPPbomChangData(DynamicObject adjustPPomData, CascadeCalDataManage calDataManage, ref Dictionary<string, DynamicObject> dicAdjPPBomDataRow, ref Dictionary<string, DynamicObject> dicAdjNewPPBomDataRow)
        {
            if (adjustPPomData == null)
            {
                return;
            }
            string keyString = "{0}||{1}||{2}";
            DynamicObjectCollection entryEntitys = adjustPPomData["PPBomEntry"] as DynamicObjectCollection;
            foreach (DynamicObject adjRow in entryEntitys)
            {
                var entryID = adjRow.GetDynamicValue<long>("PPBomEntryId", 0);
                if (entryID > 0)//编辑行
                {
                    var orginSrcType = adjRow.GetDynamicValue<string>("FPPBomType_Id", null);
                    var srcType = adjRow.GetDynamicValue<string>("FPPBomType_Id", null);
                    var srcId = adjRow.GetDynamicValue<string>("PPBomId", null);
                    var key = string.Format(keyString, orginSrcType, srcId, entryID);
                    var oldBillData = calDataManage.GetBillDataFromCache(new ReserveQueryBillInfo(srcType, srcId, entryID.ToString()));
                    var baseNumerator = oldBillData.GetDynamicValue<decimal>("BaseNumerator", 0);
                    var baseNumerator1 = adjRow.GetDynamicValue<decimal>("BaseNumerator", 0);
                    var baseDenominator = oldBillData.GetDynamicValue<decimal>("BaseDenominator", 0);
                    var baseDenominator1 = adjRow.GetDynamicValue<decimal>("BaseDenominator", 0);
                    var scrapRate = oldBillData.GetDynamicValue<decimal>("ScrapRate", 0);
                    var scrapRate1 = adjRow.GetDynamicValue<decimal>("ScrapRate", 0);
                    var baseFixScrapQty = oldBillData.GetDynamicValue<decimal>("BaseFixScrapQty", 0);
                    var baseFixScrapqty1 = adjRow.GetDynamicValue<decimal>("BaseFixScrapQTY", 0);
                    // Only base numerator, base denominator, scrap rate and base fixed scrap
                    // quantity count as changes. Example: a numerator going from 1 to 2 records
                    // the row, while a row whose only change is UseRate is left out.
                    if (baseNumerator != baseNumerator1
                        || baseDenominator != baseDenominator1
                        || scrapRate != scrapRate1
                        || baseFixScrapQty != baseFixScrapqty1)
                    {
                        // Indexer assignment lets a later row with the same key replace an earlier
                        // one instead of throwing.
                        dicAdjPPBomDataRow[key] = adjRow;
                    }
                }
                else//新增的行
                {
                    // New rows have no entry id, so RowId takes its place in the key. New rows are
                    // recorded whatever their values.
                    var key = string.Format(keyString, adjRow.GetDynamicValue<string>("FPPBomType_Id", null), adjRow.GetDynamicValue<string>("PPBomId", null), adjRow.GetDynamicValue<string>("RowId", null));
                    dicAdjNewPPBomDataRow[key] = adjRow;
                }
            }
        }

        /// <summary>
        /// 获取单位精度
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rowData"></param>
        /// <returns></returns>
        private long GetUnitPersion(Context ctx, DynamicObject rowData)
        {
            // Returns the decimal precision of the row's unit. When the unit object is not loaded,
            // it is fetched from BD_UNIT by UnitID_Id. With no unit id the precision stays 0, so
            // the rounding callers keep one decimal place.
            long precision = 0;
            DynamicObject unit = rowData.GetDynamicValue<DynamicObject>("UnitID", null);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(unit))
            {
                long unitId = rowData.GetDynamicValue<long>("UnitID_Id", 0);
                if (unitId != 0)
                {
                    FormMetadata meta = AppServiceContext.MetadataService.Load(ctx, "BD_UNIT") as FormMetadata;
                    // Precision is read from the first unit loaded for that id.
                    unit = AppServiceContext.ViewService.Load(ctx, new object[] { unitId }, meta.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
                    precision = unit.GetDynamicValue<long>("Precision", 0);
                }
            }
            else
            {
                precision = rowData.GetDynamicValue<DynamicObject>("UnitID").GetDynamicValue<long>("Precision", 0);
            }
            return precision;
        }

        /// <summary>
        /// 级联获取订单交货日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="parentBillData"></param>
        /// <param name="demandBillData"></param>
        /// <param name="newPlanStartDate"></param>
        /// <param name="sysDateTime"></param>
        /// <returns></returns>
        public DateTime GetChildDemandDate(Context ctx, DynamicObject parentBillData, DynamicObject demandBillData, DateTime newPlanStartDate, DateTime sysDateTime)
        {
            // Shifts a child's demand date by as many work-calendar entries as the parent's plan
            // start has moved. The calendar belongs to the demand organization. If there is no
            // calendar, or no calendar entry for either start date, newPlanStartDate is returned
            // unchanged.
            DateTime transDate = newPlanStartDate;
            WorkCalDataView calendar = (WorkCalDataView)this.GetWorkCalendarData(ctx, demandBillData);
            if (calendar == null)
            {
                return transDate;
            }
            DateTime planStartDatae = newPlanStartDate;
            DateTime parentDate = parentBillData.GetDynamicValue<DateTime>("PlanStartDate", default(DateTime));
            CalendarCacheObject cachedObject = MFGCalendarHelperUtil.LoadCalendarCacheObject(ctx, calendar.Id, false);
            // 计划开工日期、父项物料需求日期
            DynamicObject workDataDyo = null, parentDateyo = null;
            cachedObject.TryGetWorkDateEntityRow(planStartDatae.Date, out workDataDyo);
            cachedObject.TryGetWorkDateEntityRow(parentDate, out parentDateyo);
            if (ObjectUtils.IsNullOrEmpty(workDataDyo) || ObjectUtils.IsNullOrEmpty(parentDateyo))
            {
                return transDate;
            }
            // 日历内码之差
            long currInterTisk = ((WorkCalCustomBillView.WorkCalData)workDataDyo).InterId;
            long parentInterTisk = ((WorkCalCustomBillView.WorkCalData)parentDateyo).InterId;
            // Example: the new start at calendar InterId 105 and the parent's current plan start
            // at 100 give diff 5; a demand date at InterId 200 then moves to the day stored at
            // InterId 205.
            long diff = currInterTisk - parentInterTisk;
            // If the demand date itself has no calendar entry, newPlanStartDate is returned.
            if (cachedObject.TryGetWorkDateEntityRow(demandBillData.GetDynamicValue<DateTime>("DemandDate", default(DateTime)), out workDataDyo))
            {
                WorkCalCustomBillView.WorkCalData wdata = (WorkCalCustomBillView.WorkCalData)workDataDyo;
                long dInterId = wdata.InterId + diff;
                DynamicObject dateEntity = null;
                cachedObject.TryGetDateEntityRowByInterId(dInterId, out dateEntity);
                WorkCalCustomBillView.WorkCalData txData = (WorkCalCustomBillView.WorkCalData)dateEntity;
                transDate = Convert.ToDateTime(txData.Day).Date + planStartDatae.TimeOfDay;
                // The result keeps only the date part and is raised to sysDateTime's date when it
                // falls earlier.
                transDate = transDate.Date < sysDateTime.Date ? sysDateTime.Date : transDate.Date;
            }
            return transDate;
        }

        /// <summary>
        /// 源单为采购申请订单的待计算数据
        /// </summary>
        /// <param name="lstPoEntryId"></param>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public List<DynamicObject> GetPOSrcSubOrderInfo(Context ctx, List<long> lstPoEntryId)
        {
            //获取采购申请订单的信息
            List<DynamicObject> lstSubReqEntrys = new List<DynamicObject>();
            // Maps purchase order entry ids to subcontract request orders and their entries
            // through FPURORDERENTRYID. An empty list returns an empty result without running a
            // query.
            if (ListUtils.IsEmpty(lstPoEntryId))
            {
                return lstSubReqEntrys;
            }
            StringBuilder querySql = new StringBuilder();
            // The ids are de-duplicated, and GetSqlWithCardinality supplies the joined table
            // expression for @FID, sized by the distinct count; the same distinct ids are bound
            // below.
            string IdSqlIn = StringUtils.GetSqlWithCardinality(lstPoEntryId.Distinct().Count(), "@FID");
            querySql.AppendLine(" select a.FPURORDERENTRYID AS POENTRYID,a.fid AS SUBORDERID,a.fentryid AS SUBORDERENTRYID from t_sub_reqorderentry_a  a ");
            querySql.AppendFormat(" INNER JOIN {0} T ON a.FPURORDERENTRYID=T.FID   ", IdSqlIn);
            SqlParam[] sqlParams = {  
                    new SqlParam("@FID", KDDbType.udt_inttable, lstPoEntryId.Distinct().ToArray()),
                };
            lstSubReqEntrys = AppServiceContext.DBService.ExecuteDynamicObject(ctx, querySql.ToString(), null, null, System.Data.CommandType.Text, sqlParams).ToList();
            return lstSubReqEntrys;
        }

        /// <summary>
        /// 获取采购订单关联的采购申请信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstPoEntryIds"></param>
        /// <returns></returns>
        public List<DynamicObject> GetPurRequisitionInfo(Context ctx, List<long> lstPoEntryIds)
        {
            //获取采购申请订单的信息
            List<DynamicObject> lstPoToRequisitionInfo = new List<DynamicObject>();
            // Reads purchase order link rows whose source table is the requisition entry table and
            // returns each PO entry with its requisition bill id and entry id. A PO entry linked
            // to several requisition entries yields several rows, and an empty list runs no query.
            if (ListUtils.IsEmpty(lstPoEntryIds))
            {
                return lstPoToRequisitionInfo;
            }
            string IdSqlIn = StringUtils.GetSqlWithCardinality(lstPoEntryIds.Distinct().Count(), "@FID");
            string queryPurReq = string.Format(@"select t1.FENTRYID AS POENTRYID,t1.FSBILLID AS PURREQID,t1.FSID AS PURREQENTRYID from T_PUR_POORDERENTRY_LK t1
inner join {0} tm on tm.fid=t1.fentryid
where t1.FSTABLENAME='T_PUR_ReqEntry'", IdSqlIn);
            lstPoToRequisitionInfo = AppServiceContext.DBService.ExecuteDynamicObject(ctx, queryPurReq, null, null, System.Data.CommandType.Text, new SqlParam[]{
                    new SqlParam("@FID", KDDbType.udt_inttable, lstPoEntryIds.Distinct().ToArray()),
                }).ToList();
            return lstPoToRequisitionInfo;

        }

        /// <summary>
        /// 获取对象日历数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="demandBillData">需求单据数据</param>
        /// <returns>日历数据</returns>
        private DynamicObject GetWorkCalendarData(Context ctx, DynamicObject demandBillData)
        {
            // The calendar is looked up at organization level for DemandOrgId_Id; a missing org id
            // passes 0.
            DynamicObject calendar = null;
            ICalendarService calendarService = AppServiceContext.GetMFGService<ICalendarService>();
            calendar = calendarService.GetWorkCalendarData(ctx, demandBillData.GetDynamicValue<long>("DemandOrgId_Id", 0),
                                                           Enums.Enu_CalendarOwnerLayerType.KdOrgan);
            return calendar;
        }


        /// <summary>
        /// 级联调整后需要更新销售订单上的锁定或者手工调整标识
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstCascadeBill"></param>
        private void UpdateSalOrderFlag(Context ctx, IEnumerable<DynamicObject> lstCascadeBill)
        {
            // Runs on the worker task that CascadeCreateChangeBill queues after a successful
            // adjustment.
            if (ListUtils.IsEmpty(lstCascadeBill))
            {
                return;
            }
            List<long> lstRelationEntryIds = new List<long>();
            foreach (DynamicObject cascadeBill in lstCascadeBill)
            {
                DynamicObjectCollection treeEntity = cascadeBill["TreeEntity"] as DynamicObjectCollection;
                foreach (DynamicObject entryRow in treeEntity)
                {
                    // Only rows related to SAL_SaleOrder, matched ignoring case, contribute their
                    // RelationEntryId. Duplicates are kept, and a missing id adds 0.
                    if (StringUtils.EqualsIgnoreCase(entryRow.GetDynamicValue<string>("RelationFormId_Id", null), "SAL_SaleOrder"))
                    {
                        lstRelationEntryIds.Add(entryRow.GetDynamicValue<long>("RelationEntryId", 0));
                    }
                }
            }
            if (!ListUtils.IsEmpty(lstRelationEntryIds))
            {
                // One service call covers all collected entries; when none were collected, no call
                // is made.
                IReserveLinkQueryService reserveService = AppServiceContext.GetService<IReserveLinkQueryService>();
                reserveService.UpdateSoLockOrManualReserveFlagAndQty(ctx, lstRelationEntryIds);
            }
        }

        /// <summary>
        /// 获取需要进行级联处理的业务
        /// </summary>
        /// <returns>执行动作的集合</returns>
        private List<AbstractCascadeAdjustAction> GetCascateUpdateAction(Context ctx, OperateOption option)
        {
            // The list order is the execution order. ExcudeAction runs the sub action before the
            // add action for each bill and stops at the first error. Each action receives the same
            // option, which carries the parsed adjustment rows.
            List<AbstractCascadeAdjustAction> lstAction = new List<AbstractCascadeAdjustAction>();
            lstAction.Add(new CascadeSubDecoratorcAction(ctx));//调整工单子项物料的信息
            lstAction.Add(new CascadeAddDecoratorcAction(ctx));//调整工单子项物料的信息
            lstAction.ForEach(p => p.SetBizOperateOption(option));
            return lstAction;
        }

        private void ExcudeAction(DynamicObject cascadeBillData, List<DynamicObject> lstAdjRows, List<AbstractCascadeAdjustAction> lstAction, IOperationResult operationResult, List<DynamicObject> lstSuccessData)
        {
            // Merges each action's result into the shared operation result, then tests the merged
            // errors. Errors from an earlier action therefore stop this loop too. An action's
            // success data is kept only if no errors exist after its merge.
            IOperationResult result;
            foreach (AbstractCascadeAdjustAction action in lstAction)
            {
                result = action.Excute(cascadeBillData, lstAdjRows);
                operationResult.MergeResult(result);
                if (!ListUtils.IsEmpty(operationResult.ValidationErrors))
                {
                    operationResult.IsSuccess = false;
                    break;
                }
                if (!ListUtils.IsEmpty(result.SuccessDataEnity))
                {
                    lstSuccessData.AddRange(result.SuccessDataEnity);
                }
            }
        }
        private Tuple<bool, Dictionary<string, List<int>>> GetIsCascadeBillLinkMatch(Context ctx, IEnumerable<DynamicObject> lstCascadeBill, List<DynamicObject> lstAllLinks)
        {
            // Runs the row-level match for every bill, including bills without AdjEntity rows, and
            // groups failing Seq values by BillNo. Bills that share a number have their lists
            // appended, and the flag is false when any bill fails.
            bool result = true;
            List<bool> lstBool = new List<bool>();
            Dictionary<string, List<int>> errorResults = new Dictionary<string, List<int>>();
            foreach (DynamicObject cascadeBill in lstCascadeBill)
            {
                string tempBillNO = cascadeBill.GetDynamicValue<string>("BillNo", null);
                bool billLinkMatched = this.GetValidatorCascadeReserveMatch(ctx, cascadeBill, lstAllLinks).Item1;
                lstBool.Add(billLinkMatched);
                if (!billLinkMatched)
                {
                    List<int> errorList = this.GetValidatorCascadeReserveMatch(ctx, cascadeBill, lstAllLinks).Item2;
                    if (!errorResults.Keys.Contains(tempBillNO))
                    {
                        errorResults.Add(tempBillNO, errorList);
                    }
                    else
                    {
                        errorResults[tempBillNO].AddRange(errorList);
                    }
                }
            }
            if (lstBool.Contains(false))
            {
                result = false;
            }
            return new Tuple<bool, Dictionary<string, List<int>>>(result, errorResults);
        }
        /// <summary>
        /// 级联调整验证供需关系和单据数量的匹配
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstCascadeBill"></param>
        /// <param name="lstAllLinks"></param>
        /// <returns></returns>
        private bool IsCascadeBillLinkMatch(Context ctx, IEnumerable<DynamicObject> lstCascadeBill, List<DynamicObject> lstAllLinks)
        {
            // Boolean form over all bills that stops at the first bill failing
            // ValidatorCascadeReserveMatch; an empty list gives true.
            bool result = true;
            foreach (DynamicObject cascadeBill in lstCascadeBill)
            {
                result = ValidatorCascadeReserveMatch(ctx, cascadeBill, lstAllLinks);
                if (!result)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 验证订单调整预留是否有变更
        /// 确认是否校验计划订单替代物料的关系
        /// </summary>
        /// <since>2022-01-11</since>
        public IOperationResult ValidatorReserveData(Context ctx, List<long> lstMaterialId, OperateOption option)
        {
            // Reports failure when the reserve analysis service finds exception groups for the
            // given materials; an empty material list succeeds without calling it.
            IOperationResult result = new OperationResult();
            result.IsSuccess = true;
            if (ListUtils.IsEmpty(lstMaterialId))
            {
                return result;
            }
            IReserveDataAnalysisService service = AppServiceContext.GetService<IReserveDataAnalysisService>();
            ReserveDataAnalysisOption queryOption = new ReserveDataAnalysisOption();
            queryOption.MaterialIds = lstMaterialId;
            if (option == null)
            {
                option = OperateOption.Create();
            }
            // The service's result replaces the local one, so its errors and FuncResult reach the
            // caller. IsSuccess is then set from whether FuncResult holds any groups.
            result = service.GetReserveExceptData(ctx, queryOption, option);
            List<Tuple<DynamicObject, DynamicObjectCollection>> lstReserveGroup = result.FuncResult as List<Tuple<DynamicObject, DynamicObjectCollection>>;
            if (ListUtils.IsEmpty(lstReserveGroup))
            {
                result.IsSuccess = true;
            }
            else
            {
                result.IsSuccess = false;
            }
            return result;
        }
        /// <summary>
        /// 查询状态为5、6、7的生产订单分录、委外订单分录及其用料清单
        /// </summary>
        /// <param name="moEntryIds"></param>
        /// <param name="subEntryIds"></param>
        /// <param name="moPPbomIds"></param>
        /// <param name="subPPbomIds"></param>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public List<Kingdee.BOS.Orm.DataEntity.DynamicObject> GetFinishMoOrSubEntryId(List<long> moEntryIds, List<long> subEntryIds, List<long> moPPbomIds, List<long> subPPbomIds, Context ctx)
        {
            // Returns FORMID and ENTRYID rows for the given ids whose order status is 5, 6 or 7,
            // combining up to four SELECTs with UNION ALL. When all four lists are empty, it
            // returns an empty list without a query.
            var lstNoFinishMoOrSubEntrys = new List<DynamicObject>();
            if (ListUtils.IsEmpty(moEntryIds)
                && ListUtils.IsEmpty(subEntryIds)
                && ListUtils.IsEmpty(moPPbomIds)
                && ListUtils.IsEmpty(subPPbomIds))
            {
                return lstNoFinishMoOrSubEntrys;
            }
            StringBuilder queryOperatePlanSql = new StringBuilder();
            List<SqlParam> lstParams = new List<SqlParam>();
            if (!ListUtils.IsEmpty(moEntryIds))
            {
                moEntryIds = moEntryIds.Distinct().ToList();
                // Production order entries take their status from T_PRD_MOENTRY_A.
                queryOperatePlanSql.AppendLine(" SELECT 'PRD_MO' AS FORMID,T1.FENTRYID as ENTRYID FROM T_PRD_MOENTRY T1");
                queryOperatePlanSql.AppendLine(" INNER JOIN T_PRD_MOENTRY_A T2 ON T1.FENTRYID=T2.FENTRYID");
                queryOperatePlanSql.AppendFormat(" INNER JOIN {0} TT ON TT.FID=T1.FENTRYID ", StringUtils.GetSqlWithCardinality(moEntryIds.Count, "@moEntryIds")).AppendLine();
                queryOperatePlanSql.AppendLine(" WHERE T2.FSTATUS IN('5','6','7')");
                lstParams.Add(new SqlParam("moEntryIds", KDDbType.udt_inttable, moEntryIds.ToArray()));
            }
            if (!ListUtils.IsEmpty(subEntryIds))
            {
                // UNION ALL is added only when an earlier SELECT is already in the builder, so any
                // subset of the four lists forms one valid statement.
                if (!ObjectUtils.IsNullOrEmpty(queryOperatePlanSql))
                {
                    queryOperatePlanSql.AppendLine(" UNION ALL");
                }
                subEntryIds = subEntryIds.Distinct().ToList();
                queryOperatePlanSql.AppendLine(" SELECT 'SUB_SUBREQORDER' AS FORMID,T1.FENTRYID as ENTRYID FROM T_SUB_REQORDERENTRY T1");
                queryOperatePlanSql.AppendFormat(" INNER JOIN {0} TT ON TT.FID=T1.FENTRYID ", StringUtils.GetSqlWithCardinality(subEntryIds.Count, "@subEntryIds")).AppendLine();
                queryOperatePlanSql.AppendLine(" WHERE T1.FSTATUS IN('5','6','7')");
                lstParams.Add(new SqlParam("subEntryIds", KDDbType.udt_inttable, subEntryIds.ToArray()));
            }
            if (!ListUtils.IsEmpty(moPPbomIds))
            {
                if (!ObjectUtils.IsNullOrEmpty(queryOperatePlanSql))
                {
                    queryOperatePlanSql.AppendLine(" UNION ALL");
                }
                moPPbomIds = moPPbomIds.Distinct().ToList();
                // Production material lists use the status of their production order entry through
                // FMOENTRYID; ENTRYID here is the list's FID.
                queryOperatePlanSql.AppendLine(" SELECT 'PRD_PPBOM' AS FORMID,T1.FID as ENTRYID  FROM T_PRD_PPBOM T1");
                queryOperatePlanSql.AppendLine(" INNER JOIN T_PRD_MOENTRY_A T2 ON T1.FMOENTRYID=T2.FENTRYID");
                queryOperatePlanSql.AppendFormat(" INNER JOIN {0} TT ON TT.FID=T1.FID ", StringUtils.GetSqlWithCardinality(moPPbomIds.Count, "@moPPbomIds")).AppendLine();
                queryOperatePlanSql.AppendLine("  WHERE T2.FSTATUS IN('5','6','7') ");
                lstParams.Add(new SqlParam("moPPbomIds", KDDbType.udt_inttable, moPPbomIds.ToArray()));
            }
            if (!ListUtils.IsEmpty(subPPbomIds))
            {
                if (!ObjectUtils.IsNullOrEmpty(queryOperatePlanSql))
                {
                    queryOperatePlanSql.AppendLine(" UNION ALL");
                }
                subPPbomIds = subPPbomIds.Distinct().ToList();
                // Subcontract material lists use the status of their subcontract request entry
                // through FSUBREQENTRYID.
                queryOperatePlanSql.AppendLine(" SELECT 'SUB_PPBOM' AS FORMID,T1.FID as ENTRYID FROM T_SUB_PPBOM T1");
                queryOperatePlanSql.AppendLine(" INNER JOIN T_SUB_REQORDERENTRY T2 ON T1.FSUBREQENTRYID=T2.FENTRYID");
                queryOperatePlanSql.AppendFormat(" INNER JOIN {0} TT ON TT.FID=T1.FID ", StringUtils.GetSqlWithCardinality(subPPbomIds.Count, "@subPPbomIds")).AppendLine();
                queryOperatePlanSql.AppendLine(" WHERE T2.FSTATUS IN('5','6','7')");
                lstParams.Add(new SqlParam("subPPbomIds", KDDbType.udt_inttable, subPPbomIds.ToArray()));
            }
            // Each id list has its own table-valued parameter, added in the same order as its
            // SELECT.
            lstNoFinishMoOrSubEntrys = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, queryOperatePlanSql.ToString(),
                                      lstParams.ToArray()).ToList();

            return lstNoFinishMoOrSubEntrys;
        }

    }
}
