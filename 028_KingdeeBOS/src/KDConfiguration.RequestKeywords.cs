/*
 * Resolves request keyword lists, feature switches and a few numeric and text settings from the
 * shared app configuration, each one exposed as a lazily computed property of the partial
 * configuration class. Every getter follows the same path: return the backing field if it already
 * holds a value, otherwise look the key up in CommonConfiguration's appSettings, fall back to a
 * built-in default, and in most cases store the result. The keyword-list properties are paired
 * with static GetDefault... builders that assemble ';'-terminated lists. A configured value is
 * either placed in front of the default list or, when it begins with C_Override_Flag, used in
 * place of it. No getter here takes a lock, so two threads that both find the field unset each
 * compute the same value and assign it.
 */
using System;
using System.Text;
using System.Linq;

using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;


namespace Kingdee.BOS
{
    /// <summary>
    /// 配置字典表
    /// </summary>
    public partial class KDConfiguration
    {
        /// <summary>
        /// 设置JSON扩展Converter
        /// 
        /// </summary>
        /// <remarks>配置方式：
        /// <![CDATA[<add key="JsonExtConverters" value="xxs.bi.Setting.BillMetasJsonConverter,xxs.bi;xxx.Setting.xxSchemaJsonConverter,xxx"/>]]>
        /// </remarks>
        public string JsonExtConverters
        {
            // The value is resolved once. A null field means not yet read, and even an empty
            // result is stored, so a missing key is looked up only on the first call. Unlike the
            // keyword lists, there is no built-in default and no merge.
            get
            {
                if (this._jsonExtConverters != null)
                {
                    return this._jsonExtConverters;
                }
                var value = string.Empty;
                // The key test is LINQ Contains over AllKeys, which compares ordinally and
                // case-sensitively, so a key spelled with a different case counts as absent. A
                // null CommonConfiguration skips the lookup entirely.
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("JsonExtConverters"))
                {
                    value = CommonConfiguration.AppSettings.Settings["JsonExtConverters"].Value;
                }
                // A blank or whitespace-only setting is normalised to the empty string. For
                // example, a value of "   " leads to "" being cached and returned.
                if (string.IsNullOrWhiteSpace(value))
                {
                    value = string.Empty;
                }
                // The assignment expression stores the value in the field and returns it in one
                // step.
                return _jsonExtConverters = value;
            }
        }

        /// <summary>
        /// 设置默认BPR上下文采集黑名单
        /// 
        /// </summary>
        /// <remarks>配置方式：
        /// 1. 在原有基础上扩展：<![CDATA[<add key="BPRCtxBKWs" value="xxx1;xxx2"/>]]>
        /// 2. 替换默认关键字：<![CDATA[<add key="BPRCtxBKWs" value="*x*xxx1;xxx2"/>]]>
        /// </remarks> 
        public string BPRCtxBKWs
        {
            // The cache test is IsNullOrEmpty. When the setting is missing or blank, the default
            // returned below is never stored, so every call reads the configuration again and
            // rebuilds the default list.
            get
            {
                if (!_bprCtxBKWs.IsNullOrEmpty())
                {
                    return _bprCtxBKWs;
                }
                var value = string.Empty;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("BPRCtxBKWs"))
                {
                    value = CommonConfiguration.AppSettings.Settings["BPRCtxBKWs"].Value;
                }
                if (string.IsNullOrWhiteSpace(value))
                {
                    // This is the default-only path. No configured text is involved, and the
                    // result is not cached.
                    return GetDefaultBPRCtxBKWs();
                }

                // Without the flag, the configured text goes in front of the defaults, joined by
                // one ';'. For example, "A.;B." becomes "A.;B.;.WebApi.;.MC.ServiceFacade.;...".
                // If the configured text already ends in ';', the result contains ";;".
                if (value.StartsWith(C_Override_Flag))
                {
                    // A flagged value replaces the defaults completely and is stored verbatim, so
                    // the flag prefix stays at the start of the returned string.
                    return _bprCtxBKWs = value;
                }
                return _bprCtxBKWs = string.Format("{0};{1}", value, GetDefaultBPRCtxBKWs());
            }
        }

        /// <summary>
        /// 设置默认BPR上下文采集黑名单
        /// 
        /// </summary>
        public static string GetDefaultBPRCtxBKWs()
        {
            // A new string is built on each call. Every entry is a dotted name fragment that
            // starts with '.' and ends with ".;", so the list ends with ';'. Some entries name a
            // whole namespace segment such as ".WebApi.", and others narrow down to one class or
            // one method.
            var sb = new StringBuilder();
            sb.Append(".WebApi.;"); //api类型的服务用查询字符约定

            sb.Append(".MC.ServiceFacade.;");//服务管理门户（已迁移到HTML页面）

            sb.Append(".ServicesStub.ClienterService.;");//获取服务端Config系统信息           
            sb.Append(".ServicesStub.StartAppVerifySerivce.;");//启动应用程序校验
            sb.Append(".ServicesStub.BizTipsService.;"); // 业务财智小器（已渗透到各个环节，且已迁移到HTML页面）
            sb.Append(".ServicesStub.DataCenterService.;");//悦客户端登录时获取数据中心能力信息（已渗透到各个环节，且已迁移到HTML页面）
            sb.Append(".ServicesStub.KdConfigService.;");//已迁移到HTML页面

            sb.Append(".User.UserService.;");//用户登录
            sb.Append(".User.CultureResourcesService.;");//获取语言类型（用于获取默认登录用户名，已渗透到各个环节）
            sb.Append(".Account.AccountService.;");//获取账套数据库类型（用于获取默认账套）

            sb.Append(".ScheduleService.PaaSScheduleService.;");//PaaS相关执行计划服务检查连接性（已渗透到各个环节）
            sb.Append(".Computing.BackAppService.;");//检查后台服务计算功能是否生效

            sb.Append(".ManagementCenterService.GetManagementDataCenterInfo.;");//视图设计器需兼容部署形态
            sb.Append(".DynamicForm.Html5ActionService.;");//移动端/HTM5页面专用服务

            sb.Append(".DynamicForm.CDPDemoActionService.;");//CDP demo 代码
            sb.Append(".DynamicForm.CPActionService.;");//已迁移到统一API网关



            sb.Append(".DynamicForm.SRMActionService.;");//动态表单服务
            sb.Append(".AISearch.DTSSearchService.;");//动态表单检索服务
            // This entry includes the ".BOS." segment before the service path, so it is more
            // specific than the bare ".ServicesStub." entries above.
            sb.Append(".BOS.Apm.ServicesStub.DispatcherRequestService.;");//动态表单反馈服务
            sb.Append(".PLMDateTimeService.GetUserNow.;");//PLM定时服务（确认执行计划逻辑处理位置）
            sb.Append(".K3.PLM.ServiceFacade.ServicesStub.ApplicationServerService.GetServerInfo.;");//云之家服务端信息校验
            sb.Append(".K3.PLM.ServiceFacade.ServicesStub.CommonApi.GetKDSVCId.;");//云之家服务端信息校验 
            sb.Append(".ServicesStub.ISVPluginService.;");//服务内部用于处理获取ISV插件的服务（负载均衡环境会每分钟调一次，已渗透到各个环节）
            // These last two entries also appear in GetDefaultExcludeJsonReqKWs, where they carry
            // a leading '!'.
            sb.Append(".Metadata.MetadataService.HeartBeat.;");//服务内部使用，用于检测元数据是否正常运行
            sb.Append(".ServicesStub.BusinessData.BusinessDataService.UpdateCache.;");//报表设计器需兼容部署形态（开始设计前会调用此接口刷新缓存） 

            sb.Append(".Background.ServicesStub.Print.NotePrintReportService.;");//列表打印，加载XML配置文件（已渗透到各个环节）
            sb.Append(".Background.ServicesStub.Export.ExportService.;");//XML导出，加载XML配置文件（已渗透到各个环节）

            //多语言包发布相关
            sb.Append(".Lang.ServiceFacade.ServicesStub.CreateLangPkgService.;");//元数据及多语言pkg生成
            sb.Append(".Lang.ServiceFacade.ServicesStub.LangAutoUpdateService.;");//多语言自动更新（未开启）
            sb.Append(".Lang.ServiceFacade.ServicesStub.LangMetaAutoTestService.;");//多语言资源包自动检验（未开启）
            sb.Append(".Lang.ServiceFacade.ServicesStub.LangNewAutoUpdateService.;");//多语言自动更新（未开启）
            sb.Append(".Lang.ServiceFacade.ServicesStub.LangPushMsgService.;");//多语言发布数据推送（未开启）
            sb.Append(".Lang.ServiceFacade.ServicesStub.LangToolService.;");
            sb.Append(".Lang.ServiceFacade.ServicesStub.ProcessLangPackageService.;");  //覆盖层

            //授权监管
            sb.Append(".Guard.ServiceFacade.ServicesStub.KDGuardCheckItegaldeRo.GetContext.;");  //获取可信连接状态
            sb.Append(".Guard.ServiceFacade.ServicesStub.KDGuardCheckItegaldeRo.GetToken.;");  //获取可信连接token
            sb.Append(".Guard.ServiceFacade.ServicesStub.KDGuardCheckItegaldeRo.GetProuductInfoId.;");  //获取产品授权的环境ID
            sb.Append(".Guard.ServiceFacade.ServicesStub.GuardCallService.TestConnected.;");  //测试监管程序
            sb.Append(".Guard.ServiceFacade.ServicesStub.GuardCallService.NotifyCallHandle.;");  //监管提醒弹窗
            sb.Append(".Guard.ServiceFacade.ServicesStub.GuardCallService.NotifyStopCallHandle.;");  //停用监管提醒弹窗
            sb.Append(".Guard.ServiceFacade.ServicesStub.GuardCallService.NotifyCallBack.;");  //点击监管提醒回调

            // 工作流
            sb.Append(".BOS.ServiceFacade.ServicesStub.Workflow.ProcInstService.IsMqRunning.;");//业务工作流助手界面远程service 1232367

            // The returned string is freshly built; the property that calls this method decides
            // whether it gets cached.
            return sb.ToString();
        }


        /// <summary>
        /// 设置非JSON格式排除黑名单
        /// 
        /// </summary>
        /// <remarks>用于过滤HTML扩展前端与服务扩展访问，配置方式：
        /// 1. 在原有基础上扩展：<![CDATA[<add key="ExcludeJsonReqKWs" value="xxx1;xxx2"/>]]>
        /// 2. 替换默认关键字：<![CDATA[<add key="ExcludeJsonReqKWs" value="*x*xxx1;xxx2"/>]]>
        /// </remarks> 
        public string ExcludeJsonReqKWs
        {
            // This uses the same read, flag and merge rules as BPRCtxBKWs, with
            // GetDefaultExcludeJsonReqKWs as the fallback. A blank setting again leaves the field
            // empty, so the default is rebuilt on every call.
            get
            {
                if (!_excludeJsonReqKWs.IsNullOrEmpty())
                {
                    return _excludeJsonReqKWs;
                }
                var value = string.Empty;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("ExcludeJsonReqKWs"))
                {
                    value = CommonConfiguration.AppSettings.Settings["ExcludeJsonReqKWs"].Value;
                }
                if (string.IsNullOrWhiteSpace(value))
                {
                    return GetDefaultExcludeJsonReqKWs();
                }

                // A value that starts with C_Override_Flag drops the built-in exclusions
                // completely, including the '!'-prefixed entries.
                if (value.StartsWith(C_Override_Flag))
                {
                    return _excludeJsonReqKWs = value;
                }
                // For example, "X.Svc." becomes
                // "X.Svc.;.ParameterService.LoadSysParameterWithCtx.;...;!.ServicesStub.BusinessData.BusinessDataService.UpdateCache.;".
                return _excludeJsonReqKWs = string.Format("{0};{1}", value, GetDefaultExcludeJsonReqKWs());
            }
        }

        /// <summary>
        /// 设置启用管家JSON程序标志
        /// </summary>
        /// <remarks>配置方式：默认启用，配置文件中不需要配置使用；
        /// 禁用管家程序可通过配置“<![CDATA[<add key="EnableFlatComProg" value="false"/>]]>”；
        /// 该开关下启动类型，必须迁移到注册方式<![CDATA[<startType>service:service_lib_name,service_fac_name</startType>]]>，
        /// 禁止使用<![CDATA[<startType>mvc:service</startType>]]>方式
        /// </remarks> 
        public bool EnableKDSVCJsonProg
        {
            // The property reads the key "EnableFlatComProg", not its own name. The nullable field
            // caches true and false alike, so the key is read only once.
            get
            {
                if (this._enableKDSVCJsonProg.HasValue)
                {
                    return this._enableKDSVCJsonProg.Value;
                }
                // The switch defaults to on when the configuration is null or the key is absent.
                var value = true;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("EnableFlatComProg"))
                {
                    // Only a case-insensitive "false" turns the switch off. For example, "FALSE"
                    // gives false, while "0", "off", an empty value or a typo leave it on.
                    value = !"false".EqualsIgnoreCase(CommonConfiguration.AppSettings.Settings["EnableFlatComProg"].Value);
                }
                // The value is stored in the nullable field and then cast back to bool for the
                // return.
                return (bool)(this._enableKDSVCJsonProg = value);
            }
        }

        /// <summary>
        /// 排除握手校验的应用程序名识别KEYWORD字符串
        /// 
        /// </summary>
        /// <remarks>配置方式：
        /// 1. 在原有基础上扩展：<![CDATA[<add key="HandshakeReqKWs" value="xxx1;xxx2"/>]]>
        /// 2. 替换默认关键字：<![CDATA[<add key="HandshakeReqKWs" value="*x*xxx1;xxx2"/>]]>
        /// </remarks>
        public string HandshakeReqKWs
        {
            // This uses the same read, flag and merge pattern as the other keyword lists, with
            // GetDefaultHandshakeReqKWs as the fallback. A blank setting is not cached.
            get
            {
                if (!_handshakeReqKWs.IsNullOrEmpty())
                {
                    return _handshakeReqKWs;
                }
                var value = string.Empty;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("HandshakeReqKWs"))
                {
                    value = CommonConfiguration.AppSettings.Settings["HandshakeReqKWs"].Value;
                }
                if (string.IsNullOrWhiteSpace(value))
                {
                    return GetDefaultHandshakeReqKWs();
                }

                if (value.StartsWith(C_Override_Flag))
                {
                    return _handshakeReqKWs = value;
                }
                return _handshakeReqKWs = string.Format("{0};{1}", value, GetDefaultHandshakeReqKWs());
            }
        }

        /// <summary>
        /// 设置默认排除握手校验的应用程序名识别KEYWORD字符串
        /// 
        /// </summary>
        public static string GetDefaultHandshakeReqKWs()
        {
            // Most entries here are narrowed to a single method, whereas several BPR defaults
            // cover a whole service. For example, this list has
            // ".User.UserService.ValidateLoginInfo." where the BPR list has ".User.UserService.".
            var sb = new StringBuilder();

            sb.Append(".StartAppVerifySerivce.Verify.;");

            sb.Append(".ClienterService.GetServerCommonConfig.;"); //获取服务端Config系统信息 
            sb.Append(".DataCenterService.GetMCInfoByClient.;"); //悦客户端登录时获取数据中心能力信息（已渗透到各个环节，且已迁移到HTML页面）

            sb.Append(".User.UserService.ValidateLoginInfo.;");//用户登录
            sb.Append(".User.UserService.ValidateUser1.;");//用户登录
            sb.Append(".User.UserService.Logout.;");//用户登出

            sb.Append(".PaaSScheduleService.IsRemoteServerConnect.;");//PaaS相关执行计划服务检查连接性（已渗透到各个环节）

            sb.Append(".ManagementCenterService.GetMCInfo.;");//服务连接失败时，通过loginUrl配置检查服务管理门户服务端连接性
            sb.Append(".ProductModelManagerService.IsPublicCloudByClient.;");//公有云状态确认（已渗透到各个环节）
            sb.Append(".ManagementCenterService.GetManagementDataCenterInfo.;");//视图设计器需兼容部署形态


            // The list ends with ';', like the other default builders.
            return sb.ToString();
        }

        /// <summary>
        /// 扩展程序配置的new逻辑
        /// </summary>
        /// <remarks>在原有基础上扩展：<![CDATA[<add key="FuncsForNewLogic" value="xxx1;xxx2"/>]]></remarks>
        public string FuncsForNewLogic
        {
            // This list has no override check: configured names are always added in front of the
            // defaults. Unlike its sibling lists, a blank setting stores the default in the field,
            // so later calls return it from the cache.
            get
            {
                if (!_funcsForNewLogic.IsNullOrEmpty())
                {
                    return _funcsForNewLogic;
                }
                var value = string.Empty;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("FuncsForNewLogic"))
                {
                    value = CommonConfiguration.AppSettings.Settings["FuncsForNewLogic"].Value;
                }
                if (string.IsNullOrWhiteSpace(value))
                {
                    // The default is cached here, so the configuration is not read again on later
                    // calls.
                    _funcsForNewLogic = GetDefaultBOSFuncs();
                    return _funcsForNewLogic;
                }
                // The format adds a ';' after each part. For example, "MY_FUNC" becomes
                // "MY_FUNC;;BOS_ISFLOATUNITCONVERT;...;BOS_GETFLEXDETAILVALUE;;", so every default
                // name ends up with ';' on both sides.
                return _funcsForNewLogic = string.Format("{0};{1};", value, GetDefaultBOSFuncs());
            }
        }

        /// <summary>
        /// 设置默认新逻辑的函数名称（前缀 BOS_）
        /// </summary>
        /// <returns></returns>
        private static string GetDefaultBOSFuncs()
        {
            // The builder is seeded with ";" and every name ends with ';'. As a result, each name,
            // including the first, is enclosed by semicolons, and the string both starts and ends
            // with one.
            var sb = new StringBuilder(";");
            sb.Append("BOS_ISFLOATUNITCONVERT;");
            sb.Append("BOS_BILLTYPEPARAMNEW;");
            sb.Append("BOS_SYSPARAM;");
            sb.Append("BOS_BILLTYPEPARAM;");
            sb.Append("BOS_AVG;");//11172169

            sb.Append("BOS_COUNT;");
            sb.Append("BOS_ISPUSH;");
            sb.Append("BOS_ISDRAW;");
            sb.Append("BOS_GETPKVALUE;");
            
            // These names keep their mixed case exactly as written, unlike the upper-case names
            // around them.
            sb.Append("BOS_HasWorkflowInst;");
            sb.Append("BOS_HasUnCompleteWorkflowInst;");
            sb.Append("BOS_OPERATIONSTATUS;");
            sb.Append("BOS_GETACRONYM;");
            sb.Append("BOS_GETACRONYMNEW;");
            sb.Append("BOS_GETFLEXDETAILVALUE;");  /*11014743*/
            return sb.ToString();
        }


        /// <summary>
        /// 排除非JSON格式请求执行的关键词
        /// 
        /// </summary>
        /// <remarks>配置方式：
        /// 1. 在原有基础上扩展：<![CDATA[<add key="ExcludeJsonReqKWs" value="xxx1;xxx2"/>]]>
        /// 2. 替换默认关键字：<![CDATA[<add key="ExcludeJsonReqKWs" value="*x*xxx1;xxx2"/>]]>
        /// </remarks> 
        public static string GetDefaultExcludeJsonReqKWs()
        {
            // Entries that stop at a service name cover all of that service's methods, while
            // entries ending in a method name cover only that method. Everything uses the same
            // ".x.;" form as the other default lists.
            var sb = new StringBuilder();

            //参考JAVA
            sb.Append(".ParameterService.LoadSysParameterWithCtx.;");//7.12必须为JSON（枚举差异）
            sb.Append(".ParameterService.GetSysParamter.;");//7.12必须为JSON（枚举差异）
            sb.Append(".ParameterService.LoadSysParameter.;");//7.12必须为JSON（枚举差异）

            sb.Append(".Metadata.MetadataService.;");//分布式方案元数据服务，必须为二进制格式（接口差异）
            sb.Append(".Metadata.ConvertService.;");//分布式方案转译服务，必须为二进制格式（接口差异）
            sb.Append(".Metadata.SQLScriptService.;");//分布式方案SQL服务，必须为二进制格式（接口差异）


            sb.Append(".ServicesStub.MetadataCheckService.;"); //管控平元数据检查时的服务调用 


            sb.Append(".BusinessData.BusinessDataService.;");//StarkBcf_DocProjManagerService、BillConvertService、ListConvertService业务数据服务，必须为二进制格式（接口差异）
            // Only the LoadByFormIdV9 method of NewBusinessDataService is listed, whereas
            // BusinessDataService above is listed as a whole.
            sb.Append(".BusinessData.NewBusinessDataService.LoadByFormIdV9.;");//StarkBcf_DocProjManagerService、DevForgaldeRo业务数据服务，必须为二进制格式（接口差异）
            sb.Append(".BusinessData.QueryService.;");//报表数据服务，必须为二进制格式（接口差异）

            sb.Append(".DataMigration.DataMigrationService.;");//数据迁移、数据备份、xls、xlsx

            sb.Append(".AppDesigner.AppDesignerService.;"); // 业务逻辑设计器 //35380296
            sb.Append(".ExcelPrint.ExcelPrintService.;"); // Excel打印模块优化：excel打印预览样式和编辑  //30019378

            sb.Append(".NetworkCtrl.NetworkCtrlService.;");//在线授权:离线授权  30844521
            sb.Append(".Permission.PermissionService.;"); //取消对应权限后资源树没更新，需要做强制刷新 31075949

            sb.Append(".Report.SysReportService.;"); // 开启批量审核审批后报表字段头显示有问题 30001454 //31421582
            sb.Append(".Print.BarcodeService.CreateBarcode.;");// [条码打印]测试条码-贴纸模板，预览点击打印

            // This entry names the same CreateBarcode method as the line above, but under the
            // workflow service path.
            sb.Append(".Workflow.ProcInstService.CreateBarcode.;");//[条码打印]测试条码-贴纸模板，预览点击打印

            //是否异步问题
            sb.Append(".ServicesStub.InOutDataService.;");//数据导入导出，已过渡到/permdata/bizdevxls/;/permdata/bizdatapath/，废弃后可调整为参考K3管家模式
            // The two DevReportService entries list single methods rather than the whole service.
            sb.Append(".ServicesStub.DevReportService.GetListReportData.;");//报表数据服务，已过渡到</report/query>，废弃后可调整为参考K3管家模式
            sb.Append(".ServicesStub.DevReportService.GetSelectRefFieldsMap.;");//报表数据服务，已过渡到</report/refMap>，废弃后可调整为参考K3管家模式
            sb.Append(".Rpt.GARTEDORRptService.;");//报表列计算服务，已渗透到各个环节，废弃后可调整为参考K3管家模式

            //2024-08-06 国内评估无风险
            sb.Append(".K3.FIN.ServiceFacade.ServicesStub.BGaldeRo.;");//报告，异步问题
            sb.Append(".K3.FIN.ServiceFacade.ServicesStub.CalculateService.;");//报告，异步问题
            sb.Append(".K3.FIN.ServiceFacade.ServicesStub.GLInitAccountService.;");//报告，异步问题


            // These two entries carry a leading '!', and this builder appends them as plain text.
            // Without the '!', their paths would already be covered by the broader
            // ".Metadata.MetadataService." and ".BusinessData.BusinessDataService." entries above.
            sb.Append("!.Metadata.MetadataService.HeartBeat.;"); //服务内部使用，用于检测元数据是否正常运行,保存无权限时使用
            sb.Append("!.ServicesStub.BusinessData.BusinessDataService.UpdateCache.;"); //报表设计器需兼容部署形态（开始设计前会调用此接口刷新缓存）

            // The '!' entries come last, so they sit at the end of any merged value.
            return sb.ToString();
        }

        /// <summary>
        /// 设置设置WEBAPI实例放置在WAF校验模式
        /// 
        /// </summary>
        /// <remarks>配置方式：
        /// 1. 在原有基础上扩展：<![CDATA[<add key="ExcludeWafVerifySvrKWs" value="xxx1;xxx2"/>]]>
        /// 2. 替换默认关键字：<![CDATA[<add key="ExcludeWafVerifySvrKWs" value="*x*xxx1;xxx2"/>]]>
        /// </remarks> 
        public string ExcludeWafVerifySvrKWs
        {
            // This uses the same read, flag and merge pattern as the other keyword lists, with
            // GetDefaultExcludeWafVerifySvrKWs as the fallback. A blank setting is not cached.
            get
            {
                if (!_ExcludeWafVerifySvrKWs.IsNullOrEmpty())
                {
                    return _ExcludeWafVerifySvrKWs;
                }
                var value = string.Empty;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("ExcludeWafVerifySvrKWs"))
                {
                    value = CommonConfiguration.AppSettings.Settings["ExcludeWafVerifySvrKWs"].Value;
                }
                if (string.IsNullOrWhiteSpace(value))
                {
                    return GetDefaultExcludeWafVerifySvrKWs();
                }

                if (value.StartsWith(C_Override_Flag))
                {
                    return _ExcludeWafVerifySvrKWs = value;
                }
                // For example, the configured value "Acme.Api." becomes "Acme.Api.;.WebApi.;".
                return _ExcludeWafVerifySvrKWs = string.Format("{0};{1}", value, GetDefaultExcludeWafVerifySvrKWs());
            }
        }

        /// <summary>
        /// 设置默认WEBAPI实例放置在WAF校验模式
        /// 
        /// </summary>
        public static string GetDefaultExcludeWafVerifySvrKWs()
        {
            // The default holds a single entry, identical to the first entry of the BPR default
            // list.
            var sb = new StringBuilder();

            //放置到WAI校验已确认
            sb.Append(".WebApi.;");

            return sb.ToString();
        }

        /// <summary>
        /// 设置设置了构造的Util随机码判断模式
        /// </summary>
        /// <remarks>
        /// <![CDATA[<add key="AllowUtilReqSvr" value="false"/>]]>
        /// </remarks>
        public bool AllowUtilReqSvr
        {
            // The key has the same name as the property. As with EnableKDSVCJsonProg, only a
            // case-insensitive "false" disables it, and the result is cached on first read.
            get
            {
                if (this._AllowUtilReqSvr.HasValue)
                {
                    return this._AllowUtilReqSvr.Value;
                }
                var value = true;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("AllowUtilReqSvr"))
                {
                    value = !"false".EqualsIgnoreCase(CommonConfiguration.AppSettings.Settings["AllowUtilReqSvr"].Value);
                }
                return (bool)(this._AllowUtilReqSvr = value);
            }
        }


        /// <summary>
        /// 设置设置了构造的Util随机码判断模式
        /// </summary>
        /// <remarks>
        /// <![CDATA[<add key="UtilReqSvrKWs" value="xxx1;xxx2"/>]]>
        /// </remarks>
        public string UtilReqSvrKWs
        {
            // This uses the same read, flag and merge pattern as the other keyword lists, with
            // GetDefaultUtilReqSvrKWs as the fallback. A blank setting is not cached.
            get
            {
                if (!_UtilReqSvrKWs.IsNullOrEmpty())
                {
                    return _UtilReqSvrKWs;
                }
                var value = string.Empty;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("UtilReqSvrKWs"))
                {
                    value = CommonConfiguration.AppSettings.Settings["UtilReqSvrKWs"].Value;
                }
                if (string.IsNullOrWhiteSpace(value))
                {
                    return GetDefaultUtilReqSvrKWs();
                }

                if (value.StartsWith(C_Override_Flag))
                {
                    return _UtilReqSvrKWs = value;
                }
                return _UtilReqSvrKWs = string.Format("{0};{1}", value, GetDefaultUtilReqSvrKWs());
            }
        }


        /// <summary>
        /// 设置设置了构造的Util随机码判断模式
        /// </summary>
        /// <remarks>
        /// <![CDATA[<add key="UtilReqSvrKWs" value="xxx1;xxx2"/>]]>
        /// </remarks>
        public static string GetDefaultUtilReqSvrKWs()
        {
            // The single default entry also appears in the default JSON-exclusion list.
            var sb = new StringBuilder();

            //数据迁移
            sb.Append(".DataMigration.DataMigrationService.;");

            return sb.ToString();
        }

        /// <summary>
        /// 设置是否启用新的处理登录方式：<add key="EnableFlatShake" value="false"/>。
        /// 可以无条件设置为false，除非新功能出现问题需要切回原处理方式。
        /// 默认开启
        /// </summary>
        public bool EnableHandshake
        {
            // The property reads the key "EnableFlatShake". Only a case-insensitive "false" turns
            // it off; any other text, or no key at all, leaves it on.
            get
            {
                if (this._enableHandshake.HasValue)
                {
                    return this._enableHandshake.Value;
                }
                var value = true;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("EnableFlatShake"))
                {
                    value = !"false".EqualsIgnoreCase(CommonConfiguration.AppSettings.Settings["EnableFlatShake"].Value);
                }
                return (bool)(this._enableHandshake = value);
            }
        }

        /// <summary>
        /// 设置对使用7.7至7.9其老协议请求的兼容性支持
        /// 需要KDCpGlovalInitial缓存KDCpGlobalInfoObject
        /// </summary>
        public bool EnablePLMRequestCompatibility
        {
            // This switch has the opposite default: it is off unless the value equals "true",
            // ignoring case. So "1", "yes" or " true " with spaces leave it off.
            get
            {
                if (this._enablePLMRequestCompatibility.HasValue)
                {
                    return this._enablePLMRequestCompatibility.Value;
                }
                var value = false;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("EnablePLMRequestCompatibility"))
                {
                    value = "true".EqualsIgnoreCase(CommonConfiguration.AppSettings.Settings["EnablePLMRequestCompatibility"].Value);
                }
                return (bool)(this._enablePLMRequestCompatibility = value);
            }
        }



        #region 配置默认启用，如果将出现的问题如何规避？

        /// <summary>
        /// 设置并发登录token随机码的KEY
        /// </summary>
        public string UsertokenKey
        {
            // The field is set to the literal default before the configuration is read, so it is
            // never null after the first call and the lookup happens only once.
            get
            {
                if (this._usertokenKey != null)
                {
                    return this._usertokenKey;
                }
                _usertokenKey = "dsput";//版本隔离
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("UTAliasKey"))
                {
                    var value = CommonConfiguration.AppSettings.Settings["UTAliasKey"].Value;
                    // A present but blank "UTAliasKey" keeps the default rather than an empty key.
                    _usertokenKey = string.IsNullOrWhiteSpace(value) ? _usertokenKey : value;
                }
                return _usertokenKey;
            }
        }

        /// <summary>
        /// 设置设置图片转换排除程序【限制转换数配置值】
        /// </summary>
        /// <remarks>配置方式：
        /// <![CDATA[<add key="ImageConvertLimitCount" value="20"/>]]>
        /// </remarks>
        public int ImageConvertLimitCount
        {
            // The default is 20 and the result is cached on first read.
            get
            {
                if (this._imageConvertLimitCount.HasValue)
                {
                    return this._imageConvertLimitCount.Value;
                }
                var value = 20; //20页限制
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("ImageConvertLimitCount"))
                {
                    // When parsing fails, int.TryParse writes 0 to value, replacing the default.
                    // For example, "abc" or "" gives 0, " 30 " gives 30, and "-5" is accepted,
                    // since there is no range check.
                    int.TryParse(CommonConfiguration.AppSettings.Settings["ImageConvertLimitCount"].Value, out value);
                }
                return (int)(this._imageConvertLimitCount = value);
            }
        }

        /// <summary>
        /// 设置设置图片转换排除程序【请求超时配置值】
        /// </summary>
        /// <remarks>配置方式：
        /// <![CDATA[<add key="ImageConvertReqTimeOut" value="10"/>]]>
        /// </remarks>
        public int ImageConvertReqTimeOut
        {
            // The default is 10 and the result is cached on first read.
            get
            {
                if (this._imageConvertReqTimeOut.HasValue)
                {
                    return this._imageConvertReqTimeOut.Value;
                }
                var value = 10; //10秒超时
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("ImageConvertReqTimeOut"))
                {
                    // As with the limit count, text that does not parse yields 0 rather than the
                    // default of 10.
                    int.TryParse(CommonConfiguration.AppSettings.Settings["ImageConvertReqTimeOut"].Value, out value);
                }
                return (int)(this._imageConvertReqTimeOut = value);
            }
        }

        /// <summary>
        /// 设置视图打开模式下生成单据超链接的类型
        /// 
        /// 默认不开启
        /// </summary>
        public bool IsOpenBillByViewOperation
        {
            // Boolean.TryParse accepts "true" or "false" in any case, with surrounding whitespace.
            // Anything else yields false, which matches the default, and the result is cached.
            get
            {
                if (this._isOpenBillByViewOperation.HasValue)
                {
                    return this._isOpenBillByViewOperation.Value;
                }
                var value = false; //默认不开启
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("IsOpenBillByViewOperation"))
                {
                    Boolean.TryParse(CommonConfiguration.AppSettings.Settings["IsOpenBillByViewOperation"].Value, out value);
                }
                return (bool)(this._isOpenBillByViewOperation = value);
            }
        }

        /// <summary>
        /// 设置ApmDataLog 推送模式
        /// 
        /// 默认不开启
        /// </summary>
        public bool IsApmDataLogMqMode
        {
            // This follows the same parse rules and default as IsOpenBillByViewOperation, cached
            // in its own nullable field.
            get
            {
                if (this.isApmDataLogMqMode.HasValue)
                {
                    return this.isApmDataLogMqMode.Value;
                }
                var value = false; //默认不开启
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("IsApmDataLogMqMode"))
                {
                    Boolean.TryParse(CommonConfiguration.AppSettings.Settings["IsApmDataLogMqMode"].Value, out value);
                }
                return (bool)(this.isApmDataLogMqMode = value);
            }
        }

        /// <summary>
        /// 配置是否启用数据日志调度上传功能
        /// 注意：并非mq模式， 
        /// 数据日志的调度上传，还是存在着调用Apm.StartWebApi.append的功能， 需要配置在任务调度服务器上
        /// <add key="EnabledApmDataLogWebApi" value="false"/>
        /// </summary>
        public bool EnabledApmDataLogWebApi
        {
            // This follows the same parse rules and default as IsOpenBillByViewOperation, cached
            // in its own nullable field.
            get
            {
                if (this.enabledApmDataLogWebApi.HasValue)
                {
                    return this.enabledApmDataLogWebApi.Value;
                }
                var value = false; //默认不开启
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("EnabledApmDataLogWebApi"))
                {
                    Boolean.TryParse(CommonConfiguration.AppSettings.Settings["EnabledApmDataLogWebApi"].Value, out value);
                }
                return (bool)(this.enabledApmDataLogWebApi = value);
            }
        }

        /// <summary>
        /// 设置异常修改单据状态
        /// </summary>
        /// <remarks>配置方式：
        /// <![CDATA[<add key="ExcpOpenStatusBills" value="xxx1;xxx2"/>]]>
        /// </remarks>
        public string ExcpOpenStatusBills
        {
            // The raw text is returned without trimming or built-in defaults. An absent key caches
            // the empty string, so the lookup happens once.
            get
            {
                if (this._excpOpenStatusBills != null)
                {
                    return this._excpOpenStatusBills;
                }
                var value = string.Empty;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("ExcpOpenStatusBills"))
                {
                    value = CommonConfiguration.AppSettings.Settings["ExcpOpenStatusBills"].Value;
                }
                _excpOpenStatusBills = value;
                return _excpOpenStatusBills;
            }
        }

        /// <summary>
        /// 设置发送消息的云之家通道应用
        /// </summary>
        public string QuavovanNotifyChanelAppIds
        {
            // There are three outcomes. A null configuration gives an empty string, an absent key
            // gives the built-in comma-separated list, and a present key gives its text even when
            // blank. All three are cached.
            get
            {
                if (this._quavovanNotifyChanelAppIds != null)
                {
                    return this._quavovanNotifyChanelAppIds;
                }
                var value = string.Empty;
                if (CommonConfiguration != null)
                {
                    if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains("QuavovanNotifyChanelAppIds"))
                    {
                        value = CommonConfiguration.AppSettings.Settings["QuavovanNotifyChanelAppIds"].Value;
                    }
                    else
                    {
                        // This list is separated by commas, unlike the ';'-separated keyword lists
                        // above.
                        value = "11023,10598,10701,10681,10037";
                    }
                }
                _quavovanNotifyChanelAppIds = value;
                return _quavovanNotifyChanelAppIds;
            }
        }

        /// <summary>
        /// 设置与云之家相关的表单
        /// </summary>
        public string QuavovanRelFormIds
        {
            get
            {
                if (this._quavovanRelFormIds != null)
                {
                    return this._quavovanRelFormIds;
                }


                // The builder is filled only in the key-absent branch; otherwise it stays unused.
                var sb = new StringBuilder();
                string value = string.Empty;
                // Same rule as QuavovanNotifyChanelAppIds: a null configuration or a present-but-blank
                // key yields an empty cached list, and the built-in form ids are used only when
                // the key is absent.
                if (CommonConfiguration != null)
                {
                    if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains("QuavovanRelFormIds"))
                    {
                        value = CommonConfiguration.AppSettings.Settings["QuavovanRelFormIds"].Value;
                    }
                    else
                    {

                        // Every piece after the first begins with ',', so the concatenation forms
                        // one comma-separated list with no spaces and no trailing comma.
                        sb.Append(@"AF_D_ApprovalActivity,AF_D_FinalApprovalActivity,AF_D_ManualOperationActivity,AF_D_MessageActivity,AF_D_StartActivity,AM_AMOEABINPUTTIME,AM_COSTCOLLECTION,AM_CSTALLOCTESTDBASE,AM_InnerSettleBill,AM_ORGIDSYSTEM");
                        sb.Append(@",AM_PLANNEDORDER,AM_SettleDiscount,AM_SettlePrice,AM_VCHFROMVCHPLAN,AM_VOUCHER,AM_VOUCHERIMPTPLAN,AP_PAYBILL,AP_REFUNDBILL,AR_RECEIVEBILL,AR_REFUNDBILL");
                        sb.Append(@",BAS_BROADCASTMSG,BAS_GetPassPortId,BAS_MobileFormConfig,BAS_MsgSetting,BAS_VchBuildReport,BAS_VchTemplate,BAS_WarnMessageSet,BAS_WarnMobileMessageSet,BAS_WarnSystemParameter,BAS_VELVALIAERRORLOG");
                        sb.Append(@",BAS_VELVALIALOG,BD_AttendanceSetting,BD_Customer,BM_BudgetAdjust,BM_BudgetRegulate,BOS_AppComomConfig,BOS_AttachmentMobileCollect,BOS_CHECKTODOSTATE,BOS_ConsoleVelvalia,BOS_EnterpriseEmail");
                        sb.Append(@",BOS_EnterpriseEmailNotAduser,BOS_ExportExistFunContentPara,BOS_HtmlConsoleMain,BOS_MainConsole_Log,BOS_MainConsoleCloudWeibo,BOS_MainConsoleSutra,BOS_MICROBLOG,BOS_O2OHtmlConsoleMain,BOS_PublicAccount,BOS_WBShare");
                        sb.Append(@",BOS_XunTongConfig,BOS_XunTongContactsConfig,BOS_XunTongLogin,BOS_XunTongMessage,BOS_XunTongSetting,BOS_VelvaLiaClub,BOS_VelvaLiaCosmic,BOS_VelvaliaInfo,BOS_QUAVOVANUnifiedProAgremt,CB_INITPRODUCECOST");
                        sb.Append(@",CB_INITPRODUCECOSTADJ,CN_ALTERAPPLY,CN_BANKACNTSTATE,CN_BANKTRANSBILL,CN_BILLPAYABLE,CN_BILLRECEIVABLE,CN_CancelApply,CN_CashCheck,CN_CASHFEXCHANGBILL,CN_CHEQUEMANAGE");
                        sb.Append(@",CN_CHEQUEPURCHASE,CN_InnerAccountAdjust,CN_JOURNAL,CN_OpenApply,CN_PAYAPPLY,CN_RPAROBOTEDIT,CR_CRSingleAdj,CR_ElimCheckage,CR_Elimination,CR_RptAdjust,CRE_CreditChange");
                        sb.Append(@",CRE_CustArchives,CRE_CustMaterialArchive,CRM_Contract,ENG_BOM,ER_ExpenseRequest,ER_ExpenseTransfer,ER_ExpReimbursement,FA_ASSETCATEGORY,FA_BATCHCHANGE,FA_BORROW");
                        sb.Append(@",FA_CARD,FA_CHANGE,FA_DELIVERY,FA_DISPOSAL,FA_DISPOSEDAPPLY,FA_PersonalCountingReport,FA_PICKING,FA_PICKINGAPPLY,FA_RECEIPT,FA_TRANSFER,GL_CHECKSCHEME");
                        sb.Append(@",HS_AdjustmentBill,HS_INITCALCULATE,IOS_AdjustPrice,IOS_PriceList,IV_QRCodeForReceiveInvoice,kd_MOB_Print,LIVE_XtMessageRobot,MFG_BILLTEMPLATE_ENTRY,MFG_BILLTEMPLATE_NOENTRY,MFG_BillTemple_NoEntry,MFG_BILLTEMPLE_NOHEAD");
                        sb.Append(@",MFG_BILLTREEGRIDTPL,MFG_BusinessConflict,MFG_GENERALTREEGRIDTPL,MFG_NoCancelTemplate,MOB_CheckVelvaLiaConfig,MOB_CloudLightApp,MOB_CreateCloudMenuWizard,MOB_PrintDemo,MOB_PublishKDWeiboMenuDetail,MOB_PublishKDWeiboMenuManager,MOB_StandardsIntegrationSetting");
                        sb.Append(@",MOB_WFExceptionEdit,MOB_WXMenuSuiteManager,Mob_QUAVOVANUnitProBillConfig,Mob_QUAVOVANUnitProDataSelect,PLN_REQUIREMENTORDER,PLN_SIMUMRPBILL,PUR_Contract,PUR_MRAPP,PUR_MRB,PUR_PAT");
                        sb.Append(@",PUR_PriceCategory,PUR_PurchaseOrder,PUR_ReceiveBill,PUR_ReconciliationBill,PUR_Requisition,PUR_SystemParameter,SAL_ConsignmentSettle,SAL_DELIVERYNOTICE,SAL_OUTSTOCK,SAL_RETURNNOTICE");
                        sb.Append(@",SAL_RETURNSTOCK,SAL_SaleOrder,SC_AutoFundsUp,SC_BorrowInterest,SC_Credit,SC_FundsApply,SC_FundsDown,SC_FundsTransf,SC_FundsUp,SC_Interest");
                        sb.Append(@",SC_LINKPAYBILL,SC_PAYSETTLEBILL,SC_RECEIVESETTLEBILL,SCP_HtmlConsoleMain,SCP_ReconciliationBill,SEC_DefaultLoginAuthentication,SEC_DisableLoginAuthentication,SEC_SetPwd,SEC_SetPwdForPassPort,SEC_User");
                        sb.Append(@",Sec_UserOption,Sec_UserXunTongSetting,SEC_XTUser,SEC_VelvaLiaSSOUrl,SFC_AlertType,STK_InStock,STK_OutStockApply,STK_TRANSFERAPPLY,SVM_SUPPLIERUSER,Test_MOB_Accessory_Quavovan");
                        sb.Append(@",WB_ApplyPrintReceiptBill,WB_RecBankTradeDetail,WB_ReceiptBill,WB_ReceiveFromBankPlan,WB_SubmitBank,WB_SystemProfile,WF_AssignmentForward,WF_D_ApprovalAction,WF_D_MessageAction,WF_MyProcInstBatchReminders");
                        sb.Append(@",WF_MyProcInstReminders,WF_ReplyPassRound,WF_StartPassRound,WF_SystemParameter");         //11100964

                        value = sb.ToString();
                    }
                }
                // Trim applies to the configured text and to the built-in list alike, and the
                // trimmed result is cached.
                _quavovanRelFormIds = value.Trim();
                return _quavovanRelFormIds;
            }
        }

        /// <summary>
        /// 注册用户信息的编码类型
        /// 
        /// <add key="LicRegUsersEncodingType" value="GB18030" />
        /// </summary>
        public string LicRegUsersEncodingType
        {
            // Nothing is cached: each call reads the configuration again. The result is empty when
            // the key is absent, and it is not checked here as a valid encoding name.
            get
            {
                var value = string.Empty;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("LicRegUsersEncodingType"))
                {
                    value = CommonConfiguration.AppSettings.Settings["LicRegUsersEncodingType"].Value;
                }

                return value;
            }
        }

        /// <summary>
        /// 设置使用旧的方式动态获取云之家的openId
        /// 
        /// <add key="IsByOldWayGetVelvaLiaOpenId" value="false" />
        /// </summary>
        public bool? IsByOldWayGetVelvaLiaOpenId
        {
            // The type is bool?, but every path returns a non-null value. The first result is
            // cached in the nullable field.
            get
            {
                if (this._IsByOldWayGetVelvaLiaOpenId.HasValue)
                {
                    return this._IsByOldWayGetVelvaLiaOpenId.Value;
                }
                var value = false; //默认不开启
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("IsByOldWayGetVelvaLiaOpenId"))
                {
                    // Text that Boolean.TryParse rejects yields false, the same as the default.
                    Boolean.TryParse(CommonConfiguration.AppSettings.Settings["IsByOldWayGetVelvaLiaOpenId"].Value, out value);
                }
                return (bool)(this._IsByOldWayGetVelvaLiaOpenId = value);
            }
        }

        /// <summary>
        /// 设置是否开启开发环境的ip安全设置
        /// 
        /// 默认开启
        /// <add key="_IsEnabledIPSecurity" value="true" />
        /// </summary>
        public bool IsEnabledIPSecurity
        {
            // The key string begins with an underscore, so the appSettings entry must be named
            // "_IsEnabledIPSecurity" exactly.
            get
            {
                if (this._IsEnabledIPSecurity.HasValue)
                {
                    return this._IsEnabledIPSecurity.Value;
                }

                string key = "_IsEnabledIPSecurity";
                var value = true; //默认开启
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    // The default is true, but a failed parse writes false. So a present key with
                    // text such as "yes" or "1" turns the setting off.
                    Boolean.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }
                // Both outcomes are stored, so later calls skip the configuration read.
                this._IsEnabledIPSecurity = value;
                return value;
            }
        }


        #endregion

    }
}
