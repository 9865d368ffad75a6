// IxbeNo.MFG.PRD.App.Core: the PRD application service that MFGServiceFactory maps IPPBOGaldeRo to (056 MFGServiceFactory.cs).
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
    public class PPBOGaldeRo : IPPBOGaldeRo
    {
        public void SetReplaceGroupValue(Context ctx, List<DynamicObject> entryDatas)
        {
            // 022's MFGBomHelperUtil numbers the replace groups of BOM-like rows (ReplaceGroup); material-list rows are numbered the same way.
            IxbeNo.MFG.App.MFGBomHelperUtil.SetReplaceGroupValue(ctx, entryDatas);
        }

        public List<DynamicObject> RefreshInvetoryDatasForBackFlush(Context ctx, List<long> ppBomEntryIds)
        {
            throw PRDAppCoreErrors.EngineNotInTree("IPPBOGaldeRo.RefreshInvetoryDatasForBackFlush", "stock availability recomputation");
        }

        public DynamicObjectCollection GetPPBOMEntryDatas(Context ctx, Dictionary<long, List<long>> dicPPBOMIdS, List<long> ppbomIds, List<long> ppbomEntryIds)
        {
            // 080's PPBOMMQModify adds the answer's rows straight into its own entity; how material-list rows map onto that
            // form's rows stands in no file.
            throw PRDAppCoreErrors.NotInTree("IPPBOGaldeRo.GetPPBOMEntryDatas", "the mapping of material-list rows onto the quantity-modify form's rows");
        }

        public DynamicObjectCollection GetPPBOMCHEntryDatas(Context ctx, List<long> ppbomCHEntryIds)
        {
            // As GetPPBOMEntryDatas, from material-list change rows.
            throw PRDAppCoreErrors.NotInTree("IPPBOGaldeRo.GetPPBOMCHEntryDatas", "the mapping of material-list change rows onto the quantity-modify form's rows");
        }

        public DynamicObjectCollection LoadPPBomData(Context ctx, List<long> entryIds)
        {
            // The whole material lists (PRD_PPBOM bills) of the given order rows (T_PRD_PPBOM.FMOENTRYID); 080's
            // PrepareMtrlBillEdit views each as a PPBomBillView.
            if (entryIds == null || entryIds.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT T.FID FROM T_PRD_PPBOM T INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = T.FMOENTRYID ORDER BY T.FID";
            List<long> ids = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, entryIds.Distinct().ToArray())).Select(o => Convert.ToInt64(o["FID"])).ToList();
            return PRDBills.Load(ctx, "PRD_PPBOM", ids);
        }

        public IDictionary<long, long> GetPpBomInfo(Context ctx, List<long> moEntryIds)
        {
            // Order row of each material list (T_PRD_PPBOM.FID -> FMOENTRYID): 080 MOBillEdit passes the keys on as
            // material-list ids and reads the values as order rows.
            Dictionary<long, long> result = new Dictionary<long, long>();
            if (moEntryIds == null || moEntryIds.Count == 0)
            {
                return result;
            }
            string sql = @"SELECT T.FMOENTRYID, T.FID FROM T_PRD_PPBOM T INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = T.FMOENTRYID";
            foreach (DynamicObject item in DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, moEntryIds.Distinct().ToArray())))
            {
                long ppbomId = Convert.ToInt64(item["FID"]);
                if (!result.ContainsKey(ppbomId))
                {
                    result.Add(ppbomId, Convert.ToInt64(item["FMOENTRYID"]));
                }
            }
            return result;
        }

        public List<long> ValidatePpBomIsPush(Context ctx, FormMetadata metadata, string entryKey, List<long> ppbomIds)
        {
            // The material lists that already have rows pushed on to pick, feed or return bills (their rows' FPPBOMENTRYID, as
            // 155's other pick/feed/return reads join them): 080's MOBillEdit refuses to delete the order rows of these.
            if (ppbomIds == null || ppbomIds.Count == 0)
            {
                return new List<long>();
            }
            string sql = @"SELECT DISTINCT E.FID FROM T_PRD_PPBOMENTRY E INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = E.FID
            WHERE EXISTS (SELECT 1 FROM T_PRD_PICKMTRLDATA P WHERE P.FPPBOMENTRYID = E.FENTRYID)
            OR EXISTS (SELECT 1 FROM T_PRD_FEEDMTRLDATA F WHERE F.FPPBOMENTRYID = E.FENTRYID)
            OR EXISTS (SELECT 1 FROM T_PRD_RETURNMTRLENTRY R WHERE R.FPPBOMENTRYID = E.FENTRYID)";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, ppbomIds.Distinct().ToArray())).Select(o => Convert.ToInt64(o["FID"])).ToList();
        }

        public DynamicObjectCollection GetPPBomEntityForSort(Context ctx, List<long> pPBOMEntryIdesByMOEntryID)
        {
            // Keys and sequence of the material-list rows (080 MOBillEdit.4 / MOBillList.6 sort by FMOID, FMOENTRYID, FSEQ
            // and select by FID, FENTRYID).
            if (pPBOMEntryIdesByMOEntryID == null || pPBOMEntryIdesByMOEntryID.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT E.FID, E.FENTRYID, E.FMOID, E.FMOENTRYID, E.FSEQ FROM T_PRD_PPBOMENTRY E INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = E.FENTRYID";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, pPBOMEntryIdesByMOEntryID.Distinct().ToArray()));
        }

        public List<DynamicObject> GetBomDatas(Context ctx, List<long> ids)
        {
            // The child material of each BOM entry on a material-list row's path (080 PPBOMList / PPBOMEdit group by
            // BOMENTRYID and read MTRLID as the top / parent material of expanded rows).
            if (ids == null || ids.Count == 0)
            {
                return new List<DynamicObject>();
            }
            string sql = @"SELECT C.FENTRYID AS BOMENTRYID, C.FID AS BOMID, C.FMATERIALID AS MTRLID FROM T_ENG_BOMCHILD C INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = C.FENTRYID";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, ids.Distinct().ToArray())).ToList();
        }

        public DynamicObjectCollection GetBaseWipInfo(Context ctx, List<long> ppbomEntryIds)
        {
            // Remaining work-in-process (base unit) of material-list rows; 080 MOMonEndTransferEdit checks the quantity to
            // transfer against FREMAINQTY. Guess: the WIP kept in T_PRD_PPBOMENTRY_Q.FBASEWIPQTY (written by 022
            // AbstractWIPConsumeService) stands for the remaining WIP the caller's message spells out.
            if (ppbomEntryIds == null || ppbomEntryIds.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT Q.FENTRYID, Q.FBASEWIPQTY, Q.FBASEWIPQTY AS FREMAINQTY FROM T_PRD_PPBOMENTRY_Q Q
INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = Q.FENTRYID";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, ppbomEntryIds.Distinct().ToArray()));
        }

        public IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMChildType GetMaterialType(Context ctx, long ppbomEntryId)
        {
            // The child type of one material-list row (T_PRD_PPBOMENTRY.FMATERIALTYPE: 1 common, 2 return, 3 replace).
            string sql = @"SELECT FMATERIALTYPE FROM T_PRD_PPBOMENTRY WHERE FENTRYID = @FENTRYID";
            string value = DBUtils.ExecuteScalar<string>(ctx, sql, null, new SqlParam("@FENTRYID", KDDbType.Int64, ppbomEntryId));
            int type;
            if (string.IsNullOrWhiteSpace(value) || !int.TryParse(value.Trim(), out type))
            {
                return IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMChildType.KdNone;
            }
            return (IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMChildType)type;
        }

        public DynamicObject AddExpandRToPPBOMEntrys(Context ctx, List<DynamicObject> moEntrys, DynamicObject subRowEntry, bool isSkipLayer)
        {
            // The BOM expansion to material list engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IPPBOGaldeRo.AddExpandRToPPBOMEntrys", "BOM expansion to material list");
        }

        public List<long> GetPPBOMEntryIdesByMOEntryID(Context ctx, List<long> moEntryIds, bool isEntry)
        {
            // Material-list rows of the given order rows (isEntry) or orders.
            if (moEntryIds == null || moEntryIds.Count == 0)
            {
                return new List<long>();
            }
            string sql = isEntry
                ? @"SELECT E.FENTRYID FROM T_PRD_PPBOMENTRY E INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = E.FMOENTRYID ORDER BY E.FENTRYID"
                : @"SELECT E.FENTRYID FROM T_PRD_PPBOMENTRY E INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = E.FMOID ORDER BY E.FENTRYID";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, moEntryIds.Distinct().ToArray()))
                .Select(o => Convert.ToInt64(o["FENTRYID"])).ToList();
        }

        public Dictionary<long, decimal> GetBasePickedQty(Context ctx, List<long> entryIds, DateTime beginDate, DateTime endDate, string ctrlItem)
        {
            // Reached only through 022's MFGServiceImpl pass-through for finance; what the control item (ctrlItem) selects stands in no file.
            throw PRDAppCoreErrors.NotInTree("IPPBOGaldeRo.GetBasePickedQty", "the finance control item (ctrlItem) that selects which picks count");
        }

        public Dictionary<long, decimal> GetMaxBasePickedQty(Context ctx, List<long> entryIds, DateTime beginDate, DateTime endDate, string ctrlItem)
        {
            throw PRDAppCoreErrors.NotInTree("IPPBOGaldeRo.GetMaxBasePickedQty", "the finance control item (ctrlItem) and the maximum rule over picked quantities");
        }

        public void UpdatePPBOMPicekedQty(Context ctx, Dictionary<long, List<Tuple<long, decimal>>> dicPPBOMDatas, bool isForward)
        {
            // Reached only through 022's MFGServiceImpl pass-through for finance; what the keys and pairs of dicPPBOMDatas stand for stands in no file.
            throw PRDAppCoreErrors.NotInTree("IPPBOGaldeRo.UpdatePPBOMPicekedQty", "the meaning of dicPPBOMDatas' keys and pairs");
        }

        public void RefreshInvetoryDatas(Context ctx, List<DynamicObject> ppBomDatas)
        {
            throw PRDAppCoreErrors.EngineNotInTree("IPPBOGaldeRo.RefreshInvetoryDatas", "stock availability recomputation");
        }

        public long GetPPBOMPKeyByMOEntryID(Context ctx, long moEntryId)
        {
            // The material list (T_PRD_PPBOM) made for one order row; 0 when there is none.
            string sql = @"SELECT FID FROM T_PRD_PPBOM WHERE FMOENTRYID = @FMOENTRYID";
            return DBUtils.ExecuteScalar<long>(ctx, sql, 0L, new SqlParam("@FMOENTRYID", KDDbType.Int64, moEntryId));
        }

        public List<long> GetStatusId(Context ctx, List<string> stockStatusIds)
        {
            // The stock statuses of the given status types (057 PPBomAdjustEdit, 080 PPBOMEdit pass a stock's
            // FSTOCKSTATUSTYPE items and filter FStockStatusId IN the answer); T_BD_STOCKSTATUS.FTYPE as 058 CommonService reads it.
            List<long> result = new List<long>();
            List<string> types = (stockStatusIds ?? new List<string>()).Where(o => !string.IsNullOrWhiteSpace(o)).Distinct().ToList();
            if (types.Count == 0)
            {
                return result;
            }
            string sql = @"SELECT T.FSTOCKSTATUSID FROM T_BD_STOCKSTATUS T INNER JOIN TABLE(fn_StrSplit(@TYPES, ',', 2)) SP ON SP.FID = T.FTYPE ORDER BY T.FSTOCKSTATUSID";
            foreach (DynamicObject item in DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@TYPES", KDDbType.udt_varchartable, types.ToArray())))
            {
                result.Add(Convert.ToInt64(item["FSTOCKSTATUSID"]));
            }
            return result;
        }
    }
}
