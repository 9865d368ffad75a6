/*
 * Exposes reserve-link operations (create, convert, release, change, query) as a stateless
 * service. Each call builds its own engine or data service from the caller's context, and nothing
 * is kept between calls. Every method that takes an OperateOption first swaps a null option for a
 * fresh one, then hands its arguments to one ReserveEngine entry point and returns that engine's
 * ReserveOperationResult. Convert, release, out-stock and change calls are also logged through
 * PLNCommonUtil.RecordReserveLinkCallLog before the engine runs. Query and convert-log cleanup
 * skip the engine and use ReserveDataService directly, and the release-with-cleanup method chains
 * cleanup ahead of the ordinary release.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.App.Util;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.PLN.App.Core.Reserve;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using Enu_ReserveQueryType = IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveQueryType;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Contracts;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// 预留关联服务的实现
    /// </summary>
    public partial class ReserveLinkService : IReserveLinkService, IReserveServiceInBusinessFlow
    {
        /// <summary>
        /// 操作结果(OperationResult)的key常量
        /// </summary>
        public const string CST_OperationResultKey = "ReserveOperationResult";

        #region IReserveLinkService

        /// <summary>
        /// Creates reserve links from explicitly selected rows by delegating to the engine's
        /// OnCreating step; unlike the convert and release paths, this call writes no call log.
        /// </summary>
        public ReserveOperationResult ReserveLinkCreate(Context ctx, ReserveArgs<ReserveLinkSelectRow> createArgs, OperateOption option)
        {
            // The engine always gets a non-null option, so callers may pass null; every
            // option-taking method below follows the same rule.
            if (option == null)
            {
                option = OperateOption.Create();
            }
            // A new engine is built per call and bound to this call's context, so no engine state
            // carries over between service calls.
            var engine = new ReserveEngine(ctx);
            
            return engine.OnCreating(createArgs, option);
        }

        /// <summary>
        /// 根据预留单创建预留关联关系
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="reserveBillDataSet">预留单数据集</param>
        /// <param name="option">操作选项</param>
        /// <returns>操作结果</returns>
        public ReserveOperationResult ReserveLinkCreateByReserveBill(Context ctx, IEnumerable<DynamicObject> reserveBillDataSet, OperateOption option)
        {
            if (option == null)
            {
                option = OperateOption.Create();
            }
            var engine = new ReserveEngine(ctx);

            // Reserve bills come in as raw DynamicObject data rather than typed rows, so the
            // engine's bill-specific entry point is used.
            return engine.OnReserveBillCreating(reserveBillDataSet, option);
        }

        /// <summary>
        /// 根据预留视图创建预留关联关系
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="reserveViewDataSet">预留单数据集</param>
        /// <param name="option">操作选项</param>
        /// <returns>操作结果</returns>
        public ReserveOperationResult ReserveLinkCreateByReserveView(Context ctx, IEnumerable<DynamicObject> reserveViewDataSet, OperateOption option)
        {
            if (option == null)
            {
                option = OperateOption.Create();
            }
            var engine = new ReserveEngine(ctx);

            // Same pattern as the bill path, but the rows come from the reserve view and go to the
            // view-specific creation step.
            return engine.OnReserveViewCreating(reserveViewDataSet, option);
        }

        /// <summary>
        /// 根据预留编辑视图修改预留关联关系
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="reserveLinkEditData"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ReserveOperationResult ReserveLinkEditByReserveEditView(Context ctx, IEnumerable<DynamicObject> reserveLinkEditData, OperateOption option)
        {
            if (option == null)
            {
                option = OperateOption.Create();
            }
            var engine = new ReserveEngine(ctx);

            // Edits to existing links go through a separate engine step (OnReserveViewEditting)
            // rather than the creation steps above.
            return engine.OnReserveViewEditting(reserveLinkEditData, option);
        }

        /// <summary>
        /// Plain conversion path; unlike the demand, transfer-stock and inventory-supply variants
        /// below, it logs the call before running the engine.
        /// </summary>
        public ReserveOperationResult ReserveLinkOnConvert(Context ctx, ReserveConvertArgs convertArgs, OperateOption option)
        {
            if (option == null)
            {
                option = OperateOption.Create();
            }
            // Logging runs after the null substitution, so the log always records a real option
            // object.
            PLNCommonUtil.RecordReserveLinkCallLog(ctx, "预留转换服务", convertArgs, option);

            var engine = new ReserveEngine(ctx);
            return engine.OnConvert(convertArgs, option);
        }

        /// <summary>
        /// 即使转换，针对需求类单据的特殊处理
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="convertArgs"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ReserveOperationResult ReserveLinkOnDemandConvert(Context ctx, ReserveConvertArgs convertArgs, OperateOption option)
        {
            if (option == null)
            {
                option = OperateOption.Create();
            }

            var engine = new ReserveEngine(ctx);
            // Only the engine method differs from ReserveLinkOnConvert; this path writes no call
            // log.
            return engine.ReserveLinkOnDemandConvert(convertArgs, option);
        }

        /// <summary>
        /// 转库转换
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="convertArgs"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ReserveOperationResult ReserveLinkOnTransStockConvert(Context ctx, ReserveConvertArgs convertArgs, OperateOption option)
        {
            if (option == null)
            {
                option = OperateOption.Create();
            }

            var engine = new ReserveEngine(ctx);
            // Transfer-stock conversion uses the same ReserveConvertArgs but a separate engine
            // step.
            return engine.OnTransStockConvert(convertArgs, option);
        }

        /// <summary>
        /// Inventory-supply conversion, routed to OnInvSupplyConvert with no call log.
        /// </summary>
        public ReserveOperationResult ReserveLinkInvSupplyConvert(Context ctx, ReserveConvertArgs convertArgs, OperateOption option)
        {
            if (option == null)
            {
                option = OperateOption.Create();
            }

            var engine = new ReserveEngine(ctx);
            return engine.OnInvSupplyConvert(convertArgs, option);
        }

        /// <summary>
        /// Undoes a conversion; its rows identify original bills (OriBillInfo) rather than
        /// conversion rows.
        /// </summary>
        public ReserveOperationResult ReserveLinkOnUnConvert(Context ctx, ReserveArgs<OriBillInfo> unConvertArgs, OperateOption option)
        {
            if (option == null)
            {
                option = OperateOption.Create();
            }
            var engine = new ReserveEngine(ctx);

            return engine.OnUnConvert(unConvertArgs, option);
        }

        /// <summary>
        /// 预留释放
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="releaseLinkArg"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public virtual ReserveOperationResult ReleaseReserveLink(Context ctx, ReserveArgs<ReleaseRowInfo> releaseLinkArg, OperateOption option)
        {
            if (option == null)
            {
                option = OperateOption.Create();
            }

            // Logged under the release label; the method is virtual, so a subclass may replace
            // this whole release, including the log.
            PLNCommonUtil.RecordReserveLinkCallLog(ctx, "预留释放服务", releaseLinkArg, option);
        
            var engine = new ReserveEngine(ctx);
            return engine.OnRelease(releaseLinkArg, option);
        }

        /// <summary>
        /// 预留出库
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="releaseLinkArg"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ReserveOperationResult ReleaseReserveLinkByOutStock(Context ctx, ReserveArgs<ConvertRowInfo> releaseLinkArg, OperateOption option)
        {
            if (option == null)
            {
                option = OperateOption.Create();
            }
            // Outbound-stock release takes ConvertRowInfo rows rather than ReleaseRowInfo, and
            // goes to its own engine step.
            PLNCommonUtil.RecordReserveLinkCallLog(ctx, "预留出库服务", releaseLinkArg, option);

            var engine = new ReserveEngine(ctx);
            return engine.OnReleaseByOutStock(releaseLinkArg, option);
        }

        /// <summary>
        /// 修改合格状态且不启用预留时预留服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="releaseLinkArg"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ReserveOperationResult ReleaseReserveLinkAndCleanLinkLog(Context ctx, ReserveArgs<ReleaseRowInfo> releaseLinkArg, OperateOption option)
        {
            if (option == null)
            {
                option = OperateOption.Create();
            }
            // Rebuilds each release row as an OriBillInfo from FormID, InterID, EntryID and
            // Entrykey, so the same rows can find convert logs by target bill; SelectRows must be
            // non-null for the Select to run.
            var tmp = new ReserveArgs<OriBillInfo>();
            tmp.SelectRows = releaseLinkArg.SelectRows.Select(p => new OriBillInfo(p.FormID, p.InterID, p.EntryID, p.Entrykey)).ToList();
            // Convert logs for these target rows are deleted before the release runs, so the
            // release works with the logs already gone.
            CleanLinkConvertLogByTargetBill(ctx, tmp);
            // Goes through the virtual ReleaseReserveLink, so any override (and its logging)
            // applies here too, and the option passed on is already non-null.
            return this.ReleaseReserveLink(ctx, releaseLinkArg, option);
        }

        /// <summary>
        /// 预留关联关系查询
        /// </summary>
        /// <param name="ctx">上下文。</param>
        /// <param name="queryArg">查询参数
        /// 若SelectRows中填了EntryID，则明细级查询；否则，单据头级查询。
        /// </param>
        /// <returns>预留关系数据集合</returns>
        public DynamicObject[] ReserveLinkQuery(Context ctx, ReserveQueryArgs queryArg)
        {
            var service = new ReserveDataService(ctx);
            DynamicObject[] result;
            // AllLink asks for every related link (the false flag is passed through unchanged);
            // any other query type is handed to the type-specific lookup along with QueryType
            // itself.
            if (queryArg.QueryType == Enu_ReserveQueryType.AllLink)
            {
                result = service.GetAllRelationLink(queryArg.SelectRows, queryArg.ReserveLinkBusinessInfo, false);
            }
            else
            {
                result = service.GetReserveLinkByType(queryArg.SelectRows, queryArg.ReserveLinkBusinessInfo, queryArg.QueryType);
            }
            // The query path has no OperateOption and writes no log; it only reads link data.
            return result;
        }

        /// <summary>
        /// 业务单据变更。包括各种单据的添加、修改、删除（注意：包含所有单据类型的变更）
        /// 业务场景：
        /// 1、已审核的计划订单被下推生成采购申请单，采购申请被审核。
        /// 这甘后，需按照预留跟随规则进行重分配
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bizBillChangeArgs">包含完整的当前业务单据的数据包ChangedOriginalData</param>
        /// <returns></returns>
        public ReserveOperationResult OnBizBillChange(Context ctx, ReserveArgs<ReserveChangeRow> bizBillChangeArgs, OperateOption option = null)
        {
            if (option == null)
            {
                option = OperateOption.Create();
            }
            // Only the ReserveChangeArgs subtype carries a DataEntity. In that case it is stored
            // on the option under "BillChangeDataInReserveConvert" before logging, so both the log
            // and the engine see it. For any other ReserveArgs the option gets no such variable.
            if (bizBillChangeArgs is ReserveChangeArgs)
            {
                option.SetVariableValue("BillChangeDataInReserveConvert", (bizBillChangeArgs as ReserveChangeArgs).DataEntity);
            }
            PLNCommonUtil.RecordReserveLinkCallLog(ctx, "预留变更服务", bizBillChangeArgs, option);
            var engine = new ReserveEngine(ctx);

            return engine.OnBizBillChange(bizBillChangeArgs, option);
        }

        /// <summary>
        /// Public and also used internally by ReleaseReserveLinkAndCleanLinkLog; it takes no option
        /// and deletes convert logs outright without going through the engine.
        /// </summary>
        public void CleanLinkConvertLogByTargetBill(Context ctx, ReserveArgs<OriBillInfo> targetBillInfos)
        {
            var service = new ReserveDataService(ctx);
            // Looks up convert logs by the target rows; the second argument is passed as 0.
            var logs = service.GetLinkConvertLog(targetBillInfos.SelectRows, 0);
            // Returns early when no logs match, so DeleteConvertLog is never called with an empty
            // ID list.
            if (logs.IsEmpty()) return;
            var logIDs = logs.Select(p => p.ID).ToList();
            service.DeleteConvertLog(logIDs);
        }

        /// <summary>
        /// 领料单补录：解锁被事务性预留锁定的库存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="unlockArgs"></param>
        /// <returns></returns>
        public ReserveOperationResult UnLockInvByReserveUnenable(Context ctx,
            ReserveArgs<ConvertRowInfo> unlockArgs,
            OperateOption option = null)
        {
            if (option == null)
            {
                option = OperateOption.Create();
            }
            var engine = new ReserveEngine(ctx);
            // Unlocking reuses the out-stock row shape (ConvertRowInfo) but calls the engine's
            // unlock step instead of its release step, and writes no call log.
            return engine.OnUnlockByOutStock(unlockArgs, option);
        }

        /// <summary>
        /// BOM变更时，需要释放子级需求
        /// 包括后向需求即下游需求，计划订单改计划订单返工虚拟料场景
        /// 包括前向需求即上游需求，子级批量展开返工，下游需求还在，则要释放上游需求（BOM批量替换场景）
        /// 包括BOM及其影响三层BOM的变更释放（也可能不需要释放，涉及场景较多）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="releaseChildDemandArgs"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ReserveOperationResult ReleaseChildDemand(Context ctx,
            ReserveArgs<BomChildDemandInfo> releaseChildDemandArgs,
            OperateOption option = null)
        {
            if (option == null)
            {
                option = OperateOption.Create();
            }

            var engine = new ReserveEngine(ctx);

            // BOM child-demand release has its own row type (BomChildDemandInfo) and engine step;
            // no call log is written.
            return engine.OnReleaseChildDemand(releaseChildDemandArgs, option);
        }

        /// <summary>
        /// Forward release is virtual, while the matching ReleaseBackward below is not, so only the
        /// forward direction can be overridden in a subclass.
        /// </summary>
        public virtual ReserveOperationResult ReleaseForward(Context ctx, ReserveArgs<ReleaseRowInfo> releaseLinkArg, OperateOption option = null)
        {
            if (option == null)
            {
                option = OperateOption.Create();
            }

            var engine = new ReserveEngine(ctx);

            return engine.OnReleaseForward(releaseLinkArg, option);
        }
        public ReserveOperationResult ReleaseBackward(Context ctx, ReserveArgs<ReleaseRowInfo> releaseLinkArg, OperateOption option = null)
        {
            if (option == null)
            {
                option = OperateOption.Create();
            }

            var engine = new ReserveEngine(ctx);

            // Backward release mirrors ReleaseForward apart from the engine step it calls.
            return engine.OnReleaseBackward(releaseLinkArg, option);
        }
        #endregion IReserveLinkService
    }
}
