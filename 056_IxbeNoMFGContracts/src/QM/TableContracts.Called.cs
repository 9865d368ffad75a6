// Contracts that MFGServiceFactory's table names and that upper parts (022, 078, 079) call through
// AppServiceContext.GetService<T>/GetMFGService<T>: their operations are added with the callers' part.
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.List;
using IxbeNo.Core.MFG.QM.ParamOption;

namespace IxbeNo.MFG.Contracts.QM
{
    /// <summary>
    /// This interface is not partial, so this single member is the whole interface.
    /// </summary>
    public interface IStkQcCtrlCodeService
    {
        IEnumerable<DynamicObject> GetQcCtrlCodeByStkOrgIds2(Context ctx, List<long> stockOrgIds);
    }

    public interface IStockInspectService
    {
        /// <summary>
        /// Takes an InventoryQueryOption and reports through IOperationResult instead of returning
        /// rows.
        /// </summary>
        IOperationResult GetStkReinspExpirMtlData(Context ctx, InventoryQueryOption option);
        /// <summary>
        /// The caller passes the BusinessInfo together with the query rows.
        /// </summary>
        IOperationResult SaveQueryToTrans(Context ctx, List<DynamicObject> queryObjs, BusinessInfo businessInfo);
        /// <summary>
        /// Takes the list's selected rows and returns the converted objects as a
        /// List&lt;DynamicObject&gt;.
        /// </summary>
        List<DynamicObject> TransConvertToStkApp(Context ctx, List<ListSelectedRow> selectedRows);
    }

    public interface ISubRtnMtrlAppService
    {
        /// <summary>
        /// The serial-number lookups take either one material id or a list of source entry ids.
        /// </summary>
        DynamicObjectCollection GetReturnMtrlAppSerialNosByMtrl(Context ctx, long materialId);
        DynamicObjectCollection GetPickMtrlSnInfo(Context ctx, List<long> srcEntryId);
        DynamicObjectCollection GetFeedMtrlSnInfo(Context ctx, List<long> srcEntryId);
    }
}
