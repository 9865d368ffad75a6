using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter.ClearService
{
    /// <summary>
    /// 轻应用清理项
    /// </summary>
    public class ClearServiceItemLAppResult
    {
        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// 内码ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 内码ID
        /// </summary>
        public int ClItemId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// 清理状态 WaitExecute	等待执行  Executing	正在执行  Successd	成功  Failed	失败
        /// </summary>
        public String Status { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public String StartTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public String EndTime { get; set; }

        /// <summary>
        /// 清理项实际数量
        /// </summary>
        public int ClearCount { get; set; }

        /// <summary>
        /// 清理项目的尺寸
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// 清理项目的数量
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// 清理项目清理掉的尺寸
        /// </summary>
        public long ClearSize { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string ResultDesc { get; set; }

    }
}
