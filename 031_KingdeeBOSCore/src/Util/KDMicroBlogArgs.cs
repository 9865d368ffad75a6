/*
 * Holds connection settings for a micro-blog web service and issues GET requests to it with HTTP
 * Basic authentication. Settings come from Load, which reads a JSONObject, or from Default, a
 * lazily built shared instance with empty URL and account. Named commands map through a static
 * table, filled by the first constructor call, to relative paths. A request URL is BaseUrl plus
 * that path plus a source query. GetData sends the request and wraps the raw response text in an
 * action object naming the command.
 */
using Kingdee.BOS.Configuation.EncryptConfiguration;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Kingdee.BOS.Core.Util
{
    public class KDMicroBlogArgs
    {
        public const string C_AuthKey = "Authorization";
        public const string C_MicroBlogSetting = "MicroblogSetting";

        /// <summary>
        /// Source and secret start from values read by key through EncryptConfigurationUtils. Load
        /// replaces them only when its JSON carries the matching keys.
        /// </summary>
        private string _secret = EncryptConfigurationUtils.GetValue("BAS_KDMICROBLOGARGS_SECRET");
        
        private string _source = EncryptConfigurationUtils.GetValue("BAS_KDMICROBLOGARGS_SOURCE");


        private String _lastMethod = "";
        private String _baseUrl = "";
        private String _account = "";
        private String _password = "";




        protected KDMicroBlogArgs()
        {

            // The command table is static, so the first instance fills it for all later ones. The
            // Count check keeps later constructions from rewriting it.
            if (commands.Count == 0)
            {
                commands["verifyinfo"] = "account/verify_credentials.json";
                commands["friendtimeline"] = "statuses/friends_timeline.json";

            }
        }
        

        public string GetSource()
        {

            return string.Format("source={0}", Source);
        }

        public String BaseUrl
        {
            get
            {
                return _baseUrl;
            }
            private set
            {
                _baseUrl = value;
            }
        }
        public string GetRegistionUrl()
        {
            String urlName = "";

            try
            {
                urlName = "http://" + new Uri(BaseUrl).Host + "/public";
            }
            catch
            {
                urlName = "";
            }

            return urlName;

        }

        public String Account
        {
            get
            {
                return _account;
            }
            private set
            {
                _account = value;
            }
        }

        public String Password
        {
            get
            {
                return _password;
            }
            private set
            {
                _password = value;
            }
        }
        
        public String Source
        {
            get
            {
                return _source;
            }
            private set
            {
                _source = value;
            }
        }

        public String Secret
        {
            get
            {
                return _secret;
            }
            private set
            {
                _secret = value;
            }
        }

        protected String GetAuth()
        {
            String AccoutAndPassword = Account + ":" + Password;
            // Credentials are joined as "account:password", UTF-8 encoded and Base64 encoded to
            // form the Basic authorization header value.
            String base64 = System.Text.Encoding.UTF8.GetBytes(AccoutAndPassword).ToBase64();
            return "Basic " + base64;
        }
        protected String GetReqUrl(String method, String subPaths)
        {


            System.Text.StringBuilder url = new System.Text.StringBuilder();
            url.Append(BaseUrl);

            url.Append(subPaths);
            url.Append(method);
            url.Append("?");
            url.Append(GetSource());
            return url.ToString();

        }
        protected String GetReqUrl(String key)
        {
            System.Text.StringBuilder url = new System.Text.StringBuilder();

            String paths = "";
            // An unknown command key leaves the builder empty, so "" is returned. GetWebReq then
            // treats that as "no request".
            if (commands.TryGetValue(key, out paths))
            {
                url.Append(BaseUrl);
                url.Append(paths);
                url.Append("?");
                url.Append(GetSource());
            }
            

            return url.ToString();

        }

        protected Dictionary<string, String> GetHeader()
        {
            return new Dictionary<string, String>() { { C_AuthKey, GetAuth() } };
        }
        private HttpWebRequest _webReq;
        protected HttpWebRequest GetWebReq(String method)
        {

            String u = GetReqUrl(method);
            // No request is built when the command is unknown or no account is set, which is the
            // case for Default. GetData then returns "".
            if (String.IsNullOrWhiteSpace(u) || String.IsNullOrWhiteSpace(Account))
            {
                return null;
            }
            _webReq = WebRequest.Create(u) as HttpWebRequest;
            _webReq.Method = "GET";
            // Timeout is 5000 ms. GetResponse below throws a WebException when it expires or when
            // the server returns an error status.
            _webReq.Timeout = 5000;
            _webReq.Headers[C_AuthKey] = GetAuth();
            _webReq.Headers["Pragma"] = "no-cache";
            _lastMethod = method;
            return _webReq;
        }

        private static KDMicroBlogArgs _def = null;
        static Dictionary<String, String> commands = new Dictionary<string, string>();
        static public KDMicroBlogArgs Default
        {
            get
            {
                // Created on first access and reused afterwards. Its URL and account stay empty
                // because it never passes through Load.
                if (_def == null)
                {
                    _def = new KDMicroBlogArgs();
                }
                return _def;
            }
        }
        static public KDMicroBlogArgs Load(JSONObject data)
        {

            // The private setters can be used here because this code is inside the class. Missing
            // keys are passed through as whatever GetString returns for them.
            KDMicroBlogArgs ar = new KDMicroBlogArgs() { 
                BaseUrl = data.GetString("baseUrl"),
                Account= data.GetString("account"),
                Password = data.GetString("password")
                
            };

            if (data.ContainsKey("source")) {
                ar.Source = data.GetString("source");
            }

            if (data.ContainsKey("secret")) {
                ar.Secret = data.GetString("secret");
            }

            return ar;
        }

        public string GetData(string method)
        {
            HttpWebRequest hr = GetWebReq(method);
            if (hr == null) {
                return "";
            }
            Stream responseSteam = hr.GetResponse().GetResponseStream();
            System.Text.Encoding coding = System.Text.Encoding.GetEncoding("UTF-8");
            StreamReader sr = new StreamReader(responseSteam, coding);

            String rsp = sr.ReadToEnd();
            // The response is inserted verbatim as the params value, so it must itself be a JSON
            // value for the combined text to parse. For the command "verifyinfo" the result reads
            // { actionname:'verifyinfo',params:<response>,noUpdTimeOut:true}.
            String json = "{ actionname:'" + method + "',params:" + rsp + ",noUpdTimeOut:true}";
            
            return json;
        }
    }
}
