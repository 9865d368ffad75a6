// IxbeNo.MFG.PRD.App.Core: the PRD application service that MFGServiceFactory maps IPickMtrlService to (056 MFGServiceFactory.cs).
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
    public class PickMtrlService : IPickMtrlService
    {
        public DynamicObjectCollection GetPickEntryIdsByPMFID(Context ctx, List<string> prepareMtrlFIDLst)
        {
            // Pick rows made from the given prepare-material bills (source type PRD_PREPAREMTRL; the bills are named by id, or by
            // bill number as 080's PrepareMtrlBillList hands its replace relations on), read back as FENTRYID.
            if (prepareMtrlFIDLst == null || prepareMtrlFIDLst.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT A.FENTRYID FROM T_PRD_PICKMTRLDATA_A A INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 3)) SP
            ON SP.FID = A.FSRCBIZBILLNO OR SP.FID = CAST(A.FSRCBIZINTERID AS VARCHAR(40))
            WHERE UPPER(A.FSRCBIZBILLTYPE) = 'PRD_PREPAREMTRL' ORDER BY A.FENTRYID";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_varchartable, prepareMtrlFIDLst.Distinct().ToArray()));
        }

        public List<long> GetPickEntryIdsBySrcBizEntryID(Context ctx, List<long> moveMtrlEntryIds)
        {
            // Pick rows made from the given material-move rows (T_PRD_PICKMTRLDATA_A.FSRCBIZENTRYID, source PRD_MOVEMTRL).
            if (moveMtrlEntryIds == null || moveMtrlEntryIds.Count == 0)
            {
                return new List<long>();
            }
            string sql = @"SELECT A.FENTRYID FROM T_PRD_PICKMTRLDATA_A A INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = A.FSRCBIZENTRYID WHERE UPPER(A.FSRCBIZBILLTYPE) = 'PRD_MOVEMTRL' ORDER BY A.FENTRYID";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, moveMtrlEntryIds.Distinct().ToArray()))
                .Select(o => Convert.ToInt64(o["FENTRYID"])).ToList();
        }

        public DynamicObjectCollection GetPickEntryIdsByPrdEntryIdsForTransfer(Context ctx, List<long> prdEntryList)
        {
            // Rows made by the given month-end transfer rows (source PRD_MonEndTransfer, as 022's CommonService.GetEntryIsForTansfer reads it).
            if (prdEntryList == null || prdEntryList.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT A.FENTRYID, A.FSRCBIZENTRYID FROM T_PRD_PICKMTRLDATA_A A INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = A.FSRCBIZENTRYID WHERE A.FSRCBIZBILLTYPE = 'PRD_MonEndTransfer'";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, prdEntryList.Distinct().ToArray()));
        }

        public DynamicObjectCollection GetDatasByMOSendRowIds(Context ctx, List<string> sourceRowIds)
        {
            // Pick rows made by the direct-sending rows (080 MoDirectSending reads FSENDROWID, FSRCENTRYID, FPPBomEntryId,
            // FBASEACTUALQTY, EntrySeq). The send-row column on the pick row is named after the key the caller reads; a guess.
            if (sourceRowIds == null || sourceRowIds.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT E.FENTRYID, E.FSEQ AS ENTRYSEQ, E.FSENDROWID, E.FSRCENTRYID, E.FPPBOMENTRYID, E.FBASEACTUALQTY FROM T_PRD_PICKMTRLDATA E
            INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 3)) SP ON SP.FID = E.FSENDROWID ORDER BY E.FENTRYID";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_varchartable, sourceRowIds.Where(o => !string.IsNullOrWhiteSpace(o)).Distinct().ToArray()));
        }

        public DynamicObject RefreshInvetoryDatasForUnSave(Context ctx, DynamicObject dataObject)
        {
            throw PRDAppCoreErrors.EngineNotInTree("IPickMtrlService.RefreshInvetoryDatasForUnSave", "stock availability recomputation");
        }

        public DynamicObjectCollection GetInvDatas(Context ctx, PickMtrlInventoryRefreashOption pickMtrlInventoryRefreashOption)
        {
            // The inventory rows (T_STK_INVENTORY, whose material is the master material, as 058 reads it) of the stock
            // organisation for the given materials, keyed as 080's PickMtrlEdit matches them: the material of the organisation,
            // the BOM's master, lot number, stock place, owner, keeper, status and dates, base and secondary quantities.
            if (pickMtrlInventoryRefreashOption == null || pickMtrlInventoryRefreashOption.materialId == null || pickMtrlInventoryRefreashOption.materialId.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT M.FMATERIALID AS MATERIALID_ID, INV.FBOMID AS BOMID_ID, INV.FAUXPROPID AS AUXPROPID_ID, INV.FMTONO AS MTONO,
            COALESCE(L.FNUMBER, ' ') AS LOT_TEXT, INV.FSTOCKID AS INVSTOCKID_ID, INV.FSTOCKLOCID AS STOCKLOCID_ID, INV.FOWNERID AS OWNERID_ID,
            INV.FOWNERTYPEID AS OWNERTYPEID, INV.FKEEPERID AS KEEPERID_ID, INV.FKEEPERTYPEID AS KEEPERTYPEID, INV.FSTOCKSTATUSID AS STOCKSTATUSID_ID,
            INV.FPRODUCEDATE AS PRODUCEDATE, INV.FEXPIRYDATE AS EXPIRYDATE, INV.FBASEQTY AS BASESTOCKQTY, INV.FSECQTY AS SECQTY
            FROM T_STK_INVENTORY INV INNER JOIN T_BD_MATERIAL M ON M.FMASTERID = INV.FMATERIALID AND M.FUSEORGID = INV.FSTOCKORGID
            INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = M.FMATERIALID
            LEFT JOIN T_BD_LOTMASTER L ON L.FLOTID = INV.FLOT
            WHERE INV.FSTOCKORGID = @ORGID";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, pickMtrlInventoryRefreashOption.materialId.Distinct().ToArray()),
                new SqlParam("@ORGID", KDDbType.Int64, pickMtrlInventoryRefreashOption.stockOrgId));
        }

        public void RefreshInvetoryDatas(Context ctx, List<DynamicObject> d)
        {
            throw PRDAppCoreErrors.EngineNotInTree("IPickMtrlService.RefreshInvetoryDatas", "stock availability recomputation");
        }

        public DynamicObjectCollection GetPickMtrlSerialInfo(Context ctx, List<long> entryId)
        {
            throw PRDAppCoreErrors.NotInTree("IPickMtrlService.GetPickMtrlSerialInfo", PRDAppCoreErrors.SerialCallersNotInTree);
        }

        public DynamicObjectCollection GetPickMtrlUnAppSerialInfo(Context ctx, List<long> srcEntryId)
        {
            throw PRDAppCoreErrors.NotInTree("IPickMtrlService.GetPickMtrlUnAppSerialInfo", PRDAppCoreErrors.SerialCallersNotInTree);
        }
    }
}
