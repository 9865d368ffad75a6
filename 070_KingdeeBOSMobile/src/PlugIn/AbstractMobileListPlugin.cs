/*
 * Base list plug-in for mobile forms, built on the ordinary list plug-in. Its four mobile hooks
 * cover button click, page activation, entry refresh and entry paging. Each forwards its args to
 * InvokePluginMethod under the hook's own name, which is how PythonMobileListPlugIn routes them
 * into script functions. The View property narrows the base view to IMobileListView.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Mobile.PlugIn.Args;

namespace Kingdee.BOS.Mobile.PlugIn
{
    /// <summary>
    /// 定义移动端列表插件
    /// </summary>
    public class AbstractMobileListPlugin : AbstractListPlugIn, IMobileListModelPlugin, IMobileListViewPlugin
    {
        /// <summary>
        /// 视图相关数据
        /// </summary>
        public new IMobileListView View
        {
            // Explicit cast: a base view that does not implement IMobileListView throws
            // InvalidCastException when read.
            get { return (IMobileListView)base.View; }
        }

        #region 移动端业务插件

        /// <summary>
        /// 界面类按钮点击调用插件事件
        /// </summary>
        /// <param name="e"></param>
        public virtual void AppButtonClick(Kingdee.BOS.Mobile.PlugIn.Args.AppButtonClickEventArgs e)
        {
            // The args type is fully qualified so the Mobile one is meant, not a same-named type
            // from another imported namespace.
            this.InvokePluginMethod("AppButtonClick", e);
        }

        /// <summary>
        /// 移动端页面激活时执行事件
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnMobilePageActive(Kingdee.BOS.Mobile.PlugIn.Args.MobilePageActiveEventArgs e)
        {
            this.InvokePluginMethod("OnMobilePageActive", e);
        }

        /// <summary>
        /// 当前单据体数据刷新
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnEntityRefresh(Kingdee.BOS.Mobile.PlugIn.Args.EntityRefreshEventArgs e)
        {
            // Forwarded under the literal name; a subclass override that skips base never reaches
            // InvokePluginMethod for this hook.
            this.InvokePluginMethod("OnEntityRefresh", e);
        }
        
        /// <summary>
        /// 当前单据体分页执行事件
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnEntityPageChange(Kingdee.BOS.Mobile.PlugIn.Args.PageChangeEventArgs e)
        {
            this.InvokePluginMethod("OnEntityPageChange", e);
        }

        #endregion
    }
}
