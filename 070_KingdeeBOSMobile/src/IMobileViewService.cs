using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Mobile
{
	/// <summary>
	/// 移动端表单应用服务接口定义
	/// </summary>
	public interface IMobileViewService : IDynamicFormViewService
	{
		/// <summary>
		/// 获取分录数据
		/// </summary>
		/// <param name="key">分录标识</param>
		/// <param name="start">开始页</param>
		/// <param name="limit">每页数量</param>
		void GetEntryData(string key, int start, int limit);
		/// <summary>
		/// 获取更多列表数据
		/// </summary>
		/// <param name="key"></param>
		/// <param name="start">开始页</param>
		/// <param name="limit">每页数量</param>
		void GetMoreData(string key, int start, int limit);
		/// <summary>
		/// METRO界面项点击后执行
		/// </summary>
		/// <param name="key"></param>
		/// <param name="position"></param>
		/// <param name="itemId"></param>
		void MetroViewItemClick(string key, int position, string itemId);
		/// <summary>
		/// METRO界面项删除后执行
		/// </summary>
		/// <param name="key"></param>
		/// <param name="position"></param>
		/// <param name="itemId"></param>
		void MetroViewItemDelete(string key, int position, string itemId);

		/// <summary>
		/// 日历显示框按钮点击后执行
		/// </summary>
		/// <param name="key"></param>
		/// <param name="calendarDate"></param>
		void CalendarViewButtonClick(string key, string calendarDate);

		/// <summary>
		/// 日历界面分录选择后执行
		/// </summary>
		/// <param name="key"></param>
		/// <param name="calendarDate"></param>
		void CalendarViewCellClick(string key, string calendarDate);

		/// <summary>
		/// 表格编辑模式值改变时调用
		/// </summary>
		/// <param name="key"></param>
		/// <param name="row"></param>
		/// <param name="value"></param>
		void ListEditViewClick(string key, int row, object value);

		/// <summary>
		/// 移动端获取地理位置后调用方法
		/// </summary>
		/// <param name="latitude"></param>
		/// <param name="longitude"></param>
		/// <param name="para"></param>
		void AfterMobileClientLocated(double latitude, double longitude, object para);

		/// <summary>
		/// 拖动到滚轮控件标识符中心点时触发该方法
		/// </summary>
		/// <param name="key"></param>
		/// <param name="currentValue"></param>
		void WheelSelectorScrollingFinished(string key, int currentValue);

		/// <summary>
		/// 拖动到日期控件标识符中心点时触发该方法
		/// </summary>
		/// <param name="key"></param>
		/// <param name="currentDate"></param>
		void WheelDateScrollingFinished(string key, string currentDate);

		/// <summary>
		/// 扫码后执行方法
		/// </summary>
		/// <param name="code"></param>
		void AfterCodeScan(string code);

		/// <summary>
		/// 获取附近可以打印的设备后执行方法
		/// </summary>
		/// <param name="e"></param>
		void AfterGetDevices(JSONArray e);
		/// <summary>
		/// 打印后执行方法
		/// </summary>
		/// <param name="code"></param>
		void AfterMobilePrint(string code);

		/// <summary>
		/// 静音打印后执行方法
		/// </summary>
		/// <param name="res"></param>
		void AfterMobileNotePrint(string res);

		/// <summary>
		/// 多功能菜单类的点击事件
		/// </summary>
		/// <param name="key"></param>
		/// <param name="menuKey"></param>
		void LabelClick(string key, string menuKey);

		/// <summary>
		/// 文件上传完成后执行
		/// </summary>
		/// <param name="fileInfo"></param>
		void AfterFileUploaded(string fileInfo);

		/// <summary>
		/// 获取工作流待办任务后执行
		/// </summary>
		/// <param name="paras"></param>
		void AfterGetMessage(JSONArray paras);

		/// <summary>
		/// 移动平台上传附件后执行
		/// </summary>
		/// <param name="paras"></param>
		void AfterMobileUpload(JSONArray paras);

		/// <summary>
		/// 移动平台兴趣点poi返回数据
		/// </summary>
		/// <param name="paras"></param>
		void AfterPoiSearch(JSONArray paras);

		/// <summary>
		/// 设置EXPANDABLELIST控件列表行选中
		/// </summary>
		/// <param name="key">控件浏览</param>
		/// <param name="nodePanel">树的类型：GroupPanel(分组树) ,ChildPanel(子项)</param>
		/// <param name="rowIndex">行数</param>
		/// <param name="bChecked">是否选中</param>
		void SetExpandableListRowSelected(string key, string nodePanel, int rowIndex, bool bChecked);

		/// <summary>
		/// 表体字段行单击触发事件
		/// </summary>
		/// <param name="key"></param>
		/// <param name="row"></param>
		void TableFieldRowClick(string key, int row);

		/// <summary>
		/// 图表列表字段行单击触发事件
		/// </summary>
		/// <param name="key"></param>
		/// <param name="data"></param>
		void ChartFieldClick(string key, object data);

		/// <summary>
		///Timer点击后执行
		/// </summary>
		/// <param name="timerKey"></param>
		void TimerTick(string timerKey);

		/// <summary>
		///语音识别后执行
		/// </summary>
		/// <param name="key"></param>
		/// <param name="text"></param>
		void AfterVoiceRecognize(string key, string text);

		/// <summary>
		/// 小氪控件发起请求
		/// </summary>
		/// <param name="data"></param>
		void XiaoKRequest(JSONArray data);

		/// <summary>
		/// 小氪控件响应请求
		/// </summary>
		/// <param name="data"></param>
		void ResponseXiaoK(JSONArray data);

		/// <summary>
		/// 执行订阅桥接事件
		/// </summary>
		/// <param name="data"></param>
		/// <param name="bridgename"></param>
		void AfterXuntongJSBridge(string bridgename, object data);

		/// <summary>
		/// 用户点击手机返回键的处理
		/// </summary>
		void OnMobileBackPressed();

		/// <summary>
		/// APP按钮事件执行事件
		/// </summary>
		/// <param name="key"></param>
		/// <param name="data"></param>
		void AppButtonClick(string key, object data);
		/// <summary>
		/// The slider is identified by entry key, control key and row.
		/// </summary>
		void MobileListSliderClick(string entryKey, string key, int row);

		/// <summary>
		/// The cache callbacks mirror SetClientCache, GetClientCache and RemoveClientCache on
		/// IMobileView. They use the same optional id, which defaults to null.
		/// </summary>
		void AfterGetClientCache(string key, object val, string id = null);

		void AfterSetClientCache(string key, object val, string id = null);

		void AfterRemoveClientCache(string key, string id = null);

		/// <summary>
		/// Receives a key and a value from the client. The shape of the value depends on the key.
		/// </summary>
		void AfterMobileClientRequest(string key, object val);

		/// <summary>
		/// Reports the outcome of IMobileView.SetPrintConfig as a success flag, a message and a
		/// parameter.
		/// </summary>
		void AfterSetPrintConfig(bool isSuccess, string msg, object para);

		/// <summary>
		/// row defaults to -1 when the caller does not pass it.
		/// </summary>
		void MobileDeleteFile(string key, JSONArray postData, int row = -1);

		/// <summary>
		/// Same signature as IMobileListViewService.OnMobilePageActive. A class that implements
		/// both interfaces satisfies both with one method.
		/// </summary>
		void OnMobilePageActive(int activeMode, object data);

		/// <summary>
		/// billRowIndex is a row index within the entry named by key.
		/// </summary>
		void DeleteNewEntryRow(string key, int billRowIndex);

		/// <summary>
		/// MobileBillFormAppearance.PagePullRefreshEvent is the appearance setting for
		/// pull-to-refresh on list and detail pages.
		/// </summary>
		void OnPagePullRefresh(object data);
	}
}
