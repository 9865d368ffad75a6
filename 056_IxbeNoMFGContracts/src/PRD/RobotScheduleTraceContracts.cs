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

namespace IxbeNo.MFG.Contracts.PRD
{
    public partial interface IMoExecuteRobotService
    {
        /// <summary>
        /// The three getters take the same MoExecuteRobotOption, and each returns a
        /// List&lt;DynamicObject&gt;.
        /// </summary>
        List<DynamicObject> GetInstockDatas(Context ctx, MoExecuteRobotOption option);
        List<DynamicObject> GetMoDatas(Context ctx, MoExecuteRobotOption option);
        List<DynamicObject> GetMoCloseDatas(Context ctx, MoExecuteRobotOption option);
    }

    public partial interface IMultiLineMoScheduleService
    {
        /// <summary>
        /// Unlike every other member in these contracts, this one takes the option first and the
        /// Context second.
        /// </summary>
        IOperationResult SaveLineChangeEntity(LineChangeOption lineChangeOption, Context ctx);
    }

    public partial interface ITraceMtrlQueryService
    {
        /// <summary>
        /// Takes a single TraceMtrlPushPurOption and reports through IOperationResult.
        /// </summary>
        IOperationResult CreatePurPlanData(Context ctx, TraceMtrlPushPurOption option);
    }
}
