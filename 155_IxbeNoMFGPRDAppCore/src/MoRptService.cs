// IxbeNo.MFG.PRD.App.Core: the PRD application service that MFGServiceFactory maps IMoRptService to (056 MFGServiceFactory.cs).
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
    public class MoRptService : IMoRptService
    {
        public DynamicObjectCollection GetSerialStatusByMaAndOrg(Context ctx, List<long> orgIds, List<long> materialMasterIds)
        {
            return GetSerialStatusRows(ctx, false, orgIds, materialMasterIds, null);
        }

        public DynamicObjectCollection GetSerialStatusFromArchivedSerialByMaOrg(Context ctx, List<long> orgIds, List<long> materialMasterIds)
        {
            return GetSerialStatusRows(ctx, true, orgIds, materialMasterIds, null);
        }

        public List<long> GetMoRptEntryIdsByMoEntryId(Context ctx, List<long> tragetLinkId, bool bEntryKey)
        {
            // Report rows of the given order rows (bEntryKey) or orders.
            if (tragetLinkId == null || tragetLinkId.Count == 0)
            {
                return new List<long>();
            }
            // FMOENTRYID: column chosen without evidence.
            string sql = bEntryKey
                ? @"SELECT E.FENTRYID FROM T_PRD_MORPTENTRY E INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = E.FMOENTRYID ORDER BY E.FENTRYID"
                : @"SELECT E.FENTRYID FROM T_PRD_MORPTENTRY E INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = E.FMOID ORDER BY E.FENTRYID";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, tragetLinkId.Distinct().ToArray()))
                .Select(o => Convert.ToInt64(o["FENTRYID"])).ToList();
        }

        public DynamicObjectCollection GetSerialInfoFromPrdSerialMaster(Context ctx, List<long> orgIds, List<long> materialMasterIds)
        {
            // 080 reads the production-trace serial master (FNUMBER, FMATERIALID, FORGID); its table stands in no file.
            throw PRDAppCoreErrors.NotInTree("IMoRptService.GetSerialInfoFromPrdSerialMaster", "the production-trace serial master table");
        }

        public DynamicObjectCollection GetSerialStatus(Context ctx, List<long> orgIds, List<string> serialList, List<long> matIds)
        {
            return GetSerialStatusRows(ctx, false, orgIds, matIds, serialList ?? new List<string>());
        }

        public DynamicObjectCollection GetSerialStatusFromArchivedSerial(Context ctx, List<long> orgIds, List<string> serialList, List<long> matIds)
        {
            return GetSerialStatusRows(ctx, true, orgIds, matIds, serialList ?? new List<string>());
        }

        public DynamicObjectCollection GetSerialInfoForPrdTrace(Context ctx, List<long> orgIds, List<string> serialNos, List<long> materialMasterIds)
        {
            throw PRDAppCoreErrors.NotInTree("IMoRptService.GetSerialInfoForPrdTrace", "the production-trace serial master table");
        }

        public DynamicObjectCollection GetMoRptSerialNos(Context ctx, List<long> materialIDList, List<string> serialNos)
        {
            // 080's PRDReportBillEdit reads the numbers already on reports (FMATERIALID, FINSPECTRESULT, FSTATUS); the report's
            // serial table stands in no file.
            throw PRDAppCoreErrors.NotInTree("IMoRptService.GetMoRptSerialNos", "the report's serial table");
        }

        public DynamicObjectCollection GetSerialNosByMtrl(Context ctx, List<long> materialId, List<long> orgId, List<string> stackStatus)
        {
            throw PRDAppCoreErrors.NotInTree("IMoRptService.GetSerialNosByMtrl", PRDAppCoreErrors.SerialCallersNotInTree);
        }

        public DynamicObjectCollection GetMoRptSerialNosByMtrl(Context ctx, long materialId)
        {
            throw PRDAppCoreErrors.NotInTree("IMoRptService.GetMoRptSerialNosByMtrl", PRDAppCoreErrors.SerialCallersNotInTree);
        }
    

        /// <summary>
        /// Serial master rows of the materials in the organisations (080 MoSNEdit.4/.6, PRDReportBillEdit.8/.12 read FSERIALID,
        /// FNUMBER, FMATERIALID, FORGID, FSTOCKSTATUS, FBILLFORMID), from the live serial tables or their archive (_A) tables,
        /// which 058 SerialService moves rows between. FBILLFORMID is the form of the serial's latest bill trace, taken as
        /// 058 UpdateAcctQtyService takes the latest trace (MAX FBILLTRACEID per FSERIALID). serialNos null: every number.
        /// </summary>
        private static DynamicObjectCollection GetSerialStatusRows(Context ctx, bool archived, List<long> orgIds, List<long> materialIds, List<string> serialNos)
        {
            List<string> numbers = serialNos == null ? null : serialNos.Where(o => !string.IsNullOrWhiteSpace(o)).Distinct().ToList();
            if (orgIds == null || orgIds.Count == 0 || materialIds == null || materialIds.Count == 0 || (numbers != null && numbers.Count == 0))
            {
                return new DynamicObjectCollection(null);
            }
            string master = archived ? "T_BD_SERIALMASTER_A" : "T_BD_SERIALMASTER";
            string org = archived ? "T_BD_SERIALMASTERORG_A" : "T_BD_SERIALMASTERORG";
            string trace = archived ? "T_BD_SERIALBILLTRACE_A" : "T_BD_SERIALBILLTRACE";
            string sql = string.Format(@"SELECT T0.FSERIALID, T0.FNUMBER, T0.FMATERIALID, T1.FORGID, T1.FSTOCKSTATUS, TR.FBILLFORMID
FROM {0} T0 INNER JOIN {1} T1 ON T1.FSERIALID = T0.FSERIALID
LEFT JOIN (SELECT MAX(FBILLTRACEID) AS FBILLTRACEID, FSERIALID FROM {2} GROUP BY FSERIALID) TMAX ON TMAX.FSERIALID = T0.FSERIALID
LEFT JOIN {2} TR ON TR.FBILLTRACEID = TMAX.FBILLTRACEID
INNER JOIN TABLE(fn_StrSplit(@ORGIDS, ',', 1)) SO ON SO.FID = T1.FORGID
INNER JOIN TABLE(fn_StrSplit(@MATIDS, ',', 1)) SM ON SM.FID = T0.FMATERIALID{3}", master, org, trace,
                numbers == null ? "" : @"
INNER JOIN TABLE(fn_StrSplit(@SNS, ',', 2)) SS ON SS.FID = T0.FNUMBER");
            List<SqlParam> paras = new List<SqlParam>
            {
                new SqlParam("@ORGIDS", KDDbType.udt_inttable, orgIds.Distinct().ToArray()),
                new SqlParam("@MATIDS", KDDbType.udt_inttable, materialIds.Distinct().ToArray())
            };
            if (numbers != null)
            {
                paras.Add(new SqlParam("@SNS", KDDbType.udt_varchartable, numbers.ToArray()));
            }
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text, paras.ToArray());
        }
    }
}
