/*
 * Base class for mobile form plug-ins. It exposes the current view as IMobileView and gives access
 * to the parent form view. It declares one virtual handler for each mobile model or view event.
 * Each handler body only passes an event name and its argument on to the inherited
 * InvokePluginMethod, so a subclass overrides just the events it needs. An override that does not
 * call base leaves out that forwarding for its event. Most handlers forward their own method name;
 * CalendarViewButtonClick forwards "CalendarViewMonthBtnClick" instead, so anything keyed on the
 * forwarded string sees that name.
 */
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.Mobile.PlugIn
{
    /// <summary>
    /// Implements the mobile model and view plug-in interfaces on top of the dynamic form plug-in
    /// base, so a single instance receives both data-loading events (LoadData, AfterLoadData) and
    /// interface events such as clicks, scans, uploads and cache callbacks.
    /// </summary>
    public class AbstractMobilePlugin : AbstractDynamicFormPlugIn, IMobileModelPlugin, IDynamicFormModelPlugIn, IMobileViewPlugin, IDynamicFormViewPlugIn
    {
        #region 属性
        /// <summary>
        /// 获取"移动端操作视图"
        /// </summary>
        public new IMobileView View { get { return (IMobileView)base.View; } }

        /// <summary>
        /// The view that opened this one (its session carries the data handed to this page).
        /// </summary>
        public IDynamicFormView ParentFormView { get { return base.View == null ? null : base.View.ParentFormView; } }

        /// <summary>
        /// The control of the mobile view with that key.
        /// </summary>
        public Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.Control GetControl(string key)
        {
            // Reads through the View property, so the underlying view must implement IMobileView
            // or the cast throws InvalidCastException. A null view fails here with
            // NullReferenceException, unlike ParentFormView, which checks for null and returns
            // null.
            return this.View.GetControl(key);
        }
        #endregion

        #region 事件

        #region 模型层事件

        /// <summary>
        /// 数据初始化
        /// </summary>
        /// <remarks>1.初始化数据包(ListPageData/FormData)时，触发的事件
        /// 2.如果事件返回结果为空（e.Result），则直接使用LoadData中缓存数据
        /// 3.如果事件返回结果不为空，则使用返回结果，并且更新到缓存中</remarks>
        public virtual void LoadData(LoadDataEventArgs e) { this.InvokePluginMethod("LoadData", e); }

        /// <summary>
        /// 数据初始化后
        /// </summary>
        /// <remarks>1.初始化数据包(ListPageData/FormData)完成后执行
        /// 2.主要用于变更数据包数据事件的加载</remarks>
        public virtual void AfterLoadData(EventArgs e) { this.InvokePluginMethod("AfterLoadData", e); }
        #endregion

        #region 界面层事件

        /// <summary>
        /// 辐射控件点击
        /// </summary>
        public virtual void MetroViewItemClick(MetroViewItemClickEventArgs e) { this.InvokePluginMethod("MetroViewItemClick", e); }
        /// <summary>
        ///  辐射控件单条删除
        /// </summary>
        /// <param name="e"></param>
        public virtual void MetroViewItemDelete(MetroViewItemClickEventArgs e) { this.InvokePluginMethod("MetroViewItemDelete", e); }

        /// <summary>
        /// 列表行点击
        /// </summary>
        public virtual void ListEditViewClick(ListEditViewClickEventArgs e) { this.InvokePluginMethod("ListEditViewClick", e); }

        /// <summary>
        /// 定位完成
        /// </summary>
        public virtual void AfterMobileClientLocated(MobileClientLocatedEventArgs e) { this.InvokePluginMethod("AfterMobileClientLocated", e); }

        /// <summary>
        /// 选择器滚动完成
        /// </summary>
        public virtual void WheelSelectorScrollingFinished(Args.WheelSelectorScrollingFinishedEventArgs e) { this.InvokePluginMethod("WheelSelectorScrollingFinished", e); }

        /// <summary>
        /// 日期列表滚动完成
        /// </summary>
        public virtual void WheelDateScrollingFinished(Args.WheelDateScrollingFinishedEventArgs e) { this.InvokePluginMethod("WheelDateScrollingFinished", e); }

        /// <summary>
        /// 月份按钮点击
        /// </summary>
        public virtual void CalendarViewButtonClick(CalendarViewClickEventArgs e) { this.InvokePluginMethod("CalendarViewMonthBtnClick", e); }

        /// <summary>
        /// 天格子点击
        /// </summary>
        public virtual void CalendarViewCellClick(CalendarViewClickEventArgs e) { this.InvokePluginMethod("CalendarViewCellClick", e); }

        /// <summary>
        /// 标签点击
        /// </summary>
        public virtual void LabelClick(Args.LabelClickEventArgs e) { this.InvokePluginMethod("LabelClick", e); }

        /// <summary>
        /// 扫描完成
        /// </summary>
        public virtual void AfterCodeScan(string e) { this.InvokePluginMethod("AfterCodeScan", e); }
        /// <summary>
        /// 获取蓝牙设备完成
        /// </summary>
        public virtual void AfterGetDevices(JSONArray e) { this.InvokePluginMethod("AfterGetDevices", e); }
        /// <summary>
        /// 获取IBeacon消息完成
        /// </summary>
        public virtual void AfterGetMessage(JSONArray e) { this.InvokePluginMethod("AfterGetMessage", e); }
        /// <summary>
        /// 上传完成
        /// </summary>
        public virtual void AfterMobileUpload(Args.MobileUploadEventArgs e) { this.InvokePluginMethod("AfterMobileUpload", e); }
        /// <summary>
        /// Forwards the result array unchanged under "AfterPoiSearch". As with AfterGetDevices and
        /// AfterGetMessage, no typed event args are built, so an override reads the JSONArray
        /// directly.
        /// </summary>
        public virtual void AfterPoiSearch(JSONArray e) { this.InvokePluginMethod("AfterPoiSearch", e); }
        /// <summary>
        /// 基础资料设置使用组织
        /// </summary>
        public virtual void OnSetBaseDataUseOrg(Args.SetBaseDataUseOrgEventArgs e) { this.InvokePluginMethod("OnSetBaseDataUseOrg", e); }
        /// <summary>
        /// 报表专用
        /// </summary>
        public virtual void TableFieldRowClick(TableFieldRowClickEventArgs e)
        {
            // This and the next three report-only hooks (BeforeControlSetValue, ChartFieldClick,
            // BeforeLoadReportData) each forward their args under their own method name, so the
            // forwarded string matches the method an override replaces.
            this.InvokePluginMethod("TableFieldRowClick", e);
        }
        /// <summary>
        /// 报表专用
        /// </summary>
        public virtual void BeforeControlSetValue(BeforeControlSetValueEventArgs e)
        {
            this.InvokePluginMethod("BeforeControlSetValue", e);
        }
        /// <summary>
        /// 报表专用
        /// </summary>
        public virtual void ChartFieldClick(ChartFieldClickEventArgs e)
        {
            this.InvokePluginMethod("ChartFieldClick", e);
        }
        /// <summary>
        /// 报表专用
        /// </summary>
        public virtual void BeforeLoadReportData(BeforeLoadReportDataEventArgs e)
        {
            this.InvokePluginMethod("BeforeLoadReportData", e);
        }

        /// <summary>
        /// 表单定时器触发
        /// </summary>
        public virtual void TimerTick(string timerkey)
        {
            // Unlike most handlers here, the timer passes only the timer key string and no args
            // object, so a form with several timers must compare that key to tell them apart.
            this.InvokePluginMethod("TimerTick", timerkey);
        }

        /// <summary>
        /// 语音识别完成
        /// </summary>
        public virtual void AfterVoiceRecognize(AfterVoiceRecognizeEventArgs e)
        {
            this.InvokePluginMethod("AfterVoiceRecognize", e);
        }
        /// <summary>
        /// 互动请求
        /// </summary>
        public virtual void XiaoKRequest(XiaoKRequestEventArgs e)
        {
            this.InvokePluginMethod("XiaoKRequest", e);
        }
        /// <summary>
        /// 当调用WebAPI、Java SDK或者ISC Web SDK成功或失败之后
        /// </summary>
        public virtual void AfterXuntongJSBridge(AfterXuntongJSBridgeEventArgs e)
        {
            // The same handler runs for both successful and failed bridge calls, so an override
            // must inspect the args to tell the outcome before acting on any returned data.
            this.InvokePluginMethod("AfterXuntongJSBridge", e);
        }
        /// <summary>
        /// 安卓系统返回键时触发
        /// </summary>
        public virtual void OnMobileBackPressed(Args.OnMobileBackPressedEventArgs e)
        {
            this.InvokePluginMethod("OnMobileBackPressed", e);
        }
        /// <summary>
        /// 表单按钮点击
        /// </summary>
        public virtual void AppButtonClick(Args.AppButtonClickEventArgs e)
        {
            this.InvokePluginMethod("AppButtonClick", e);
        }

        /// <summary>
        /// 查询列表滑动事件
        /// </summary>
        public virtual void MobileListSliderClick(Args.MobileListSliderClickEventArgs e)
        {
            this.InvokePluginMethod("MobileListSliderClick", e);
        }

        /// <summary>
        /// 获取缓存事件
        /// </summary>
        /// <param name="args"></param>
        public virtual void AfterGetClientCache(MobileClientCacheLoadedEventArgs args)
        {
            // The three client-cache handlers pair up by args type: reading receives
            // MobileClientCacheLoadedEventArgs, while saving and removal share
            // MobileClientCacheEventArgs, so code reused across the latter two cannot tell them
            // apart from the args type alone.
            this.InvokePluginMethod("AfterGetClientCache", args);
        }

        /// <summary>		
        /// (已废弃)该事件将不再被触发,请使用单据体数据刷新事件“OnEntityRefresh”替代
        /// 单据体数据刷新
        /// </summary>
        [Obsolete("此事件已废弃，请用事件OnEntityRefresh代替")]
        public virtual void GetEntryData(Args.GetEntryDataEventArgs e) { this.InvokePluginMethod("GetEntryData", e); }
        /// <summary>
        /// 保存缓存事件
        /// </summary>
        /// <param name="args"></param>
        public virtual void AfterSetClientCache(MobileClientCacheEventArgs args)
        {
            this.InvokePluginMethod("AfterSetClientCache", args);
        }

        /// <summary>
        /// 删除缓存
        /// </summary>
        /// <param name="args"></param>
        public virtual void AfterRemoveClientCache(MobileClientCacheEventArgs args)
        {
            this.InvokePluginMethod("AfterRemoveClientCache", args);
        }

        /// <summary>
        /// 客户端发送请求后触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterMobileClientRequest(MobileClientRequestEventArgs e)
        {
            this.InvokePluginMethod("AfterMobileClientRequest", e);
        }

        /// <summary>
        /// 设置连接打印打印机的参数后触发
        /// </summary>
        /// <param name="e"></param>
        /// <remarks>对接蓝牙打印机时使用该事件添加支持的打印服务地址 </remarks>
        public virtual void AfterSetPrintConfig(Args.AfterSetPrintConfigEventArgs e)
        {
            this.InvokePluginMethod("AfterSetPrintConfig", e);
        }
        /// <summary>
        /// Has no summary of its own; it forwards the file-deletion args under "MobileDeleteFile"
        /// in the same way as the other handlers.
        /// </summary>
        public virtual void MobileDeleteFile(Args.MobileDeleteFileEventArgs e)
        {
        this.InvokePluginMethod("MobileDeleteFile", e);
        }
        /// <summary>
        /// 用户切换到当前表单触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnMobilePageActive(Args.MobilePageActiveEventArgs e)
        {
            this.InvokePluginMethod("OnMobilePageActive", e);
        }
        /// <summary>
        /// 单据体数据刷新
        /// </summary>
        ///<remarks>1.当表单加载、关闭刷新、附件有变动或者是发生动态插件的数据变动时，会触发此事件。</remarks>
        public virtual void OnEntityRefresh(Args.EntityRefreshEventArgs e)
        {
            // Per its remarks this fires on load, on refresh after close, on attachment changes
            // and on plug-in data changes, so an override can run many times in one page's life
            // and should not assume it runs once.
            this.InvokePluginMethod("OnEntityRefresh", e);
        }

        /// <summary>
        /// 单据体分页触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnEntityPageChange(Args.PageChangeEventArgs e)
        {
            // Paging and pull-to-refresh arrive through separate handlers, so an override that
            // reloads entity rows in one of them does not cover the other.
            this.InvokePluginMethod("OnEntityPageChange", e);
        }
        /// <summary>
        /// 滚动列表视图下拉刷新
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnPagePullRefresh(Args.PagePullRefreshEventArgs e)
        {
            this.InvokePluginMethod("OnPagePullRefresh", e);
        }

        #endregion

        #endregion
    }
}
