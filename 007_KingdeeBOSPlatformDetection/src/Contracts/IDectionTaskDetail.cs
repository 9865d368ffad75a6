namespace Kingdee.BOS.PlatformDetection.Contracts
{
    /// <summary>
    /// 检测任务执行详细项
    /// 在实现检测插件时需要返回的对象
    /// </summary>
    public interface IDectionTaskDetail
    {
        /// <summary>
        /// 非法数据编码
        /// </summary>
        string ResultNumber { get; set; }

        /// <summary>
        /// 检测结果类型
        /// 0 正常。完全通过检测。
        /// 1 建议。系统不能完美运行，但可能运行正常。
        /// 2 警告。系统可以运行，但可能异常。
        /// 3 错误。系统业务可以部份运行，但会有异常出现。
        /// 4 致命。系统业务错误，请解决后才能重新启动。
        /// </summary>
        DectionResultType ResultType { get; set; }

        /// <summary>
        /// 具体的非法数据描述信息
        /// </summary>
        string ResultMsg { get; set; }

        /// <summary>
        /// 一般不在此明细中设置，此属性用于检测器返回的结论，是结果集的一份子，用户可以对这些结论进行处理。
        /// 处理后会把处理结果记入处理消息中。
        /// </summary>
        DectionRepairType RepairType { get; set; }

        /// <summary>
        /// 是否修复过
        /// 0 未操作
        /// 1 已处理
        /// </summary>
        bool IsRepaired { get; set; }

        /// <summary>
        /// 修复消息（手动、自动修复）
        /// </summary>
        string RepairedMsg { get; set; }
    }
}
