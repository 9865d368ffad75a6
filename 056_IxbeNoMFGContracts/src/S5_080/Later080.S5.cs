// Drafted by the 080 helper (S5): the last 080 helper members, whose option types B added to 020 at 21:40
// (IxbeNo.Core.MFG.PRD.ParamOption.MoExecuteRobotOption / TraceMtrlPushPurOption, IxbeNo.Core.MFG.PRD.Line.LineChangeOption).
// The first namespace block goes to 056, the second to 119 (apply.py splits it).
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
        List<DynamicObject> GetInstockDatas(Context ctx, MoExecuteRobotOption option);
        List<DynamicObject> GetMoDatas(Context ctx, MoExecuteRobotOption option);
        List<DynamicObject> GetMoCloseDatas(Context ctx, MoExecuteRobotOption option);
    }

    public partial interface IMultiLineMoScheduleService
    {
        IOperationResult SaveLineChangeEntity(LineChangeOption lineChangeOption, Context ctx);
    }

    public partial interface ITraceMtrlQueryService
    {
        IOperationResult CreatePurPlanData(Context ctx, TraceMtrlPushPurOption option);
    }
}
