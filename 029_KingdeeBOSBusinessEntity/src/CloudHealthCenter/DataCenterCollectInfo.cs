using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    /// <summary>
    /// Collected data-centre metrics; size values have matching text descriptions.
    /// </summary>
    [Serializable]
    public class DataCenterCollectInfo: DataCenterCollectResult
    {
        /// <summary>
        /// 临时表的总大小
        /// </summary>
        public long TempTableSize { get; set; }
        /// <summary>
        /// 临时表格的总大小
        /// </summary>
        public String TempTableSizeDesc { get; set; }
        /// <summary>
        /// 临时表格的数量
        /// </summary>
        public long TempTableCount { get; set; }
        /// <summary>
        /// 索引表格的数量
        /// </summary>
        public int IndexTableCount { get; set; }
        /// <summary>
        /// 可管理所占总百分比
        /// </summary>
        public String ClearPercent { get; set; }

        /// <summary>
        /// 可管理所占总百分比描述
        /// </summary>
        public String ClearPercentDesc { get; set; }

        /// <summary>
        /// 读已提交
        /// </summary>
        public String ReadCommit { get; set; }

        /// <summary>
        /// 读已提交描述
        /// </summary>
        public String ReadCommitDesc { get; set; }

        /// <summary>
        /// 数据中心大小
        /// </summary>
        public long DBSize { get; set; }

        /// <summary>
        /// 数据中心大小描述
        /// </summary>
        public String DBSizeDesc { get; set; }

        /// <summary>
        /// 恢复模式
        /// </summary>
        public String RecoveryMode { get; set; }

        /// <summary>
        /// 恢复模式描述
        /// </summary>
        public String RecoveryModeDesc { get; set; }

        /// <summary>
        /// 数据中心名称
        /// </summary>
        public String DataCenterName { set; get; }
            /// <summary>
        /// 巡检时间
        /// </summary>
        public DateTime Time { set; get; }
    }

    /// <summary>
    /// 数据中心数据存储V2版本
    /// </summary>
    [Serializable]
    public class DataCenterCollectInfoCollection : Dictionary<String, List<DataCenterCollectInfo>>
    {

    }
}
