// IxbeNo.MFG.PRD.App.Core: the PRD application service that MFGServiceFactory maps IIssueMtrlQueryService to (056 MFGServiceFactory.cs).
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

namespace IxbeNo.MFG.PRD.App.Core.IssueMtrl
{
    public class IssueMtrlService : IIssueMtrlQueryService
    {
        public DynamicObjectCollection GetStockDatas(Context ctx, List<long> isktIds)
        {
            // The warehouses' negative-stock setting (080 IssuePickQuery groups by FSTOCKID and reads FALLOWMINUSQTY; 0 = not allowed).
            if (isktIds == null || isktIds.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT TSK.FSTOCKID, TSK.FALLOWMINUSQTY FROM T_BD_STOCK TSK INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = TSK.FSTOCKID";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, isktIds.Distinct().ToArray()));
        }

        public DynamicObjectCollection GetReserveLinkDatas(Context ctx, List<string> inventoryIds)
        {
            // The reserve links whose supply is one of these inventory rows (080 IssuePickQuery reads FSUPPLYINTERID);
            // tables and columns as 058 BillLotPicker reads them.
            List<string> ids = (inventoryIds ?? new List<string>()).Where(o => !string.IsNullOrWhiteSpace(o)).Distinct().ToList();
            if (ids.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT T1.FDEMANDFORMID, T1.FDEMANDENTRYID, T1.FDEMANDBILLNO, T1.FRESERVETYPE, T2.FENTRYID, T2.FSUPPLYINTERID, T2.FLINKTYPE, T2.FBASEQTY
FROM T_PLN_RESERVELINK T1 INNER JOIN T_PLN_RESERVELINKENTRY T2 ON T1.FID = T2.FID
INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 2)) SP ON SP.FID = T2.FSUPPLYINTERID
WHERE T2.FSUPPLYFORMID = 'STK_Inventory'";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_varchartable, ids.ToArray()));
        }

        public DynamicObjectCollection GetSourceAndTargetIdsByPickEntryIds(Context ctx, List<long> pickEntryIds)
        {
            // Material-list row and source row of each pick row made from a PRD_ISSUEMTRNOTICE row (080 PickMtrlEdit/PickMtrlList reads
            // PPBOMENTRYID and SRCBIZENTRYID); as MoveMtrlService.GetSourceAndTargetIdsByPickMtrl does for moves.
            if (pickEntryIds == null || pickEntryIds.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT E.FENTRYID, E.FPPBOMENTRYID AS PPBOMENTRYID, A.FSRCBIZENTRYID AS SRCBIZENTRYID FROM T_PRD_PICKMTRLDATA E
INNER JOIN T_PRD_PICKMTRLDATA_A A ON A.FENTRYID = E.FENTRYID
INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = E.FENTRYID
WHERE UPPER(A.FSRCBIZBILLTYPE) = 'PRD_ISSUEMTRNOTICE' ORDER BY E.FENTRYID";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, pickEntryIds.Distinct().ToArray()));
        }

        public DynamicObjectCollection GetPPBOMTabByPPBOMEntryIds(Context ctx, List<long> ppbomEntryIds, string entryKey)
        {
            // The material-list rows behind issue-notice detail rows (FENTRYID, FPPBOMENTRYID); only the notice's sum table
            // (T_PRD_ISSUEMTRNOTICESUMINFO) is named in the tree, its detail table is not.
            throw PRDAppCoreErrors.NotInTree("IIssueMtrlQueryService.GetPPBOMTabByPPBOMEntryIds", "the issue notice's detail table");
        }

        public DynamicObjectCollection GetPickEntryIdsByPrdEntryIds(Context ctx, List<long> prdEntryList)
        {
            // Pick rows made from the given issue-notice rows (080 IssueMtrlNoticeList/Edit read FENTRYID for the track result);
            // as PickMtrlService.GetPickEntryIdsByPrdEntryIdsForTransfer does for month-end transfer rows.
            if (prdEntryList == null || prdEntryList.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT A.FENTRYID, A.FSRCBIZENTRYID FROM T_PRD_PICKMTRLDATA_A A INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = A.FSRCBIZENTRYID WHERE UPPER(A.FSRCBIZBILLTYPE) = 'PRD_ISSUEMTRNOTICE'";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, prdEntryList.Distinct().ToArray()));
        }

        public DynamicObjectCollection GetPickDataByNoticeEntryIds(Context ctx, List<long> entryPkids)
        {
            // Pick rows of the given material-list rows that no issue notice made (080 IssueMtrlNoticeList groups them by
            // FPPBOMENTRYID and sums FBASEACTUALQTY when it recomputes the applied quantity).
            if (entryPkids == null || entryPkids.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT E.FENTRYID, E.FID, E.FPPBOMENTRYID, E.FBASEACTUALQTY FROM T_PRD_PICKMTRLDATA E
LEFT JOIN T_PRD_PICKMTRLDATA_A A ON A.FENTRYID = E.FENTRYID
INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = E.FPPBOMENTRYID
WHERE UPPER(COALESCE(A.FSRCBIZBILLTYPE, ' ')) <> 'PRD_ISSUEMTRNOTICE'";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, entryPkids.Distinct().ToArray()));
        }

        public DynamicObjectCollection GetPpBomEntryData(Context ctx, List<long> entryPkids)
        {
            // The must, selected-picked and returned base quantities of material-list rows, which 080's IssueMtrlNoticeList /
            // Edit group by FPPBOMENTRYID when they recompute the applied quantity (columns as 078 reads T_PRD_PPBOMENTRY(_Q);
            // FBASESELPICKEDQTY is taken to stand beside FBASEPICKEDQTY on _Q, a guess).
            if (entryPkids == null || entryPkids.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT E.FENTRYID AS FPPBOMENTRYID, E.FID, E.FMATERIALID, E.FBASEMUSTQTY, Q.FBASESELPICKEDQTY, Q.FBASEPICKEDQTY,
            Q.FBASEGOODRETURNQTY, Q.FBASEINCDEFECTRETURNQTY, Q.FBASERETURNQTY
            FROM T_PRD_PPBOMENTRY E INNER JOIN T_PRD_PPBOMENTRY_Q Q ON Q.FENTRYID = E.FENTRYID
            INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = E.FENTRYID";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, entryPkids.Distinct().ToArray()));
        }

        public List<DynamicObject> GetPickMtrlDatasByIssueEntryId(Context ctx, List<long> sumEntryIds)
        {
            // Pick rows made from the given issue-notice rows (080 IssueMtrlNoticeList groups them by FSRCBIZENTRYID and
            // sums FBASEACTUALQTY).
            if (sumEntryIds == null || sumEntryIds.Count == 0)
            {
                return new List<DynamicObject>();
            }
            string sql = @"SELECT E.FENTRYID, E.FID, E.FPPBOMENTRYID, A.FSRCBIZENTRYID, E.FBASEACTUALQTY FROM T_PRD_PICKMTRLDATA E
INNER JOIN T_PRD_PICKMTRLDATA_A A ON A.FENTRYID = E.FENTRYID
INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = A.FSRCBIZENTRYID
WHERE UPPER(A.FSRCBIZBILLTYPE) = 'PRD_ISSUEMTRNOTICE'";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, sumEntryIds.Distinct().ToArray())).ToList();
        }

        public void RecomputeIssueActPickedQty(Context ctx, List<long> updatePkIds, List<long> sumEntryIds)
        {
            // Writes the picked quantities back onto the issue notice's rows; the notice's detail table stands in no file.
            throw PRDAppCoreErrors.NotInTree("IIssueMtrlQueryService.RecomputeIssueActPickedQty", "the issue notice's detail table");
        }

        public void UpdateIssueMtrlPickStaus(Context ctx, List<long> updatePkIds)
        {
            // Sets the issue notice's pick state; the notice's head table and the state rule stand in no file.
            throw PRDAppCoreErrors.NotInTree("IIssueMtrlQueryService.UpdateIssueMtrlPickStaus", "the issue notice's head table and its pick-state rule");
        }

        public void WriteBackWhenDeleteEntry(Context ctx, List<DynamicObject> delEntryDatas)
        {
            // Writes a deleted notice row's applied quantity back to its source; which quantity it writes back stands in no file.
            throw PRDAppCoreErrors.NotInTree("IIssueMtrlQueryService.WriteBackWhenDeleteEntry", "the quantity a deleted issue-notice row writes back to its source");
        }
    }
}
