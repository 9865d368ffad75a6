/*
 * Calls a remote parameter service using JSON messages to load and save system parameters and
 * developer and start-page settings, each method casting the service reply to the expected type.
 * It also offers a static input check, CheckXssInput, which builds a shared table of regular
 * expressions once and then reuses it. That table starts from five built-in patterns and is merged
 * with rules fetched from the service. Any input matching one of the rules is rejected with a
 * localized message.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceFacade;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
    public class ParameterServiceV9Proxy : BaseServiceProxy
    {
        protected override string ServiceName
        {
            get { return "Kingdee.BOS.ServiceFacade.ServicesStub.ParameterService"; }
        }

        /// <summary>
        /// 异常消息 拦截器 缓存
        /// </summary>
        private static ConcurrentDictionary<string, Regex> _urlBlockRules;


        public ParameterServiceV9Proxy()
        {
            // Calls use a 20-minute limit (hours 0, minutes 20, seconds 0) and JSON messages.
            this.TimeOut = new TimeSpan(0, 20, 0);
            this.Format = MessageFormats.Json;
        }

        /// <summary>
        /// 加载系统参数
        /// </summary>
        /// <param name="OrgID"></param>
        /// <param name="AcctBookID"></param>
        /// <param name="parameterModelID"></param>
        /// <returns></returns>
        public DynamicObject LoadSysParameter(long orgId, long acctBookId, string parameterObjId)
        {
            // The reply is cast again with as, so anything that is not a DynamicObject comes back
            // as null.
            object ret = base.ExecuteService<DynamicObject>("LoadSysParameter", orgId, acctBookId, parameterObjId);
            return ret as DynamicObject;
        }

        /// <summary>
        /// 加载系统参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="OrgID"></param>
        /// <param name="AcctBookID"></param>
        /// <param name="parameterModelID"></param>
        /// <returns></returns>
        public DynamicObject LoadSysParameterWithCtx(Context ctx, long orgId, long acctBookId, string parameterObjId)
        {
            object ret = base.ExecuteService<DynamicObject>("LoadSysParameterWithCtx", ctx, orgId, acctBookId, parameterObjId);
            return ret as DynamicObject;
        }

        /// <summary>
        /// 获取系统参数信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="OrgID"></param>
        /// <param name="AcctBookID"></param>
        /// <param name="parameterModelID"></param>
        /// <param name="parameterName"></param>
        /// <returns></returns>
        public object GetSysParamter(Context ctx, long orgId, long acctBookId, string parameterObjId, string parameterName, long acctpolicyID = 0)
        {
            // acctpolicyID defaults to 0 and is always sent; the reply is typed as object but
            // holds a string or null.
            object ret = base.ExecuteService<string>("GetSysParamter", ctx, orgId, acctBookId, parameterObjId, parameterName, acctpolicyID);
            return ret as string;
        }

        public string GetYSCDefaultLink()
        {
            object ret = base.ExecuteService<string>("GetYSCDefaultLink");
            return ret as string;
        }
        /// <summary>
        /// 保存开发者控制配置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public bool SaveDevControlSetting(Context ctx, long appId)
        {
            object ret = base.ExecuteService<bool>("SaveDevControlSetting", ctx, appId);
            // Convert.ToBoolean maps a null reply to false.
            return Convert.ToBoolean(ret);
        }

        public string LoadDevControlSetting(Context ctx, long appId)
        {
            object ret = base.ExecuteService<string>("LoadDevControlSetting", ctx);
            return ret as string;
        }
        /// <summary>
        /// 保存启动页控制配置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="appId"></param>
        /// <returns></returns>
        public bool SaveStartupTypeSetting(Context ctx, int startupType)
        {
            object ret = base.ExecuteService<bool>("SaveStartupTypeSetting", ctx, startupType);
            return Convert.ToBoolean(ret);
        }
        /// <summary>
        ///  加载启动页控制配置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="appId"></param>
        /// <returns></returns>
        public string LoadStartupTypeSetting(Context ctx, int startupType)
        {
            object ret = base.ExecuteService<string>("LoadStartupTypeSetting", ctx);
            return ret as string;
        }
        public string GetKnowledgeUrl(Context ctx)
        {
            object ret = base.ExecuteService<string>("GetKnowledgeUrl", ctx);
            return ret as string;
        }

        public static bool CheckXssInput(string input, out string errMsg)
        {
            // The table is built only on the first call, and later calls reuse it, so remote rules
            // are not fetched again while this static field stays set.
            if (_urlBlockRules == null)
            {
                _urlBlockRules = new ConcurrentDictionary<string, Regex>();
                // The built-in patterns allow any whitespace after '<', so "< script" and
                // "<script" both match; the javascript rule matches '<' followed anywhere later by
                // that word, for example "<a href='javascript:x'>".
                _urlBlockRules["__iframe__"] = new Regex(@"\<\s{0,}iframe", RegexOptions.IgnoreCase);
                _urlBlockRules["__script__"] = new Regex(@"\<\s{0,}script", RegexOptions.IgnoreCase);
                _urlBlockRules["__img__"] = new Regex(@"\<\s{0,}img", RegexOptions.IgnoreCase);
                _urlBlockRules["__javascript__"] = new Regex(@"\<[\w\W]{0,}javascript", RegexOptions.IgnoreCase);
                _urlBlockRules["__svg__"] = new Regex(@"\<\s{0,}svg", RegexOptions.IgnoreCase);
                // Remote rules arrive as a JSON array of objects, each holding a key and a
                // Base64-encoded regular expression in value.
                var urlRulesRemote = new ParameterServiceV9Proxy().ExecuteService<JSONArray>("GetTextIDEBlockRules");
                if (urlRulesRemote != null)
                {
                    foreach (var item in urlRulesRemote)
                    {
                        var ruleitem = item as JSONObject;
                        if (ruleitem != null)
                        {
                            try
                            {
                                var regvalue = Encoding.Default.GetString(ruleitem["value"].GetString().Base64ToBytes());
                                // An empty or blank decoded pattern removes the rule with that
                                // key, which can also drop one of the built-in rules above.
                                if (regvalue.IsNullOrEmptyOrWhiteSpace())
                                {
                                    Regex outrule;
                                    _urlBlockRules.TryRemove(ruleitem["key"].GetString(), out outrule);
                                    continue;
                                }

                                // Otherwise the pattern is added, or replaces the rule with the
                                // same key, and it is compiled without IgnoreCase.
                                _urlBlockRules[ruleitem["key"].GetString()] = new Regex(regvalue);
                            }
                            catch (Exception ex)
                            {
                                // A rule that fails to decode or compile is logged and skipped,
                                // and the other rules stay in place.
                                Logger.Error("BOS", string.Format("IDEBlockRule [{0}] Error!", ruleitem["key"].GetString()), ex);
                            }

                        }
                    }
                }
            }

            foreach (var item in _urlBlockRules)
            {
                var xssreg = item.Value;
                // The input is lowercased before each match, so "<SCRIPT" is caught and remote
                // patterns only ever see lowercase text; a null input throws here.
                if (xssreg.Match(input.ToLowerInvariant()).Success)
                {
                    // The first matching rule ends the check with the localized message and false.
                    errMsg = ResManager.LoadKDString("含有非法字符，请重新输入",
                        "00215199000008755", SubSystemType.BOS);
                    return false;
                }
            }

            // No rule matched, so errMsg is empty and the input is accepted.
            errMsg = "";
            return true;
        }
    }
}
