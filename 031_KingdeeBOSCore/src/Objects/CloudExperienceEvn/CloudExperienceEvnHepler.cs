/*
 * Queries a remote video-list service for one page and scene of the current view.
 * QueryVideoListApi resolves the page's form ID through the wrapped view and builds a JSON request
 * carrying the current user's passport ID and name. It posts that request to a path under the
 * configured domain and returns the videoEntityList array from the reply's data member. Failures
 * yield an empty array, with the reason in QueryApiResultMessage when the server reports one, or a
 * log entry when an exception is thrown.
 */
using System;
using System.Text;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDHttpUtility;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Objects.CloudExperienceEvn
{
    /// <summary>
    /// 云体验环境辅助类
    /// </summary>
    public class CloudExperienceEvnHepler
    {
        private IDynamicFormView _view;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="view"></param>
        public CloudExperienceEvnHepler(IDynamicFormView view)
        {
            this._view = view;
        }
        /// <summary>
        /// 获取最后一次请求的结果
        /// </summary>
        public string QueryApiResultMessage { get; private set; }

        /// <summary>
        /// 查询指定场景、指定页面的视频列表
        /// </summary>
        /// <param name="objparam">查询参数（pageid、sceneId）</param>
        public JSONArray QueryVideoListApi(JSONObject objparam)
        {
            // With no parameters or no view, an empty array is returned before the message is
            // reset.
            if (objparam == null || this._view == null)
            {
                return new JSONArray();
            }
            this.QueryApiResultMessage = "";
            JSONArray jarResult = new JSONArray();
            //获取参数
            string strQueryPageId = objparam.GetValue<string>("pageid", "");
            string strSceneId = objparam.GetValue<string>("sceneId", "");
            // A pageid naming an open page of form X sends pageId X; an unknown page gives a blank
            // pageId.
            IDynamicFormView viewQuery = this._view.GetView(strQueryPageId);
            string strFormId = viewQuery == null ? "" : ViewUtils.GetFormId(viewQuery);
            // The main system menu card, whether given as the page ID or resolved as the form ID,
            // is sent with a blank page ID.
            if (strFormId=="BOS_MainSystemMenuCard" ||strQueryPageId== "BOS_MainSystemMenuCard")
            {
                strFormId = "";//BOS_MainSystemMenuCard时，页面ID传空
            }
            //构建发送参数
            JSONObject objSend = new JSONObject
            {
                { "uid", this._view.Context == null ? "" : ObjectUtils.GetString(this._view.Context.KDPassportId) },//当前请求用户
                { "productCode", "YXK" },//当前请求产品代号
                { "pageId", strFormId },//当前请求页面标识
                { "sceneId", strSceneId },//当前请求场景标识
                { "userId", this._view.Context != null ? this._view.Context.UserName ?? "" : "" }//当前passport登录的用户名
            };
            //发送请求
            String strSend = KDObjectConverter.SerializeObject(objSend);
            // Trailing slashes are trimmed from the configured domain so that the appended path
            // does not produce a doubled slash.
            String stUrl = KDConfiguration.Current.IERPDemainUrl.TrimEnd('/') + "/ierp/kapi/app/kded_expectmana/QueryVideoListApi";
            String strRes = "";
            try
            {
                HttpClinetRequest clinetRequest = new HttpClinetRequest();
                clinetRequest.Timeout = 3000;
                strRes = clinetRequest.Post(stUrl, strSend, Encoding.UTF8, "application/json");//提交请求
                // The reply counts as a success only when its success member reads as "true",
                // ignoring case; otherwise its message, or a localized default, is kept for the
                // caller and an empty array is returned.
                JSONObject objRes = JSONObject.Parse(strRes);//获取请求结果
                //是否请求成功
                if (!StringUtils.EqualsIgnoreCase(objRes.GetValue<string>("success", ""), "true"))
                {
                    this.QueryApiResultMessage = objRes.GetValue<string>("message", ResManager.LoadKDString("未知失败消息", "00215199000007167", SubSystemType.BOS));
                    return jarResult;//返回空数据
                }
                //获取返回的data节点数据
                JSONObject dataObj = objRes.ContainsKey("data") ? JSONObject.Parse(KDObjectConverter.SerializeObject(objRes["data"])) : new JSONObject();
                // The data member is round-tripped through serialization so it can be read as a
                // JSONObject; a missing member gives an empty object, and so an empty result,
                // while a null parse is reported as a format error.
                if (dataObj == null)
                {
                    this.QueryApiResultMessage = ResManager.LoadKDString("格式错误", "00215199000006406", SubSystemType.BOS);
                    return jarResult;//返回空数据
                }
                //解析返回的data节点数据
                if (dataObj.ContainsKey("videoEntityList"))
                {
                    if (dataObj["videoEntityList"] is JSONArray)
                    {
                        jarResult = dataObj["videoEntityList"] as JSONArray;
                    }
                    else
                    {
                        // A value that is not already an array is serialized and parsed again as
                        // one.
                        jarResult = JSONArray.Parse(KDObjectConverter.SerializeObject(dataObj["videoEntityList"]));
                    }
                }
            }
            catch (Exception ex)
            {
                // The URL, the request body and any response received are logged before the error;
                // QueryApiResultMessage stays empty here, and the empty array is returned because
                // jarResult is assigned only as the last step of the try block.
                Logger.Info("CloudExperienceEvnHepler.QueryVideoListApi.Request", String.Format("{0}\r\nBody:{1}\r\n Response:{2}", stUrl, strSend, strRes));
                Logger.Error("CloudExperienceEvnHepler.QueryVideoListApi.Request.Request", ex.Message, ex);
            }
            return jarResult;
        }
    }
}
