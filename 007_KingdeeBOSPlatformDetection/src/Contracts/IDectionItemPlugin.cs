namespace Kingdee.BOS.PlatformDetection.Contracts
{
    /// <summary>
    /// 检测后自动修复结果类型
    /// </summary>
    public enum DectionRepairType
    {
        /// <summary>
        /// 手动修复（人为介入才能解决）
        /// </summary>
        Handle,

        /// <summary>
        /// 自动修复
        /// </summary>
        AutoRepair,

        /// <summary>
        /// 无法修复（如错误级别为 系统错误，只能由管理员决定是否退出系统或其它措施）
        /// </summary>
        Unable
    }

    /// <summary>
    /// 检测结果类型
    /// </summary>
    public enum DectionResultType
    {
        /// <summary>
        /// 正常。完全通过检测。
        /// </summary>
        Normal = 0,
        /// <summary>
        /// 建议。系统不能完美运行，但可能运行正常。
        /// </summary>
        Suggestion,
        /// <summary>
        /// 警告。系统可以运行，但可能异常。
        /// </summary>
        Warning,
        /// <summary>
        /// 错误。系统业务可以部份运行，但会有异常出现。
        /// </summary>
        Error,
        /// <summary>
        /// 致命。系统业务错误，请解决后才能重新启动。
        /// </summary>
        Fatal
    }

    /// <summary>
    /// 任务项状态
    /// </summary>
    public enum DectionTaskItemState
    {


        /// <summary>
        /// 准备检测
        /// </summary>
        Prepare = 0,
        /// <summary>
        /// 正在检测
        /// </summary>
        Running,
        /// <summary>
        /// 检测暂停
        /// </summary>
        Pause,
        /// <summary>
        /// 停止检测
        /// </summary>
        Stop,
        /// <summary>
        /// 检测完成
        /// </summary>
        Completed,
        /// <summary>
        /// 出现错误
        /// </summary>
        Error

    }

    /// <summary>
    /// 任务单状态
    /// </summary>
    public enum DectionTaskState
    {


        /// <summary>
        /// 准备检测
        /// </summary>
        Prepare = 0,
        /// <summary>
        /// 正在检测
        /// </summary>
        Running,
        /// <summary>
        /// 检测暂停
        /// </summary>
        Pause,
        /// <summary>
        /// 停止检测
        /// </summary>
        Stop,
        /// <summary>
        /// 检测完成
        /// </summary>
        Completed,
        /// <summary>
        /// 出现错误
        /// </summary>
        Error

    }


    /// <summary>
    /// 检测器接口
    /// 系统所有检测器都应该实现此接口
    /// 在开发自定义检测器时也需要实现这个接口或者继承AbstractDectionItemPlugIn类。
    /// </summary>
    public interface IDectionItemPlugIn
    {
        /// <summary>
        /// 装入
        /// 系统在加载此检测器插件时帮我们完成了一些参数赋值工作
        /// </summary>
        /// <param name="ctx">上下文信息(上下文中包含了多种系统信息，可以参考IKDContext类所提供的信息)</param>
        /// <param name="taskInfo">检测任务信息</param>
        /// <param name="currentItemId">当前任务项ID（每个检测器插件可以对应多个任务项，如每个集合元素）</param>
        void Initialize(Context ctx, IDectionTaskModel taskInfo, string currentItemId);

        /// <summary>
        /// Returns false when the configured parameter is unusable; implementations derived from
        /// AbstractDectionItemPlugIn can use ParameterIsNotEmpty, which also records the error on
        /// the task item.
        /// </summary>
        bool ValidateParameters();

        /// <summary>
        /// 检测过程
        /// </summary>
        void Detect();

        /// <summary>
        /// 修复过程
        /// 一般由用户调用此方法进行的操作
        /// </summary>
        void Repair();

        /// <summary>
        /// 自动修复过程
        /// </summary>
        void AutoRepair();
    }
}
