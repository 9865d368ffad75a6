/*
 * Looks up business tips by code in a shared cache, and collects both lookups that found nothing
 * and user feedback on tips. The static entry points (TryDealWith, TryDealWithDef,
 * TryDealWithException, TryGetBizTipsInfoWithException) work out a tip code and write it back onto
 * the args. The code comes from KDBizTipsInfoBase.RegularNumber unless the tip already carries a
 * Number. They then ask the manager for the args' context to resolve the code through
 * GetBizTipsInfo. Managers are kept one per cache area: the context's DBId, or "DEFAULT". That
 * area, together with the fixed region, picks the cache manager used by every read, write and
 * clear. Misses and feedback go into static dictionaries that are shared by all areas, and
 * GetUnhitBizTipsInfosList and GetInvestigates drain them. Most public methods catch and log their
 * own exceptions and return null or a default instead of throwing.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Kingdee.BOS.KDThread;

using Kingdee.BOS.Cache;
using Newtonsoft.Json;
using System.Linq;
using System.Configuration;

namespace Kingdee.BOS.BizTipsInfo
{

    /// <summary>
    /// An instance holds only AppContext, which decides its cache area; the tip data itself lives
    /// in the shared cache or in the static dictionaries further down.
    /// </summary>
    public class KDBizTipsManager
    {
        /// <summary>
        /// Set only by GetInstance when the manager is first created; it may be null, and then
        /// GetCacheArea falls back to Cache_Area.
        /// </summary>
        private Context AppContext { get; set; }

        /// <summary>
        /// Region name passed to every GetCacheManager call and used as the single tag on every
        /// Put, which is why GetByTags with this tag returns all stored tips.
        /// </summary>
        private const string Cache_Region = "BOS_BizTips";

        /// <summary>
        /// Area used when there is no context or its DBId is blank, so every context-less caller
        /// shares one manager and one cache area.
        /// </summary>
        private const string Cache_Area = @"DEFAULT";

        /// <summary>
        /// AppSettings key read by GetCurrentTraceLevel to choose which tip variant GetTipsInfo
        /// returns.
        /// </summary>
        private const string StackTraceLevel_Key = @"StackTraceLevel";

        /// <summary>
        /// 单例
        /// </summary>
        /// <returns></returns>
        public static KDBizTipsManager GetInstance()
        {
            // A null context resolves to the "DEFAULT" area, so this returns the manager shared by
            // all context-less callers.
            return GetInstance(null);
        }

        /// <summary>
        /// 单个缓存限期
        /// </summary>
        /// <returns></returns>
        public static TimeSpan GetCacheTimeSpan()
        {
            // Expiry applied to every entry written by SetBizTipsInfosCache.
            return TimeSpan.FromDays(365);
        }

        /// <summary>
        /// The first call for an area fixes the stored manager's AppContext. Later calls with
        /// another context that has the same DBId get that first manager back, along with its
        /// original context.
        /// </summary>
        public static KDBizTipsManager GetInstance(Context ctx)
        {
            KDBizTipsManager mgr = null;
            try
            {
                string cacheArea = GetCacheArea(ctx);
                // On a miss TryGetValue leaves mgr null, which triggers creation below.
                _managers.TryGetValue(cacheArea, out mgr);
                if (mgr == null)
                {
                    mgr = new KDBizTipsManager();
                    mgr.AppContext = ctx;
                    _managers[cacheArea] = mgr;
                }
            }
            catch (Exception ex)
            {
                // This fallback manager is not stored and has a null AppContext, so its lookups go
                // to the "DEFAULT" area whatever ctx was.
                mgr = new KDBizTipsManager();
                Logger.Info("BOS", string.Format("{0}:{1}", "KDBizTipsManager.GetInstance()", ex.Message));
            }
            return mgr;
        }

        /// <summary>
        /// 获取Tips编码前缀:KD
        /// </summary>
        public static string GetAutoCodeingBizKey()
        {
            // Fixed prefix returned to callers that build tip codes; nothing in this class reads
            // it.
            return "KD"; ;
        }


        /// <summary>
        /// 尝试做出相应的处理
        /// </summary>
        public static IBizTipsInfo TryDealWith(string bizKey, IBizTipsInfo bti,
            KDBizTipsMsgArgs arg, out string originMessage)
        {
            string code = string.Empty;
            IBizTipsInfo retType = null;
            originMessage = string.Empty;
            try
            {
                var ctx = arg == null ? null : arg.GetContext();
                // Number is assigned on the clone newBti, and the clone, not bti, is what the
                // lookup receives as its default.
                var newBti = bti.Clone();
                // A blank Number means the code comes from RegularNumber, which also fills
                // originMessage; an existing Number is used as the code unchanged, and
                // originMessage stays empty.
                if (string.IsNullOrWhiteSpace(newBti.Number))
                {
                    code = KDBizTipsInfoBase.RegularNumber(bizKey, newBti, arg, out originMessage);
                    //设立Number
                    newBti.Number = code;
                }
                else
                {
                    code = newBti.Number;
                }
                if (arg != null)
                {
                    // Writes the chosen code back so the caller can see which tip number was
                    // looked up.
                    arg.BizTipsNumber = code;
                }
                IBizTipsInfo retDefault = KDBizTipsManager.GetInstance(ctx).GetBizTipsInfo(code, newBti, arg);
                // GetBizTipsInfo flags the default as unhit when the cache has no entry. When tips
                // are disabled it returns the clone untouched, so the clone passes this check
                // unless it was already flagged.
                if (retDefault != null && !retDefault.IsUnhit)
                {
                    retType = retDefault;
                }
            }
            catch (Exception ex)
            {
                // Any failure here, including a null bti on Clone, is logged and the method
                // returns null.
                Logger.Error("BOS", "Kingdee.BOS.BizTipsInfo.KDBizTipsManager.TryDealWithDef<IBizTipsInfo>()", ex);
            }
            return retType;
        }


        /// <summary>
        /// 尝试做出相应的处理
        /// </summary>
        public static JSONArray TryDealWithDef(string bizKey, IBizTipsInfo bti,
            KDBizTipsMsgArgs arg, out string originMessage)
        {
            string code = string.Empty;
            JSONArray retDefault = null;
            originMessage = string.Empty;
            try
            {
                var ctx = arg == null ? null : arg.GetContext();
                var newBti = bti.Clone();
                if (string.IsNullOrWhiteSpace(newBti.Number))
                {
                    code = KDBizTipsInfoBase.RegularNumber(bizKey, newBti, arg, out originMessage);
                    //设立Number
                    newBti.Number = code;
                }
                else
                {
                    code = newBti.Number;
                }
                if (arg != null)
                {
                    arg.BizTipsNumber = code;
                }
                var tempRet = KDBizTipsManager.GetInstance(ctx).GetBizTipsInfo(code, newBti, arg);
                if (tempRet != null && !tempRet.IsUnhit)
                {
                    retDefault = new JSONArray();
                    retDefault.Add(WebActionUtils.CreateBizTipsInfoAction(tempRet));
                }
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", "Kingdee.BOS.BizTipsInfo.KDBizTipsManager.TryDealWithDef<JSONArray>()", ex);
            }
            return retDefault;
        }

        /// <summary>
        /// 尝试根据错误处理
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static JSONArray TryDealWithException(string bizKey, Exception ex,
            KDBizTipsMsgArgs arg, IList pparams, out string originMessage)
        {
            JSONArray retDefault = null;
            originMessage = string.Empty;
            Context ctx = null;
            try
            {
                ctx = arg == null ? null : arg.GetContext();
                // The code is derived from the exception itself; there is no existing Number to
                // prefer here.
                string code = KDBizTipsInfoBase.RegularNumber(bizKey, ex, arg, out originMessage);
                // The lookup runs before arg.BizTipsNumber is updated below, so anything it reads
                // from arg still sees the number arg held before this call.
                var tempRet = KDBizTipsManager.GetInstance(ctx).GetBizTipsInfo(code, ex, arg);
                if (arg != null)
                {
                    arg.BizTipsNumber = code;
                }
                if (tempRet != null && !tempRet.IsUnhit)
                {
                    ExceptionInfo exInfo = tempRet.ExceptionInfo;
                    // The hit's ExceptionInfo decides whether to log. The line has the form
                    // "Code:{code},FormId:{form},{method} :{params}{sql}". For example, code C1,
                    // form F, method Save, params ["a"] and no SqlSource give
                    // Code:C1,FormId:F,Save :["a"].
                    if (exInfo.IsWriteLog())
                    {
                        // The call parameters are serialized with Json.NET for the log; null gives
                        // an empty string.
                        string paramErrorMsg = pparams == null ? "" : JsonConvert.SerializeObject(pparams);
                        // The SqlSource part, with its leading comma, is added only when
                        // ExceptionInfo has a non-blank SqlSource.
                        string strSqlSource = string.IsNullOrWhiteSpace(exInfo.SqlSource) ?
                            string.Empty : string.Format(",{0}:{1}", "SqlSource", exInfo.SqlSource);
                        LoggerWithContext.Error(ctx, "BOS", string.Format("Code:{0},FormId:{1},{2} :{3}{4}",
                            code, arg == null ? string.Empty : arg.FormId, arg == null ? string.Empty : arg.MethodName,
                            paramErrorMsg, strSqlSource), exInfo.GetInnerException());
                    }

                    retDefault = new JSONArray();
                    retDefault.Add(WebActionUtils.CreateBizTipsInfoAction(tempRet));
                }
            }
            catch (Exception ext)
            {
                // ctx was captured before the work started, so the error is logged against the
                // caller's context when one was found.
                LoggerWithContext.Error(ctx, "BOS", "Kingdee.BOS.BizTipsInfo.KDBizTipsManager.TryDealWithException", ext);
            }
            return retDefault;
        }

        /// <summary>
        /// 尝试据错误获取Tips
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static bool TryGetBizTipsInfoWithException(string bizKey, Exception ex,
            KDBizTipsMsgArgs arg, out IBizTipsInfo bizTipsInfo)
        {
            bool tryOk = false;
            bizTipsInfo = null;
            Context ctx = null;
            try
            {
                ctx = arg == null ? null : arg.GetContext();
                string originMessage;
                string code = KDBizTipsInfoBase.RegularNumber(bizKey, ex, arg, out originMessage);
                IBizTipsInfo tempRet = KDBizTipsManager.GetInstance(ctx).GetBizTipsInfo(code, ex, arg);
                if (arg != null)
                {
                    arg.BizTipsNumber = code;
                }
                if (tempRet != null && !tempRet.IsUnhit)
                {
                    bizTipsInfo = tempRet;
                    tryOk = true;
                }
            }
            catch (Exception ext)
            {
                LoggerWithContext.Error(ctx, "BOS", "Kingdee.BOS.BizTipsInfo.KDBizTipsManager.TryGetBizTipsInfoWithException", ext);
            }
            return tryOk;
        }

        /// <summary>
        /// 开启后台线程触发预先缓存数据的操作
        /// </summary>
        public void StartInit(Action<Context> callBack, Context ctx)
        {
            try
            {
                // Only errors raised while queueing are caught here; errors from the callback
                // itself are handled inside BackgroundInvoke.
                BackgroundInvoke(callBack, ctx);
            }
            catch (Exception ex)
            {
                LoggerWithContext.Info(ctx, "BOS", string.Format("{0}:{1}", "KDBizTipsManager.StartInit()", ex.Message));
            }
        }

        /// <summary>
        /// 开启后台线程来执行相关代码
        /// </summary>
        public void BackgroundInvoke(Action<Context> callBack, Context ctx)
        {
            // Wraps the callback so that its exceptions are caught and logged at Info level
            // instead of escaping into the worker.
            Action sanboxAct = () =>
            {
                try
                {
                    callBack(ctx);
                }
                catch (Exception ex)
                {
                    Logger.Info("BOS", string.Format("{0} - Ex.Message::{1}", "Kingdee.BOS.BizTipsInfo.KDBizTipsManager.BackgroundInvoke()", ex.Message));
                }
            };

            // The completion handler logs evt.Message only when the task reports failure and
            // carries an exception; a successful completion is ignored.
            MainWorker.QuequeTask(ctx, sanboxAct, (AsynResult evt) =>
            {
                if (!evt.Success)
                {
                    if (evt.Exception != null)
                    {
                        LoggerWithContext.Info(ctx, "BOS", string.Format("{0}:{1}", "KDBizTipsManager.BackgroundInvoke()->MainWorker.QuequeTask->sanboxAct", evt.Message));
                    }
                }
            }
            );

        }



        /// <summary>
        /// 清除本地某（及可能的全部）缓存
        /// </summary>
        public void ObsoleteCache()
        {
            try
            {
                // Only this manager's area is cleared; tips cached under other DBIds stay in
                // place.
                string area = GetCacheArea();
                Kingdee.BOS.Cache.IKCacheManager cacheMgr =
                    Kingdee.BOS.Cache.KCacheManagerFactory.Instance.GetCacheManager(Cache_Region, area);

                cacheMgr.ClearRegion();
            }
            catch (Exception ex)
            {
                Logger.Info("BOS", string.Format("{0}:{1}", "KDBizTipsManager.ObsoleteCache()", ex.Message));
            }
        }


        /// <summary>
        /// 本地单个设置
        /// </summary>
        public void SetBizTipsInfosCache(string code, IBizTipsInfos tipsInfo)
        {
            try
            {
                string area = GetCacheArea();
                // A null tipsInfo is ignored and leaves any existing entry unchanged.
                if (tipsInfo != null)
                {
                    // The key is prefixed by GetCacheCode, so code "X" is stored as "Cache_X", the
                    // same key GetBizTipsInfo reads.
                    string cacheCode = GetCacheCode(code);
                    IBizTipsInfos oleValue = tipsInfo;
                    IKCacheManager cacheMgr = KCacheManagerFactory.Instance.GetCacheManager(Cache_Region, area);
                    // An invalid value acts as a delete of any existing entry for that code,
                    // rather than being stored.
                    if (tipsInfo.IsValid())
                    {
                        cacheMgr.Put(cacheCode, oleValue, GetCacheTimeSpan(), new List<string> { Cache_Region });
                    }
                    else
                    {
                        cacheMgr.Remove(cacheCode);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Info("BOS", string.Format("{0}:{1}", "KDBizTipsManager.SetBizTipsInfosCache()", ex.Message));
            }
        }

        /// <summary>
        /// （调试）Just For DEBUG!!! 获取所有提示资料信息，但对内存有巨大压力。
        /// </summary>
        [Obsolete("Just For DEBUG!")]
        public List<KeyValuePair<string, Object>> GetAllBizTipsFromCache()
        {
            List<KeyValuePair<string, Object>> kvs = null;
            try
            {
                string area = GetCacheArea();
                Kingdee.BOS.Cache.IKCacheManager cacheMgr =
                    Kingdee.BOS.Cache.KCacheManagerFactory.Instance.GetCacheManager(Cache_Region, area);

                // Returns every entry carrying the region tag, which every Put in this class adds;
                // the result is null if the read fails.
                kvs = cacheMgr.GetByTags(new List<string>() { Cache_Region }, GetBy.All);

            }
            catch (Exception ex)
            {
                Logger.Info("BOS", string.Format("{0}:{1}", "KDBizTipsManager.GetAllBizTipsFromCache()", ex.Message));
            }
            return kvs;
        }

        /// <summary>
        /// 本地单块设置
        /// </summary>
        public void SetBizTipsInfosCache(IDictionary<string, IBizTipsInfos> tipsInfos)
        {
            try
            {
                if (tipsInfos != null && tipsInfos.Count > 0)
                {
                    foreach (KeyValuePair<string, IBizTipsInfos> tip in tipsInfos)
                    {
                        // The single-entry overload catches its own errors, so one bad entry is
                        // logged and the loop goes on with the rest.
                        SetBizTipsInfosCache(tip.Key, tip.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Info("BOS", string.Format("{0}:{1}", "KDBizTipsManager.SetBizTipsInfosCache()", ex.Message));
            }
        }


        /// <summary>
        /// 获取最近更新时间
        /// </summary>
        /// <returns></returns>
        public DateTime GetLastModifyDate()
        {
            DateTime dtTm = DateTime.MinValue;
            try
            {
                string area = GetCacheArea();
                Kingdee.BOS.Cache.IKCacheManager cacheMgr =
                    Kingdee.BOS.Cache.KCacheManagerFactory.Instance.GetCacheManager(Cache_Region, area);
                // The last-update time is read from a sentinel entry stored under the reserved
                // code "__KD_BOS_UPDATE_FLAG", that is, key "Cache___KD_BOS_UPDATE_FLAG".
                string cacheCode = GetCacheCode("__KD_BOS_UPDATE_FLAG");
                KDBizTipsInfos kdbtis = cacheMgr.Get<KDBizTipsInfos>(cacheCode);
                if (kdbtis != null)
                {
                    // With no sentinel entry, or on error, the result stays DateTime.MinValue.
                    dtTm = kdbtis.ModifyDate;
                }
            }
            catch (Exception ex)
            {
                Logger.Info("BOS", string.Format("{0}:{1}", "KDBizTipsManager.GetLastModifyDate()", ex.Message));
            }
            return dtTm;
        }

        public IBizTipsInfo GetBizTipsInfo(string code, KDBizTipsMsgArgs arg = null)
        {
            // The cast selects the IBizTipsInfo overload, which would otherwise be ambiguous with
            // the Exception and KDException overloads for a null argument.
            return GetBizTipsInfo(code, (IBizTipsInfo)null, arg);
        }


        /// <summary>
        /// 在缓存里根据编码分配TIP信息
        /// </summary>
        public IBizTipsInfo GetBizTipsInfo(string code, IBizTipsInfo def, KDBizTipsMsgArgs arg = null)
        {
            // Starts as the caller's default, so the default is what comes back when tips are
            // disabled or an error occurs before a hit.
            IBizTipsInfo ret = def;
            try
            {
                KDBizTipsServerConfig serverConfig = KDBizTipsServerConfig.GetServerConfig();
                if (!serverConfig.Enabled)
                {
                    //如果未启用，直接退出！！！
                    return ret;
                }

                string cacheMgrArea = GetCacheArea();
                // Read on every call, so a changed StackTraceLevel setting is picked up without a
                // restart.
                KDStackTraceLevel curTraceLevel = GetCurrentTraceLevel();

                string cacheCode = GetCacheCode(code);

                Kingdee.BOS.Cache.IKCacheManager cacheMgr =
                    Kingdee.BOS.Cache.KCacheManagerFactory.Instance.GetCacheManager(Cache_Region, cacheMgrArea);
                KDBizTipsInfos tipsInfoList = cacheMgr.Get<KDBizTipsInfos>(cacheCode);

                IBizTipsInfos unhitInfo;
                if (tipsInfoList != null)
                {

                    // On a hit, GetTipsInfo picks the variant for the current trace level, with
                    // def as fallback, and LoadMsgArg then applies the args to it.
                    ret = tipsInfoList.GetTipsInfo(curTraceLevel, def);
                    //淬炼
                    ret.LoadMsgArg(arg, def);
                }
                else
                {
                    if (ret != null)
                    {
                        // Marks the caller's own default object as unhit; the Try* entry points
                        // rely on this flag to return null on a miss.
                        ret.IsUnhit = true;
                    }
                    //创建一个略缩空INFO
                    unhitInfo = KDBizTipsInfos.CreateUnhit(code, arg, def);
                    // The miss record carries the form id when one is known, otherwise an empty
                    // string.
                    unhitInfo.ObjectTypeId = (arg == null || string.IsNullOrWhiteSpace(arg.FormId)) ? "" : arg.FormId;

                    //将所有未命中编码的Tips收集
                    _unhitTips.TryAdd(code, unhitInfo);
                }
            }
            catch (Exception ex)
            {
                Logger.Info("BOS", string.Format("{0}:{1}", "KDBizTipsManager.GetBizTipsInfo(IBizTipsInfo)", ex.Message));
            }
            return ret;
        }

        /// <summary>
        /// A missing key gives 0, and so does a non-numeric value, because TryParse sets level to
        /// 0. Any integer is cast to the enum even if it names no member: for example, "2" becomes
        /// (KDStackTraceLevel)2.
        /// </summary>
        public static KDStackTraceLevel GetCurrentTraceLevel()
        {
            int level = 0;
            KeyValueConfigurationElement levelObj;
            string levelVal;
            try
            {
                levelObj = KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[StackTraceLevel_Key];
                levelVal = (levelObj == null) ? "0" : levelObj.Value;
                int.TryParse(levelVal, out level);
            }
            catch (Exception)
            {
                level = 0;
            }
            KDStackTraceLevel maxLevel = (KDStackTraceLevel)level;
            return maxLevel;
        }

        public IBizTipsInfo GetBizTipsInfo(string code, Exception ex, KDBizTipsMsgArgs arg = null)
        {
            IBizTipsInfo ret = null;
            try
            {
                // Builds the fallback tip from the exception. If that construction fails, the
                // method logs and returns null instead of any default.
                KDBizTipsInfo def = new KDBizTipsInfo(ex, arg);
                ret = GetBizTipsInfo(code, def, arg);
            }
            catch (Exception x)
            {
                Logger.Info("BOS", string.Format("{0}:{1}", "KDBizTipsManager.GetBizTipsInfo(Exception)", x.Message));
            }
            return ret;
        }

        public IBizTipsInfo GetBizTipsInfo(string code, KDException ex, KDBizTipsMsgArgs arg = null)
        {
            IBizTipsInfo ret = null;
            try
            {
                KDBizTipsInfo def = new KDBizTipsInfo(ex, arg);
                ret = GetBizTipsInfo(code, def, arg);
            }
            catch (Exception x)
            {
                Logger.Info("BOS", string.Format("{0}:{1}", "KDBizTipsManager.GetBizTipsInfo(KDException)", x.Message));
            }
            return ret;
        }

        public List<IBizTipsInfos> GetUnhitBizTipsInfosList(bool clear = true)
        {
            List<IBizTipsInfos> retData = null;
            try
            {
                // The list comes from a static dictionary, so it holds misses from every area and
                // every manager, not just this one.
                retData = _unhitTips.Values.ToList();
                if (clear)
                {
                    // Clearing by default makes each call return only the misses recorded since
                    // the previous draining call.
                    _unhitTips.Clear();
                }
            }
            catch (Exception ex)
            {
                Logger.Info("BOS", string.Format("{0}:{1}", "KDBizTipsManager.GetUnhitBizTipsInfosList()", ex.Message));
            }
            return retData;
        }


        /// <summary>
        /// Keyed by the string from GetCacheArea(ctx), so there is one registered manager per
        /// database id plus one for "DEFAULT".
        /// </summary>
        private static ConcurrentDictionary<string, KDBizTipsManager>
            _managers = new ConcurrentDictionary<string, KDBizTipsManager>();


        /// <summary>
        /// Keyed by tip code alone, so the same missing code seen in two areas is recorded once.
        /// </summary>
        private static ConcurrentDictionary<string, IBizTipsInfos> _unhitTips =
                    new ConcurrentDictionary<string, IBizTipsInfos>();

        /// <summary>
        /// Keyed by tip number, so newer feedback for the same number replaces the older record
        /// until GetInvestigates drains it.
        /// </summary>
        private static ConcurrentDictionary<string, KDBizTipsInvestigate> _investigates =
            new ConcurrentDictionary<string, KDBizTipsInvestigate>();

        private string GetCacheCode(string code)
        {
            // For example, code "KD001" gives the cache key "Cache_KD001".
            return string.Format("Cache_{0}", code);
        }
        #region Cache-Area
        private string GetCacheArea()
        {
            return GetCacheArea(this.AppContext);
        }
        private static string GetCacheArea(Context ctx)
        {
            
            // For example, DBId "abc" gives area "abc", while a null context or a blank DBId gives
            // "DEFAULT"; customIdent is empty, so nothing is appended.
            string dbId = (ctx != null && !string.IsNullOrWhiteSpace(ctx.DBId)) ? ctx.DBId : Cache_Area;
            string customIdent = string.Empty;

            return string.Format("{0}{1}", dbId, customIdent);
        }
        #endregion

        #region SPARE DataInvestigate

        public void PutInvestigate(KDClientBizTipsInvestigateArgs e, Context ctx)
        {
            //直接采用 Tips编码
            string tipsNumber = e.BizTipsNumber;
            // The number is chosen in this order: the explicit BizTipsNumber, then the MD5 string
            // of Message, and with neither the feedback is silently dropped.
            if (string.IsNullOrWhiteSpace(tipsNumber))
            {
                //未提供Tips编码时，采取 e.Message 来计算出 code 归属
                if (string.IsNullOrWhiteSpace(e.Message))
                {
                    //直接放弃
                    return;
                }
                tipsNumber = e.Message.ToMD5String();
            }

            JSONObject jsonObject = null;
            bool helpful = false;
            string iv = e.InvestigateValue;
            try
            {
                // A value starting with "{" is parsed as JSON and its Helpful field is read,
                // defaulting to false. Any other value counts as helpful only if it equals "True"
                // ignoring case, so "true" gives true and "yes" gives false.
                if (!string.IsNullOrWhiteSpace(iv) && iv.StartsWith("{"))
                {
                    jsonObject = JSONObject.Parse(iv);
                    helpful = jsonObject.GetValue("Helpful", false);
                }
                else
                {
                    helpful = StringUtils.EqualsIgnoreCase("True", iv);
                }
                if (string.IsNullOrWhiteSpace(e.AsmVer))
                {
                    // Fills the version on the caller's args object, so e has changed after this
                    // call.
                    e.AsmVer = KDBizTipsUtils.GetAsmVersion("");
                }
            }
            catch (Exception jx)
            {
                // A parse failure only leaves helpful false; the record is still built and stored
                // below.
                Logger.Info("BOS", string.Format("{0}:{1}", "KDBizTipsManager.PutInvestigate()", jx.Message));
            }

            try
            {
                // A null ctx throws here, and the record is then dropped and the error logged by
                // the catch below.
                KDBizTipsInvestigate inv = new KDBizTipsInvestigate()
                {
                    BizTipsNumber = tipsNumber,
                    ExtendType = e.ExtendType,
                    CustomName = ctx.CustomName,
                    UserName = ctx.UserName,
                    ModifyDate = DateTime.Now,
                    InvestigateValue = iv,
                    Helpful = helpful,
                    IpAddress = ctx.IpAddress,
                    NameRetain = e.Message,
                    Remark = e.Remark,
                    CreateDate = DateTime.Now,
                    AsmVer = e.AsmVer,
                    LocaleId = ctx.UserLocale != null ? ctx.UserLocale.LCID : 2052
                };

                _investigates[tipsNumber] = inv;
            }
            catch (Exception ix)
            {
                Logger.Info("BOS", string.Format("{0}:{1}", "KDBizTipsManager.PutInvestigate()_1", ix.Message));
            }
        }

        /// <summary>
        /// 获取反馈数据（用来上传）
        /// </summary>
        /// <param name="clear">获取之后是否进行重置数据</param>
        /// <returns></returns>
        public List<KDBizTipsInvestigate> GetInvestigates(bool clear = true)
        {
            List<KDBizTipsInvestigate> data = null;
            try
            {
                // Like the miss list, this is static and shared, so it returns feedback from every
                // area.
                data = _investigates.Values.ToList();
                if (clear)
                {
                    _investigates.Clear();
                }
            }
            catch (Exception ex)
            {
                Logger.Info("BOS", string.Format("{0}:{1}", "KDBizTipsManager.GetInvestigates()", ex.Message));
            }
            return data;
        }

        #endregion

    }
}
