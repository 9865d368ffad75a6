using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Contracts
{
    /// <summary>
    /// Service for the progress log of one background calculation run. Every member except
    /// SetProgressDetail names the run by computeNo, so callers pass the same code they gave
    /// CreateNewProgressLog. SetProgressDetail takes no code and reads the run from the detail
    /// object itself. Status travels as a free string and progress as a plain int; this contract
    /// sets no range or allowed values for either.
    /// </summary>
    public interface IBGProgressService
    {
        /// <summary>
        /// 创建一个新的进度日志
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="computeNo">计算编码</param>
        /// <returns>新创建的进度日志返回对象</returns>
        IOperationResult CreateNewProgressLog(Context ctx, string computeNo);

        /// <summary>
        /// 设置进度日志状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="computeNo">计算编码</param>
        /// <param name="status">状态</param>
        /// <param name="progressValue">进度值</param>
        void SetProgressStatus(Context ctx, string computeNo, string status, int progressValue);

        /// <summary>
        /// 根据编码取进度日志
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="computeNo">计算编码</param>
        string GetProgressStatus(Context ctx, string computeNo);

        /// <summary>
        /// 更新进度日志明细
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="progressDetailObject">进度日志明细业务对象</param>
        IOperationResult SetProgressDetail(Context ctx, DynamicObject progressDetailObject);

        /// <summary>
        /// 查询最近的进度日志明细
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="computeNo">计算编码</param>
        /// <param name="msgCount">需要获取最近的几条消息记录</param>
        DynamicObject[] GetProgressDetails(Context ctx, string computeNo, int msgCount);

        /// <summary>
        /// 当前进度值
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="computeNo">计算编码</param>
        int GetProgressValue(Context ctx, string computeNo);
    }
}
