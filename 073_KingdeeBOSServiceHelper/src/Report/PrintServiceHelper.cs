/*
 * Exposes print operations as static methods that forward the caller's Context and arguments to a
 * print service or to a site proxy. The heartbeat check is the one method that takes no Context.
 * Most methods get an IPrintService from ServiceFactory for the given context, make one call on
 * it, and close it in a finally block, so a service instance lives for a single call and the
 * methods share no state. A few methods instead build a new NotePrintReportServiceProxy or
 * MetadataServiceProxy aimed at the configured BPSiteUrl and call it without closing anything.
 * GetEnableNotePrintTemplate lets form plug-ins filter the service result, and
 * GetEconomizeTemplateIds calls a static method found by reflection rather than going through the
 * service.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.Report;
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Attachment;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.ServiceFacade.PelvaRa.Print;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.ServiceFacade.PelvaRa.Metadata;
using Kingdee.BOS.ServiceFacade.PelvaRa;
namespace Kingdee.BOS.ServiceHelper.Report
{
	/// <summary>
	/// 单据打印服务代理类
	/// </summary>
	public static class PrintServiceHelper
	{
		/// <summary>
		/// 批量打印权限控制
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="info">单据业务信息</param>
		/// <param name="validateInfos">验证参数列表</param>
		/// <returns></returns>
		public static List<ValidationResult> BatchValidatePrintControl(Context ctx, BusinessInfo info, List<PrintValidateInfo> validateInfos)
		{
			// The service is obtained per call for this ctx, and outside the try block, so if
			// acquisition throws there is no service to close and CloseService is never reached.
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			// Everything between getting the service and closing it sits in this try so that the
			// finally block below releases the service on both the normal and the exception path.
			try
			{
				// The validation results come back from the service unchanged; this helper adds no
				// filtering or merging, so an empty list here is exactly what the service
				// produced.
				return service.BatchValidatePrintControl(ctx, info, validateInfos);
			}
			finally
			{
				// Runs whether the service call returns or throws; the return value is computed
				// before this line executes. Every IPrintService wrapper in this class repeats
				// this acquire, call and close shape.
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 批量验证打印次数
		/// 权限控制按单据业务信息，对不符合打印权限的单据，返回其错误提示信息
		/// </summary>
		/// <param name="ctx">服务上下文</param>
		/// <param name="info">单据业务信息</param>
		/// <param name="billIds">单据内码列表</param>
		/// <returns>不符合条件的单据错误信息结果</returns>
		public static List<ValidationResult> BatchValidatePrintCount(Context ctx, BusinessInfo info, string[] billIds)
		{
			// Unlike the single-bill ValidatePrintCount, only the business info and the id array
			// are passed here, with no bill type or document status per bill.
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				return service.BatchValidatePrintCount(ctx, info, billIds);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 打印权限控制
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="validateInfo"></param>
		/// <returns></returns>
		public static ValidationResult ValidatePrintControl(Context ctx, BusinessInfo info, string billTypeID, string docStatus, PrintValidateInfo validateInfo)
		{
			// Single-bill counterpart of BatchValidatePrintControl. billTypeID and docStatus are
			// passed separately from validateInfo and forwarded exactly as given.
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				return service.ValidatePrintControl(ctx, info, billTypeID, docStatus, validateInfo);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 验证打印次数
		/// 权限控制按单据业务信息
		/// </summary>
		/// <param name="ctx">服务上下文</param>
		/// <param name="info">单据业务信息</param>
		/// <param name="billId">单据内码</param>
		/// <param name="billTypeId">单据类型标识</param>
		/// <param name="docStatus">单据状态</param>
		public static ValidationResult ValidatePrintCount(Context ctx, BusinessInfo info, string billId, string billTypeId, string docStatus)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// Takes the same bill type and status arguments as ValidatePrintControl but no
				// PrintValidateInfo, and returns a single ValidationResult rather than a list.
				return service.ValidatePrintCount(ctx, info, billId, billTypeId, docStatus);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 更新打印次数
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="info">单据业务信息</param>
		/// <param name="billId">单据内码</param>
		/// <param name="billTypeId">单据类型标识</param>
		public static void UpdatePrintCount(Context ctx, BusinessInfo info, string billId, string billTypeId)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// Nothing is returned, so a failure reaches the caller only as an exception, and
				// the finally block still closes the service in that case.
				service.UpdatePrintCount(ctx, info, billId, billTypeId);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 获取打印数据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="queryParameter"></param>
		/// <param name="pkIds"></param>
		/// <param name="PKName"></param>
		/// <param name="PkFieldType"></param>
		/// <returns></returns>
		public static DynamicObjectCollection GetPrintDataByTemporaryTable(Context ctx, QueryBuilderParemeter queryParameter, string pkIds, string PKName, EnumPkFieldType PkFieldType)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// pkIds arrives as one string and is forwarded together with PKName and
				// PkFieldType; this helper neither splits nor checks the ids.
				return service.GetPrintDataByTemporaryTable(ctx, queryParameter, pkIds, PKName, PkFieldType);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 获取指定模板的名称
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="templateIds"></param>
		/// <returns></returns>
		public static Dictionary<string,string> GetTemplateNames(Context ctx, string[] templateIds)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// Returns the service's dictionary directly; templateIds is passed through without
				// removing duplicates or empty entries.
				return service.GetTemplateNames(ctx, templateIds);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 获取业务对象的打印模板
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="formId"></param>
		/// <returns></returns>
		public static Dictionary<string, string> GetTemplatesByFormId(Context ctx, string formId)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// Same dictionary shape as GetTemplateNames, but the service is asked by form id
				// instead of by a list of template ids.
				return service.GetTemplatesByFormId(ctx, formId);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 动态取值
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="itemList"></param>
		public static void RunDynamicItem(Context ctx, List<PrintDynamicItem> itemList)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				service.RunDynamicItem(ctx, itemList);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 取得单据附件数据集
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="info"></param>
		/// <param name="attachementKeys"></param>
		/// <param name="queryParam"></param>
		/// <returns></returns>
		public static DynamicObjectCollection LoadAttachment(Context ctx, BusinessInfo info, List<AttachmentKey> attachementKeys, QueryBuilderParemeter queryParam)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// attachementKeys and queryParam are forwarded together, so any column selection
				// or filtering of attachments is decided by the service from queryParam.
				return service.LoadAttachment(ctx, info, attachementKeys, queryParam);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 保存个性化设置
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="formId"></param>
		/// <param name="userId"></param>
		/// <param name="paraInfo"></param>
		public static bool SaveNotePrintPara(Context ctx, string formId, long userId, string paraInfo)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// One of three save variants: this one targets one user and returns bool,
				// SaveNotePrintParaToUserList targets a list and returns ResultInfo,
				// SaveNotePrintParaForAllUser targets everyone and returns bool. paraInfo is
				// passed as the raw string in each case.
				return service.SaveNotePrintPara(ctx, formId, userId, paraInfo);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 将个性化设置保存至指定人员列表
		/// </summary>
		/// <param name="ctx">消息上下文</param>
		/// <param name="formId">打印模板编码</param>
		/// <param name="userIdList">人员内码列表</param>
		/// <param name="paraInfo">打印参数</param>
		public static ResultInfo SaveNotePrintParaToUserList(Context ctx, string formId, List<long> userIdList, string paraInfo)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// userIdList is forwarded as given; an empty list reaches the service unchanged.
				return service.SaveNotePrintParaToUserList(ctx, formId, userIdList, paraInfo);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 为全部人员保存个性化设置
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="formId"></param>
		/// <param name="paraInfo"></param>
		public static bool SaveNotePrintParaForAllUser(Context ctx, string formId, string paraInfo)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				return service.SaveNotePrintParaForAllUser(ctx, formId, paraInfo);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 动态报表设置获取
		/// </summary>
		/// <param name="ctx">消息上下文</param>
		/// <param name="formId">打印模板编码</param>
		/// <param name="userId">人员内码</param>
		/// <returns>动态报表设置</returns>
		public static string LoadNotePrintPara(Context ctx, string formId, long userId)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// Uses the same formId and long userId key as SaveNotePrintPara and returns the
				// setting as a plain string.
				return service.LoadNotePrintPara(ctx, formId, userId);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 获取打印操作结果信息
		/// </summary>
		/// <param name="ctx">消息上下文</param>
		/// <param name="printRequest">打印操作结果分析请求</param>
		/// <returns>打印操作结果</returns>
		public static PrintOperationResult GetPrintOperationResult(Context ctx, PrintRequest printRequest)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				return service.GetPrintOperationResult(ctx, printRequest);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 获取参数打印的可用模板
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="formId">打印模板编码</param>
		/// <returns></returns>
		public static PrintTemplateSetting GetPrintTemplateSetting(Context ctx, string formId , long userId)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// Takes formId and userId like LoadNotePrintPara, but returns a typed
				// PrintTemplateSetting object instead of a string.
				return service.GetPrintTemplateSetting(ctx, formId, userId);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 取有权限打印的模板
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="formId"></param>
		/// <param name="userId"></param>
		public static Dictionary<string, string> GetPermissionTemplates(Context ctx, string formId, long userId)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// Same formId and userId arguments as GetPrintTemplateSetting, but the result is a
				// dictionary of templates.
				return service.GetPermissionTemplates(ctx, formId, userId);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 获取打印控件的许可信息，用来控制是否提供相关功能
		/// </summary>
		/// <param name="ctx"></param>
		public static PrintLic GetPrintLicense(Context ctx)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				return service.GetPrintLicense(ctx);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 获取有权限报表结果集
		/// </summary>
		public static DynamicObjectCollection GetPermissionRptResult(Context ctx, string formId, PrintType printType)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// printType is forwarded with formId, so the same form can produce different
				// result sets for different print types.
				return service.GetPermissionRptResult(ctx, formId, printType);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 按参数分页
		/// 通过参数获取每一页要生成打印数据的页码
		/// </summary>
		public static ResultInfo<List<JSONObject>> GenerateNotePrintPage(Context ctx, PageGenerateParam param)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// Returns its page list wrapped in ResultInfo, so callers read the status from the
				// wrapper instead of catching an exception.
				return service.GenerateNotePrintPage(ctx, param);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 创建移动报表打印列表追踪记录（移动App）
		/// </summary>
		public static ResultInfo<DynamicObject> CreateMoveRptPrintBookRecord(Context ctx, MoveRptPrintParam param)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// The created record comes back as a DynamicObject inside ResultInfo, the same
				// type that UpdateMoveRptPrintBookRecord accepts as recordObj.
				return service.CreateMoveRptPrintBookRecord(ctx, param);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 更新移动报表打印列表追踪记录（移动App）
		/// </summary>
		public static ResultInfo<DynamicObject> UpdateMoveRptPrintBookRecord(Context ctx, DynamicObject recordObj)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				return service.UpdateMoveRptPrintBookRecord(ctx, recordObj);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 保存移动报表打印列表底层数据（移动App）
		/// </summary>
		public static ResultInfo<string> SaveMoveRptPrintBookData(Context ctx, MoveRptPrintData printData)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// Unlike the two record methods, this one returns a string payload inside
				// ResultInfo.
				return service.SaveMoveRptPrintBookData(ctx, printData);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
		/// <summary>
		/// 获取所有打印任务的状态：总页数、是否生成完
		/// </summary>
		public static ResultInfo<DynamicObjectCollection> GetTaskPageTotalCount(Context ctx, List<string> taskIdList)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// The whole id list goes to the service in one call; the cross-print variant
				// GetCrossTaskPageTotalCount has the same signature shape.
				return service.GetTaskPageTotalCount(ctx, taskIdList);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 保存打印数据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="pagePersistentInfo"></param>
		/// <returns></returns>
		public static ResultInfo SavePageData(Context ctx, NotePagePersistentInfo pagePersistentInfo)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// Saves one page record per call; the delete method below accepts a list instead.
				return service.SavePageData(ctx, pagePersistentInfo);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 删除打印数据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="pagePersistentInfoList"></param>
		/// <returns></returns>
		public static ResultInfo DeletaPageData(Context ctx, List<NotePagePersistentInfo> pagePersistentInfoList)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// The helper's name differs from the service method it forwards to; the list lets
				// several page records be removed within one service session.
				return service.DeletePageData(ctx, pagePersistentInfoList);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 加载客户端直接打印缓存的打印机设置
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="paraInfo"></param>
		public static ResultInfo<string> LoadDirectPrintPageSetting(Context ctx, UserParaInfo paraInfo)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// Load half of a pair with SaveDirectPrintPageSetting below; the load takes
				// UserParaInfo and the save takes UserParaSaveInfo.
				return service.LoadDirectPrintPageSetting(ctx, paraInfo);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 保存客户端直接打印缓存的打印机设置
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="paraSaveInfo"></param>
		public static ResultInfo SaveDirectPrintPageSetting(Context ctx, UserParaSaveInfo paraSaveInfo)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				return service.SaveDirectPrintPageSetting(ctx, paraSaveInfo);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 累加导出次数
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="info"></param>
		/// <param name="billIds"></param>
		public static void UpdatePrintExportTimes(Context ctx, BusinessInfo info, List<String> billIds)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// billIds is a List here, while most bill-id methods in this class take string
				// arrays.
				service.UpdatePrintExportTimes(ctx, info, billIds);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
		/// <summary>
		/// 查询指定交叉打印任务的文件数据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="taskIds"></param>
		/// <returns></returns>
		public static DynamicObjectCollection GetCrossPrintDataFileByTaskIds(Context ctx, string[] taskIds)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				return service.GetCrossPrintDataFileByTaskIds(ctx, taskIds);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
		/// <summary>
		/// 创建交叉打印任务
		/// </summary>
		public static string CreatePrintCrossTask(Context ctx, PrintCrossParameter parameter)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// Returns the service's string result directly; this helper keeps nothing between
				// calls, so any id it returns must be kept by the caller.
				return service.CreatePrintCrossTask(ctx, parameter);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
		/// <summary>
		/// 更新交叉打印任务状态
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="parameter"></param>
		public static void UpdatePrintCrossTaskStatus(Context ctx, PrintCrossParameter parameter)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// PrintCrossParameter is used both to create a task and to update its status, and
				// GetPrintCrossTask returns the same type.
				service.UpdatePrintCrossTaskStatus(ctx, parameter);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
		/// <summary>
		/// 获取交叉打印任务的状态
		/// </summary>
		public static string GetPrintCrossTaskStatus(Context ctx, string taskId)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				return service.GetPrintCrossTaskStatus(ctx, taskId);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
		/// <summary>
		/// 创建交叉打印任务的分录
		/// </summary>
		public static string CreatePrintCrossTaskEntry(Context ctx, PrintCrossEntry printCrossEntry)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// Adds an entry under a cross-print task and returns a string from the service,
				// like CreatePrintCrossTask.
				return service.CreatePrintCrossTaskEntry(ctx, printCrossEntry);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
		/// <summary>
		/// 创建交叉打印的明细数据
		/// </summary>
		public static ResultInfo SaveCrossTaskPageData(Context ctx, PrintCrossDetail printCrossDetail)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// Wraps the outcome in ResultInfo, while the task and entry creation methods above
				// return plain strings.
				return service.SaveCrossTaskPageData(ctx, printCrossDetail);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
		/// <summary>
		/// 获取交叉打印的打印任务的状态
		/// </summary>
		public static ResultInfo<DynamicObjectCollection> GetCrossTaskPageTotalCount(Context ctx, List<string> taskIdList)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				return service.GetCrossTaskPageTotalCount(ctx, taskIdList);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
		/// <summary>
		/// 获取交叉打印任务的数据
		/// </summary>
		public static DynamicObjectCollection GetCrossTaskPrintDataByPage(Context ctx, string subTaskId, int pageIdx, int pageCount)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// pageIdx and pageCount are forwarded without any range check, so a negative index
				// or a zero count reaches the service unchanged.
				return service.GetCrossTaskPrintDataByPage(ctx, subTaskId, pageIdx, pageCount);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
		/// <summary>
		/// 获取交叉打印任务的ID
		/// </summary>
		public static DynamicObjectCollection GetPrintCrossTaskIds(Context ctx, string[] taskIds)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// taskIds is forwarded as an array and the matching rows come back as a
				// collection.
				return service.GetPrintCrossTaskIds(ctx, taskIds);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
		/// <summary>
		/// 创建远程后台打印服务
		/// </summary>
		public static void GenerateBackgroundReport(Context ctx, List<PrintCenterParam> printCenterParams)
		{
			// A new proxy is built on every call; unlike the IPrintService wrappers there is no
			// try/finally block and nothing is closed afterwards.
			NotePrintReportServiceProxy proxy = new NotePrintReportServiceProxy();
			// HostURL has to be set before the call because it decides which site receives the
			// request; it is read from the current configuration on every call, so a changed
			// BPSiteUrl takes effect on the next call.
			proxy.HostURL = KDConfiguration.Current.BPSiteUrl;
			// Returns nothing to the caller, so only an exception shows a failure of this proxy
			// call.
			proxy.GenerateNotePrintReport(ctx, printCenterParams);
		}

		/// <summary>
		/// 创建远程后台打印服务（带参数）
		/// </summary>
		public static void GenerateBackgroundReportByParam(Context ctx, List<PrintCenterParam> printCenterParams, ListOpenParameter openParameter, FilterParameter treeViewFilterParameter)
		{
			NotePrintReportServiceProxy proxy = new NotePrintReportServiceProxy();
			proxy.HostURL = KDConfiguration.Current.BPSiteUrl;
			// Same proxy setup as GenerateBackgroundReport; the list open parameter and tree-view
			// filter are passed on as extra arguments.
			proxy.GenerateNotePrintReportByParam(ctx, printCenterParams, openParameter, treeViewFilterParameter);
		}
		/// <summary>
		/// 删除交叉打印的文件数据
		/// </summary>
		public static void DeleteAllCrossTaskPageData(Context ctx, string[] taskIds)
		{
			NotePrintReportServiceProxy proxy = new NotePrintReportServiceProxy();
			proxy.HostURL = KDConfiguration.Current.BPSiteUrl;
			// Deletion goes through the site proxy, while DeleteNotePrintFile below removes file
			// records through IPrintService.
			proxy.DeleteCorssTaskPrintDataFile(ctx, taskIds);
		}
		/// <summary>
		/// 创建远程打印导出服务
		/// </summary>
		public static void GenerateCrossPrintExport(Context ctx, PrintExportInfo pExInfo)
		{
			NotePrintReportServiceProxy proxy = new NotePrintReportServiceProxy();
			proxy.HostURL = KDConfiguration.Current.BPSiteUrl;
			// Export follows the same proxy pattern as the background report methods: new proxy,
			// host from configuration, one call, no cleanup.
			proxy.GenerateCrossPrintExport(ctx, pExInfo);
		}

		/// <summary>
		/// 创建远程打印导出服务（带参数）
		/// </summary>
		public static void GenerateCrossPrintExportByParam(Context ctx, PrintExportInfo pExInfo, ListOpenParameter openParameter, FilterParameter treeViewFilterParameter)
		{
			NotePrintReportServiceProxy proxy = new NotePrintReportServiceProxy();
			proxy.HostURL = KDConfiguration.Current.BPSiteUrl;
			// Same call as GenerateCrossPrintExport with the list open parameter and tree-view
			// filter added, mirroring GenerateBackgroundReportByParam.
			proxy.GenerateCrossPrintExportByParam(ctx, pExInfo, openParameter, treeViewFilterParameter);
		}
		/// <summary>
		/// 更新交叉打印任务状态的进度
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="printCrossID"></param>
		/// <param name="itemCount"></param>
		public static void UpdatePrintCrossTaskProcess(Context ctx, string printCrossID, int itemCount)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// itemCount is forwarded as given; this helper does not accumulate or bound the
				// progress value.
				service.UpdatePrintCrossTaskProcess(ctx, printCrossID, itemCount);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
		/// <summary>
		/// 获取交叉打印的任务头
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="printCrossID"></param>
		public static PrintCrossParameter GetPrintCrossTask(Context ctx, string printCrossID)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// Returns the task header as PrintCrossParameter, the type that
				// CreatePrintCrossTask and UpdatePrintCrossTaskStatus accept.
				return service.GetPrintCrossTask(ctx, printCrossID);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
		/// <summary>
		/// 根据文件ID获取打印数据文件
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="fileId"></param>
		public static string GetNotePrintFilesByFileId(Context ctx, string fileId)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// The file content or reference comes back as a single string for the one fileId.
				return service.GetNotePrintFilesByFileId(ctx, fileId);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
		/// <summary>
		/// 删除文件打印数据记录
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="detailIds"></param>
		public static void DeleteNotePrintFile(Context ctx, string[] detailIds)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// Removes records by detail id through the service, and returns nothing.
				service.DeleteNotePrintFile(ctx, detailIds);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
		/// <summary>
		/// 判断后台服务器是否正常
		/// </summary>
		public static bool BackgroundServiceHeartBeat()
		{
			// Needs no Context: builds a metadata proxy for the configured site and returns
			// HeartBeat's bool directly. Nothing is caught here, so an exception from the proxy
			// reaches the caller instead of turning into false.
			MetadataServiceProxy proxy = new MetadataServiceProxy();
			proxy.HostURL = KDConfiguration.Current.BPSiteUrl;
			return proxy.HeartBeat();
		}

		/// <summary>
		/// 获取Xaml模板转换为其他格式的配置
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		public static DynamicObjectCollection GetXamlTransformConfig(Context ctx)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// Only the context is passed, so the configuration returned does not depend on any
				// form or template argument.
				return service.GetXamlTransformConfig(ctx);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
		/// <summary>
		/// 更新业务对象的打印信息，适配的场景后续的单据打印会更新数据，
		/// 但是当前会话已经查询出的数据没有跟着更新，当前会话数据刷新时更新当前会话的业务数据的打印信息
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="info"></param>
		/// <param name="billId"></param>
		/// <param name="billTypeId"></param>
		/// <returns></returns>
		public static PrintUpdateInfo UpdatePrintInfo(Context ctx, BusinessInfo info, string billId, string billTypeId)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// Takes the same arguments as UpdatePrintCount but returns a PrintUpdateInfo
				// rather than nothing.
				return service.UpdatePrintInfo(ctx, info, billId, billTypeId);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
		/// <summary>
		/// 获取指定打印模板的可用模板设
		/// </summary>
		public static List<EnumItem> GetEnableNotePrintTemplate(Context ctx, RequestTemplateParam requestTemplateParam)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
                // Starts empty so that a null request returns an empty list rather than null. The
                // service was already obtained above, and this early return still passes through
                // finally, which closes it.
                var enableValidItemList = new List<EnumItem>();
                if(requestTemplateParam == null)
                {
                    return enableValidItemList;
                }
                // Replaces the empty list with the service result; this list is what the plug-ins
                // receive next, or what is returned if no plug-in runs.
                enableValidItemList = service.GetEnableNotePrintTemplate(ctx, requestTemplateParam);
                // Plug-ins run only when the request carries a view and the flag is true. With
                // View null or the flag false, for example, the service list of three templates is
                // returned unchanged.
                if (requestTemplateParam.View != null && requestTemplateParam.IsFireGetValidNoteTemplatesPlugIn)
                {
                    // The plug-in proxy is looked up on the request's view; when GetService yields
                    // null the service list is kept.
                    var pluginProxy = requestTemplateParam.View.GetService<DynamicFormViewPlugInProxy>();
                    if (pluginProxy != null)
                    {
                        //触发插件
                        var eventArgs = new ValidNoteTemplatesEventArgs(enableValidItemList);
                        // The list is wrapped in event args, and whatever
                        // FireGetValidNoteTemplatesAll returns replaces it completely, so plug-ins
                        // decide the final list; this happens while the service is still open,
                        // before finally closes it.
                        enableValidItemList = pluginProxy.FireGetValidNoteTemplatesAll(eventArgs);
                    }
                }
                return enableValidItemList;
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 获取指定打印模板的详情
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="templateId"></param>
		/// <returns></returns>
		public static DynamicObjectCollection GetTemplateInfo(Context ctx, string templateId)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				return service.GetTemplateInfo(ctx, templateId);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
		/// <summary>
		/// 获取经济版相关的可交叉打印模板（反射处理）
		/// </summary>
		public static List<string> GetEconomizeTemplateIds(Context ctx, List<string> templateIds)
		{
            // The type is resolved by its assembly-qualified name at run time, so this assembly
            // needs no compile-time reference to it. If the name cannot be resolved, Type.GetType
            // returns null and the following GetMethod call throws a NullReferenceException.
            var type = Type.GetType("Kingdee.BOS.NotePrinting.Framework.Config.ConfigUtil,Kingdee.BOS.NotePrinting");
            // Only a public static method is searched for, which is why Invoke gets null as its
            // target. ctx and templateIds are packed into an object array in parameter order, and
            // an exception thrown inside the method arrives wrapped in TargetInvocationException.
            var result = type.GetMethod("GetEconomizeTemplateIds",
                System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
                .Invoke(null, new object[] { ctx, templateIds });
            // The as cast yields null instead of throwing if the invoked method returns something
            // other than a List<string>.
            return result as List<string>;
		}

		/// <summary>
		/// 增加打印的动作次数
		/// </summary>
		public static void IncreasePrintActionCount(Context ctx, string formId, string[] billIds)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// Counterpart of DecreasePrintActionCount below; both take the same formId and
				// billIds arguments and return nothing.
				service.IncreasePrintActionCount(ctx, formId, billIds);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 减少打印的动作次数
		/// </summary>
		public static void DecreasePrintActionCount(Context ctx, string formId, string[] billIds)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				service.DecreasePrintActionCount(ctx, formId, billIds);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
		/// <summary>
		/// 批量获取业务对象单据编号
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="info"></param>
		/// <param name="billIds"></param>
		public static Dictionary<string, string> BatchGetBillNo(Context ctx, BusinessInfo info, string[] billIds)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// Returns a dictionary from the service for the given bill ids; the ids are
				// forwarded as an array without checks.
				return service.BatchGetBillNo(ctx, info, billIds);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 取得用户的姓名
		/// </summary>
		public static Dictionary<int, string> GetUserName(Context ctx, int[] userIds)
		{
			IPrintService service = ServiceFactory.GetPrintService(ctx);
			try
			{
				// User ids are int here, while the note-print parameter methods above take long
				// user ids.
				return service.GetUserName(ctx, userIds);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
	}
}
