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
        IOperationResult SUBBFReturnMtrl(Context ctx, BackFlushParam param);
        IOperationResult DeleteBFReturnMtrlData(Context ctx, List<object> pkIds, string formId);
    }

    public interface ISUBBackFlushService
    {
        List<DynamicObject> GetDynamicObjectItems(Context ctx, SUBBackFlushSearchParam filterParam);
        IOperationResult BackFlushMtrl(Context ctx, BackFlushParam param, OperateOption option = null);
        IOperationResult DeleteFlushData(Context ctx, List<object> pkIds, string formId);
    }

    public interface ISUBFeedMtrlService
    {
        DynamicObjectCollection GetSubFeedMtrlSerialInfo(Context ctx, List<long> entryId);
    }

    public interface ISUBPPBOGaldeRo
    {
        List<long> GetPPBOMEntryIdesBySUBEntryID(Context ctx, List<long> subEntryIds, bool isEntry);
        Dictionary<long, decimal> GetBasePickedQty(Context ctx, List<long> entryIds, DateTime beginDate, DateTime endDate, string ctrlItem);
        Dictionary<long, decimal> GetMaxBasePickedQty(Context ctx, List<long> entryIds, DateTime beginDate, DateTime endDate, string ctrlItem);
        void UpdatePPBOMPicekedQty(Context ctx, Dictionary<long, List<Tuple<long, decimal>>> dicPPBOMDatas, bool isForward);
        void RefreshInvetoryDatas(Context ctx, List<DynamicObject> ppBomDatas);
        List<PickedMtrlParam> GetBasePickedPcs(Context ctx, List<long> lstRoEntryId, Enu_ROPMCtrlItem CtrlItem);
        void UpdatePpBomInfo(Context ctx, List<long> subReqEntryIds);
    }

    public interface ISUBPPBOMCalQtyService
    {
    }

    public interface ISUBPickMtrlService
    {
        DynamicObjectCollection GetSubPickMtrlSerialInfo(Context ctx, List<long> entryId);
    }

    public interface ISUBReturnMtrService
    {
        DynamicObjectCollection GetSubReturnMtrlSerialInfo(Context ctx, List<long> entryId);
    }

    public interface ISUBWIPConsumeService
    {
        void UpdateConsumeMem(Context ctx, List<long> lstMoEntryIds);
        void UpdateWipMem(Context ctx, List<long> lstEntryIds, bool IsPpbomEntryIds);
    }

    public interface ISubReqOrderService
    {
        IOperationResult SUBStateTransfer(Context ctx, IEnumerable<long> subEntryIds, string operation, OperateOption option);
        DynamicObjectCollection GetSubEntityIdsByPPBomEntityId(Context ctx, List<long> lstPPBomEntityId);
        int UpdataSupplierId(Context ctx, long supplyerId, List<long> lstReqOrderEntryIds);
        void SplitSubReqOrderForWf(Context ctx, long reqOrderId, long rowId);
        void AutoSplitSubReqOrder(Context ctx, long reqOrderId, long rowId);
        void UpdateNoStockInQtyInDB(Context ctx, List<long> instockEntryIds);
        Dictionary<long, string> GetRoTypeByRoId(Context ctx, List<long> roIds);
    }
}
