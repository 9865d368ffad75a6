/*
 * Selects SQL Server as the engine for the shared data center settings. It adds the database
 * entity name, the full paths of the data and log files, and a flag for Windows authentication.
 */
using System;

namespace Kingdee.BOS.DataCenterInfo
{
    /// <summary>
    /// 数据中心中使用SqlServer2005 数据库的类型。
    /// </summary>
    [Serializable]
    public class SqlServerDataCenterInfo : AbstarctDataCenterInfo
    {
        public override DatabaseType DatabaseType
        {
            get { return DatabaseType.MS_SQL_Server; }
        }
        /// <summary>
        /// 数据库实体
        /// </summary>
        public string DatabaseEntity
        {
            get;
            set;
        }
        /// <summary>
        /// 数据库文件的全路径名
        /// </summary>
        public string DBFileFullPath
        {
            // These are paths to physical files, which is different from the backup and restore
            // paths in the base class.
            get;
            set;
        }

        /// <summary>
        /// 数据库日志文件的全路径名
        /// </summary>
        public string DBFileLogFullPath
        {
            get;
            set;
        }

        /// <summary>
        /// 是否使用windows验证用户
        /// </summary>
        public bool IsWindiwsUser
        {
            // Defaults to false, which leaves the User and Password properties in the base class
            // as the credentials.
            get;
            set;
        }

    }
}
