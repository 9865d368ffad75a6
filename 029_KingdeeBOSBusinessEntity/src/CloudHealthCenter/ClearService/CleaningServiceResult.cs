using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter.ClearService
{
    /// <summary>
    /// 清理服务结果
    /// </summary>
    [Serializable]
    public class CleaningServiceResult
    {
        /// <summary>
        /// 内码
        /// </summary>
        public int Entryid { get; set; }

        /// <summary>
        /// 清理服务ID
        /// </summary>
        public int Fid { get; set; }
        /// <summary>
        /// 内码项ID
        /// </summary>

        public int Clitemid { get; set; }
        /// <summary>
        /// 名称
        /// </summary>

        public string ClitemName { get; set; }
        /// <summary>
        /// 清理状态 WaitExecute	等待执行  Executing	正在执行  Successd	成功  Failed	失败
        /// </summary>

        public string ResultStatus { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>

        public DateTime EndTime { get; set; }
        /// <summary>
        /// 清理项迭代次数
        /// </summary>

        public int MaxCount { get; set; }
        /// <summary>
        /// 清理项清理次数
        /// </summary>

        public int Count { get; set; }
        /// <summary>
        /// 清理项目需清理的大小
        /// </summary>

        public long MaxClearSize { get; set; }
        /// <summary>
        /// 清理项已清理的大小
        /// </summary>

        public long ClearSize { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string ResultDesc { get; set; }
        

    }
}
