/*
 * Declares the production contracts. They cover backflush, serial-number lookups for feed, pick,
 * return, in-stock, report and order rows, picked-quantity reads and updates on PPBOM rows, and
 * per-row quantity calculations. All interfaces here are partial, so these members combine with
 * any other declaration of each interface. Lookups take lists of entry or material ids and return
 * DynamicObjectCollection or dictionaries keyed by id. UpdatePPBOMPicekedQty and
 * RefreshInvetoryDatas return void.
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

namespace IxbeNo.MFG.Contracts.PRD
{
    public partial interface IBackFlushService
    {
        /// <summary>
        /// option defaults to null, so BackFlushMtrl(ctx, param) is a complete call.
        /// </summary>
        IOperationResult BackFlushMtrl(Context ctx, BackFlushParam param, OperateOption option = null);
    }

    public partial interface IFeedMtrlService
    {
        /// <summary>
        /// The first lookup takes entry ids and the second takes source entry ids. Both are
        /// List&lt;long&gt;, so passing the wrong kind of id still compiles.
        /// </summary>
        DynamicObjectCollection GetFeedMtrlSerialInfo(Context ctx, List<long> entryId);
        DynamicObjectCollection GetFeedMtrlUnAppSerialInfo(Context ctx, List<long> srcEntryId);
    }

    public partial interface IInStockService
    {
        /// <summary>
        /// Only the first overload narrows by a list of instock type strings.
        /// </summary>
        DynamicObjectCollection GetMoRptToInStkSNInfo(Context ctx, List<long> entryIds, List<string> instockTypes);
        DynamicObjectCollection GetMoRptToInStkSNInfo(Context ctx, List<long> entryIds);
        DynamicObjectCollection GetMoToInStkSNInfo(Context ctx, List<long> entryIds);
    }

    public partial interface IMoRptService
    {
        /// <summary>
        /// All three filters are lists, so one call can cover many materials, orgs and statuses;
        /// the method after it takes a single material id.
        /// </summary>
        DynamicObjectCollection GetSerialNosByMtrl(Context ctx, List<long> materialId, List<long> orgId, List<string> stackStatus);
        DynamicObjectCollection GetMoRptSerialNosByMtrl(Context ctx, long materialId);
    }

    public partial interface IMoSNService
    {
        /// <summary>
        /// Takes a list of entry ids, while GetMoSerialNosByMtrl takes one material id.
        /// </summary>
        DynamicObjectCollection GetMoSNInfo(Context ctx, List<long> entryIds);
        DynamicObjectCollection GetMoSerialNosByMtrl(Context ctx, long materialId);
    }

    public partial interface IPPBOGaldeRo
    {
        List<long> GetPPBOMEntryIdesByMOEntryID(Context ctx, List<long> moEntryIds, bool isEntry);
        /// <summary>
        /// Both take the same entry ids, date range and ctrlItem string, and return one decimal per
        /// entry-id key.
        /// </summary>
        Dictionary<long, decimal> GetBasePickedQty(Context ctx, List<long> entryIds, DateTime beginDate, DateTime endDate, string ctrlItem);
        Dictionary<long, decimal> GetMaxBasePickedQty(Context ctx, List<long> entryIds, DateTime beginDate, DateTime endDate, string ctrlItem);
        /// <summary>
        /// Each long key maps to a list of (long, decimal) pairs, so one call can carry many pairs
        /// per key; isForward is passed as a bool.
        /// </summary>
        void UpdatePPBOMPicekedQty(Context ctx, Dictionary<long, List<Tuple<long, decimal>>> dicPPBOMDatas, bool isForward);
        void RefreshInvetoryDatas(Context ctx, List<DynamicObject> ppBomDatas);

        // Called by 057 (its service helpers in 119); signatures as the callers use them.
        long GetPPBOMPKeyByMOEntryID(Context ctx, long moEntryId);
        /// <summary>
        /// Takes a list of strings and returns a list of longs; nothing in the result ties an
        /// output id to the input string it came from.
        /// </summary>
        List<long> GetStatusId(Context ctx, List<string> stockStatusIds);
    }

    public partial interface IPPBOMCalQtyService
    {

        // Called by 057 (its service helpers in 119); signatures as the callers use them.
        decimal CalConsumeQty(Context ctx, DynamicObject ppBom, int rowIndex);
        /// <summary>
        /// The Cal methods share one shape: the whole ppBom object plus a row index, returning one
        /// decimal. The caller must pass an index that exists among that object's rows.
        /// </summary>
        decimal CalMustQty(Context ctx, DynamicObject ppBom, int rowIndex);
        decimal CalNeedQty(Context ctx, DynamicObject ppBom, int rowIndex);
        decimal CalNoPickedQty(Context ctx, DynamicObject ppBom, int rowIndex);
        decimal CalStdQty(Context ctx, DynamicObject ppBom, int rowIndex);
        decimal CalWipQty(Context ctx, DynamicObject ppBom, int rowIndex);
    }

    public partial interface IPickMtrlService
    {
        /// <summary>
        /// Follows the same entry-id and source-entry-id pattern as the feed lookups.
        /// </summary>
        DynamicObjectCollection GetPickMtrlSerialInfo(Context ctx, List<long> entryId);
        DynamicObjectCollection GetPickMtrlUnAppSerialInfo(Context ctx, List<long> srcEntryId);
    }

    public partial interface IReturnMtrService
    {
        DynamicObjectCollection GetReturnMtrlSerialInfo(Context ctx, List<long> entryId);
        /// <summary>
        /// GetReturnMtrlStkAppSNInfo returns IEnumerable&lt;DynamicObject&gt;, while the other two
        /// return DynamicObjectCollection.
        /// </summary>
        IEnumerable<DynamicObject> GetReturnMtrlStkAppSNInfo(Context ctx, List<long> entryId);
        DynamicObjectCollection GetReturnMtrlStkAppValidateSnInfo(Context ctx, List<long> entryId);
    }
}
