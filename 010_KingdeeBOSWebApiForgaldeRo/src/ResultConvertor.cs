/*
 * Turns an operation result into a plain dictionary for the web response. The extension method
 * sorts every operate result into three lists: saved entities, success messages and errors. On
 * failure it also adds validation errors, an error code and any pending interaction. The three
 * lists are always present, even when empty, so a client can read them without checking for the
 * keys.
 */
using Kingdee.BOS.Business.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.WebApi.ForgaldeRo
{
    public static class ResultConvertor
    {
        /// <summary>
        /// 转换操作结果成字典类型
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static Dictionary<string, object> ResultConvert(this IOperationResult result)
        {
            //错误集合
            Dictionary<string, object> r = new Dictionary<string, object>();
            List<object> SuccessEntitys = new List<object>();
            List<object> SuccessMessages = new List<object>();
            List<object> Errors = new List<object>();
            // A null result counts as success and produces IsSuccess true with three empty lists.
            if (result == null || result.IsSuccess)
            {
                r.Add("IsSuccess", true);
                if (result != null)
                {
                    foreach (var operateResult in result.OperateResult)
                    {
                        if (operateResult.SuccessStatus)
                        {
                            // A success entry whose key is not "0" is reported as a saved entity
                            // with Id, Number and DIndex, so PKValue 100082 becomes a row with Id
                            // 100082. PKValue 0 gives the string "0" and is reported as a message
                            // row with the field name and text.
                            if (ObjectUtils.Object2String(operateResult.PKValue) != "0")
                            {
                                Dictionary<string, object> row = new Dictionary<string, object>();
                                row.Add("Id", operateResult.PKValue);
                                row.Add("Number", operateResult.Number);
                                row.Add("DIndex", operateResult.DataEntityIndex);
                                SuccessEntitys.Add(row);
                            }
                            else
                            {
                                Dictionary<string, object> row = new Dictionary<string, object>();
                                row.Add("FieldName", operateResult.Name);
                                row.Add("Message", operateResult.Message);
                                row.Add("DIndex", operateResult.DataEntityIndex);
                                SuccessMessages.Add(row);
                            }
                        }
                        else
                        {
                            // Failed entries go to Errors even when the overall result is
                            // successful.
                            Dictionary<string, object> row = new Dictionary<string, object>();
                            row.Add("FieldName", operateResult.Name);
                            row.Add("Message", operateResult.Message);
                            row.Add("DIndex", operateResult.DataEntityIndex);
                            Errors.Add(row);
                        }
                    }
                }
            }
            else
            {
                // ErrorCode is added only on failure, so a successful dictionary has no ErrorCode
                // key.
                r.Add("ErrorCode", 500);
                r.Add("IsSuccess", false);
                // Validation errors are added before failed operate results, so they appear first
                // in Errors. Each row's DIndex is taken from the error's DataEntityIndex.
                foreach (ValidationErrorInfo item in result.ValidationErrors)
                {
                    Dictionary<string, object> row = new Dictionary<string, object>();
                    row.Add("FieldName", item.DisplayToFieldKey);
                    row.Add("Message", item.Message);
                    row.Add("DIndex", item.DataEntityIndex);
                    Errors.Add(row);
                }
                // The same sorting as in the success branch applies here, so a failed result can
                // still carry saved entities and success messages.
                foreach (var operateResult in result.OperateResult)
                {
                    if (operateResult.SuccessStatus)
                    {
                        if (ObjectUtils.Object2String(operateResult.PKValue) != "0")
                        {
                            Dictionary<string, object> row = new Dictionary<string, object>();
                            row.Add("Id", operateResult.PKValue);
                            row.Add("Number", operateResult.Number);
                            row.Add("DIndex", operateResult.DataEntityIndex);
                            SuccessEntitys.Add(row);
                        }
                        else
                        {
                            Dictionary<string, object> row = new Dictionary<string, object>();
                            row.Add("FieldName", operateResult.Name);
                            row.Add("Message", operateResult.Message);
                            row.Add("DIndex", operateResult.DataEntityIndex);
                            SuccessMessages.Add(row);
                        }
                    }
                    else
                    {
                        Dictionary<string, object> row = new Dictionary<string, object>();
                        row.Add("FieldName", operateResult.Name);
                        row.Add("Message", operateResult.Message);
                        row.Add("DIndex", operateResult.DataEntityIndex);
                        Errors.Add(row);
                    }
                }
                //找到需要增加的交互信息
                var abstractinteractionresult = result as AbstractInteractionResult;
                // An interaction result with a context is reported as one more error with DIndex
                // 0. A blank SimpleMessage is replaced by a localized failure text.
                if (abstractinteractionresult != null && abstractinteractionresult.InteractionContext != null)
                {
                    Dictionary<string, object> row = new Dictionary<string, object>();
                    row.Add("FieldName", "AbstractInteractionResult");
                    string message = abstractinteractionresult.InteractionContext.SimpleMessage.IsNullOrEmptyOrWhiteSpace() ? ResManager.LoadKDString("操作不允许交互，失败", "002002030028190", SubSystemType.BOS) : abstractinteractionresult.InteractionContext.SimpleMessage;
                    row.Add("Message", message);
                    row.Add("DIndex", 0);
                    Errors.Add(row);
                }

            }
            // These three keys are added last, after IsSuccess and ErrorCode, in this order.
            r.Add("Errors", Errors);
            r.Add("SuccessEntitys", SuccessEntitys);
            r.Add("SuccessMessages", SuccessMessages);
            return r;
        }
    }

}
