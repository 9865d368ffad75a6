/*
 * Exposes app settings as typed, read-only properties (on/off flags, numeric limits, timeouts and
 * URL strings), each read lazily from CommonConfiguration.AppSettings. Every getter follows the
 * same path: return the backing field if it is already set; otherwise start from a hard-coded
 * default, replace it with the setting's value when the key is present (parsed for bool and int
 * properties), store the result in the backing field and return it. Backing fields are nullable,
 * so null means "not read yet". Once a field is filled, that instance never reads the
 * configuration again, so edits made after the first read are not seen. Some getters first check
 * CommonConfiguration for null and return the default when it is missing.
 */
using System.Linq;

namespace Kingdee.BOS
{
    /// <summary>
    /// 系统配置项
    /// </summary>
    public partial class KDConfiguration
    {
        #region 强类型化的属性


        #region ---非常规查询的服务标识联合约束验证---

        /// <summary>
        /// Stays null until the first read of NoQueryServiceCompositePkValidator, then holds the
        /// returned value, so later reads skip the AllKeys scan entirely.
        /// </summary>
        private bool? _noQueryServiceCompositePkValidator = null;
        /// <summary>
        /// ---非常规查询的服务标识联合约束验证---
        /// </summary>
        public bool NoQueryServiceCompositePkValidator
        {
            get {
                // A cached false must still short-circuit here, which is why the field is bool?
                // and the test is against null rather than against the value.
                if(_noQueryServiceCompositePkValidator!= null)
                {
                    return _noQueryServiceCompositePkValidator.Value;
                }

                // Enumerable.Contains over AllKeys compares strings with the default,
                // case-sensitive equality, so the app-setting key must be spelled exactly like
                // this literal.
                var keyName = "NoQueryServiceCompositePkValidator";
                var ret = false;//目前默认是不校验的，30.0及更高版本默认关闭联合唯一约束校验，如果出现服务表有多条记录（联合约束相同）的情况，可以打开此参数开关
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    // bool.TryParse accepts "true" or "false" in any letter case, with surrounding
                    // whitespace allowed; for anything else, such as "1" or "yes", it writes false
                    // into ret.
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                // The assignment expression stores ret in the nullable field, and .Value unwraps
                // the same value, so caching and returning happen in one step.
                return (_noQueryServiceCompositePkValidator = ret).Value;
            }
        }

        #endregion

        #region  ---流程节点按钮控制参数，默认插入流程节点按钮库时，不再使用配置文件中default配置---
        /// <summary>
        /// Cache for IsCtrlFirstInRowCount; null marks the setting as not yet read from
        /// AppSettings.
        /// </summary>
        private bool? _isCtrlFirstInRowCount = null;
        /// <summary>
        /// ---流程节点按钮控制参数，默认插入流程节点按钮库时，不再使用配置文件中default配置---
        /// </summary>
        public bool IsCtrlFirstInRowCount
        {
            get
            {
                if (_isCtrlFirstInRowCount != null)
                {
                    return _isCtrlFirstInRowCount.Value;
                }

                var keyName = "IsCtrlFirstInRowCount";
                // False is the result in three cases: the key is absent, the value fails to parse,
                // or the value is "false". Only a parsable "true" turns the flag on.
                var ret = false;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                // From this point the flag is fixed for the life of this instance.
                return (_isCtrlFirstInRowCount = ret).Value;
            }
        }
        #endregion

        #region ---列表锁存储行，行数大于该值，默认锁存储行，若值小于等于该值，则关闭查询全局设置控制列表锁存储行参数---
        /// <summary>
        /// Cache for ListFirstInRowCount; int? lets any parsed number, including 0, be cached and
        /// told apart from "not yet read".
        /// </summary>
        private int? _listFirstInRowCount = null;
        /// <summary>
        /// ---列表锁存储行，行数大于该值，默认锁存储行，若值小于等于该值，则关闭查询全局设置控制列表锁存储行参数---
        /// </summary>
        public int ListFirstInRowCount
        {
            get
            {
                if (_listFirstInRowCount != null)
                {
                    return _listFirstInRowCount.Value;
                }

                var keyName = "ListFirstInRowCount";
                // 200 is returned only when the key is absent; a present key always replaces it
                // with whatever int.TryParse produces.
                var ret = 200;//列表锁存储行
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    // If the value is not a valid int, int.TryParse writes 0 into ret. For
                    // example, "abc", an empty string or "99999999999" (beyond Int32 range) all
                    // make the property return 0 rather than 200. A value like "500" returns 500.
                    int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_listFirstInRowCount = ret).Value;
            }
        }

        #endregion

        #region ---是否关闭用户目录检查---
        /// <summary>
        /// Cache for IsUncheckAwsFileStorageDir, filled on first access.
        /// </summary>
        private bool? _isUncheckAwsFileStorageDir = null;
        /// <summary>
        /// ---是否关闭用户目录检查---
        /// </summary>
        public bool IsUncheckAwsFileStorageDir
        {
            get
            {
                if (_isUncheckAwsFileStorageDir != null)
                {
                    return _isUncheckAwsFileStorageDir.Value;
                }

                var keyName = "IsUncheckAwsFileStorageDir";
                // The check is off unless the setting parses as true.
                var ret = false;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_isUncheckAwsFileStorageDir = ret).Value;
            }
        }
        #endregion
        #region---是否验证cookie失效提示，默认不验证--
        /// <summary>
        /// Cache for IsLoginVaildCookieTip, which has no summary of its own; the surrounding region
        /// title describes it.
        /// </summary>
        private bool? _isloginvaildcookietip = null;
        public bool IsLoginVaildCookieTip
        {
            get
            {
                if (_isloginvaildcookietip != null)
                {
                    return _isloginvaildcookietip.Value;
                }

                var keyName = "IsLoginVaildCookieTip";
                // Default false; a present but malformed value also yields false, because
                // bool.TryParse writes false on failure.
                var ret=false;
                if(CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_isloginvaildcookietip = ret).Value;
            }
        }
        #endregion

        #region ---旧配置文件中允许列表文件字段类型显示文件名称而非超链接

        /// <summary>
        /// Cache for IsFileFieldListDispLink. Because the property carries System.Obsolete, code
        /// that reads it gets a compiler warning with the message shown, but the getter still
        /// works.
        /// </summary>
        private bool? _isFileFieldListDispLink = null;
        /// <summary>
        /// ---允许列表文件字段类型显示文件名称而非超链接
        /// </summary>

        [System.Obsolete("该属性废弃，相关设置已移动至：BOS平台参数设置→文件服务参数→列表文件显示超链接")]
        public bool IsFileFieldListDispLink
        {
            get
            {
                if (_isFileFieldListDispLink != null)
                {
                    return _isFileFieldListDispLink.Value;
                }

                var keyName = "IsFileFieldListDispLink";
                // Unlike most flags in this class, the default is true. An absent key or a null
                // CommonConfiguration therefore gives true.
                var ret = true;
                // CommonConfiguration is tested for null before AllKeys is touched, so a missing
                // configuration object yields the default true.
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    // A malformed value such as "yes" makes bool.TryParse write false into ret. A
                    // bad entry therefore returns false even though the default is true.
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_isFileFieldListDispLink = ret).Value;
            }
        }
        #endregion

        #region ---列表 批量导出大于2000，默认不支持批量移图下载---
        /// <summary>
        /// Cache for CloseMoveReportInBatchExport, filled on first access.
        /// </summary>
        private bool? _closeMoveReportInBatchExport = null;
        /// <summary>
        /// ---列表 批量导出大于2000，默认不支持批量移图下载
        /// </summary>
        public bool CloseMoveReportInBatchExport
        {
            get
            {
                if (_closeMoveReportInBatchExport != null)
                {
                    return _closeMoveReportInBatchExport.Value;
                }

                var keyName = "CloseMoveReportInBatchExport";
                // False unless the setting parses as true.
                var ret = false;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_closeMoveReportInBatchExport = ret).Value;
            }
        }
        #endregion

        #region ---开启不安全 短信集成通道---

        /// <summary>
        /// Cache for CloseInsecureSMSInterfaceChanel. The property is true only when the key exists
        /// and its value parses as true.
        /// </summary>
        private bool? _closeInsecureSMSInterfaceChanel = null;
        /// <summary>
        /// ---开启不安全 短信集成通道---
        /// </summary>
        public bool CloseInsecureSMSInterfaceChanel
        {
            get
            {
                if (_closeInsecureSMSInterfaceChanel != null)
                {
                    return _closeInsecureSMSInterfaceChanel.Value;
                }

                var keyName = "CloseInsecureSMSInterfaceChanel";
                // An absent or malformed setting both leave this false.
                var ret = false;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_closeInsecureSMSInterfaceChanel = ret).Value;
            }
        }
        #endregion

        #region ---单批次最大数据量导入限制---
        /// <summary>
        /// Cache for MaxImportCount; a cached 0 is kept and returned on every later read.
        /// </summary>
        private int? _maxImportCount = null;
        /// <summary>
        /// ---单批次最大数据量导入限制---
        /// </summary>
        public int MaxImportCount
        {
            get
            {
                if (_maxImportCount != null)
                {
                    return _maxImportCount.Value;
                }

                var keyName = "MaxImportCount";
                // The getter attaches no meaning to 0; it returns 0 like any other number, and
                // callers decide what a limit of 0 means.
                var ret = 0;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    // Any int is accepted unchanged, including 0 and negative numbers; there is no
                    // range check. An unparsable value also ends up as 0, the same as the default.
                    int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_maxImportCount = ret).Value;
            }
        }
        #endregion

        #region ---单批次最大数据量导出限制---
        /// <summary>
        /// Cache for MaxExportCount, read once per instance.
        /// </summary>
        private int? _maxExportCount = null;
        /// <summary>
        /// ---单批次最大数据量导出限制---
        /// </summary>
        public int MaxExportCount
        {
            get
            {
                if (_maxExportCount != null)
                {
                    return _maxExportCount.Value;
                }

                var keyName = "MaxExportCount";
                // Default 0, returned when the key is absent or its value does not parse.
                var ret = 0;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    // The parsed value is not clamped, so "-1" is returned as -1.
                    int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_maxExportCount = ret).Value;
            }
        }
        #endregion

        #region ---单批次最大数据量模板导出限制---
        /// <summary>
        /// Cache for MaxByTemplateExportCount, separate from MaxExportCount, so the two limits are
        /// configured under different keys.
        /// </summary>
        private int? _maxByTemplateExportCount = null;
        /// <summary>
        /// ---单批次最大数据量模板导出限制---
        /// </summary>
        public int MaxByTemplateExportCount
        {
            get
            {
                if (_maxByTemplateExportCount != null)
                {
                    return _maxByTemplateExportCount.Value;
                }

                var keyName = "MaxByTemplateExportCount";
                // Default 0 when the key is absent or the value does not parse.
                var ret = 0;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_maxByTemplateExportCount = ret).Value;
            }
        }
        #endregion

        #region ---单批次最大查询取数据量TOP限制---
        /// <summary>
        /// Cache for QueryBillMaxTopCount.
        /// </summary>
        private int? _queryBillMaxTopCount = null;
        /// <summary>
        /// ---单批次最大查询取数据量TOP限制---
        /// </summary>
        public int QueryBillMaxTopCount
        {
            get
            {
                if (_queryBillMaxTopCount != null)
                {
                    return _queryBillMaxTopCount.Value;
                }

                var keyName = "QueryBillMaxTopCount";
                // 0 is both the default and the result of a failed parse, so callers cannot tell
                // an absent key from a malformed one.
                var ret = 0;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_queryBillMaxTopCount = ret).Value;
            }
        }
        #endregion

        #region ---条件过滤是否必须-- 
        /// <summary>
        /// 条件过滤是否必须
        /// </summary>
        private bool? _queryBillFilterStrIsMustInput = null;
        /// <summary>
        /// ---条件过滤是否必须---
        /// </summary>
        public bool QueryBillFilterStrIsMustInput
        {
            // Lazily reads the QueryBillFilterStrIsMustInput setting once and caches it.
            get
            {
                if (_queryBillFilterStrIsMustInput != null)
                {
                    return _queryBillFilterStrIsMustInput.Value;
                }

                var keyName = "QueryBillFilterStrIsMustInput";
                // False unless the key exists and parses as true.
                var ret = false;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_queryBillFilterStrIsMustInput = ret).Value;
            }
        }

        #endregion

        #region ---AlleTra本地缓存周期检查GC限制---

        /// <summary>
        /// Cache for KCacheCycleCheckClearLimit, filled on first access.
        /// </summary>
        private int? _KCacheCycleCheckClearLimit = null;
        /// <summary>
        /// ---AlleTra本地缓存周期检查GC限制，限制指定数量下clear最早的缓存数据---
        /// </summary>
        public int KCacheCycleCheckClearLimit
        {
            get
            {
                if (_KCacheCycleCheckClearLimit != null)
                {
                    return _KCacheCycleCheckClearLimit.Value;
                }

                var ret = 0;//默认关闭，不限制数量
                string keyText;
                // The same KCacheCycleCheckClearLimit_AppSetting name is used for both the AllKeys
                // test and the indexer, so the lookup and the read always agree on the key.
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(KCacheCycleCheckClearLimit_AppSetting))
                {
                    keyText = CommonConfiguration.AppSettings.Settings[KCacheCycleCheckClearLimit_AppSetting].Value;
                    // This getter resets ret explicitly. A blank value ("" or spaces) skips
                    // TryParse through the IsNullOrWhiteSpace short-circuit, and a non-integer
                    // such as "abc" fails TryParse; both give 0, while "500" gives 500. Because of
                    // the reset, a different starting value for ret would change only the
                    // absent-key case.
                    if (string.IsNullOrWhiteSpace(keyText) || !int.TryParse(keyText, out ret))
                    {
                        ret = 0;
                    }
                }
                // The result is cached even when it is 0.
                return (_KCacheCycleCheckClearLimit = ret).Value;
            }
        }
        #endregion

        #region ---数据中心 WebApi接口每批次最大限制---
        /// <summary>
        /// Cache for WebAPIMaxBatchCount.
        /// </summary>
        private int? _webAPIMaxBatchCount = null;
        /// <summary>
        /// ---数据中心 WebApi接口每批次最大限制---
        /// </summary>
        public int WebAPIMaxBatchCount
        {
            get
            {
                if (_webAPIMaxBatchCount != null)
                {
                    return _webAPIMaxBatchCount.Value;
                }

                var keyName = "WebAPIMaxBatchCount";
                // Default 5 applies only when the key is absent; a malformed value yields 0
                // through int.TryParse.
                var ret = 5;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_webAPIMaxBatchCount = ret).Value;
            }
        }
        #endregion

        #region ---写入中转服务最大限制---
        /// <summary>
        /// Cache for WriteBackNetworkMaxReDoCount.
        /// </summary>
        private int? _writeBackNetworkMaxReDoCount = null;
        /// <summary>
        /// ---写入中转服务最大限制---
        /// </summary>
        public int WriteBackNetworkMaxReDoCount
        {
            get
            {
                if (_writeBackNetworkMaxReDoCount != null)
                {
                    return _writeBackNetworkMaxReDoCount.Value;
                }

                var keyName = "WriteBackNetworkMaxReDoCount";
                // Default 5 when the key is absent; the value is returned as read, with no lower
                // or upper bound.
                var ret = 5;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_writeBackNetworkMaxReDoCount = ret).Value;
            }
        }
        #endregion

        #region ---打印超时时间---
        /// <summary>
        /// Cache for PrnitOperationTimeOut. The spelling of the key literal below must match the
        /// config entry exactly.
        /// </summary>
        private int? _PrnitOperationTimeOut = null;
        /// <summary>
        /// ---打印超时时间---
        /// </summary>
        public int PrnitOperationTimeOut
        {
            get
            {
                if (_PrnitOperationTimeOut != null)
                {
                    return _PrnitOperationTimeOut.Value;
                }

                var keyName = "PrnitOperationTimeOut";
                // 300 is returned as a bare int with no unit conversion in the getter; the caller
                // decides the unit.
                var ret = 300;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_PrnitOperationTimeOut = ret).Value;
            }
        }
        #endregion

        #region ---是否允许通过WebApi调用更新使用组织字段---
        /// <summary>
        /// Cache for IsAllowWebApiUpdateMainOrgField, filled on first access.
        /// </summary>
        private bool? _isAllowWebApiUpdateMainOrgField = null;
        /// <summary>
        /// ---是否允许通过WebApi调用更新使用组织字段---
        /// </summary>
        public bool IsAllowWebApiUpdateMainOrgField
        {
            get
            {
                if (_isAllowWebApiUpdateMainOrgField != null)
                {
                    return _isAllowWebApiUpdateMainOrgField.Value;
                }

                var ret = false;
                // The key literal appears twice, here and in the indexer below, so a rename must
                // change both or the read will not match the test.
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("IsAllowWebApiUpdateMainOrgField"))
                {
                    // Only a value that parses as true enables the update; a null
                    // CommonConfiguration or an absent key leaves ret false.
                    bool.TryParse(CommonConfiguration.AppSettings.Settings["IsAllowWebApiUpdateMainOrgField"].Value, out ret);
                }
                return (_isAllowWebApiUpdateMainOrgField = ret).Value;
            }
        }
        #endregion

        #region ---是否允许使用IDE数据包导入导出---
        /// <summary>
        /// Cache for IsAllowIDEImport.
        /// </summary>
        private bool? _isAllowIDEImport = null;
        /// <summary>
        /// ---是否允许使用IDE数据包导入导出---
        /// </summary>
        public bool IsAllowIDEImport
        {
            get
            {
                if (_isAllowIDEImport != null)
                {
                    return _isAllowIDEImport.Value;
                }

                var ret = false; //默认禁用IDE数据包导入导出
                // As with the previous flag, the key literal is repeated in the indexer below, and
                // a null CommonConfiguration falls through to the default.
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("IsAllowIDEImport"))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings["IsAllowIDEImport"].Value, out ret);
                }
                return (_isAllowIDEImport = ret).Value;
            }
        }
        #endregion

        #region ---MQ消息队列相关参数---

        #region ---获取消息队列生产客户端等待空闲连接超时时间---
        /// <summary>
        /// No initializer is needed, because an int? field starts as null, the same "not yet read"
        /// marker the other fields set explicitly.
        /// </summary>
        private int? _MQSingletonClientTimeout;
        /// <summary>
        /// ---获取消息队列生产客户端等待空闲连接超时时间---
        /// </summary>
        public int MQSingletonClientTimeout
        {
            get
            {
                if (_MQSingletonClientTimeout != null)
                {
                    return _MQSingletonClientTimeout.Value;
                }

                string keyName = "MQSingletonClientTimeout";
                // Default 30 when the key is absent; the getter does no unit conversion.
                var ret = 30;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_MQSingletonClientTimeout = ret).Value;
            }
        }
        #endregion

        #region ---消息队列发送超时---
        /// <summary>
        /// Cache for MQSendTimeout, filled on first access.
        /// </summary>
        private int? _MQSendTimeout;
        /// <summary>
        /// ---消息队列发送超时---
        /// </summary>
        public int MQSendTimeout
        {
            get
            {
                if (_MQSendTimeout != null)
                {
                    return _MQSendTimeout.Value;
                }

                string keyName = "MQSendTimeout";
                // Default 10000; a malformed entry yields 0 through int.TryParse.
                var ret = 10000;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_MQSendTimeout = ret).Value;
            }
        }
        #endregion

        #endregion

        #region ---ORm数据库大批量插入属性参数---

        #region ---Orm数据库大批量插入-每大批量数据批次记录数---
        /// <summary>
        /// Cache for OrmBukCopyBatchSize.
        /// </summary>
        private int? _ormBukCopyBatchSize = null;
        /// <summary>
        /// ---Orm数据库大批量插入-每大批量数据批次记录数---
        /// </summary>
        public int OrmBukCopyBatchSize
        {
            get
            {
                if (_ormBukCopyBatchSize != null)
                {
                    return _ormBukCopyBatchSize.Value;
                }

                string keyName = "OrmBukCopyBatchSize";
                // Default 5000 rows per batch when the key is absent or CommonConfiguration is
                // null; a configured "0" is returned as 0.
                var ret = 5000;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_ormBukCopyBatchSize = ret).Value;
            }
        }
        #endregion

        #region ---Orm数据库大批量插入-SQL超时时间---
        /// <summary>
        /// Cache for OrmSqlBukCopyTimeOut.
        /// </summary>
        private int? _ormSqlBukCopyTimeOut = null;
        /// <summary>
        /// ---Orm数据库大批量插入-SQL超时时间---
        /// </summary>
        public int OrmSqlBukCopyTimeOut
        {
            get
            {
                if (_ormSqlBukCopyTimeOut != null)
                {
                    return _ormSqlBukCopyTimeOut.Value;
                }

                // The config key is capitalised "ORMSqlBukCopyTimeOut", unlike the property. Since
                // the AllKeys test is case-sensitive, an entry named "OrmSqlBukCopyTimeOut" is not
                // found and 60 is returned.
                string keyName = "ORMSqlBukCopyTimeOut";
                var ret = 60;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_ormSqlBukCopyTimeOut = ret).Value;
            }
        }
        #endregion

        #endregion

        #region ---Orm一次性插入多条InsertWihtMultiRows属性参数---

        #region ---Orm一次性插入多条InsertWihtMultiRows属性-SQL超时时间---
        /// <summary>
        /// Cache for InsertWihtMultiRowsTimeOut, independent of OrmSqlBukCopyTimeOut, even though
        /// both default to 60.
        /// </summary>
        private int? _insertWihtMultiRowsTimeOut = null;
        /// <summary>
        /// ---Orm一次性插入多条InsertWihtMultiRows属性-SQL超时时间---
        /// </summary>
        public int InsertWihtMultiRowsTimeOut
        {
            get
            {
                if (_insertWihtMultiRowsTimeOut != null)
                {
                    return _insertWihtMultiRowsTimeOut.Value;
                }

                string keyName = "InsertWihtMultiRowsTimeOut";
                // Default 60 when the key is absent or CommonConfiguration is null; an unparsable
                // value yields 0.
                var ret = 60;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_insertWihtMultiRowsTimeOut = ret).Value;
            }
        }
        #endregion

        #endregion

        #region ---流量和性能报表url---
        /// <summary>
        /// Cache for FlowStorageReportBaseUrl. For strings, null itself is the "not yet read"
        /// marker, so no nullable wrapper is needed.
        /// </summary>
        private string _flowStorageReportBaseUrl;
        /// <summary>
        /// ---流量和性能报表url---
        /// </summary>
        public string FlowStorageReportBaseUrl
        {
            get
            {
                if (_flowStorageReportBaseUrl != null)
                {
                    return _flowStorageReportBaseUrl;
                }
                // The built-in address is used only when the key is absent; a configured value is
                // taken verbatim, with no trimming or URL validation.
                string url = "https://ops.service.example/boss";
                string keyName = "FlowStorageReportBaseUrl";
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    url = CommonConfiguration.AppSettings.Settings[keyName].Value;
                }
                // Any non-null value, including an empty string from the config, is cached and
                // returned on every later call.
                return _flowStorageReportBaseUrl = url;
            }
        }

        #endregion

        #region ---认证用的url---
        /// <summary>
        /// Cache for FlowStorageReportAuthUrl, filled on first access.
        /// </summary>
        private string _flowStorageReportAuthUrl;

        /// <summary>
        /// ---认证用的url---
        /// </summary>
        public string FlowStorageReportAuthUrl
        {
            get
            {
                if (_flowStorageReportAuthUrl != null)
                {
                    return _flowStorageReportAuthUrl;
                }
                // The default is a relative path. This getter does not join it with
                // FlowStorageReportBaseUrl; callers combine the two.
                string url = "open/auth";
                string keyName = "FlowStorageReportAuthUrl";
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    url = CommonConfiguration.AppSettings.Settings[keyName].Value;
                }
                return _flowStorageReportAuthUrl = url;
            }
        }

        #endregion

        #region ---流量和性能跳转报表url---
        /// <summary>
        /// Cache for FlowStorageReportRedirectUrl.
        /// </summary>
        private string _flowStorageReportRedirectUrl;

        /// <summary>
        /// ---流量和性能跳转报表url---
        /// </summary>
        public string FlowStorageReportRedirectUrl
        {
            get
            {
                if (_flowStorageReportRedirectUrl != null)
                {
                    return _flowStorageReportRedirectUrl;
                }
                // Relative default path, returned as is when the key is absent; any combining with
                // a base address happens in the caller.
                string url = "open/redirect";
                string keyName = "FlowStorageReportRedirectUrl";
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    url = CommonConfiguration.AppSettings.Settings[keyName].Value;
                }
                return _flowStorageReportRedirectUrl = url;
            }
        }

        #endregion

        #region ---流量和性能storage-report参数---
        /// <summary>
        /// Cache for FlowStorageReportFlowAndStorageUrl.
        /// </summary>
        private string _flowStorageReportFlowAndStorageUrl;

        /// <summary>
        /// ---流量和性能storage-report参数---
        /// </summary>
        public string FlowStorageReportFlowAndStorageUrl
        {
            get
            {
                if (_flowStorageReportFlowAndStorageUrl != null)
                {
                    return _flowStorageReportFlowAndStorageUrl;
                }
                string keyName = "FlowStorageReportFlowAndStorageUrl";
                // Default path segment used when the key is absent; a configured value replaces it
                // verbatim.
                string url = "flowAndStorage";
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    url = CommonConfiguration.AppSettings.Settings[keyName].Value;
                }
                return _flowStorageReportFlowAndStorageUrl = url;
            }
        }

        #endregion

        #region ---服务器流量和存储统计定时任务开关参数---
        /// <summary>
        /// Cache for EnableFlowStorageJob.
        /// </summary>
        private bool? _enableFlowStorageJob;

        /// <summary>
        /// ---服务器流量和存储统计定时任务开关参数---
        /// </summary>
        public bool EnableFlowStorageJob
        {
            get
            {
                if (_enableFlowStorageJob != null)
                {
                    return _enableFlowStorageJob.Value;
                }
                // Default true, so the job switch is on unless the setting parses as false. A
                // malformed value such as "off" also gives false, because bool.TryParse writes
                // false on failure.
                var ret = true;
                string keyName = "EnableFlowStorageJob";
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_enableFlowStorageJob = ret).Value;
            }
        }
        #endregion

        #region ---已用流量控制跳转流量及存储数据URL---

        /// <summary>
        /// Cache for FlowStorageUsedUrl. It is read from its own key and does not follow changes to
        /// FlowStorageReportBaseUrl.
        /// </summary>
        private string _flowStorageUsedUrl;
        /// <summary>
        /// ---已用流量控制跳转流量及存储数据URL---
        /// </summary>
        public string FlowStorageUsedUrl
        {
            get
            {
                if (_flowStorageUsedUrl != null)
                {
                    return _flowStorageUsedUrl;
                }
                // The default applies only when the key is absent.
                var url = "https://ops.service.example/boss/";
                string keyName = "FlowStorageUsedUrl";
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    url = CommonConfiguration.AppSettings.Settings[keyName].Value;
                }
                return _flowStorageUsedUrl = url;
            }
        }
        #endregion

        #region ---流量和性能统计上限控制跳转购买URL---

        /// <summary>
        /// Cache for FlowStorageBuyUrl. The config key matches the property name, not this field's
        /// name.
        /// </summary>
        private string _flowStorageBuyLink;
        /// <summary>
        /// ---流量和性能统计上限控制跳转购买URL---
        /// </summary>
        public string FlowStorageBuyUrl
        {
            get
            {
                if (_flowStorageBuyLink != null)
                {
                    return _flowStorageBuyLink;
                }
                // The built-in address is used only when the key is absent; a configured value is
                // returned verbatim.
                var url = "https://console.service.example/customer/equity/list";
                string keyName = "FlowStorageBuyUrl";
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    url = CommonConfiguration.AppSettings.Settings[keyName].Value;
                }
                return _flowStorageBuyLink = url;
            }
        }
        #endregion

        #region  ---服务器流量和存储统计上限控制开关参数---
        /// <summary>
        /// Cache for IsEnableFlowStorageControl.
        /// </summary>
        private bool? _isEnableFlowStorageControl;

        /// <summary>
        /// --- 服务器流量和存储统计上限控制开关参数---
        /// </summary>
        public bool IsEnableFlowStorageControl
        {
            get
            {
                if (_isEnableFlowStorageControl != null)
                {
                    return _isEnableFlowStorageControl.Value;
                }
                // Default true when the key is absent or CommonConfiguration is null; a present
                // value that fails to parse yields false.
                var ret = true;
                string keyName = "IsEnableFlowStorageControl";
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_isEnableFlowStorageControl = ret).Value;
            }
        }
        #endregion
        #region ---是否启用文档服务器限流功能--
        /// <summary>
        /// Cache for IsEnableFSSpeedLimit, filled on first access.
        /// </summary>
        private bool? _isEnableFSSpeedLimit;

        /// <summary>
        /// --- 是否启用文档服务器限流功能---
        /// </summary>
        public bool IsEnableFSSpeedLimit
        {
            get
            {
                if (_isEnableFSSpeedLimit != null)
                {
                    return _isEnableFSSpeedLimit.Value;
                }
                // Default true; only a parsable "false", or a malformed value, switches it off.
                var ret = true;
                string keyName = "IsEnableFSSpeedLimit";
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_isEnableFSSpeedLimit = ret).Value;
            }
        }
        #endregion
        #region ---限流值--- 
        /// <summary>
        /// Cache for FlowStorageLimitedSpeed.
        /// </summary>
        private int? _flowStorageLimitedSpeed;
        /// <summary>
        /// ---限流值 ---
        /// </summary>
        public int FlowStorageLimitedSpeed
        {
            get
            {
                if (_flowStorageLimitedSpeed != null)
                {
                    return _flowStorageLimitedSpeed.Value;
                }
                string keyName = "FlowStorageLimitedSpeed";
                // 1024 * 100 is a compile-time constant equal to 102400; the getter applies no
                // unit conversion.
                var ret = 1024 * 100;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    // An unparsable value makes int.TryParse write 0, replacing the 102400
                    // default.
                    int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_flowStorageLimitedSpeed = ret).Value;
            }
        }
        #endregion

        #region ---流量和性能统计提醒逻辑---
        /// <summary>
        /// Cache for FlowStorageRemindDays.
        /// </summary>
        private int? _flowStorageRemindDays;

        /// <summary>
        /// ---流量和性能统计提醒逻辑---
        /// </summary>
        public int FlowStorageRemindDays
        {
            get
            {
                if (_flowStorageRemindDays != null)
                {
                    return _flowStorageRemindDays.Value;
                }
                string keyName = "FlowStorageRemindDays";
                // Default 15 when the key is absent or CommonConfiguration is null; values are not
                // range-checked.
                var ret = 15;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_flowStorageRemindDays = ret).Value;
            }
        }
        #endregion

        #region ---单据模板打印导出PDF自定义字体控制参,0-不启用,1-资源管理器,2-页面控件控制初始化,3-控制打印发起时机---
        /// <summary>
        /// Cache for ExportCustomPDFType, filled on first access.
        /// </summary>
        private int? _exportCustomPDFType;
        /// <summary>
        /// ---单据模板打印导出PDF自定义字体控制参,0-不启用,1-资源管理器,2-页面控件控制初始化,3-控制打印发起时机---
        /// </summary>
        public int ExportCustomPDFType
        {
            get
            {
                if (_exportCustomPDFType != null)
                {
                    return _exportCustomPDFType.Value;
                }

                var ret = 0;
                // The key literal is repeated in the indexer below, so both must change together.
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("ExportCustomPDFType"))
                {
                    // No range check is applied: a setting of 7 is returned as 7, even though only
                    // 0 to 3 are listed, and callers must handle other numbers.
                    int.TryParse(CommonConfiguration.AppSettings.Settings["ExportCustomPDFType"].Value, out ret);
                }
                return (_exportCustomPDFType = ret).Value;
            }
        }
        #endregion

        #region ---单据模板打印权限控制的单据分录行数阀值(该参数默认值为：100)---
        /// <summary>
        /// Cache for NotePrintPermisstentSize.
        /// </summary>
        private int? _NotePrintPermisstentSize;
        /// <summary>
        /// ---单据模板打印权限控制的单据分录行数阀值---
        /// </summary>
        public int NotePrintPermisstentSize
        {
            get
            {
                if (_NotePrintPermisstentSize != null)
                {
                    return _NotePrintPermisstentSize.Value;
                }
                string keyName = "NotePrintPermisstentSize";
                var ret = 100;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    // A malformed value yields 0 through int.TryParse rather than the default 100.
                    int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_NotePrintPermisstentSize = ret).Value;
            }
        }
        #endregion

        #region ---是否启用导出队列控制---
        /// <summary>
        /// Cache for IsExportQueue.
        /// </summary>
        private bool? _isExportQueue;
        /// <summary>
        /// ---是否启用导出队列控制---
        /// </summary>
        public bool IsExportQueue
        {
            get
            {
                if (_isExportQueue != null)
                {
                    return _isExportQueue.Value;
                }

                var ret = false; //不启用导出队列控制
                // The key literal is repeated in the indexer below. A null CommonConfiguration or
                // an absent key keeps the queue switch off.
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("IsExportQueue"))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings["IsExportQueue"].Value, out ret);
                }
                return (_isExportQueue = ret).Value;
            }
        }
        #endregion

        #region ---导出队列消费者数量---
        /// <summary>
        /// Cache for ExportQueueConsumerCount.
        /// </summary>
        private int? _exportQueueConsumerCount;
        /// <summary>
        /// ---导出队列消费者数量---
        /// </summary>
        public int ExportQueueConsumerCount
        {
            get {
                if (_exportQueueConsumerCount != null)
                {
                    return _exportQueueConsumerCount.Value;
                }
                var keyName = "ExportQueueConsumerCount";
                // Default 3 consumers when the key is absent; 0 or negative values are returned
                // unchanged, and a malformed value gives 0.
                var ret = 3;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_exportQueueConsumerCount = ret).Value;
            }
        }
        #endregion

        #region ---导出队列超时时间---
        /// <summary>
        /// Cache for ExportQueueTimeOut, filled on first access.
        /// </summary>
        private int? _exportQueueTimeOut;
        /// <summary>
        /// ---导出队列超时时间---
        /// </summary>
        public int ExportQueueTimeOut
        {
            get
            {
                if (_exportQueueTimeOut != null)
                {
                    return _exportQueueTimeOut.Value;
                }

                var keyName = "ExportQueueTimeOut";
                // Default 5 when the key is absent; the getter does no unit conversion, and a
                // malformed value gives 0.
                var ret = 5;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_exportQueueTimeOut = ret).Value;
            }
        }
        #endregion

        #region ---SQL脚本查询开启无效列名校验服务开关--
        /// <summary>
        /// Cache for IsEnableBackDataDev.
        /// </summary>
        private bool? _isEnableBackDataDev;
        /// <summary>
        /// ---SQL脚本查询开启无效列名校验服务开关--
        /// </summary>
        public bool IsEnableBackDataDev
        {
            get
            {
                if (_isEnableBackDataDev != null)
                {
                    return _isEnableBackDataDev.Value;
                }

                var keyName = "IsEnableBackDataDev";
                // False unless the key exists and parses as true; a null CommonConfiguration also
                // yields false.
                var ret = false;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_isEnableBackDataDev = ret).Value;
            }
        }
        #endregion
        #region ---数据库查询数据最大条数限制WebAPIMaxQueryLimit---
        /// <summary>
        /// Cache for WebAPIMaxQueryLimit, separate from WebAPIMaxBatchCount.
        /// </summary>
        private int? _webAPIMaxQueryLimit;
        /// <summary>
        /// 数据库查询最大数据条数限制 
        /// </summary>
        public int WebAPIMaxQueryLimit
        {
            get
            {
                if (_webAPIMaxQueryLimit != null)
                {
                    return _webAPIMaxQueryLimit.Value;
                }

                var keyName = "WebAPIMaxQueryLimit";
                // Default 10000 when the key is absent; a present value replaces it unchecked, and
                // a malformed one yields 0.
                var ret = 10000;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out ret);
                }
                return (_webAPIMaxQueryLimit = ret).Value;
            }
        }
        #endregion

        #endregion
    }
}
