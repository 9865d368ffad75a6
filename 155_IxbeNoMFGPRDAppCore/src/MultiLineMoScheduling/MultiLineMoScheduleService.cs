// IxbeNo.MFG.PRD.App.Core: the PRD application service that MFGServiceFactory maps IMultiLineMoScheduleService to (056 MFGServiceFactory.cs).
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

namespace IxbeNo.MFG.PRD.App.Core.MultiLineMoScheduling
{
    public class MultiLineMoScheduleService : IMultiLineMoScheduleService
    {
        public IOperationResult SaveLineChangeEntity(LineChangeOption lineChangeOption, Context ctx)
        {
            // The multi-line MO scheduling engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMultiLineMoScheduleService.SaveLineChangeEntity", "multi-line MO scheduling");
        }

        public List<DynamicObject> GetMoScheduleDetailExecutedData(Context ctx, List<string> detailRowIds)
        {
            // The multi-line MO scheduling engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMultiLineMoScheduleService.GetMoScheduleDetailExecutedData", "multi-line MO scheduling");
        }

        public DynamicObjectCollection GetMoScheduleAdjustData(MoLineScheduleAdjustOption moLineScheduleAdjustOption, Context ctx)
        {
            // The multi-line MO scheduling engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMultiLineMoScheduleService.GetMoScheduleAdjustData", "multi-line MO scheduling");
        }

        public IOperationResult MoScheduledDelete(List<DynamicObject> selectRows, DateTime reScheduleDate, Context ctx)
        {
            // The multi-line MO scheduling engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMultiLineMoScheduleService.MoScheduledDelete", "multi-line MO scheduling");
        }

        public IOperationResult DeleteReScheduledData(Context ctx, Dictionary<long, IGrouping<long, DynamicObject>> cancelDatas, bool flag)
        {
            // The multi-line MO scheduling engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMultiLineMoScheduleService.DeleteReScheduledData", "multi-line MO scheduling");
        }

        public DynamicObjectCollection GetDailyLoad(Context ctx, DateTime currentDate, List<long> allRelationLineIds)
        {
            // The multi-line MO scheduling engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMultiLineMoScheduleService.GetDailyLoad", "multi-line MO scheduling");
        }

        public DynamicObjectCollection GetMoEInfo4Query(List<long> allRelationLineIds, Context ctx, DateTime scheduleDate, DateTime workDate)
        {
            // The multi-line MO scheduling engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMultiLineMoScheduleService.GetMoEInfo4Query", "multi-line MO scheduling");
        }

        public List<DynamicObject> GetLinesByQueryOption(MoSchedulDetailOption queryOption, Context ctx)
        {
            // The multi-line MO scheduling engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMultiLineMoScheduleService.GetLinesByQueryOption", "multi-line MO scheduling");
        }

        public IOperationResult GetMoEInfo4SchedulingTab(List<string> strMoEntryIdLst, Context ctx)
        {
            // The multi-line MO scheduling engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMultiLineMoScheduleService.GetMoEInfo4SchedulingTab", "multi-line MO scheduling");
        }

        public List<long> GetLinesByMainMtrlId(List<long> materialIdLst, List<long> workShopIdLst, Context ctx)
        {
            // The multi-line MO scheduling engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMultiLineMoScheduleService.GetLinesByMainMtrlId", "multi-line MO scheduling");
        }

        public IOperationResult GetMoEInfo4ScheduledTab(List<long> lineIdLst, Context ctx)
        {
            // The multi-line MO scheduling engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMultiLineMoScheduleService.GetMoEInfo4ScheduledTab", "multi-line MO scheduling");
        }

        public void UpdateLockFieldInDB(Context ctx, List<string> rowIds, int lockStatus)
        {
            // The multi-line MO scheduling engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMultiLineMoScheduleService.UpdateLockFieldInDB", "multi-line MO scheduling");
        }

        public DynamicObjectCollection MoDailyScheduleDetail(DailyScheduleDetailOption multiLineScheduleAdjustOpt, Context ctx)
        {
            // The multi-line MO scheduling engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMultiLineMoScheduleService.MoDailyScheduleDetail", "multi-line MO scheduling");
        }

        public IOperationResult DoMoScheduling(MoSchedulingOption option, Context ctx)
        {
            // The multi-line MO scheduling engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMultiLineMoScheduleService.DoMoScheduling", "multi-line MO scheduling");
        }

        public IOperationResult GetMoScheduleDatasForOnline(Context ctx, MulScheduleIssueOption option)
        {
            // The multi-line MO scheduling engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMultiLineMoScheduleService.GetMoScheduleDatasForOnline", "multi-line MO scheduling");
        }

        public DynamicObjectCollection GetMoEInfo4LineTab(List<long> allRelationLineIds, Context ctx)
        {
            // The multi-line MO scheduling engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMultiLineMoScheduleService.GetMoEInfo4LineTab", "multi-line MO scheduling");
        }
    }
}
