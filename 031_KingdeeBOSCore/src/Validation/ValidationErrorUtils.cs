/*
 * Interprets and converts validation outcomes: one method decides whether an operation result
 * counts as successful even when IsSuccess is false, the other turns validation errors into failed
 * operate-result rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Validation
{
    public class ValidationErrorUtils
    {
        /// <summary>
        /// 检查操作返回的结果是否成功：有错误才不成功
        /// </summary>
        /// <param name="operationResult"></param>
        /// <returns></returns>
        public static bool CheckOperationResultIsSuccessed(Kingdee.BOS.Core.DynamicForm.OperationResult operationResult)
        {
            // IsSuccess true returns at once; otherwise the result still passes when every
            // validation error is a warning and every operate result succeeded, a list
            // ListUtils.IsEmpty reports empty passing its check. Example: one warning and no
            // operate results gives true; one non-warning error gives false.
            if (operationResult.IsSuccess)
            {
                return true;
            }
            bool warning = true;
            if (!ListUtils.IsEmpty(operationResult.ValidationErrors))
            {
                warning = operationResult.ValidationErrors.All(c => c.Level == ErrorLevel.Warning);
            }
            bool detail = true;
            if (!ListUtils.IsEmpty(operationResult.OperateResult))
            {
                detail = operationResult.OperateResult.All(c => c.SuccessStatus == true);
            }
            return warning ? detail : false;
        }

        public static Kingdee.BOS.Core.DynamicForm.OperateResultCollection ConvertOperateResultCollection(List<ValidationErrorInfo> validationErrors)
        {
            // Every entry is marked failed; warnings map to MessageType.Warning and all other
            // levels to Normal. An entry the collection's Contains already reports is skipped, so
            // the output can be shorter than the input.
            var collection = new Kingdee.BOS.Core.DynamicForm.OperateResultCollection();
            foreach (var item in validationErrors)
            {
                Kingdee.BOS.Core.DynamicForm.OperateResult temp = new Kingdee.BOS.Core.DynamicForm.OperateResult()
                {
                    PKValue = item.BillPKID,
                    RowIndex = item.RowIndex,
                    Name = item.Title,
                    SuccessStatus = false,
                    Message = item.Message,
                    MessageType = item.Level == ErrorLevel.Warning ? DynamicForm.MessageType.Warning : DynamicForm.MessageType.Normal
                };
                if (!collection.Contains(temp))
                    collection.Add(temp);
            }
            return collection;
        }
    }
}
