/*
 * Exposes application settings as typed properties, each read lazily from the AppSettings section
 * of CommonConfiguration. Most getters follow one pattern. They return the nullable backing field
 * if it is already set. Otherwise they look the key up in AllKeys, parse the text into a local
 * that starts at the default, store the result in the backing field and return it. After the first
 * read a value stays fixed for the life of the instance, so later configuration edits are not seen
 * by it. A few getters return without storing, and some skip the CommonConfiguration null check;
 * those cases are noted where they occur.
 */
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using System;
using System.Linq;
using System.Web;
using System.Collections.Concurrent;

namespace Kingdee.BOS
{
	/// <summary>
	/// AppConfig配置通用类
	/// </summary>
	public partial class KDConfiguration
	{
		/// <summary>
		/// 是否开启云服务分区部署
		/// </summary>
		public bool IsOpenCloudRegion
		{
			get
			{
				// A null field means the setting has not been read yet; once filled, the cached
				// value is returned and the configuration is not consulted again.
				if (_isOpenCloudRegion != null)
				{
					return _isOpenCloudRegion.Value;
				}

				string keyName = "IsOpenCloudRegion";
				bool value = true;
				// AllKeys.Contains is LINQ over a string array, so the key must match the
				// configured name exactly, including case; a key that differs only in case falls
				// back to the default.
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					// bool.TryParse writes false into value when the text is not a valid boolean,
					// so a present but unparseable entry such as "1" yields false rather than the
					// default true; only a missing key or missing configuration keeps true.
					bool.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out value);
				}

				// The assignment expression stores the result in the nullable field and then
				// unwraps it, so caching and returning happen in one step.
				return (_isOpenCloudRegion = value).Value;
			}
		}

		/// <summary>
		/// OSS定时任务延迟毫秒数！
		/// </summary> 
		public long OSSTimerDueTime
		{
			get
			{
				if (_ossTimerDueTime != null)
				{
					return _ossTimerDueTime.Value;
				}
				string key = "OSSTimerDueTime";
				int ossOrder = 30000;
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
				{
					// int.TryParse sets ossOrder to 0 on failure, so it is reset to 30000; text
					// outside the int range, such as 3000000000, also fails and gets 30000 even
					// though the property is long.
					if (!int.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out ossOrder))
						ossOrder = 30 * 1000;
				}
				// The int is widened to long when stored; zero or negative entries are kept as
				// given.
				return (_ossTimerDueTime = ossOrder).Value;
			}
		}
		/// <summary>
		/// OSS定时任务休眠毫秒数！
		/// </summary>

		public long OSSTimerPeriod
		{
			get
			{
				if (_ossTimerPeriod != null)
				{
					return _ossTimerPeriod.Value;
				}
				string key = "OSSTimerPeriod";
				int ossOrder = 30000;
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
				{
					// Same reset as OSSTimerDueTime: an unparseable entry gives 30000 instead of
					// 0.
					if (!int.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out ossOrder))
						ossOrder = 30000;
				}
				return (_ossTimerPeriod = ossOrder).Value;
			}
		}
		/// <summary>
		/// 是否启用OSSLogger日志！
		/// </summary>
		public bool EnableOSSLogger
		{
			get
			{
				if (_enableOSSLogger != null)
				{
					return _enableOSSLogger.Value;
				}

				string keyName = "EnableOSSLogger";
				bool value = false;
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					// A malformed entry gives false, which matches the default here, so only an
					// entry that parses as true turns the logger on.
					bool.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out value);
				}

				return (_enableOSSLogger = value).Value;
			}
		}

		/// <summary>
		/// 死循环上限，默认80次以上
		/// </summary>
		public int EndlessLoopMaxTimes
		{
			get
			{
				if (_EndlessLoopMaxTimes != null)
				{
					return _EndlessLoopMaxTimes.Value;
				}

				string keyName = "EndlessLoopMaxTimes";
				int value = 80;
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					// A failed parse would leave 0, so it is put back to 80 and a malformed entry
					// does not change the limit; a parsed 0 or negative number is kept.
					if (!int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out value))
						value = 80;
				}

				return (_EndlessLoopMaxTimes = value).Value;
			}
		}

		/// <summary>
		/// 启用插件文件热更新（默认关闭）
		/// </summary> 
		public bool IsEnablePlugInHotUpdate
		{
			get
			{
				if (_IsEnablePlugInHotUpdate != null)
				{
					return _IsEnablePlugInHotUpdate.Value;
				}

				string keyName = "IsEnablePlugInHotUpdate";
				bool value = false;
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					bool.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out value);
				}

				return (_IsEnablePlugInHotUpdate = value).Value;
			}
		}
		/// <summary>
		///  默认图片转换参数！
		/// </summary>
		public string SwfFileConvertArgs
		{
			get
			{
				if (_SwfFileConvertArgs != null)
					return _SwfFileConvertArgs;

				string key = "SwfFileConvertArgs";
				string parm = "-f -T 9 -s poly2bitmap";
				// No null check on CommonConfiguration here, so this getter expects the
				// configuration to be loaded; the configured text replaces the whole default
				// argument string rather than being merged with it.
				if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
					parm = CommonConfiguration.AppSettings.Settings[key].Value;

				return _SwfFileConvertArgs = parm;
			}
		}
		/// <summary>
		/// 云之家获取DeviceId
		/// </summary>
		public bool VelvaLiaGetDeviceId
		{
			get
			{
				if (_VelvaLiaGetDeviceId != null)
				{
					return _VelvaLiaGetDeviceId.Value;
				}

				string keyName = "VelvaLiaGetDeviceId";
				bool value = false;
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					bool.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out value);
				}

				return (_VelvaLiaGetDeviceId = value).Value;
			}
		}
		/// <summary>
		/// ERP 云开启Debug日志
		/// </summary>
		public bool ERPCloudDebug
		{
			get
			{
				if (_ERPCloudDebug != null)
				{
					return _ERPCloudDebug.Value;
				}

				string keyName = "ERPCloudDebug";
				bool value = false;
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					bool.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out value);
				}

				return (_ERPCloudDebug = value).Value;
			}
		}
		/// <summary>
		/// 外网部署地址，向外网发布需要使用(sendmail、外部短信链接通知地址)
		/// </summary>
		public string AppSiteOuterNetUrl
		{
			get
			{
				if (_AppSiteOuterNetUrl != null)
					return _AppSiteOuterNetUrl;

				string key = "AppSiteOuterNetUrl";
				string value = string.Empty;
				// Again no null check on CommonConfiguration. When the key is absent the empty
				// string is cached, and since it is not null, later calls return it without
				// another lookup.
				if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
					value = CommonConfiguration.AppSettings.Settings[key].Value;

				return _AppSiteOuterNetUrl = value;
			}
		}
		/// <summary>
		/// V5.2引擎池大小!
		/// </summary>
		public int PythonEngineMaxNum
		{
			get
			{
				if (_PythonEngineMaxNum != null)
				{
					return _PythonEngineMaxNum.Value;
				}

				string keyName = "PythonEngineMaxNum";
				int maxNum = 0;
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out maxNum);
				}

				// A missing key, unparseable text (parsed as 0) and zero or negative values all
				// end here, so the pool size is at least 1; for example an entry of -5 yields 50.
				if (maxNum <= 0)
				{
					maxNum = 50;
				}

				return (_PythonEngineMaxNum = maxNum).Value;
			}
		}

		/// <summary>
		/// 基础资料/单据类型字段权限
		/// </summary>
		public bool IsF7FieldPermission
		{
			get
			{
				if (_IsF7FieldPermission != null)
				{
					return _IsF7FieldPermission.Value;
				}

				bool isRead = false;
				// The key name comes from the IsF7FieldPermission_AppSetting constant; missing
				// configuration, a missing key or invalid text all give false.
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(IsF7FieldPermission_AppSetting))
				{
					bool.TryParse(CommonConfiguration.AppSettings.Settings[IsF7FieldPermission_AppSetting].Value, out isRead);
				}

				return (_IsF7FieldPermission = isRead).Value;
			}
		}
		/// <summary>
		/// 流程数据备份行数
		/// </summary>
		public int WFDataBackUpRowCount
		{
			get
			{
				if (_WFDataBackUpRowCount != null)
				{
					return _WFDataBackUpRowCount.Value;
				}

				int RowCount = 50;

				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(WFDataBackUpRowCount_AppSetting))
				{
					// When the key exists, the converted value is returned at once and
					// _WFDataBackUpRowCount stays null, so every call repeats the lookup and
					// conversion; only the default 50 is ever cached. RowCount is passed to
					// Object2Int as its fallback argument.
					return ObjectUtils.Object2Int(CommonConfiguration.AppSettings.Settings[WFDataBackUpRowCount_AppSetting].Value, RowCount);
				}

				return (_WFDataBackUpRowCount = RowCount).Value;
			}
		}
		/// <summary>
		/// 检查工具栏按钮忙碌时间间隔
		/// </summary>
		public int CheckBarItemBusyInterval
		{
			get
			{
				if (_CheckBarItemBusyInterval != null)
				{
					return _CheckBarItemBusyInterval.Value;
				}
				int interval = 1;
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(CheckBarItemBusyInterval_AppSetting))
				{
					// An unparseable entry leaves interval at 0, not the default 1.
					int.TryParse(CommonConfiguration.AppSettings.Settings[CheckBarItemBusyInterval_AppSetting].Value, out interval);
				}

				return (_CheckBarItemBusyInterval = interval).Value;
			}
		}
		/// <summary>
		///并行扩展元数据加载开关，默认开启
		/// </summary>
		public bool IsEnableParallelExtendMetaData
		{
			get
			{
				if (_IsEnableParallelExtendMetaData != null)
				{
					return _IsEnableParallelExtendMetaData.Value;
				}

				string keyName = "IsEnableParallelExtendMetaData";
				bool value = true;
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					// Unlike the other flags that default to true, a malformed entry is reset to
					// true, so only text that parses as false disables parallel loading.
					if (!bool.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out value))
						value = true;
				}

				return (_IsEnableParallelExtendMetaData = value).Value;
			}
		}
		/// <summary>
		/// 显示计划任务异常恢复时间
		/// </summary>
		public bool IsShowScheduleRecoveryTime
		{
			get
			{
				if (_IsShowScheduleRecoveryTime != null)
				{
					return _IsShowScheduleRecoveryTime.Value;
				}

				// The configuration key is IsShowScheduleExceptionRecoveryTime, which differs from
				// the property name; entries must use this key.
				string keyName = "IsShowScheduleExceptionRecoveryTime";
				bool value = false;
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					bool.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out value);
				}
				return (_IsShowScheduleRecoveryTime = value).Value;
			}
		}


		/// <summary>
		/// NLP服务连接
		/// </summary>
		public string NLPServerUrl
		{
			get
			{
				if (_NLPServerUrl != null)
					return _NLPServerUrl;

				string key = "NLPServerUrl";
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
				{
					// The configured value is returned without being stored, and the default below
					// is not stored either, so this getter never writes _NLPServerUrl and each
					// call repeats the lookup while the field stays null.
					return CommonConfiguration.AppSettings.Settings[key].Value;
				}

				return @"https://ai.nlp-service.example/prod";
			}
		}


		/// <summary>
		/// 文件预览转换服务URL
		/// </summary>
		public string PreviewFileConvertServiceUrl
		{
			get
			{
				if (_PreviewFileConvertServiceUrl != null)
					return _PreviewFileConvertServiceUrl;

				string key = "PreviewFileConvertServiceUrl";
				string value = @"http://127.0.0.1:9400/";
				// The CommonConfiguration null check is present here, so without configuration the
				// loopback default is cached.
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
					value = CommonConfiguration.AppSettings.Settings[key].Value;

				return _PreviewFileConvertServiceUrl = value;
			}
		}
		/// <summary>
		/// 使用新的预览转换服务(默认为false)
		/// True:使用 FileConvertServices.FileConvertService
		/// False:使用 PreviewFileConvertServiceUrl
		/// </summary>
		public bool IsUseNewPreviewService
		{
			get
			{
				if (_IsUseNewPreviewService != null)
				{
					return _IsUseNewPreviewService.Value;
				}

				string keyName = "IsUseNewPreviewService";
				bool value = false;
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					bool.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out value);
				}

				return (_IsUseNewPreviewService = value).Value;
			}
		}
		/// <summary>
		/// 应用监控初始化配置（系统启动是否成功）
		/// </summary>
		public bool IsApplicationInitialization
		{
			get
			{
				if (_IsApplicationInitialization != null)
				{
					return _IsApplicationInitialization.Value;
				}

				string keyName = "IsApplicationInitialization";
				bool value = true;
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					// Default true, but an unparseable entry becomes false through TryParse, as
					// with IsOpenCloudRegion.
					bool.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out value);
				}

				return (_IsApplicationInitialization = value).Value;
			}
		}
		/// <summary>
		/// 应用监控初始化配置（系统启动时失败次数）
		/// </summary>
		public int ApplicationInitializationMaxNumber
		{
			get
			{
				if (_ApplicationInitializationMaxNumber != null)
				{
					return _ApplicationInitializationMaxNumber.Value;
				}

				string keyName = "ApplicationInitializationMaxNumber";
				int value = 3;
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					// An unparseable entry gives 0, not 3.
					int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out value);
				}

				return (_ApplicationInitializationMaxNumber = value).Value;
			}
		}
		/// <summary>
		/// 跳过H5角色选择界面直接选择默认角色登陆
		/// </summary>
		public bool IsSkipH5RoleSelectionInterface
		{
			get
			{
				if (_IsSkipH5RoleSelectionInterface != null)
				{
					return _IsSkipH5RoleSelectionInterface.Value;
				}

				bool value = false;
				string keyName = "IsSkipH5RoleSelectionInterface";
				// CommonConfiguration is used without a null check; with no configuration loaded
				// this access throws NullReferenceException instead of returning false.
				if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					bool.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out value);
				}

				return (_IsSkipH5RoleSelectionInterface = value).Value;
			}
		}
		/// <summary>
		/// 启动时是否并行加载插件dll库
		/// </summary>
		public bool IsEnableLoadPlugsDLL
		{
			get
			{
				if (_IsEnableLoadPlugsDLL != null)
				{
					return _IsEnableLoadPlugsDLL.Value;
				}

				bool value = false;
				string keyName = "IsEnableLoadPlugsDLL";
				// Same pattern as IsSkipH5RoleSelectionInterface: no null check, and false when
				// the key is missing or malformed.
				if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					bool.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out value);
				}

				return (_IsEnableLoadPlugsDLL = value).Value;
			}
		}
		/// <summary>
		/// 导出每页大小，默认50000
		/// </summary>
		public int ExportPageSize
		{
			get
			{
				if (_ExportPageSize != null)
				{
					return _ExportPageSize.Value;
				}

				string keyName = "ExportPageSize";
				int value = 50000;
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					// Invalid text sets the page size to 0 rather than 50000, and zero or negative
					// values are cached as given, so callers see exactly what parsed.
					int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out value);
				}

				return (_ExportPageSize = value).Value;
			}
		}
		/// <summary>
		/// 导出模板每页记录数（默认3000条）
		/// </summary>
		public int ImportTemplateExportPageSize
		{
			get
			{
				if (_importTemplateExportPageSize != null)
				{
					return _importTemplateExportPageSize.Value;
				}

				string keyName = "ImportTemplateExportPageSize";
				int value = 3000;
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					// Same handling as ExportPageSize: a malformed entry yields 0, not 3000.
					int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out value);
				}

				return (_importTemplateExportPageSize = value).Value;
			}
		}
		/// <summary>
		/// 启用导出缓存（默认开启）
		/// </summary>
		public bool IsEnableExportCache
		{
			get
			{
				if (_IsEnableExportCache != null)
				{
					return _IsEnableExportCache.Value;
				}

				bool value = true;
				string keyName = "IsEnableExportCache";
				// No null check on CommonConfiguration, and a malformed entry turns the default
				// true into false.
				if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					bool.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out value);
				}

				return (_IsEnableExportCache = value).Value;
			}
		}
		/// <summary>
		/// 并行导出数量（默认0条）
		/// </summary>
		public int ExportParalleNumber
		{
			get
			{
				if (_ExportParalleNumber != null)
				{
					return _ExportParalleNumber.Value;
				}

				string keyName = "ExportParalleNumber";
				int value = 0;
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					// The default is 0 and a failed parse also gives 0, so callers cannot tell a
					// missing entry from a malformed one.
					int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out value);
				}

				return (_ExportParalleNumber = value).Value;
			}
		}
		/// <summary>
		/// 并行导入记录数
		/// </summary>
		public int ImportParalleNumber
		{
			get
			{
				if (_ImportParalleNumber != null)
				{
					return _ImportParalleNumber.Value;
				}

				string keyName = "ImportParalleNumber";
				int value = 0;
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out value);
				}

				return (_ImportParalleNumber = value).Value;
			}
		}
		/// <summary>
		/// 限制导入内存使用率
		/// </summary>
		public int ImportMaxMemoryUsage
		{
			get
			{
				if (_ImportMaxMemoryUsedRate != null)
				{
					return _ImportMaxMemoryUsedRate.Value;
				}

				// The configuration key and the backing field use the name
				// ImportMaxMemoryUsedRate, not the property name ImportMaxMemoryUsage.
				string keyName = "ImportMaxMemoryUsedRate";
				int value = 0;
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out value);
				}

				return (_ImportMaxMemoryUsedRate = value).Value;
			}
		}
		/// <summary>
		/// 限制导入内存大小
		/// </summary>
		public int ImportLimitMemoryUsage
		{
			get
			{
				if (_importLimitMemoryUsage != null)
				{
					return _importLimitMemoryUsage.Value;
				}

				string keyName = "ImportLimitMemoryUsage";
				int value = 0;
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					// 0 when missing or malformed; the parsed number is not range-checked.
					int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out value);
				}

				return (_importLimitMemoryUsage = value).Value;
			}
		}
		/// <summary>
		/// 超过内存使用率，导入行数
		/// </summary>
		public int OverMemoryUsageImportLimitRow
		{
			get
			{
				if (_overMemoryUsageImportLimitRow != null)
				{
					return _overMemoryUsageImportLimitRow.Value;
				}

				string keyName = "OverMemoryUsageImportLimitRow";
				int value = 0;
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					// Reads its own key, separate from ImportMaxMemoryUsage and
					// ImportLimitMemoryUsage; all of these memory settings default to 0.
					int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out value);
				}

				return (_overMemoryUsageImportLimitRow = value).Value;
			}
		}
		/// <summary>
		/// 超过内存使用率，导出行数
		/// </summary>
		public int OverMemoryUsageExportLimitRow
		{
			get
			{
				if (_overMemoryUsageExportLimitRow != null)
				{
					return _overMemoryUsageExportLimitRow.Value;
				}

				string keyName = "OverMemoryUsageExportLimitRow";
				int value = 0;
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out value);
				}

				return (_overMemoryUsageExportLimitRow = value).Value;
			}
		}
		/// <summary>
		/// 是否显示登录地址不一致提示（默认显示）
		/// </summary>
		public bool IsShowDiffLoginAddressRemind
		{
			get
			{
				if (_IsShowDiffLoginAddressRemind != null)
				{
					return _IsShowDiffLoginAddressRemind.Value;
				}

				bool isShow = true;
				// The key name comes from IsShowDiffLoginAddressRemind_AppSetting; there is no
				// null check, and a malformed entry gives false rather than true.
				if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(IsShowDiffLoginAddressRemind_AppSetting))
				{
					bool.TryParse(CommonConfiguration.AppSettings.Settings[IsShowDiffLoginAddressRemind_AppSetting].Value, out isShow);
				}

				return (_IsShowDiffLoginAddressRemind = isShow).Value;
			}
		}

		/// <summary>
		/// 是否过滤加载非当前组织的单据,默认为true
		/// </summary>
		public bool IsHideOtherOrgBillData
		{
			get
			{
				if (_IsHideOtherOrgBillData != null)
				{
					return _IsHideOtherOrgBillData.Value;
				}

				string key = "IsHideOtherOrgBillData";
				bool value = true;
				// No null check; a malformed entry turns the filter off because TryParse yields
				// false.
				if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
				{
					bool.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out value);
				}

				return (_IsHideOtherOrgBillData = value).Value;
			}
		}
		/// <summary>
		///  开启后当导入编码、名称时，默认开启trim方法去除前后空格，否则不启用trim（默认开启）
		/// </summary>
		public bool IsImportBlankSpaceEnabled
		{
			get
			{
				if (_IsImportBlankSpaceEnabled != null)
				{
					return _IsImportBlankSpaceEnabled.Value;
				}

				string key = "IsImportBlankSpaceEnabled";
				bool value = true;
				// Only a missing key keeps true; text that is not a boolean gives false.
				if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
				{
					bool.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out value);
				}

				return (_IsImportBlankSpaceEnabled = value).Value;
			}
		}
		/// <summary>
		/// 加密密钥码存储位置，0注册表，1配置文件，默认注册表
		/// </summary>
		public int EncryptKeyLocationType
		{
			get
			{
				if (_EncryptKeyLocationType != null)
				{
					return _EncryptKeyLocationType.Value;
				}

				string keyName = "EncryptKeyLocationType";
				int value = 0;
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					// A failed parse gives 0, the same as the default, so a malformed entry falls
					// back to the first location type; other numbers such as 2 are returned
					// unchecked.
					int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out value);
				}

				return (_EncryptKeyLocationType = value).Value;
			}
		}

		/// <summary>
		/// APM全局开关，默认关闭
		/// </summary>
		public bool APMGlobalSwitch
		{
			get
			{
				if (_APMGlobalSwitch != null)
				{
					return _APMGlobalSwitch.Value;
				}

				bool value = false;
				string keyName = "APMGlobalSwitch";
				// No null check on CommonConfiguration; false when the key is missing or
				// malformed.
				if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					bool.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out value);
				}

				return (_APMGlobalSwitch = value).Value;
			}
		}

		/// <summary>
		/// syslog日志批上传,批处理数量，默认300条
		/// </summary>
		public int APMBatchRecordSize
		{
			get
			{
				if (_APMBatchRecordSize != null)
				{
					return _APMBatchRecordSize.Value;
				}

				string keyName = "APMBatchRecordSize";
				int value = 300;
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					// Malformed text gives 0 instead of 300; the parsed batch size is not
					// range-checked.
					int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out value);
				}

				return (_APMBatchRecordSize = value).Value;
			}
		}
		/// <summary>
		/// syslog日志批上传,批处理间隔秒数，默认1S
		/// </summary>
		public int APMBatchInterval
		{
			get
			{
				if (_APMBatchInterval != null)
				{
					return _APMBatchInterval.Value;
				}

				string keyName = "APMBatchInterval";
				int value = 1;
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					// A failed parse gives 0 rather than 1.
					int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out value);
				}

				return (_APMBatchInterval = value).Value;
			}
		}
		/// <summary>
		/// 启动临时表方式导出单据大小，默认100000
		/// </summary>
		public int TempTableModeExporCount
		{
			get
			{
				if (_tempTableModeExporCount != null)
				{
					return _tempTableModeExporCount.Value;
				}
				string keyName = "TempTableModeExporCount";
				int count = 100000;
				if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(keyName))
				{
					int.TryParse(CommonConfiguration.AppSettings.Settings[keyName].Value, out count);
				}
				// Values under 100, including 0 from unparseable text and any negative number,
				// return 100000 without caching, so the lookup repeats on later calls; for example
				// 50 gives 100000, while 100 is cached and returned as 100.
				if (count < 100)
				{
					return 100000;
				}

				return (_tempTableModeExporCount = count).Value;
			}
		}
		/// <summary>
		/// 强制显示了解厂商星系图
		/// </summary>
		public bool IsForceShowUnderstandCloundGalaxy
		{
			get
			{
				if (_IsForceShowUnderstandCloundGalaxy != null)
				{
					return _IsForceShowUnderstandCloundGalaxy.Value;
				}

				string key = "IsForceShowUnderstandCloundGalaxy";

				bool isForceShowUnderstandCloundGalaxy = false;
				// No null check on CommonConfiguration; false when the key is missing or
				// malformed.
				if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
				{
					bool.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out isForceShowUnderstandCloundGalaxy);
				}

				return (_IsForceShowUnderstandCloundGalaxy = isForceShowUnderstandCloundGalaxy).Value;
			}
		}
	}
}
