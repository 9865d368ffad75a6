/*
 * Dispatches mobile UI and device events to the form's plugins, one Fire method per event. Each
 * method walks PlugIns by index, casts the entry to AbstractMobilePlugin and calls the handler of
 * the same purpose, which sometimes has a different name. The argument object is passed by
 * reference to every plugin, so a change by one plugin is seen by the ones after it and by the
 * caller. A non-mobile plugin in the list throws InvalidCastException at the cast. A handler
 * exception stops the loop, and the remaining plugins are not called.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Mobile.PlugIn.Args;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using DingTalk.Api.Response;

namespace Kingdee.BOS.Mobile.PlugIn
{
    /// <summary>
    /// 原大类的方法
    /// </summary>
    public class MobileViewPlugInProxy : DynamicFormViewPlugInProxy
    {
        #region 移动端FireAPI
        /// <summary>
        /// 移动列表MeTro视图项点击事件
        /// </summary>
        public void FireMetroViewItemClick(MetroViewItemClickEventArgs e)
        {
            // Tile clicks reach plugins in registration order, each receiving the same arguments.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)this.PlugIns[i];
                plugin.MetroViewItemClick(e);
            }
        }

        /// <summary>
        /// 移动列表MeTro视图右滑按钮删除事件
        /// </summary>
        public void FireMetroViewItemDelete(MetroViewItemClickEventArgs e)
        {
            // Swipe-delete reuses MetroViewItemClickEventArgs, so handlers must tell a delete from
            // a click by which handler was called.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)this.PlugIns[i];
                plugin.MetroViewItemDelete(e);
            }
        }

        /// <summary>
        /// 列表型视图点击事件
        /// </summary>
        /// <param name="e"></param>
        public void FireListEditViewClick(ListEditViewClickEventArgs e)
        {
            // List-view clicks go to each plugin with one shared argument object.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)this.PlugIns[i];
                plugin.ListEditViewClick(e);
            }
        }

        /// <summary>
        /// 日历型视图按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        public void FireCalendarViewButtonClick(CalendarViewClickEventArgs e)
        {
            // The button event and the cell event share CalendarViewClickEventArgs; only the
            // handler called tells them apart.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)this.PlugIns[i];
                plugin.CalendarViewButtonClick(e);
            }
        }

        /// <summary>
        /// 日历型视图单元格点击事件
        /// </summary>
        /// <param name="e"></param>
        public void FireCalendarViewCellClick(CalendarViewClickEventArgs e)
        {
            // Cell clicks go to CalendarViewCellClick on each plugin in index order.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)this.PlugIns[i];
                plugin.CalendarViewCellClick(e);
            }
        }

        /// <summary>
        /// 移动控件超链接点击事件的触发方法
        /// </summary>
        /// <param name="e"></param>
        public void FirelabelClick(LabelClickEventArgs e)
        {
            // The plugin handler is named LabelClick, unlike the Fire method's lower-case
            // spelling.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)this.PlugIns[i];
                plugin.LabelClick(e);
            }
        }

        /// <summary>
        /// 页面定位完成事件触发
        /// </summary>
        /// <param name="e"></param>
        public void FireAfterMobileClientLocated(MobileClientLocatedEventArgs e)
        {
            // Location results reach every plugin through the same argument object.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)this.PlugIns[i];
                plugin.AfterMobileClientLocated(e);
            }
        }

        /// <summary>
        /// 滑轮选择器滑动停止后执行
        /// </summary>
        /// <param name="e"></param>
        public void FireWheelSelectorScrollingFinished(WheelSelectorScrollingFinishedEventArgs e)
        {
            // Fires once the wheel selector stops scrolling, calling plugins in list order.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)this.PlugIns[i];
                plugin.WheelSelectorScrollingFinished(e);
            }
        }

        /// <summary>
        /// 年月日滑轮选择器滑动停止后执行
        /// </summary>
        /// <param name="e"></param>
        public void FireWheelDateScrollingFinished(WheelDateScrollingFinishedEventArgs e)
        {
            // The date wheel has its own argument type, separate from the general wheel selector.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)this.PlugIns[i];
                plugin.WheelDateScrollingFinished(e);
            }
        }

        /// <summary>
        /// 扫描条码完成事件触发
        /// </summary>
        /// <param name="text"></param>
        public void FireAfterCodeScan(string text)
        {
            // The scanned text is passed as a plain string, so each plugin parses the code itself.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)this.PlugIns[i];
                plugin.AfterCodeScan(text);
            }
        }

        /// <summary>
        /// 获取手机可连接蓝牙设备事件触发
        /// </summary>
        /// <param name="devices"></param>
        public void FireAfterGetDevices(JSONArray devices)
        {
            // The same JSONArray of devices goes to every plugin, so removing entries affects
            // later plugins.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)this.PlugIns[i];
                plugin.AfterGetDevices(devices);
            }
        }

        /// <summary>
        /// 从指定蓝牙设备中读取数据后的事件触发
        /// </summary>
        /// <param name="messages"></param>
        public void FireAfterGetMessage(JSONArray messages)
        {
            // Messages read from the device are shared as one JSONArray across all plugins.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)this.PlugIns[i];
                plugin.AfterGetMessage(messages);
            }
        }

        /// <summary>
        /// 当附件上传后触发
        /// </summary>
        /// <param name="e"></param>
        public void FireAfterFieldUpload(MobileUploadEventArgs e)
        {
            // Calls AfterMobileUpload on each plugin; the handler name differs from this Fire
            // method's.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)PlugIns[i];
                plugin.AfterMobileUpload(e);
            }
        }

        /// <summary>
        /// 附件删除后执行
        /// </summary>
        /// <param name="e"></param>
        public void FireMobileDeleteFile(MobileDeleteFileEventArgs e)
        {
            // Deletion arguments reach plugins in the order they are registered.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)this.PlugIns[i];
                plugin.MobileDeleteFile(e);
            }
        }

        /// <summary>
        /// 搜索附近地点成功后执行
        /// </summary>
        /// <param name="pois"></param>
        public void FireAfterPoiSearch(JSONArray pois)
        {
            // The same array of nearby places goes to each plugin in turn.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)this.PlugIns[i];
                plugin.AfterPoiSearch(pois);
            }
        }


        /// <summary>
        /// 物料控件单位组织关联组织字段触发设置基础资料的使用组织事件
        /// </summary>
        /// <param name="e"></param>
        public void FireSetBaseDataUseOrg(SetBaseDataUseOrgEventArgs e)
        {
            // Calls OnSetBaseDataUseOrg, so a plugin can set the use organization on the arguments
            // before later plugins run.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)PlugIns[i];
                plugin.OnSetBaseDataUseOrg(e);
            }
        }

        /// <summary>
        /// 分录点击行事件
        /// </summary>
        /// <param name="e"></param>
        public void FireTableFieldRowClick(TableFieldRowClickEventArgs e)
        {
            // Row-click arguments are shared by every plugin in the list.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)PlugIns[i];
                plugin.TableFieldRowClick(e);
            }
        }

        /// <summary>
        /// 控件赋值触发
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeControlSetValue(BeforeControlSetValueEventArgs e)
        {
            // Runs before a control value is set, so plugins can act on the arguments before
            // assignment.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)PlugIns[i];
                plugin.BeforeControlSetValue(e);
            }
        }

        /// <summary>
        /// 图表分析
        /// </summary>
        /// <param name="e"></param>
        public void FireChartFieldClick(ChartFieldClickEventArgs e)
        {
            // Chart clicks go to ChartFieldClick on each plugin in index order.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)PlugIns[i];
                plugin.ChartFieldClick(e);
            }
        }

        /// <summary>
        /// 打开报表时触发
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeLoadReportData(BeforeLoadReportDataEventArgs e)
        {
            // Runs before report data loads, so plugins can adjust the load arguments first.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)PlugIns[i];
                plugin.BeforeLoadReportData(e);
            }

        }


        /// <summary>
        /// 定时器触发
        /// </summary>
        /// <param name="timerKey"></param>
        public void FireTimerTick(string timerKey)
        {
            // Only the timer key is passed; every plugin receives every tick and must check the
            // key itself.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)PlugIns[i];
                plugin.TimerTick(timerKey);
            }
        }


        /// <summary>
        /// 语音识别后
        /// </summary>
        /// <param name="e"></param>
        public void FireAfterVoiceRecognize(AfterVoiceRecognizeEventArgs e)
        {
            // Recognition results are shared with each plugin in turn.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)PlugIns[i];
                plugin.AfterVoiceRecognize(e);
            }
        }


        /// <summary>
        /// 小K请求
        /// </summary>
        /// <param name="e"></param>
        public void FireXiaoKRequest(XiaoKRequestEventArgs e)
        {
            // The request arguments pass through all plugins, so later ones see earlier changes.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)PlugIns[i];
                plugin.XiaoKRequest(e);
            }
        }


        /// <summary>
        /// 云之家jsBridge
        /// </summary>
        /// <param name="e"></param>
        public void FireAfterXuntongJSBridge(AfterXuntongJSBridgeEventArgs e)
        {
            // Bridge results reach every plugin through one argument object.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)PlugIns[i];
                plugin.AfterXuntongJSBridge(e);
            }
        }
        /// <summary>
        /// 移动页面物理返回键后执行
        /// </summary>
        /// <param name="e"></param>
        public void FireOnMobileBackPressed(OnMobileBackPressedEventArgs e)
        {
            // The back-key event is offered to plugins in registration order.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)PlugIns[i];
                plugin.OnMobileBackPressed(e);
            }
        }

        /// <summary>
        /// 顶部按钮点击后
        /// </summary>
        /// <param name="e"></param>
        public void FireAppButtonClick(AppButtonClickEventArgs e)
        {
            // Top-button clicks go to AppButtonClick on each plugin.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)PlugIns[i];
                plugin.AppButtonClick(e);
            }
        }

        /// <summary>
        /// 移动滑动列表滑动后
        /// </summary>
        /// <param name="e"></param>
        public void FireMobileListSliderClick(MobileListSliderClickEventArgs e)
        {
            // Slider events reach each plugin with the same argument object.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)PlugIns[i];
                plugin.MobileListSliderClick(e);
            }
        }

        /// <summary>
        /// 获取客户端缓存后触发
        /// </summary>
        /// <param name="args"></param>
        public void FireAfterGetClientCache(MobileClientCacheLoadedEventArgs args)
        {
            // The loaded-cache event has its own argument type, unlike set and remove, which share
            // MobileClientCacheEventArgs.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)PlugIns[i];
                plugin.AfterGetClientCache(args);
            }
        }

        /// <summary>
        /// 获取选中分录数据后触发
        /// </summary>
        /// <param name="e"></param>
        public void FireGetEntryData(GetEntryDataEventArgs e)
        {
            // Selected entry data arguments are shared across all plugins.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)PlugIns[i];
                plugin.GetEntryData(e);
            }
        }


        /// <summary>
        /// 设置客户端缓存后触发
        /// </summary>
        /// <param name="args"></param>
        public void FireAfterSetClientCache(MobileClientCacheEventArgs args)
        {
            // Set-cache and remove-cache events use the same argument type; only the handler
            // called differs.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)PlugIns[i];
                plugin.AfterSetClientCache(args);
            }
        }

        /// <summary>
        /// 清除客户端缓存后触发
        /// </summary>
        /// <param name="args"></param>
        public void FireAfterRemoveClientCache(MobileClientCacheEventArgs args)
        {
            // Remove-cache dispatch goes to AfterRemoveClientCache on every plugin.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)PlugIns[i];
                plugin.AfterRemoveClientCache(args);
            }
        }

        /// <summary>
        /// 移动端获取后台请求返回结果触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void FireAfterMobileClientRequest(MobileClientRequestEventArgs e)
        {
            // The only virtual Fire method here, so a derived proxy can replace how request
            // results are dispatched.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)PlugIns[i];
                plugin.AfterMobileClientRequest(e);
            }
        }

        /// <summary>
        /// 打印设置后触发
        /// </summary>
        /// <param name="e"></param>
        public void FireAfterSetPrintConfig(AfterSetPrintConfigEventArgs e)
        {
            // Print-setting results go to each plugin in index order.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)PlugIns[i];
                plugin.AfterSetPrintConfig(e);
            }
        }

        /// <summary>
        /// 移动端页面激活触发
        /// </summary>
        /// <param name="e"></param>
        public void FireMobilePageActive(MobilePageActiveEventArgs e)
        {
            // Calls OnMobilePageActive on every plugin when the page becomes active.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)PlugIns[i];
                plugin.OnMobilePageActive(e);
            }
        }

        /// <summary>
        /// 移动端刷新实体列表
        /// </summary>
        /// <param name="e"></param>
        public void FireEntityRefresh(EntityRefreshEventArgs e)
        {
            // Refresh arguments reach OnEntityRefresh on each plugin in turn.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)PlugIns[i];
                plugin.OnEntityRefresh(e);
            }
        }

        /// <summary>
        /// 分页发生变化触发
        /// </summary>
        /// <param name="e"></param>
        public void FireEntityPageChange(PageChangeEventArgs e)
        {
            // Page-change arguments are shared, so a plugin can read or alter them before later
            // plugins run.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)PlugIns[i];
                plugin.OnEntityPageChange(e);
            }
        }

        /// <summary>
        /// 移动端下拉刷新
        /// </summary>
        /// <param name="e"></param>
        public void FirePagePullRefresh(PagePullRefreshEventArgs e)
        {
            // Pull-to-refresh calls OnPagePullRefresh on every plugin in list order.
            for (int i = 0; i < PlugIns.Count; i++)
            {
                AbstractMobilePlugin plugin = (AbstractMobilePlugin)PlugIns[i];
                plugin.OnPagePullRefresh(e);
            }
        }
        #endregion
    }
}
