using System;

namespace Kingdee.BOS.Core.Report
{
    /// <summary>
    /// 轻分析表相关信息数据对象
    /// </summary>
    [Serializable]
    public class LightAnalysisReportData
    {
        /// <summary>
        /// 表名
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// 是否通过表名获取轻分析表数据
        /// </summary>
        public bool IsDisableQueryDb { get; set; }
    }
}
