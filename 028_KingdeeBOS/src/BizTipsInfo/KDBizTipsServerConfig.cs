/*
 * Loads and describes how this server connects to a remote business-tips center. GetServerConfig
 * rebuilds an instance from configuration on every call, either from key/value settings or from a
 * single JSON app setting, and falls back to the defaults. GetLoginInfo turns AuthSign back into a
 * LoginInfo, and GetRemoteBizTipsCenterAuthSign produces that encoded string. A process-wide
 * static failure flag, set through SetFlagServerFailure, is shared by every instance and forces
 * ByClient to true.
 */
using Kingdee.BOS.Authentication;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace Kingdee.BOS.BizTipsInfo
{
    [Serializable]
    [DataContract]
    public class KDBizTipsServerConfig
    {
        /// <summary>
        /// 加密标记。如果验证秘钥是加密的，就在前面增加此标记
        /// </summary>
        public const string C_Encrypt_Flag = "ec:";

        /// <summary>
        /// The flag is static, so one connection failure affects every config instance in the
        /// process until it is reset by SetFlagServerFailure(false).
        /// </summary>
        static bool ServerConnectedFailure = false;

        public static void SetFlagServerFailure(bool failure = true)
        {
            ServerConnectedFailure = failure;
        }

        public static bool IsTipsCenterFailure()
        {
            return ServerConnectedFailure;
        }

        public KDBizTipsServerConfig()
        {
            this.SignType = "HTMLSimpleSign";
            this.Enabled = true;
        }

        /// <summary>
        /// 业务提示过时失效代码
        /// </summary>
        [DataMember]
        public int ObsoleteDays
        {
            get;
            set;
        }
        /// <summary>
        /// 业务提示中心服务地址
        /// </summary>
        [DataMember]
        public string TipsCenterUrl
        {
            get;
            set;
        }

        /// <summary>
        /// 数据中心标识
        /// </summary>
        [DataMember]
        public string AcctNumber
        {
            get;
            set;
        }

        [DataMember]
        public bool AutoDownload
        {
            get
            {
                return _autoDownload;
            }
            set
            {
                _autoDownload = value;
            }
        }

        private bool _autoDownload = true;

        /// <summary>
        /// 验证密钥-- json
        /// </summary>
        [DataMember]
        public string AuthSign
        {
            get;
            set;
        }
        /// <summary>
        /// 提示签名值
        /// </summary>
        [DataMember]
        public string SignType
        {
            get;
            set;
        }

        private bool _isCenter = false;

        /// <summary>
        /// 是否具备提示数据库能力
        /// </summary>
        [DataMember]
        public bool IsCenter
        {
            get
            {
                return this._isCenter;
            }
            set
            {
                this._isCenter = value;
            }
        }

        private bool _centerEnabled = false;

        /// <summary>
        /// 是否允许连接
        /// </summary>
        [DataMember]
        public bool CenterEnabled
        {
            get
            {
                // The effective value needs the stored flag and Enabled, and needs IsCenter to be
                // false. For example, IsCenter = true always reads as false here. Because
                // serialisation reads this getter, the combined value is what gets written out.
                return this._centerEnabled && this.Enabled && !this.IsCenter;
            }
            set
            {
                this._centerEnabled = value;
            }
        }

        private bool _enabled = true;

        /// <summary>
        /// 是否允许连接
        /// </summary>
        [DataMember]
        public bool Enabled
        {
            get
            {
                return this._enabled;
            }
            set
            {
                this._enabled = value;
            }
        }

        private bool _byClient = false;

        /// <summary>
        /// 是否由客户端提交
        /// </summary>
        [DataMember]
        public bool ByClient
        {
            get
            {
                // Reads true while the static failure flag is set, whatever value was stored.
                return this._byClient || ServerConnectedFailure;
            }
            set
            {
                this._byClient = value;
            }
        }

        /// <summary>
        /// Never returns null. A blank AuthSign, a decode error or a deserialisation error all
        /// produce an empty LoginInfo, and errors are only logged at Info level.
        /// </summary>
        public LoginInfo GetLoginInfo()
        {
            LoginInfo loginInfo = null;
            string signJSON = this.AuthSign;
            if (!string.IsNullOrWhiteSpace(signJSON))
            {
                try
                {
                    // Strings carrying the "ec:" prefix are decoded in reverse order of
                    // GetRemoteBizTipsCenterAuthSign: base64-decode, remove the signature, then
                    // base64-decode again. Strings without the prefix are deserialised directly as
                    // JSON.
                    if (signJSON.StartsWith(KDBizTipsServerConfig.C_Encrypt_Flag))
                    {
                        signJSON = signJSON.Substring(KDBizTipsServerConfig.C_Encrypt_Flag.Length);
                        signJSON = Encoding.UTF8.GetString(signJSON.Base64ToBytes());
                        signJSON = LoginInfoUtils.GetUnsigned(signJSON);
                        signJSON = Encoding.UTF8.GetString(signJSON.Base64ToBytes());
                    }

                    loginInfo = KDObjectConverter.DeserializeObject<LoginInfo>(signJSON);
                    // Assigned after deserialisation, so any ClientInfo carried in the JSON is
                    // replaced. If deserialisation returned null, this assignment throws, the
                    // exception is caught, and the empty fallback below is used.
                    loginInfo.ClientInfo = new ClientInfo()
                    {
                        ClientType = ClientType.WebApi,
                        IpAddress = "App Server",
                        MacAddress = "App Server"
                    };
                }
                catch (Exception ex)
                {
                    Logger.Info("Kingdee.BOS", string.Format("KDBizTipsServerConfig.GetLoginInfo() {0}.\r\n", ex.Message));
                }
            }

            if (loginInfo == null)
            {
                loginInfo = new LoginInfo();
            }
            return loginInfo;
        }

        public static KDBizTipsServerConfig GetServerConfig()
        {
            KDBizTipsServerConfig tipsConfig = null;
            try
            {
                string cfgJson = string.Empty;

                // Separate key/value settings take precedence. They are copied into one JSON
                // object so that both sources go through the same deserialisation.
                var cfgItems = KDConfiguration.Current.GetBizTipsServerSetting();
                if (cfgItems.Count() > 0)
                {
                    JSONObject jsonObj = new JSONObject();
                    foreach (var multiCfgItem in cfgItems)
                    {
                        jsonObj[multiCfgItem.Key] = multiCfgItem.Value;
                    }
                    cfgJson = jsonObj.ToJSONString();
                }
                else
                {
                    cfgJson = KDConfiguration.Current.GetAppSettingItemValue("BizTipsServerConfig");
                }

                if (!string.IsNullOrWhiteSpace(cfgJson))
                {
                    tipsConfig = KDObjectConverter.DeserializeObject<KDBizTipsServerConfig>(cfgJson);
                }
            }
            catch (Exception ex)
            {
                Logger.Info("BOS", string.Format("Kingdee.BOS.BizTipsInfo.KDBizTipsServerConfig.GetServerConfig()-{0}", ex.Message));
            }

            // Missing or invalid configuration yields the constructor defaults: Enabled true,
            // AutoDownload true and SignType "HTMLSimpleSign".
            if (tipsConfig == null)
            {
                tipsConfig = new KDBizTipsServerConfig();
            }

            return tipsConfig;
        }

        /// <summary>
        /// 远程中心认证串
        /// </summary>
        /// <param name="dbId"></param>
        /// <param name="userName"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public static string GetRemoteBizTipsCenterAuthSign(string dbId, string userName, string pwd)
        {
            // The password is stored with PasswordIsEncrypted = false. The result is protected
            // only by the signing and base64 steps below.
            var jObj = new JSONObject();
            jObj["AcctID"] = dbId;
            jObj["Username"] = userName;
            jObj["Password"] = pwd;
            jObj["AuthenticateType"] = (int)Authentication.AuthenticateType.Password;
            jObj["PasswordIsEncrypted"] = false;

            var jsonStr = jObj.ToJSONString();
            var base64Json = Encoding.UTF8.GetBytes(jsonStr).ToBase64(); ;
            var sigInfo = LoginInfoUtils.GetSigned(base64Json);
            var base64SignedInfo = Encoding.UTF8.GetBytes(sigInfo).ToBase64();
            // The literal "ec:" equals C_Encrypt_Flag, which lets GetLoginInfo detect and decode
            // this form.
            var finalInfo = string.Format("ec:{0}", base64SignedInfo);

            return finalInfo;
        }
    }
}
