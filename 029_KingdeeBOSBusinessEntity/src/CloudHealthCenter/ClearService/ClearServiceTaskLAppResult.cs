using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter.ClearService
{
    /// <summary>
    /// 轻应用结果
    /// </summary>
    public class ClearServiceTaskLAppResult
    {
        /// <summary>
        /// 内码
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 任务名称
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// 任务排队执行时间
        /// </summary>
        public String CreateTime { get; set; }

        /// <summary>
        /// 任务执行开始时间
        /// </summary>
        public String StartTime { get; set; }

        /// <summary>
        /// 任务执行结束时间
        /// </summary>
        public String EndTime { get; set; }


        /// <summary>
        /// 任务执行落订时间 服务1,9:00，第一次落地执行时间和创建时间不是同一个
        /// </summary>
        public String ExcuteTime { get; set; }

        /// <summary>
        /// 任务执行时间长度
        /// </summary>
        public int MaxLengthTime { get; set; }

        /// <summary>
        /// 任务执行时间长度
        /// </summary>
        public String TimeSpanStr { get; set; }

        /// <summary>
        /// 清理状态 WaitExecute	等待执行  Executing	正在执行  Successd	成功  Failed	失败
        /// </summary>
        public String Status { get; set; }

        /// <summary>
        /// 清理数据大小
        /// </summary>
        public long ClearSize { get; set; }

        /// <summary>
        /// 清理尺寸
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// 系统大小
        /// </summary>
        public long SystemSize { get; set; }

        /// <summary>
        /// 结果描述
        /// </summary>
        public string Desc { get; set; }

        /// <summary>
        /// 清理项
        /// </summary>
        public List<ClearServiceItemLAppResult> Items { get; set; }

    }
}
