/*
 * Runs one service call by reflection. It checks the argument count against the mapped method,
 * creates a new service instance from the request context, turns each string argument into its
 * declared parameter type, invokes the method (or a supplied begin method) and serializes the
 * result. Any failure goes to DealWithExceptoin, which either returns a JSON tips array or lets an
 * HTTP 500 exception escape. Database errors found inside the failure are logged first, with their
 * SQL source.
 */
using System;
using System.Collections.Concurrent;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using Kingdee.BOS.BizTipsInfo;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Performance;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceFacade.BrariRia;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceFacade.KDServiceFx.BusinessOperation;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    internal class ServiceExecutor
    {
        /// <summary>
        /// paraValues holds one serialized string per method parameter, in order. On success the
        /// return value comes from serializeProxy; on failure it can only be the JSON produced by
        /// the tips manager.
        /// </summary>
        public string Execute(KDServiceContext context, ServiceType svcType, string[] paraValues, SerializerProxy serializeProxy, ServiceType beginMethod=null)
        {
            MethodInfo methodInfo = null;
            // Declared outside the try so the catch block can hand the context, possibly still
            // null, to DealWithExceptoin.
            Context ctx = null;
            try
            {
                ctx = context.Session.AppContext;

                if (ctx != null)
                {
                    // Sets the current language from the user's locale LCID before any work runs.
                    // This is skipped when the session has no app context.
                    CultureInfoUtils.SetCurrentLanguage(ctx, ctx.UserLocale.LCID);
                }

                // 步骤1：获取，解析并检查是否满足服务执行条件
                methodInfo = svcType.MapToMethod;
                int overMethodCount = methodInfo.GetParameters().Length;
                int paraValuesCount = paraValues.Length;
                // For example, a method with 3 parameters called with 2 values is rejected here,
                // before any service instance is built.
                if (overMethodCount != paraValuesCount)
                {
                    throw ServiceExceptions.Http500(BizTipsInfo.KDBizTipsInfoBase.GetRexSuffix("ParamLenNoMatch")
                        + string.Format(ResManager.LoadKDString("调用的服务要求的参数数量为{0},但是传入的参数数为{1}", "002514030015526", SubSystemType.BOS), overMethodCount, paraValuesCount));
                }
                // 步骤2。构建服务对象，并对序列化的参数进行反序列化
                object cloneserviceInstance = Activator.CreateInstance(svcType.MapToCLRType, new object[] { context });
                // A new instance is built for every call through the constructor that takes the
                // KDServiceContext. Arguments are converted by their declared types, so a bad
                // value fails here and the method never runs.
                object[] deserializedParameters = DeserializeParameters(serializeProxy, svcType, paraValues);
                if (beginMethod != null)
                {
                    // When a begin method is given, it runs on the same instance instead of the
                    // mapped method, receiving the ServiceType and the converted arguments. Its
                    // return value is what gets serialized.
                    return serializeProxy.Serialize(beginMethod.MapToMethod.Invoke(cloneserviceInstance, new object[] { svcType, deserializedParameters }));
                }
                // 步骤3。执行服务方法
                object oResult = methodInfo.Invoke(cloneserviceInstance, deserializedParameters);
                // 步骤4：进行序列化并返回
                return serializeProxy.Serialize(oResult);
            }
            catch (Exception ex)
            {
                // Method.Invoke wraps a service's exception in a TargetInvocationException, so a
                // database failure raised inside the service shows up as InnerException. It is
                // logged with its code, the method name, the raw parameters and the SQL source.
                if (ex.InnerException != null && ex.InnerException is KDExceptionDatabase)
                {
                    KDExceptionDatabase dbex = ex.InnerException as KDExceptionDatabase;
                    var msg = "Code:" + dbex.Code + ",method:" + svcType.MapToMethodName + ",paras:+" + (paraValues != null ? string.Join(",", paraValues) : "");
                    msg += ",SqlSource:" + dbex.SqlSource;
                    Logger.Error("BOSExecute", msg, dbex);

                }
                // The callback never returns a value; it throws. DealWithExceptoin logs that
                // exception and rethrows it, so this catch returns normally only when the tips
                // manager produced a JSON array.
                string ret = DealWithExceptoin(ctx, svcType, ex, () =>
                {
                    // When ex is a TargetInvocationException, the inner exception's message is
                    // used so the caller sees the service's own text. The full ex is kept as the
                    // inner exception.
                    throw ServiceExceptions.Http500(KDBizTipsInfoBase.GetAbsSuffix((ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex).Message), ex);
                });

                return ret;
            }
        }

        /// <summary>
        /// Returns an array the same length as paras, where slot i is converted to the type of
        /// ServiceParameters[i]. Any conversion failure is replaced by an HTTP 500 exception that
        /// names the target type.
        /// </summary>
        private object[] DeserializeParameters(SerializerProxy serializer, ServiceType svcType, string[] paras)
        {
            object[] oParas = new object[paras.Length];
            for (int i = 0; i < svcType.ServiceParameters.Count; i++)
            {
                Type deserializedType = null;
                try
                {
                    deserializedType = svcType.ServiceParameters[i].ParameterType;
                    oParas[i] = serializer.Deserialize(paras[i], deserializedType);
                }
                catch (Exception)
                {
                    throw ServiceExceptions.Http500(KDBizTipsInfoBase.GetRexSuffix("ParamDeserialize")
                        + string.Format(ResManager.LoadKDString("序列化类型为{0}的参数产生异常", "002514030015529", SubSystemType.BOS), deserializedType.FullName));
                }
            }

            return oParas;
        }

        /// <summary>
        /// The tips path runs when there is no context or the context reports a biz-tips
        /// environment. It asks KDBizTipsManager under report id "KD" for a JSON array and falls
        /// back to the callback when it gets null. Outside that environment only the callback runs.
        /// Anything thrown here, including by the callback, is logged under "BOS" and thrown again.
        /// </summary>
        protected string DealWithExceptoin(Context ctx, ServiceType svcType, Exception ex, Func<string> callback)
        {
            string js = string.Empty;
            try
            {
                MethodInfo methdoInfo = svcType.MapToMethod;
                if (ctx == null || ctx.IsBizTipsEnv())
                {
                    string strCacheKey = string.Empty;
                    string reportId = "KD";
                    KDBizTipsMsgArgs args = new KDBizTipsMsgArgs();
                    JSONArray jarr = KDBizTipsManager.TryDealWithException(reportId, ex, args, null, out strCacheKey);
                    if (jarr != null)
                        js = jarr.ToJSONString();
                    else if (callback != null)
                        js = callback();
                }
                else
                {
                    if (callback != null)
                        js = callback();
                }
            }
            catch (Exception exc)
            {
                Logger.Error("BOS", exc.Message, exc);
                throw exc;
            }
            return js;
        }
    }
}
