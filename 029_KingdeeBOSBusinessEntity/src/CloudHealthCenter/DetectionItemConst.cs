/*
 * Catalogue of inspection item codes, grouped by the application server, the database server and
 * the data center. In every constant the string value is spelled exactly like its name, so stored
 * or transmitted codes can be read as names. These are const fields, so their values are compiled
 * into the callers: changing a value needs every assembly that uses it to be rebuilt.
 */
namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    public class DetectionItemConst
    {
        #region 巡检项

        /// <summary>
        /// Application-server keys: disk, OS, CPU, memory, service-running checks and IIS settings.
        /// </summary>
        public const string APP_DISK_SIZE = "APP_DISK_SIZE";
        public const string APP_OS_BYTE = "APP_OS_BYTE";
        public const string APP_OS_VERSION = "APP_OS_VERSION";
        public const string APP_CPU_MODEL = "APP_CPU_MODEL";
        public const string APP_MEMORY_SIZE = "APP_MEMORY_SIZE";
        /// <summary>
        /// Numbered variants of a usage key sit next to the unnumbered key. Each one is a separate
        /// code and is matched by its whole string.
        /// </summary>
        public const string APP_MEMORY_USEAGE_80 = "APP_MEMORY_USEAGE_80";
        public const string APP_MEMORY_USEAGE_90 = "APP_MEMORY_USEAGE_90";
        public const string APP_MEMORY_USEAGE_95 = "APP_MEMORY_USEAGE_95";
        public const string APP_MEMORY_USEAGE = "APP_MEMORY_USEAGE";
        public const string APP_CPU_NUMBER_CORES = "APP_CPU_NUMBER_CORES";
        public const string APP_CPU_USEAGE_60 = "APP_CPU_USEAGE_60";
        public const string APP_CPU_USEAGE_80 = "APP_CPU_USEAGE_80";
        public const string APP_CPU_USEAGE_95 = "APP_CPU_USEAGE_95";
        public const string APP_CPU_USEAGE = "APP_CPU_USEAGE";
        /// <summary>
        /// These three keys, and APP_ALLETRA_SITE_32BIT_ENABLE further down, share the APP_ALLETRA_
        /// prefix.
        /// </summary>
        public const string APP_ALLETRA_JOB_PROCESS_RUNNING = "APP_ALLETRA_JOB_PROCESS_RUNNING";
        public const string APP_ALLETRA_MANAGER_RUNNING = "APP_ALLETRA_MANAGER_RUNNING";
        public const string APP_ALLETRA_MQ_RUNNING = "APP_ALLETRA_MQ_RUNNING";
        /// <summary>
        /// The IIS keys match the IIS properties of AppAssessmentItemInfo.
        /// </summary>
        public const string IIS_RECOVERY_INTERVAL = "IIS_RECOVERY_INTERVAL";
        public const string IIS_RECOVERY_TIME = "IIS_RECOVERY_TIME";
        public const string IIS_FAST_FAULT_START = "IIS_FAST_FAULT_START";
        public const string IIS_VER = "IIS_VER";

        /// <summary>
        /// Database-server keys. APP_HOST_NAME is placed in this block even though it has the APP
        /// prefix, and the order of the constants has no effect.
        /// </summary>
        public const string DB_OS_BYTE = "DB_OS_BYTE";
        public const string DB_OS_VERSION = "DB_OS_VERSION";
        public const string APP_HOST_NAME = "APP_HOST_NAME";
        public const string DB_CPU_MODEL = "DB_CPU_MODEL";
        public const string DB_MEMORY_SIZE = "DB_MEMORY_SIZE";
        public const string DB_MEMORY_USEAGE_95 = "DB_MEMORY_USEAGE_95";
        public const string DB_MEMORY_USEAGE_98 = "DB_MEMORY_USEAGE_98";
        public const string DB_MEMORY_USEAGE = "DB_MEMORY_USEAGE";
        public const string DB_VERSION = "DB_VERSION";
        public const string DB_BYTE = "DB_BYTE";
        public const string DB_CPU_NUMBER_CORES = "DB_CPU_NUMBER_CORES";
        public const string DB_DISK_SIZE = "DB_DISK_SIZE";
        public const string DB_CPU_USEAGE_80 = "DB_CPU_USEAGE_80";
        public const string DB_CPU_USEAGE_60 = "DB_CPU_USEAGE_60";
        public const string DB_CPU_USEAGE_95 = "DB_CPU_USEAGE_95";
        public const string DB_CPU_USEAGE = "DB_CPU_USEAGE";

        /// <summary>
        /// Data-center keys, which line up with the DataCenterCollectInfo fields: size, temporary
        /// tables, index count, share that can be cleared, read-committed setting and recovery
        /// mode.
        /// </summary>
        public const string DATA_CENTER_SIZE = "DATA_CENTER_SIZE";
        public const string DATA_CENTER_TEMP = "DATA_CENTER_TEMP";
        public const string DATA_CENTER_TEMP_NUMBER = "DATA_CENTER_TEMP_NUMBER";
        public const string DATA_CENTER_TEMP_SIZE = "DATA_CENTER_TEMP_SIZE";
        public const string DATA_CENTER_INDEX_NUMBER = "DATA_CENTER_INDEX_NUMBER";
        public const string DATA_CENTER_CLEAR_PERCENT = "DATA_CENTER_CLEAR_PERCENT";
        public const string DATA_CENTER_READ_COMMIT = "DATA_CENTER_READ_COMMIT";
        public const string DATA_CENTER_RECOVERY_MODE = "DATA_CENTER_RECOVERY_MODE";

        /// <summary>
        /// Two keys listed outside the groups above.
        /// </summary>
        public const string SQL_DB_SERVER_MAX_DEGREE = "SQL_DB_SERVER_MAX_DEGREE";
        public const string APP_ALLETRA_SITE_32BIT_ENABLE = "APP_ALLETRA_SITE_32BIT_ENABLE";
        #endregion
    }
}
