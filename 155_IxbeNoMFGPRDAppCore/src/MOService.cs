// IxbeNo.MFG.PRD.App.Core: the PRD application service that MFGServiceFactory maps IMOService to (056 MFGServiceFactory.cs).
// Reads are written over the PRD tables the tree names; members whose work is an engine not in the tree, or that no
// caller in the tree calls, refuse with PRDAppCoreErrors (see PRDAppCoreErrors.cs).
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PRD.BackFlush;
using IxbeNo.Core.MFG.PRD.Line;
using IxbeNo.Core.MFG.PRD.MOScheduling;
using IxbeNo.Core.MFG.PRD.MoDirectSending;
using IxbeNo.Core.MFG.PRD.MoSchedulDetail;
using IxbeNo.Core.MFG.PRD.MoveMtrl;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.PRD.SrcOrderSchedule;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PRD;
using IxbeNo.MFG.Contracts;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Util;
using Kingdee.BOS;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Transactions;
using System;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using Kingdee.BOS.App.Data;

namespace IxbeNo.MFG.PRD.App.Core
{
    public class MOService : IMOService
    {
        public IOperationResult MOStateTransfer(Context ctx, IEnumerable<long> moEntryIds, string operation, OperateOption option)
        {
            // The MO state transfer engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMOService.MOStateTransfer", "MO state transfer");
        }

        public IOperationResult MOStateTransfer(Context ctx, IEnumerable<ExtendedDataEntity> moEntryDataEntities, FormOperation formOperation, OperateOption option)
        {
            // The MO state transfer engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMOService.MOStateTransfer", "MO state transfer");
        }

        public IOperationResult MOStateTransfer(Context ctx, IEnumerable<ExtendedDataEntity> moEntryDataEntities, string operation, OperateOption option)
        {
            // The MO state transfer engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMOService.MOStateTransfer", "MO state transfer");
        }

        public IOperationResult SynsBomToPPBOM(Context ctx, List<DynamicObject> lstMoEntryDatas, Dictionary<string, List<long>> dicMoentryId)
        {
            // The BOM expansion to material list engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMOService.SynsBomToPPBOM", "BOM expansion to material list");
        }

        public IOperationResult SynsBomToPPBOM(Context ctx, List<DynamicObject> lstMoEntryDatas, Dictionary<string, List<long>> dicMoentryId, bool ignoreReserveLinkChangeService)
        {
            // The BOM expansion to material list engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMOService.SynsBomToPPBOM", "BOM expansion to material list");
        }

        public IOperationResult SynsBomToPPBOM(Context ctx, List<DynamicObject> lstMoEntryDatas, Dictionary<string, List<long>> dicMoentryId, OperateOption option)
        {
            // The BOM expansion to material list engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMOService.SynsBomToPPBOM", "BOM expansion to material list");
        }

        public DynamicObjectCollection GetMaterialInfo(Context context, List<long> moEntryId)
        {
            throw PRDAppCoreErrors.NotWritten("IMOService.GetMaterialInfo");
        }

        public DynamicObjectCollection MOBillEntryStateByMOId(Context context, List<long> MOId)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.MOBillEntryStateByMOId");
        }

        public DynamicObjectCollection GetMoEntitysByPPBOMEntityIDs(Context ctx, string strPPBOMEntryIds)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.GetMoEntitysByPPBOMEntityIDs");
        }

        public DynamicObjectCollection GetMoEntitysByPPBOMEntityIDs(Context ctx, List<long> ppbomEntryIds)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.GetMoEntitysByPPBOMEntityIDs");
        }

        public DynamicObject GetMoEntryStatus(Context ctx, long lMoEntryId)
        {
            // The dispatch status (T_PRD_MOENTRY_A.FSTATUS: 6 closed, 7 account-closed ...) of one order row.
            return GetMoEntryStatus(ctx, new List<long> { lMoEntryId }).FirstOrDefault();
        }

        public DynamicObjectCollection GetMoEntryStatus(Context ctx, List<long> lMoEntryId)
        {
            if (lMoEntryId == null || lMoEntryId.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT A.FENTRYID, A.FSTATUS FROM T_PRD_MOENTRY_A A INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = A.FENTRYID";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, lMoEntryId.Distinct().ToArray()));
        }

        public DynamicObjectCollection GetMoEntryRelatedBillNo(Context ctx, List<long> lMoEntryId)
        {
            throw PRDAppCoreErrors.NotWritten("IMOService.GetMoEntryRelatedBillNo");
        }

        public DynamicObject GetMoStatus(Context ctx, long lMoId)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.GetMoStatus");
        }

        public DynamicObjectCollection GetMoStatus(Context ctx, List<long> lMoId)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.GetMoStatus");
        }

        public bool SuspendMoEntryByEntryId(Context ctx, List<long> entryIdList, int isSuspend = 0)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.SuspendMoEntryByEntryId");
        }

        public List<long> IsFitBackFlush(Context ctx, List<long> MoEntryIds, string backFlushType)
        {
            throw PRDAppCoreErrors.NotWritten("IMOService.IsFitBackFlush");
        }

        public List<long> GetMoEntryIdsByMoIds(Context ctx, List<long> lMoIds)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.GetMoEntryIdsByMoIds");
        }

        public DynamicObjectCollection GetMoInfoByPPBomId(Context ctx, List<long> lstPPBomId)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.GetMoInfoByPPBomId");
        }

        public DynamicObjectCollection GetMoEntityIdsByPPBomEntityId(Context ctx, List<long> lstPPBomEntityId)
        {
            // 058's TrackUpDownService holds this query (order rows of the given material-list rows).
            return new IxbeNo.SCM.App.Core.TrackUpDownService().GetMoEntityIdsByPPBomEntityId(ctx, lstPPBomEntityId);
        }

        public bool IsSamePrdOrg(Context ctx, List<long> Ids)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.IsSamePrdOrg");
        }

        public DynamicObjectCollection GetMoEntryStockLimit(Context ctx, List<long> lMoEntryId)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.GetMoEntryStockLimit");
        }

        public DynamicObjectCollection GetMoEntryStockLimitById(Context ctx, List<long> lMoId)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.GetMoEntryStockLimitById");
        }

        public DynamicObjectCollection GetMoEntryStockandRPTSelectBill(Context ctx, List<long> MoEntryIdList, List<long> PRDReprotBill)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.GetMoEntryStockandRPTSelectBill");
        }

        public DynamicObjectCollection GetMoLotAuxPropInfo(Context ctx, List<long> lstMoEntryId)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.GetMoLotAuxPropInfo");
        }

        public DynamicObjectCollection GetMoDocStatus(Context ctx, bool isEntryId, List<long> lsKeyId, List<Kingdee.BOS.Core.Enums.BOSEnums.Enu_BillStatus> allowDocStatus = null)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.GetMoDocStatus");
        }

        public DynamicObjectCollection GetMoCancelStatus(Context ctx, bool isEntryId, List<long> lsKeyId, List<Kingdee.BOS.Core.Enums.BOSEnums.Enu_CancelStatus> allowCancelStatus = null)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.GetMoCancelStatus");
        }

        public DynamicObjectCollection GetMoEntryStatus(Context ctx, bool isEntryId, List<long> lsKeyId, List<Enu_MOREQ_Status> allowStatus = null)
        {
            throw PRDAppCoreErrors.NotWritten("IMOService.GetMoEntryStatus");
        }

        public DynamicObjectCollection GetMoEntrySuspend(Context ctx, bool isEntryId, List<long> lsKeyId, int isSuspend = -1)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.GetMoEntrySuspend");
        }

        public DynamicObject GetSampleMoe(Context ctx, long lMoId, long lMoEntryId)
        {
            throw PRDAppCoreErrors.NotWritten("IMOService.GetSampleMoe");
        }

        public void SetDefWorkShop(Context ctx, ExtendedDataEntity[] headEntityDataes)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.SetDefWorkShop");
        }

        public Dictionary<long, String> GetMoTypeByMoId(Context ctx, List<long> moIds)
        {
            // The bill type (FBILLTYPE) of each production order, keyed by order id; the first row of an order is kept
            // (as 022's AbstractBaseBackFlushService.GetMoTypeByMoId reads it).
            Dictionary<long, string> result = new Dictionary<long, string>();
            if (moIds == null || moIds.Count == 0)
            {
                return result;
            }
            string sql = @"SELECT T.FID, T.FBILLTYPE FROM T_PRD_MO T INNER JOIN TABLE(fn_StrSplit(@FID, ',', 1)) SP ON SP.FID = T.FID";
            foreach (DynamicObject item in DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@FID", KDDbType.udt_inttable, moIds.Distinct().ToArray())))
            {
                long id = Convert.ToInt64(item["FID"]);
                if (!result.ContainsKey(id))
                {
                    result.Add(id, Convert.ToString(item["FBILLTYPE"]));
                }
            }
            return result;
        }

        public List<string> GetMoBillNOByMoId(Context ctx, List<long> moIds)
        {
            if (moIds == null || moIds.Count == 0)
            {
                return new List<string>();
            }
            string sql = @"SELECT T.FBILLNO FROM T_PRD_MO T INNER JOIN TABLE(fn_StrSplit(@FID, ',', 1)) SP ON SP.FID = T.FID ORDER BY T.FBILLNO";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@FID", KDDbType.udt_inttable, moIds.Distinct().ToArray()))
                .Select(o => Convert.ToString(o["FBILLNO"])).Distinct().ToList();
        }

        public void PrepareUpdateMoPrepareMtrlQy(Context ctx, List<long> lstPrepareMtrlMoEntryIds, bool isAdd)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.PrepareUpdateMoPrepareMtrlQy");
        }

        public void UpdateMatchQtyByMA(Context ctx, List<long> maeIds, bool isAdd)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.UpdateMatchQtyByMA");
        }

        public DynamicObjectCollection GetMoEntrySelQty(Context ctx, long moEntryId)
        {
            throw PRDAppCoreErrors.NotWritten("IMOService.GetMoEntrySelQty");
        }

        public DynamicObjectCollection GetMoPlanEntity(Context ctx, List<long> lstMoKey)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.GetMoPlanEntity");
        }

        public void SplitMoBill(Context ctx, long moBillId, long rowId, DynamicObject moBillSplitRow)
        {
            // The MO split engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMOService.SplitMoBill", "MO split");
        }

        public DynamicObjectCollection GetMORowDataObject(Context ctx, FormMetadata moMeta, int count)
        {
            throw PRDAppCoreErrors.NotWritten("IMOService.GetMORowDataObject");
        }

        public IOperationResult SyncBomToSimulatedPPBOM(Context ctx, List<DynamicObject> moEntryData, Dictionary<string, List<long>> dicMoentryId)
        {
            // The BOM expansion to material list engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMOService.SyncBomToSimulatedPPBOM", "BOM expansion to material list");
        }

        public IOperationResult GetSimulatedPPBOM(Context ctx, List<DynamicObject> moEntryData, Dictionary<string, List<long>> dicMoentryId, OperateOption option = null)
        {
            // The BOM expansion to material list engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMOService.GetSimulatedPPBOM", "BOM expansion to material list");
        }

        public IOperationResult SyncBomToSimulatedPPBOM(Context ctx, List<DynamicObject> moEntryData, Dictionary<string, List<long>> dicMoentryId, bool isSkip = true)
        {
            // The BOM expansion to material list engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMOService.SyncBomToSimulatedPPBOM", "BOM expansion to material list");
        }

        public IOperationResult SyncBomToSimulatedPPBOM(Context ctx, List<DynamicObject> moEntryData, Dictionary<string, List<long>> dicMoentryId, bool isSkip = true, bool deleteSkipRow = false)
        {
            // The BOM expansion to material list engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMOService.SyncBomToSimulatedPPBOM", "BOM expansion to material list");
        }

        public Dictionary<long, long> GetMainProductEntryIdByCoby(Context ctx, List<long> cobyMoEntryIds)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.GetMainProductEntryIdByCoby");
        }

        public void UpdateNoStockInQty(Context ctx, List<DynamicObject> moEntryDatas)
        {
            throw PRDAppCoreErrors.NotWritten("IMOService.UpdateNoStockInQty");
        }

        public void UpdateNoStockInQtyInDB(Context ctx, List<long> moEntryIds)
        {
            throw PRDAppCoreErrors.NotWritten("IMOService.UpdateNoStockInQtyInDB");
        }

        public Dictionary<long, DynamicObject> GetMoEntryLinkCalendarData(Context ctx, object[] moeIds)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.GetMoEntryLinkCalendarData");
        }

        public void SetMoentryFieldInfo(Context ctx, List<long> moeIds, string tableName, string fieldName, object objValue)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.SetMoentryFieldInfo");
        }

        public List<DynamicObject> GetFlexProductLines(Context ctx, long prdOrgId)
        {
            throw PRDAppCoreErrors.NotWritten("IMOService.GetFlexProductLines");
        }

        public List<DynamicObject> GetLatestSelLines(Context ctx, long prdOrgId)
        {
            throw PRDAppCoreErrors.NotWritten("IMOService.GetLatestSelLines");
        }

        public void UpdateMoPickQty(Context ctx, List<long> moEntryId, bool isCount = false)
        {
            throw PRDAppCoreErrors.NotWritten("IMOService.UpdateMoPickQty");
        }

        public DynamicObjectCollection GetMoRptInfoByEntryId(Context ctx, List<long> moEntryid)
        {
            throw PRDAppCoreErrors.NotWritten("IMOService.GetMoRptInfoByEntryId");
        }

        public DynamicObjectCollection GetMOAnalysisData(Context ctx, string userName, DateTime dtNow)
        {
            throw PRDAppCoreErrors.NotWritten("IMOService.GetMOAnalysisData");
        }

        public DynamicObjectCollection GetMOQtyOfThisWeek(Context ctx, string userName, DateTime dtNow)
        {
            throw PRDAppCoreErrors.NotWritten("IMOService.GetMOQtyOfThisWeek");
        }

        public DynamicObjectCollection GetMoInfoByMoEntryId(Context ctx, List<long> moEntryIds)
        {
            throw PRDAppCoreErrors.NotWritten("IMOService.GetMoInfoByMoEntryId");
        }

        public IOperationResult UpdatePPBOMNeedDateFromMO(Context ctx, IEnumerable<DynamicObject> roeData, bool cantainChanged = false)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.UpdatePPBOMNeedDateFromMO");
        }

        public void ClearForceCloseReason(Context ctx, List<long> moEntryid)
        {
            throw PRDAppCoreErrors.NotInTree("IMOService.ClearForceCloseReason", "the order entry's force-close-reason column");
        }

        public IOperationResult DeleteLCProdcut(Context ctx, List<long> moIds, List<long> moEntryIds)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.DeleteLCProdcut");
        }

        public DynamicObjectCollection GetConveryDateByMoEntryIds(Context ctx, List<long> moEntryIds)
        {
            throw PRDAppCoreErrors.NotWritten("IMOService.GetConveryDateByMoEntryIds");
        }

        public string MoInit(Context ctx)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.MoInit");
        }

        public DynamicObjectCollection GetDetailMoInfoByMoEntryId(Context ctx, List<long> moEntryIds)
        {
            throw PRDAppCoreErrors.NotWritten("IMOService.GetDetailMoInfoByMoEntryId");
        }

        public DynamicObjectCollection GetCobyEntityBySelectEntryIds(Context ctx, List<long> lstMoEntryIds)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.GetCobyEntityBySelectEntryIds");
        }

        public DynamicObjectCollection HaveSerialNumberByEntryIds(Context ctx, List<long> entryIds)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.HaveSerialNumberByEntryIds");
        }

        public Dictionary<long, IGrouping<long, DynamicObject>> GetMoChNotAuditDatas(Context ctx, List<long> moEntryIds)
        {
            // The order-change bills not yet audited (document status other than "C") on these order entries, grouped by
            // order entry (080 MoBillSplit / MOBillEdit.7 and 057 PCPlatForm list their FBILLNO); tables as 020 CONST_PRD_MOChange names them.
            if (moEntryIds == null || moEntryIds.Count == 0)
            {
                return new Dictionary<long, IGrouping<long, DynamicObject>>();
            }
            string sql = @"SELECT CE.FMOENTRYID, C.FID, C.FBILLNO, C.FDOCUMENTSTATUS FROM T_PRD_MOCHANGE C
INNER JOIN T_PRD_MOCHANGEENTRY CE ON CE.FID = C.FID
INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = CE.FMOENTRYID
WHERE C.FDOCUMENTSTATUS <> 'C'";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, moEntryIds.Distinct().ToArray()))
                .GroupBy(o => Convert.ToInt64(o["FMOENTRYID"])).ToDictionary(g => g.Key, g => g);
        }

        public DynamicObjectCollection GetBillTypeUnAudit(Context ctx, string formId)
        {
            throw PRDAppCoreErrors.NotWritten("IMOService.GetBillTypeUnAudit");
        }

        public void ModifyMoConveyDate(Context ctx, UpdateMoConveyDateOption option, IOperationResult result)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.ModifyMoConveyDate");
        }

        public Dictionary<long, IGrouping<long, DynamicObject>> GetOperationPlanningByMoEntryId(Context ctx, List<long> moEntryIdLst)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.GetOperationPlanningByMoEntryId");
        }
    }
}
