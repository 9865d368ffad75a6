using System;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.Core.Attachment;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Globalization;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.DataEnties;
using Kingdee.BOS.Mobile.PlugIn.ControlModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;
using Kingdee.BOS.Mobile.Printer.Entities;
using Kingdee.BOS.Mobile.Metadata.FormElement;
using Kingdee.BOS.Mobile.Printer.Common;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

namespace Kingdee.BOS.Mobile
{
	/// <summary>
	/// 移动端应用的视图操作接口
	/// </summary>
	public interface IMobileView : IDynamicFormView
	{
		#region 属性接口
		/// <summary>
		/// 扩展列表已展开的分组行
		/// </summary>
		Dictionary<string, List<int>> ExpandableListSelectedGroupRows { get; }

		/// <summary>
		/// 扩展列表已展开的子项行
		/// </summary>
		Dictionary<string, List<int>> ExpandableListSelectedChildRows { get; }
		#endregion

		#region 方法接口

		/// <summary>
		/// 展示单据的工作流审批图表
		/// </summary>
		/// <param name="billFormId">单据FormId</param>
		/// <param name="billId">单据Id</param>
		/// <returns>true-可展示，false-不可展示</returns>
		bool ShowWFChart(string billFormId, string billId);

		/// <summary>
		/// Marked Obsolete, so callers get a compiler warning pointing to ShowWFChart.
		/// </summary>
		[Obsolete("此方法已过时，请使用 ShowWFChart 方法")]
		void ShowWorkflowRouterPath(string prcInstId, string billTypeName);

		/// <summary>
		/// 获取移动客户端当前位置的经纬地址信息
		/// </summary>
		/// <param name="provider"></param>
		/// <param name="isNeedReturn"></param>
		void LocateMobileClient(string provider, bool isNeedReturn);
		
		/// <summary>
		/// 获取移动客户端兴趣点poi
		/// </summary>
		/// <param name="latlng"></param>
		/// <param name="type"></param>
		void PoiSearch(LatLng latlng,string type);

		/// <summary>
		/// 打开客户端扫码
		/// </summary>
		void CodeScan();

		/// <summary>
		/// 获取图片
		/// </summary>
		/// <param name="targetImg">Camera,You</param>
		/// <param name="provider"></param>
		void ShowSelectPicWindow(string targetImg, string provider);

		/// <summary>
		/// 获取工作流待办任务
		/// </summary>
		/// <param name="paras"></param>
		void GetMobileMessageData(JSONArray paras);

		/// <summary>
		/// 跳转到我的消息页面
		/// </summary>
		void OpenMobileMessagepage();
		/// <summary>
		/// 拨打电话
		/// </summary>
		/// <param name="tel"></param>
		void SendCall( string tel);
		/// <summary>
		/// 发送短信
		/// </summary>
		/// <param name="tel"></param>
		/// <param name="message"></param>
		void SendSMS(string tel, string message);

		/// <summary>
		/// 开启移动打印
		/// </summary>
		/// <param name="paras">打印信息：打印模版和地址</param>
		void MobilePrint(JSONArray paras);

		/// <summary>
		/// 开启移动打印
		/// </summary>
		/// <param name="prtEntity">打印实体</param>
		void MobilePrint(PrintEntity prtEntity);

		/// <summary>
		/// Note printing takes either a form, a key or keys, and a template id, or prepared data
		/// strings. All overloads return nothing. IMobileViewService declares AfterMobileNotePrint,
		/// which receives a result string.
		/// </summary>
		void MobileNotePrint(string formId, string pkValue, string noteTemlatedId);

		/// <summary>
		/// Takes several keys with one template id.
		/// </summary>
		void MobileNotePrint(string formId, List<string> pkValues, string noteTemlatedId);

		/// <summary>
		/// Takes data directly instead of a form, key and template.
		/// </summary>
		void MobileNotePrint(string data);

		/// <summary>
		/// List form of the data overload.
		/// </summary>
		void MobileNotePrint(List<string> datas);

		/// <summary>
		/// 导出pdf
		/// </summary>
		/// <param name="formId"></param>
		/// <param name="pkValue"></param>
		/// <param name="isEnablePrintTemplate"></param>
		void ExportPdf(string formId, string pkValue,bool isEnablePrintTemplate);

		/// <summary>
		/// 导出单据（按打印模板）为文件并下载到移动端；printType 为文件类型（移动单据详情传 "pdf"）
		/// </summary>
		void ExportFile(string formId, string pkValue, bool isEnablePrintTemplate, string printType);

		/// <summary>
		/// 下载附件
		/// </summary>
		/// <param name="url">服务端路径</param>
		/// <param name="extdoc">扩展名</param>
		void DownLoadFile(string url,string extdoc = "");

		/// <summary>
		/// 生成文件
		/// </summary>
		/// <param name="fileBytes">文件字节码</param>
		/// <param name="fileName">生成后文件名称，需要带上文件拓展名</param>
		void CreateFile(byte[] fileBytes, string fileName);

		/// <summary>
		/// The target is identified by its table field key. IMobileViewService declares
		/// TableFieldRowClick for rows of such fields.
		/// </summary>
		void ReLoadReportData(string tablefieldKey);
		/// <summary>
		/// 启动定时器
		/// </summary>
		/// <param name="timerKey"></param>
		/// <param name="interval"></param>
		void StartTimer(string timerKey, int interval);
		/// <summary>
		/// 停止定时器
		/// </summary>
		/// <param name="timerKey"></param>
		void StopTimer(string timerKey);

		/// <summary>
		/// 打开大文件
		/// </summary>
		/// <param name="enity"></param>
		void OpenBigFile(BigFileEntity enity);

		/// <summary>
		/// 重新加载键盘
		/// </summary>
		void ShowKeyboard();
		/// <summary>
		/// 退出登陆
		/// </summary>
		/// <param name="loginpage"></param>
		void Logoff(string loginpage);

		/// <summary>
		/// 创建客户端文件夹
		/// </summary>
		/// <param name="path"></param>
		void CreateClientDirectory(string path);

		/// <summary>
		/// 删除客户端文件夹
		/// </summary>
		/// <param name="path"></param>
		void DeleteClientDirectory(string path);

		/// <summary>
		/// 清理客户端文件夹
		/// </summary>
		/// <param name="path"></param>
		/// <param name="startTime">开始时间</param>
		/// <param name="endTime">结束时间</param>
		void ClearClientDirectory(string path, DateTime startTime, DateTime endTime);

		/// <summary>
		/// 下载文件到客户端
		/// </summary>
		/// <param name="path">保存路径</param>
		/// <param name="filepath">默认下载文件接口</param>
		void DownloadFileToClientDirectory(string path, string filepath);

		/// <summary>
		/// 设置打印
		/// </summary>
		/// <param name="args"></param>
		void SetPrintConfig(PrintConfigArgs args);

		/// <summary>
		/// 设置Session
		/// </summary>
		/// <param name="key"></param>
		/// <param name="val"></param>
		/// <param name="id"></param>
		void SetClientCache(string key, object val, string id = null);

		/// <summary>
		/// 删除一个Session
		/// </summary>
		/// <param name="key"></param>
		/// <param name="id"></param>
		void RemoveClientCache(string key, string id = null);

		/// <summary>
		/// 获取Session
		/// </summary>
		/// <param name="key"></param>
		/// <param name="id"></param>
		void GetClientCache(string key, string id = null);

		/// <summary>
		/// 自定义样式
		/// </summary>
		/// <param name="href"></param>
		/// <param name="className"></param>
		void AddCustomStylesheet(string href, string className = "");

		/// <summary>
		/// 设置活动页的默认类名
		/// </summary>
		/// <param name="className"></param>
		void SetActivePageClassName(string className);

		/// <summary>
		/// 设置控件自定义属性
		/// </summary>
		/// <param name="key"></param>
		/// <param name="propertyName"></param>
		/// <param name="value"></param>
		void SetControlCustomProperty(string key, string propertyName, Object value);

		/// <summary>
		/// 开发者自定义的功能
		/// </summary>
		/// <param name="actionName"></param>
		/// <param name="param"></param>
		void InvokeMobileClientAction(string actionName, Object param);

		/// <summary>
		/// 客户端js方法
		/// </summary>
		/// <param name="methodName"></param>
		/// <param name="param"></param>
		void InvokeMobileClientJsMethod(string methodName, Object param);

		/// <summary>
		/// Fragments come from a file path, from a path with an explicit Encoding, or from literal
		/// HTML text. kdid is optional in all three overloads.
		/// </summary>
		void AddHtmlFragments(string path, string kdid = "");

		/// <summary>
		/// Overload for files whose Encoding the caller must state.
		/// </summary>
		void AddHtmlFragments(string path, Encoding encoding, string kdid = "");

		/// <summary>
		/// Takes the markup itself rather than a path.
		/// </summary>
		void AddHtmlFragmentText(string html, string kdid = "");

		#endregion

		/// <summary>
		/// Also declared on IMobileListView. A class that implements both interfaces satisfies both
		/// with one public method.
		/// </summary>
		void CloseLayer();
	}
}
