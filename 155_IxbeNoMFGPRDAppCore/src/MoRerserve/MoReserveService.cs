// IxbeNo.MFG.PRD.App.Core: the PRD application service that MFGServiceFactory maps IMoReserveService to (056 MFGServiceFactory.cs).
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

namespace IxbeNo.MFG.PRD.App.Core.MoRerserve
{
    public class MoReserveService : IMoReserveService
    {
        public DynamicObjectCollection GetMrpPPBomDatas(Context ctx, List<DynamicObject> isSelectPPBOMDatas)
        {
            // 080's MoReserve refuses material-list rows that a running MRP computation holds (FRELATIONFORMID/INTERID/ENTRYID);
            // the record of the bills a running computation holds stands in no file.
            throw PRDAppCoreErrors.NotInTree("IMoReserveService.GetMrpPPBomDatas", "the record of the bills a running MRP computation holds");
        }

        public DynamicObjectCollection GetPPBomEntryDatas(Context ctx, List<long> ppbomEntryIds)
        {
            // The picked and returned quantities and the reserve type of material-list rows, with the quantity fields of the row
            // (080's MoReserve groups by PPBOMENTRYID; columns as 078 reads T_PRD_PPBOMENTRY(_Q), FRESERVETYPE named after the
            // rows' ReserveType, a guess).
            if (ppbomEntryIds == null || ppbomEntryIds.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT E.FENTRYID AS PPBOMENTRYID, E.FID AS PPBOMID, E.FMOENTRYID, E.FMATERIALID, E.FNUMERATOR, E.FDENOMINATOR, E.FSCRAPRATE,
            E.FFIXSCRAPQTY, E.FUSERATE, E.FMUSTQTY, E.FBASEMUSTQTY, Q.FPICKEDQTY AS PICKEDQTY, Q.FGOODRETURNQTY AS GOODRETURNQTY,
            Q.FINCDEFECTRETURNQTY AS INCDEFECTRETURNQTY, Q.FRETURNQTY AS RETURNQTY, E.FRESERVETYPE AS RESERVETYPE
            FROM T_PRD_PPBOMENTRY E INNER JOIN T_PRD_PPBOMENTRY_Q Q ON Q.FENTRYID = E.FENTRYID
            INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = E.FENTRYID";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, ppbomEntryIds.Distinct().ToArray()));
        }

        public DynamicObjectCollection GetReserveLinkDatas(Context ctx, List<string> strPPbomeEntryIds)
        {
            // The reserve links whose demand is one of these material-list rows (080 MoReserve groups by FDEMANDENTRYID and
            // sums FBASEQTY); tables and columns as 058 BillLotPicker reads them.
            List<string> ids = (strPPbomeEntryIds ?? new List<string>()).Where(o => !string.IsNullOrWhiteSpace(o)).Distinct().ToList();
            if (ids.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT T1.FDEMANDFORMID, T1.FDEMANDENTRYID, T1.FRESERVETYPE, T2.FENTRYID, T2.FSUPPLYFORMID, T2.FSUPPLYINTERID, T2.FLINKTYPE, T2.FBASEQTY
FROM T_PLN_RESERVELINK T1 INNER JOIN T_PLN_RESERVELINKENTRY T2 ON T1.FID = T2.FID
INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 2)) SP ON SP.FID = T1.FDEMANDENTRYID
WHERE T1.FDEMANDFORMID = 'PRD_PPBOM'";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_varchartable, ids.ToArray()));
        }

        public Dictionary<long, UnitConvert> GetPPUnitConvertRateList(Context ctx, List<DynamicObject> datas, bool isBase)
        {
            // The unit conversion of each material-list row (keyed by PPBOMENTRYID) between its unit (PUnitID) and its base unit:
            // to the base unit when isBase, from it otherwise (080's MoReserve converts must quantities to base and reserved
            // base quantities back); the rates come from BD's unit-convert service, as 022's backflush reads them.
            List<IxbeNo.Core.BD.ServiceArgs.GetUnitConvertRateArgs> args = new List<IxbeNo.Core.BD.ServiceArgs.GetUnitConvertRateArgs>();
            foreach (DynamicObject row in datas ?? new List<DynamicObject>())
            {
                long unitId = RowLong(row, "PUnitID_Id");
                long baseUnitId = RowLong(row, "BaseUnitID_Id");
                if (unitId == 0 || baseUnitId == 0)
                {
                    continue;
                }
                args.Add(new IxbeNo.Core.BD.ServiceArgs.GetUnitConvertRateArgs
                {
                    PrimaryKey = RowLong(row, "PPBOMENTRYID"),
                    MaterialId = RowLong(row, "PMtrlId_Id"),
                    SourceUnitId = isBase ? unitId : baseUnitId,
                    DestUnitId = isBase ? baseUnitId : unitId
                });
            }
            return args.Count == 0 ? new Dictionary<long, UnitConvert>() : IxbeNo.MFG.App.AppServiceContext.BDService.GetUnitConvertRateList(ctx, args);
        }

        public decimal CalMustQty(Context ctx, DynamicObject ppbomEntry, decimal qty)
        {
            // The material-list quantity calculation engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMoReserveService.CalMustQty", "material-list quantity calculation");
        }

        public DynamicObjectCollection GetNeedDatasBySupplyData(Context ctx, List<DynamicObject> supplyDatas)
        {
            // The demands reserved on the given supply rows (SupplyFormID_Id, SUPPLYINTERID, SupplyEntryId): 080's MoReserve
            // matches FSUPPLYFORMID & FSUPPLYINTERID & FSUPPLYENTRYID and reads FDEMANDENTRYID.
            List<DynamicObject> rows = supplyDatas ?? new List<DynamicObject>();
            HashSet<string> keys = new HashSet<string>(rows.Select(r => Convert.ToString(r["SupplyFormID_Id"]) + "&" + Convert.ToString(r["SUPPLYINTERID"]) + "&" + Convert.ToString(r["SupplyEntryId"])));
            string[] entryIds = rows.Select(r => Convert.ToString(r["SupplyEntryId"])).Where(o => !string.IsNullOrWhiteSpace(o)).Distinct().ToArray();
            DynamicObjectCollection result = new DynamicObjectCollection(null);
            if (entryIds.Length == 0)
            {
                return result;
            }
            string sql = @"SELECT T1.FID, T1.FDEMANDFORMID, T1.FDEMANDINTERID, T1.FDEMANDENTRYID, T2.FSUPPLYFORMID, T2.FSUPPLYINTERID, T2.FSUPPLYENTRYID, T2.FBASEQTY
            FROM T_PLN_RESERVELINK T1 INNER JOIN T_PLN_RESERVELINKENTRY T2 ON T1.FID = T2.FID
            INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 2)) SP ON SP.FID = T2.FSUPPLYENTRYID";
            foreach (DynamicObject item in DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_varchartable, entryIds)))
            {
                if (keys.Contains(Convert.ToString(item["FSUPPLYFORMID"]) + "&" + Convert.ToString(item["FSUPPLYINTERID"]) + "&" + Convert.ToString(item["FSUPPLYENTRYID"])))
                {
                    result.Add(item);
                }
            }
            return result;
        }

        public List<DynamicObject> GetReserveLinkDatasBySupplyData(Context ctx, List<DynamicObject> supplyDatas, List<DynamicObject> ppbomDatas)
        {
            // The reserve-link bills (PLN_RESERVELINK, read whole: 080's MoReserve reads their heads' bill numbers and their
            // Entity rows) that reserve the selected supply rows for the selected material-list rows.
            List<long> linkIds = GetNeedDatasBySupplyData(ctx, supplyDatas)
                .Where(o => string.Equals(Convert.ToString(o["FDEMANDFORMID"]), "PRD_PPBOM", StringComparison.OrdinalIgnoreCase))
                .Where(o => (ppbomDatas ?? new List<DynamicObject>()).Any(p => Convert.ToString(p["PPBOMENTRYID"]) == Convert.ToString(o["FDEMANDENTRYID"])))
                .Select(o => Convert.ToInt64(o["FID"])).Distinct().ToList();
            return PRDBills.Load(ctx, "PLN_RESERVELINK", linkIds).ToList();
        }

        public void UpdatePPBomReserveType(Context ctx, List<long> ppbomEntryIds)
        {
            // The material-list rows take the reserve type of their reserve link (demand PRD_PPBOM), after 080's MoReserve has
            // changed the links (FRESERVETYPE on the rows: named after their ReserveType, a guess).
            List<string> ids = (ppbomEntryIds ?? new List<long>()).Distinct().Select(o => o.ToString()).ToList();
            foreach (DynamicObject link in GetReserveLinkDatas(ctx, ids).GroupBy(o => Convert.ToString(o["FDEMANDENTRYID"])).Select(g => g.First()))
            {
                DBUtils.Execute(ctx, "UPDATE T_PRD_PPBOMENTRY SET FRESERVETYPE = @TYPE WHERE FENTRYID = @ID",
                    new SqlParam("@TYPE", KDDbType.String, Convert.ToString(link["FRESERVETYPE"])),
                    new SqlParam("@ID", KDDbType.Int64, Convert.ToInt64(link["FDEMANDENTRYID"])));
            }
        }

        public IOperationResult GetMoDatas(Context ctx, PrdReserveOption prdOption)
        {
            // 080's MoReserve adds the answer's rows straight into its FPrdEntity; how order rows map onto that form's rows stands
            // in no file.
            throw PRDAppCoreErrors.NotInTree("IMoReserveService.GetMoDatas", "the mapping of order rows onto the reserve form's rows");
        }

        public IOperationResult GetPPBomDatas(Context ctx, PrdReserveOption prdOption)
        {
            throw PRDAppCoreErrors.NotInTree("IMoReserveService.GetPPBomDatas", "the mapping of material-list rows onto the reserve form's rows");
        }

        // A long of a row, 0 when the row's type has no such property or it is empty.
        private static long RowLong(DynamicObject row, string name)
        {
            return row.DynamicObjectType.Properties.ContainsKey(name) && row[name] != null ? Convert.ToInt64(row[name]) : 0L;
        }
    }
}
