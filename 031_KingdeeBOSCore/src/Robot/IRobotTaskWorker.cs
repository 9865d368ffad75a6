namespace Kingdee.BOS.Core.Robot
{
    using Kingdee.BOS.BusinessEntity.Robot;
    using Kingdee.BOS.Core.DynamicForm;

    /// <summary>
    /// 当前类一般仅由TaskWorker进行代理调用
    /// Agentrobot 类前任务需要继承此接口
    /// </summary>
    public interface IRobotTaskWorker
    {
        /// <summary>
        /// 异步执行,由协程(异步调用)，执行母层窗体按钮操作，包括Bar条件
        /// </summary>
        /// <param name="view">窗体动态模型实例</param>
        /// <param name="taskObj">当前任务对象</param>
        void Execute(IDynamicFormView view, RobotTask taskObj);

        /// <summary>
        /// 执行来自报表大屏器人的命令,收到大屏机器人的命令后，会转交本接口执行
        /// </summary>
        /// <param name="ctx">系统上下文</param>
        /// <param name="taskObj">当前任务对象</param>
        /// <returns>执行结果</returns>
        RobotReplyMessage ExecuteFromCloudHub(Context ctx, RobotTask taskObj);
    }
}
