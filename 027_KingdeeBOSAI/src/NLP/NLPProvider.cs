/*
 * Runs one chat turn against a remote NLP service for the logged-in user and turns its reply into
 * a ChatResponse. Chat first resolves the caller's open id through the session, a 30-minute cache
 * or a trusted login. When no session id is given it fetches a signed token and opens a session.
 * It then pushes per-intention default values and the permitted intention list before sending the
 * message. Replies go through a default word-slot resolver and, when an intention's bound service
 * names a class, that class's resolver. Intention-to-service bindings come from enabled type-2
 * rows of the BAS_ROBOTKEYWORDS form.
 */
using Kingdee.BOS.Authentication;
using Kingdee.BOS.BusinessEntity.Robot;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Robot.NLP;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceFacade.PelvaRa.User;
using Kingdee.BOS.ServiceFacade.KDServiceFx;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using static Kingdee.BOS.BusinessEntity.Robot.NLPEnums;

namespace Kingdee.BOS.AI.NLP
{
    /// <summary>
    /// NLP 调用提供器
    /// </summary>
    public class NLPProvider
    {
        /// <summary>
        /// AIAppId and AIAppSecret are concatenated with a millisecond timestamp and hashed to form
        /// the nonce in GetOauthToken; AIAppId is also sent in clear as the appid query value.
        /// </summary>
        public const string AIAppId = "YOUR_APP_ID";
        public const string AIAppSecret = "YOUR_APP_SECRET";

        /// <summary>
        /// A null context is rejected at once because every call below reads user, database and
        /// cache data from it; the chat source defaults to Web_Galaxy, which is the only source
        /// that gets the guide-card flag.
        /// </summary>
        public NLPProvider(Context context, ChatFrom chatFrom = ChatFrom.Web_Galaxy)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            this.Context = context;
            this.ChatFrom = chatFrom;
        }

        /// <summary>
        /// NLP服务地址
        /// </summary>
        public string NLPServerUrl
        {
            // Read from the current configuration on every access, so every endpoint URL is built
            // from whatever value is configured at call time.
            get
            {
                return KDConfiguration.Current.NLPServerUrl;
            }
        }

        /// <summary>
        /// 当前上下文信息
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// NLP对话来源
        /// </summary>
        public ChatFrom ChatFrom { get; set; }

        /// <summary>
        /// 调用NLP服务进行对话
        /// </summary>
        /// <param name="sessionId">会话Id</param>
        /// <param name="payload">提问内容</param>
        /// <returns></returns>
        public ChatResponse Chat(string sessionId, string payload, JSONObject options)
        {
            // 如果当前用户不在云之家或者企业微信环境下，则不允许调用星瀚助手
            var currentUserOpenId = this.GetLoginOpenId(this.Context);
            // Fails before any network call: GetLoginOpenId either returns a value or throws
            // itself, so this guards only against a blank token coming back.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(currentUserOpenId))
            {
                throw new KDUserFriendlyException(ErrorCode.OpenIdNotFound, "登录异常，请重新登录");
            }

            // bizHost and token are filled only on the new-session path; a caller that passes an
            // existing session id skips straight to ChatWithNLP and its options are ignored.
            string bizHost = string.Empty;
            string token = string.Empty;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sessionId))
            {
                // The public host must be known before a session is opened, because the NLP
                // service receives it as bizHost in GetSessionId.
                bizHost = this.GetServiceHost();
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(bizHost))
                {
                    throw new KDUserFriendlyException(ErrorCode.OpenIdNotFound, "请检查是否配置了公网地址");
                }
                // The order matters: the token is needed to open the session, and the session id
                // is needed by both setup calls that follow, which attach defaults and permitted
                // intentions to that session.
                token = this.GetOauthToken();
                sessionId = this.GetSessionId(token, currentUserOpenId, this.Context.UserName, bizHost);
                // 设置默认值
                SetDefaultValue(sessionId, options);

                // 设置可用意图智能体
                SetAvailableIntention(sessionId, options);
            }

            // Runs for both new and reused sessions; a blank session id at this point throws
            // inside ChatWithNLP.
            return this.ChatWithNLP(sessionId, payload);
        }

        /// <summary>
        /// 获取NLPToken
        /// </summary>
        /// <returns></returns>
        private string GetOauthToken()
        {
            // The timestamp goes into both the hash and the query string, so the server can
            // recompute the same SHA-256 nonce from appid, its copy of the secret and ts.
            long ts = DateTimeFormatUtils.CurrentTimeMillis();
            string nonce = Utils.GetSHA256($"{AIAppId}{AIAppSecret}{ts}");
            string requestUri = Utils.CombileUrl(this.NLPServerUrl, $"oauth/auth?appid={AIAppId}&ts={ts}&nonce={nonce}");
            string result = HttpUtils.GetData(requestUri, 20);
            JSONObject tokenResult = KDObjectConverter.DeserializeObject<JSONObject>(result);
            // This endpoint signals success with a numeric code of 0, and a missing code also
            // reads as 0; the chatbot endpoints below compare the string "00" instead.
            if (tokenResult.GetValue<int>("code", 0) == 0)
            {
                return tokenResult.GetValue<string>("token");
            }
            else
            {
                throw new KDUserFriendlyException(ErrorCode.OpenIdNotFound, tokenResult.GetValue<string>("err"));
            }
        }

        /// <summary>
        /// 获取会话Id
        /// </summary>
        /// <param name="token"></param>
        /// <param name="openId">登录人openid（userToken）</param>
        /// <param name="userName">登录人用户名</param>
        /// <param name="bizHost">登录人当前服务地址</param>
        /// <returns></returns>
        private string GetSessionId(string token, string openId, string userName, string bizHost)
        {
            // Opens a session tied to the user's open id, user name and host, marked with the
            // Galaxy entrance; the values are placed into the query string as they are.
            string url = Utils.CombileUrl(this.NLPServerUrl,
                $"chatbot/newSession?" +
                $"token={token}" +
                $"&openId={openId}" +
                $"&username={userName}" +
                $"&bizHost={bizHost}" +
                $"&chatbotEntrance={ChatbotEntrance.Galaxy}");
            string result = HttpUtils.GetData(url, 20);
            JSONObject tokenResult = KDObjectConverter.DeserializeObject<JSONObject>(result);
            // Any code other than the string "00", including a missing one, throws with the
            // server's err text.
            if (tokenResult.GetValue<string>("code")=="00")
            {
                return tokenResult.GetValue<string>("sessionId");
            }
            else
            {
                throw new KDUserFriendlyException(ErrorCode.OpenIdNotFound, tokenResult.GetValue<string>("err"));
            }
        }

        /// <summary>
        /// 调用NLP服务
        /// </summary>
        /// <param name="sessionId">会话Id</param>
        /// <param name="message">提问内容</param>
        /// <returns></returns>
        private ChatResponse ChatWithNLP(string sessionId, string message)
        {
            // Guards reused session ids passed in by the caller; a newly created one has already
            // come back from a "00" response.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sessionId))
            {
                throw new KDUserFriendlyException(ErrorCode.OpenIdNotFound, "当前NLP会话信息异常，请稍后重试。");
            }
            string url = Utils.CombileUrl(this.NLPServerUrl, "integration/chat");
            Dictionary<string, string> data = new Dictionary<string, string>();
            data["sessionId"] = sessionId;
            data["message"] = message;
            // Sent as a form-encoded POST with a timeout argument of 100, larger than the 20 used
            // by the setup calls.
            string result = HttpUtils.PostData(Utils.ConvertToKvrString(data), url, "application/x-www-form-urlencoded", 100);
            NLPChatResponse nlpResult = KDObjectConverter.DeserializeObject<NLPChatResponse>(result);
            // There are two levels of status: Code "00" means the call itself succeeded, while
            // Message.Code carries the intention-level result, where "200" is the normal answer.
            if (nlpResult.Code == "00")
            {
                // 意图返回码不为200时，按异常结果返回；否则，尝试进行词槽解析并返回服务组件提供的业务结果
                ChatResponse chatResult = null;
                // A missing Message counts as success here and goes on to slot resolution.
                if (nlpResult.Message != null && !nlpResult.Message.Code.Equals("200"))
                {
                    chatResult = this.GetChatResponseWhileError(nlpResult);
                }
                else
                {
                    // When the reply carries no intention, chatResult stays null and the check
                    // below throws the parse-failure message.
                    if (nlpResult.KdIntention != null)
                    {
                        // The intention's keyword row decides which custom resolver runs: its
                        // bound Service record's ServiceClass is the class name; with no row, or
                        // no service, only the default resolver is applied.
                        var obj = this.QueryIntention(this.Context, nlpResult.KdIntention.Intention);
                        if (obj != null)
                        {
                            var service = obj["Service"] as DynamicObject;
                            var className = service != null ? Convert.ToString(service["ServiceClass"]) : string.Empty;
                            chatResult = ResolverWordSlot(className, nlpResult);
                        }
                        else
                        {
                            chatResult = this.ResolverWordSlot("", nlpResult);
                        }
                    }
                }

                if (chatResult == null)
                {
                    throw new KDUserFriendlyException(ErrorCode.NLPOperateFaild, "系统异常，解析相关词槽失败，请稍后重试。");
                }
                // The session id is stamped on every successful result so the caller can pass it
                // back on the next turn and skip session setup.
                chatResult.SessionId = sessionId;
                return chatResult;
            }
            else
            {
                throw new KDUserFriendlyException(ErrorCode.NLPOperateFaild, nlpResult.Err);
            }
        }

        /// <summary>
        /// 当调用接口出现异常的情况，进行返回结果的组合
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private ChatResponse GetChatResponseWhileError(NLPChatResponse data)
        {
            // Starts from the server's text, or the fixed unknown-intent message when there is no
            // text, and then adjusts it only for code 401.
            ChatResponse chatResult = new ChatResponse()
            {
                Title = data.Message == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(data.Message.Text) ? this.GetUnKnowMsg() : data.Message.Text
            };
            // NLP返回异常码为401,尝试获取意图信息，提示无权限
            if (data.Message != null
                && data.Message.Code.Equals("401")
                && data.KdIntention != null)
            {
                // For a 401 with a known intention, the keyword row's FORMID names the business
                // object the user may not open.
                DynamicObject obj = this.QueryIntention(this.Context, data.KdIntention.Intention);
                if (obj == null)
                {
                    // An intention with no enabled row replaces even a server-supplied text with
                    // the unknown-intent message.
                    chatResult.Title = this.GetUnKnowMsg();
                }
                else
                {
                    // Metadata lookup can fail for a bad or missing form id; the error is logged
                    // and the title set above is kept, so the user still gets an answer.
                    try
                    {
                        var formId = Convert.ToString(obj["FORMID"]);
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(formId))
                        {
                            LocaleValue name = FormMetaDataCache.GetCachedFormMetaData(this.Context, formId).BusinessInfo.GetForm().Name;
                            // An empty form name leaves the earlier title in place; otherwise the
                            // title becomes a no-permission notice that includes that name.
                            chatResult.Title = ObjectUtils.IsNullOrEmptyOrWhiteSpace(name) ? chatResult.Title : string.Format("对不起，您暂时没有使用{0}的权限", name);
                        }
                    }
                    catch (Exception ex)
                    {
                        Kingdee.BOS.Log.Logger.Error("NLP", string.Format("无法获取意图[{0}]对应的业务对象信息", data.KdIntention.Intention), ex);
                    }
                }
            }
            return chatResult;
        }

        /// <summary>
        /// 获取词槽解析结果
        /// </summary>
        /// <param name="className"></param>
        /// <param name="nlpChatResponse"></param>
        /// <returns></returns>
        private ChatResponse ResolverWordSlot(string className, NLPChatResponse nlpChatResponse)
        {
            try
            {
                // The default resolution always runs first; a custom resolver gets that result as
                // input and may return a replacement.
                ChatResponse chatResult = this.ResolverWordSlot(this.Context, nlpChatResponse);

                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(className))
                {
                    // The class name comes from the intention's Service record; when the factory
                    // returns no service, the default result is used unchanged.
                    INLPWordSlotResolver service = NLPServiceFactory.GetService<INLPWordSlotResolver>(this.Context, className);
                    if (service != null)
                    {
                        chatResult = service.ResolverWordSlot(this.Context, nlpChatResponse, chatResult, this.ChatFrom);
                    }
                }

                // 解析提示中包含“小铅笔”则进行响应消息裁剪
                var title = chatResult.Title;
                // The trim applies to both default and custom results.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(title) && title.Contains("小铅笔"))
                {
                    // 找到最后一个“再说一遍”出现的位置，获取子字符串进行替换
                    var lastIndex = title.LastIndexOf("再说一遍");
                    if (lastIndex > -1)
                    {
                        // "再说一遍" is four characters long, so lastIndex + 4 keeps the text up to
                        // the end of the last occurrence and then appends "吧"; for example, a
                        // title ending "…再说一遍，或点小铅笔修改" becomes "…再说一遍吧".
                        chatResult.Title = $"{title.Substring(0, lastIndex + 4)}吧";
                    }
                }


                if (chatResult == null)
                {
                    throw new KDUserFriendlyException(ErrorCode.NLPOperateFaild, "无法获取相关返回，请联系管理员检查。");
                }
                return chatResult;
            }
            catch (Exception ex)
            {
                // Every failure here, including a user-friendly exception thrown by a resolver, is
                // logged and rethrown as NLPOperateFaild with the original message.
                Logger.Error("NLPService4Web", "解析词槽异常", ex);
                throw new KDUserFriendlyException(ErrorCode.NLPOperateFaild, ex.Message);
            }
        }

        /// <summary>
        /// 默认词槽解析器
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="nlpResponse"></param>
        /// <returns></returns>
        private ChatResponse ResolverWordSlot(Context ctx, NLPChatResponse nlpResponse)
        {
            // Builds the base result straight from the reply: the title, an optional card of
            // choices, and the intent name and code.
            ChatResponse chatResult = new ChatResponse();
            if (nlpResponse.Message != null)
            {
                chatResult.Title = nlpResponse.Message.Text;
                if (this.ChatFrom == ChatFrom.Web_Galaxy)
                {
                    // 星瀚场景下，是否显示引导卡片
                    chatResult.Option.ShowGuide = nlpResponse.Message.ShowGuideCard;
                }
                if (nlpResponse.Message.Selects != null && nlpResponse.Message.Selects.Any())
                {
                    // Each Select entry is cast to JSONObject, with callData defaulting to an
                    // empty object; Select is deferred, so the casts run only when Card.Data is
                    // enumerated.
                    var data = nlpResponse.Message.Selects.Select<object, ChatEvent>(x =>
                    {
                        var jObject = (JSONObject)x;
                        return new ChatEvent
                        {
                            Name = jObject.GetValue<string>("name"),
                            Title = jObject.GetValue<string>("title"),
                            EventType = jObject.GetValue<string>("eventType"),
                            CallData = jObject.GetValue("callData", new JSONObject())
                        };
                    });
                    chatResult.Card = new ChatListCard { Data = data };
                }
            }
            if (nlpResponse.KdIntention != null)
            {
                // Intent holds the display name and Id holds the intention code, the same code
                // that QueryIntention looks up.
                chatResult.Intent = nlpResponse.KdIntention.IntentionName;
                chatResult.Id = nlpResponse.KdIntention.Intention;
            }
            return chatResult;
        }

        /// <summary>
        /// 设置会话的默认配置值
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="options"></param>
        private void SetDefaultValue(string sessionId, JSONObject options)
        {
            // Both setup methods reload the full enabled intention map; with no enabled intentions
            // nothing is sent.
            Dictionary<string, string> spellIntent = this.QueryIntentionServiceClass(this.Context);
            if (spellIntent == null || !spellIntent.Any())
            {
                return;
            }

            JSONArray arrayDefaultValue = new JSONArray();
            foreach (KeyValuePair<string, string> item in spellIntent)
            {
                // Intentions without a service class, without a default-value provider, or whose
                // provider returns null add no entry.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.Value))
                {
                    continue;
                }
                INLPDefaultValueProvider service = NLPServiceFactory.GetService<INLPDefaultValueProvider>(this.Context, item.Value);
                if (service == null)
                {
                    continue;
                }

                var defaultResult = service.GetDefaultValue(this.Context, item.Key, options);
                if (defaultResult == null)
                {
                    continue;
                }
                // Keeps the first entry per Number, so the two ToDictionary calls below never see
                // a duplicate key.
                var distinctDefaultResult = defaultResult.DistinctBy(x => x.Number).ToArray();
                JSONObject jsonDict = new JSONObject();
                jsonDict["intentionNumber"] = item.Key;
                // Values and descriptions are filtered separately, so a slot may appear in
                // defaultDesc but not in defaultValue, or the other way round.
                jsonDict["defaultValue"] = distinctDefaultResult.Where(x => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(x.Value)).ToDictionary(x => x.Number, y => y.Value);
                jsonDict["defaultDesc"] = distinctDefaultResult.Where(x => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(x.Desc)).ToDictionary(x => x.Number, y => y.Desc);
                arrayDefaultValue.Add(jsonDict);
            }
            // Nothing is posted when no provider produced defaults.
            if (arrayDefaultValue.Any())
            {
                string url = Utils.CombileUrl(this.NLPServerUrl, $"integration/setDefault4Chat");
                Dictionary<string, string> data = new Dictionary<string, string>();
                data["sessionId"] = sessionId;
                data["defaultSettingJSON"] = KDObjectConverter.SerializeObject(arrayDefaultValue);

                string result = HttpUtils.PostData(Utils.ConvertToKvrString(data), url, "application/x-www-form-urlencoded", 20);
                JSONObject info = KDObjectConverter.DeserializeObject<JSONObject>(result);
                // A failed call is only logged at debug level; chat goes on without defaults.
                if (info.GetValue<string>("code") == "00")
                {
                    return;
                }
                else
                {
                    Logger.Debug("NLPService4Web", string.Format("SetDefaultValue faild. Reason: {0}", info.GetValue<string>("err")));
                }
            }
        }

        /// <summary>
        /// 设置可用意图智能体信息
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="options"></param>
        private void SetAvailableIntention(string sessionId, JSONObject options)
        {
            Dictionary<string, string> spellIntent = this.QueryIntentionServiceClass(this.Context);
            if (spellIntent == null || !spellIntent.Any())
            {
                return;
            }

            // Every enabled intention starts as available; one is removed only when it has a
            // provider and that provider's PermissionAuth returns false, so intentions with no
            // class or no provider stay available.
            HashSet<string> availableIntentionSet = new HashSet<string>();

            foreach (KeyValuePair<string, string> item in spellIntent)
            {
                availableIntentionSet.Add(item.Key);
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.Value))
                {
                    continue;
                }

                INLPAvailableProvider service = NLPServiceFactory.GetService<INLPAvailableProvider>(this.Context, item.Value);
                if (service == null)
                {
                    continue;
                }

                var pageSettingResult = service.PermissionAuth(this.Context, item.Key, options);
                if (!pageSettingResult)
                {
                    availableIntentionSet.Remove(item.Key);
                }
            }
            // The set is posted even if every intention was removed, in which case an empty list
            // is sent.
            string url = Utils.CombileUrl(this.NLPServerUrl, $"integration/setAvailableIntention");
            {
                Dictionary<string, string> data = new Dictionary<string, string>();
                data["sessionId"] = sessionId;
                data["intentionListJSON"] = KDObjectConverter.SerializeObject(availableIntentionSet);

                string result = HttpUtils.PostData(Utils.ConvertToKvrString(data), url, "application/x-www-form-urlencoded", 20);
                JSONObject info = KDObjectConverter.DeserializeObject<JSONObject>(result);
                // As with defaults, rejection is only logged and does not stop the chat.
                if (info.GetValue<string>("code") == "00")
                {
                    return;
                }
                else
                {
                    Logger.Debug("NLPService4Web", string.Format("SetDefaultValue faild. Reason: {0}", info.GetValue<string>("err")));
                }
            }
        }

        /// <summary>
        /// 查询单个意图对应的绑定业务对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="intention"></param>
        /// <returns></returns>
        private DynamicObject QueryIntention(Context ctx, string intention)
        {
            // A blank intention returns null without querying.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(intention))
            {
                // Looks up the enabled keyword row of type 2 whose keyword equals the intention
                // code, doubling single quotes so the value fits inside the N'...' literal; when
                // several rows match, the first one returned wins.
                FormMetadata meta = (FormMetadata)FormMetaDataCache.GetCachedFormMetaData(ctx, "BAS_ROBOTKEYWORDS");
                QueryBuilderParemeter queryParam = new QueryBuilderParemeter()
                {
                    BusinessInfo = meta.BusinessInfo,
                    FilterClauseWihtKey = $" FKEYWORD = N'{intention.Replace("'", "''")}' AND FENABLE = 1 AND FTYPE = 2 "
                };
                DynamicObject[] objs = BusinessDataServiceHelper.LoadFromCache(ctx, meta.BusinessInfo.GetDynamicObjectType(), queryParam);
                if (objs != null && objs.Any())
                {
                    return objs.First();
                }
            }

            return null;
        }

        /// <summary>
        /// 查询意图/服务组件对应关系
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private Dictionary<string, string> QueryIntentionServiceClass(Context ctx)
        {
            // The map runs from keyword to service class name; an intention without a bound
            // Service maps to an empty string, which both setup methods skip.
            Dictionary<string, string> spell = new Dictionary<string, string>();

            FormMetadata meta = (FormMetadata)FormMetaDataCache.GetCachedFormMetaData(ctx, "BAS_ROBOTKEYWORDS");
            QueryBuilderParemeter queryParam = new QueryBuilderParemeter()
            {
                BusinessInfo = meta.BusinessInfo,
                FilterClauseWihtKey = $" FENABLE = 1 AND FTYPE = 2 "
            };
            DynamicObject[] objs = BusinessDataServiceHelper.LoadFromCache(ctx, meta.BusinessInfo.GetDynamicObjectType(), queryParam);
            string className = string.Empty;
            string keyWord = string.Empty;
            if (objs != null && objs.Any())
            {
                foreach (DynamicObject item in objs)
                {
                    // Rows sharing a keyword overwrite each other, so the last row loaded decides
                    // the class.
                    keyWord = Convert.ToString(item["KeyWord"]);
                    var service = item["Service"] as DynamicObject;
                    className = service != null ? Convert.ToString(service["ServiceClass"]) : string.Empty;
                    // 字典对象，键是意图编码，值是词槽解析服务类名
                    spell[keyWord] = className;
                }
            }
            return spell;
        }

        /// <summary>
        /// 获取当前环境的地址
        /// </summary>
        /// <returns></returns>
        private string GetServiceHost()
        {
            string serviceUrl = string.Empty;
            // Reads the cloud service host from the BOS_XunTongConfig system parameter; a missing
            // record or field returns an empty string, and Chat rejects that.
            DynamicObject obj = SystemParameterServiceHelper.Load(this.Context, 0L, 0L, "BOS_XunTongConfig", 0L, true);
            if (obj == null || !obj.Contains("FCloudServiceHost") || obj["FCloudServiceHost"] == null)
            {
                return serviceUrl;
            }

            serviceUrl = obj["FCloudServiceHost"].ToString().Trim();
            // A trailing slash is added when it is missing, so "x/y" becomes "x/y/" and a value
            // already ending in "/" is left alone; a value that is only whitespace trims to empty
            // and is returned as is.
            if (serviceUrl.Length > 0)
            {
                if (!'/'.Equals(serviceUrl[serviceUrl.Length - 1]))
                {
                    serviceUrl += "/";
                }
            }
            return serviceUrl;
        }

        /// <summary>
        /// The fallback title used when the service gives no text or the intention has no keyword
        /// row.
        /// </summary>
        private string GetUnKnowMsg()
        {
            return "抱歉，小K还不知道这个是什么意思呢。";
        }

        private string GetLoginOpenId(Context ctx)
        {
            // 如果当前用户是在企业微信、云之家环境下，返回输入的OpenId
            var currentUserInCloud = SessionManager.GetByUserToken(ctx.UserToken);
            if (currentUserInCloud != null)
            {
                return ctx.UserToken;
            }

            string result = string.Empty;
            // Otherwise a token validated earlier is read from a cache scoped by area and class
            // name and keyed by the current user token.
            result = Convert.ToString(CacheUtil.GetCache(this.Context.GetAreaCacheKey(), this.GetType().FullName, $"NLPOpenId_{this.Context.UserToken}"));
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(result))
            {
                LoginInfo loginInfo = BuildLoginInfo(ctx);
                UserServiceProxy proxy = new UserServiceProxy();
                // On a cache miss, a trusted login is performed from the app data in the context;
                // the resulting context's user token becomes the open id and is cached for 30
                // minutes.
                LoginResult loginWebResult = proxy.ValidateUser(string.Empty, loginInfo);
                if (LoginResultTypeExt.IsSuccessfull(loginWebResult.LoginResultType) && loginWebResult.Context != null)
                {
                    result = loginWebResult.Context.UserToken;
                    CacheUtil.SetCache(this.Context.GetAreaCacheKey(), this.GetType().FullName, $"NLPOpenId_{this.Context.UserToken}", result, TimeSpan.FromMinutes(30));
                }
                else
                {
                    // A failed login surfaces the login service's own message.
                    throw new KDUserFriendlyException(ErrorCode.OpenIdNotFound, loginWebResult.Message);
                }
            }
            return result;
        }

        /// <summary>
        /// 使用云之家应用扫码免登进入
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private LoginInfo BuildLoginInfo(Context ctx)
        {
            // Login is a trusted login against the current account database; the real identity
            // travels in OpenToken, built below from the app that opened the session.
            LoginInfo loginInfo = new LoginInfo()
            {
                PasswordIsEncrypted = false,
                Username = "demo",
                AcctID = ctx.DBId,
                Password = "666",
                LoginType = LoginType.TrustedLogin,
                Lcid = 2052,
                KickoutFlag = 2
            };
            JSONObject openTokenDict = new JSONObject();
            // The "C_XT" entry role takes eid, appId and ticket from LightApp; every other role
            // requires a ThirdApp with a non-blank appid and sends eid, appid and agentid. Note
            // the different key casing between the two branches.
            switch (ctx.EntryRole)
            {
                case "C_XT":
                    {
                        if (ctx.LightApp == null)
                        {
                            throw new KDUserFriendlyException(ErrorCode.OpenIdNotFound, "无法获取当前云之家信息。");
                        }
                        openTokenDict["eid"] = ctx.LightApp.eid;
                        openTokenDict["appId"] = ctx.LightApp.appid;
                        openTokenDict["ticket"] = ctx.LightApp.ticket;
                        loginInfo.AuthenticateType = AuthenticationType.XT;
                        break;
                    }
                default:
                    {
                        if (ctx.ThirdApp == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(ctx.ThirdApp.appid))
                        {
                            throw new KDUserFriendlyException(ErrorCode.OpenIdNotFound, "无法获取当前第三方平台信息。");
                        }
                        openTokenDict["eid"] = ctx.ThirdApp.eid;
                        openTokenDict["appid"] = ctx.ThirdApp.appid;
                        openTokenDict["agentid"] = ctx.ThirdApp.agentid;
                        loginInfo.AuthenticateType = AuthenticationType.Third;
                        break;
                    }
            }
            // The chosen fields are serialized to JSON and passed as OpenToken, together with the
            // authentication type that was set in the branch above.
            loginInfo.OpenToken = KDObjectConverter.SerializeObject(openTokenDict);
            return loginInfo;
        }
    }
}
