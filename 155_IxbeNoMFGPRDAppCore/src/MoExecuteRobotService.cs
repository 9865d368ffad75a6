// IxbeNo.MFG.PRD.App.Core: the PRD application service that MFGServiceFactory maps IMoExecuteRobotService to (056 MFGServiceFactory.cs).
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
    public class MoExecuteRobotService : IMoExecuteRobotService
    {
        public List<DynamicObject> GetInstockDatas(Context ctx, MoExecuteRobotOption option)
        {
            // The audited in-stock rows to backflush of the organisations in the date range: 022's backflush schedule reads them
            // (PrdMoBackFlushImpPlanService.GetInstockDatas), the robot hands on its own range.
            return new IxbeNo.MFG.App.PrdMoBackFlushImpPlanService().GetInstockDatas(ctx, option.instockIds ?? new List<long>(), option.instockDateRange) ?? new List<DynamicObject>();
        }

        public List<DynamicObject> GetMoDatas(Context ctx, MoExecuteRobotOption option)
        {
            // The order rows to finish in the organisations by the quantity rule: 022's backflush schedule reads them.
            return new IxbeNo.MFG.App.PrdMoBackFlushImpPlanService().GetMoDatas(ctx, option.prdOrgIds ?? new List<long>(), option.qtyRange) ?? new List<DynamicObject>();
        }

        public List<DynamicObject> GetMoCloseDatas(Context ctx, MoExecuteRobotOption option)
        {
            // The order rows to close in the organisations by the quantity rule (022's backflush schedule reads them), kept to the
            // robot's row states (comma list) when it names some.
            List<DynamicObject> rows = new IxbeNo.MFG.App.PrdMoBackFlushImpPlanService().GetMoCloseDatas(ctx, option.cPrgOrgIds ?? new List<long>(), option.cQtyRange) ?? new List<DynamicObject>();
            List<string> states = (option.moStatus ?? "").Split(',').Select(o => o.Trim()).Where(o => o.Length > 0).ToList();
            if (states.Count == 0 || rows.Count == 0)
            {
                return rows;
            }
            HashSet<long> kept = new HashSet<long>(new MOService().GetMoEntryStatus(ctx, rows.Select(r => Convert.ToInt64(r["FENTRYID"])).ToList())
                .Where(o => states.Contains(Convert.ToString(o["FSTATUS"]))).Select(o => Convert.ToInt64(o["FENTRYID"])));
            return rows.Where(r => kept.Contains(Convert.ToInt64(r["FENTRYID"]))).ToList();
        }
    }
}
