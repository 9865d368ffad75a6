using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.BillOcr;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 票据识别服务接口
    /// </summary>
    public interface IBillOcrService
    {
        /// <summary>
        /// 保存OCR识别结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ocrResult"></param>
        /// <returns></returns>
        IOperationResult SaveOcrResult(Context ctx, BillOcrResultCollection ocrResult);

        /// <summary>
        /// 根据模板id生成一个ocr识别结果dynamicobject
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="templateId"></param>
        /// <returns></returns>
        DynamicObject LoadTemplateDataById(Context ctx, long templateId);

        /// <summary>
        /// 根据模板id，获取该模板相关信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="templateId"></param>
        /// <returns></returns>
        Tuple<byte[], byte[], byte[]> LoadTemplateFileById(Context ctx, long templateId);

        /// <summary>
        /// 加载指定ocr数据结果信息
        /// </summary>
        DynamicObject[] LoadOcrResultData(Context ctx, string ocrResultFormId, List<string> lstOcrResultId);

        /// <summary>
        /// 获取扫描仪签名
        /// </summary>
        string GetScannerSign(Context ctx, string strSN);

        /// <summary>
        /// 根据基础资料的名称，获取ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseDataName"></param>
        /// <returns></returns>
        Tuple<object /*id*/, string /*number*/> GetBaseDataIdByName(Context ctx, string baseDataName, string baseDataFormId);

        /// <summary>
        /// 根据OCR识别的文案查询OCR识别历史记录
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstOcrContent"></param>
        /// <returns></returns>
        Dictionary<string, List<string>> GetOcrHistory(Context ctx, List<string> lstOcrContent);
    }
}
