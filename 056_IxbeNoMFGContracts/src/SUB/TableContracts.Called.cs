/*
 * Declares the subcontracting contracts: backflush and its return, serial-number lookups, PPBOM
 * picked-quantity and quantity calculations, WIP and consumption updates, and subcontract request
 * order operations. Most of these interfaces are not partial, so each is complete here, except
 * ISUBPPBOMCalQtyService. Several of them repeat production-side signatures with SUB entry ids in
 * place of MO entry ids, such as GetPPBOMEntryIdesBySUBEntryID and the Cal methods. Results come
 * as IOperationResult, DynamicObjectCollection, dictionaries or void.
 */
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Util;
using System.Text;
using System.Transactions;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System.Linq;
// Contracts that MFGServiceFactory's table names and that upper parts (022, 078, 079) call through
// AppServiceContext.GetService<T>/GetMFGService<T>: their operations are added with the callers' part.
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.Core.MFG.PRD.BackFlush;
using IxbeNo.Core.MFG.SUB;
using IxbeNo.Core.MFG.PRD.PickedMtrl;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.Contracts.SUB
{
    public interface ISUBBFReturnMtrlService
    {
        /// <summary>
        /// Unlike ISUBBackFlushService.BackFlushMtrl, this takes no OperateOption at all.
        /// </summary>
        IOperationResult SUBBFReturnMtrl(Context ctx, BackFlushParam param);
        /// <summary>
        /// Deletion takes boxed primary keys as List&lt;object&gt; plus a formId string, so the key
        /// type is not checked at compile time.
        /// </summary>
        IOperationResult DeleteBFReturnMtrlData(Context ctx, List<object> pkIds, string formId);
    }

    public interface ISUBBackFlushService
    {
        /// <summary>
        /// Takes a SUBBackFlushSearchParam and returns a List&lt;DynamicObject&gt;.
        /// </summary>
        List<DynamicObject> GetDynamicObjectItems(Context ctx, SUBBackFlushSearchParam filterParam);
        /// <summary>
        /// Has the same signature as the production backflush, including the null default for
        /// option.
        /// </summary>
        IOperationResult BackFlushMtrl(Context ctx, BackFlushParam param, OperateOption option = null);
        /// <summary>
        /// Uses the same List&lt;object&gt; keys plus formId shape as DeleteBFReturnMtrlData.
        /// </summary>
        IOperationResult DeleteFlushData(Context ctx, List<object> pkIds, string formId);
    }

    public interface ISUBFeedMtrlService
    {
        /// <summary>
        /// Takes a list of entry ids and returns a DynamicObjectCollection.
        /// </summary>
        DynamicObjectCollection GetSubFeedMtrlSerialInfo(Context ctx, List<long> entryId);
    }

    public interface ISUBPPBOGaldeRo
    {
        /// <summary>
        /// Keeps the signature of the production entry-id lookup, with subEntryIds in place of MO
        /// entry ids.
        /// </summary>
        List<long> GetPPBOMEntryIdesBySUBEntryID(Context ctx, List<long> subEntryIds, bool isEntry);
        /// <summary>
        /// The two picked-quantity reads take the same entry ids, date range and ctrlItem string,
        /// and return one decimal per entry-id key.
        /// </summary>
        Dictionary<long, decimal> GetBasePickedQty(Context ctx, List<long> entryIds, DateTime beginDate, DateTime endDate, string ctrlItem);
        Dictionary<long, decimal> GetMaxBasePickedQty(Context ctx, List<long> entryIds, DateTime beginDate, DateTime endDate, string ctrlItem);
        /// <summary>
        /// Each long key maps to a list of (long, decimal) pairs; isForward is passed as a bool.
        /// </summary>
        void UpdatePPBOMPicekedQty(Context ctx, Dictionary<long, List<Tuple<long, decimal>>> dicPPBOMDatas, bool isForward);
        void RefreshInvetoryDatas(Context ctx, List<DynamicObject> ppBomDatas);
        /// <summary>
        /// Unlike the reads above, this takes the control item as an Enu_ROPMCtrlItem enum rather
        /// than a string, and returns PickedMtrlParam objects.
        /// </summary>
        List<PickedMtrlParam> GetBasePickedPcs(Context ctx, List<long> lstRoEntryId, Enu_ROPMCtrlItem CtrlItem);
        /// <summary>
        /// Takes a list of ids and returns void.
        /// </summary>
        void UpdatePpBomInfo(Context ctx, List<long> subReqEntryIds);

        // Called by 057 (its service helpers in 119); signatures as the callers use them.
        long GetPPBOMPKeyBySUBEntryID(Context ctx, long subReqEntryId);
    }

    public partial interface ISUBPPBOMCalQtyService
    {

        // Called by 057 (its service helpers in 119); signatures as the callers use them.
        decimal CalConsumeQty(Context ctx, DynamicObject subPPBom, int rowIndex);
        /// <summary>
        /// Same shape as the production Cal methods: the whole subPPBom object plus a row index
        /// that must exist among its rows.
        /// </summary>
        decimal CalMustQty(Context ctx, DynamicObject subPPBom, int rowIndex);
        decimal CalNeedQty(Context ctx, DynamicObject subPPBom, int rowIndex);
        decimal CalNoPickedQty(Context ctx, DynamicObject subPPBom, int rowIndex);
        decimal CalStdQty(Context ctx, DynamicObject subPPBom, int rowIndex);
        decimal CalWipQty(Context ctx, DynamicObject subPPBom, int rowIndex);
    }

    public interface ISUBPickMtrlService
    {
        /// <summary>
        /// Takes a list of entry ids and returns a DynamicObjectCollection.
        /// </summary>
        DynamicObjectCollection GetSubPickMtrlSerialInfo(Context ctx, List<long> entryId);
    }

    public interface ISUBReturnMtrService
    {
        /// <summary>
        /// Takes a list of entry ids and returns a DynamicObjectCollection.
        /// </summary>
        DynamicObjectCollection GetSubReturnMtrlSerialInfo(Context ctx, List<long> entryId);
    }

    public interface ISUBWIPConsumeService
    {
        void UpdateConsumeMem(Context ctx, List<long> lstMoEntryIds);
        /// <summary>
        /// The bool IsPpbomEntryIds is passed alongside the id list, so one list type carries ids
        /// of either kind.
        /// </summary>
        void UpdateWipMem(Context ctx, List<long> lstEntryIds, bool IsPpbomEntryIds);
    }

    public interface ISubReqOrderService
    {
        /// <summary>
        /// subEntryIds is an IEnumerable&lt;long&gt; and operation is a plain string, so the
        /// compiler checks neither.
        /// </summary>
        IOperationResult SUBStateTransfer(Context ctx, IEnumerable<long> subEntryIds, string operation, OperateOption option);
        DynamicObjectCollection GetSubEntityIdsByPPBomEntityId(Context ctx, List<long> lstPPBomEntityId);
        /// <summary>
        /// Returns an int, unlike the void update methods around it.
        /// </summary>
        int UpdataSupplierId(Context ctx, long supplyerId, List<long> lstReqOrderEntryIds);
        /// <summary>
        /// The two split methods take the same order id and row id, and both return void.
        /// </summary>
        void SplitSubReqOrderForWf(Context ctx, long reqOrderId, long rowId);
        void AutoSplitSubReqOrder(Context ctx, long reqOrderId, long rowId);
        void UpdateNoStockInQtyInDB(Context ctx, List<long> instockEntryIds);
        /// <summary>
        /// Returns a Dictionary&lt;long, string&gt;, so each ro id has at most one entry.
        /// </summary>
        Dictionary<long, string> GetRoTypeByRoId(Context ctx, List<long> roIds);

        // Called by 057 (its service helpers in 119); signatures as the callers use them.
        void ClearForceCloseReason(Context ctx, List<long> subReqEntryIds);
        /// <summary>
        /// Each key maps to an IGrouping&lt;long, DynamicObject&gt;, whose own Key is also a long,
        /// so the caller gets the rows already grouped.
        /// </summary>
        Dictionary<long, IGrouping<long, DynamicObject>> GetRoChNotAuditDatas(Context ctx, List<long> subReqIds);
        /// <summary>
        /// Takes a single entry id rather than a list.
        /// </summary>
        DynamicObjectCollection GetSubReqOrderEntrySelQty(Context ctx, long subReqEntryId);
    }
}
