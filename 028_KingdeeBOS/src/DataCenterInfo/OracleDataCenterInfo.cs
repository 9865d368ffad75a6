/*
 * Selects Oracle as the engine for the shared data center settings. It adds separate descriptions
 * for the data, temporary and index tablespaces.
 */
using System;

namespace Kingdee.BOS.DataCenterInfo
{
    /// <summary>
    /// Oracle数据库的实例模型
    /// </summary>
    [Serializable]
    public class OracleDataCenterInfo : AbstarctDataCenterInfo
    {
        public override DatabaseType DatabaseType
        {
            get { return DatabaseType.Oracle; }
        }

        /// <summary>
        /// 数据表空间
        /// </summary>
        public OracleTableSpace DataTableSpace
        {
            // Each tablespace property holds its own OracleTableSpace object with a name, path and
            // sizes, and is null until assigned.
            get;
            set;
        }
        /// <summary>
        /// 临时表空间
        /// </summary>
        public OracleTableSpace TempTableSpace
        {
            get;
            set;
        }
        /// <summary>
        /// 索引表空间
        /// </summary>
        public OracleTableSpace IndexTableSpace
        {
            get;
            set;
        }
        /// <summary>
        /// 是否创建新的表空间 
        /// </summary>
        [Obsolete("该属性作废")]
        public bool IsCreateNewTableSpace
        {
            // Marked Obsolete, so code that uses it gets a compiler warning. The value is still
            // stored and serialized.
            get;
            set;
        }
        
    }
}
