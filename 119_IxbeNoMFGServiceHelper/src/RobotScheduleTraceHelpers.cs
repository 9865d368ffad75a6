// Members 080 calls whose option types stand in 020
// (IxbeNo.Core.MFG.PRD.ParamOption.MoExecuteRobotOption / TraceMtrlPushPurOption, IxbeNo.Core.MFG.PRD.Line.LineChangeOption).
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PRD.Line;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PRD;

namespace IxbeNo.MFG.ServiceHelper.PRD
{
    /// <summary>Client helper over IMoExecuteRobotService (080 MoExecuteRobot.cs).</summary>
    public static partial class MoExecuteRobotServiceHelper
    {
        /// <summary>080 DynamicForm/MoExecuteRobot.cs:243</summary>
        public static List<DynamicObject> GetInstockDatas(Context ctx, MoExecuteRobotOption option)
        {
            IMoExecuteRobotService service = MFGServiceFactory.GetService<IMoExecuteRobotService>(ctx);
            // GetService is called outside the try, so if it throws there is no service to close
            // and the finally block does not run.
            try
            {
                // The return value is computed before the finally block runs. The caller gets the
                // result after the service is closed, and an exception from the call still reaches
                // the caller after the close.
                return service.GetInstockDatas(ctx, option);
            }
            finally
            {
                // This runs on both success and failure, so each service this method opened is
                // closed once.
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoExecuteRobot.cs:350</summary>
        public static List<DynamicObject> GetMoDatas(Context ctx, MoExecuteRobotOption option)
        {
            // Each call asks the factory for its own service and keeps none between calls, so
            // these helpers hold no shared state.
            IMoExecuteRobotService service = MFGServiceFactory.GetService<IMoExecuteRobotService>(ctx);
            try
            {
                // The option goes to the service as given; this helper neither checks nor defaults
                // it, so a null option reaches the service.
                return service.GetMoDatas(ctx, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoExecuteRobot.cs:431</summary>
        public static List<DynamicObject> GetMoCloseDatas(Context ctx, MoExecuteRobotOption option)
        {
            IMoExecuteRobotService service = MFGServiceFactory.GetService<IMoExecuteRobotService>(ctx);
            try
            {
                // This follows the same open, call, close pattern as the two methods above, with
                // the same option type.
                return service.GetMoCloseDatas(ctx, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class MultiLineMoScheduleServiceHelper
    {
        /// <summary>080 DynamicForm/LineResourceAdjust.cs:177</summary>
        public static IOperationResult SaveLineChangeEntity(LineChangeOption lineChangeOption, Context ctx)
        {
            // Unlike the other helpers here, this one takes the option before the context, and the
            // service call below keeps that order.
            IMultiLineMoScheduleService service = MFGServiceFactory.GetService<IMultiLineMoScheduleService>(ctx);
            try
            {
                // The IOperationResult comes back as the service built it; checking it for success
                // or errors is left to the caller.
                return service.SaveLineChangeEntity(lineChangeOption, ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class TraceMtrlQueryServiceHelper
    {
        /// <summary>080 DynamicForm/TraceMaterialQuery.cs:267</summary>
        public static IOperationResult CreatePurPlanData(Context ctx, TraceMtrlPushPurOption option)
        {
            ITraceMtrlQueryService service = MFGServiceFactory.GetService<ITraceMtrlQueryService>(ctx);
            try
            {
                // The push result is returned as the service built it; the option is not checked
                // here.
                return service.CreatePurPlanData(ctx, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }
}
