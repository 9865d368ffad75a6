using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter.ClearService
{
    /// <summary>
    /// 清理服务任务
    /// </summary>
    public class CleaningServiceTask
    {
        /// <summary>
        /// 内码
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 执行状态 WaitExecute  等待执行  Executing 正在执行   Successd 成功 Failed 失败
        /// </summary>
        public string RunStatus { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 执行时间
        /// </summary>
        public DateTime ExecuteTime { get; set; }
        /// <summary>
        /// 执行时间(单位：秒)
        /// </summary>
        public int MaxLengthTime { get; set; }

        /// <summary>
        /// 清理数据大小（单位：bytes）
        /// </summary>
        public long ClearSize { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string RunDescrition { get; set; }

        /// <summary>
        /// 执行任务ID
        /// </summary>
        public string RunTaskId { get; set; }

        /// <summary>
        /// 数据中心大小（单位：bytes）
        /// </summary>
        public long DCSize { get; set; }

        /// <summary>
        /// 执行时的全局参数
        /// </summary>
        public string Parameter { get; set; }
        /// <summary>
        /// 运行时初始数据大小
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// 清理结果
        /// </summary>
        public List<CleaningServiceResult> ClTaskList { get; set; }

    }
}
