/*
 * Client-side plumbing for calling kdsvc services over HTTP, built around static state shared by
 * the whole process. ClientSession keeps the current and previous session and raises events when
 * the session id changes or a timeout is signalled. KDBaseRequest and KDServiceRequest describe
 * one call: a URL built from the host, service and method names, arguments keyed "ap0", "ap1" and
 * so on, and helpers that pull a method name and page id out of those arguments.
 * KDSecureCookieManager keeps cookie values per host authority and builds a fresh CookieContainer
 * for each HttpWebRequest, adding third-party cookies kept from earlier responses.
 * KDStickHeaderManager carries selected response headers per target server into later requests,
 * applies a handshake config header to SerializerManager and PelvaRa switches, and tracks when
 * each site last shook hands.
 */
namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Configuration;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.Web;
    using Kingdee.BOS;
    using Kingdee.BOS.JSON;
    using Kingdee.BOS.Util;

    /// <summary>
    /// All session state is static, so one current session exists per process or app domain;
    /// instances only carry a session id and token.
    /// </summary>
    public class ClientSession
    {
        /// <summary>
        /// Previous session, filled from current by NewSession just before current is replaced; it
        /// is what NewSessionArgs reports as LastSession.
        /// </summary>
        private static ClientSession last;

        private static ClientSession current;

        /// <summary>
        /// Lock object held only while NewSession swaps last and current, so the two assignments
        /// happen as one step.
        /// </summary>
        private static object sync = new object();

        /// <summary>
        /// Starts as the time the type is first initialized.
        /// </summary>
        public static DateTime LastAccessTimeForCheck = DateTime.Now;

        private static EventHandler<NewSessionArgs> newSessionHandler;

        private static EventHandler<IDETimeOutArgs> timeOutHandler;

        /// <summary>
        /// Public hook that takes IDETimeOutCheckArgs, which carry a method name, and returns a
        /// flag.
        /// </summary>
        public static Func<IDETimeOutCheckArgs, bool> IDETimeOutCheckFunc;
        public static string AWSELB
        {
            get;
            set;
        }

        public static Context CurrentContext
        {
            get;
            set;
        }

        public static ClientSession Current
        {
            get
            {
                return current;
            }
        }

        public string SessionId
        {
            get;
            private set;
        }

        public string Token
        {
            get;
            private set;
        }

        /// <summary>
        /// Lock-free add and remove: read the delegate, build a combined or reduced copy, and swap
        /// it in with CompareExchange, so concurrent subscribers on other threads are not lost.
        /// </summary>
        public static event EventHandler<NewSessionArgs> OnNewSession
        {
            add
            {
                EventHandler<NewSessionArgs> eventHandler = newSessionHandler;
                EventHandler<NewSessionArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<NewSessionArgs> newSessionHandlers = (EventHandler<NewSessionArgs>)Delegate.Combine(eventHandler2, value);
                    // CompareExchange returns the value it found; if another thread changed the
                    // field since eventHandler2 was read, the loop runs again from that newer
                    // delegate.
                    eventHandler = Interlocked.CompareExchange(ref newSessionHandler, newSessionHandlers, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler<NewSessionArgs> eventHandler = newSessionHandler;
                EventHandler<NewSessionArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<NewSessionArgs> newSessionHandlers = (EventHandler<NewSessionArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref newSessionHandler, newSessionHandlers, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        public static Context LastContext
        {
            get;
            set;
        }

        /// <summary>
        /// Same compare-and-swap pattern as OnNewSession, applied to the timeout delegate.
        /// </summary>
        public static event EventHandler<IDETimeOutArgs> OnTimeOut
        {
            add
            {
                EventHandler<IDETimeOutArgs> eventHandler = timeOutHandler;
                EventHandler<IDETimeOutArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<IDETimeOutArgs> newTimeOutHandlers = (EventHandler<IDETimeOutArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref timeOutHandler, newTimeOutHandlers, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler<IDETimeOutArgs> eventHandler = timeOutHandler;
                EventHandler<IDETimeOutArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<IDETimeOutArgs> newTimeOutHandlers = (EventHandler<IDETimeOutArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref timeOutHandler, newTimeOutHandlers, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Internal so sessions are created through NewSession; Token is left null by this
        /// constructor.
        /// </summary>
        internal ClientSession(string sessionId)
        {
            this.SessionId = sessionId;
        }

        /// <summary>
        /// Rotates current into last and creates a new current, then raises OnNewSession only when
        /// a previous session exists with a different id. Example: NewSession("A") first gives last
        /// null and no event; NewSession("B") gives last A and fires (A, B); a further
        /// NewSession("B") compares B with B and fires nothing.
        /// </summary>
        internal static void NewSession(string sessionId)
        {
            bool flag = false;
            object obj;
            // Monitor.Enter with a ref flag is the expanded form of a lock statement; the flag
            // records whether the lock was taken so finally exits only when it is held.
            System.Threading.Monitor.Enter(obj = ClientSession.sync, ref flag);
            try
            {
                ClientSession.last = ClientSession.current;
                ClientSession.current = new ClientSession(sessionId);
            }
            finally
            {
                if (flag)
                {
                    System.Threading.Monitor.Exit(obj);
                }
            }
            // The double negative reads: return when there is no previous session or the ids are
            // equal.
            if (ClientSession.last == null || !(ClientSession.last.SessionId != ClientSession.current.SessionId))
            {
                return;
            }
            // Copying the handler to a local means a concurrent unsubscribe between the null check
            // and the call cannot leave a null delegate to invoke.
            EventHandler<NewSessionArgs> eventHandler = newSessionHandler;
            if (eventHandler != null)
            {
                // Sender is null because the event is static and has no instance to report.
                eventHandler(null, new NewSessionArgs(ClientSession.last, ClientSession.current));
            }
        }

        /// <summary>
        /// Raises OnTimeOut with empty args; with no subscribers this does nothing.
        /// </summary>
        internal static void TimeOut()
        {
            EventHandler<IDETimeOutArgs> eventHandler = timeOutHandler;
            if (eventHandler != null)
            {
                eventHandler(null, new IDETimeOutArgs());
            }
        }
    }

    /// <summary>
    /// Pairs the replaced session with the new one; built only inside this assembly, by
    /// ClientSession.NewSession.
    /// </summary>
    public class NewSessionArgs : EventArgs
    {
        public ClientSession LastSession
        {
            get;
            private set;
        }

        public ClientSession NewSession
        {
            get;
            private set;
        }

        internal NewSessionArgs(ClientSession last, ClientSession current)
        {
            this.LastSession = last;
            this.NewSession = current;
        }
    }

    /// <summary>
    /// Carries the method name passed to IDETimeOutCheckFunc.
    /// </summary>
    public class IDETimeOutCheckArgs : EventArgs
    {
        public string MethodName
        {
            get;
            set;
        }

        public IDETimeOutCheckArgs(string methodName)
        {
            this.MethodName = methodName;
        }
    }

    public class IDETimeOutArgs : EventArgs
    {
    }

    /// <summary>
    /// Abstract description of one service call; subclasses supply the URL and the parameter
    /// dictionary, while this base holds transport options such as format, compression, timeout and
    /// session model.
    /// </summary>
    public abstract class KDBaseRequest
    {
        /// <summary>
        /// Set in the constructor; the setter is internal, so outside code fixes the host only
        /// through the constructor.
        /// </summary>
        public string BaseHostURL
        {
            get;
            internal set;
        }

        public bool DirectThrowException
        {
            get;
            set;
        }

        public string SeqQueueId
        {
            get;
            set;
        }

        public string CSRFToken
        {
            get;
            set;
        }

        public SessionModel SessionModel
        {
            get;
            set;
        }

        public MessageFormats Format
        {
            get;
            set;
        }

        public bool Stateless
        {
            get;
            set;
        }

        public bool Compressed
        {
            get;
            set;
        }

        public bool CompressedApk
        {
            get;
            set;
        }

        public TimeSpan TimeOut
        {
            get;
            set;
        }

        /// <summary>
        /// Created empty in the constructor; the private setter keeps the same dictionary instance
        /// for the request's lifetime.
        /// </summary>
        public Dictionary<string, string> Cookies
        {
            get;
            private set;
        }

        [Browsable(false)]
        public bool URLFormEncode
        {
            get;
            set;
        }

        public abstract IDictionary<string, object> GetServiceParameters();

        public abstract string GetServiceUrl();

        /// <summary>
        /// Returns a new empty container on every call; nothing from Cookies is copied into it.
        /// </summary>
        public CookieContainer CreateCookieContainer()
        {
            return new CookieContainer();
        }

        /// <summary>
        /// Empty by default; KDServiceRequest overrides it to read the real target method from its
        /// arguments.
        /// </summary>
        public virtual string GetMethodName()
        {
            return "";
        }

        public virtual string GetPageId()
        {
            return "";
        }

        public static bool IsSeqReq()
        {
            return KDSeqReqManager.IsSeqReq();
        }

        /// <summary>
        /// Forwards the flag to KDSeqReqManager together with a fixed second argument of 5000.
        /// </summary>
        public static void EnabledSeqReq(bool enb)
        {
            KDSeqReqManager.EnabledSeqReq(enb, 5000);
        }

        /// <summary>
        /// Uses ServiceClientConfig.KDServiceSite as the host when none is given.
        /// </summary>
        public KDBaseRequest()
            : this(ServiceClientConfig.KDServiceSite)
        {
        }

        /// <summary>
        /// Defaults are JSON format, PerClient session model and an empty cookie dictionary;
        /// Stateless stays false unless the two-argument overload is used.
        /// </summary>
        public KDBaseRequest(string hostURL)
        {
            this.BaseHostURL = hostURL;
            this.Format = MessageFormats.JSON;
            this.SessionModel = SessionModel.PerClient;
            this.Cookies = new Dictionary<string, string>();
        }

        public KDBaseRequest(string hostURL, bool stateless)
            : this(hostURL)
        {
            this.Stateless = stateless;
        }
    }

    /// <summary>
    /// Request for a named service method whose arguments are sent positionally.
    /// </summary>
    public class KDServiceRequest : KDBaseRequest
    {
        private string ServiceName;

        private string MethodName;

        /// <summary>
        /// BeginMethod and QueryMethod are only stored here and exposed internally to the rest of
        /// the assembly.
        /// </summary>
        internal string BeginMethod;

        internal string QueryMethod;

        private List<object> _parameters;

        public KDServiceRequest(string service, string method, string beginMethod, string queryMethod, params object[] args)
        {
            this.ServiceName = service;
            this.MethodName = method;
            this.BeginMethod = beginMethod;
            this.QueryMethod = queryMethod;
            // Arguments are copied into a list so AddParameter can append more after construction.
            this._parameters = new List<object>(args);
        }

        public override string GetServiceUrl()
        {
            return new Uri(new Uri(this.BaseHostURL), this.ServiceName + "." + this.MethodName + ".common.kdsvc").AbsoluteUri;
        }

        public void AddParameter(object para)
        {
            this._parameters.Add(para);
        }

        /// <summary>
        /// Keys follow list order, "ap0", "ap1" and so on, so they never collide; null arguments
        /// are kept as null values.
        /// </summary>
        public override IDictionary<string, object> GetServiceParameters()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            int num = 0;
            foreach (object current in this._parameters)
            {
                dictionary.Add("ap" + num, current);
                num++;
            }
            return dictionary;
        }

        /// <summary>
        /// For "Call" the real method name is the third argument; for "CallByUrl" it is read from
        /// "methodname=" in the first argument. Any exception during parsing falls back to the
        /// plain MethodName.
        /// </summary>
        public override string GetMethodName()
        {
            string result = this.MethodName;
            try
            {
                if ("Call".Equals(result))
                {
                    // With fewer than three arguments the result stays "Call"; a non-string third
                    // argument gives null through the as cast.
                    if (Enumerable.Count<object>(this._parameters) > 2)
                    {
                        result = (this._parameters[2] as string);
                    }
                }
                else if ("CallByUrl".Equals(result))
                {
                    string value = (this._parameters.Count > 0) ? (this._parameters[0] as string) : "";
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        // Match on "methodname=" uses exact case. Example:
                        // "x?pageid=P1&methodname=Save&t=1" yields the substring "Save&t=1"; the
                        // first '&' is at index 4, so the result is "Save". When no '&' follows,
                        // Substring(0, -1) throws and the catch returns MethodName.
                        int num = value.IndexOf("methodname=") + "methodname=".Length;
                        int methodNameLength = value.Substring(num).IndexOf('&');
                        result = value.Substring(num).Substring(0, methodNameLength);
                    }
                }
            }
            catch (Exception)
            {
                result = this.MethodName;
            }
            return result;
        }

        /// <summary>
        /// Mirrors GetMethodName: for "Call" the page id is the second argument, for "CallByUrl" it
        /// is the "pageid=" query value. Other method names and any exception give an empty string.
        /// </summary>
        public override string GetPageId()
        {
            string result = string.Empty;
            string a = this.MethodName;
            try
            {
                if ("Call".Equals(a))
                {
                    if (Enumerable.Count<object>(this._parameters) > 1)
                    {
                        result = (this._parameters[1] as string);
                    }
                }
                else if ("CallByUrl".Equals(a))
                {
                    string value = (this._parameters.Count > 0) ? (this._parameters[0] as string) : "";
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        // The search runs on a lower-cased copy, so "PageId=" also matches; the
                        // index is then applied to the original string, keeping the value's own
                        // case. Example: "a?PageId=P1&x=1" gives "P1".
                        int num = value.ToLowerInvariant().IndexOf("pageid=") + "pageid=".Length;
                        int pageIdLength = value.Substring(num).IndexOf('&');
                        result = value.Substring(num).Substring(0, pageIdLength);
                    }
                }
            }
            catch (Exception)
            {
                result = string.Empty;
            }
            return result;
        }
    }

    /// <summary>
    /// Keeps cookie values per host authority (host plus non-default port) and turns them into a
    /// CookieContainer for each outgoing request.
    /// </summary>
    internal class KDSecureCookieManager
    {
        private const string C_AspNetSessionIdKey = "ASP.NET_SessionId";

        private const string C_KDSVCSessionIdKey = "kdservice-sessionid";
        /// <summary>
        /// Per instance: authority to cookie name to the first Cookie added under that name by
        /// AddCookie.
        /// </summary>
        private ConcurrentDictionary<string, ConcurrentDictionary<string, Cookie>> addCookies = new ConcurrentDictionary<string, ConcurrentDictionary<string, Cookie>>();

        /// <summary>
        /// Per instance: authority to response cookies chosen by KeepThirdCookies, replayed on
        /// later requests by InitThirdCookies.
        /// </summary>
        private ConcurrentDictionary<string, ConcurrentDictionary<string, Cookie>> thirdCookies = new ConcurrentDictionary<string, ConcurrentDictionary<string, Cookie>>();

        /// <summary>
        /// Static, so it is shared by every instance, unlike addCookies and thirdCookies.
        /// </summary>
        private static CookieContainer DefCookieContainer = new CookieContainer();

        /// <summary>
        /// Static map from authority to cookie name to plain value, read and written by GetValue
        /// and SetValue and turned into cookies by InitCookies.
        /// </summary>
        private static ConcurrentDictionary<string, ConcurrentDictionary<string, string>> hostMap = new ConcurrentDictionary<string, ConcurrentDictionary<string, string>>();

        internal string GetValue(string host, string name, string def)
        {
            string text = def;
            if (!string.IsNullOrWhiteSpace(name) && !string.IsNullOrWhiteSpace(host))
            {
                try
                {
                    if (host.Trim().StartsWith("http", StringComparison.OrdinalIgnoreCase))
                    {
                        Uri uri = new Uri(host);
                        host = uri.Authority;
                    }
                }
                catch (Exception _)
                {
                    PelvaRa.WriteClientLog(_);
                }
                ConcurrentDictionary<string, string> concurrentDictionary = null;
                // When the host is known but the name is not, TryGetValue sets text to null and
                // the next line restores def; a stored value is returned as it is, even when
                // blank. An unknown host keeps def.
                if (KDSecureCookieManager.hostMap.TryGetValue(host, out concurrentDictionary) && concurrentDictionary != null && !concurrentDictionary.TryGetValue(name, out text))
                {
                    text = (string.IsNullOrWhiteSpace(text) ? def : text);
                }
            }
            return text;
        }

        /// <summary>
        /// Prefers a cookie of that name in DefCookieContainer for the URI; a missing or blank
        /// cookie falls back to hostMap by authority, and any exception returns def. An empty
        /// container skips straight to hostMap.
        /// </summary>
        internal string GetValue(Uri host, string name, string def)
        {
            string text = def;
            if (!string.IsNullOrWhiteSpace(name))
            {
                if (KDSecureCookieManager.DefCookieContainer.Count > 0)
                {
                    try
                    {
                        Cookie cookie = KDSecureCookieManager.DefCookieContainer.GetCookies(host)[name];
                        text = ((cookie == null) ? string.Empty : cookie.Value);
                        if (string.IsNullOrWhiteSpace(text))
                        {
                            text = this.GetValue(host.Authority, name, def);
                        }
                    }
                    catch (Exception)
                    {
                        text = def;
                    }
                }
                else
                {
                    text = this.GetValue(host.Authority, name, def);
                }
            }
            return text;
        }

        /// <summary>
        /// Blank name or host is ignored. The host is normalized to an authority as in GetValue,
        /// the inner map is created on first use, and an existing name is overwritten.
        /// </summary>
        internal void SetValue(string host, string name, string value)
        {
            if (string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(host))
            {
                return;
            }
            try
            {
                if (host.Trim().StartsWith("http", StringComparison.OrdinalIgnoreCase))
                {
                    Uri uri = new Uri(host);
                    host = uri.Authority;
                }
            }
            catch (Exception _)
            {
                PelvaRa.WriteClientLog(_);
            }
            ConcurrentDictionary<string, string> concurrentDictionary = null;
            KDSecureCookieManager.hostMap.TryGetValue(host, out concurrentDictionary);
            if (concurrentDictionary == null)
            {
                KDSecureCookieManager.hostMap[host] = (concurrentDictionary = new ConcurrentDictionary<string, string>());
            }
            if (concurrentDictionary != null)
            {
                concurrentDictionary[name] = value;
            }
        }

        /// <summary>
        /// Writes the value to hostMap and also sets it as a cookie in DefCookieContainer with a
        /// URL-encoded value, so both lookup paths of GetValue(Uri) see it. Example: name "a",
        /// value "x y" sets "a=x+y".
        /// </summary>
        internal void SetValue(Uri host, string name, string value)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return;
            }
            this.SetValue(host.Authority, name, value);
            KDSecureCookieManager.DefCookieContainer.SetCookies(host, string.Format("{0}={1}", name, HttpUtility.UrlEncode(value)));
        }

        /// <summary>
        /// Only the first cookie per name and authority is kept in addCookies; later cookies with
        /// that name do not replace it there. Every cookie is still added to DefCookieContainer,
        /// whose own rules decide replacement.
        /// </summary>
        internal void AddCookie(Uri host, Cookie cookie)
        {
            ConcurrentDictionary<string, Cookie> concurrentDictionary = null;
            if (!this.addCookies.TryGetValue(host.Authority, out concurrentDictionary))
            {
                this.addCookies[host.Authority] = (concurrentDictionary = new ConcurrentDictionary<string, Cookie>());
            }
            Cookie cookie2 = null;
            if (concurrentDictionary != null)
            {
                concurrentDictionary.TryGetValue(cookie.Name, out cookie2);
            }
            if (cookie2 == null)
            {
                concurrentDictionary[cookie.Name] = cookie;
            }
            KDSecureCookieManager.DefCookieContainer.Add(host, cookie);
        }

        /// <summary>
        /// Builds a new container per request from three sources, in order: addCookies for the
        /// service URL's authority are first copied into hostMap (skipping kdservice-sessionid),
        /// then every hostMap entry becomes a cookie, then kept third-party cookies are laid over
        /// it. The result replaces any container already set on the request.
        /// </summary>
        internal void InitCookies(KDBaseRequest kdreq, HttpWebRequest request)
        {
            CookieContainer cookieContainer = new CookieContainer();
            string serviceUrl = kdreq.GetServiceUrl();
            Uri uri = new Uri(serviceUrl);
            ConcurrentDictionary<string, Cookie> concurrentDictionary = null;
            if (this.addCookies.TryGetValue(uri.Authority, out concurrentDictionary))
            {
                foreach (KeyValuePair<string, Cookie> current in concurrentDictionary)
                {
                    if (current.Value != null && !this.IsKDSVCSessinKey(current.Key))
                    {
                        this.SetValue(uri.Authority, current.Value.Name, current.Value.Value);
                    }
                }
            }
            ConcurrentDictionary<string, string> concurrentDictionary2 = null;
            if (KDSecureCookieManager.hostMap.TryGetValue(uri.Authority, out concurrentDictionary2))
            {
                foreach (KeyValuePair<string, string> cookiePair in concurrentDictionary2)
                {
                    // Values are URL-encoded and marked HttpOnly, with an expiry one hour from
                    // now, so each new request rebuilds them from hostMap.
                    Cookie cookie = new Cookie(cookiePair.Key, HttpUtility.UrlEncode(cookiePair.Value))
                    {
                        Expires = DateTime.Now.AddHours(1.0),
                        HttpOnly = true
                    };
                    cookieContainer.Add(uri, cookie);
                }
            }
            // Third-party cookies are applied last so a kept response cookie replaces a same-named
            // value from hostMap; they are looked up by the request URI's authority, not the
            // service URL's.
            cookieContainer = this.InitThirdCookies(cookieContainer, request);
            request.CookieContainer = cookieContainer;
        }

        /// <summary>
        /// Case-insensitive comparison with "kdservice-sessionid".
        /// </summary>
        private bool IsKDSVCSessinKey(string cookieName)
        {
            bool result = KDSecureCookieManager.C_KDSVCSessionIdKey.Equals(cookieName, StringComparison.OrdinalIgnoreCase);
            return result;
        }

        /// <summary>
        /// Stores response cookies that PelvaRa.KeepThirdCookieKeys names, a ';' separated list, so
        /// InitThirdCookies can send them again to the same authority. A blank setting keeps
        /// nothing. Example: "a;b" keeps only response cookies named a and b. A first entry of
        /// "all" keeps every response cookie except the two session-id names. Errors are logged and
        /// swallowed.
        /// </summary>
        internal void KeepThirdCookies(CookieCollection rspCookies, HttpWebRequest req)
        {
            try
            {
                List<string> list = new List<string>
                {
                    KDSecureCookieManager.C_AspNetSessionIdKey.ToLowerInvariant(),
                    KDSecureCookieManager.C_KDSVCSessionIdKey.ToLowerInvariant()
                };
                string keepThirdCookieKeys = PelvaRa.KeepThirdCookieKeys;
                if (!string.IsNullOrWhiteSpace(keepThirdCookieKeys))
                {
                    string[] array = keepThirdCookieKeys.Split(new char[]
                    {
                        ';'
                    }, StringSplitOptions.RemoveEmptyEntries);
                    // With "all" the list is rebuilt from the response, with names lower-cased;
                    // slots for excluded session cookies stay null and are skipped by the blank
                    // check below.
                    if (array.Length > 0 && "all".Equals(array[0], StringComparison.OrdinalIgnoreCase))
                    {
                        array = new string[rspCookies.Count];
                        for (int i = 0; i < rspCookies.Count; i++)
                        {
                            string text = rspCookies[i].Name.ToLowerInvariant();
                            if (!list.Contains(text))
                            {
                                array[i] = text;
                            }
                        }
                    }
                    Uri requestUri = req.RequestUri;
                    ConcurrentDictionary<string, Cookie> concurrentDictionary = null;
                    if (!this.thirdCookies.TryGetValue(requestUri.Authority, out concurrentDictionary))
                    {
                        // Creates the per-authority map on first use, then reads it back so the
                        // loop below always works on the stored instance.
                        this.thirdCookies[requestUri.Authority] = new ConcurrentDictionary<string, Cookie>();
                    }
                    if (this.thirdCookies.TryGetValue(requestUri.Authority, out concurrentDictionary))
                    {
                        string[] cookieNames = array;
                        for (int j = 0; j < cookieNames.Length; j++)
                        {
                            string cookieKey = cookieNames[j];
                            // Names not present in this response are skipped, so cookies kept from
                            // earlier responses stay as they are.
                            if (!string.IsNullOrWhiteSpace(cookieKey) && rspCookies[cookieKey] != null)
                            {
                                Cookie value = rspCookies[cookieKey];
                                if (value != null)
                                {
                                    concurrentDictionary[cookieKey] = value;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception _)
            {
                PelvaRa.WriteClientLog(_);
            }
        }

        /// <summary>
        /// Lays each kept cookie for the request's authority over the container: a same-named
        /// cookie already in it is marked expired, and the kept cookie is added. On an exception
        /// the error is logged and the container is returned as far as it was built.
        /// </summary>
        private CookieContainer InitThirdCookies(CookieContainer cc, HttpWebRequest req)
        {
            try
            {
                Uri requestUri = req.RequestUri;
                ConcurrentDictionary<string, Cookie> concurrentDictionary = null;
                if (this.thirdCookies.TryGetValue(requestUri.Authority, out concurrentDictionary))
                {
                    Cookie[] array = new Cookie[cc.Count];
                    cc.GetCookies(requestUri).CopyTo(array, 0);
                    foreach (KeyValuePair<string, Cookie> current in concurrentDictionary)
                    {
                        Cookie[] requestCookies = array;
                        for (int i = 0; i < requestCookies.Length; i++)
                        {
                            Cookie cookie = requestCookies[i];
                            if (current.Key.Equals(cookie.Name, StringComparison.OrdinalIgnoreCase))
                            {
                                // Only the first same-named cookie is expired, matched
                                // case-insensitively.
                                cookie.Expired = true;
                                break;
                            }
                        }
                        Cookie cookie2 = current.Value;
                        if (cookie2 != null && cookie2 != null)
                        {
                            cc.Add(requestUri, cookie2);
                        }
                    }
                }
            }
            catch (Exception _)
            {
                PelvaRa.WriteClientLog(_);
            }
            return cc;
        }
    }

    /// <summary>
    /// Carries selected response headers forward as request headers, per target server, and
    /// throttles handshakes per site URL.
    /// </summary>
    public static class KDStickHeaderManager
    {
        /// <summary>
        /// Holds one key, the lower-cased "PVFGSDHSFG"; both header loops below walk this list.
        /// </summary>
        private static List<string> KDSecHeaderKeys = new List<string>
        {
            "PVFGSDHSFG".ToLowerInvariant()
        };

        /// <summary>
        /// Target server string, as built by GetTargetServer, to header name to stored value; keys
        /// compare case-insensitively.
        /// </summary>
        private static ConcurrentDictionary<string, ConcurrentDictionary<string, string>> hostMap = new ConcurrentDictionary<string, ConcurrentDictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Site URL, lower-cased, to the time of the last handshake; IsTimeToShakeAgain reads it
        /// and ResetShakeToMin backdates it.
        /// </summary>
        private static ConcurrentDictionary<string, DateTime> lastHandshakeTimes = new ConcurrentDictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Per-site flag for a handshake in progress, set through SetHandshakeRunning and cleared
        /// by ResetShakeToMin.
        /// </summary>
        private static ConcurrentDictionary<string, bool> CurHandshakeRunning = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Response header holding the handshake config: the key followed by "_cfg", lower-cased.
        /// </summary>
        private static string ReqHandshakeConfigKey = string.Format("{0}_cfg", "PVFGSDHSFG").ToLowerInvariant();

        /// <summary>
        /// Both intervals are in seconds and are read from configuration, with defaults of 10 and
        /// 300.
        /// </summary>
        static KDStickHeaderManager()
        {
            KDStickHeaderManager.ShakeIntervalMin = KDStickHeaderManager.GetShakeInterval("ShakeIntervalMin", 10);
            KDStickHeaderManager.ShakeInterval = KDStickHeaderManager.GetShakeInterval("ShakeInterval", 300);
        }

        /// <summary>
        /// Starts false; only InitReqHandshakeConfig sets it, from "enableFlatShakeJson".
        /// </summary>
        private static bool EnableJsonReqHandshake
        {
            get;
            set;
        }

        public static int ShakeInterval
        {
            get;
            set;
        }

        public static int ShakeIntervalMin
        {
            get;
            set;
        }

        /// <summary>
        /// Reads the setting through KDConfiguration when it is loaded, otherwise from AppSettings.
        /// A missing, unparsable or zero value gives def, while negative numbers are kept. Example:
        /// "120" gives 120, while "0" or "abc" gives def.
        /// </summary>
        private static int GetShakeInterval(string vkey, int def = 300)
        {
            int result = def;
            try
            {
                string text = (KDConfiguration.Current != null && KDConfiguration.Current.CommonConfiguration != null) ? KDConfiguration.Current.GetAppSettingItemValue(vkey) : ConfigurationManager.AppSettings.Get(vkey);
                int num = 0;
                int.TryParse(text, out num);
                result = (num == 0) ? def : num;
            }
            catch (Exception)
            {
                result = def;
            }
            return result;
        }

        private static string GetTargetServer(Uri uri, string def = "default_host")
        {
            string text = def;
            try
            {
                string[] array = uri.PathAndQuery.Split(new char[]
                {
                    '/'
                }, StringSplitOptions.RemoveEmptyEntries);
                if (array.Length > 1)
                {
                    text = string.Format("{0}://{1}/{2}/", uri.Scheme, uri.Authority, array[0]);
                }
                else
                {
                    text = string.Format("{0}://{1}/", uri.Scheme, uri.Authority);
                }
                text = text.ToLowerInvariant();
            }
            catch (Exception)
            {
                text = "default_host";
            }
            return text;
        }

        /// <summary>
        /// Copies stored header values for the request's target server onto the request; blank
        /// values are never set. The PVFGSDHSFG value is dropped for JSON requests that are not
        /// handshake requests unless JSON handshake is enabled; otherwise it is passed through
        /// KDFacadeCommUtils.BlurKDHSFGID first. Errors are logged and the request goes out without
        /// these headers.
        /// </summary>
        public static void SeRequesttHeader(HttpWebRequest req, KDBaseRequest kdreq)
        {
            try
            {
                string targetServer = KDStickHeaderManager.GetTargetServer(req.RequestUri, "default_host");
                ConcurrentDictionary<string, string> concurrentDictionary = null;
                if (KDStickHeaderManager.hostMap.TryGetValue(targetServer, out concurrentDictionary) && concurrentDictionary != null && req.Headers != null)
                {
                    foreach (string current in KDStickHeaderManager.KDSecHeaderKeys)
                    {
                        string text = string.Empty;
                        if (concurrentDictionary.TryGetValue(current, out text) && !string.IsNullOrWhiteSpace(text))
                        {
                            if ("PVFGSDHSFG".Equals(current, StringComparison.OrdinalIgnoreCase))
                            {
                                if (!EnableJsonReqHandshake && kdreq.Format == MessageFormats.JSON && !PelvaRa.IsHandshakeReq(req.RequestUri.AbsolutePath))
                                {
                                    text = string.Empty;
                                }
                                else
                                {
                                    text = KDFacadeCommUtils.BlurKDHSFGID(text);
                                }
                            }

                            if (!string.IsNullOrWhiteSpace(text))
                            {
                                req.Headers.Set(current, text);
                            }
                        }
                    }
                }
            }
            catch (Exception _)
            {
                PelvaRa.WriteClientLog(_);
            }
        }

        /// <summary>
        /// Reads the tracked headers from a response into the map for its target server. A header
        /// absent from this response leaves the earlier stored value in place, since an existing
        /// map is reused and written back. PVFGSDHSFG values pass through
        /// KDFacadeCommUtils.UnblurKDHSFGID, the counterpart of the call in SeRequesttHeader.
        /// </summary>
        public static void GetResponseHeader(HttpWebResponse resp)
        {
            try
            {
                string targetServer = KDStickHeaderManager.GetTargetServer(resp.ResponseUri, "default_host");
                ConcurrentDictionary<string, string> concurrentDictionary = null;
                if (!KDStickHeaderManager.hostMap.TryGetValue(targetServer, out concurrentDictionary))
                {
                    concurrentDictionary = new ConcurrentDictionary<string, string>();
                }
                if (resp.Headers != null)
                {
                    foreach (string current in KDStickHeaderManager.KDSecHeaderKeys)
                    {
                        string text = resp.Headers.Get(current);
                        if (!string.IsNullOrWhiteSpace(text))
                        {
                            if ("PVFGSDHSFG".Equals(current, StringComparison.OrdinalIgnoreCase))
                            {
                                concurrentDictionary[current] = KDFacadeCommUtils.UnblurKDHSFGID(text);
                            }
                            else
                            {
                                concurrentDictionary[current] = text;
                            }
                        }
                        // Runs for each tracked key whether or not that header was present, so the
                        // config header is checked on every response that has headers.
                        KDStickHeaderManager.InitReqHandshakeConfig(resp);
                    }
                }
                // Stores the map even when nothing was read, so each responding target server gets
                // an entry.
                KDStickHeaderManager.hostMap[targetServer] = concurrentDictionary;
            }
            catch (Exception _)
            {
                PelvaRa.WriteClientLog(_);
            }
        }

        /// <summary>
        /// Decodes the config header from Base64 to UTF-8 JSON and sets global switches. Flags read
        /// with a default of "true" stay on unless the value is "false"; those read with a default
        /// of "false" turn on only for "true"; enabledBinary, enabledInputKingdeeXML and checksumvn
        /// keep their current values when absent. Example: {"compressed":"FALSE"} turns
        /// EnabledHttpCompressed off. Without the header nothing changes.
        /// </summary>
        private static void InitReqHandshakeConfig(HttpWebResponse resp)
        {
            try
            {
                string text = resp.Headers.Get(KDStickHeaderManager.ReqHandshakeConfigKey);

                if (!string.IsNullOrWhiteSpace(text))
                {
                    JSONObject jSONObject = JSONObject.Parse(Encoding.UTF8.GetString(text.Base64ToBytes()));
                    if (jSONObject != null)
                    {
                        SerializerManager.EnableHandshake = !"false".Equals(jSONObject.GetValue<string>("enableFlatShake", "true"), StringComparison.OrdinalIgnoreCase);
                        SerializerManager.EnabledHttpCompressed = !"false".Equals(jSONObject.GetValue<string>("compressed", "true"), StringComparison.OrdinalIgnoreCase);
                        SerializerManager.EnabledHttpCompressedStr = !"false".Equals(jSONObject.GetValue<string>("CompressedStr", "true"), StringComparison.OrdinalIgnoreCase);
                        SerializerManager.EnabledCompressedApk = !"false".Equals(jSONObject.GetValue<string>("compressedapx", "true"), StringComparison.OrdinalIgnoreCase);
                        KDStickHeaderManager.EnableJsonReqHandshake = "true".Equals(jSONObject.GetValue<string>("enableFlatShakeJson", "false"), StringComparison.OrdinalIgnoreCase);
                        string str = "true";
                        // The default is the current bool's ToString ("True" or "False"), and the
                        // comparison ignores case, so an absent key leaves the flag unchanged.
                        SerializerManager.EnabledBinary = str.Equals(jSONObject.GetValue<string>("enabledBinary", SerializerManager.EnabledBinary.ToString()), StringComparison.OrdinalIgnoreCase);
                        string str2 = "true";
                        SerializerManager.EnabledInputKingdeeXML = str2.Equals(jSONObject.GetValue<string>("enabledInputKingdeeXML", SerializerManager.EnabledInputKingdeeXML.ToString()), StringComparison.OrdinalIgnoreCase);
                        SerializerManager.CheckSumVN = jSONObject.GetValue<string>("checksumvn", SerializerManager.CheckSumVN);

                        PelvaRa.UseKDBizEtag = "true".Equals(jSONObject.GetValue<string>("useKDBizEtag", "false"), StringComparison.OrdinalIgnoreCase);

                        PelvaRa.UseUrlWithTS = "true".Equals(jSONObject.GetValue<string>("useUrlWithTS", "false"), StringComparison.OrdinalIgnoreCase);

                        SerializerManager.LastShakeParamHostUrl = resp.ResponseUri.ToString();

                        // Successful application is logged through WriteClientLog, wrapped in an
                        // Exception whose message starts with "INFO::".
                        PelvaRa.WriteClientLog(new Exception(string.Format("INFO::InitReqHandshakeConfig()_LastShakeParamHostUrl={0},params={1}",
                            SerializerManager.LastShakeParamHostUrl, text)));
                    }
                }

            }
            catch (Exception _)
            {
                PelvaRa.WriteClientLog(_);
            }
        }

        /// <summary>
        /// Returns the stored time for the lower-cased URL, or DateTime.MinValue when none exists;
        /// with isUpdate it stamps now after reading, so the caller still gets the previous time. A
        /// blank URL returns DateTime.Now and stores nothing.
        /// </summary>
        private static DateTime GetLastHandshakeTime(string url, bool isUpdate = false)
        {
            DateTime dateTime = DateTime.Now;
            string text = url;
            if (!string.IsNullOrWhiteSpace(text))
            {
                text = text.ToLowerInvariant();
                if (!KDStickHeaderManager.lastHandshakeTimes.TryGetValue(text, out dateTime))
                {
                    dateTime = DateTime.MinValue;
                }
                if (isUpdate)
                {
                    KDStickHeaderManager.lastHandshakeTimes[text] = DateTime.Now;
                }
            }
            return dateTime;
        }

        /// <summary>
        /// 重置读取更新包计数器，使其从下次开始能立即读取更新包
        /// </summary>
        /// <param name="url"></param>
        public static void ResetShakeToMin(string url)
        {
            // Passes isNextMinGap as false, so the stored time is moved only when that brings the
            // next handshake closer.
            KDStickHeaderManager.ResetShakeToMin(url, false);
        }

        /// <summary>
        /// 重置读取更新包计数器，使其从下次开始能立即读取更新包
        /// </summary>
        /// <param name="url"></param>
        public static void ResetShakeToMin(string url, bool isNextMinGap)
        {
            // Backdates the last handshake so IsTimeToShakeAgain turns true about ShakeIntervalMin
            // seconds from now. Example: interval 300 and min 10 store now minus 290 seconds, and
            // the 300-second test then passes after about 10 seconds. Without isNextMinGap this
            // happens only when the stored time is later than that point; a site never shaken
            // (MinValue) is left alone. The running flag is cleared in every case.
            try
            {
                string text = url;
                if (!string.IsNullOrWhiteSpace(text))
                {
                    text = text.ToLowerInvariant();
                    int num = KDStickHeaderManager.ShakeIntervalMin;
                    DateTime d = KDStickHeaderManager.GetLastHandshakeTime(url, false);
                    DateTime d2 = DateTime.Now.AddSeconds((double)(-1 * (KDStickHeaderManager.ShakeInterval - num)));
                    if (d > d2 || isNextMinGap)
                    {
                        KDStickHeaderManager.lastHandshakeTimes[text] = DateTime.Now.AddSeconds((double)(-1 * (KDStickHeaderManager.ShakeInterval - num)));
                    }
                }
            }
            catch (Exception _)
            {
                PelvaRa.WriteClientLog(_);
            }
            finally
            {
                SetHandshakeRunning(url, false);
            }
        }

        /// <summary>
        /// True when more than ShakeInterval seconds have passed since the stored time; a site
        /// never shaken has MinValue and is always due. A true result stamps now at once, so later
        /// callers get false until the next interval. Any exception returns false.
        /// </summary>
        public static bool IsTimeToShakeAgain(string svrSiteUrl)
        {
            bool result = false;
            try
            {
                DateTime d = KDStickHeaderManager.GetLastHandshakeTime(svrSiteUrl, false);
                // The clamp writes back to the shared property, so every later interval
                // calculation, ResetShakeToMin included, uses at least 60.
                if (KDStickHeaderManager.ShakeInterval < 60)
                {
                    //被设置得过小时
                    KDStickHeaderManager.ShakeInterval = 60;
                }
                TimeSpan t = DateTime.Now - d;
                result = (t.TotalSeconds > (double)KDStickHeaderManager.ShakeInterval);
                if (result)
                {
                    KDStickHeaderManager.GetLastHandshakeTime(svrSiteUrl, true);
                }
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Blank URLs are ignored; the URL is used as given, and the dictionary compares keys
        /// case-insensitively.
        /// </summary>
        public static void SetHandshakeRunning(string svrSiteUrl, bool isRunning)
        {
            if (!string.IsNullOrWhiteSpace(svrSiteUrl))
            {
                KDStickHeaderManager.CurHandshakeRunning[svrSiteUrl] = isRunning;
            }
        }

        /// <summary>
        /// False for a blank URL or a site that was never marked.
        /// </summary>
        public static bool IsHandshakeRunning(string svrSiteUrl)
        {
            bool result = false;
            if (!string.IsNullOrWhiteSpace(svrSiteUrl))
            {
                KDStickHeaderManager.CurHandshakeRunning.TryGetValue(svrSiteUrl, out result);
            }
            return result;
        }
    }
}
