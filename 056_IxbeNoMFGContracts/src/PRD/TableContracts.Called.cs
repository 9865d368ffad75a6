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

namespace IxbeNo.MFG.Contracts.PRD
{
    public interface IBackFlushService
    {
        IOperationResult BackFlushMtrl(Context ctx, BackFlushParam param, OperateOption option = null);
    }

    public interface IFeedMtrlService
    {
        DynamicObjectCollection GetFeedMtrlSerialInfo(Context ctx, List<long> entryId);
        DynamicObjectCollection GetFeedMtrlUnAppSerialInfo(Context ctx, List<long> srcEntryId);
    }

    public interface IInStockService
    {
        DynamicObjectCollection GetMoRptToInStkSNInfo(Context ctx, List<long> entryIds, List<string> instockTypes);
        DynamicObjectCollection GetMoRptToInStkSNInfo(Context ctx, List<long> entryIds);
        DynamicObjectCollection GetMoToInStkSNInfo(Context ctx, List<long> entryIds);
    }

    public interface IMoRptService
    {
        DynamicObjectCollection GetSerialNosByMtrl(Context ctx, List<long> materialId, List<long> orgId, List<string> stackStatus);
        DynamicObjectCollection GetMoRptSerialNosByMtrl(Context ctx, long materialId);
    }

    public interface IMoSNService
    {
        DynamicObjectCollection GetMoSNInfo(Context ctx, List<long> entryIds);
        DynamicObjectCollection GetMoSerialNosByMtrl(Context ctx, long materialId);
    }

    public interface IPPBOGaldeRo
    {
        List<long> GetPPBOMEntryIdesByMOEntryID(Context ctx, List<long> moEntryIds, bool isEntry);
        Dictionary<long, decimal> GetBasePickedQty(Context ctx, List<long> entryIds, DateTime beginDate, DateTime endDate, string ctrlItem);
        Dictionary<long, decimal> GetMaxBasePickedQty(Context ctx, List<long> entryIds, DateTime beginDate, DateTime endDate, string ctrlItem);
        void UpdatePPBOMPicekedQty(Context ctx, Dictionary<long, List<Tuple<long, decimal>>> dicPPBOMDatas, bool isForward);
        void RefreshInvetoryDatas(Context ctx, List<DynamicObject> ppBomDatas);
    }

    public interface IPPBOMCalQtyService
    {
    }

    public interface IPickMtrlService
    {
        DynamicObjectCollection GetPickMtrlSerialInfo(Context ctx, List<long> entryId);
        DynamicObjectCollection GetPickMtrlUnAppSerialInfo(Context ctx, List<long> srcEntryId);
    }

    public interface IReturnMtrService
    {
        DynamicObjectCollection GetReturnMtrlSerialInfo(Context ctx, List<long> entryId);
        IEnumerable<DynamicObject> GetReturnMtrlStkAppSNInfo(Context ctx, List<long> entryId);
        DynamicObjectCollection GetReturnMtrlStkAppValidateSnInfo(Context ctx, List<long> entryId);
    }
}
