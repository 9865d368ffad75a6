/*
 * Acts as a client proxy for the management center service. Each public method passes a string
 * operation name and its own arguments, in declaration order, to ExecuteService or
 * ExecuteServiceAsync, which it inherits from RouterServiceProxy. The static _ServiceName fixes
 * the remote service type: the ServiceName property returns it and OnSetServiceName assigns it, so
 * every call targets the same stub. Four ISV methods branch on Mode. In Agent mode they call
 * AgentInvoke and deserialize the binary payload here instead. Only RegistBusinessAppServer
 * catches failures; every other method lets exceptions from the base calls reach its caller.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.ManageCenter;
using Kingdee.BOS.Cache;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Install.Core;
using Kingdee.BOS.MC.ServiceFacade.BrariRia;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ProductModel.Sms;
using Kingdee.BOS.ServiceFacade;
using Kingdee.BOS.ServiceFacade.PelvaRa;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using Kingdee.BOS.ServiceFacade.BrariRia;

namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa
{
    /// <summary>
    /// Implements IManagementCenterServiceProxy on top of RouterServiceProxy and declares no
    /// instance fields. Apart from the static service name, the only state it reads is inherited,
    /// such as Mode, Compressed and serviceName.
    /// </summary>
    public class ManagementCenterServiceProxy : RouterServiceProxy, IManagementCenterServiceProxy
    {
        /// <summary>
        /// Reads the static field on every access, so the property and the value assigned in
        /// OnSetServiceName stay equal as long as _ServiceName is not reassigned.
        /// </summary>
        protected override string ServiceName
        {
            get
            {
                // The same fixed remote service type name is used for all operations here,
                // including the explicit ServiceName argument passed to AgentInvoke.
                return _ServiceName;
            }
        }

        /// <summary>
        /// The operation sent is NoticeAppToUpdateCache. It starts through ExecuteServiceAsync with
        /// an empty callback, so this method does not wait for the call, and the bool result never
        /// reaches its caller.
        /// </summary>
        public void NoticeMcToUpdateCache(UpdateCacheObject cacheItem)
        {
            ExecuteServiceAsync<bool>("NoticeAppToUpdateCache", p => { }, cacheItem);
        }

        public bool NoticeMCToUpdatePlugin()
        {
            // Takes no arguments and returns the operation's bool unchanged; unlike the cache
            // notice above, this call blocks.
            return base.ExecuteService<bool>("NoticeAppToUpdatePlugin");
        }

        public bool UpdateFormTypeVersion2MCAppCache(MetaVersionCacheParam param)
        {
            return base.ExecuteService<bool>("UpdateFormTypeVersion2MCAppCache", param);
        }

        public string GetFormTypeVersionFromMCAppCache(string areaCacheKey, string formId, int modelTypeId = 0)
        {
            // modelTypeId defaults to 0 and is always forwarded, so the operation receives three
            // arguments even when the caller supplies two.
            return base.ExecuteService<string>("GetFormTypeVersionFromMCAppCache", areaCacheKey, formId, modelTypeId);
        }

        /// <summary>
        /// Despite its name, this method blocks until the dictionary comes back;
        /// GetMetaCacheFromMCByAsync below sends the same AsyncMetaCacheFromMC operation without
        /// waiting.
        /// </summary>
        public Dictionary<string, string> AsyncMetaCacheFromMC(string areaKey, Dictionary<string, string> dct)
        {
            return base.ExecuteService<Dictionary<string, string>>("AsyncMetaCacheFromMC", areaKey, dct);
        }

        /// <summary>
        /// The callback is the second parameter here, but it is handed to ExecuteServiceAsync ahead
        /// of the payload, so the service still receives areaKey and then dct, the same order as
        /// the blocking call.
        /// </summary>
        public void GetMetaCacheFromMCByAsync(string areaKey, Action<AsyncResult<Dictionary<string, string>>> callback, Dictionary<string, string> dct)
        {
            base.ExecuteServiceAsync<Dictionary<string, string>>("AsyncMetaCacheFromMC", callback, areaKey, dct);
        }

        public bool ClearMCFormTypeVersionCache(string areaKey)
        {
            return base.ExecuteService<bool>("ClearMCFormTypeVersionCache", areaKey);
        }

        public bool ClearRegionAreaCache(string region, string area)
        {
            // region and area are sent as two separate arguments in that order, and neither is
            // checked here.
            return base.ExecuteService<bool>("ClearRegionAreaCache", region, area);
        }

        /// <summary>
        /// 获取管理数据中心
        /// </summary>
        public AbstarctDataCenterInfo GetManagementDataCenterInfo()
        {
            return base.ExecuteService<AbstarctDataCenterInfo>("GetManagementDataCenterInfo");
        }

        #region IManagementCenterService 成员

        /// <summary>
        /// Returns the int the service reports for one permission key under the given management
        /// context.
        /// </summary>
        public int UpdatePermissionVersion(Context mgmt, string key)
        {
            return base.ExecuteService<int>("UpdatePermissionVersion", mgmt, key);
        }

        public void UpdatePermissionVersionByAsync(Context mgmt, String key)
        {
            // The empty lambda discards the AsyncResult<int>, so the version produced by the call
            // is never seen here; a caller needing it has UpdatePermissionVersion above.
            Action<AsyncResult<int>> callcack = r => { };
            base.ExecuteServiceAsync<int>("UpdatePermissionVersion", callcack, mgmt, key);
        }

        public void UpdatePermissionVersionsByAsync(Context mgmt, List<string> keys)
        {
            // Sends the whole key list in one call to UpdatePermissionVersions. The result type is
            // declared as a single int, and the empty callback ignores it anyway.
            Action<AsyncResult<int>> callcack = r => { };
            base.ExecuteServiceAsync<int>("UpdatePermissionVersions", callcack, mgmt, keys);
        }

        public int GetPermissionVersion(Context mgmt, string key)
        {
            return base.ExecuteService<int>("GetPermissionVersion", mgmt, key);
        }

        /// <summary>
        /// Sends the same AsyncCacheFromMC operation, with mgmt then dict, as
        /// GetPermissionVersionsByAsync; the two differ only in blocking versus callback delivery.
        /// </summary>
        public Dictionary<string, int> AsyncCacheFromMC(Context mgmt, Dictionary<string, int> dict)
        {
            return base.ExecuteService<Dictionary<string, int>>("AsyncCacheFromMC", mgmt, dict);
        }

        public void GetPermissionVersionsByAsync(Context mgmt, Action<AsyncResult<Dictionary<string, int>>> callback, Dictionary<string, int> dict)
        {
            base.ExecuteServiceAsync<Dictionary<string, int>>("AsyncCacheFromMC", callback, mgmt, dict);
        }

        /// <summary>
        /// 【注意】使用我们提供的方法来拉取缓存，业务开发人员无需关注异步调用的方式，MC里面已经主动触发异步调用了，缓存得保证及时性
        /// </summary>
        /// <returns></returns>
        public ConcurrentDictionary<string, int> GetPermissionCacheVersionsFromMC(Context mgmt)
        {
            // Takes only the context, so the caller supplies no key set and gets back whatever
            // version map the service returns.
            return base.ExecuteService<ConcurrentDictionary<string, int>>("GetPermissionCacheVersionsFromMC", mgmt);
        }

        #endregion 

        #region DataCenter
        /// <summary>
        /// Takes the management context plus one data center id; the list variant further down
        /// sends a different operation for many ids at once.
        /// </summary>
        public AbstarctDataCenterInfo GetBusinessDataCenterInfo(Context mgmt, string dcId)
        {
            return this.ExecuteService<AbstarctDataCenterInfo>("GetBusinessDataCenterInfo", mgmt, dcId);
        }

        public string GetDbidByGDCID(string gdcid)
        {
            return this.ExecuteService<string>("GetDbidByGDCID", gdcid);
        }

        public Context GetDataCenterContextByID(string dataCenterID)
        {
            return base.ExecuteService<Context>("GetDataCenterContextByID", dataCenterID);
        }

        public List<AbstarctDataCenterInfo> GetBusinessDataCenterInfoByIds(Context mgmt, List<string> lstDataCenterId)
        {
            return this.ExecuteService<List<AbstarctDataCenterInfo>>("GetBusinessDataCenterInfoByIds", mgmt, lstDataCenterId);
        }

        public List<LanguageInfo> GetDataCenterLoginLanguages(string dbId, DatabaseType dbType, string clientLCName)
        {
            return base.ExecuteService<List<LanguageInfo>>("GetDataCenterLoginLanguages", dbId, dbType, clientLCName);
        }

        public List<AbstarctDataCenterInfo> GetAllBusinessDataCenterInfo(Context mgmt)
        {
            // Delegates with a null siteId, so both overloads reach the same
            // GetAllBusinessDataCenterInfo operation, and the service receives null as the second
            // argument.
            return this.GetAllBusinessDataCenterInfo(mgmt, null);
        }

        public List<AbstarctDataCenterInfo> GetAllBusinessDataCenterInfo(Context mgmt, string siteId)
        {
            return this.ExecuteService<List<AbstarctDataCenterInfo>>("GetAllBusinessDataCenterInfo", mgmt, siteId);
        }

        #endregion

        #region MC系统参数
        public string GetUserRegistrationCode(Context ctx, bool needGenuine = false, string strTenantId = null)
        {
            // Both optional arguments are always forwarded. By default the service receives
            // needGenuine false and a null tenant id.
            return this.ExecuteService<string>("GetUserRegistrationCode", ctx, needGenuine, strTenantId);
        }

        public string GetSoftwareUniqueCode()
        {
            return this.ExecuteService<string>("GetSoftwareUniqueCode");
        }

        public string GetTenantId()
        {
            return this.ExecuteService<string>("GetTenantId");
        }

        public Kingdee.BOS.ServiceFacade.BrariRia.ResultInfo<string> ValidateKeyCode()
        {
            // ValidateKeyCode and ValidateMCKeyCode take no arguments and differ only in operation
            // name. Both return the BrariRia ResultInfo<string>, not the BusinessEntity ResultInfo
            // used by ServiceDeadlineValidate.
            return ExecuteService<Kingdee.BOS.ServiceFacade.BrariRia.ResultInfo<string>>("ValidateKeyCode");
        }

        public Kingdee.BOS.ServiceFacade.BrariRia.ResultInfo<string> ValidateMCKeyCode()
        {
            return ExecuteService<Kingdee.BOS.ServiceFacade.BrariRia.ResultInfo<string>>("ValidateMCKeyCode");
        }
        #endregion

        #region APP server注册
        /// <summary>
        /// 补注册APP服务器地址，异常时返回  result  ==  null
        /// </summary>
        /// <param name="computer"></param>
        /// <param name="ip"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public Kingdee.BOS.ServiceFacade.BrariRia.ResultInfo<string> RegistBusinessAppServer(string computer, string ip, string url)
        {
            // Any failure of the call is mapped to a ResultInfo, so a failed call still returns an
            // object with Successful false.
            try
            {
                return ExecuteService<Kingdee.BOS.ServiceFacade.BrariRia.ResultInfo<string>>("RegistBusinessAppServer", computer, ip, url);
            }
            catch (Exception ex)
            {
                // On failure the message is copied from the exception, and Result carries the
                // exception text without inner exceptions, so callers can log it.
                Kingdee.BOS.ServiceFacade.BrariRia.ResultInfo<string> ret = new Kingdee.BOS.ServiceFacade.BrariRia.ResultInfo<string>();
                ret.Successful = false;
                ret.Message = ex.Message;
                // Example: if ExecuteService throws System.InvalidOperationException with message
                // "x", then Message is "x", and Result begins "System.InvalidOperationException:
                // x" followed by a newline and the stack trace.
                string str = ex.GetType().FullName + ": " + ex.Message + Environment.NewLine + ex.StackTrace;
                ret.Result = str; //  得到异常堆栈
                return ret;
            }
        }
        #endregion  注册 APP server

        #region MC参数设置
        public bool GetMCSysParameterValue(string key)
        {
            // Reads one MC system parameter as a bool; the key is passed through as given, with no
            // checking here.
            return base.ExecuteService<bool>("GetMCSysParameterValue", key);
        }
        #endregion

        #region 自建云和私有云分支，默加载数据中心id列表
        public List<DataCenter> GetDataCenterList(Context.DataBaseCategory curDBCategory, string siteId = null, string TenantId = null)
        {
            // siteId and TenantId default to null and are sent as nulls when omitted.
            // curDBCategory is a value of the nested Context.DataBaseCategory type.
            return base.ExecuteService<List<DataCenter>>("GetDataCenterList", curDBCategory, siteId, TenantId);
        }

        public List<DataCenter> GetDataCenterListForSite(DCListParam param)
        {
            // Takes one DCListParam object in place of the separate category, site and tenant
            // arguments of GetDataCenterList.
            return base.ExecuteService<List<DataCenter>>("GetDataCenterListForSite", param);
        }

        public List<DeployItem> GetAllDeploySites(string dcId = null)
        {
            // Needs no Context, and dcId may be omitted as null. GetDeploySites below requires a
            // Context and sends a different operation.
            return base.ExecuteService<List<DeployItem>>("GetAllDeploySites", dcId);
        }

        public List<DeployItem> GetDeploySites(Context ctx, string dcId)
        {
            return base.ExecuteService<List<DeployItem>>("GetDeploySites", ctx, dcId);
        }

        #endregion
        public bool IsDeployAsPublicCloud(Context ctx)
        {
            return base.ExecuteService<bool>("IsDeployAsPublicCloud", ctx);
        }

        public bool SaveISV(Context ctx, ISV isv)
        {
            // Mode is read on every call, so if a proxy's Mode changes, later calls switch between
            // the AgentInvoke path and ExecuteService.
            if (this.Mode == RouterMode.Agent)
            {
                // In Agent mode the call goes through AgentInvoke and the raw result is
                // deserialized here as binary UTF-8, bypassing ExecuteService; the other ISV
                // methods that branch on Mode do the same and must stay in step if the wire format
                // changes.
                var reuslt = this.AgentInvoke(ServiceName, "SaveISV", "", ctx, isv);
                var p = new SerializerProxy(MessageFormats.Binary, System.Text.Encoding.UTF8, false);

                // The (bool) cast unboxes the deserialized object. It throws if Deserialize
                // returns null or a non-bool, rather than yielding false.
                bool retObj = (bool)p.Deserialize(reuslt.Result, typeof(bool));

                return retObj;
            }

            return base.ExecuteService<bool>("SaveISV", ctx, isv);
        }

        public ISV GetCurrentISV(Context ctx)
        {
            if (this.Mode == RouterMode.Agent)
            {
                var reuslt = this.AgentInvoke(ServiceName, "GetCurrentISV", "", ctx);
                // This serializer takes the inherited Compressed setting, while SaveISV,
                // GetISVList and SetCurrentISV pass false. A change to Compressed therefore
                // affects only this deserialization.
                var p = new SerializerProxy(MessageFormats.Binary, System.Text.Encoding.UTF8, Compressed);

                // The as operator yields null instead of throwing when the payload is not an ISV,
                // so in Agent mode a caller may receive null.
                ISV retObj = p.Deserialize(reuslt.Result, typeof(ISV)) as ISV;

                return retObj;
            }

            return base.ExecuteService<ISV>("GetCurrentISV", ctx);
        }

        public List<ISV> GetISVList(Context ctx)
        {
            if (this.Mode == RouterMode.Agent)
            {
                var reuslt = this.AgentInvoke(ServiceName, "GetISVList", "", ctx);
                var p = new SerializerProxy(MessageFormats.Binary, System.Text.Encoding.UTF8, false);

                // As with GetCurrentISV, a payload of another type yields null through as rather
                // than an exception.
                List<ISV> retObj = p.Deserialize(reuslt.Result, typeof(List<ISV>)) as List<ISV>;

                return retObj;
            }

            return base.ExecuteService<List<ISV>>("GetISVList", ctx);
        }

        public bool SetCurrentISV(Context ctx, ISV isv)
        {
            if (this.Mode == RouterMode.Agent)
            {
                var reuslt = this.AgentInvoke(ServiceName, "SetCurrentISV", "", ctx, isv);
                var p = new SerializerProxy(MessageFormats.Binary, System.Text.Encoding.UTF8, false);

                // Same unboxing as SaveISV: a null or non-bool payload throws at the cast.
                bool retObj = (bool)p.Deserialize(reuslt.Result, typeof(bool));

                return retObj;
            }

            return base.ExecuteService<bool>("SetCurrentISV", ctx, isv);
        }

        public bool MLIsUsed(string dcId, int localedId)
        {
            return base.ExecuteService<bool>("MLIsUsed", dcId, localedId);
        }

        public bool CanGetScheduleByDataCenterId(string dcId, string backgroundJobTag, int scheduleInterval = 10)
        {
            // scheduleInterval defaults to 10 and is forwarded as given; the proxy applies no unit
            // or range check to it.
            return base.ExecuteService<bool>("CanGetScheduleByDataCenterId", dcId, backgroundJobTag, scheduleInterval);
        }

        protected override void OnSetServiceName()
        {
            // Assigns the inherited serviceName field the same static value that the ServiceName
            // property returns, so base code reading either the field or the property sees one
            // name.
            this.serviceName = _ServiceName;
        }
        public string GetDataCenterVersion(Context ctx)
        {
            return this.ExecuteService<string>("GetDataCenterVersion", ctx);
        }

        public string GetDataCenterVersionDesc(Context ctx)
        {
            return this.ExecuteService<string>("GetDataCenterVersionDesc", ctx);
        }

        public void SaveCRMCustInfo(CRGaldeRoCustInfo custInfo)
        {
             // The string that ExecuteService returns is discarded, so this method returns nothing
             // whatever the service sends back; any exception from the base call is not caught
             // here.
             base.ExecuteService<string>("SaveCRMCustInfo", custInfo);
        }

        public CRGaldeRoCustInfo GetCRMCustInfo(string productCode)
        {
            return base.ExecuteService<CRGaldeRoCustInfo>("GetCRMCustInfo", productCode);
        }

        public DynamicObject GetDCSafeSetting(Context ctx, string dataCenterId)
        {
            // The fully qualified DynamicObject is the Kingdee.BOS.Orm.DataEntity type that the
            // method's return type resolves to through the using directives.
            return base.ExecuteService<Kingdee.BOS.Orm.DataEntity.DynamicObject>("GetDCSafeSetting", ctx, dataCenterId);
        }

        public string GetCPEnabledAcctId(DCListParam param)
        {
            // GetCPEnabledAcctId, GetSRMEnabledAcctId and GetSRMDataCenterList each send one
            // DCListParam as their only argument and differ only in operation name and result
            // type.
            return base.ExecuteService<string>("GetCPEnabledAcctId", param);
        }
        public string GetSRMEnabledAcctId(DCListParam param)
        {
            return base.ExecuteService<string>("GetSRMEnabledAcctId", param);
        }

        public List<DataCenter> GetSRMDataCenterList(DCListParam param)
        {
            return base.ExecuteService<List<DataCenter>>("GetSRMDataCenterList", param);
        }

        /// <summary>
        /// 保存用户配置
        /// </summary>
        /// <param name="parameterObjId">插件ID</param>
        /// <param name="userId">用户ID</param>
        /// <param name="xml">配置xml字符串，xml需符合LocalParameter的格式</param>
        /// <param name="bFormatXml">保存前是否格式化，(has space/tab/enter etc..)格сxml，以节省服</param>
        public bool SaveMCUserParamter(string parameterObjId, long userId = -1, string xml = "", string sKey = "", bool bFormatXml = true)
        {
            // Every parameter, including the defaults userId -1 and bFormatXml true, is forwarded
            // in declared order. The service receives five arguments even when only parameterObjId
            // is given.
            return base.ExecuteService<bool>("SaveMCUserParamter", parameterObjId, userId, xml, sKey, bFormatXml);
        }

        /// <summary>
        /// 加载用户中心用户配置
        /// </summary>
        /// <param name="parameterObjId"></param>
        /// <param name="userId"></param>
        /// <param name="sKey"></param>
        public string LoadMCUserParamter(string parameterObjId, long userId = -1, string sKey = "")
        {
            // Mirrors SaveMCUserParamter, with the same userId and sKey defaults, and returns the
            // stored string as the service gives it.
            return base.ExecuteService<string>("LoadMCUserParamter", parameterObjId, userId, sKey);
        }

        public string GetTenantIdByHost(string host)
        {
            return base.ExecuteService<string>("GetTenantIdByHost", host);
        }

        public ValidateInstallResult ValidateInstallerByParam(ValidateInstallParam param)
        {
            return base.ExecuteService<ValidateInstallResult>("ValidateInstallerByParam", param);
        }
        public MCInfo GetMCInfo(string clientToken)
        {
            // clientToken is the only argument and is forwarded unchanged.
            return base.ExecuteService<MCInfo>("GetMCInfo", clientToken);
        }

        public DCVersionInfo GetDataCenterVersionInfo(string dcId)
        {
            return base.ExecuteService<DCVersionInfo>("GetDataCenterVersionInfo", dcId);
        }

        public string GetQueryDbId(string dataCenterId)
        {
            return base.ExecuteService<string>("GetQueryDbId", dataCenterId);
        }

        /// <summary>
        /// 切换为MDC模式
        /// </summary>
        /// <param name="dbid"></param>
        /// <param name="tenantId"></param>
        /// <returns></returns>
        public bool SaveMDCStart(string dbid, string tenantId = "")
        {
            // tenantId is optional and is forwarded with whatever value the caller or the default
            // supplies.
            return base.ExecuteService<bool>("SaveMDCStart", dbid, tenantId);
        }

        public AbstarctDataCenterInfo GetThirdBusinessDataCenterFromMC(string dataCenterId)
        {
            return base.ExecuteService<AbstarctDataCenterInfo>("GetThirdBusinessDataCenterFromMC", dataCenterId);
        }

        public List<AbstarctDataCenterInfo> GetAllThirdBusinessDataCentersFromMC()
        {
            return base.ExecuteService<List<AbstarctDataCenterInfo>>("GetAllThirdBusinessDataCentersFromMC");
        }

        public string GetHostNumberByDataCenterId(string dcId)
        {
            return base.ExecuteService<string>("GetHostNumberByDataCenterId", dcId);
        }

        public Kingdee.BOS.ServiceFacade.BrariRia.ResultInfo UpdateDefaultAuthenticationType(string dbid, DynamicObject enableObj)
        {
            // This method and UpdateAuthenticationType below send dbid and the DynamicObject
            // unchanged and return the non-generic BrariRia ResultInfo. They differ only in
            // operation name.
            return base.ExecuteService<Kingdee.BOS.ServiceFacade.BrariRia.ResultInfo>("UpdateDefaultAuthenticationType", dbid, enableObj);
        }

        public Kingdee.BOS.ServiceFacade.BrariRia.ResultInfo UpdateAuthenticationType(string dbid, DynamicObject enableObj)
        {
            return base.ExecuteService<Kingdee.BOS.ServiceFacade.BrariRia.ResultInfo>("UpdateAuthenticationType", dbid, enableObj);
        }

        public DynamicObjectCollection GetCloudStroageAccountInfo(string dcId)
        {
            return base.ExecuteService<DynamicObjectCollection>("GetCloudStroageAccountInfo", dcId);
        }

        public DynamicObjectCollection GetMCDCID()
        {
            // Takes no arguments and returns a DynamicObjectCollection, unlike GetManageCenterId
            // below, which returns a single string.
            return base.ExecuteService<DynamicObjectCollection>("GetMCDCID");
        }

        /// <summary>
        /// 获取管理中心数据库的数据中心ID
        /// </summary>
        /// <returns></returns>
        public string GetManageCenterId()
        {
            return base.ExecuteService<string>("GetManageCenterId");
        }

        /// <summary>
        /// 试用到期验证
        /// </summary>
        /// <param name="isOnline">是否为在线版低代码平台，防止从bos调用是使用许可中的调用到期验证接口</param>
        /// <returns></returns>
        public Kingdee.BOS.BusinessEntity.ResultInfo<int> ServiceDeadlineValidate(bool isOnline = true)
        {
            // isOnline defaults to true. The result type is
            // Kingdee.BOS.BusinessEntity.ResultInfo<int>, a different type from the BrariRia
            // ResultInfo returned elsewhere in this class.
            return base.ExecuteService<Kingdee.BOS.BusinessEntity.ResultInfo<int>>("ServiceDeadlineValidate", isOnline);
        }

        public AbstarctDataCenterInfo GetDataCenterInfoForDBConnect(string dbId)
        {
            return base.ExecuteService<AbstarctDataCenterInfo>("GetDataCenterInfoForDBConnect", dbId);
        }
        public bool CancelSign(string backgroundJobTag, string dcId=null)
        {
            // dcId defaults to null. backgroundJobTag comes first here, the reverse of the
            // dcId-first order in CanGetScheduleByDataCenterId.
            return base.ExecuteService<bool>("CancelSign", backgroundJobTag, dcId);
        }

        /// <summary>
        /// 获取数据中心日志数据库信息
        /// </summary>
        /// <returns></returns>
        public AbstarctDataCenterInfo GetLogDbInfoByDataCenterId(string dataCenterId)
        {
            return base.ExecuteService<AbstarctDataCenterInfo>("GetLogDbInfoByDataCenterId", dataCenterId);
        }

        /// <summary>
        /// 根据数据中心日志ID得到数据中心日志数据库
        /// </summary>
        /// <param name="logDataCenterId"></param>
        /// <returns></returns>
        public AbstarctDataCenterInfo GetLogDbInfoByLogDataCenterId(string logDataCenterId)
        {
            // This lookup and the one below both take a log data center id; this one returns the
            // log database and the next returns the data center.
            return base.ExecuteService<AbstarctDataCenterInfo>("GetLogDbInfoByLogDataCenterId", logDataCenterId);
        }

        /// <summary>
        /// 根据数据中心日志ID得到数据中心
        /// </summary>
        /// <param name="logDataCenterId"></param>
        /// <returns></returns>
        public AbstarctDataCenterInfo GetDataCenterInfoByLogDataCenterId(string logDataCenterId)
        {
            return base.ExecuteService<AbstarctDataCenterInfo>("GetDataCenterInfoByLogDataCenterId", logDataCenterId);
        }

        public Context GetLogDataCenterContext(Context ctx)
        {
            // Sends the caller's whole Context and returns a separate Context object for the log
            // data center.
            return base.ExecuteService<Context>("GetLogDataCenterContext", ctx);
        }

        /// <summary>
        /// 获取剩余短信条数
        /// </summary>
        /// <param name="tenantId"></param>
        /// <returns></returns>
        public int GetSMSCount(string tenantId)
        {
            return base.ExecuteService<int>("GetSMSCount", tenantId);
        }

        /// <summary>
        /// 设置剩余短信条数
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="smsaddcount"></param>
        public bool SetSMSCount(string tenantId, int smsaddcount)
        {
            // smsaddcount is forwarded as given, with no range check here, so zero or negative
            // values reach the service unchanged.
            return base.ExecuteService<bool>("SetSMSCount", tenantId, smsaddcount);
        }

        /// <summary>
        /// 初始化短信
        /// </summary>
        /// <param name="model"></param>
        public SmsInitRltModel InitSmsInfo(InitSmsModel model)
        {
            return base.ExecuteService<SmsInitRltModel>("InitSmsInfo", model);
        }

        /// <summary>
        /// 获取剩余短信条数信息
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="preSendCnt">需要发的短信数量</param>
        /// <returns></returns>
        public PrepareSendSmsInfo GetPrepareSmsCount(string tenantId, int preSendCnt)
        {
            // preSendCnt is sent unchecked alongside the tenant id; the returned
            // PrepareSendSmsInfo is built entirely by the service.
            return base.ExecuteService<PrepareSendSmsInfo>("GetPrepareSmsCount", tenantId, preSendCnt);
        }

        /// <summary>
        /// 获取同步短信数量到营销云所需信息
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="dbId"></param>
        /// <returns></returns>
        public SmsCntInfoSync GetSyncToBusinessWebsiteInfo(string tenantId, string dbId)
        {
            return base.ExecuteService<SmsCntInfoSync>("GetSyncToBusinessWebsiteInfo", tenantId, dbId);
        }

        public string CheckUserToken(string userToken, string tenantId)
        {
            return this.ExecuteService<string>("CheckUserToken", userToken, tenantId);
        }

        public bool CheckIsExistsLicense()
        {
            return this.ExecuteService<bool>("CheckIsExistsLicense");
        }

        public Kingdee.BOS.ServiceFacade.BrariRia.ResultInfo<DataCenterConnectionInfo> GetDataCenterConnectionInfo(string dbId)
        {
            // The generic argument makes DataCenterConnectionInfo the payload type inside the
            // BrariRia ResultInfo wrapper.
            return this.ExecuteService<Kingdee.BOS.ServiceFacade.BrariRia.ResultInfo<DataCenterConnectionInfo>>("GetDataCenterConnectionInfo", dbId);
        }

        public List<ClientMcInfo> GetMCTenantInfos(string datacenterId)
        {
            // The plural and singular forms take the same datacenterId and call separate
            // operations, returning a list or a single ClientMcInfo.
            return base.ExecuteService<List<ClientMcInfo>>("GetMCTenantInfos", datacenterId);
        }

        public ClientMcInfo GetMCTenantInfo(string datacenterId)
        {
            return base.ExecuteService<ClientMcInfo>("GetMCTenantInfo", datacenterId);
        }
        public bool SaveISVByClient(ISV isv)
        {
            // The client variants take no Context and never check Mode, so unlike SaveISV and
            // GetCurrentISV they always go through ExecuteService, even in Agent mode.
            return base.ExecuteService<bool>("SaveISVByClient", isv);
        }

        public ISV GetCurrentISVByClient()
        {
            return base.ExecuteService<ISV>("GetCurrentISVByClient");
        }

        public AbstarctDataCenterInfo GetQueryDbInfo(string queryDbId)
        {
            return base.ExecuteService<AbstarctDataCenterInfo>("GetQueryDbInfo", queryDbId);
        }

        /// <summary>
        /// Marked Obsolete, so callers compile with a warning that points to GetFlowControlInfo;
        /// the method itself still calls GetIsFlowControlled.
        /// </summary>
        [Obsolete("已弃用，改用GetFlowControlInfo()")]
        public bool GetIsFlowControlled(string tenantId)
        {
            return base.ExecuteService<bool>("GetIsFlowControlled", tenantId);
        }


        public bool UpdateFlowControlInfo(string fid, string tenantId, decimal buy)
        {
            // This overload and UpdateFlowControlInfo(FlowStorageUpdateInfo) send the same
            // operation name. Only the argument list, three values here against one object there,
            // tells the two calls apart.
            return base.ExecuteService<bool>("UpdateFlowControlInfo", fid, tenantId, buy);
        }

        public Context GetManagementDataCenterContext()
        {
            return base.ExecuteService<Context>("GetManagementDataCenterContext");
        }

        /// <summary>
        /// 获取多语言数据库版本号
        /// </summary>
        /// <param name="dbId"></param>
        /// <returns></returns>
        public string GetMulLangVersion(string dbId)
        {
            // dbId is the only argument, and the version string is returned as the service gives
            // it.
            return base.ExecuteService<string>("GetMulLangVersion", dbId);
        }

        /// <summary>
        /// 获取客户端IP白名单匹配规则Json
        /// </summary>
        /// <returns></returns>
        public Kingdee.BOS.ServiceFacade.BrariRia.ResultInfo<string> GetClientIPWhiteMatchRuleJson()
        {
            return ExecuteService<Kingdee.BOS.ServiceFacade.BrariRia.ResultInfo<string>>("GetClientIPWhiteMatchRuleJson");
        }

        /// <summary>
        /// 获取MC系统的登录安全参数
        /// </summary>
        /// <returns></returns>
        public string GetMCLoginSecurityParameter()
        {
            return base.ExecuteService<string>("GetMCLoginSecurityParameter");
        }

        /// <summary>
        /// 设置MC系统的登录安全参数
        /// </summary>
        /// <param name="parameter">json格式参数字符串</param>
        /// <returns></returns>
        public bool SetMCLoginSecurityParameter(string parameter)
        {
            // The parameter string is forwarded unchanged; no JSON parsing or validation happens
            // on this side.
            return base.ExecuteService<bool>("SetMCLoginSecurityParameter", parameter);
        }

        /// <summary>
        /// 根据数据库获取数据库服务器的ip
        /// </summary>
        /// <returns></returns>
        public string GetDBServerIpByDBId(string dbId)
        {
            return base.ExecuteService<string>("GetDBServerIpByDBId", dbId);
        }
        /// <summary>
        /// 根据数据库获取数据库信息
        /// </summary>
        /// <returns></returns>
        public string GetDataBaseName(string dbId)
        {
            return base.ExecuteService<string>("GetDataBaseName", dbId);
        }

        public bool IsDBAllowRunTask(string dbId)
        {
            // IsDBAllowRunTask reads and SetDBRunTask below writes, each with only the dbId as
            // argument, as two separate operations.
            return base.ExecuteService<bool>("IsDBAllowRunTask", dbId);
        }

        public bool SetDBRunTask(string dbId)
        {
            return base.ExecuteService<bool>("SetDBRunTask", dbId);
        }

        public string GetTianTiFlowStroageReportApiInfo()
        {
            return base.ExecuteService<string>("GetTianTiFlowStroageReportApiInfo");
        }

        public string GetTianTiFlowStroageUsedApiInfo()
        {
            return base.ExecuteService<string>("GetTianTiFlowStroageUsedApiInfo");
        }
        public string GetTianTiFlowStroageCvpInfo(string secretInfo)
        {
            // secretInfo is forwarded unchanged as the only argument.
            return base.ExecuteService<string>("GetTianTiFlowStroageCvpInfo", secretInfo);
        }

        public FlowControlInfo GetFlowControlInfo(string tenantId, Enu_FlowCrlType type)
        {
            // type is the Enu_FlowCrlType value sent with the tenant id; this replaces the
            // obsolete GetIsFlowControlled.
            return base.ExecuteService<FlowControlInfo>("GetFlowControlInfo", tenantId, type);
        }

        public bool UpdateFlowControlInfo(FlowStorageUpdateInfo info)
        {
            return base.ExecuteService<bool>("UpdateFlowControlInfo", info);
        }

        public List<FlowStorageUsedModel> GetFlowStorageUsedList()
        {
            return base.ExecuteService<List<FlowStorageUsedModel>>("GetFlowStorageUsedList");
        }

        public bool SaveFlowStorageUsed(List<FlowStorageUsedModel> lstFlowStorage)
        {
            // The whole list goes in one call, and the single bool returned covers the entire
            // batch.
            return base.ExecuteService<bool>("SaveFlowStorageUsed", lstFlowStorage);
        }

        public string GetDcDataBaseVersion(AbstarctDataCenterInfo dc)
        {
            // Sends a whole AbstarctDataCenterInfo object rather than an id, unlike most lookups
            // in this class.
            return base.ExecuteService<string>("GetDcDataBaseVersion", dc);
        }

        /// <summary>
        /// Static and shared by every instance. The runtime initializes it before its first read,
        /// so ServiceName and OnSetServiceName always see this value.
        /// </summary>
        private static string _ServiceName = "Kingdee.BOS.MC.ServiceFacade.ServicesStub.ManagementCenterService";
    }
}
