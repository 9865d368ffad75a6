/*
 * Gives callers static entry points for import and export work by forwarding each call to an
 * IInOutDataService obtained from ServiceFactory for the given Context. The work covers building
 * and checking entity sets from data sets, importing, producing export templates and data,
 * importing from temp tables, queue records for exports and imports, and a few lookups. Every
 * method that touches the service follows one pattern: acquire the service, make exactly one call
 * with the arguments passed through unchanged, then release it in a finally block. No state is
 * kept between calls, so the helper imposes no call order; any ordering, such as joining a queue
 * before reporting success or error, is left to the caller.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.InputOutput;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Objects.Export;
using Kingdee.BOS.Core.Objects.InputOutput;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Data;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// Holds no fields, so nothing is shared between calls made through this class beyond what
    /// ServiceFactory and the service share themselves.
    /// </summary>
    public static class InOutDataServiceHelper
    {
        public static bool NeedReGenerateTemplateFile(string Version, string FormID, Context ctx)
        {
            return false;
        }
        public static ExtendedDataEntitySet BuildDynamicFromDataSet(Context ctx, InputOutputParameter parameter, ref IOperationResult result)
        {
            // GetService sits outside the try, so if acquisition throws there is no reference to
            // close. Once it succeeds, the finally makes sure CloseService runs whether the call
            // returns or throws, and any exception still reaches the caller.
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // result is passed by ref straight through, so the service may replace the
                // caller's IOperationResult object, not just add to it. Read result after the call
                // rather than relying on a reference taken before it.
                return service.BuildDynamicFromDataSet(ctx, parameter, ref result);
            }
            finally
            {
                // The return expression is evaluated before this finally runs, so the service is
                // closed only after the entity set has been produced.
                ServiceFactory.CloseService(service);
            }
        }
        public static bool CheckDataTable(DataSet dataSet, BusinessInfo businessInfo, ref IOperationResult result, Context ctx)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // Unlike BuildDynamicFromDataSet, the service's CheckDataTable takes no Context;
                // ctx here serves only to obtain the service. Both the bool and any change to
                // result come back from the service.
                return service.CheckDataTable(dataSet, businessInfo, ref result);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        public static DynamicObject LoadTemplateWithDefault(Context ctx, string formId)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // formId is forwarded as given; no null or empty check is made here, so how such
                // values are handled rests with the service.
                return service.LoadTemplateWithDefault(ctx, formId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        public static bool CheckDynamicObject(ExtendedDataEntitySet extendedDataEntitySet, BusinessInfo businessInfo, ref IOperationResult result, Context ctx)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // Takes the same ExtendedDataEntitySet type that BuildDynamicFromDataSet returns
                // and ImportData consumes, so an entity set can be checked here between those two
                // calls; this helper does not enforce that order.
                return service.CheckDynamicObject(extendedDataEntitySet, businessInfo, ref result);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        public static IOperationResult ImportData(ExtendedDataEntitySet dataEntitySet, BusinessInfo businessInfo, Context ctx, string operationNumber, OperateOption option)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // ctx is used both to obtain the service and as an argument to ImportData, while
                // operationNumber and option go through unchanged. The IOperationResult returned
                // is the service's own.
                return service.ImportData(dataEntitySet, businessInfo, ctx, operationNumber, option);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        public static DataSet GetExportOutTemplate(Context ctx, BusinessInfo businessInfo, DynamicObject[] collection, bool isControl, ExportQueryDataParameter exportPara)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // exportPara is forwarded even when null; the helper picks no default for it.
                return service.GetExportOutTemplate(ctx, businessInfo, collection, isControl, exportPara);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static DataSet GetExportData(Context ctx, BusinessInfo businessInfo, DynamicObject[] collection, bool isControl)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // Takes the same arguments as GetExportOutTemplate minus the
                // ExportQueryDataParameter, and calls a separate service method rather than
                // routing through the one above with a default.
                return service.GetExportData(ctx, businessInfo, collection, isControl);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        public static DataSet GetExportOutTemplateHeader(Context ctx, BusinessInfo businessInfo, bool isControl, ExportQueryDataParameter parameter)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // Builds no data rows from entities here: only businessInfo, isControl and the
                // query parameter reach the service.
                return service.GetExportOutTemplateHeader(ctx, businessInfo, isControl, parameter);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        public static DataSet GetExportDataByImportTemplate(Context ctx, BusinessInfo businessInfo, DynamicObject[] collection, bool isControl)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // This four-argument overload calls the service's own four-argument overload. It
                // does not forward to the five-argument version with a null queryPara, so the two
                // overloads need not behave alike.
                return service.GetExportDataByImportTemplate(ctx, businessInfo, collection, isControl);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        public static DataSet GetExportDataByImportTemplate(Context ctx, BusinessInfo businessInfo, DynamicObject[] collection, bool isControl, ExportQueryDataParameter queryPara)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                return service.GetExportDataByImportTemplate(ctx, businessInfo, collection, isControl, queryPara);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        public static DataSet GetExportDataByImportHeader(Context ctx, BusinessInfo info, bool isControl)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // As with GetExportDataByImportTemplate, each overload of
                // GetExportDataByImportHeader maps one-to-one onto the matching service overload,
                // with no defaulting of queryPara here.
                return service.GetExportDataByImportHeader(ctx, info, isControl);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        public static DataSet GetExportDataByImportHeader(Context ctx, BusinessInfo info, bool isControl, ExportQueryDataParameter queryPara)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                return service.GetExportDataByImportHeader(ctx, info, isControl, queryPara);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        public static DataSet GetExportBillDataHeaderByImport(Context ctx, BusinessInfo info, bool isControl)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // Header-only variant: no entity collection is passed, in contrast to
                // GetExportBillDataByImport below, which forwards the collection too.
                return service.GetExportBillDataHeaderByImport(ctx, info, isControl);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        public static DataSet GetExportBillDataByImport(Context ctx, BusinessInfo info, DynamicObject[] collection, bool isControl)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                return service.GetExportBillDataByImport(ctx, info, collection, isControl);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        public static DataSet GetExportDataByImportData(Context ctx, BusinessInfo info, DynamicObject[] collection, bool isControl)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // The collection array is handed over as given; an empty or null array is not
                // filtered here.
                return service.GetExportDataByImportData(ctx, info, collection, isControl);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static DataSet GetImportTemplateData(Context ctx, BusinessInfo businessInfo)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // Needs only the business info; no entity data is involved in building this data
                // set.
                return service.GetImportTemplateData(ctx, businessInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// pageCount defaults to 1 and pageIndex to 0, and both go to the service unchanged. A call
        /// that omits them sends pageCount 1 and pageIndex 0; no range check is done here, so a
        /// pair such as pageIndex 5 with pageCount 2 also reaches the service as given.
        /// </summary>
        public static FormMetadata BuildTempTable(Context ctx, DynamicObject[] entityDatas, FormMetadata meta, int pageCount = 1, int pageIndex = 0)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // The FormMetadata returned is whatever the service hands back; it is not checked
                // against the meta passed in.
                return service.BuildTempTable(ctx, entityDatas, meta, pageCount, pageIndex);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        public static IOperationResult ImportDataFromTempTable(Context ctx, ImportDataFromTempTableEventArg e)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // The event argument object carries all import inputs; ctx is used to obtain the
                // service and is also passed along.
                return service.ImportDataFromTempTable(ctx, e);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        public static IOperationResult CustomUpgradeData(Context ctx, Context source, string plugName, Dictionary<string, object> globalVariable)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // ctx selects the service, while source is a second Context that is forwarded only
                // as an argument. plugName and globalVariable are passed as is.
                return service.CustomUpgradeData(ctx, source, plugName, globalVariable);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 根据命令文本和参数加载数据集
        /// </summary>
        /// <param name="commandText">命令文本</param>
        /// <param name="param">参数</param>
        /// <returns>数据集</returns>
        public static DataSet LoadDataSet(Context ctx, string commandText, IDictionary<string, object> param)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // commandText and param go through unchanged; this helper does no parsing or
                // parameter binding of its own.
                return service.LoadDataSet(ctx, commandText, param);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static int GetMaxASSISTANTDATASeq(Context ctx, string categoryNumber)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // categoryNumber is forwarded without validation, and the int result comes
                // directly from the service.
                return service.GetMaxASSISTANTDATASeq(ctx, categoryNumber);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static void ClearDataMigrationTempTable(Context ctx)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // Returns nothing, so an exception is the only way a failure surfaces to the
                // caller; CloseService still runs in that case.
                service.ClearDataMigrationTempTable(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static void UpdateMaxSerialNo(Context ctx, BusinessInfo businessInfo, List<DynamicObject> dataEntities)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // dataEntities is passed as the same List instance the caller holds; nothing is
                // copied or filtered here.
                service.UpdateMaxSerialNo(ctx, businessInfo, dataEntities);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 构建导出模板及包含数据的数据集。支持多sheet
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="businessInfo">业务信息</param>
        /// <param name="collection">业务对象集合</param>
        /// <param name="isControl">是否包含数据控制属性</param>
        /// <returns>数据集</returns>
        public static DataSet GetExportDataByMutSheetImportTemplate(Context ctx, BusinessInfo businessInfo, DynamicObject[] collection, bool isControl)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // Forwards to the multi-sheet service method; the single-sheet
                // GetExportDataByImportTemplate overloads above are separate calls and are not
                // used as a fallback.
                return service.GetExportDataByMutSheetImportTemplate(ctx, businessInfo, collection, isControl);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 构建导入模板使用的数据集。支持多sheet
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="businessInfo">业务信息</param>
        /// <returns>数据集</returns>
        public static DataSet GetMutSheetImportTemplateData(Context ctx, BusinessInfo businessInfo)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // Multi-sheet counterpart of GetImportTemplateData, with the same two inputs.
                return service.GetMutSheetImportTemplateData(ctx, businessInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取用户模板数据的版本
        /// </summary>
        public static string GetUserConfigDataVersion(Context ctx, string parentFormID)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // The version and the data are fetched through two separate service acquisitions,
                // so a caller reading one and then the other makes two independent calls with
                // nothing tying them together here.
                return service.GetUserConfigDataVersion(ctx, parentFormID);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取用户模板数据
        /// </summary>
        public static object GetUserConfigData(Context ctx, string parentFormID)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // Typed as object, so the caller must know the runtime type the service returns
                // before casting.
                return service.GetUserConfigData(ctx, parentFormID);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 加入导出队列，可以等待单据导出
        /// </summary>
        public static bool WaitToExport(Context ctx, long recId, Func<bool> funCheckExportIsBreak, Action<string> notice)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // Both delegates are handed to the service, which decides when and how often
                // funCheckExportIsBreak and notice are invoked. The service is not closed until
                // WaitToExport returns.
                return service.WaitToExport(ctx, recId, funCheckExportIsBreak, notice);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 加入导出队列
        /// </summary>
        [Obsolete]
        public static long JoinToExportQueue(Context ctx, int totalRows)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // Marked Obsolete; the overload taking ExportRecordParameter is the unmarked
                // alternative, and both return the long produced by the service.
                return service.JoinToExportQueue(ctx, totalRows);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 加入导出队列
        /// </summary>
        public static long JoinToExportQueue(Context ctx, ExportRecordParameter para)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // The long result has the same type as the recId taken by WaitToExport,
                // UpdateExportSuccess, UpdateExportError and UpdateExportBreak; this helper does
                // not itself link them or store the value.
                return service.JoinToExportQueue(ctx, para);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 导出成功
        /// </summary>
        public static void UpdateExportSuccess(Context ctx, ExportRecordParameter para)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // This overload takes the full ExportRecordParameter, while the one below takes
                // only a record id; each calls its own matching service overload.
                service.UpdateExportSuccess(ctx, para);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 导出成功
        /// </summary>
        public static void UpdateExportSuccess(Context ctx, long recId)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // Same as the overload above but keyed by recId alone.
                service.UpdateExportSuccess(ctx, recId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static void UpdateExportError(Context ctx, long recId, string error)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // The error text is passed through unchanged, with no trimming or length limit
                // applied here.
                service.UpdateExportError(ctx, recId, error);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static void UpdateExportBreak(Context ctx, long recId)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // Takes only recId; any reason for the break is not carried through this call.
                service.UpdateExportBreak(ctx, recId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static string JoinToImportQueue(Context ctx, ImportRecordParam para)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // Returns a string, unlike JoinToExportQueue's long; the value comes straight from
                // the service.
                return service.JoinToImportQueue(ctx, para);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static void UpdateImportResult(Context ctx, ImportRecordParam para)
        {
            IInOutDataService service = ServiceFactory.GetService<IInOutDataService>(ctx);
            try
            {
                // Takes the same ImportRecordParam type as JoinToImportQueue; whatever the service
                // needs to match the record must already be set on para by the caller.
                service.UpdateImportResult(ctx, para);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
