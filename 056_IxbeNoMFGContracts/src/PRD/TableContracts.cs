using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS;
using System.Collections.Generic;
using System.Linq;
using System;
// Contracts that MFGServiceFactory's table names (contract -> implementation class) and that no
// code in the tree calls through: each stands with no operations until a caller needs one.
namespace IxbeNo.MFG.Contracts.PRD
{
    public interface IBFReturnMtrlService
    {
    }

    public partial interface ICVAService
    {
    }

    public partial interface IIssueMtrlQueryService
    {
    }

    public partial interface IMoDirectSendingService
    {
    }

    public partial interface IMoExecuteRobotService
    {
    }

    public partial interface IMoPriorityCalcService
    {
    }

    public partial interface IMoReserveService
    {
    }

    public partial interface IMoSchedulDetailService
    {
    }

    public partial interface IMoScheduleService
    {
    }

    public partial interface IMoSchedulingService
    {
    }

    public partial interface IMoveMtrlService
    {
    }

    public partial interface IMulScheduleIssueService
    {
    }

    public partial interface IMultiLineMoScheduleService
    {
    }

    public interface IPPBOMChangeService
    {
    }

    public partial interface IPRDCommonService
    {
    }

    public partial interface IPRDInStkPickMtlService
    {
    }

    public partial interface IPRDMonEndTransferService
    {
    }

    public partial interface IPRDSystemParaService
    {

        // Called by 057 (its service helpers in 119); signatures as the callers use them.
        DynamicObjectCollection GetBillTypeUserParam(Context ctx, string formId);
    }

    public interface IPRDWIPConsumeService
    {
    }

    public partial interface IPrepareMtrlService
    {

        // Called by 057 (its service helpers in 119); signatures as the callers use them.
        void CleanPRDMatchLog(Context ctx, List<long> moEntryIds);
        void CleanSUBMatchLog(Context ctx, List<long> subReqEntryIds);
    }

    public partial interface IProScheduleTrackService
    {
    }

    public interface IReportTypeService
    {
    }

    public partial interface IScheduleReserveService
    {
    }

    public partial interface ISetOfFeedMtrService
    {
    }

    public partial interface ISetOfPickMtrService
    {
    }

    public partial interface ISrcOrderScheduleService
    {
    }

    public partial interface ITraceMtrlQueryService
    {
    }

    public partial interface IWholeSetReturnMtrlService
    {
    }
}
