/*
 * Client proxy for the account service used around login: data center lists, login languages, the
 * validation code image, cloud deployment flags and login page settings. Each method names a
 * remote operation and passes it to ExecuteService or ExecuteServiceAsync. Methods with a return
 * value give back the call's result, while methods taking an Action pass the callback into the
 * call and return nothing. The constructor takes compression from PelvaRa.HttpCompressed, and no
 * state is kept between calls.
 */
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using System;
using System.Collections.Generic;
using System.Data;

using Kingdee.BOS.Authentication;

using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.Account
{
    /// <summary>
    /// 账套服务:WebServices版的客户端代理类
    /// </summary>
    /// <remarks>授权账套权限相关的服务功能</remarks>
    public class AccountClientProxy : BaseServiceProxy
    {
        public AccountClientProxy()
        {
            // Compression is taken from PelvaRa.HttpCompressed at construction time and is not set
            // again per call.
            Compressed = PelvaRa.HttpCompressed;
        }

        /// <summary>
        /// 获取账套服务名称
        /// </summary>
        protected override string ServiceName
        {
            get { return "Kingdee.BOS.ServiceFacade.ServicesStub.Account.AccountService"; }
        }

        #region 账套

        /// <summary>
        /// 获取账套列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetOrgList(string dbid, DatabaseType dbtype)
        {
            // dbid and dbtype go out in that order, and the DataTable is returned exactly as the
            // remote call produced it.
            return ExecuteService<DataTable>("GetOrgList", dbid, dbtype);
        }
        #endregion

        /// <summary>
        /// 获取数据中心列表
        /// </summary>
        /// <param name="callback"></param>
        public void GetDataCenterList(Action<List<DataCenter>> callback)
        {
            // The callback is the only argument after the operation name, so the list reaches the
            // caller through it rather than through a return value.
            ExecuteService<List<DataCenter>>("GetDataCenterList", callback);
        }
        /// <summary>
        /// 获取数据中心
        /// </summary>
        /// <param name="callback"></param>
        public void GetDataCenterList(Action<AsyncResult<List<DataCenter>>> callback)
        {
            // This makes the same call as GetDataCenterListAsync, and the callback receives an
            // AsyncResult wrapper instead of the bare list.
            ExecuteServiceAsync<List<DataCenter>>("GetDataCenterList", callback);
        }
        /// <summary>
        /// 获取数据中心列表
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="dataBaseType">数据中心类型</param>
        public void GetDataCenterList(Action<List<DataCenter>> callback, Context.DataBaseCategory dataBaseType)
        {
            // The category picks the remote operation. Management calls
            // GetManagementDataCenterList, MultiLanguage calls GetMultiLanguageDataCenterList, and
            // any other value falls through to the general GetDataCenterList. For example, passing
            // Management calls only the management variant. The category itself is not sent to the
            // server.
            Context.DataBaseCategory temp = dataBaseType;
            switch (temp)
            {
                case Context.DataBaseCategory.Management:
                    ExecuteService<List<DataCenter>>("GetManagementDataCenterList", callback);
                    break;
                case Context.DataBaseCategory.MultiLanguage:
                    ExecuteService<List<DataCenter>>("GetMultiLanguageDataCenterList", callback);
                    break;
                default:
                    ExecuteService<List<DataCenter>>("GetDataCenterList", callback);
                    break;

            }
        }

        /// <summary>
        /// 获得数据中心列表
        /// </summary>
        /// <returns></returns>
        public List<DataCenter> GetDataCenterList()
        {
            // This is the blocking variant with no arguments, and the list is returned directly.
            return ExecuteService<List<DataCenter>>("GetDataCenterList");
        }

        /// <summary>
        /// 通过租户Id获取数据中心列表
        /// </summary>
        /// <param name="tenanid"></param>
        /// <param name="dataBaseType"></param>
        /// <returns></returns>
        public List<DataCenter> GetDataCenterListByTenanID(string tenanid, Context.DataBaseCategory dataBaseType)
        {
            // Both the tenant id and the category are sent as arguments, unlike the switch
            // overload above, where the category only selects the operation name.
            return ExecuteService<List<DataCenter>>("GetDataCenterListByTenanID", tenanid, dataBaseType);
        }


        /// <summary>
        /// 获取数据中心列表
        /// </summary>
        /// <param name="callback"></param>
        public void GetDataCenterListAsync(Action<AsyncResult<List<DataCenter>>> callback)
        {
            ExecuteServiceAsync<List<DataCenter>>("GetDataCenterList", callback);
        }

        /// <summary>
        /// 获取数据中心列表
        /// </summary>
        /// <param name="tenanid">租户ID</param>
        /// <param name="callback"></param>
        /// <param name="dataBaseType">数据中心类型</param>
        /// <returns></returns>
        public void GetDataCenterListAsyncByTenanID(Action<AsyncResult<List<DataCenter>>> callback, string tenanid, Context.DataBaseCategory dataBaseType)
        {
            // In the async calls the callback comes right after the operation name, and the tenant
            // id and category follow it.
            ExecuteServiceAsync<List<DataCenter>>("GetDataCenterListByTenanID", callback, tenanid, dataBaseType);
        }
        /// <summary>
        /// 获得数据中心的登录语言列表
        /// </summary>
        /// <param name="dbId"></param>
        /// <param name="dbType"></param>
        /// <param name="clientLCName"></param>
        /// <returns></returns>
        public List<LanguageInfo> GetDataCenterLoginLanguages(string dbId, DatabaseType dbType, string clientLCName)
        {
            return ExecuteService<List<LanguageInfo>>("GetDataCenterLoginLanguages", dbId, dbType, clientLCName);
        }

        /// <summary>
        /// 获得数据中心的登录语言列表
        /// </summary>
        /// <param name="dbId"></param>
        /// <param name="dbType"></param>
        /// <param name="clientLCName"></param>
        /// <param name="callback"></param>
        public void GetDataCenterLoginLanguagesAsync(string dbId, DatabaseType dbType, string clientLCName, Action<AsyncResult<List<LanguageInfo>>> callback)
        {
            // This uses the same operation and argument order as GetDataCenterLoginLanguages, with
            // the callback placed before the arguments.
            ExecuteServiceAsync<List<LanguageInfo>>("GetDataCenterLoginLanguages", callback, dbId, dbType, clientLCName);
        }

        /// <summary>
        /// 获得登录图片验证码
        /// </summary>
        /// <returns></returns>
        public byte[] GetValidationCodeImageByte()
        {
            // The image comes back as raw bytes, and nothing is decoded here.
            return ExecuteService<byte[]>("GetValidationCodeImageByte");
        }

        /// <summary>
        /// 获得财务云数据中心IDs
        /// </summary>
        /// <returns></returns>
        public string GetCPEnabledAcctId()
        {
            return ExecuteService<string>("GetCPEnabledAcctId");
        }

        /// <summary>
        /// 获得SRM数据中心IDs
        /// </summary>
        /// <returns></returns>
        public string GetSRMEnabledAcctId()
        {
            return ExecuteService<string>("GetSRMEnabledAcctId");
        }

        /// <summary>
        /// 获取供应协同数据中心列表
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="dataBaseType"></param>
        public void GetSRMDataCenterList(Action<List<DataCenter>> callback, Context.DataBaseCategory dataBaseType)
        {
            ExecuteService<List<DataCenter>>("GetSRMDataCenterList", callback);
        }

        /// <summary>
        /// 是否公有云部署（支持产品发布互联网）
        /// </summary>
        /// <param name="callback"></param>
        public void IsDeployAsPublicCloud(Action<AsyncResult<bool>> callback)
        {
            ExecuteServiceAsync<bool>("IsDeployAsPublicCloud", callback);
        }

        /// <summary>
        /// 是否公有云部署（支持产品发布互联网）
        /// </summary>
        /// <returns></returns>
        public bool DjustDeployAsPublicCloud()
        {
            // This is the blocking counterpart of IsDeployAsPublicCloud: both name the same remote
            // operation, and this one returns the bool directly.
            return ExecuteService<bool>("IsDeployAsPublicCloud");
        }

        /// <summary>
        /// 公有云：不存在启用数据中心的情况
        /// </summary>
        /// <returns></returns>
        public LoginResult NotExistsEnabledDataCenter()
        {
            return ExecuteService<LoginResult>("NotExistsEnabledDataCenter");
        }

        /// <summary>
        /// 公有云：不存在云服务已启用的数据中心的情况
        /// </summary>
        /// <returns></returns>
        public void NotExistsSRMEnabledDataCenter(Action<LoginResult> callback)
        {
            // The LoginResult is delivered through the callback, and the method itself returns
            // nothing.
            ExecuteService<LoginResult>("NotExistsSRMEnabledDataCenter", callback);
        }

        /// <summary>
        /// 是否允许手工输入数据中心登录
        /// </summary>
        public int GetIsLoginManualInputDC()
        {
            // The flag is returned as an int, exactly as typed in the call, not as a bool.
            return ExecuteService<int>("GetIsLoginManualInputDC");
        }

        /// <summary>
        /// 获取登录页面配置信息
        /// </summary>
        /// <param name="dbid"></param>
        /// <returns></returns>
        public JSONObject GetLoginTabInfo(string dbid)
        {
            // dbid is the only argument, and the JSONObject is handed back unchanged.
            return ExecuteService<JSONObject>("GetLoginTabInfo", dbid);
        }
    }
}
