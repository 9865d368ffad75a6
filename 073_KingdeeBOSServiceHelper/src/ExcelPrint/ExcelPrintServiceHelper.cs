/*
 * Static entry points for Excel printing: template retrieval, saving and import go through
 * IExcelPrintService, while print settings, print counts and bill rows go through IPrintService,
 * and each of these wrappers closes its service in a finally block. SendExcelPrintAction is the
 * client-facing path: it rejects unsupported clients, builds a parameter dictionary for the
 * doExcelPrintAction client action, then queues an operation log through PutExcelPrintOSLog and
 * PutExcelPrintOSLogAsync. The print-control helpers validate each distinct bill key once, then
 * count how often each key was selected to decide which bills exceed their print limit.
 * SetExcelPrintDataCache shares a form's data object with another process through the area cache.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.ExcelPrint;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper.FileServer;
using Kingdee.BOS.ServiceHelper.Report;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;

namespace Kingdee.BOS.ServiceHelper.ExcelPrint
{
    /// <summary>
    /// Excel打印接口对外访问类库
    /// </summary>
    public class ExcelPrintServiceHelper
    {
        #region 获取Excel打印机模板实体列表

        /// <summary>
        /// GetExcelTemplate，按单据标识获取Excel打印机模板
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="lstExcelID">Excel打印机模板唯一标识列表  【必填】</param>
        /// <returns>Excel打印机模板列表</returns>
        public static DynamicObjectCollection GetExcelTemplate(Context ctx, List<string> lstExcelID)
        {
            // Initialised only so the variable is definitely assigned; if the service call throws,
            // the exception propagates after the service is closed and nothing is returned.
            DynamicObjectCollection dyObject = null;
            IExcelPrintService service = ServiceFactory.GetExcelPrintService(ctx);
            try
            {
                dyObject = service.GetExcelTemplate(ctx, lstExcelID);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return dyObject;
        }

        #endregion

        #region 保存Excel打印机模板

        /// <summary>
        /// 保存Excel打印机模板
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="strExcelID">模板唯一标识</param>
        /// <param name="btData">模板二进制数组</param>
        /// <returns>模板唯一标识</returns>
        public static int SaveExcelTemplate(Context ctx, string strExcelID, byte[] btData)
        {
            IExcelPrintService service = ServiceFactory.GetExcelPrintService(ctx);
            try
            {
                // The int comes straight from the service; strExcelID and btData are not checked
                // here.
                return service.SaveExcelTemplate(ctx, strExcelID, btData);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region 获取打印版本
        /// <summary>
        /// 取Excel打印机的参数设置记录。此记录用于指示打印机如何开展工作
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="strFormId">要获取的表单的代码</param>
        /// <param name="lUserID">用户标识</param>
        /// <returns></returns>
        public static string GetExcelPrintSetting(Context ctx, string strFormId, long lUserID)
        {
            IPrintService service = ServiceFactory.GetPrintService(ctx);
            try
            {
                // Reads the note-print parameters for this form and user through the general print
                // service, not the Excel print service.
                return service.LoadNotePrintPara(ctx, strFormId, lUserID);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region 获取单据关联的Excel及excel打印方案

        /// <summary>
        /// 获取打印机的参数设置记录。此记录用于指示打印机如何开展工作
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="formId">要获取的表单的代码</param>
        /// <param name="userId">用户标识</param>
        /// <returns></returns>
        public static PrintTemplateSetting GetExcelPrintTemplateSetting(Context ctx, string formId, long userId)
        {
            IPrintService service = ServiceFactory.GetPrintService(ctx);
            try
            {
                // Uses the same print service as GetExcelPrintSetting but returns the structured
                // template setting instead of a string.
                return service.GetExcelPrintTemplateSetting(ctx, formId, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region 更新打印次数
        /// <summary>
        /// 更新打印次数
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="strFormID">被打印表单的代码</param>
        /// <param name="dictPrint">被打印内部标识列表</param>
        /// <returns>操作的标记,true表示正常；否则表示异常</returns>
        public static bool UpdatePrintCount(Context ctx, string strFormID, Dictionary<string, List<string>> dictPrint)
        {
            IPrintService service = ServiceFactory.GetPrintService(ctx);
            FormMetadata fm;
            try
            {
                // The form metadata supplies the BusinessInfo each count update needs; when the
                // form is unknown nothing is updated, yet true is still returned.
                fm = FormMetaDataCache.GetCachedFormMetaData(ctx, strFormID);
                if (fm != null)
                {
                    // The dictionary keys are not used; each non-null value list becomes one
                    // UpdatePrintCount call, e.g. {"a":["1","2"],"b":null} produces a single call
                    // with ["1","2"].
                    foreach (KeyValuePair<string, List<string>> kv in dictPrint)
                    {
                        if (kv.Value != null)
                        {
                            service.UpdatePrintCount(ctx, fm.BusinessInfo, kv.Value.ToArray());
                        }
                    }
                }
                // true only means nothing threw; failures reach the caller as exceptions after the
                // finally closes the service.
                return true;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region 导入Excel打印机模板
        /// <summary>
        /// 导入Excel打印机模板
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="formId">formId</param>
        /// <param name="name">名称</param>
        /// <param name="fileData">Excel文件数据二进制</param>
        /// <returns></returns>
        public static int ImportExcelTemplate(Context ctx, string formId, string name, byte[] fileData)
        {
            IExcelPrintService serv = ServiceFactory.GetExcelPrintService(ctx);
            try
            {
                // Passes the raw Excel file bytes with formId and name to the service and returns
                // the int it produces.
                return serv.ImportExcelTemplate(ctx, formId, name, fileData);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }
        #endregion

        #region 获取导出Excel默认名称
        /// <summary>
        /// 获取导出Excel默认名称
        /// </summary>
        public static string GetExportDefaultName(Context ctx, string strFormID)
        {
            IExcelPrintService serv = ServiceFactory.GetExcelPrintService(ctx);
            string name = "";
            try
            {
                // The default export name is the form's display name from cached metadata; an
                // unknown form yields the empty string.
                var entity = FormMetaDataCache.GetCachedFormMetaData(ctx, strFormID);
                if (entity != null)
                {
                    return entity.Name.ToString();
                }
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
            return name;
        }
        #endregion

        #region 按单据取得打印用的数据库列
        /// <summary>
        /// 从打印业务对象和单据PK中取得打印用的数据库行。打印机接口专用函数
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="info">待打印业务对象</param>
        /// <param name="billIDs">主键数组</param>
        /// <returns>打印业务对象行集</returns>
        public static List<DynamicObject> GetPrintBillInfoByBillID(Context ctx, BusinessInfo info, string[] billIDs)
        {
            IPrintService service = ServiceFactory.GetPrintService(ctx);
            try
            {
                // The service result is keyed, and only its values are returned; a null or empty
                // result gives null rather than an empty list, so callers must check for null.
                var datas = service.GetPrintBillInfoByBillID(ctx, info, billIDs);
                if (datas != null && datas.Count() > 0)
                {
                    return datas.Values.ToList();
                }
                return null;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        #endregion

        #region 发送Excel打印指令
        /// <summary>
        /// excel打印指令
        /// </summary>
        /// <param name="view"></param>
        /// <param name="loginParam"></param>
        public static void SendExcelPrintAction(IDynamicFormView view, LoginExcelPrintParam loginParam)
        {
            // Keys compare case-insensitively; the dictionary is filled below and handed to the
            // client action as a whole.
            var parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            string browserType = view.Context.ClientInfo.BrowserType;

            string tips = ResManager.LoadKDString("已经发送Excel打印相关指令到本地服务进行处理，请留意。",
                "00215225030032558", SubSystemType.LB);

            //不支持silverlight的处理
            if (view.Context.ClientType == Kingdee.BOS.ClientType.RIA)
            {
                // Silverlight (RIA) clients get a notice and return early, so nothing is sent and
                // nothing is logged.
                view.ShowMessage(ResManager.LoadKDString("Silverlight网页端不支持使用Excel打印，请使用客户端或者HTML5网页端！",
                    "00215225030032559", SubSystemType.LB)
                    , MessageBoxType.Notice);
                return;
            }

            // Only a non-empty browser type that lacks "win" anywhere, ignoring case, is refused;
            // an empty value passes. For example "Win64" passes and "MacIntel" is refused.
            if (!browserType.IsNullOrEmptyOrWhiteSpace() && browserType.IndexOf("win", StringComparison.OrdinalIgnoreCase) < 0)
            {
                view.ShowMessage(ResManager.LoadKDString("非Windows操作系统暂不支持使用Excel打印",
                     "00215225030048723", SubSystemType.LB),
                     MessageBoxType.Notice);
                return;
            }

            //指令类型
            parameters["PrintArgs"] = loginParam;
            //兼容如果是BOS工作台客户端，需要再传一个url参数给到客户端进行登录校验；
            if (view.Context.ClientType == Kingdee.BOS.ClientType.UniversalClient)
            {
                // Only the universal client also receives the login URL, database id, session id
                // and user token; other clients get just PrintArgs.
                string loginUrl = RequestUtils.GetLoginUrl();//http or https://host:port/apppath
                parameters["LoginUrl"] = loginUrl;
                parameters["AcctID"] = view.Context.DBId;
                // Needs HttpContext.Current with session state, so this branch must run inside a
                // web request.
                parameters["SessionId"] = HttpContext.Current.Session.SessionID;
                parameters["UserToken"] = view.Context.UserToken;
                // http://host:port/virpath => host:port/virpath
                loginUrl = loginUrl.ToLowerInvariant().Replace("https://", "").Replace("http://", "");
                if (loginUrl.Substring(loginUrl.Length - 1, 1).Equals("/"))
                {
                    loginUrl = loginUrl.Substring(0, loginUrl.Length - 1);
                }

                string targetPath = "Clientbin/Alletraclient/KDAlleTraLocalTray.manifest";
                parameters["OpenAppUrl"] = string.Format("alletra://{0}/{1}", loginUrl, targetPath);

                // The same relative path is used to read the server file's last write time, which
                // is sent next to the URL.
                parameters["LocalTrayModifyData"] = FileServerHelper.GetLocalFileLastWriteTime(targetPath);

                parameters["ExitApp"] = true;
            }

            // The callback only shows the tips text when the client action invokes it; the log
            // call below does not wait for it.
            view.AddAction("doExcelPrintAction", parameters, ret => view.ShowMessage(tips)); 

            PutExcelPrintOSLog(view.Context, loginParam.ActionType, loginParam.FormId);
        }

        /// <summary>
        /// 根据Excel打印方案中的指令类型，判断写入哪种结构化日志
        /// </summary>
        /// <param name="context"></param>
        /// <param name="actionType"></param>
        /// <param name="formId"></param>
        private static void PutExcelPrintOSLog(Context context, ExcelPrintAction actionType, string formId)
        {
            Kingdee.BOS.BusinessEntity.OSS.LogModel.ExcelPrintOperationType operType;
            // Preview and print each map from two enum values; any action not listed is logged as
            // a preview.
            switch (actionType)
            {
                case ExcelPrintAction.Preview:
                case ExcelPrintAction.DefaultTemplatePreview:
                    operType = BusinessEntity.OSS.LogModel.ExcelPrintOperationType.PreviewExcelPrint;
                    break;
                case ExcelPrintAction.Print:
                case ExcelPrintAction.DefaultTemplatePrint:
                    operType = BusinessEntity.OSS.LogModel.ExcelPrintOperationType.ToExcelPrintAction;
                    break;
                case ExcelPrintAction.Edit:
                    operType = BusinessEntity.OSS.LogModel.ExcelPrintOperationType.EditTemplateAction;
                    break;
                case ExcelPrintAction.InvokeEdeShare:
                    operType = BusinessEntity.OSS.LogModel.ExcelPrintOperationType.InvokerEdeShareOperate;
                    break;
                case ExcelPrintAction.Share:
                    operType = BusinessEntity.OSS.LogModel.ExcelPrintOperationType.ShareTemplate;
                    break;
                default:
                    operType = BusinessEntity.OSS.LogModel.ExcelPrintOperationType.PreviewExcelPrint;
                    break;
            }
            // The form name is left empty here, so the async helper looks it up from the form
            // metadata.
            PutExcelPrintOSLogAsync(context, operType, formId);
        }

        /// <summary>
        /// ExcelPrintOSLog
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="operationType"></param>
        /// <param name="formId"></param>
        /// <param name="formName"></param>
        public static void PutExcelPrintOSLogAsync(Context ctx, BusinessEntity.OSS.LogModel.ExcelPrintOperationType operationType, string formId, string formName = "")
        {
            try
            {
                var tmpCxt = ctx;
                // The log work is queued on MainWorker; exceptions raised while queuing are
                // swallowed by the empty catch, so logging does not fail the caller.
                MainWorker.QuequeTask(tmpCxt, () =>
                {
                    // The same log type value 125 is used both for the IsOpen check and in the
                    // ExcelPrintLog record; nothing is written when that log type is not open.
                    int logType = 125;
                    var ossService = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.OSS.IOSLogService>(ctx);
                    if (ossService.IsOpen(ctx, Kingdee.BOS.BusinessEntity.OSS.Enums.LogType.ExcelPrintOperation, logType))
                    {
                        // The metadata lookup runs only when no form name was supplied; an unknown
                        // formId leaves the name empty.
                        if (formName.IsNullOrEmptyOrWhiteSpace())
                        {
                            FormMetadata cachedFormMetaData = FormMetaDataCache.GetCachedFormMetaData(ctx, formId);
                            if (cachedFormMetaData != null)
                            {
                                formName = cachedFormMetaData.Name.ToString();
                            }
                        }
                        // The record carries the context's user and database ids together with the
                        // form and the operation type.
                        ossService.Put(ctx, new BusinessEntity.OSS.LogModel.ExcelPrintLog(logType, ctx.UserId, ctx.DBId, formId, formName, operationType));
                    }
                }, null);
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region 业务辅助函数

        #region 批量校验控打权限
        /// <summary>
        /// 批量校验控打权限，返回不能打印的billId
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="billPks"></param>
        /// <returns></returns>
        public static List<string> BatchValidatePrintControl(Context ctx, string formId, List<List<string>> billPks)
        {
            // Null or empty input returns an empty list, never null.
            if (billPks != null && billPks.Count > 0)
            {
                //选中行pk
                var pks = billPks.SelectMany(s => s.Where(pk => !pk.IsNullOrEmptyOrWhiteSpace())).Distinct().ToList();
                // pks above holds each non-blank key once, so each bill is validated only once
                // even when it was selected several times; the validator needs the form's
                // BusinessInfo.
                FormMetadata fm = FormMetaDataCache.GetCachedFormMetaData(ctx, formId);
                //需验证的pk
                var list = PrintServiceHelper.BatchValidatePrintControl(ctx, fm.BusinessInfo, pks.Where(p => !p.IsNullOrEmptyOrWhiteSpace()).Select(p => new PrintValidateInfo(p)).ToList());
                // An empty validator result means no bill is blocked.
                if (list != null && list.Count > 0)
                {
                    // Results are keyed by BillId; ToDictionary throws if two results share one.
                    Dictionary<string, ValidationResult> dict = list.ToDictionary(v => v.BillId, v => v);
                    // Each selection of a key adds one to its PrintedCount. For example, if the
                    // service reports PrintedCount 1 and MaxPrintCount 2 and the key appears
                    // twice, the count becomes 3 > 2, so the bill is blocked when
                    // IsControlPrintCount is set.
                    foreach (var item in billPks)
                    {
                        foreach (var bcode in item)
                        {
                            if (!bcode.IsNullOrEmptyOrWhiteSpace() && dict.ContainsKey(bcode))
                            {
                                dict[bcode].PrintedCount++;
                            }
                        }
                    }
                    // A bill is reported when validation failed outright or its count limit is
                    // exceeded; entries are formatted as "BillNo:Message", not as bare ids.
                    return dict.Values.Where(v => !v.IsSuccess || (v.IsControlPrintCount && v.PrintedCount > v.MaxPrintCount))
                        .Select(v => string.Format("{0}:{1}", v.BillNo, v.Message)).ToList();
                }
            }
            return new List<string>();
        }

        #endregion

        #region 获取打印服务所在服务器时间
        /// <summary>
        /// 获取打印服务所在服务器时间
        /// </summary>
        /// <param name="ctx">Context</param>
        public static DateTime GetSystemDateTime(Context ctx)
        {
            ITimeService service = ServiceFactory.GetTimeService(ctx);
            try
            {
                // The time comes from the time service, not from this process's local clock.
                return service.GetSystemDateTime(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region 将动态表单数据模型放入缓存
        /// <summary>
        /// 跨进程Excel打印使用，将待打印的动态表单数据模型放入缓存
        /// </summary>
        /// <param name="view">动态表单模型</param>
        /// <returns>缓存数据的键</returns>
        public static string SetDynamicFormDataCache(IDynamicFormView view)
        {
            // Caches the view's whole model data object, using the same key scheme as
            // SetExcelPrintDataCache.
            return SetExcelPrintDataCache(view, view.Model.DataObject);
        }
        /// <summary>
        /// 跨进程Excel打印使用，将待打印的动态表单数据模型放入缓存
        /// </summary>
        /// <param name="view">动态表单模型</param>
        /// <param name="data">待打印的动态表单数据模型</param>
        /// <returns>缓存数据的键</returns>
        public static string SetExcelPrintDataCache(IDynamicFormView view, Object data)
        {
            try
            {
                Context ctx = view.Context;
                String formId = view.BusinessInfo.GetForm().Id;
                String pageId = view.PageId;
                // The key is the form id followed by the page id, e.g. "F1" + "p1" gives "F1p1"; a
                // second call from the same page overwrites the earlier data.
                String key = formId + pageId;
                // Stored in the "ExcelPrint" region under the context's area cache key, so a
                // reader must use the same area and key.
                CacheUtil.SetCache(ctx.GetAreaCacheKey(), "ExcelPrint",
                    key, data);
                return key;
            }
            catch (Exception)
            {
                // Any failure returns an empty key, so callers must treat "" as not cached.
                return string.Empty;
            }
        }

        #endregion

        /// <summary>
        /// 批量获取打印控制中未通过验证的billId
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="billPks"></param>
        /// <returns></returns>
        public static Tuple<List<string>, List<string>> GetBatchValidatePrintControl(Context ctx, string formId, List<List<string>> billPks)
        {
            // Unlike BatchValidatePrintControl, empty input or an empty validator result gives a
            // tuple of two nulls rather than empty lists.
            if (billPks != null && billPks.Count > 0)
            {
                //选中行pk
                var pks = billPks.SelectMany(s => s.Where(pk => !pk.IsNullOrEmptyOrWhiteSpace())).Distinct().ToList();
                FormMetadata fm = FormMetaDataCache.GetCachedFormMetaData(ctx, formId);
                //需验证的pk
                var list = PrintServiceHelper.BatchValidatePrintControl(ctx, fm.BusinessInfo, pks.Where(p => !p.IsNullOrEmptyOrWhiteSpace()).Select(p => new PrintValidateInfo(p)).ToList());
                if (list != null && list.Count > 0)
                {
                    //打印操作次数超过打印次数的提示
                    List<string> result = new List<string>();
                    // These warnings compare PrintActionCount with the PrintedCount reported by
                    // the service; they must be built before the selection counting below raises
                    // PrintedCount.
                    var successCountResult = list.FindAll(p => p.PrintActionCount > p.PrintedCount);

                    if (!successCountResult.IsEmpty())
                    {
                        foreach (var r in successCountResult)
                        {
                            if (r != null)
                            {
                                // Example: a bill with PrintActionCount 3 and PrintedCount 2 gives
                                // one warning naming its bill number and both counts.
                                result.Add(string.Format(ResManager.LoadKDString("单据编号为{0}的单据，打印操作次数【{1}】超过打印次数【{2}】，建议检查是否已有数据输出！",
                         "00215225030046726", SubSystemType.LB), r.BillNo, r.PrintActionCount, r.PrintedCount));
                            }
                        }
                    }

                    List<string> cantPrintBillIds = new List<string>();
                    Dictionary<string, ValidationResult> dict = list.ToDictionary(v => v.BillId, v => v);
                    foreach (var item in billPks)
                    {
                        foreach (var bcode in item)
                        {
                            if (!bcode.IsNullOrEmptyOrWhiteSpace() && dict.ContainsKey(bcode))
                            {
                                // Same counting rule as BatchValidatePrintControl: one increment
                                // for each selection of a key.
                                dict[bcode].PrintedCount++;
                            }
                        }
                    }

                    cantPrintBillIds = dict.Values.Where(v => !v.IsSuccess || (v.IsControlPrintCount && v.PrintedCount > v.MaxPrintCount))
                    .Select(v => string.Format("{0}:{1}", v.BillNo, v.Message)).ToList();

                    // Item1 holds the blocked bills as "BillNo:Message" and Item2 holds the
                    // print-count warnings.
                    return new Tuple<List<string>, List<string>>(cantPrintBillIds, result);
                }
            }
            return new Tuple<List<string>, List<string>>(null, null);
        }

        #endregion 业务辅助函数
    }
}
