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
            // 078's UpdateDetailDataLogicUnit calls its own GetMaterialInfo; nothing calls this member.
            throw PRDAppCoreErrors.NoCaller("IMOService.GetMaterialInfo");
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
            // 080 lists the lower-level production/subcontract orders generated from an order row (FENTRYID, FSEQ, FBILLNO);
            // the column that ties such an order to the row it came from stands in no file.
            throw PRDAppCoreErrors.NotInTree("IMOService.GetMoEntryRelatedBillNo", "the link of a lower-level order to the order row it was generated from");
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
            // The order rows whose order's bill type sets the backflush mode (MoBillTypeParaSetting.BackFlushMode, as 022's
            // backflush services read it) to backFlushType; 058's CommonService reads the bill-type parameters.
            if (MoEntryIds == null || MoEntryIds.Count == 0)
            {
                return new List<long>();
            }
            List<string> billTypes = new IxbeNo.SCM.App.Core.CommonService().GetParamProfileByFormId(ctx, "PRD_MO", "MoBillTypeParaSetting", "BackFlushMode", backFlushType);
            if (billTypes == null || billTypes.Count == 0)
            {
                return new List<long>();
            }
            string sql = @"SELECT E.FENTRYID FROM T_PRD_MOENTRY E INNER JOIN T_PRD_MO M ON M.FID = E.FID
            INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = E.FENTRYID
            INNER JOIN TABLE(fn_StrSplit(@TYPES, ',', 3)) BT ON BT.FID = M.FBILLTYPE";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, MoEntryIds.Distinct().ToArray()),
                new SqlParam("@TYPES", KDDbType.udt_varchartable, billTypes.Distinct().ToArray()))
                .Select(o => Convert.ToInt64(o["FENTRYID"])).ToList();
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
            // The dispatch status of order rows (by row, or by order when isEntryId is false), kept to the allowed states when given.
            if (lsKeyId == null || lsKeyId.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = string.Format(@"SELECT E.FID, E.FENTRYID, E.FSEQ, A.FSTATUS FROM T_PRD_MOENTRY E INNER JOIN T_PRD_MOENTRY_A A ON A.FENTRYID = E.FENTRYID
            INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = E.{0} ORDER BY E.FID, E.FSEQ", isEntryId ? "FENTRYID" : "FID");
            DynamicObjectCollection rows = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, lsKeyId.Distinct().ToArray()));
            if (allowStatus == null || allowStatus.Count == 0)
            {
                return rows;
            }
            HashSet<string> allowed = new HashSet<string>(allowStatus.Select(s => ((int)s).ToString()));
            DynamicObjectCollection kept = new DynamicObjectCollection(rows.DynamicCollectionItemPropertyType);
            foreach (DynamicObject row in rows.Where(r => allowed.Contains(Convert.ToString(r["FSTATUS"]))))
            {
                kept.Add(row);
            }
            return kept;
        }

        public DynamicObjectCollection GetMoEntrySuspend(Context ctx, bool isEntryId, List<long> lsKeyId, int isSuspend = -1)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.GetMoEntrySuspend");
        }

        public DynamicObject GetSampleMoe(Context ctx, long lMoId, long lMoEntryId)
        {
            // One order row with the head fields that 080's BOM expansion copies (RegFieldInfo_ForMo's value names), its in-stock
            // owner, its BOM number and its material's master id. Head columns are named after their field keys (FWorkShopID0 is
            // the head workshop FWORKSHOPID, as 080's MoBillSplit filter names it).
            string sql = @"SELECT M.FID, M.FBILLNO, M.FBILLTYPE, M.FPRDORGID, M.FWORKSHOPID AS FWORKSHOPID0, M.FOWNERTYPEID, M.FOWNERID,
            M.FWORKGROUPID, M.FPLANNERID, M.FTRUSTTEED, M.FCANCELSTATUS, E.FENTRYID, E.FPRODUCTTYPE, E.FINSTOCKOWNERTYPEID, E.FINSTOCKOWNERID,
            E.FAUXPROPID, B.FNUMBER AS FBOMNUMBER, MT.FMASTERID
            FROM T_PRD_MO M INNER JOIN T_PRD_MOENTRY E ON E.FID = M.FID
            LEFT JOIN T_ENG_BOM B ON B.FID = E.FBOMID
            LEFT JOIN T_BD_MATERIAL MT ON MT.FMATERIALID = E.FMATERIALID
            WHERE M.FID = @FID AND E.FENTRYID = @FENTRYID";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@FID", KDDbType.Int64, lMoId), new SqlParam("@FENTRYID", KDDbType.Int64, lMoEntryId)).FirstOrDefault();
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
            // The order row's quantity less its report-selected quantity (FREPQTY) and less its stock-in selected quantities
            // (FSTOCKINQTY: qualified, failed, scrap and remade), the balances 080's MoBillSplit filter compares, with the
            // selected quantities themselves for MOBillEdit's RefreshSelAuxQty. The selected-quantity columns are taken to stand
            // beside the stock-in quantities on T_PRD_MOENTRY_A (remade on _Q, as FSTOCKINREMADEQTY): a guess, no file shows them.
            string sql = @"SELECT E.FENTRYID, A.FREPQUASELAUXQTY, A.FREPQUAAUXQTY, A.FREPFAILSELAUXQTY, A.FSTOCKINQUASELAUXQTY, A.FSTOCKINQUAAUXQTY,
            A.FSTOCKINFAILSELAUXQTY, E.FQTY - A.FREPQUASELAUXQTY AS FREPQTY,
            E.FQTY - (A.FSTOCKINQUASELAUXQTY + A.FSTOCKINFAILSELAUXQTY + A.FSTOCKINSCRAPSELQTY + Q.FSTOCKINREMADESELQTY) AS FSTOCKINQTY
            FROM T_PRD_MOENTRY E INNER JOIN T_PRD_MOENTRY_A A ON A.FENTRYID = E.FENTRYID INNER JOIN T_PRD_MOENTRY_Q Q ON Q.FENTRYID = E.FENTRYID
            WHERE E.FENTRYID = @FENTRYID";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text, new SqlParam("@FENTRYID", KDDbType.Int64, moEntryId));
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
            // count new, empty order rows of the order form's row type (080's PrepareMtrlBillEdit fills one as a virtual order).
            DynamicObjectCollection rows = new DynamicObjectCollection(null);
            DynamicObjectType rowType = moMeta.BusinessInfo.GetEntryEntity("FTreeEntity").DynamicObjectType;
            for (int i = 0; i < count; i++)
            {
                rows.Add(new DynamicObject(rowType));
            }
            return rows;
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
            // The rows' quantity not yet stocked in: quantity less the qualified, failed, scrap and remade stock-in quantities plus
            // the restocked quantity (the in-stock sum 078's PCPlatForm query reads), on each row of the orders handed in.
            foreach (DynamicObject mo in moEntryDatas ?? new List<DynamicObject>())
            {
                DynamicObjectCollection rows = mo["TreeEntity"] as DynamicObjectCollection;
                foreach (DynamicObject row in rows ?? new DynamicObjectCollection(null))
                {
                    decimal inStock = RowQty(row, "StockInQuaAuxQty") + RowQty(row, "StockInFailAuxQty") + RowQty(row, "StockInScrapQty")
                        + RowQty(row, "StockInReMadeQty") - RowQty(row, "ReStkQty");
                    row["NoStockInQty"] = RowQty(row, "Qty") - inStock;
                    if (row.DynamicObjectType.Properties.ContainsKey("BaseNoStockInQty"))
                    {
                        decimal baseInStock = RowQty(row, "BaseStockInQuaQty") + RowQty(row, "BaseStockInFailQty") + RowQty(row, "BaseStockInScrapQty")
                            + RowQty(row, "BaseStockInReMadeQty") - RowQty(row, "BaseReStkQty");
                        row["BaseNoStockInQty"] = RowQty(row, "BaseUnitQty") - baseInStock;
                    }
                }
            }
        }

        public void UpdateNoStockInQtyInDB(Context ctx, List<long> moEntryIds)
        {
            // As UpdateNoStockInQty, on the stored rows (T_PRD_MOENTRY_Q.FNOSTOCKINQTY / FBASENOSTOCKINQTY, the columns 078 reads;
            // the base stock-in columns as 078's ReserveDataService reads them).
            if (moEntryIds == null || moEntryIds.Count == 0)
            {
                return;
            }
            string sql = @"UPDATE T_PRD_MOENTRY_Q SET
            FNOSTOCKINQTY = (SELECT E.FQTY - (A.FSTOCKINQUAAUXQTY + A.FSTOCKINFAILAUXQTY + A.FSTOCKINSCRAPQTY + T_PRD_MOENTRY_Q.FSTOCKINREMADEQTY - T_PRD_MOENTRY_Q.FRESTKQTY)
                FROM T_PRD_MOENTRY E INNER JOIN T_PRD_MOENTRY_A A ON A.FENTRYID = E.FENTRYID WHERE E.FENTRYID = T_PRD_MOENTRY_Q.FENTRYID),
            FBASENOSTOCKINQTY = (SELECT E.FBASEUNITQTY - (A.FSTOCKINQUAQTY + A.FSTOCKINFAILQTY + A.FBASESTOCKINSCRAPQTY + T_PRD_MOENTRY_Q.FBASESTOCKINREMADEQTY - T_PRD_MOENTRY_Q.FBASERESTKQTY)
                FROM T_PRD_MOENTRY E INNER JOIN T_PRD_MOENTRY_A A ON A.FENTRYID = E.FENTRYID WHERE E.FENTRYID = T_PRD_MOENTRY_Q.FENTRYID)
            WHERE FENTRYID IN (SELECT SP.FID FROM TABLE(fn_StrSplit(@IDS, ',', 1)) SP)";
            DBUtils.Execute(ctx, sql, new List<SqlParam> { new SqlParam("@IDS", KDDbType.udt_inttable, moEntryIds.Distinct().ToArray()) });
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
            // 080's MoScheduleLineSelEdit lists the flexible production lines of the organisation (Id, DeptID_Id); their table
            // stands in no file.
            throw PRDAppCoreErrors.NotInTree("IMOService.GetFlexProductLines", "the flexible production line table");
        }

        public List<DynamicObject> GetLatestSelLines(Context ctx, long prdOrgId)
        {
            // 080's MoScheduleLineSelEdit reads the last saved line selection (its Entry rows with IsSelected, the line and its
            // limits); where such a selection is saved stands in no file.
            throw PRDAppCoreErrors.NotInTree("IMOService.GetLatestSelLines", "the store of saved production-line selections");
        }

        public void UpdateMoPickQty(Context ctx, List<long> moEntryId, bool isCount = false)
        {
            // The order's picked sets and pick state are derived from its material-list picked quantities; the rule that turns
            // them into sets stands in no file.
            throw PRDAppCoreErrors.NotInTree("IMOService.UpdateMoPickQty", "the rule that turns material-list picked quantities into the order's picked sets");
        }

        public DynamicObjectCollection GetMoRptInfoByEntryId(Context ctx, List<long> moEntryid)
        {
            // The order rows with a report row whose inspection quantity is not 0 (one row each: MOENTRYID, MOSEQ), which 080
            // refuses to release urgently.
            if (moEntryid == null || moEntryid.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT R.FMOENTRYID AS MOENTRYID, MAX(R.FMOENTRYSEQ) AS MOSEQ FROM T_PRD_MORPTENTRY R
            INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = R.FMOENTRYID WHERE R.FINSPECTQTY <> 0 GROUP BY R.FMOENTRYID";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, moEntryid.Distinct().ToArray()));
        }

        public DynamicObjectCollection GetMOAnalysisData(Context ctx, string userName, DateTime dtNow)
        {
            // 080's completion chart counts the user's orders (MOINSTOCKEDQTY against MOINSTOCKQTYLIMIT); which orders and dates
            // it counts stands in no file.
            throw PRDAppCoreErrors.NotInTree("IMOService.GetMOAnalysisData", "the order and date rule of the completion chart");
        }

        public DynamicObjectCollection GetMOQtyOfThisWeek(Context ctx, string userName, DateTime dtNow)
        {
            // 080's week chart sums order and in-stock quantities per day (FDATE, MOQTY, INSTOCKQTY) for the user; which orders and
            // which in-stock dates it sums stands in no file.
            throw PRDAppCoreErrors.NotInTree("IMOService.GetMOQtyOfThisWeek", "the order and in-stock rule of the week chart");
        }

        public DynamicObjectCollection GetMoInfoByMoEntryId(Context ctx, List<long> moEntryIds)
        {
            // The order rows that 080's split checks read: bill number, row, type, states, quantity, reported and report-selected
            // quantities, conveyance date and organisation.
            if (moEntryIds == null || moEntryIds.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT E.FENTRYID, M.FID, M.FBILLNO, E.FSEQ, E.FPRODUCTTYPE, M.FDOCUMENTSTATUS, A.FSTATUS, E.FQTY, A.FRPTFINISHQTY AS RPTQTY,
            A.FREPQUASELAUXQTY, E.FCONVEYDATE, M.FPRDORGID
            FROM T_PRD_MOENTRY E INNER JOIN T_PRD_MO M ON M.FID = E.FID INNER JOIN T_PRD_MOENTRY_A A ON A.FENTRYID = E.FENTRYID
            INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = E.FENTRYID ORDER BY M.FBILLNO, E.FSEQ";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, moEntryIds.Distinct().ToArray()));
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
            // Each order row's conveyance date and its order's entrusting organisation (FENTRYID, FCONVEYDATE, FENTRUSTORGID).
            if (moEntryIds == null || moEntryIds.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT E.FENTRYID, E.FCONVEYDATE, M.FENTRUSTORGID FROM T_PRD_MOENTRY E INNER JOIN T_PRD_MO M ON M.FID = E.FID
            INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = E.FENTRYID";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, moEntryIds.Distinct().ToArray()));
        }

        public string MoInit(Context ctx)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.MoInit");
        }

        public DynamicObjectCollection GetDetailMoInfoByMoEntryId(Context ctx, List<long> moEntryIds)
        {
            // The given order rows with their co-products (rows of the same order whose FPARENTROWID is the row's FROWID, as 080's
            // MOBillEdit and 022's Common2MOConvert set it): FENTRYID, FPRODUCTTYPE and the base quantity.
            if (moEntryIds == null || moEntryIds.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT E.FENTRYID, E.FID, E.FSEQ, E.FPRODUCTTYPE, E.FMATERIALID, E.FBASEUNITQTY, E.FQTY FROM T_PRD_MOENTRY E
            INNER JOIN T_PRD_MOENTRY P ON P.FID = E.FID AND (P.FENTRYID = E.FENTRYID OR (P.FROWID <> ' ' AND E.FPARENTROWID = P.FROWID))
            INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = P.FENTRYID ORDER BY E.FID, E.FSEQ";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, moEntryIds.Distinct().ToArray()));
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
            // The bill types of the form that cannot be used: not approved or forbidden, the complement of the usable
            // types (T_BAS_BILLTYPE as 080 MoveMtrlEdit reads it); 080 MOBillEdit / MOBillList refuse to copy an order of one.
            string sql = @"SELECT T.FBILLTYPEID AS BILLTYPEID FROM T_BAS_BILLTYPE T WHERE T.FBILLFORMID = @FORMID AND (T.FDOCUMENTSTATUS <> 'C' OR T.FFORBIDSTATUS <> 'A') ORDER BY T.FBILLTYPEID";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@FORMID", KDDbType.String, formId));
        }

        public void ModifyMoConveyDate(Context ctx, UpdateMoConveyDateOption option, IOperationResult result)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.ModifyMoConveyDate");
        }

        public Dictionary<long, IGrouping<long, DynamicObject>> GetOperationPlanningByMoEntryId(Context ctx, List<long> moEntryIdLst)
        {
            throw PRDAppCoreErrors.NoCaller("IMOService.GetOperationPlanningByMoEntryId");
        }

        // A quantity of a row, 0 when the row's type has no such property or it is empty.
        private static decimal RowQty(DynamicObject row, string name)
        {
            return row.DynamicObjectType.Properties.ContainsKey(name) && row[name] != null ? Convert.ToDecimal(row[name]) : 0m;
        }
    }
}
