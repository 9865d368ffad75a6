using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    /// <summary>
    /// 监控项目信息
    /// </summary>
    [Serializable]
    public class MonitorInfo
    {
        /// <summary>
        /// 编码
        /// </summary>
        public string Number { get; set; }
        /// <summary>
        /// 采集间隔
        /// </summary>
        public int ExecuteInterval { get; set; }
        /// <summary>
        /// 采集单位
        /// </summary>
        public int ExecuteIntervalUnit { get; set; }
        /// <summary>
        /// 监控类型
        /// </summary>
        public int Category { get; set; }
        /// <summary>
        /// 数据库类型
        /// </summary>
        public int DatabaseType { get; set; }
        /// <summary>
        /// The int fields carry raw codes with no range check in this class. ExecuteInterval only
        /// has meaning together with ExecuteIntervalUnit.
        /// </summary>
        public string Name { set; get; }
        /// <summary>
        /// 类型的完整名称(类型的完整名称(包含Assembly))
        /// </summary>
        public string TypeFullName { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime ModifyTime { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
}
