/*
 * Opens a BillViewForMobile for a bill form and finds the click actions bound to a mobile menu
 * key. OpenSoureBillView and the two obsolete OpenWebView overloads fill a BillOpenParameter the
 * same way. A missing or zero key forces add-new status with no key, a blank page id gets a new
 * GUID and a blank layout id falls back to the metadata's layout. The view is then initialized
 * with the form's provider. GetTabViewClickActions searches tab-view menus and their sub-buttons
 * for the key.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;
using Kingdee.BOS.Mobile.Metadata.ControlElement;
using Kingdee.BOS.Mobile.Metadata.FormElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Web.Bill;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Mobile.Web.OperationHandlers
{
    /// <summary>
    /// 源单查看参数
    /// </summary>
    internal class SoureBillViewOpenParameter
    {
        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 单据窗体元数据
        /// </summary>
        public FormMetadata FormMetadata { get; set; }

        /// <summary>
        /// 单据状态
        /// </summary>
        public OperationStatus OperationStatus { get; set; }

        /// <summary>
        /// 单据编码
        /// </summary>
        public object PKId { get; set; }

        /// <summary>
        /// 交互会话ID
        /// </summary>
        public string PageId { get; set; }

        /// <summary>
        /// 布局ID
        /// </summary>
        public string LayoutId { get; set; }

        /// <summary>
        /// 默认单据类型ID(单据类型插件会用到该属性，如果一个单据插件中已写，请忽略该属性赋值)
        /// </summary>
        public string DefaultBillTypeId { get; set; }

        /// <summary>
        /// 默认业务流程ID(业务流程插件会用到该属性)
        /// </summary>
        public string DefaultBusinessFlowId { get; set; }

        /// <summary>
        /// 输出日志使用的TraceId，可以不赋值，外部会自动生成
        /// </summary>
        public string TraceId { get; set; }
    }

    /// <summary>
    /// 操作处理函数帮助类
    /// </summary>
    internal class OperationHandlerHelper
    {
        /// <summary>
        /// 打开源单查看窗体
        /// </summary>
        internal static BillViewForMobile OpenSoureBillView(SoureBillViewOpenParameter openParameter)
        {
            BusinessInfo model = openParameter.FormMetadata.BusinessInfo;
            Form element = model.GetForm();
            BillOpenParameter openParam = new BillOpenParameter(element.Id, null);
            // Form id and status are also passed as custom parameters beside the typed properties
            // set below.
            openParam.SetCustomParameter("formID", element.Id);

            var strStatus = "";
            // This test counts only null and "0" as no key: PKId 0 gives "AddNew", and PKId 1001
            // with VIEW gives "VIEW".
            if (openParameter.PKId != null && openParameter.PKId.ToString() != "0")
            {
                strStatus = openParameter.OperationStatus.ToString();
            }
            else
            {
                strStatus = "AddNew";
            }

            openParam.SetCustomParameter("status", strStatus);

            openParam.SetCustomParameter("PlugIns", element.CreateFormPlugIns());
            openParam.Context = openParameter.Context;
            openParam.ServiceName = element.ForgaldeRoName;
            openParam.FormMetaData = openParameter.FormMetadata;
            // IsPrimaryValueEmpty also treats a blank string as empty, so PKId " " opens in ADDNEW
            // with a null PkValue, while the status custom parameter above keeps the requested
            // status.
            openParam.Status = IsPrimaryValueEmpty(openParameter.PKId) ? OperationStatus.ADDNEW : openParameter.OperationStatus;
            openParam.PkValue = IsPrimaryValueEmpty(openParameter.PKId) ? null : openParameter.PKId;
            openParam.CreateFrom = CreateFrom.Default;
            openParam.ParentId = 0;
            openParam.GroupId = "";
            // Without a page id, each call gets a new GUID and so a distinct page.
            openParam.PageId = ObjectUtils.IsNullOrEmptyOrWhiteSpace(openParameter.PageId) ? Guid.NewGuid().ToString() : openParameter.PageId;
            // This reads the FormMetaData assigned above, so that assignment must come first.
            openParam.LayoutId = ObjectUtils.IsNullOrEmptyOrWhiteSpace(openParameter.LayoutId) ? openParam.FormMetaData.GetLayoutInfo().Id : openParameter.LayoutId;
            openParam.DefaultBillTypeId = openParameter.DefaultBillTypeId;
            openParam.DefaultBusinessFlowId = openParameter.DefaultBusinessFlowId;
            openParam.TraceId = openParameter.TraceId;


            IResourceServiceProvider provider = element.GetForgaldeRoProvider();
            BillViewForMobile view = new BillViewForMobile();
            // Initialize receives the fully filled parameter, so every property must be set before
            // this call.
            view.Initialize(openParam, provider);
            return view;
        }

        /// <summary>
        /// 打开源单查看窗体
        /// </summary>
        [System.Obsolete("该方法废弃，请使用 BillViewForMobile OpenSoureBillView(OpenSoureBillViewParameter openParameter)")]
        internal static BillViewForMobile OpenWebView(Context context, FormMetadata meta, OperationStatus openStatus = OperationStatus.VIEW, object pkid = null)
        {
            // Passes no page id, layout, bill type or business flow, so a new GUID page id and the
            // metadata's layout are used.
            return OpenWebView(context, meta, openStatus, pkid, null, null, null, null);
        }

        /// <summary>
        /// 打开源单查看窗体
        /// </summary>
        [System.Obsolete("该方法废弃，请使用 BillViewForMobile OpenSoureBillView(OpenSoureBillViewParameter openParameter)")]
        internal static BillViewForMobile OpenWebView(Context context, FormMetadata meta, OperationStatus openStatus, object pkid, string pageId, string layoutId, string defaultBillTypeId, string defaultBusinessFlowId)
        {
            // Fills the parameter the same way as OpenSoureBillView, except that no TraceId is
            // set.
            BusinessInfo model = meta.BusinessInfo;
            Form element = model.GetForm();
            BillOpenParameter openParam = new BillOpenParameter(element.Id, null);
            openParam.SetCustomParameter("formID", element.Id);

            var strStatus = "";
            if (pkid != null && pkid.ToString() != "0")
            {
                strStatus = openStatus.ToString();
            }
            else
            {
                strStatus = "AddNew";
            }
            openParam.SetCustomParameter("status", strStatus);

            openParam.SetCustomParameter("PlugIns", element.CreateFormPlugIns());
            openParam.Context = context;
            openParam.ServiceName = element.ForgaldeRoName;
            openParam.PageId = ObjectUtils.IsNullOrEmptyOrWhiteSpace(pageId) ? Guid.NewGuid().ToString() : pageId;
            openParam.FormMetaData = meta;
            openParam.LayoutId = ObjectUtils.IsNullOrEmptyOrWhiteSpace(layoutId) ? openParam.FormMetaData.GetLayoutInfo().Id : layoutId;
            openParam.Status = IsPrimaryValueEmpty(pkid) ? OperationStatus.ADDNEW : openStatus;
            openParam.PkValue = IsPrimaryValueEmpty(pkid) ? null : pkid;
            openParam.CreateFrom = CreateFrom.Default;
            openParam.ParentId = 0;
            openParam.GroupId = "";
            openParam.DefaultBillTypeId = defaultBillTypeId;
            openParam.DefaultBusinessFlowId = defaultBusinessFlowId;
            IResourceServiceProvider provider = element.GetForgaldeRoProvider();
            BillViewForMobile view = new BillViewForMobile();
            view.Initialize(openParam, provider);
            return view;
        }

        private static bool IsPrimaryValueEmpty(object pk)
        {
            // Empty means null, a string form of "0", or whitespace only: 0, "0" and "" are empty,
            // but "00" is not.
            return (pk == null || (pk.ToString() == "0") || string.IsNullOrWhiteSpace(pk.ToString())) ? true : false;
        }
        /// <summary>
        /// Each appearance is cast to MobileMenuBaseAppearance, which throws InvalidCastException
        /// for any other kind. The first non-null match from its TabMenuValue wins, in array order.
        /// </summary>
        internal static List<FormBusinessService> GetTabViewClickActions(Appearance[] tabViews, string menukey)
        {
            foreach (Appearance view in tabViews)
            {
                MobileMenuBaseAppearance tabview = (MobileMenuBaseAppearance)view;
                List<FormBusinessService> ret = GetTabViewClickActions(tabview.TabMenuValue, menukey);
                if (ret != null)
                {
                    return ret;
                }
            }

            return null;
        }

        //根据menu Key单据底部菜单的按钮的key
        internal static List<FormBusinessService> GetTabViewClickActions(List<BaseTabMenu> lstBaseTabMenu, string menukey)
        {
            // Each top-level menu is checked before its sub-buttons. A top-level key match returns
            // only when its type is 'click'; otherwise the search continues into its sub-buttons
            // and later menus. A sub-button match returns whatever its type, and keys and type
            // compare ignoring case.
            foreach (BaseTabMenu menu in lstBaseTabMenu)
            {
                if (StringUtils.EqualsIgnoreCase(menu.Key, menukey))
                {
                    //为方便跳转到别的界面后，返回这个界面后，改变了单据的状态，返回这个界面再执行操作的场合特殊处理
                    if (StringUtils.EqualsIgnoreCase(menu.Type, "click"))
                    {
                        return menu.ClickActions;
                    }

                }

                // Only one level of sub_button is searched, and each menu needs a non-null list
                // here.
                foreach (BaseTabMenu subMenu in menu.sub_button)
                {
                    if (StringUtils.EqualsIgnoreCase(subMenu.Key, menukey))
                    {
                        return subMenu.ClickActions;
                    }
                }
            }
            // Null means no match, which lets the appearance overload go on to the next tab view.
            return null;
        }
    }
}
