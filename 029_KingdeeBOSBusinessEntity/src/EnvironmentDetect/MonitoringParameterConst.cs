namespace Kingdee.BOS.BusinessEntity.EnvironmentDetect
{
    /// <summary>
    /// Holds only parameter key names, not values; each constant equals its own name, so renaming a
    /// constant without keeping the string changes the stored key and orphans existing settings.
    /// </summary>
    public class MonitoringParameterConst
    {
        #region 数据库固件
        /// <summary>
        /// 可用临时表数量
        /// </summary>
        public const string TEMP_TABLE_MAX_COUNT = "TEMP_TABLE_MAX_COUNT";

        /// <summary>
        /// 临时表最大大小
        /// </summary>
        public const string TEMP_TABLE_MAX_SIZE = "TEMP_TABLE_MAX_SIZE";

        /// <summary>
        /// 数据库连接最大数量
        /// </summary>
        public const string DATABASE_MAX_SIZE = "DATABASE_MAX_SIZE";

        /// <summary>
        /// 数据库查询超时时间
        /// </summary>
        public const string DATABASE_COMMAND_TIMEOUT = "DATABASE_COMMAND_TIMEOUT";
        #endregion

        #region 数据库资源
        /// <summary>
        /// 数据库CPU占比过高警戒线1 可配置
        /// </summary>
        public const string CPU_USAGE_WARING_LEVEL1 = "CPU_USAGE_WARING_LEVEL1";

        /// <summary>
        /// 数据库CPU占比过高警戒线2 可配置
        /// </summary>
        public const string CPU_USAGE_WARING_LEVEL2 = "CPU_USAGE_WARING_LEVEL2";

        /// <summary>
        /// 数据库CPU占比过高警戒线3 可配置
        /// </summary>
        public const string CPU_USAGE_WARING_LEVEL3 = "CPU_USAGE_WARING_LEVEL3";

        /// <summary>
        /// 数据库文件大小过大警戒线1
        /// </summary>
        public const string DBFILE_SIZE_WARING_LEVEL1 = "DBFILE_SIZE_WARING_LEVEL1";

        /// <summary>
        /// 数据库文件大小过大警戒线2
        /// </summary>
        public const string DBFILE_SIZE_WARING_LEVEL2 = "DBFILE_SIZE_WARING_LEVEL2";

        /// <summary>
        /// 数据库文件大小过大警戒线3
        /// </summary>
        public const string DBFILE_SIZE_WARING_LEVEL3 = "DBFILE_SIZE_WARING_LEVEL3";

        /// <summary>
        /// 临时表文件大小过大警戒线1
        /// </summary>
        public const string DBTMPTBL_SIZE_WARING_LEVEL1 = "DBTMPTBL_SIZE_WARING_LEVEL1";

        /// <summary>
        /// 临时表文件大小过大警戒线2
        /// </summary>
        public const string DBTMPTBL_SIZE_WARING_LEVEL2 = "DBTMPTBL_SIZE_WARING_LEVEL2";

        /// <summary>
        /// 临时表文件大小过大警戒线3
        /// </summary>
        public const string DBTMPTBL_SIZE_WARING_LEVEL3 = "DBTMPTBL_SIZE_WARING_LEVEL3";

        /// <summary>
        /// 系统巡检CPU采样间隔
        /// </summary>
        public const string CPU_SAMPLING_INTERVAL = "CPU_SAMPLING_INTERVAL";

        /// <summary>
        /// 系统巡检磁盘读采样间隔
        /// </summary>
        public const string DISK_READ_SAMPLING_INTERVAL = "DISK_READ_SAMPLING_INTERVAL";

        /// <summary>
        /// 系统巡检磁盘写采样间隔
        /// </summary>
        public const string DISD_WRITE_SAMPLING_INTERVAL = "DISD_WRITE_SAMPLING_INTERVAL";

        /// <summary>
        /// 系统巡检内存使用采样间隔
        /// </summary>
        public const string MEMORY_SAMPLING_INTERVAL = "MEMORY_SAMPLING_INTERVAL";

        #region PLM辅销完成2014.7.4
        /// <summary>
        /// 系统巡检内存使用警戒线1
        /// </summary>
        public const string MEMORY_USEAGE_WARING_LEVEL1 = "MEMORY_USEAGE_WARING_LEVEL1";

        /// <summary>
        /// 系统巡检内存使用警戒线2
        /// </summary>
        public const string MEMORY_USEAGE_WARING_LEVEL2 = "MEMORY_USEAGE_WARING_LEVEL2";

        /// <summary>
        /// 系统巡检内存使用警戒线3
        /// </summary>
        public const string MEMORY_USEAGE_WARING_LEVEL3 = "MEMORY_USEAGE_WARING_LEVEL3";

        /// <summary>
        /// 数据库临时表数量警戒线1
        /// </summary>
        public const string DBTEMPTBL_COUNT_WARING_LEVEL1 = "DBTEMPTBL_COUNT_WARING_LEVEL1";

        /// <summary>
        /// 数据库临时表数量警戒线2
        /// </summary>
        public const string DBTEMPTBL_COUNT_WARING_LEVEL2 = "DBTEMPTBL_COUNT_WARING_LEVEL2";

        /// <summary>
        /// 数据库临时表数量警戒线3
        /// </summary>
        public const string DBTEMPTBL_COUNT_WARING_LEVEL3 = "DBTEMPTBL_COUNT_WARING_LEVEL3";

        /// <summary>
        /// 数据库文件大小采样间隔
        /// </summary>
        public const string DBFILE_SAMPLING_INTERVAL = "DBFILE_SAMPLING_INTERVAL";

        /// <summary>
        /// 数据库表数据量大小采样间隔
        /// </summary>
        public const string DBTBLROW_SAMPLING_INTERVAL = "DBTBLROW_SAMPLING_INTERVAL";

        /// <summary>
        /// 数据库临时表使用采样间隔 
        /// </summary>
        public const string DBTMPTBL_SAMPLING_INTERVAL = "DBTMPTBL_SAMPLING_INTERVAL";
        #endregion

        #endregion
    }
}
