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
            throw PRDAppCoreErrors.NotWritten("IMoRptService.GetSerialStatusByMaAndOrg");
        }

        public DynamicObjectCollection GetSerialStatusFromArchivedSerialByMaOrg(Context ctx, List<long> orgIds, List<long> materialMasterIds)
        {
            throw PRDAppCoreErrors.NotWritten("IMoRptService.GetSerialStatusFromArchivedSerialByMaOrg");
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
            throw PRDAppCoreErrors.NotWritten("IMoRptService.GetSerialInfoFromPrdSerialMaster");
        }

        public DynamicObjectCollection GetSerialStatus(Context ctx, List<long> orgIds, List<string> serialList, List<long> matIds)
        {
            throw PRDAppCoreErrors.NotWritten("IMoRptService.GetSerialStatus");
        }

        public DynamicObjectCollection GetSerialStatusFromArchivedSerial(Context ctx, List<long> orgIds, List<string> serialList, List<long> matIds)
        {
            throw PRDAppCoreErrors.NotWritten("IMoRptService.GetSerialStatusFromArchivedSerial");
        }

        public DynamicObjectCollection GetSerialInfoForPrdTrace(Context ctx, List<long> orgIds, List<string> serialNos, List<long> materialMasterIds)
        {
            throw PRDAppCoreErrors.NotWritten("IMoRptService.GetSerialInfoForPrdTrace");
        }

        public DynamicObjectCollection GetMoRptSerialNos(Context ctx, List<long> materialIDList, List<string> serialNos)
        {
            throw PRDAppCoreErrors.NotWritten("IMoRptService.GetMoRptSerialNos");
        }

        public DynamicObjectCollection GetSerialNosByMtrl(Context ctx, List<long> materialId, List<long> orgId, List<string> stackStatus)
        {
            throw PRDAppCoreErrors.NotWritten("IMoRptService.GetSerialNosByMtrl");
        }

        public DynamicObjectCollection GetMoRptSerialNosByMtrl(Context ctx, long materialId)
        {
            throw PRDAppCoreErrors.NotWritten("IMoRptService.GetMoRptSerialNosByMtrl");
        }
    }
}
