using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.Core.MFG.QM.ParamOption;

namespace IxbeNo.MFG.Contracts.QM
{

    /// <summary>
    /// 供应商物料质量统计报表服务类
    /// </summary>
    public interface IMtrSupQuaCompareRptService
    {
        /// <summary>
        /// 供应商物料质量统计报表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="supQueryOption">供应商物料质量统计报表查询option</param>
        /// <param name="taskId">任务记录id</param>
        IOperationResult GetEntityData(Context ctx, SupQueryOption supQueryOption, string taskId);
    }
}
