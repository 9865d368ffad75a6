/*
 * Static facade for bill OCR: saving recognition results, turning them into bills, loading
 * templates and results, and lookups for scanner signatures, base-data ids and recognition
 * history. Most methods use IBillOcrService, while the two bill-generation methods use
 * IOcrToBillService. Every method obtains its service per call, forwards the arguments unchanged
 * and closes the service in a finally block. Recognition result ids are passed as strings and
 * template ids as long values throughout.
 */
using Kingdee.BOS.BusinessEntity.BillOcr;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 票据识别服务接口类
    /// </summary>
    public class BillOcrServiceHelper
    {
        /// <summary>
        /// OCR识别结果入库
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ocrResult">识别结果集合</param>
        public static IOperationResult SaveOcrResult(Context ctx, BillOcrResultCollection ocrResult)
        {
            IBillOcrService service = ServiceFactory.GetService<IBillOcrService>(ctx);
            try
            {
                // The operation result is returned without inspection, so callers must check it
                // for success themselves.
                return service.SaveOcrResult(ctx, ocrResult);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 增值税发票OCR结果生成单据表单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="templateId">OCR单据模板ID</param>
        /// <param name="lstOcrResultId">OCR结果ID列表</param>
        public static IOperationResult AddedTaxOcrToBill(Context ctx, long templateId, List<string> lstOcrResultId)
        {
            IOcrToBillService service = ServiceFactory.GetService<IOcrToBillService>(ctx);
            try
            {
                // Uses IOcrToBillService, not IBillOcrService, and a single templateId is sent for
                // the whole list of result ids.
                return service.AddedTaxOcrToBill(ctx, templateId, lstOcrResultId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// OCR识别结果生成单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstOcrResult">识别结果列表,Item1:识别结果ID，Item2：单据模板ID</param>
        public static IOperationResult OcrResultToBill(Context ctx, List<Tuple<string, long>> lstOcrResult)
        {
            IOcrToBillService service = ServiceFactory.GetService<IOcrToBillService>(ctx);
            try
            {
                // Unlike AddedTaxOcrToBill, each tuple pairs a result id with its own template id,
                // so one call can mix templates, e.g. [("r1", 5), ("r2", 7)].
                return service.OcrResultToBill(ctx, lstOcrResult);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据模板ID获取模板数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="templateId">模板ID</param>
        /// <returns>模板DynamicObject对象</returns>
        public static DynamicObject LoadTemplateDataById(Context ctx, long templateId)
        {
            IBillOcrService service = ServiceFactory.GetService<IBillOcrService>(ctx);
            try
            {
                // No existence check is made in this helper; whatever the service returns for an
                // unknown template id is passed back unchanged.
                return service.LoadTemplateDataById(ctx, templateId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据模板ID获取模板对应的图片文件流
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="templateId">模板ID</param>
        /// <returns>模板图片文件流（Item1：http地址，Item2：http文件流，Item3：ftp文件流）</returns>
        public static Tuple<byte[], byte[], byte[]> LoadTemplateFileById(Context ctx, long templateId)
        {
            IBillOcrService service = ServiceFactory.GetService<IBillOcrService>(ctx);
            try
            {
                // The three byte arrays come back together in one tuple; this helper does not
                // split, check or convert them.
                return service.LoadTemplateFileById(ctx, templateId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 加载OCR识别结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ocrResultFormId">要加载的OCR识别结果表单ID</param>
        /// <param name="lstOcrResultId">识别结果ID列表</param>
        /// <returns>识别结果集合</returns>
        public static DynamicObject[] LoadOcrResultData(Context ctx, string ocrResultFormId, List<string> lstOcrResultId)
        {
            IBillOcrService service = ServiceFactory.GetService<IBillOcrService>(ctx);
            try
            {
                // The form id and the id list are both forwarded as is, and the array returned is
                // exactly the service's result.
                return service.LoadOcrResultData(ctx, ocrResultFormId, lstOcrResultId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取扫码枪签名信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strSN">扫码枪序列号</param>
        /// <returns>签名信息（如果识别成功返回签名信息，否则返回空）</returns>
        public static string GetScannerSign(Context ctx, string strSN)
        {
            IBillOcrService service = ServiceFactory.GetService<IBillOcrService>(ctx);
            try
            {
                // strSN is forwarded without trimming or formatting, so callers must pass the
                // serial number in the form the service expects.
                return service.GetScannerSign(ctx, strSN);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        
        /// <summary>
        /// 根据其它属性获取基础资料内码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseDataName">要查询的基础资料其它属性</param>
        /// <param name="baseDataFormId">基础资料表单ID</param>
        /// <returns>基础资料内码（Item1：基础资料内码Fid；Item2：基础资料编码）</returns>
        public static Tuple<object, string> GetBaseDataIdByName(Context ctx, string baseDataName, string baseDataFormId)
        {
            IBillOcrService service = ServiceFactory.GetService<IBillOcrService>(ctx);
            try
            {
                // The name comes first and the form id second, both strings, so swapping them
                // still compiles but queries the wrong thing.
                return service.GetBaseDataIdByName(ctx, baseDataName, baseDataFormId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取OCR识别历史结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstOcrContent">待匹配的OCR内容</param>
        /// <returns>OCR历史结果（Key：OCR识别原文；Value：识别结果列表）</returns>
        public static Dictionary<string, List<string>> GetOcrHistory(Context ctx, List<string> lstOcrContent)
        {
            IBillOcrService service = ServiceFactory.GetService<IBillOcrService>(ctx);
            try
            {
                // All content strings travel in one list, so history for many texts is fetched in
                // a single service call rather than one call per text.
                return service.GetOcrHistory(ctx, lstOcrContent);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
