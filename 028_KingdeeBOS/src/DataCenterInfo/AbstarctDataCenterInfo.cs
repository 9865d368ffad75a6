/*
 * Holds the settings for creating, upgrading, backing up and restoring a data center database. It
 * covers credentials, identity, version, tenant, site and backup or restore paths. Concrete
 * subclasses choose the database engine by overriding DatabaseType and add engine-specific fields.
 * Almost every member is a plain auto-property. The exception is DataCenterName, which normalizes
 * any assigned value into a LocaleValue.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using Kingdee.BOS.Core;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Kingdee.BOS.DataCenterInfo
{
    /// <summary>
    /// 数据中心数据库表抽象类。
    /// </summary>
    [Serializable]
    [JsonWithInstClassName]
    public abstract class AbstarctDataCenterInfo: ICreateDataCenter,IUpgradeDataCenter, IBackupDataCenter,IRestoreDataCenter, IDataCenterInfo
    {
        /// <summary>
        /// Each subclass returns one fixed value: MySQL, Oracle, PostgreSQL or MS_SQL_Server.
        /// </summary>
        public abstract DatabaseType DatabaseType
        {
            get;
        }
        
        /// <summary>
        /// 数据库DBA用户
        /// </summary>
        public string DBAUser
        {
            get;
            set;
        }

        /// <summary>
        /// DBA用户的密码
        /// </summary>
        public string DBAPassword
        {
            get;
            set;

        }
        /// <summary>
        /// 数据库用户
        /// </summary>
        public string User
        {
            get;
            set;
        }

        /// <summary>
        /// 数据库用户的密码
        /// </summary>
        public string Password
        {
            get;
            set;

        }

        /// <summary>
        /// 数据中心的ID
        /// </summary>
        public string DataCenterID
        {
            get;
            set;

        }
        /// <summary>
        /// 数据中心编码
        /// </summary>
        public string DataCenterNumber
        {
            get;
            set;
        }
        

        /// <summary>
        /// 数据中心名称(Local)
        /// 这个值可能是string类型，而不是LocaleValue类型。这是为了兼容以前的方案中使用string类型序化而来的DataCenterName属性。如果不是LocaleValue类型
        /// 构造一个Name为{DataCenterName}的LocalValue实例返回。
        /// </summary>
        public object DataCenterName
        {
            // When the backing field is null, this returns a new empty LocaleValue on every read
            // and does not store it.
            get
            {
                if (this._DataCenterName == null)
                {
                    return new LocaleValue();
                }

                return this._DataCenterName;

            }
            // Stores a LocaleValue for every input. A JSON array, or a string that starts with "["
            // after trimming, is deserialized. An existing LocaleValue is kept as-is. Null becomes
            // an empty LocaleValue.
            set
            {
                var vlaue = value;
                if (vlaue != null)
                {
                    // For example, the string " [ ... ]" with a leading space still takes this
                    // branch because of Trim. A string that only contains "[" further in does not,
                    // and falls through to the plain-text wrapper.
                    if (vlaue is JArray || (vlaue is string && vlaue.ToString().Trim().StartsWith("[")))
                    {
                        this._DataCenterName = JsonConvert.DeserializeObject<LocaleValue>(vlaue.ToString());
                        return;
                    }
                    else if (vlaue is LocaleValue)
                    {
                        this._DataCenterName = vlaue;
                        return;
                    }
                    // Any other non-null value, including a plain string without a leading "[", is
                    // wrapped in a LocaleValue built from its text.
                    this._DataCenterName = new LocaleValue(vlaue.ToString());
                }
                else
                {
                    this._DataCenterName = new LocaleValue();
                }

            }
        }

        /// <summary>
        /// 数据中心类型
        /// </summary>
        public DataCenterType DataCenterType
        {
            get;
            set;
        }

        /// <summary>
        /// 数据中心账套类型
        /// </summary>
        public string AcctType
        {
            get;
            set;
        }


        /// <summary>
        /// 系统时区
        /// </summary>
        public string SysTimeZone
        {
            get;
            set;
        }

        /// <summary>
        /// 创建的类型
        /// </summary>
        public DataCenterOperationType OperationType
        {
            get;
            set;
        }


        /// <summary>
        /// 服务端实例名(物理文件所在的目录名）
        /// </summary>
        public string ServerInstance
        {
            get;
            set;
        }

        /// <summary>
        /// 创建数据中心过程产生的日志文件的全目录名，包含日志文件名。
        /// </summary>
        public string LogFileFullPath
        {
            get;
            set;
        }

        /// <summary>
        /// Declared as object so the property can accept both the older string form and
        /// LocaleValue. The setter above only ever stores LocaleValue instances here.
        /// </summary>
        private object _DataCenterName;

        /// <summary>
        /// 记录执行sql异常信息的string
        /// </summary>
        public string ScriptLogContent
        {
            get;
            set;
        }

        /// <summary>
        /// 是否在数据库中创建表空间和用户
        /// </summary>
        public bool IsCreateNewUser
        {
            get;
            set;
        }


        /// <summary>
        /// 数据库商务类型
        /// </summary>
        public DatabaseBusinessType DatabaseBusinessType
        {
            get;
            set;
        }

        /// <summary>
        /// 是否开启数据中心任务
        /// </summary>
        public bool RunTask
        {
            get;
            set;
        }
        /// <summary>
        /// 租户的id
        /// </summary>
        public string TenantId
        {
            get;
            set;
        }
        /// <summary>
        /// 购物车代码
        /// </summary>
        public string TenantTagId
        {
            get;
            set;
        }
        /// <summary>
        /// 使用数据中心的站点
        /// </summary>
        public List<DCRefSiteInfo> Sites
        {
            // No initializer, so this stays null until assigned.
            get;
            set;
        }
        /// <summary>
        /// 公钥
        /// </summary>
        public string Publickey
        {
            get;
            set;
        }
        /// <summary>
        /// 加密类型
        /// </summary>
        public string EncryptionType
        {
            get;
            set;
        }
        /// <summary>
        /// K3当前版本
        /// </summary>
        public string CurrentProductVersion
        {
            get;
            set;
        }
        /// <summary>
        /// K3 解决方案的目标版本 创建解决方案时的版本。例如：1.00.03
        /// </summary>
        public string TargetProductVersion
        {
            get;
            set;
        }

        /// <summary>
        /// 数据中心所在的控制域的标识。
        /// </summary>
        public string GDCID
        {
            get;
            set;
        }
        /// <summary>
        /// 备份日期。
        /// </summary>
        public DateTime BackupDateTime
        {
            // Stays at DateTime.MinValue unless it is set.
            get;
            set;
        }
        /// <summary>
        /// 备份文件名。
        /// </summary>
        public string DBBackupFileName
        {
            get;
            set;
        }
        /// <summary>
        /// 备份文件路径，例如：D:\20201010\dddd.bak
        /// </summary>
        public string DBBackupFilePath
        {
            get;
            set;
        }
        /// <summary>
        /// 备份类型
        /// </summary>
        public DataBaseBackupType BackupType
        {
            get;
            set;
        }
        /// <summary>
        /// 恢复数据库备份文件的全路径名
        /// </summary>
        public string DBRestoreFileFullPath
        {
            get;
            set;
        }
    }
}
