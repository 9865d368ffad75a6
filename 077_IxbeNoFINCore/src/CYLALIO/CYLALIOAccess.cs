/*
 * Sends bill and bill-entry state changes to a remote service over HTTP. Each send method first
 * calls Login, which reads connection settings through StaffServiceHelper, builds a new HttpClient
 * and logs in. Only when that login result carries no error does the method serialize its list to
 * JSON, put it into a query string and send the request. Because Login replaces the client and
 * settings on every call, one instance logs in again for each send. Progress and results are
 * written through Logger.Error under the "CN" category.
 */
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.Common.BusinessEntity;
using IxbeNo.BD.ServiceHelper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace IxbeNo.FIN.Core.CYLALIO
{
    /// <summary>
    /// Until Login runs, only the Context from the constructor is set; the client and settings
    /// fields are filled in by Login.
    /// </summary>
    public class CYLALIOAccess
    {

        /// <summary>
        /// http请求对象
        /// </summary>
        private HttpClient _httpclinet;
        /// <summary>
        /// s-hr地址
        /// </summary>
        string cylalioUrl;
        /// <summary>
        /// s-hr用户
        /// </summary>
        private string _cylalioUser;
        /// <summary>
        /// s-hr授权码
        /// </summary>
        private string _cylalioSecure;
        /// <summary>
        /// s-hr登录失效时间
        /// </summary>
        private int _cylalioTime;
        /// <summary>
        /// 上下文
        /// </summary>
        Context Context;
        /// <summary>
        /// 单次同步数量
        /// </summary>
        private int singleZise = 100;
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="ctx"></param>
        public CYLALIOAccess(Context ctx)
        {
            this.Context = ctx;
        }

        /// <summary>
        /// 登录s-hr，对http对象初始化
        /// </summary>
        /// <returns></returns>
        public RequestResult Login()
        {
            // Settings are loaded again with the fixed argument 1 on every login and copied into
            // the fields.
            CylalioSettingInfo cylalioSettingInfo = StaffServiceHelper.GetCylalioSettingInfo(Context, 1);
            this.cylalioUrl = cylalioSettingInfo.Url;
            this._cylalioUser = cylalioSettingInfo.UserName;
            this._cylalioTime = cylalioSettingInfo.ExpireTime;
            this._cylalioSecure = cylalioSettingInfo.Secret;
            this.singleZise = cylalioSettingInfo.SyncCount;
            // A configured sync count of 0 falls back to 200; for example, 0 becomes 200 while 50
            // stays 50.
            if (singleZise == 0)
            {
                singleZise = 200;
            }
            // A fresh client is created on each login, so any earlier session state on the old
            // client is dropped.
            this._httpclinet = new HttpClient();
            _httpclinet.Url = this.cylalioUrl;
            // The secret is written as asterisks, while the user and expire time are logged in
            // clear.
            Logger.Error("CN", string.Format("SendStatusToCylalio：登陆shr,user:{0},secure:{1},time:{2}", this._cylalioUser, "******",
                this._cylalioTime), new Exception());
            RequestResult value = this._httpclinet.Login(this._cylalioUser, this._cylalioSecure, this._cylalioTime, cylalioSettingInfo.IsPost);
            // Only the logging here matters; callers judge success from value.IsError alone, not
            // from this method's return value.
            DealWithLoginResult(value);
            if (!value.IsError)
            {
                Logger.Error("CN", string.Format("SendStatusToCylalio：登陆shr,结果为：{0}",
                !value.IsError), new Exception());
            }
            else
            {
                Logger.Error("CN", string.Format("SendStatusToCylalio：登陆shr,结果为：{0}",
                !value.IsError+";" + value.Content), new Exception());
            }

            return value;
        }
        /// <summary>
        /// On a request error, logs localized troubleshooting hints followed by the raw response.
        /// Otherwise it asks the client to parse the login response and returns false when that
        /// yields a non-empty message. It returns true only when there is no error and the parsed
        /// text is empty.
        /// </summary>
        private bool DealWithLoginResult(RequestResult requestResult)
        {
            if (requestResult.IsError)
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.AppendLine(ResManager.LoadKDString("1. 请确保网络正常，且务必支持POST请求（可联系网络管理员协助检查）", "001005000007236", SubSystemType.FINA, new object[0]));
                stringBuilder.AppendLine(ResManager.LoadKDString("2. 请检查修复s-HR登录接口问题（可联系s-HR系统管理员或者s-HR服务支持人员协助）", "001005000007241", SubSystemType.FINA, new object[0]));
                stringBuilder.AppendLine(ResManager.LoadKDString("3.当前星空版本与s-HR版本不匹配，建议升级s-HR版本，对于部分s-HR版本，需更新s-HR对应临时补丁，请与s-HR沟通（可联系s-HR系统管理员或者s-HR服务支持人员协助）", "001005000008966", SubSystemType.FINA, new object[0]));
                stringBuilder.AppendLine(ResManager.LoadKDString("s-HR抛出异常如下：", "001005000007238", SubSystemType.FINA, new object[0]));
                stringBuilder.AppendLine(requestResult.Content);
                Logger.Error("CN", string.Format("SendStatusToCylalio：登陆shr,结果为：{0}",
                    stringBuilder.ToString()), new Exception());
            }
            else
            {
                string text = _httpclinet.ParseLoginResult(requestResult);
                if (!string.IsNullOrEmpty(text))
                {
                    Logger.Error("CN", string.Format("SendStatusToCylalio：登陆shr,结果为：{0}",
                    text), new Exception());
                    return false;
                }
            }
            return !requestResult.IsError;
        }

        /// <summary>
        /// Sends the states of whole bills by passing the JSON list as billInfo to the
        /// updateBillState service, on a path relative to the URL set in Login.
        /// </summary>
        public RequestResult SendBillStatus(List<CYLALIOBillInfo> infos)
        {
            Logger.Error("CN", string.Format("SendStatusToCylalio：发送单据状态：{0}",
                    JsonConvert.SerializeObject(infos)), new Exception());
            // Login must come first because it creates _httpclinet; when it fails, its result is
            // returned and nothing is sent.
            RequestResult result = this.Login();
            if (result.IsError)
            {
                Logger.Error("CN", string.Format("SendStatusToCylalio：发送明细状态：{0}",
                    JsonConvert.SerializeObject(infos)), new Exception());
                return result;
            }
            JSONObject json = new JSONObject();
            // For example, one bill with billId "B1" and state "A" gives
            // billInfo=[{"billId":"B1","state":"A"}].
            string url = string.Format("cylalio/msf/service.do?method=callService&serviceName=updateBillState&billInfo={0}",
                    JsonConvert.SerializeObject(infos));
            Logger.Error("CN", string.Format("SendStatusToCylalio：发送单据状态,url：{0}",url), new Exception());
            result = this._httpclinet.SysncRequest(url, "");
            Logger.Error("CN", string.Format("SendStatusToCylalio：发送单据状态,结果为：{0}",
                !result.IsError+";" + result.Content), new Exception());
            return result;
        }

        /// <summary>
        /// Follows the same flow as SendBillStatus, but sends entry-level states as billEntryInfo
        /// to the updateBillEntryState service.
        /// </summary>
        public RequestResult SendBillEntryStatus(List<CYLALIOBillEntryInfo> infos)
        {
            JSONObject json = new JSONObject();
            Logger.Error("CN", string.Format("SendStatusToCylalio：发送明细状态：{0}",
                    JsonConvert.SerializeObject(infos)), new Exception());
            RequestResult result = this.Login();
            if (result.IsError)
            {
                Logger.Error("CN", string.Format("SendStatusToCylalio：发送明细状态：{0}",
                    JsonConvert.SerializeObject(infos)), new Exception());
                return result;
            }
            string url = string.Format("cylalio/msf/service.do?method=callService&serviceName=updateBillEntryState&billEntryInfo={0}",
                    JsonConvert.SerializeObject(infos));
            Logger.Error("CN", string.Format("SendStatusToCylalio：发送明细状态,url：{0}",url), new Exception());
            result = this._httpclinet.SysncRequest(url, "");
            Logger.Error("CN", string.Format("SendStatusToCylalio：发送明细状态,结果为：{0}",
                !result.IsError + ";" + result.Content), new Exception());
            return result;
        }
    }

    /// <summary>
    /// The property names are written unchanged as JSON keys in the request, so renaming them
    /// changes the payload the service receives.
    /// </summary>
    public class CYLALIOBillInfo
    {
        public string billId {get; set; }
        public string state { get; set; }
    }

    public class CYLALIOBillEntryInfo
    {
        public string entryId { get; set; }
        public string state { get; set; }
    }

    public class CylalioResult
    {
        public bool isSuccess { get; set; }
        public string entryId { get; set; }
        public string message { get; set; }
    }

}
