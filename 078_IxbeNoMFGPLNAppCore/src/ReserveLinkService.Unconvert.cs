/*
 * Handles part of a reserve-link service: releasing links for a downstream selection, releasing
 * supply in weak or strong mode, building links from production material-list entries, reading
 * charged-off inventory check rows, and moving links while bills convert in a business flow. Most
 * public methods create an OperateOption if none is given, then pass the work to a ReserveEngine
 * or to other methods of this partial class. The option carries flags such as
 * "IsReleaseWeekSupply", "IgnoreReserveLinkChangeService" and "OperationId" between these calls.
 * OnConvertInBusinssFlow first unconverts links for deleted charged-off target entries. It then
 * normalises the convert rows and, when the stock-point setting is on, splits them into ordinary
 * rows, transfer rows and rows whose reserve moves from inventory, each converted by its own path.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.Util;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// 预留关系得到服务
    /// </summary>
    public partial class ReserveLinkService : IReserveLinkService, IReserveServiceInBusinessFlow
    {
        /// <summary>
        /// 按下游所选分录释放上游关联数量，将可释放数量小于1的预留关系记录删除及将上游单据与所选单据的预留日志记录删除
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="releaseLinkArg">所选分录ReseverLink对象集</param>
        /// <param name="option">OperateOption</param>
        /// <returns>ReserveOperationResult</returns>
        public ReserveOperationResult ReleaseBackwardAndCleanLinkConvertLog(Context ctx, ReserveArgs<ReleaseRowInfo> releaseLinkArg, OperateOption option = null)
        {
            // A null option is replaced with a new one so later calls can set and read variables
            // on it; here it reaches only ReleaseBackward.
            if (option == null)
            {
                option = OperateOption.Create();
            }

            var cleanConvertLogArg = new ReserveArgs<OriBillInfo>();

            // Each release row becomes an OriBillInfo with the same form, bill id, entry id and
            // entry key, so the convert log is cleaned for exactly the rows being released.
            cleanConvertLogArg.SelectRows = releaseLinkArg.SelectRows.Select(p => new OriBillInfo(p.FormID, p.InterID, p.EntryID, p.Entrykey)).ToList();
            // The convert log is cleaned before the release and is not given the option; only
            // ReleaseBackward's result is returned.
            this.CleanLinkConvertLogByTargetBill(ctx, cleanConvertLogArg);
            return this.ReleaseBackward(ctx, releaseLinkArg, option);
        }

        public virtual ReserveOperationResult ReleaseForwardBySelBill(Context ctx, ReserveArgs<ReleaseRowInfo> releaseLinkArg, OperateOption option = null)
        {
            if (option == null)
            {
                option = OperateOption.Create();
            }

            // A new engine bound to ctx is built for each call; beyond defaulting the option, this
            // method only forwards to it.
            var engine = new MFG.PLN.App.Core.Reserve.ReserveEngine(ctx); 
            return engine.OnReleaseForwardBySelBill(releaseLinkArg, option);
        }

        public virtual ReserveOperationResult GetDSBySelBill(Context ctx, ReserveArgs<ReleaseRowInfo> releaseLinkArg, OperateOption option = null)
        {
            if (option == null)
            {
                option = OperateOption.Create();
            }

            // Same pattern as ReleaseForwardBySelBill, with a different engine entry point.
            var engine = new MFG.PLN.App.Core.Reserve.ReserveEngine(ctx);
            return engine.OnGetDSBySelBill(releaseLinkArg, option);
        }

        /// <summary>
        /// 按供给原因释放预留关系
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="releaseWeakSupplyArgs"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ReserveOperationResult ReleaseWeakSupply(Context ctx, ReserveArgs<ReleaseRowInfo> releaseWeakSupplyArgs, OperateOption option = null)
        {
            if (option == null)
            {
                option = OperateOption.Create();
            }

            // The flag is written onto the caller's option object, so it stays set after return.
            // ReleaseAllSupply calls the same engine entry with false, so this flag alone chooses
            // the release mode.
            option.SetVariableValue("IsReleaseWeekSupply", true);//是否释放弱供给量否则释放强供给
            var engine = new Reserve.ReserveEngine(ctx);
            return engine.OnReleaseWeakSupply(releaseWeakSupplyArgs, option);
        }

        /// <summary>
        /// 按数量释放预留关系
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="releaseSupplyArgs"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ReserveOperationResult ReleaseAllSupply(Context ctx, ReserveArgs<ReleaseRowInfo> releaseSupplyArgs, OperateOption option = null)
        {
            if (option == null)
            {
                option = OperateOption.Create();
            }

            option.SetVariableValue("IsReleaseWeekSupply", false);
            // The call and its arguments go to the log helper after the flag is set and before the
            // engine runs.
            PLNCommonUtil.RecordReserveLinkCallLog(ctx, "按数量释放预留服务", releaseSupplyArgs, option);
            var engine = new Reserve.ReserveEngine(ctx);
            return engine.OnReleaseWeakSupply(releaseSupplyArgs, option);
        }

        /// <summary>
        /// 通过生产用料清单分录创建预留关系
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ppbom"></param>
        /// <param name="ppbomEntryRow"></param>
        /// <returns></returns>
        public ReserveOperationResult GetOrCreateReservelinkByPPbomEntry(Context ctx, string formId, DynamicObject ppbom, List<DynamicObject> ppbomEntryRow, OperateOption option)
        {
            var result = new ReserveOperationResult();
            // A null or empty entry list returns a result whose FuncResult is left unset.
            if (ListUtils.IsEmpty(ppbomEntryRow))
            {
                return result;
            }

            var inventoryIds = new Dictionary<string, List<DynamicObject>>();
            var ppbomInfoDict = new Dictionary<DynamicObject, List<DynamicObject>>();
            // The single bill and its entries are wrapped in a map because each create-link action
            // takes a map from bill to entry rows.
            ppbomInfoDict[ppbom] = ppbomEntryRow;
            Reserve.PPBomCreateAction.AbsPPBomCreateLinkAction createLinkAction = null;

            // The form id picks the action class, compared ignoring case, so "prd_ppbom" selects
            // the production action; any other form id returns the empty result.
            if (StringUtils.EqualsIgnoreCase(formId, "PRD_PPBOM"))
            {
                createLinkAction = new Reserve.PPBomCreateAction.PrdPPBomCreateLinkAction(ctx, formId, ppbomInfoDict, option);
            }
            else if(StringUtils.EqualsIgnoreCase(formId, "SUB_PPBOM"))
            {
                createLinkAction = new Reserve.PPBomCreateAction.SubPPBomCreateLinkAction(ctx, formId, ppbomInfoDict, option);
            }
            else if(StringUtils.EqualsIgnoreCase(formId, "PLN_PLANORDER"))
            {
                createLinkAction = new Reserve.PPBomCreateAction.PLBomCreateLinkAction(ctx, formId, ppbomInfoDict, option); 
            }
            else
            {
                return result;
            }

            // The action's dictionary replaces the empty one created above and becomes FuncResult,
            // so callers read the created links from FuncResult.
            inventoryIds = createLinkAction.CreateLinkResult();
            bool isMatchReserveLinkSupply = false;
            option.TryGetVariableValue("MatchReserveLinkSupply", out isMatchReserveLinkSupply);

            result.FuncResult = inventoryIds;
            return result;
        }

        /// <summary>
        /// 通过单据内码，获取调拨单核销后单据信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tranId"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetInventoryUpdateInfo(Context ctx, string tranId)
        {
            StringBuilder sb = new StringBuilder();
            // Selects the source form, entity key, bill id and entry id of inventory check rows
            // for one transaction that are charged off and have a negative base-quantity update.
            // The aliases are the fields UnConvertReserveLinkForChargeOffRow groups by.
            sb.AppendLine(@"select A.FBILLFORMID AS FSOURFORMID,A.FBILLENTITYKEY AS FSOURENTITYKEY,");
            sb.AppendLine(@" A.FBILLID AS FSOURBILLID,A.FBILLENTRYID AS FSOURENTRYID");
            sb.AppendLine(@" FROM T_STK_INVMINUSCHECK A ");
            sb.AppendLine(@" WHERE  FTRANID=@TranId AND A.FISCHARGEOFF='1'  ");
            sb.AppendLine(@" AND  A.FUPDATEBASEQTY<0 ");
            // A null tranId is bound as an empty string, and the value is passed as a SQL
            // parameter rather than pasted into the text.
            return AppServiceContext.DBService.ExecuteDynamicObject(ctx, sb.ToString(), null, null, CommandType.Text, new SqlParam("@TranId", KDDbType.String, tranId ?? string.Empty));
        }

        #region IReserveServiceInBusinessFlow的实现

        /// <summary>
        /// 转换时，创建预留关系等
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="businessFlowReserveArgs"></param>
        /// <param name="option"></param>
        public virtual void OnConvertInBusinssFlow(Context ctx, BusinessFlowReserveArgs businessFlowReserveArgs, OperateOption option)
        {
            //取消传递预留与供需关系！
            if (ListUtils.IsEmpty(businessFlowReserveArgs.ConvertRows))
            {
                // With no convert rows, nothing is done, including the charge-off unconvert below.
                return;
            }

            object canncelReserveLink = false;
            // When a caller stored true under IgnoreReserveLinkChangeService, the whole conversion
            // is skipped; the stored value must be a bool because it is unboxed directly.
            if (option.TryGetVariableValue("IgnoreReserveLinkChangeService", out canncelReserveLink) && (bool)canncelReserveLink)
            {
                return;
            }

            // Charge-off unconvert runs before rows are filtered, so deleted target entries are
            // handled even when the filter below empties the list.
            this.UnConvertReserveLinkForChargeOffRow(ctx, businessFlowReserveArgs, option);
            // Rows may be removed here, so the list is checked again before any link work.
            RemoveZeroRowAndDistinct(businessFlowReserveArgs);
            if (ListUtils.IsEmpty(businessFlowReserveArgs.ConvertRows))
            {
                return;
            }

            if (option != null)
            {
                // Tags later reserve calls on this option as coming from this method.
                option.SetVariableValue(PLNCommonUtil.ReserveCallSourceKey, "ReserveLinkService.OnConvertInBusinssFlow");
            }

            // This setting for the current organization decides whether transfer rows get the
            // separate handling below.
            var isUpdateStockPointApprove = AppServiceContext.SCGaldeRo.IsUpdateStockPointApprove(ctx, ctx.CurrentOrganizationInfo.ID, 2);

            // Source bill info is adjusted before rows are merged and their quantities summed, so
            // merging uses the adjusted source.
            ChangeSrcBillInfo(ctx, businessFlowReserveArgs.ConvertRows, option);
            DistinctAndSumQty(businessFlowReserveArgs);
            // ReserveServiceMetaData must be an UpdateReserveLinkBusinessServiceMeta, since
            // service.NoDirectReserve is read below without a null check.
            var service = businessFlowReserveArgs.ReserveServiceMetaData as UpdateReserveLinkBusinessServiceMeta;

            //需要更新供需关系的分录
            var updateInvConvertRows = businessFlowReserveArgs.ConvertRows.ToList();

            // convertRowsRO collects transfer rows converted by ReserveLinkOnTransStockConvert.
            // convertRowSupplyReserveRO collects rows whose reserve is released from inventory and
            // then re-created.
            List<BusinessFlowConvertInfo> convertRowsRO = new List<BusinessFlowConvertInfo>();
            List<BusinessFlowConvertInfo> convertRowSupplyReserveRO = new List<BusinessFlowConvertInfo>();
            if (isUpdateStockPointApprove)//跨组织传递 RO整单转调拨 需要转储参数生效消耗供需关系
            {
                // For example, a row with target STK_TransferDirect, source STK_TRANSFERAPPLY and
                // inventory STK_Inventory is removed here and goes through none of the three
                // conversion paths.
                updateInvConvertRows.RemoveAll(p => StringUtils.EqualsIgnoreCase(p.TargetBillInfo.FormID, "STK_TransferDirect") && StringUtils.EqualsIgnoreCase(p.SrcBillInfo.FormID, "STK_TRANSFERAPPLY") && StringUtils.EqualsIgnoreCase(p.InventoryInfo.FormID, "STK_Inventory"));
                convertRowSupplyReserveRO = GetTransInBillInfoToRo(ctx, updateInvConvertRows);
                if (!ListUtils.IsEmpty(convertRowSupplyReserveRO))
                {
                    // Rows picked for the supply-reserve path are taken out so the same row is not
                    // converted twice.
                    updateInvConvertRows = updateInvConvertRows.Except(convertRowSupplyReserveRO).ToList();
                }

                convertRowsRO = GetTransferStockConvertRow(ctx, updateInvConvertRows);
                convertRowsRO.AddRange(GetTransferInStockConvertRow(ctx, updateInvConvertRows.Except(convertRowSupplyReserveRO).ToList()));
                convertRowsRO.AddRange(GetROToTransOutConvertRow(ctx, updateInvConvertRows));//拨出
                if (!ListUtils.IsEmpty(convertRowsRO))
                {
                    // Rows taken by any of the three transfer getters leave the ordinary list,
                    // which then holds only rows for ReserveLinkOnConvert.
                    updateInvConvertRows = updateInvConvertRows.Except(convertRowsRO).ToList();
                }
            }

            // Selection applies the service's NoDirectReserve setting and can return nothing even
            // when rows remain.
            var convertSelectRow = GetConvertSelectRow(updateInvConvertRows, service, businessFlowReserveArgs.TargetBusinessInfo, service.NoDirectReserve);
            if (!ListUtils.IsEmpty(convertSelectRow))
            {
                #region  1 转换预留
                var convertArg = new ReserveConvertArgs();
                convertArg.SelectRows = convertSelectRow;
                convertArg.TargetBusinessInfo = businessFlowReserveArgs.TargetBusinessInfo;
                // The target entry key comes from the first convert row, so all rows are treated
                // as sharing one target entity; the list is known to be non-empty here.
                convertArg.TargetEntryKey = businessFlowReserveArgs.ConvertRows.FirstOrDefault().TargetEntity.Key;
                this.ReserveLinkOnConvert(ctx, convertArg, option);
                #endregion
            }

            if (!ListUtils.IsEmpty(convertRowsRO))
            {
                // Transfer rows use the same selection step, but the links are moved by
                // ReserveLinkOnTransStockConvert instead.
                var roConvertSelectRow = GetConvertSelectRow(convertRowsRO, service, businessFlowReserveArgs.TargetBusinessInfo, service.NoDirectReserve);
                var convertArg = new ReserveConvertArgs();
                convertArg.SelectRows = roConvertSelectRow;
                convertArg.TargetBusinessInfo = businessFlowReserveArgs.TargetBusinessInfo;
                convertArg.TargetEntryKey = businessFlowReserveArgs.ConvertRows.FirstOrDefault().TargetEntity.Key;
                this.ReserveLinkOnTransStockConvert(ctx, convertArg, option);//调入转库存
            }

            if (!ListUtils.IsEmpty(convertRowSupplyReserveRO))
            {
                List<ConvertRowInfo> convertRows = new List<ConvertRowInfo>();
                foreach (BusinessFlowConvertInfo row in convertRowSupplyReserveRO)
                {
                    // Each row must really be a ConvertRowInfo, or the cast throws. The cast
                    // refers to the same object, so the new OriBillInfo copies below replace the
                    // info on the rows in convertRowSupplyReserveRO too, and later changes touch
                    // only this row's info.
                    var tmpRow = (ConvertRowInfo)row;
                    tmpRow.SrcBillInfo = new OriBillInfo(row.SrcBillInfo.FormID, row.SrcBillInfo.InterID, row.SrcBillInfo.EntryID, row.SrcBillInfo.Entrykey) { BillNo = row.SrcBillInfo.BillNo };
                    tmpRow.TargetBillInfo = new OriBillInfo(row.TargetBillInfo.FormID, row.TargetBillInfo.InterID, row.TargetBillInfo.EntryID, row.TargetBillInfo.Entrykey) { BillNo = row.TargetBillInfo.BillNo };
                    tmpRow.InventoryInfo = new OriBillInfo(row.InventoryInfo.FormID, row.InventoryInfo.InterID, row.InventoryInfo.EntryID, row.InventoryInfo.Entrykey) { BillNo = row.InventoryInfo.BillNo };
                    convertRows.Add(tmpRow);
                }
                // Inventory info is changed first and links are then released from it. The same
                // rows, now carrying the changed info, are converted again to create the new
                // links.
                ChangeRoToTransInStockInvInfo(ctx, convertRows, option);
                var releaseArg = new ReserveArgs<ConvertRowInfo>() { SelectRows = convertRows };
                this.ReleaseReserveLinkByOutStock(ctx, releaseArg, option);//调出
                //每次都会转一整行 关系就是从库存那边转过来的
                var roConvertSelectRow = GetConvertSelectRow(convertRowSupplyReserveRO, service, businessFlowReserveArgs.TargetBusinessInfo, service.NoDirectReserve);
                var convertArg = new ReserveConvertArgs();
                convertArg.SelectRows = roConvertSelectRow;
                convertArg.TargetBusinessInfo = businessFlowReserveArgs.TargetBusinessInfo;
                convertArg.TargetEntryKey = businessFlowReserveArgs.ConvertRows.FirstOrDefault().TargetEntity.Key;
                this.ReserveLinkOnConvert(ctx, convertArg, option);//建立新的关系
            }
        }

        /// <summary>
        /// Finds target entries that were deleted during conversion and match charged-off inventory
        /// check rows of the current operation. It unconverts their reserve links and cleans their
        /// convert log. The option must not be null, because "OperationId" is read from it
        /// directly, defaulting to an empty string.
        /// </summary>
        private void UnConvertReserveLinkForChargeOffRow(Context ctx, BusinessFlowReserveArgs businessFlowReserveArgs, OperateOption option)
        {
            string tranId = option.GetVariableValue<string>("OperationId", string.Empty);
            DynamicObjectCollection inventoryUpdateInfo = this.GetInventoryUpdateInfo(ctx, tranId);
            if (ListUtils.IsEmpty(inventoryUpdateInfo))
            {
                return;
            }

            // Keys join form id, entity key, bill id and entry id with backticks, for example
            // "F`E`1001`2002". Grouping collapses duplicates, and only whether a key is present is
            // used.
            Dictionary<string, IGrouping<string, DynamicObject>> inventoryUpdateDict = inventoryUpdateInfo.GroupBy(x => string.Format("{0}`{1}`{2}`{3}", x.GetDynamicValue<string>("FSOURFORMID"), x.GetDynamicValue<string>("FSOURENTITYKEY"), x.GetDynamicValue<string>("FSOURBILLID"), x.GetDynamicValue<string>("FSOURENTRYID"))).ToDictionary(x => x.Key, x => x);

            var targetBillInfo = businessFlowReserveArgs.TargetBusinessInfo;

            List<OriBillInfo> oriBillInfos = new List<OriBillInfo>();
            HashSet<string> addedEntryKeys = new HashSet<string>();
            foreach (var convertInfo in businessFlowReserveArgs.ConvertRows)
            {
                // 表头不处理, 只处理分录
                if (convertInfo.TargetEntity is Kingdee.BOS.Core.Metadata.EntityElement.HeadEntity)
                {
                    // Header rows have no entry collection to scan.
                    continue;
                }

                // The parent of the target entry row is the bill object that holds the entry
                // collection; entries with no parent are skipped.
                var targetRowData = convertInfo.TargetEntryRowData.Parent as DynamicObject;
                if (targetRowData == null)
                {
                    continue;
                }

                var targetRowDataCollection = targetRowData[convertInfo.TargetEntity.EntryName] as DynamicObjectCollection;
                if (ListUtils.IsEmpty(targetRowDataCollection))
                {
                    continue;
                }

                // Only entries removed from the collection (DeleteRows) are checked; live entries
                // keep their links.
                foreach (var item in targetRowDataCollection.DeleteRows)
                {
                    // The key is built in the same order as the grouping key above so that lookups
                    // match.
                    var entryKey = string.Format("{0}`{1}`{2}`{3}", targetBillInfo.GetForm().Id, convertInfo.TargetEntity.Key, targetRowData.GetDynamicValue<string>("Id"), item.GetDynamicValue<string>("Id"));

                    // HashSet.Add returns false for a repeat, so each deleted entry is added once
                    // even when several convert rows point to the same bill.
                    if (inventoryUpdateDict.ContainsKey(entryKey) && addedEntryKeys.Add(entryKey))
                    {
                        // The bill number is read through the property name of the form's
                        // bill-number field.
                        var oriBillInfo = new OriBillInfo()
                        {
                            EntryID = item.GetDynamicValue<string>("Id"), // 单据分录内码
                            FormID = targetBillInfo.GetForm().Id,
                            InterID = targetRowData.GetDynamicValue<string>("Id"),
                            BillNo = targetRowData.GetDynamicValue<string>(targetBillInfo.GetBillNoField().PropertyName),
                            Entrykey = convertInfo.TargetEntity.Key,
                        };

                        oriBillInfos.Add(oriBillInfo);
                    }
                }
            }

            if (!ListUtils.IsEmpty(oriBillInfos))
            {
                var reserveProviderArg = new ReserveArgs<OriBillInfo>
                {
                    SelectRows = oriBillInfos,
                };

                // Links are unconverted before the convert log is cleaned, and both steps use the
                // same argument.
                this.ReserveLinkOnUnConvert(ctx, reserveProviderArg, option);
                this.CleanLinkConvertLogByTargetBill(ctx, reserveProviderArg);
            }
        }
        #endregion
    }
}
