/*
 * Manages the related-query panel at the bottom of a list view: opening the scheme-setting page,
 * toggling the panel, showing and refreshing the query form inside it, and setting its tip text.
 * The shared state is the RqViewParam returned by RqViewParam.GetViewRqInfo(listView), whose
 * PageId records whether a panel is open. OpenCloseRqQueryPanel sets and clears that PageId.
 * OpenRqQueryForm, RefreshRqQueryForm and SetRqViewTips look the panel up by it, so the panel must
 * be opened first or they return false. UpdateViewParam puts a QueryArg built from the list under
 * "ParaKey_QueryArg", where the panel form reads it.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Objects.RelatedQuery;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.ServiceHelper.RelatedQuery
{
    public static class ViewRqUtils
    {
        /// <summary>
        /// 在当前页面打开关联查询方案设置界面
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool OpenRqSchemeSetting(IDynamicFormView view)
        {
            // A null view returns false and opens nothing.
            if (view == null)
            {
                return false;
            }

            Form form = view.BillBusinessInfo.GetForm();
            if (form == null)
            {
                return false;
            }

            // Only forms whose ElementType is 100 or 400 go on; any other returns false without
            // showing a page.
            if (form.ElementType != 100 && form.ElementType != 400)
            {
                return false;
            }

            // A new PageId is made on every call, so each call opens a fresh tab; ParentPageId
            // ties it to the current view.
            var showParam = new DynamicFormShowParameter
            {
                FormId = "BOS_RqSchemeForm",
                ParentPageId = view.PageId,
                PageId = Guid.NewGuid().ToString()
            };
            showParam.OpenStyle.ShowType = ShowType.MainNewTabPage;
            // Passes the current form's Id to the scheme page under the key "Para_FormId".
            showParam.CustomParams["Para_FormId"] = form.Id;
            view.ShowForm(showParam);

            return true;
        }

        /// <summary>
        /// 当前页面打开或关闭关联查询 底部页面
        /// </summary>
        /// <param name="listView"></param>
        /// <param name="openIfNotExist"></param>
        /// <param name="closeIfExist"></param>
        /// <returns></returns>
        public static bool OpenCloseRqQueryPanel(IListView listView, bool openIfNotExist, bool closeIfExist, CallOpViewType viewType)
        {
            // If the list has no related-query info, it returns false and the panel is left as it
            // is.
            var viewRqInfo = RqViewParam.GetViewRqInfo(listView);
            if (viewRqInfo == null)
            {
                return false;
            }

            // Locking the shared RqViewParam stops two concurrent toggles on the same list from
            // both seeing an empty PageId and opening twice.
            lock (viewRqInfo)
            {
                // An empty or whitespace PageId means no panel is open. With one open, only
                // closeIfExist acts; with none open, only openIfNotExist acts; otherwise nothing
                // changes.
                if (viewRqInfo.PageId.IsNullOrEmptyOrWhiteSpace())
                {
                    if (openIfNotExist)
                    {
                        OpenPanelRelatedQuery(listView);
                        // OpenPanelRelatedQuery only reserves the container and queues a client
                        // request. The PageId made here is the id that OpenRqQueryForm later gives
                        // the form.
                        viewRqInfo.PageId = Guid.NewGuid().ToString();
                    }
                }
                else
                {
                    if (closeIfExist)
                    {
                        ClosePanelRelatedQuery(listView, viewRqInfo.PageId, viewType);
                        // Clearing PageId after closing lets the next call open the panel again.
                        viewRqInfo.PageId = null;
                    }
                }
            }

            // Returns true whenever the info exists, even when neither flag made a change.
            return true;
        }

        /// <summary>
        /// 在底部打开 关联查询界面
        /// </summary>
        /// <param name="listView"></param>
        /// <returns></returns>
        public static bool OpenRqQueryForm(IListView listView)
        {
            var viewRqInfo = RqViewParam.GetViewRqInfo(listView);
            // Needs a PageId that OpenCloseRqQueryPanel has already set; otherwise it returns
            // false.
            if (viewRqInfo == null || viewRqInfo.PageId.IsNullOrEmptyOrWhiteSpace())
            {
                return false;
            }

            var showParam = new DynamicFormShowParameter
            {
                FormId = "BOS_RqSample",
                PageId = viewRqInfo.PageId,
                ParentPageId = listView.PageId
            };
            // Copies the list's current query arguments into the new form's complex parameters
            // before it is shown.
            UpdateViewParam(showParam.CustomComplexParams, listView, viewRqInfo);
            // The form is placed inside the list's "FList" container, the same control in which
            // OpenPanelRelatedQuery reserved empty bottom space.
            showParam.OpenStyle.ShowType = ShowType.InContainer;
            showParam.OpenStyle.TagetKey = "FList";
            listView.ShowForm(showParam);

            return true;
        }

        /// <summary>
        /// 刷新关联查询界面
        /// </summary>
        /// <param name="listView"></param>
        /// <param name="batchQuery"></param>
        /// <returns></returns>
        public static bool RefreshRqQueryForm(IListView listView, bool batchQuery, CallOpViewType viewType)
        {
            var viewRqInfo = RqViewParam.GetViewRqInfo(listView);
            if (viewRqInfo == null)
            {
                return false;
            }

            // Finds the open panel view by PageId; a missing id or a view that can't be found
            // gives false.
            IDynamicFormView rqView = viewRqInfo.PageId.IsNullOrEmptyOrWhiteSpace() ? null : listView.GetView(viewRqInfo.PageId);
            if (rqView == null)
            {
                return false;
            }

            // EnableBatch is stored first because UpdateViewParam reads it into
            // QueryArg.BatchQuery.
            viewRqInfo.EnableBatch = batchQuery;
            // Replaces the query argument in the existing view's open parameters, then refreshes
            // the view so it uses the new argument.
            UpdateViewParam(rqView.OpenParameter.GetCustomParameters(), listView, viewRqInfo);
            rqView.Refresh();
            // The panel's actions are sent through the list view only when the caller is the
            // parent list.
            if (viewType == CallOpViewType.ParentListView)
            {
                listView.SendDynamicFormAction(rqView);
            }
            return true;
        }

        /* 以下代码要求 ，关联查询界面必须由 ListView 中打开 */

        /// <summary>
        /// 设置底部页面提示
        /// </summary>
        /// <param name="listView"></param>
        /// <param name="userTips"></param>
        /// <returns></returns>
        public static bool SetRqViewTips(IListView listView, string userTips)
        {
            var viewRqInfo = RqViewParam.GetViewRqInfo(listView);
            if (viewRqInfo == null)
            {
                return false;
            }
            // Looks up the panel by the stored PageId; if it isn't found, it returns false.
            var paramView = listView.GetView(viewRqInfo.PageId);
            if (paramView == null)
            {
                return false;
            }

            // Sets the text of the panel's "FLabelDescForUser" label, then sends the panel's
            // actions through the list view.
            paramView.GetControl("FLabelDescForUser").SetCustomPropertyValue("Text", userTips);
            listView.SendDynamicFormAction(paramView);
            return true;
        }

        /* 以下相关方法 是上面方法的辅助函数*/

        /// <summary>
        /// 是否是关联查询结果界面（非用于界面管理）
        /// </summary>
        /// <param name="listView"></param>
        /// <returns></returns>
        public static bool IsRelatedQueryView(IListView listView)
        {
            if (listView == null || listView.OpenParameter == null)
            {
                return false;
            }

            // Returns true only when the "List_RelatedQuery" custom parameter converts to true;
            // with false passed as the default, a missing value gives false.
            bool result = listView.OpenParameter.GetCustomParameter("List_RelatedQuery").Object2Bool(false);
            return result;
        }

        /// <summary>
        /// 特殊处理使用页面变量 此函数被 ListBillBaseService 调用
        /// </summary>
        /// <param name="listView"></param>
        /// <param name="showParam"></param>
        public static void SetInnerBillOpenStyle(IListView listView, DynamicFormShowParameter showParam)
        {
            // Lists that aren't related-query results keep showParam unchanged.
            if (!IsRelatedQueryView(listView))
            {
                return;
            }

            RqUserParameter relatedParam = RelatedQueryServiceHelper.LoadUserParam(listView.Context, listView.Context.UserId);
            if (relatedParam == null)
            {
                return;
            }
            // Switches to a new main tab only when the user's OpenBillInMainTab is set; otherwise
            // the caller's show type stays.
            if (relatedParam.OpenBillInMainTab)
            {
                showParam.OpenStyle.ShowType = ShowType.MainNewTabPage;
            }
        }

        private static void UpdateViewParam(Dictionary<string, object> customParams, IListView listView, RqViewParam rqParam)
        {
            // A null dictionary means nothing is written.
            if (customParams == null)
            {
                return;
            }

            // A new QueryArg is built from the list's current state on every call, with BatchQuery
            // taken from the shared info.
            var queryArgs = QueryArg.CreateQueryArg(listView);
            queryArgs.BatchQuery = rqParam.EnableBatch;
            customParams["ParaKey_QueryArg"] = queryArgs;
        }

        private static Control GetListControl(IDynamicFormView view)
        {

            // Any failure to get "FList" is rethrown as a KDException saying the form doesn't
            // support related query; the first exception is dropped.
            try
            {
                return view.GetControl("FList"); // 获取自定义控件 FList，已约定为列表的Key
            }
            catch (Exception)
            {
                throw new KDException("BOS", "当前表单暂不支持关联查询操作");
            }
        }

        private static void OpenPanelRelatedQuery(IDynamicFormView view)
        {
            // A height of 300 is used when there is no context or no saved user parameter.
            int height = 300;
            if (view.Context != null)
            {
                RqUserParameter relatedParam = RelatedQueryServiceHelper.LoadUserParam(view.Context, view.Context.UserId);
                if (relatedParam != null)
                {
                    height = relatedParam.ListPanelHeight;
                }
            }

            // Asks the grid to reserve an empty bottom container of the chosen height.
            GetListControl(view).InvokeControlMethod("SetGridBootEmptyContainer", new object[] { true, height });

            var evtData = new JSONObject();
            evtData["EventData"] = DateTime.Now;

            // The request is only queued on the view as a "fireCustomRequest" action, with the
            // current time as its event data.
            var action = new JSONObject();
            action["key"] = "OpenRelatedQueryInBottomPanel";
            action["eventName"] = "CustomEvents";
            action["delay"] = "1000"; // 度量频次默认1秒内合并为1次
            action["data"] = evtData;

            // 关联查询主动触发 该业务动作，以后续加载界面
            view.AddAction("fireCustomRequest", action);
        }

        private static void ClosePanelRelatedQuery(IDynamicFormView view, string pageId, CallOpViewType viewType)
        {
            // The panel view may already be gone, so Close is called only when it is found.
            IDynamicFormView dynamicFormView1 = view.GetView(pageId);
            if (dynamicFormView1 != null)
            {
                dynamicFormView1.Close();
            }
            // The order depends on the caller. From the parent list, the panel's actions go
            // through the list before the container collapses. From the panel, the container
            // collapses first, then the list's actions go through the panel.
            if (viewType == CallOpViewType.ParentListView)
            {
                view.SendDynamicFormAction(dynamicFormView1);
                GetListControl(view).InvokeControlMethod("CloseGridBootEmptyContainer");
            }
            else if(viewType == CallOpViewType.RelatedQueryView)
            {
                GetListControl(view).InvokeControlMethod("CloseGridBootEmptyContainer");
                if (dynamicFormView1 != null)
                {
                    dynamicFormView1.SendDynamicFormAction(view);
                }
            }
            
        }



    }
}
