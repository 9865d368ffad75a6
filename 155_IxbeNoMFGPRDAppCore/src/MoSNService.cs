// IxbeNo.MFG.PRD.App.Core: the PRD application service that MFGServiceFactory maps IMoSNService to (056 MFGServiceFactory.cs).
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
    public class MoSNService : IMoSNService
    {
        public DynamicObjectCollection GetMoSerialNos(Context ctx, List<long> listMatId, List<string> listSerialNo)
        {
            // The numbers already on order entries (T_PRD_MOSNDETAIL) of these materials, with the entry status, the
            // order's bill type and the stock-in entry that took the number (080 MoSNEdit.4/.6 read FENTRYID, FSERIALNO,
            // FMATERIALID, FSTATUS, FBILLTYPE, FINSENTRYID). Cancelled orders hold no number (080 MoSNEdit.2 GetCanSelectSerialFilter).
            if (listMatId == null || listMatId.Count == 0 || listSerialNo == null || listSerialNo.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            // FMOENTRYID of T_PRD_INSTOCKENTRY and FENTRYID/FSERIALNO of T_PRD_INSTOCKMTRLSERIAL: columns chosen without evidence.
            string sql = @"SELECT MOSND.FENTRYID, MOSND.FSERIALNO, MOSND.FSERIALID, MOE.FMATERIALID, MOEA.FSTATUS, MO.FBILLTYPE,
    ISNULL((SELECT MAX(IE.FENTRYID) FROM T_PRD_INSTOCKMTRLSERIAL ISS INNER JOIN T_PRD_INSTOCKENTRY IE ON IE.FENTRYID = ISS.FENTRYID
        WHERE IE.FMOENTRYID = MOSND.FENTRYID AND ISS.FSERIALNO = MOSND.FSERIALNO), 0) AS FINSENTRYID
FROM T_PRD_MOSNDETAIL MOSND
INNER JOIN T_PRD_MOENTRY MOE ON MOSND.FENTRYID = MOE.FENTRYID
INNER JOIN T_PRD_MOENTRY_A MOEA ON MOEA.FENTRYID = MOE.FENTRYID
INNER JOIN T_PRD_MO MO ON MOE.FID = MO.FID
INNER JOIN TABLE(fn_StrSplit(@MATIDS, ',', 1)) SM ON SM.FID = MOE.FMATERIALID
INNER JOIN TABLE(fn_StrSplit(@SNS, ',', 2)) SS ON SS.FID = MOSND.FSERIALNO
WHERE MO.FCANCELSTATUS = 'A'";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@MATIDS", KDDbType.udt_inttable, listMatId.Distinct().ToArray()),
                new SqlParam("@SNS", KDDbType.udt_varchartable, listSerialNo.Distinct().ToArray()));
        }

        public DynamicObjectCollection GetSnManageInfo(Context ctx, List<long> materialIds, List<long> orgIds)
        {
            // Serial management flag of each material master in the organisations (080 MoSNEdit.2 and PRDReportBillEdit.5
            // group by FMASTERID and read FISSNMANAGE: "1" serial-managed); the flag stands on T_BD_MATERIALSTOCK (058 SerialService).
            if (materialIds == null || materialIds.Count == 0 || orgIds == null || orgIds.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT M.FMASTERID, M.FMATERIALID, M.FUSEORGID, MS.FISSNMANAGE
FROM T_BD_MATERIAL M
INNER JOIN T_BD_MATERIALSTOCK MS ON MS.FMATERIALID = M.FMATERIALID
INNER JOIN TABLE(fn_StrSplit(@MATIDS, ',', 1)) SM ON SM.FID = M.FMASTERID
INNER JOIN TABLE(fn_StrSplit(@ORGIDS, ',', 1)) SO ON SO.FID = M.FUSEORGID";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@MATIDS", KDDbType.udt_inttable, materialIds.Distinct().ToArray()),
                new SqlParam("@ORGIDS", KDDbType.udt_inttable, orgIds.Distinct().ToArray()));
        }

        public void DeleteSerialIdForCloseNoSave(Context ctx, Dictionary<long, List<string>> serialNos, long orgId)
        {
            // 080's MoSNEdit / PRDReportBillEdit close without saving: the numbers they made in the serial master (keyed by
            // material master id, for serial-managed materials) go again, unless a bill already traces them (T_BD_SERIALBILLTRACE).
            if (serialNos == null)
            {
                return;
            }
            foreach (KeyValuePair<long, List<string>> item in serialNos)
            {
                List<string> numbers = (item.Value ?? new List<string>()).Where(o => !string.IsNullOrWhiteSpace(o)).Distinct().ToList();
                if (numbers.Count == 0)
                {
                    continue;
                }
                string select = @"SELECT T0.FSERIALID FROM T_BD_SERIALMASTER T0 INNER JOIN T_BD_SERIALMASTERORG T1 ON T1.FSERIALID = T0.FSERIALID
            INNER JOIN TABLE(fn_StrSplit(@SNS, ',', 2)) SS ON SS.FID = T0.FNUMBER
            WHERE T0.FMATERIALID = @MATID AND T1.FORGID = @ORGID AND NOT EXISTS (SELECT 1 FROM T_BD_SERIALBILLTRACE TR WHERE TR.FSERIALID = T0.FSERIALID)";
                long[] ids = DBUtils.ExecuteDynamicObject(ctx, select, null, null, System.Data.CommandType.Text,
                    new SqlParam("@SNS", KDDbType.udt_varchartable, numbers.ToArray()), new SqlParam("@MATID", KDDbType.Int64, item.Key),
                    new SqlParam("@ORGID", KDDbType.Int64, orgId)).Select(o => Convert.ToInt64(o["FSERIALID"])).ToArray();
                if (ids.Length == 0)
                {
                    continue;
                }
                foreach (string table in new[] { "T_BD_SERIALMASTERORG", "T_BD_SERIALMASTER" })
                {
                    DBUtils.Execute(ctx, string.Format("DELETE FROM {0} WHERE FSERIALID IN (SELECT SP.FID FROM TABLE(fn_StrSplit(@IDS, ',', 1)) SP)", table),
                        new List<SqlParam> { new SqlParam("@IDS", KDDbType.udt_inttable, ids) });
                }
            }
        }

        public void DeleteSerialIdForPrdCloseNoSave(Context ctx, Dictionary<long, List<string>> serialNos, long orgId)
        {
            // As DeleteSerialIdForCloseNoSave, for the production-trace numbers; their serial master table stands in no file.
            throw PRDAppCoreErrors.NotInTree("IMoSNService.DeleteSerialIdForPrdCloseNoSave", "the production-trace serial master table");
        }

        public DynamicObjectCollection GetMoSNInfo(Context ctx, List<long> entryIds)
        {
            throw PRDAppCoreErrors.NotInTree("IMoSNService.GetMoSNInfo", "the report-row columns its callers read beside the order serials (FRPTENTRYID, FRESENTRYID)");
        }

        public DynamicObjectCollection GetMoSerialNosByMtrl(Context ctx, long materialId)
        {
            throw PRDAppCoreErrors.NotInTree("IMoSNService.GetMoSerialNosByMtrl", PRDAppCoreErrors.SerialCallersNotInTree);
        }
    }
}
