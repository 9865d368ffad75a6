// IxbeNo.MFG.PRD.App.Core: the PRD application service that MFGServiceFactory maps IPRDMonEndTransferService to (056 MFGServiceFactory.cs).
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
    public class PRDMonTransferService : IPRDMonEndTransferService
    {
        public DynamicObjectCollection GetEntryIsForTansfer(Context ctx, List<long> entryIds)
        {
            throw PRDAppCoreErrors.NotInTree("IPRDMonEndTransferService.GetEntryIsForTansfer", "the month-end transfer bill's table layout");
        }

        public DynamicObjectCollection GetSourceAndTargetIdsByPickEntryIds(Context ctx, List<long> pickEntryIds)
        {
            // Material-list row and source row of each pick row made from a PRD_MonEndTransfer row (080 PickMtrlEdit reads
            // PPBOMENTRYID and SRCBIZENTRYID); as MoveMtrlService.GetSourceAndTargetIdsByPickMtrl does for moves.
            if (pickEntryIds == null || pickEntryIds.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT E.FENTRYID, E.FPPBOMENTRYID AS PPBOMENTRYID, A.FSRCBIZENTRYID AS SRCBIZENTRYID FROM T_PRD_PICKMTRLDATA E
INNER JOIN T_PRD_PICKMTRLDATA_A A ON A.FENTRYID = E.FENTRYID
INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = E.FENTRYID
WHERE UPPER(A.FSRCBIZBILLTYPE) = 'PRD_MONENDTRANSFER' ORDER BY E.FENTRYID";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, pickEntryIds.Distinct().ToArray()));
        }

        public Dictionary<long, decimal> GetRealQty(Context ctx, List<long> moids, List<long> ppBomEntryIds, DateTime transDate)
        {
            throw PRDAppCoreErrors.NotInTree("IPRDMonEndTransferService.GetRealQty", "the month-end transfer bill's table layout");
        }
    }
}
