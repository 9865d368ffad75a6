/*
 * Exposes online-tips operations as static methods, most of which borrow an IOnLineTipsService
 * from ServiceFactory, make one call and close the service in a finally block. Beyond those
 * wrappers it records tip interactions. OSSLogInvoke builds an OnLineTipsLog from a stored tip and
 * queues it for the operational log service when that log type is switched on.
 * PostSubmitOnLineTipsFeedback turns a user's feedback into a JSON record, logs it the same way
 * and posts it to a data-hub endpoint on a worker task. The string-keyed overloads parse their ids
 * and defer to the typed ones, and feedback posting borrows HelpAssistantServiceHelper.GetAuthCode
 * for the product instance code.
 */
using System;
using System.Collections.Generic;

using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.OnLineTips;
using Kingdee.BOS.Log;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Objects.MainConsole;
using Kingdee.BOS.Core.Integration;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.KDHttpUtility;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Contracts.CloudPlat;
using Kingdee.BOS.BusinessEntity.OSS.Enums;
using System.Text;
using Kingdee.BOS.BusinessEntity.OSS.LogModel;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.ServiceHelper.OSS;
using Kingdee.BOS.ProductModel;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Objects.CommunityIntegration;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.ServiceHelper.CloudPlat
{
    /// <summary>
    /// 在线Tips服务调用服务类
    /// </summary>
    public class OnLineTipsServiceHelper
    {
        /// <summary>
        /// 根据提示类型和所属子系统，查询对应的提示内容
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formInfo">在线Tips表单信息</param>
        /// <returns>符合条件的提示</returns>
        public static ResultInfo<List<OnlineTips>> GetOnLineTipsInfo(Context ctx, OnLineTipsFormInfo formInfo)
        {
            // Borrow-and-close pattern shared by the wrappers below: the finally block releases
            // the service even when the call throws.
            IOnLineTipsService service = ServiceFactory.GetService<IOnLineTipsService>(ctx);

            try
            {
                return service.GetOnLineTipsInfo(ctx, formInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 在线Tips开启或者关闭状态
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="request">请求信息</param>
        /// <returns>符合条件的提示</returns>
        public static ResultInfo<List<OnLineTipsInfo>> UpdateOnLineTipsInfo(Context ctx, OnLineTipsRequestInfo request)
        {
            // Forwards the request that switches tips on or off; this helper adds no logic.
            IOnLineTipsService service = ServiceFactory.GetService<IOnLineTipsService>(ctx);

            try
            {
                return service.UpdateOnLineTipsInfo(ctx, request);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 主动更新云端OnLineTip
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static ResultInfo UpdateDBOnLineTips(Context ctx)
        {
            // Takes only the context and returns a plain ResultInfo with no payload type.
            IOnLineTipsService service = ServiceFactory.GetService<IOnLineTipsService>(ctx);

            try
            {
                return service.UpdateDBOnLineTips(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// onlinetips配置定时更新执行接口
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="request">请求信息</param>
        /// <returns>配置提示</returns>
        public static ResultInfo<List<OnLineTipsMouldInfo>> UpdateOnLineTipsMouldInfo(Context ctx, OnLineTipsRequestInfo request)
        {
            // Counterpart of UpdateOnLineTipsInfo for the configuration (Mould) entries.
            IOnLineTipsService service = ServiceFactory.GetService<IOnLineTipsService>(ctx);

            try
            {
                return service.UpdateOnLineTipsMouldInfo(ctx, request);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// 下载云平台的onlinetips模板
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="request">请求信息</param>
        /// <returns>符合条件的提示（不做是否执行的验证）</returns>
        public static ResultInfo<List<OnLineTipsInfo>> GetOnLineTipsInfoToDB(Context ctx, OnLineTipsRequestInfo request)
        {
            // The service's result is returned without any check on whether the tips should run,
            // so callers must apply that check themselves.
            IOnLineTipsService service = ServiceFactory.GetService<IOnLineTipsService>(ctx);

            try
            {
                return service.GetOnLineTipsInfoToDB(ctx, request);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 下载云平台的onlinetips配置模板
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="request">请求信息</param>
        /// <returns>符合条件的提示（不做是否执行的验证）</returns>
        public static ResultInfo<List<OnLineTipsMouldInfo>> GetOnLineTipsMouldToDB(Context ctx, OnLineTipsRequestInfo request)
        {
            IOnLineTipsService service = ServiceFactory.GetService<IOnLineTipsService>(ctx);

            try
            {
                return service.GetOnLineTipsMouldToDB(ctx, request);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        ///根据所属子系统获取在线Tips已经存储下来的tipsid   
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <returns>所属子系统内存储的在线Tips的tipsid   </returns>
        public static ResultInfo<List<long>> GetOnLineTipsId(Context ctx)
        {
            IOnLineTipsService service = ServiceFactory.GetService<IOnLineTipsService>(ctx);

            try
            {
                return service.GetOnLineTipsId(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        ///onlinetips配置定时更新服务:根据所属子系统获取在线Tips已经存储下来的tipsid   
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <returns>所属子系统内存储的配置在线Tips的tipsid   </returns>
        public static ResultInfo<List<long>> GetOnLineTipsMouldId(Context ctx)
        {
            // Mould counterpart of GetOnLineTipsId; ids come back as longs.
            IOnLineTipsService service = ServiceFactory.GetService<IOnLineTipsService>(ctx);

            try
            {
                return service.GetOnLineTipsMouldId(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 更新onlinetips显示状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryId">入口id</param>
        /// <param name="isShow">是否显示</param>
        public static ResultInfo UpdateOnlineTipsShowInfo(Context ctx, int entryId, bool isShow)
        {
            // Service call with an int entry id that is already parsed; the string overload below
            // ends up here.
            IOnLineTipsService service = ServiceFactory.GetService<IOnLineTipsService>(ctx);

            try
            {
                return service.UpdateOnlineTipsShowInfo(ctx, entryId, isShow);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 更新onlinetips
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strentryId">入口String</param>
        /// <param name="isShow">是否显示</param>
        public static ResultInfo UpdateOnlineTipsShowInfo(Context ctx, string strentryId, bool isShow)
        {
            // Parse guard: blank or non-numeric text such as "abc" returns a new ResultInfo
            // without touching the service, while "12" is forwarded as 12. entryId starts at -1
            // but is used only when parsing succeeds.
            int entryId = -1;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(strentryId) && int.TryParse(strentryId, out entryId))
            {
                return UpdateOnlineTipsShowInfo(ctx, entryId, isShow);
            }
            return new ResultInfo();
        }

        /// <summary>
        /// Looks up the stored tips for a list of system objects through the service and releases
        /// the service afterwards.
        /// </summary>
        public static List<OnlineTips> GetOnLinetTipsEntityWihtSysObjects(Context ctx, List<string> sysobjects)
        {
            IOnLineTipsService service = ServiceFactory.GetService<IOnLineTipsService>(ctx);
            try
            {
                return service.GetOnLinetTipsEntityWihtSysObjects(ctx, sysobjects);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取下载的tips模版
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fEntityID"></param>
        /// <returns></returns>
        public static OnlineTips GetOnLinetTipsWithEntityID(Context ctx, long fEntityID)
        {
            // Single-tip lookup by entry id. Both OSSLogInvoke(string) and
            // PostSubmitOnLineTipsFeedback use it and treat a null result as no such tip.
            IOnLineTipsService service = ServiceFactory.GetService<IOnLineTipsService>(ctx);

            try
            {
                return service.GetOnLinetTipsWithEntityID(ctx, fEntityID);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 判断当前是否需要加载Tips内容（Tips权限未开启，又未启用新UI的情况下，需要加载Tips自定义内容）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formid"></param>
        /// <returns>true是需要加载Tips内容</returns>
        public static bool IsLoadSetTipsContent(Context ctx, string formid)
        {
            // The decision is made entirely by the service; this helper only forwards the form id.
            IOnLineTipsService service = ServiceFactory.GetService<IOnLineTipsService>(ctx);

            try
            {
                return service.IsLoadSetTipsContent(ctx, formid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 上传Tips操作日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ltip"></param>
        /// <param name="collecttype">点击问号/提交反馈</param>
        /// <param name="staytimes">时长停留，毫秒</param>
        /// <param name="opentims">打开几次</param>
        public static void OSSLogInvoke(Context ctx, OnlineTips ltip, string collecttype, string staytimes, string opentims)
        {
            // A null context or tip skips logging without error.
            if (ctx != null && ltip != null)
            {
                try
                {
                    // Nothing is built unless OSS logging is open for the OnLineTips log type with
                    // 196, the same code the log entry is created with.
                    if (OSLogServiceHelper.IsOpen(ctx, LogType.OnLineTips, 196))
                    {
                        // The constructor gets the passport id, the current local time, the
                        // database id and the tip's entry id as a string. The remaining tip fields
                        // are copied one by one below, with the numeric ones converted to strings.
                        OnLineTipsLog log = new OnLineTipsLog(196, ctx.KDPassportId, DateTime.Now, ctx.DBId, ObjectUtils.GetString(ltip.TIPFENTRYID), "");
                        log.TempId = ObjectUtils.GetString(ltip.FTEMPPOSID);
                        log.POSId = ObjectUtils.GetString(ltip.FTIPPOSTID);
                        log.CollectType = collecttype;
                        log.TipsStayTimes = staytimes;
                        log.TipsOpenTimes = opentims;
                        log.TipsType = ltip.FTIPTYPE;
                        log.SubSystem = ltip.FSYS;
                        log.MenuID = ltip.FSYSOBJECT;
                        log.LinkUrl = ltip.FURL;
                        log.ObjEntityId = ltip.FTIPTYPEENTITY;
                        log.ObjectId = ltip.FOBJECT;
                        log.ObjEntityBarId = ltip.FENTRYBARID;
                        log.ObjFieldId = ltip.FFIELDID;
                        // The log is queued asynchronously, so this method does not wait for the
                        // upload.
                        OSLogServiceHelper.PutAsync(ctx, log);
                    }
                }
                catch (Exception ex)
                {
                    // Errors from the open check, from building the log or from queueing are
                    // logged and not rethrown.
                    LoggerWithContext.Error(ctx, "BOS", "OnLineTipsServiceHelper.OSSLogInvoke is error", ex);
                }
            }
        }

        /// <summary>
        /// String-id overload: a blank id or an unknown tip returns quietly. Otherwise the tip is
        /// loaded and handed to the overload above.
        /// </summary>
        public static void OSSLogInvoke(Context ctx, string entityid, string collecttype, string staytimes, string opentims)
        {
            if (ctx == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(entityid))
            {
                return;
            }
            // The id text is converted with ObjectUtils.Object2Int64 before the lookup.
            OnlineTips tips = GetOnLinetTipsWithEntityID(ctx, ObjectUtils.Object2Int64(entityid));
            if (tips == null)
            {
                return;
            }
            OSSLogInvoke(ctx, tips, collecttype, staytimes, opentims);
        }

        /// <summary>
        /// 推送回答至数据中心
        /// </summary>
        /// <param name="view">动态表单</param>
        /// <param name="args">反馈内容</param>
        /// <param name="pageid">页面ID</param>
        public static void PostSubmitOnLineTipsFeedback(IDynamicFormView view, string args, string pageid)
        {
            // Blank feedback text or no view means nothing is sent.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(args) || view == null)
            {
                return;
            }
            string posturl = "";
            try
            {
                // args is the client's feedback JSON. The menu, id, useful, cflag and content
                // values are read from it, each defaulting to an empty string.
                JSONObject jarg = KDObjectConverter.DeserializeObject<JSONObject>(args);
                JSONObject postdata = new JSONObject();
                JSONObject jDataCenterpostdata = new JSONObject();
                // These defaults apply when the feedback names no stored tip: empty entry, field
                // and object, with the menu taken from args.
                jDataCenterpostdata["entryid"] = "";
                jDataCenterpostdata["fieldname"] = "";
                jDataCenterpostdata["menu"] = jarg.GetValue<string>("menu", "");
                jDataCenterpostdata["object"] = "";
                string id = jarg.GetValue<string>("id", "");
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(id))
                {
                    // A known tip replaces those defaults with its own field name, system object
                    // and object, and an OSS log of collect type "提交反馈" is queued. An id that
                    // matches no tip leaves the defaults in place, including the empty entryid.
                    var tip = GetOnLinetTipsWithEntityID(view.Context, ObjectUtils.Object2Int64(id));
                    if (tip != null)
                    {
                        jDataCenterpostdata["entryid"] = id;
                        jDataCenterpostdata["fieldname"] = tip.FFIELDNAME;
                        jDataCenterpostdata["menu"] = tip.FSYSOBJECT ?? "";
                        jDataCenterpostdata["object"] = tip.FOBJECT ?? "";
                        //TIps回复上传OSS功能日志
                        OSSLogInvoke(view.Context, tip, "提交反馈", "", "");
                    }
                    
                }
                // aptime comes from the local server clock.
                jDataCenterpostdata["aptime"] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                jDataCenterpostdata["aptype"] = "在线tips";
                // Page names default to three empty strings, so the URL below still builds when no
                // page id is given.
                var refpagename = new Tuple<string, string, string>("", "", "");
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(pageid))
                {
                    refpagename = MainConsoleServerHelper.GetRefNameWithPageid(view, pageid);
                    // object falls back to the page name (Item3) only when the tip did not supply
                    // one.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(jDataCenterpostdata.GetValue<string>("object", "")))
                    {
                        //资源云需求20230510:refmodename=资源云，item1=模块分类，item2=子系统，item3=页面
                        jDataCenterpostdata["object"] = refpagename.Item3;
                    }
                }
                string prod_inst_code = "";
                // Only the product instance code is wanted here, and the returned auth code is
                // discarded. The code stays empty on a public-cloud data center, when no product
                // instance id is found, or when an exception occurs.
                HelpAssistantServiceHelper.GetAuthCode(view.Context, view, out prod_inst_code);
                jDataCenterpostdata["prodinstcode"] = prod_inst_code;
                jDataCenterpostdata["openid"] = view.Context.KDPassportId ?? "";
                jDataCenterpostdata["useful"] = jarg.GetValue<string>("useful", "");
                jDataCenterpostdata["cflag"] = jarg.GetValue<string>("cflag", "");
                jDataCenterpostdata["content"] = jarg.GetValue<string>("content", "");
                jDataCenterpostdata["msgnotice"] = "否";
                // The same serialized record is sent twice: AES-encrypted under data and as plain
                // text under advice.
                string advice = KDObjectConverter.SerializeObject(jDataCenterpostdata);
                postdata["data"] = CloudAppraiseHelper.AESEncryptCloudAppraise(advice);
                postdata["advice"] = advice;
                // The HTTP post runs on a worker task so the form is not held up; the lambda
                // captures view, postdata, prod_inst_code and refpagename.
                MainWorker.QuequeTask(view.Context, () =>
                {
                    string domain = "https://data.open.kingdee.com/";
                    // The query string carries the passport id, the product instance code, Item2
                    // as subsystem and Item1 as domain, with menu left empty.
                    posturl = string.Format("{0}/datahub-ci-core/api/appraisal/submit?uid={1}&prodinstcode={2}&subsystem={3}&domain={4}&menu={5}", domain,
                        view.Context.KDPassportId ?? "", prod_inst_code, refpagename.Item2, refpagename.Item1, "");
                    HttpClinetRequest ctl = new HttpClinetRequest();
                    string strData = Kingdee.BOS.JSON.KDObjectConverter.SerializeObject(postdata);
                    string returnStr = ctl.Post(posturl, strData, Encoding.UTF8, "application/json;chartset=utf-8");
                }, asynResult =>
                {
                    // Completion callback: only failures are acted on, by logging the exception
                    // and, when present, its inner exception. A successful post is not logged.
                    if (asynResult.Exception != null)
                    {
                        LoggerWithContext.Error(view.Context, "BOS", "PostSubmitOnLineTipsFeedback error POSTURL=" + posturl, asynResult.Exception);
                        if (asynResult.Exception.InnerException != null)
                        {
                            LoggerWithContext.Error(view.Context, "BOS", "PostSubmitOnLineTipsFeedback inner exception", asynResult.Exception.InnerException);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                // Covers failures while parsing args, looking up the tip or building the payload
                // before the task is queued.
                LoggerWithContext.Error(view.Context, "BOS", "PostSubmitOnLineTipsFeedback is error,Url=" + posturl, ex);
            }
        }

        /// <summary>
        /// 获取已配置的在线tips（目前只返回表单列表，未参考老的逻辑返回界面对象）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>表单列表</returns>
        public static List<string> GetConfiguredFormId(Context ctx)
        {
            // Returns the form ids exactly as the service supplies them.
            IOnLineTipsService service = ServiceFactory.GetService<IOnLineTipsService>(ctx);

            try
            {
                return service.GetConfiguredFormId(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

    }
}
