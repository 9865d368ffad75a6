/*
 * Selects MySQL as the engine for the shared data center settings and adds the instance-and-port
 * string that MySQL needs.
 */
using System;

namespace Kingdee.BOS.DataCenterInfo
{
    /// <summary>
    /// 数据中心中使用MySQL数据库的类型。
    /// </summary>
    [Serializable]
    public class MySQLDataCenterInfo : AbstarctDataCenterInfo
    {
        public override DatabaseType DatabaseType
        {
            // This fixed value is what callers check to treat an AbstarctDataCenterInfo as a MySQL
            // data center.
            get { return DatabaseType.MySQL; }
        }

        /// <summary>
        /// 数据库实例名，端口(matser,8023)
        /// </summary>
        public string DatabaseInstance
        {
            // According to its comment, this holds the instance name and port together in one
            // string. No parsing or validation happens here.
            get;
            set;
        }
    }
}
