/*
 * Helpers that turn requests into client actions on an IDynamicFormView: HTTP calls, browser
 * popups, URLs, message boxes and broadcast popups. Each builds a JSON payload and queues it with
 * AddAction. RequestInternetHttp and LowerRightPopMsssage also flush the queue with
 * SendDynamicFormAction; the other helpers only queue and rely on a later send. ShowMessage links
 * a callback to the box by storing it under a new GUID in the view's private _callBackActions
 * dictionary, found by reflection, and passing that GUID as "id".
 */
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Kingdee.BOS.Core.DynamicForm
{
    public static class ViewCommonAction
    {
        /// <summary>
        /// 网络HTTP请求
        /// </summary>
        /// <param name="view"></param>
        /// <param name="values"></param>
        public static void RequestInternetHttp(IDynamicFormView view, JSONArray values, bool isH5ServerCall = true)
        {
            // A null array sends nothing, not even an empty action.
            if (values == null)
            {
                return;
            }

            // Each element is cast to JSONObject in the loop below, so every entry must be one.
            if (view.ClientType == ClientType.H5)
            {
                //H5走Server端调用，考虑到热刷新情况，
                foreach (JSONObject item in values)
                {
                    item["isservercall"] = isH5ServerCall;
                    item["plusmethod"] = "InvokeRequestInternetHttp";
                }
            }
            view.AddAction("RequestInternetHttp", values);
            // Sends right away instead of waiting for the request to finish.
            view.SendDynamicFormAction(view);
        }

        /// <summary>
        /// 显示扩展弹窗表单
        /// </summary>
        /// <param name="view"></param>
        /// <param name="obj"></param>
        public static void ShowKDWebbrowseForm(IDynamicFormView view, JSONObject obj)
        {
            // Only queued; the caller or the framework must send the view's actions for the client
            // to act on it.
            view.AddAction("ShowKDWebbrowseForm", obj);
        }

        /// <summary>
        /// 在网页弹窗或新界面打开URL
        /// </summary>
        /// <param name="view"></param>
        /// <param name="url"></param>
        public static void ShowWebURL(IDynamicFormView view, string url)
        {
            view.AddAction("ShowWebURL", url);
        }

        /// <summary>
        /// 显示消息框
        /// </summary>
        /// <param name="view">动态表单视图</param>
        /// <param name="msg">消息内容</param>
        /// <param name="title">标题</param>
        /// <returns></returns>
        public static void ShowMessage(IDynamicFormView view, string msg, string title = "", Action<MessageBoxResult> callBack = null, bool isAutoClose = true)
        {
            // Wraps the auto-close choice as "allowautoclose" and uses the OK button with the
            // Notice type.
            JSONObject otherset = new JSONObject();
            otherset["allowautoclose"] = isAutoClose;
            ShowMessage(view, msg, title, MessageBoxOptions.OK, MessageBoxType.Notice, callBack, otherset);
        }

        /// <summary>
        /// 显示消息框
        /// </summary>
        /// <param name="view">动态表单视图</param>
        /// <param name="msg">消息内容</param>
        /// <param name="title">标题</param>
        /// <param name="options">按钮组合</param>
        /// <param name="msgType">消息类型</param>
        /// <param name="callBack">回调委托</param>
        /// <returns></returns>
        public static void ShowMessage(IDynamicFormView view, string msg, string title = "",
            MessageBoxOptions options = MessageBoxOptions.OK,
            MessageBoxType msgType = MessageBoxType.Notice,
            Action<MessageBoxResult> callBack = null, JSONObject otherSet = null)
        {
            JSONObject data = new JSONObject();
            data.Put("title", title);
            data.Put("msg", msg);
            // The options are sent as an int, while msgType is put in as the enum value.
            data.Put("option", (int)options);
            data.Put("msgType", msgType);
            if (callBack != null)
            {
                // If the callback cannot be registered, no "id" is sent and the box still shows,
                // but nothing is called back.
                string id = AddCallBackActionToView(view, callBack);
                if (id != null)
                {
                    data.Put("id", id);
                }
            }
            if (otherSet != null)
            {
                data.Put("otherset", otherSet);
            }
            view.AddAction("showConfirm", data);
        }

        /// <summary>
        /// 将回调方法添加到view中
        /// </summary>
        /// <param name="view"></param>
        /// <param name="callBack"></param>
        /// <returns></returns>
        public static string AddCallBackActionToView(IDynamicFormView view, Action<MessageBoxResult> callBack)
        {
            if (callBack != null)
            {
                string guid = Guid.NewGuid().ToString();
                Type t = view.GetType();
                // Type.GetField on the runtime type does not return private fields declared only
                // in a base class. The field must therefore be declared on the view's own class;
                // IgnoreCase lets its casing differ.
                FieldInfo fi = t.GetField("_callBackActions",
                                          BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (fi != null)
                {
                    Dictionary<string, object> callBackActions = fi.GetValue(view) as Dictionary<string, object>;
                    if (callBackActions != null)
                    {
                        // A fresh GUID key keeps Add from colliding with callbacks already stored.
                        callBackActions.Add(guid, callBack);
                        return guid;
                    }
                }
            }
            // Null means no callback was given, no field was found, or the field is not a
            // Dictionary<string, object>.
            return null;
        }
        /// <summary>
        /// 显示橱窗消息
        /// </summary>
        /// <param name="view"></param>
        /// <param name="popmsgs"></param>
        public static void LowerRightPopMsssage(IDynamicFormView view, List<LowerRightPopMsgEntity> popmsgs)
        {
            // Returns on null or empty input, and also when IsForbidBroadcast is set, before any
            // item is touched.
            if (popmsgs == null || popmsgs.Count == 0)
            {
                return;
            }
            //获取检查禁止控制台消息的参数值，当为true的时候不执行其代码.
            if (KDConfiguration.Current.IsForbidBroadcast == true)
            {
                return;
            }
            JObject datapar = new JObject();
            JArray jboLRPops = new JArray();
            foreach (LowerRightPopMsgEntity item in popmsgs)
            {
                JObject jboLRPop = new JObject();
                // The size is clamped on the caller's item objects themselves. Example: 150 x 300
                // becomes 190 x 300, and 100 x 100 becomes 190 x 285.
                if (item.Height < 190)
                {
                    item.Height = 190;
                }
                if (item.Width < 285)
                {
                    item.Width = 285;
                }
                if (!string.IsNullOrEmpty(item.ID))
                {
                    jboLRPop["id"] = item.ID;
                }
                // The not-again option turns on the category link and a default title. It stays on
                // only when ID and TargetPageId are both set, in which case the link tag becomes
                // the item's ID.
                if (item.CategoryNotPopAgainFun == true)
                {
                    item.CategoryIsLink = true;
                    if (string.IsNullOrEmpty(item.CategoryTitle))
                    {
                        item.CategoryTitle = "不再显示";
                    }
                    if (string.IsNullOrEmpty(item.ID) || string.IsNullOrEmpty(item.TargetPageId))
                    {
                        item.CategoryNotPopAgainFun = false;
                    }
                    //标记项为与不弹出相关连的对象，因为其值用于与缓存相对应，不能有空格，以防出错
                    else
                    {
                        item.CategoryLinkTag = item.ID;
                    }
                }
                jboLRPop["height"] = item.Height;
                jboLRPop["width"] = item.Width;
                jboLRPop["title"] = item.Title;
                jboLRPop["contentimg"] = item.TitleIcon;
                jboLRPop["linkurl"] = item.LinkUrl;
                jboLRPop["linkcontent"] = item.LinkContent;
                jboLRPop["content"] = item.Content;
                jboLRPop["stylekey"] = item.StyleKey;
                jboLRPop["categorytitle"] = item.CategoryTitle;
                jboLRPop["categoryislink"] = item.CategoryIsLink;
                jboLRPop["categorylinktag"] = item.CategoryLinkTag;
                jboLRPop["categorynotpopagainfun"] = item.CategoryNotPopAgainFun;
                jboLRPop["stackbroad"] = item.StackBroad;
                jboLRPop["stackbroadmillss"] = item.StackBroadMillss;
                // Zero or a negative value leaves the key out of the item, so the popup does not
                // close on a timer.
                if (item.AutoCloseInterval > 0)
                {
                    jboLRPop["autocloseinterval"] = item.AutoCloseInterval;
                }
                jboLRPop["firelinkevent"] = item.FireLinkEvent;
                jboLRPop["linktag"] = item.LinkTag;
                jboLRPop["targetpageid"] = item.TargetPageId;
                jboLRPop["userbehavioropname"] = item.UserBehaviorOpName == null ? "" : item.UserBehaviorOpName;
                jboLRPops.Add(jboLRPop);
            }

            string strsingleServerUrl = KDConfiguration.Current.IAlleTraGateWays;
            // Drops the last character of the gateway setting, e.g. "abc/" becomes "abc". An empty
            // value makes Substring throw.
            strsingleServerUrl = strsingleServerUrl.Substring(0, strsingleServerUrl.Length - 1);
            datapar["pushbysrc"] = true;//为 true 表示服务器推送方式
            datapar["src"] = strsingleServerUrl;
            datapar["items"] = jboLRPops;
            // When the console page's view exists, the box is queued there and that view is sent.
            // Otherwise it falls back to "sendBroadcast" on the current view.
            IDynamicFormView mainView = view.GetView(view.Context.ConsolePageId);
            if (mainView != null)
            {
                mainView.AddAction("ShowBroadcastBox", datapar);
                view.SendDynamicFormAction(mainView);
            }
            else
            {
                view.AddAction("sendBroadcast", datapar);
                view.SendDynamicFormAction(view);
            }
        }
    }
}
