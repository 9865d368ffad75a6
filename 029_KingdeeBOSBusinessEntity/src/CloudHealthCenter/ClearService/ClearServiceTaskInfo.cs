using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter.ClearService
{
    /// <summary>
    /// 清理服务任务
    /// </summary>
    public class ClearServiceTaskInfo
    {
        /// <summary>
        /// 内码
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 服务任务这次清理描述名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 任务创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 服务任务执行开始时间
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// 服务任务执行结束时间
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 服务任务被执行的时间
        /// </summary>
        public DateTime ExcuteTime { get; set; }

        /// <summary>
        /// 清理任务执行的时间长度
        /// </summary>
        public int MaxLengthTime { get; set; }

        /// <summary>
        /// 运行时当前线程的ID，用于比对状态用
        /// </summary>
        public string ThreadId { get; set; }

        /// <summary>
        /// 数据中心大小，用于计算任务消耗了多少可管理空间大小
        /// </summary>
        public long DCSize { get; set; }

        /// <summary>
        /// 清理前系统占用大小
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// 这个任务清理释放了多少数据
        /// </summary>
        public long ClearSize { get; set; }

        /// <summary>
        /// 记录启动的时候服务的实际参数 是一个json对象，不能修改
        /// 每次启动服务的时候，都必须执行参数，以便保持清理时候的界面刷新是如此处理，
        /// 任务的名称信息 name，是轮训的任务
        /// 设置的参数，按设置项的内码，以及该设置项的值，是value属性 name,value
        /// </summary>
        public string RunParameter { get; set; }

        /// <summary>
        /// 清理结果 0 等待执行  1 正在执行   2 成功  3 失败
        /// </summary>
        public int ResultStatus { get; set; }

    }
}
