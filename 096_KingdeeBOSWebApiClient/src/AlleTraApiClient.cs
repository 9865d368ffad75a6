using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Kingdee.BOS.WebApi.Client
{
    /// <summary>
    /// Client of the web application's Web API services (002 Kingdee.BOS.WebApi.ServicesStub):
    /// each call is a form POST to "&lt;serverUrl&gt;&lt;Service.Type.Name&gt;.&lt;Method&gt;.common.kdsvc" with the
    /// arguments as the JSON array "parameters"; the answer is returned as the service's JSON text.
    /// The session cookie of the login is kept and sent with every later call.
    /// </summary>
    public class AlleTraApiClient
    {
        private const string AuthService = "Kingdee.BOS.WebApi.ServicesStub.AuthService";

        private const string DynamicFormService = "Kingdee.BOS.WebApi.ServicesStub.DynamicForgaldeRo";

        private readonly string serverUrl;

        private readonly CookieContainer cookies = new CookieContainer();

        public AlleTraApiClient(string serverUrl)
        {
            this.serverUrl = serverUrl.EndsWith("/") ? serverUrl : serverUrl + "/";
        }

        /// <summary>Logs in to the data centre; the answer holds LoginResultType (1 = success).</summary>
        public string ValidateLogin(string acctID, string username, string password, int lcid)
        {
            return this.Execute(AuthService + ".ValidateUser", acctID, username, password, lcid);
        }

        /// <summary>Saves one bill of the form from its JSON data.</summary>
        public string Save(string formid, string data)
        {
            return this.Execute(DynamicFormService + ".Save", formid, data);
        }

        /// <summary>Saves several bills of the form from their JSON data.</summary>
        public string BatchSave(string formid, string data)
        {
            return this.Execute(DynamicFormService + ".BatchSave", formid, data);
        }

        private string Execute(string serviceName, params object[] args)
        {
            string parameters = new JArray(args).ToString(Formatting.None);
            string body = "format=1&rid=" + Guid.NewGuid().ToString("N") + "&parameters=" + Uri.EscapeDataString(parameters);
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(this.serverUrl + serviceName + ".common.kdsvc");
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
            request.CookieContainer = this.cookies;
            request.ContentLength = bytes.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                // A service fault still answers with its JSON text.
                response = (HttpWebResponse)ex.Response;
            }
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
