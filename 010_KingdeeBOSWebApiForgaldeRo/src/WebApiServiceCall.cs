using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.ServiceHelper;
using System.Collections.Generic;
using System.Dynamic;

namespace Kingdee.BOS.WebApi.ForgaldeRo
{
    /// <summary>
    /// Static entry points that run a form operation by form id, taking a JSON request string and
    /// returning the service's result object.
    /// </summary>
    public class WebApiServiceCall
    {
        /// <summary>
        /// 草稿单据
        /// </summary>
        /// <param name="ctx">自定义上下文</param>
        /// <param name="formId">业务对象标识</param>
        /// <param name="data">请求参数json对象</param>
        /// <returns></returns>
        public static object Draft(Context ctx, string formId, string data)
        {
            // Draft and the other special entry points find the operation by numeric operation id,
            // not by operation number, so the form's metadata must define that id.
            return ExcuteSpecialOperation(ctx, formId, data, 40L);
        }

        /// <summary>
        /// 保存单据
        /// </summary>
        /// <param name="ctx">自定义上下文</param>
        /// <param name="formId">业务对象标识</param>
        /// <param name="data">请求参数json对象，格式如下：
        /// {
        ///     "Model":{
        ///        "FEntity":[
        ///          {"FPOORDERENTRY_LINK":[{"FSID":"168568"}],
        ///          "FMATERIALID":{"FNumber":"40008"},
        ///          "FQTY":1,
        ///          "FPURCHASEORGID1":{"FNumber":"1371810"},"FSUGGESTSUPPLIERID":{"FNumber":"VEN000025"}
        ///         },
        ///         {"FPOORDERENTRY_LINK":[{"FSID":"168569"}],
        ///          "FMATERIALID":{"FNumber":"40008"},
        ///          "FQTY":1,
        ///          "FPURCHASEORGID1":{"FNumber":"0100"},"FSUGGESTSUPPLIERID":{"FNumber":"VEN000010"}
        ///         }
        ///       ]
        ///     }
        /// }
        /// </param>
        /// <returns>单据主键列表</returns>
        public static object Save(Context ctx, string formId, string data)
        {
            // Operation id 8 is used for saving. See the Model layout in the summary above.
            return ExcuteSpecialOperation(ctx, formId, data, 8L);
        }

        /// <summary>
        /// 批量保存多个单据
        /// </summary>
        /// <param name="ctx">自定义上下文</param>
        /// <param name="formId">业务对象标识</param>
        /// <param name="data">请求参数json对象，格式如下：
        /// {
        ///    "FormId":"PUR_RequisitionOrg",
        ///    "SaveDatas":[
        ///            {"NeedUpDateFields":[],"NeedReturnFields":[],"IsDeleteEntry":true,
        ///              "SubSystemID":"25","Model":
        ///                    {"FDate":"2016-06-21 00:00:00","FPURCHASEORGID":{"FNUMBER":"0007"}}
        ///            },
        ///           {"NeedUpDateFields":[],"NeedReturnFields":[],"IsDeleteEntry":true,
        ///              "SubSystemID":"25","Model":
        ///                    {"FDate":"2016-06-20 00:00:00","FPURCHASEORGID":{"FNUMBER":"0007"}}
        ///            }
        ///       ],
        ///       "BatchCount":10
        /// }
        /// </param>
        /// <returns>OperationResult,包含批量保存的结果</returns>
        public static object BatchSave(Context ctx, string formId, string data)
        {
            // Batch save goes straight to BatchSaveService and does not look up any operation in
            // the metadata.
            BatchSaveService batchSaveService = new BatchSaveService(ctx, formId);
            return batchSaveService.SaveBills(data);
        }

        /// <summary>
        /// 查看单据
        /// </summary>
        /// <param name="ctx">自定义上下文</param>
        /// <param name="formId">业务对象标识</param>
        /// <param name="data">请求参数json对象</param>
        /// <returns>单据主键列表</returns>
        public static object View(Context ctx, string formId, string data)
        {
            // Operation id 10 is used for viewing a record.
            return ExcuteSpecialOperation(ctx, formId, data, 10L);
        }

        /// <summary>
        /// 审核单据
        /// </summary>
        /// <param name="ctx">自定义上下文</param>
        /// <param name="formId">业务对象标识</param>
        /// <param name="data">请求参数json对象,格式如下：
        ///  {
        ///    "Numbers": [
        ///      "PPBOM000005",
        ///      "PPBOM000004"
        ///      ],
        ///         "InterationFlags": "",
        ///         "NetworkCtrl": "",
        ///         "IsvirtualWarehouse": ,
        ///         "IsSortBySeq":""
        ///        }
        /// </param>
        /// <returns>操作结果</returns>
        public static object Audit(Context ctx, string formId, string data)
        {
            // Operation id 1 is used for auditing. The request names the records in "Numbers".
            return ExcuteSpecialOperation(ctx, formId, data, 1L);
        }

        /// <summary>
        /// 删除单据
        /// </summary>
        /// <param name="ctx">自定义上下文</param>
        /// <param name="formId">业务对象标识</param>
        /// <param name="data">请求参数json对象,格式如下：
        /// {
        ///      "Numbers": ["PPBOM000005","PPBOM000004"],
        ///         "NetworkCtrl": ""
        /// }
        /// </param>
        /// <returns>操作结果</returns>
        public static object Delete(Context ctx, string formId, string data)
        {
            // Operation id 3 is used for deleting.
            return ExcuteSpecialOperation(ctx, formId, data, 3L);
        }

        /// <summary>
        /// 提交单据
        /// </summary>
        /// <param name="ctx">自定义上下文</param>
        /// <param name="formId">业务对象标识</param>
        /// <param name="data">请求参数json对象</param>
        /// <returns>操作结果</returns>
        public static object Submit(Context ctx, string formId, string data)
        {
            // Operation id 9 is used for submitting.
            return ExcuteSpecialOperation(ctx, formId, data, 9L);
        }

        /// <summary>
        /// 反审核单据
        /// </summary>
        /// <param name="ctx">自定义上下文</param>
        /// <param name="formId">业务对象标识</param>
        /// <param name="data">请求参数json对象</param>
        /// <returns></returns>
        public static object UnAudit(Context ctx, string formId, string data)
        {
            // Operation id 26 is used for reverse approval.
            return ExcuteSpecialOperation(ctx, formId, data, 26L);
        }

        /// <summary>
        /// 状态转换
        /// </summary>
        /// <param name="ctx">自定义上下文</param>
        /// <param name="formId">业务对象标识</param>
        /// <param name="data">请求参数json对象，格式如下：
        /// {
        ///    "Ids": "100044",
        ///    "Numbers": ["SCAPB200803163"], 
        ///    "PkEntryIds": [["b6b0c700963046c2a7048ba9add906af"]],
        ///    "StatusValue":"1",//请参考状态字段的选项值
        ///    "StatusName":"Tuianj"//状态名称
        /// }
        /// </param>
        /// <returns>操作结果相应</returns>
        public static object StatusConvert(Context ctx, string formId, string data)
        {
            // Operation id 38 is used for status conversion. StatusValue must be one of the status
            // field's option values.
            return ExcuteSpecialOperation(ctx, formId, data, 38L);
        }

        /// <summary>
        /// 精确查询
        /// </summary>
        /// <param name="ctx">自定义上下文</param>
        /// <param name="data">请求参数json对象</param>
        /// <returns></returns>
        public static List<List<object>> ExecuteBillQuery(Context ctx, string data)
        {
            // The query returns rows as lists of field values, in the order of the requested field
            // keys.
            QueryBillService service = new QueryBillService(ctx);
            return service.ExecuteBillQuery(data);
        }

        /// <summary>
        /// 执行业务对象操作
        /// </summary>
        /// <param name="ctx">自定义上下文</param>
        /// <param name="formId">业务对象标识</param>
        /// <param name="opNumber">操作编码</param>
        /// <param name="data">请求数据对象</param>
        /// <returns>返回结果对象</returns>
        public static object Execute(Context ctx, string formId, string opNumber, string data)
        {
            // The operation is looked up by operation number, for example "Save", in the cached
            // form metadata.
            FormMetadata metadata = FormMetaDataCache.GetCachedFormMetaData(ctx, formId);
            BusinessInfo bizInfo = metadata.BusinessInfo;
            FormOperation fop = bizInfo.GetForm().GetOperation(opNumber);
            // A missing operation is only logged. Execution goes on with a null operation, so the
            // outcome depends on BillOperationService.
            if (fop == null)
            {
                WebServiceLog.WriteLog("", string.Format("operation not found,operation number:{0}", opNumber), true);
            }
            return ExecuteOperation(ctx, metadata, fop, data);
        }

        /// <summary>
        /// 执行一些特殊的操作
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="data"></param>
        /// <param name="opId"></param>
        /// <returns></returns>
        private static object ExcuteSpecialOperation(Context ctx, string formId, string data, long opId)
        {
            FormMetadata metadata = FormMetaDataCache.GetCachedFormMetaData(ctx, formId);
            // The first operation whose OperationId equals opId is taken; if several match, the
            // later ones are ignored.
            FormOperation fop = metadata.BusinessInfo.GetForm().FormOperations.Find((FormOperation o) => { return o.OperationId == opId; });
            if (fop == null)
            {
                // As in Execute, a missing operation is logged and a null is passed on.
                WebServiceLog.WriteLog("", "operation not found,please check your metadata.", true);
            }
            return ExecuteOperation(ctx, metadata, fop, data);
        }

        /// <summary>
        /// Each call builds a new BillOperationService for the given context and metadata.
        /// </summary>
        private static object ExecuteOperation(Context ctx, FormMetadata metadata, FormOperation op, string data)
        {
            BillOperationService service = new BillOperationService(ctx, metadata);
            return service.ExecuteOperation(op, data);
        }

        /// <summary>
        /// 加载系统参数
        /// </summary>
        /// <param name="ctx">自定义上下文</param>
        /// <param name="data">请求参数json对象,格式如下：
        /// {
        ///      "OrgId": 100000,
        ///      "Paramters":[
        ///                  {"FormId":"PUR_PurchaseOrder","ParamterId":"FParmId1"},
        ///                  {"FormId":"SAL_OutStock","ParamterId":"FParmId2"}
        ///       ]
        ///}
        /// <returns>返回系统参数，如下格式：
        /// {"FParmId1":{"F_XCHK_SYNCXCHK":true},
        /// "FParmId2":{"F_SKY_AutoCreate":true,"F_SKY_SAL":true}}
        /// </returns>
        public static object LoadSysParameter(Context ctx, string data)
        {
            // Returns each requested parameter set keyed by its ParamterId, for the given OrgId.
            SysParameterService service = new SysParameterService(ctx);
            return service.Load(data);
        }

    }
}
