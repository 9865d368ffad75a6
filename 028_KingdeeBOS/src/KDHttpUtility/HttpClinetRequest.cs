/*
 * Wraps HttpWebRequest to send GET or POST requests and return the response body as a string. One
 * instance keeps its headers and cookies across calls. Every Get, Post and Request overload ends
 * in the seven-argument Request, which builds the request through CreateRequest, applies headers,
 * timeouts and content type, writes any POST body and reads the reply. Headers added with
 * AddHeader stay until ClearHeader is called. A WebException becomes a returned string holding the
 * server's error body or the exception message, so callers cannot tell failure from success by the
 * return type.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Text;
using System.Collections.Specialized;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
 
namespace Kingdee.BOS.KDHttpUtility
{
    /// <summary>
    /// HTTP请求——http/https
    /// </summary>
    public class HttpClinetRequest :IDisposable
    {
        #region Properties
        /// <summary>
        /// Copied into every request that Request builds; NameValueCollection.Add appends, so
        /// adding one key twice keeps both values.
        /// </summary>
        private NameValueCollection _Headers;
        public System.Net.CookieContainer CookieContainer { get; set; }
        public bool KeepAlive { get; set; }
        /// <summary>
        /// Used only as ReadWriteTimeout in milliseconds; the connect and response Timeout is fixed
        /// separately in Request.
        /// </summary>
        public int Timeout { get; set; }
        public string Host { get; set; }
        #endregion

        /// <summary>
        /// Defaults the read/write timeout to 30000 ms, which is 30 seconds.
        /// </summary>
        public HttpClinetRequest() : this(30000)
        {

        }

        public HttpClinetRequest(int timeout)
        {
            this._Headers = new NameValueCollection();
            KeepAlive = true;
            CookieContainer = new CookieContainer();
            Timeout = timeout;
        }

        public void AddHeader(string  key,string  value)
        {
            this._Headers.Add(key, value);
        } 
 

        /// <summary>
        /// Certificate callback that accepts a server certificate only when no SSL policy error was
        /// reported.
        /// </summary>
        public static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None; //仅接受校验通过的证书
        }
        /// <summary>
        /// 清空所有的头信息
        /// </summary>
        public void ClearHeader()
        {
            this._Headers.Clear();
        }
        /// <summary>
        /// 创建HttpWebRequest对象
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private static HttpWebRequest CreateRequest(string url)
        {
            HttpWebRequest request = null;
            // Matches the text "https" anywhere in the URL, not just in the scheme.
            if (url.Contains("https"))
            {
                // ServicePointManager's callback is process-wide, so this affects every later
                // HTTPS request in the AppDomain, not only this one.
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);

                request = WebRequest.Create(url) as HttpWebRequest;
                request.ProtocolVersion = HttpVersion.Version11;
                return request;
            }
            else
            {
                return WebRequest.Create(url) as HttpWebRequest;
            }
        }
        /// <summary>
        /// Has no body, so disposing releases nothing the instance holds.
        /// </summary>
        public void Dispose()
        {
            
        }
        public string Get(string url, string data, Encoding encoding, string contentType)
        {
            return this.Request(url, Method.GET, data,encoding, contentType);
        }
        public string Get(string url,string referer, string data, Encoding encoding, string contentType )
        {
            return this.Request(url, referer,Method.GET, data, encoding, contentType);
        }
        public string Post(string url, string data, Encoding encoding, string contentType)
        {
            return this.Request(url, Method.POST, data, encoding, contentType);
        }
        public string Post(string url, string refer, string data, Encoding encoding, string contentType)
        {
            return this.Request(url,refer, Method.POST, data, encoding, contentType);
        }
        public String Request(String url, Method method, NameValueCollection nvc, Encoding encoding ) 
        {
            string _url = url;
            // The encoded parameters are built for both methods; for GET they go into the URL, and
            // they are also passed on as data, which the final Request writes only for POST.
            String _parametes = RequestUtility.NameValueCollectionToString(nvc, encoding);
            if (method == Method.GET && nvc.Count > 0)
            {
                // Joins with "&" when the URL already has a '?' past index 0, otherwise with "?";
                // for example "a/b?x=1" takes "&" and "a/b" takes "?".
                _url = string.Format("{0}{1}{2}", url,
                    url.IndexOf('?') > 0 ? "&" : "?",
                    _parametes);
            }

            return Request(_url, method, _parametes, encoding );
        }
        public String Request(String url, Method method, String data, Encoding encoding ) 
        {
            // The default form content type is applied only when the method is POST.
            return Request(url, method, data, encoding,  "application/x-www-form-urlencoded;charset=utf-8");
        }
        public String Request(String url, Method method, String data, Encoding encoding, String contentType)
        {
            return Request(url, string.Empty, method, data, encoding, contentType);
        }
        public String Request(String url,string referer, Method method, String data, Encoding encoding,String contentType, Action<Stream> streamaction=null)
        {
            //创建请求對象
             
            HttpWebRequest request = CreateRequest(url);
            // A connection group per managed thread gives each thread its own connections to a
            // host instead of one shared pool.
            request.ConnectionGroupName = Thread.CurrentThread.ManagedThreadId.ToString();
            request.ReadWriteTimeout = this.Timeout;
            
            // Hard-coded to 300000 ms (5 minutes); this limits GetResponse and GetRequestStream no
            // matter what value the instance's Timeout holds.
            request.Timeout =300000;
            // The enum name becomes the HTTP verb, so Method.None would send the verb "None".
            request.Method = method.ToString();
            request.UserAgent = "Mozilla/5.0 (Windows NT 6.1) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/37.0.2062.124 Safari/537.36)";
            request.CookieContainer = this.CookieContainer;
			request.Referer=referer;
			request.Accept="application/json, text/javascript, */*; q=0.01";
            // Copies every stored header; WebHeaderCollection throws ArgumentException for
            // restricted headers such as Content-Type, so those cannot go through AddHeader.
            request.Headers.Add(this._Headers);
            if (method == Method.POST)
            {
                // A null or empty contentType falls back to form encoding without a charset.
                if (!string.IsNullOrEmpty(contentType))
                    request.ContentType = contentType;
                else
                    request.ContentType = "application/x-www-form-urlencoded";
            }
            request.SendChunked = false;
            request.KeepAlive = true;
            // Turns off Expect: 100-continue so the body is sent at once. The ServicePoint is
            // shared per endpoint, so the raised connection limit also applies to other requests
            // to the same host.
            request.ServicePoint.Expect100Continue = false;
            request.ServicePoint.ConnectionLimit = 32767;
            //参数
            byte[] b2 = null;
            //POST
            if (method == Method.POST)
            {
                // Null or empty data sends a POST with Content-Length 0, and no request stream is
                // opened.
                if (!String.IsNullOrEmpty(data))
                {
                    
                    // encoding must not be null here, nor on the success read path, where
                    // StreamReader requires it.
                    byte[] b1 = encoding.GetBytes(data);

                    // With SendChunked off, the length must be set before GetRequestStream. It
                    // counts bytes, not characters, so one Chinese character in UTF-8 adds 3.
                    request.ContentLength = b1.Length + (b2 == null ? 0 : b2.Length);
                    
                    using (Stream writer = request.GetRequestStream())
                    {
                        writer.Write(b1, 0, b1.Length);
                        if (b2 != null) { writer.Write(b2, 0, b2.Length); }
                        writer.Flush();
                        writer.Close();
                    }
                    
                }
                else
                    request.ContentLength = 0;
            }

            string strExceptionMessage = string.Empty;

            try
            {
                using (WebResponse response = request.GetResponse())
                using (response)
                {
                    //获取CookieContainer
                    this.CookieContainer = request.CookieContainer;
                    // When streamaction is given, the caller reads the raw body and the method
                    // returns an empty string; the stream is closed as soon as the action returns.
                    if(streamaction!=null)
                    {
                        using (Stream stream = response.GetResponseStream())
                        {
                            streamaction(stream);
                            return "";
                        }
                    }else
                    {
                        // Decodes with the caller's encoding and ignores any charset in the
                        // response headers.
                        using (var st = new StreamReader(response.GetResponseStream(), encoding))
                        {
                            return st.ReadToEnd();
                        }
                    }
                    
                }

            }
            catch (WebException ex)
            {
                //微软构建的Exception处理机制是这样的：当client端发送消息，server端处理结果返回错误状态，那么client端工作pipe内部会产生exception
                //一般server会返回状态码，400,401,500
                strExceptionMessage = ex.Message;

                // ex.Response is null for failures with no reply, such as a timeout or
                // name-resolution error, and then only ex.Message is returned.
                using (WebResponse wr = ex.Response)
                {
                    //wr采用HttpWebResponse强类型更易处理，但是HttpWebResponse在返回状态不是2XX的时候，会报错，所以需要自己解析错误的返回信息
                    if (wr != null)
                    {
                        HttpWebResponse r = (HttpWebResponse)wr;
                        using (Stream sm = wr.GetResponseStream())
                        {
                            // No encoding is passed, so the error body is read as UTF-8 rather
                            // than with the caller's encoding.
                            using (StreamReader sr = new StreamReader(sm))
                            {
                                strExceptionMessage = sr.ReadToEnd();
                            }
                        }
                    }
                }

                // Only WebException is caught; any other exception reaches the caller.
                return strExceptionMessage;
            }
        }
 
   


        /// <summary>
        /// 设置
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool SetAllowUnsafeHeaderParsing(bool value)
        {
            // Get the assembly that contains the internal class
            Assembly aNetAssembly = Assembly.GetAssembly(typeof(System.Net.Configuration.SettingsSection));
            // Reaches a private framework setting through reflection. Returns true only when the
            // assembly, the internal type, its static instance and the field are all found and the
            // field is set; if any lookup yields null it returns false and changes nothing.
            if (aNetAssembly != null)
            {
                // Use the assembly in order to get the internal type for the internal class
                Type aSettingsType = aNetAssembly.GetType("System.Net.Configuration.SettingsSectionInternal");
                if (aSettingsType != null)
                {
                    // Use the internal static property to get an instance of the internal settings class.
                    // If the static instance isn't created already invoking the property will create it for us.
                    object anInstance = aSettingsType.InvokeMember("Section",
                    BindingFlags.Static | BindingFlags.GetProperty | BindingFlags.NonPublic, null, null, new object[] { });

                    if (anInstance != null)
                    {
                        // Locate the private bool field that tells the framework if unsafe header parsing is allowed
                        FieldInfo aUseUnsafeHeaderParsing = aSettingsType.GetField("useUnsafeHeaderParsing", BindingFlags.NonPublic | BindingFlags.Instance);
                        if (aUseUnsafeHeaderParsing != null)
                        {
                            // The instance is the static settings section, so the new value
                            // applies to all later response parsing in the AppDomain.
                            aUseUnsafeHeaderParsing.SetValue(anInstance, value);
                            return true;
                        }

                    }
                }
            }
            return false;
        }

        /// <summary>
        /// None is the first member, so default(Method) is None, and a request made with it skips
        /// both the POST body and the POST content type.
        /// </summary>
        public enum Method
        {
            None,
            /// <summary>
            /// 执行get方式
            /// </summary>
            GET,
            /// <summary>
            /// 执行POST方式
            /// </summary>
            POST
        }

    }
}
