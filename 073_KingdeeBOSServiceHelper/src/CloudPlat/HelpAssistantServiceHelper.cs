/*
 * Wraps the help-assistant service for forms and the IDE, records per user which knowledge-assist
 * version was last viewed, and opens knowledge links. The three query methods each borrow an
 * IHelpAssistantService from ServiceFactory and close it in a finally block, so the service is
 * released even when the call throws. The two save methods store the Version from a
 * NewHelpShowInfo as a user parameter. The form variant keeps one parameter per object or
 * subsystem, while the IDE variant keeps every object in one JSON-valued parameter.
 * OpenKnowledgeLink relies on GetAuthCode, which OnLineTipsServiceHelper also calls to get the
 * product instance code.
 */
using System;

using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.HelpAssistant;
using Kingdee.BOS.BusinessEntity.VelvaLia;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.CloudPlat;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Objects.CommunityIntegration;
using Kingdee.BOS.Core.Objects.MainConsole;
using Kingdee.BOS.Core.VelvaLia;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDHttpUtility;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.ProductModel;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;

namespace Kingdee.BOS.ServiceHelper.CloudPlat
{
    /// <summary>
    /// 帮助小助手服务
    /// </summary>
    public class HelpAssistantServiceHelper
    {
        /// <summary>
        /// 根据表单Id和所属子系统Id，获取帮助小助手显示内容
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formInfo">表单信息</param>
        /// <returns>获取多语言的内容</returns>
        public static ResultInfo<HelpAssistantantInfo> GetHelpAssistInfo(Context ctx, HelpAssistFormInfo formInfo)
        {
            // The service is borrowed for this one call, and the finally block hands it back to
            // ServiceFactory whether the query returns or throws.
            IHelpAssistantService service = ServiceFactory.GetService<IHelpAssistantService>(ctx);

            try
            {
                return service.GetHelpAssistInfo(ctx, formInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据表单ID和所属子系统ID 是否弹出氢原子知识辅助窗口
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formInfo">表单信息</param>
        /// <returns></returns>
        public static ResultInfo<NewHelpShowInfo> IsExistHelpAssistInfo(Context ctx, HelpAssistFormInfo formInfo)
        {
            // Same borrow-and-close pattern as GetHelpAssistInfo; the NewHelpShowInfo type
            // returned here is the one the save methods below take.
            IHelpAssistantService service = ServiceFactory.GetService<IHelpAssistantService>(ctx);

            try
            {
                return service.IsExistHelpAssistInfo(ctx, formInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 知识辅助查看版本后及时更新
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formInfo">页面信息</param>
        /// <param name="showinfo">知识辅助服务返回信息</param>
        public static void SaveUserParameterActiveVersion(Context ctx, HelpAssistFormInfo formInfo, NewHelpShowInfo showinfo)
        {
            // A null argument makes the call a silent no-op: nothing is saved and no error is
            // raised.
            if (formInfo != null && showinfo != null && ctx != null)
            {
                // The object id wins, and the subsystem id is used only when the object id is
                // blank. For example, objectId "BD_X" saves under
                // "BD_X_HelpAssistantActiveVersion", while a blank objectId with subsystemId "S1"
                // saves under "S1_HelpAssistantActiveVersion".
                string key = ObjectUtils.IsNullOrEmptyOrWhiteSpace(formInfo.objectId) ? formInfo.subsystemId : formInfo.objectId;
                // With both ids blank there is no key to save under, so nothing is written.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(key))
                {
                    // Stored for the current user under the same single-space form id that the IDE
                    // variant uses, with the version converted to a string.
                    UserParamterServiceHelper.Save(ctx, " ", ctx.UserId, ObjectUtils.GetString(showinfo.Version), key + "_HelpAssistantActiveVersion", true);
                }
            }
        }

        /// <summary>
        /// 提供给集成开发环境的根据表单ID和所属子系统ID 是否弹出氢原子知识辅助窗口
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formInfo">表单信息</param>
        /// <returns></returns>
        public static ResultInfo<NewHelpShowInfo> IsExistHelpAssistInfoForIDE(Context ctx, HelpAssistFormInfo formInfo)
        {
            // IDE counterpart of IsExistHelpAssistInfo, using the same borrow-and-close pattern.
            IHelpAssistantService service = ServiceFactory.GetService<IHelpAssistantService>(ctx);

            try
            {
                return service.IsExistHelpAssistInfoForIDE(ctx, formInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 提供给集成开发环境的知识辅助查看版本后及时更新
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formInfo">页面信息</param>
        /// <param name="showinfo">知识辅助服务返回信息</param>
        public static void SaveHelpAssistantActiveVersionForIDE(Context ctx, HelpAssistFormInfo formInfo, NewHelpShowInfo showinfo)
        {
            // A null argument again means nothing is saved.
            if (formInfo != null && showinfo != null && ctx != null)
            {
                // All IDE objects share this one parameter, whose value is a JSON object mapping
                // objectId to the last viewed version. It therefore has to be read, changed and
                // written back, not simply overwritten.
                string paramerkey = "BOSIDE_HelpAssistantActiveVersion";
                string SaveParamterjson = string.Empty;
                string parmtervalue = UserParamterServiceHelper.Load(ctx, " ", ctx.UserId, paramerkey);
                // No stored value yet, so a new JSON object is started that holds only this
                // object's version.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(parmtervalue))
                {
                    JSONObject paramjson = new JSONObject();
                    paramjson.Add(formInfo.objectId, ObjectUtils.GetString(showinfo.Version));
                    SaveParamterjson = paramjson.ToJSONString();
                }
                else
                {
                    // Otherwise the stored object is parsed and this objectId's entry is set,
                    // leaving other objects' entries in place. For example, stored {"A":"3"} with
                    // objectId "B" and Version 5 becomes {"A":"3","B":"5"}.
                    JSONObject paramjson = JSONObject.Parse(parmtervalue);
                    paramjson[formInfo.objectId] = ObjectUtils.GetString(showinfo.Version);
                    SaveParamterjson = paramjson.ToJSONString();
                }
                // The merged JSON is written back under the same key for the current user.
                UserParamterServiceHelper.Save(ctx, " ", ctx.UserId, SaveParamterjson, paramerkey, true);

            }
        }

        /// <summary>
        /// 打开知识详细显示页
        /// </summary>
        /// <param name="view">动态表单</param>
        /// <param name="openurl">知识详细页打开地址</param>
        /// <param name="searchText">搜索文本</param>
        public static void OpenKnowledgeLink(IDynamicFormView view, string openurl, string searchText, string pageid = "", string apitype = "search")
        {
            // A blank link does nothing.
            if (string.IsNullOrWhiteSpace(openurl))
            {
                return;
            }
            // A link that is not on the knowledge-base host is opened as a plain web page through
            // a ShowWebURL action on the view, and no auth code is fetched for it.
            if (openurl.IndexOf("vip.kingdee.com") < 0 && view != null)
            {
                //不是知识库知识文章的链接地址,直接打开
                JSONObject varpara = new JSONObject();
                varpara["url"] = openurl;
                varpara["isencode"] = false;
                view.AddAction("ShowWebURL", varpara);
                return;
            }
            string k3kode = "";
            string prodinstcode = "";
            // Both the auth code and the product instance code come back as empty strings when a
            // step fails, and the link is still passed on.
            k3kode = GetAuthCode(view.Context, view, out prodinstcode);

            // Payload handed to KnowledgeSearchHelper together with the auth code; prod_inst_code
            // may be empty here.
            JSONObject js = new JSONObject() { { "openurl", openurl }, { "searchtext", searchText }, { "apitype", apitype }, { "pageid", pageid }, { "prod_inst_code", prodinstcode } };
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(openurl))
            {
                // A link containing channel_level skips the page-name lookup. Every other link
                // gets refmodename built from the page id's three names, so names A, B and C give
                // "A|B|C".
                bool isResourceCloud = openurl.IndexOf("channel_level") >= 0;
                if (!isResourceCloud)
                {
                    //资源云需求20230510:refmodename=资源云，item1=模块分类，item2=子系统，item3=页面
                    Tuple<string, string, string> refpagename = MainConsoleServerHelper.GetRefNameWithPageid(view, pageid);
                    js["refmodename"] = string.Format("{0}|{1}|{2}", refpagename.Item1, refpagename.Item2, refpagename.Item3);
                }
            }
            KnowledgeSearchHelper.OpenKnowledgeLink(view, js, k3kode);
        }

        /// <summary>
        /// 获取K3CODE
        /// </summary>
        /// <param name="view">动态表单</param>
        /// <param name="prodinstcode">产品ID</param>
        /// <returns>k3Code 空字符串则失败</returns>
        internal static string GetAuthCode(Context ctx, IDynamicFormView view, out string prodinstcode)
        {

            try
            {
                prodinstcode = "";
                // For a data-center context on a public-cloud deployment no code is requested, and
                // prodinstcode stays empty.
                if (view != null && view.Context.DatabaseCategory == Context.DataBaseCategory.DataCenter && DataCenterService.IsDeployAsPublicCloud(view.Context))
                {
                    return "";
                }
                // The product instance id is resolved for ctx's user name; a missing product gives
                // an empty id, which ends the method here.
                KDProduct kdProduct = ProductModelContainerFactory.TryGetCurrent(ctx).KDProduct;
                prodinstcode = kdProduct == null ? "" : kdProduct.GetProductInstanceID(ctx.UserName);
                if (string.IsNullOrEmpty(prodinstcode))
                {
                    return "";
                }

                // Two-step exchange: authenticate with the product instance id and passport id to
                // get an access token, then trade that token for an auth code. A failure at either
                // step returns an empty code, but prodinstcode keeps the value set above, and that
                // value is what PostSubmitOnLineTipsFeedback uses.
                ResultInfo<VelvaLiaAuthResult> token = CloudPlatServiceHelper.Authentication(ctx, prodinstcode, ctx.KDPassportId);
                if (!token.Successful)
                {
                    return "";
                }
                ResultInfo<AuthCodeResult> codeinfo = VelvaLiaServiceHelper.GetAuthCode(ctx, token.Result.data.access_token, "");
                if (!codeinfo.Successful)
                {
                    return "";
                }
                return codeinfo.Result.data.auth_code;
            }
            catch (Exception ex)
            {
                // Any exception is logged and not rethrown. prodinstcode is reset so the out value
                // is assigned on this path too.
                prodinstcode = "";
                LoggerWithContext.Error(ctx, "BOS", "GetAuthCode is Exception", ex);
            }
            return "";
        }
        
    }
}
