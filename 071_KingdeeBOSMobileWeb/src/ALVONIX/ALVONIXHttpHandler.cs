/*
 * Serves requests whose path ends in ".alvonix" by treating the file name as a service address,
 * calling that method by reflection and writing the reply, usually as camel-cased JSON.
 * ProcessRequest takes the session Context and asks BuildReflectionService for the assembly, type,
 * method and bound arguments; that step resolves names through svcTypeCache and BuildServiceType,
 * collects raw values with GetApParamters and converts them with Deserialize. The anonymous check
 * runs after binding, so lookup and binding errors reach callers without a session. Every failure
 * ends in DealWithException, which picks the status code and body.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using System.Collections.Specialized;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Converters;
using System.Collections.Concurrent;
using Newtonsoft.Json.Linq;
using Kingdee.BOS.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;

namespace Kingdee.BOS.Mobile.Web.ALVONIX
{
    /// <summary>
    /// Because IsReusable is true, one instance can serve many requests; its only state is the
    /// readonly postfix list and the static cache.
    /// </summary>
    public class ALVONIXHttpHandler : IHttpHandler, IRequiresSessionState
    {
        private const string Postfix = ".alvonix";

        /// <summary>
        /// Shared by all requests and keyed by the file name with the postfix removed. Only
        /// successful lookups are stored, because BuildServiceType throws instead of returning a
        /// failure.
        /// </summary>
        private static ConcurrentDictionary<string, Tuple<Assembly, Type, MethodInfo>> svcTypeCache =
            new ConcurrentDictionary<string, Tuple<Assembly, Type, MethodInfo>>();

        /// <summary>
        /// Order matters: "ServicesStub" is tried before "PlugIn", and the first postfix found
        /// decides the assembly name.
        /// </summary>
        private readonly string[] AssemblyPostfixs = new[] { "ServicesStub", "PlugIn" };
        public bool IsReusable
        {
            get
            {
                return true;
            }
        }

        public void ProcessRequest(HttpContext context)
        {
            string result = string.Empty;
            // These output settings format dates as "yyyy-MM-dd HH:mm:ss"; argument binding uses
            // its own settings with a default IsoDateTimeConverter.
            JsonSerializerSettings serialSetting = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };
            var dateTimeConverter = new IsoDateTimeConverter();
            dateTimeConverter.DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
            serialSetting.Converters.Add(dateTimeConverter);
            serialSetting.Converters.Add(new DynamicObjectConverter());
            serialSetting.Converters.Add(new ContextConverter());
            serialSetting.Converters.Add(new Kingdee.BOS.JSON.JSONArrayConverter());
            serialSetting.Converters.Add(new Kingdee.BOS.JSON.JSONObjectConverter());
            try
            {
                var ctx = HttpContext.Current.Session["mobilecontext"] as Context;
                // Binding runs before the session check, so a bad name or an argument that fails
                // to parse raises its error even for callers without a session.
                var svcInfo = BuildReflectionService(context);
                //if ctx is null and anonymous is disabled,return error message.
                if (ctx != null || ShouldContinueRequesetWhenAnonymous(svcInfo))
                {
                    // With an anonymous service ctx may be null here, and that null is passed to
                    // the language setup and the service constructor.
                    CultureInfoUtils.SetCurrentLanguage(ctx);
                    // The service type must have a constructor taking (Context, HttpContext).
                    object svrIns = Activator.CreateInstance(svcInfo.Item2, new object[] { ctx, context });
                    // Exceptions thrown inside the service arrive wrapped by reflection;
                    // DealWithException unwraps them through InnerException.
                    object dataResult = svcInfo.Item3.Invoke(svrIns, svcInfo.Item4);
                    // A returned ResultDataBase is sent as it stands; any other value, including
                    // null, is wrapped as Data with Success true.
                    ResultDataBase returnResult = dataResult is ResultDataBase ? dataResult as ResultDataBase : new ResultData(dataResult);

                    result = JsonConvert.SerializeObject(returnResult, Formatting.None, serialSetting);
                    context.Response.ContentType = "application/json";
                }
                else
                {
                    // No session and no AllowAnonymousAttribute: the reply is JSON with Success
                    // false and error code 101, and the status stays at its default.
                    ResultData returnResult = new ResultData();
                    returnResult.SetErrorMessage("登录异常，请重新登录", 101);
                    result = JsonConvert.SerializeObject(returnResult, Formatting.None, serialSetting);
                }
            }
            catch (Exception ex)
            {
                result = DealWithException(context, ex, serialSetting);
            }
            context.Response.Write(result);
        }

        /// <summary>
        /// Either attribute is enough: one on the method or one on the requested service type, with
        /// inherited attributes included.
        /// </summary>
        private bool ShouldContinueRequesetWhenAnonymous(Tuple<Assembly, Type, MethodInfo, object[]> executor)
        {
            //for allow anonymous restful server
            var methodDefined = executor.Item3.IsDefined(typeof(AllowAnonymousAttribute), true);
            if (methodDefined) return true;
            var serviceDefined = executor.Item2.IsDefined(typeof(AllowAnonymousAttribute), true);
            if (serviceDefined) return true;
            return false;
        }

        private Tuple<Assembly, Type, MethodInfo, object[]> BuildReflectionService(HttpContext context)
        {
            // MapPath only builds a path string, so the file does not have to exist; only its name
            // is used.
            var filepath = context.Server.MapPath(context.Request.Path);
            Tuple<Assembly, Type, MethodInfo> kservicInfo;
            string fullName = Path.GetFileName(filepath).Replace(Postfix, "");
            // Two first requests may both build the entry at once. TryAdd keeps whichever arrives
            // first, and both results are equal.
            if (!svcTypeCache.TryGetValue(fullName, out kservicInfo))
            {
                kservicInfo = BuildServiceType(fullName);
                svcTypeCache.TryAdd(fullName, kservicInfo);
            }
            if (kservicInfo == null)
            {
                throw new KDNotFoundException(string.Format("{0} cannot found service.", fullName));
            }
            ParameterInfo[] parameters = kservicInfo.Item3.GetParameters();
            // Arguments are matched to method parameters by name first. A parameter with no value
            // under its name takes the next positional key "ap0", "ap1", and so on. Example: for
            // Method(string id, int count) with values id=7 and ap0=3, id gets "7" and count gets
            // "3". The counter only advances when a name lookup misses.
            string[] prematers = parameters.Select(p => p.Name).ToArray();
            string[] apValues = new string[prematers.Length];
            var nameValues = GetApParamters(context);
            int index = 0;
            for (int i = 0; i < apValues.Length; i++)
            {
                apValues[i] = nameValues[prematers[i]];
                if (apValues[i] == null)
                {
                    apValues[i] = nameValues["ap" + index++];
                }
            }
            object[] deParameters = new object[parameters.Length];

            JsonSerializerSettings serialSetting = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };
            serialSetting.Converters.Add(new DynamicObjectConverter());
            serialSetting.Converters.Add(new ContextConverter());
            serialSetting.Converters.Add(new Kingdee.BOS.JSON.JSONArrayConverter());
            serialSetting.Converters.Add(new Kingdee.BOS.JSON.JSONObjectConverter());
            serialSetting.Converters.Add(new IsoDateTimeConverter());
            // Deserialize may throw for each parameter; any failure becomes a generic exception
            // with the parameter type name, and since it has no inner exception it ends up as a
            // logged 500.
            for (int i = 0; i < parameters.Length; i++)
            {
                var pa = parameters[i];
                try
                {
                    deParameters[i] = Deserialize(apValues[i], pa.ParameterType, serialSetting);
                }
                catch
                {
                    throw new Exception(string.Format(ResManager.LoadKDString("序列化类型为{0}的参数产生异常", "002514030015529", SubSystemType.MOBILECLOUD), pa.ParameterType.FullName));
                }
            }
            return new Tuple<Assembly, Type, MethodInfo, object[]>(kservicInfo.Item1, kservicInfo.Item2, kservicInfo.Item3, deParameters);
        }

        /// <summary>
        /// Parses a name of the form "Namespace.Class.Method" or "Namespace.Class.Method,Assembly".
        /// Example: "A.B.C.M,MyAsm" gives assembly "MyAsm", class "A.B.C" and method "M". Without a
        /// comma, "K.X.ServicesStub.Foo.Run" gives assembly "K.X.ServicesStub", found through the
        /// last case-insensitive match of a postfix.
        /// </summary>
        private Tuple<Assembly, Type, MethodInfo> BuildServiceType(string fullName)
        {
            string assemblyName = string.Empty, classFullName = string.Empty, methodName = string.Empty;
            var segs = fullName.Split(',');
            if (segs.Length == 0)
            {
                throw new KDNotFoundException(string.Format("{0} cannot found service.", fullName));
            }
            if (segs.Length == 2)
            {
                assemblyName = segs[1];
            }
            else
            {
                foreach (var postFix in AssemblyPostfixs)
                {
                    int index = fullName.LastIndexOf(postFix, StringComparison.OrdinalIgnoreCase);
                    if (index > -1)
                    {
                        // The assembly name runs up to and including the postfix; if neither
                        // postfix is found it stays empty and is rejected further down.
                        assemblyName = fullName.Substring(0, index + postFix.Length);
                        break;
                    }
                }
            }

            var fullnameSegs = segs[0].Split('.');
            // At least three dot-separated parts are needed, so a name like "A.M" is refused
            // before any class or method is taken from it.
            if (fullnameSegs.Length <= 2)
            {
                throw new KDNotFoundException(string.Format("{0} cannot found service.", fullName));
            }
            int classNameIndex = segs[0].LastIndexOf('.');
            classFullName = segs[0].Substring(0, classNameIndex);
            methodName = fullnameSegs[fullnameSegs.Length - 1];
            if (assemblyName.IsNullOrEmptyOrWhiteSpace())
            {
                throw new KDNotFoundException(string.Format("{0} cannot found assembly.", fullName));
            }
            if (classFullName.IsNullOrEmptyOrWhiteSpace())
            {
                throw new KDNotFoundException(string.Format("{0} cannot found class.", fullName));
            }
            if (methodName.IsNullOrEmptyOrWhiteSpace())
            {
                throw new KDNotFoundException(string.Format("{0} cannot found method.", fullName));
            }

            Assembly assembly = Assembly.Load(assemblyName);
            if (assemblyName == null)
            {
                throw new KDNotFoundException(string.Format("assembly {0} no found.", assemblyName));
            }
            // The class is matched by full name ignoring case, and the first matching type in the
            // assembly wins.
            var svcType = assembly.GetTypes().Where(t => t.FullName.Equals(classFullName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
            if (svcType == null)
            {
                throw new KDNotFoundException(string.Format("type {0} no found.", classFullName));
            }
            // Only types derived from ALVONIXBaseService may be invoked, so no other loaded type
            // can be reached through a URL.
            if (!typeof(ALVONIXBaseService).IsAssignableFrom(svcType))
            {
                throw new KDNotFoundException(string.Format("type {0} shoulb be implemented by AlvonixBaseService", classFullName));
            }
            // Methods are matched ignoring case against GetMethods, which returns public members
            // only, inherited ones included; with overloads the first one returned is taken.
            var method = svcType.GetMethods().Where(m => m.Name.Equals(methodName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
            if (method == null)
            {
                throw new KDNotFoundException(string.Format("method {0} no found.", methodName));
            }
            return new Tuple<Assembly, Type, MethodInfo>(assembly, svcType, method);
        }

        /// <summary>
        /// GET reads the query string and form posts read Form; any other content type is treated
        /// as a JSON body.
        /// </summary>
        private NameValueCollection GetApParamters(HttpContext context)
        {
            HttpRequest request = context.Request;
            if (request.HttpMethod.EqualsIgnoreCase("Get"))
            {
                return request.QueryString;
            }
            else
            {
                string contentType = request.ContentType;
                bool isJSONRequest = true;
                if (contentType.StartsWith("application/x-www-form-urlencoded") || contentType.StartsWith("multipart/form-data"))
                {
                    isJSONRequest = false;
                }
                if (isJSONRequest)
                {
                    NameValueCollection nameValues = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
                    var stream = request.InputStream;
                    using (System.IO.StreamReader oStreamReader = new System.IO.StreamReader(stream))
                    {
                        string sJSON = oStreamReader.ReadToEnd();
                        if (!sJSON.IsNullOrEmptyOrWhiteSpace())
                        {
                            // Each top-level property becomes one string value. Strings keep their
                            // raw text, while nested objects and arrays keep their JSON text,
                            // which Deserialize later parses into the parameter type.
                            var jObject = JsonConvert.DeserializeObject<JObject>(sJSON);
                            if (jObject != null)
                            {
                                foreach (var item in jObject)
                                {
                                    nameValues.Add(item.Key, Convert.ToString(item.Value));
                                }
                            }
                        }
                    }
                    return nameValues;
                }
                else
                {
                    return request.Form;
                }
            }
        }

        /// <summary>
        /// Empty or missing content gives the default for value types (0 for int, false for bool),
        /// content itself for string, and null otherwise. Listed primitives use their
        /// culture-dependent Parse; everything else goes through Json.NET with the given settings.
        /// </summary>
        private object Deserialize(string content, Type type, JsonSerializerSettings serialSetting)
        {
            if (string.IsNullOrEmpty(content))
            {
                if (type.IsValueType) return Activator.CreateInstance(type);
                if (type.Equals(typeof(string)))
                    return content;
                return null;
            }
            if (type == typeof(string)) return content;
            if (type.IsEnum)
            {
                return Enum.Parse(type, content, true);
            }
            if (type == typeof(int)) return int.Parse(content);
            if (type == typeof(byte)) return byte.Parse(content);
            if (type == typeof(float)) return float.Parse(content);
            if (type == typeof(double)) return double.Parse(content);
            if (type == typeof(long)) return long.Parse(content);
            if (type == typeof(DateTime)) return DateTime.Parse(content);
            if (type == typeof(decimal)) return decimal.Parse(content);
            if (type == typeof(bool)) return bool.Parse(content);
            return JsonConvert.DeserializeObject(content, type, serialSetting);
        }

        /// <summary>
        /// User-friendly errors give status 200 and JSON carrying the exception's code. Not-found
        /// errors give 404 with plain text. Any other exception that has an inner one is handled
        /// again through that inner exception, so a friendly error thrown inside the invoked method
        /// still becomes JSON. The final case is logged and gives 500 with a timestamp, the type
        /// and the message.
        /// </summary>
        private string DealWithException(HttpContext context, Exception ex, JsonSerializerSettings serialSetting)
        {
            if (ex is KDUserFriendlyException)
            {
                ResultData result = new ResultData();
                context.Response.StatusCode = 200;
                result.SetErrorMessage(ex.Message, (ex as KDUserFriendlyException).Code, ex: ex);
                context.Response.ContentType = "application/json";
                return JsonConvert.SerializeObject(result, Formatting.None, serialSetting);
            }
            else if (ex is KDNotFoundException)
            {
                context.Response.StatusCode = 404;
                return string.Concat(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "\n", ex.GetType().ToString(), "：", GetInnerExceptionMessage(ex));
            }
            else if (ex.InnerException != null)
            {
                return DealWithException(context, ex.InnerException, serialSetting);
            }
            else
            {
                context.Response.StatusCode = 500;
                Logger.Error("Alvonix", "Kdma请求异常.", ex);
                return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\n" + ex.GetType().ToString() + "：" + GetInnerExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Walks down to the innermost exception and returns its message, or an empty string for
        /// null.
        /// </summary>
        private string GetInnerExceptionMessage(Exception ex)
        {
            if (ex == null) return string.Empty;
            if (ex.InnerException != null) return GetInnerExceptionMessage(ex.InnerException);
            return ex.Message;
        }
    }

    /// <summary>
    /// The reply envelope; with camel casing it is serialized as success, errorCode, message and,
    /// in subclasses, data.
    /// </summary>
    public class ResultDataBase
    {
        /// <summary>
        /// 请求成功失败标志
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 错误码
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// 出错时返回的错误数据
        /// </summary>
        public string Message { get; set; }
    }

    public class ResultData<T> : ResultDataBase
    {
        /// <summary>
        /// A new result starts out successful with an empty message and ErrorCode 0.
        /// </summary>
        public ResultData()
        {
            Success = true;
            Message = string.Empty;
        }

        /// <summary>
        /// 正确返回的数据
        /// </summary>
        public T Data { get; set; }

        /// <summary>
        /// Marks the result as failed, sets the code and message, and returns the same instance so
        /// calls can be chained. Data keeps any value it already had.
        /// </summary>
        public ResultData<T> SetErrorMessage(string message, int errorCode, object requestData = null, Exception ex = null)
        {
            Success = false;
            ErrorCode = errorCode;
            Message = message;
            return this;
        }
    }

    /// <summary>
    /// The non-generic form used by the handler, with Data typed as object.
    /// </summary>
    public class ResultData : ResultData<object>
    {
        public ResultData() { }
        public ResultData(object data)
        {
            this.Data = data;
        }
    }
}
