/*
 * Extension methods that combine one operation result into another, turn validation errors into
 * failed operate results, and store selected entry rows on an operate option. MergeResult appends
 * lists under a lock on the target and then merges the status flags, custom message and
 * interaction data. MergeRedoResult runs MergeResult, drops errors for bills listed as fixed, and
 * converts the rest. The selected-rows pair reads and writes the same
 * "_BillOperationSelectedRows_" variable. WFOperationResult adds nothing to OperationResult.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.List;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// <see cref="IOperationResult">k3fom结果集</see>和<see cref="OperationResult">Kingdee.BOS.Core.DynamicForm.OperationResult的扩展</see>类
    /// </summary>
    public static class OperationResultExt
    {
        /// <summary>
        /// 合并错误结果
        /// </summary>
        /// <param name="result"></param>
        /// <param name="other"></param>
        public static void MergeResult(this IOperationResult result, IOperationResult other)
        {
            // A null on either side makes the merge a no-op.
            if (other == null)
            {
                return;
            }
            if (result == null)
            {
                return;
            }
            // Only the list appends are locked on the target. The flag and message merging below
            // runs outside the lock.
            lock (result)
            {
                foreach (var cloneItem in other.OperateResult)
                {
                    result.OperateResult.Add(cloneItem);
                }
                foreach (var cloneItem in other.ValidationErrors)
                {
                    result.ValidationErrors.Add(cloneItem);
                }
            }

            // 设置设置成功失败状态
            result.IsSuccess = other.IsSuccess && result.IsSuccess;

            // 修改结果提示信息展示方式
            result.IsShowMessage = other.IsShowMessage || result.IsShowMessage;

            // 保留显示自定义消息
            if (string.IsNullOrWhiteSpace(result.CustomMessageFormId))
            {
                // Filled only while the target has no custom message form, so the first merged
                // result that supplies one keeps its parameter and model. Success is combined with
                // AND (true and false gives false), and message display with OR.
                result.CustomMessageFormId = other.CustomMessageFormId;
                (result as OperationResult).CustomMessageFormParameter = other.CustomMessageFormParameter;
                (result as OperationResult).CustomMessageModel = other.CustomMessageModel;
            }

            // 拷贝交互信息，用于保存时有需要交互提示功能
            if (!other.IsSuccess && result.InteractionContext == null)
            {
                // Copied only from a failed result and only while the target has no interaction
                // context, so the first failed merge that brings one keeps its sponsor and title.
                result.InteractionContext = other.InteractionContext;
                result.Sponsor = other.Sponsor;
                result.FormTitle = other.FormTitle;
            }
        }

        /// <summary>
        /// 在redo后重新检查多个结果，并过滤掉已修正成功的.
        /// </summary>
        /// <param name="result"></param>
        /// <param name="other"></param>
        public static void MergeRedoResult(this IOperationResult result, IOperationResult other, List<string> successIdList)
        {
            // The errors of both results are merged first, so the filtering below covers errors
            // from both.
            MergeResult(result, other);

            if (result.ValidationErrors != null)
            {
                if (successIdList != null && successIdList.Count > 0)
                {
                    // Removes errors whose bill key appears in successIdList. An empty or null
                    // list keeps them all.
                    result.ValidationErrors.RemoveAll(o => successIdList.Contains(o.BillPKID));
                }

                if (result.ValidationErrors.Count > 0)
                {
                    foreach (var error in result.ValidationErrors)
                    {
                        // Each remaining error becomes a failed result with its key, row, entity
                        // index, title and message.
                        OperateResult addResult = new OperateResult();
                        addResult.SuccessStatus = false;
                        addResult.PKValue = error.BillPKID;
                        addResult.RowIndex = error.RowIndex;
                        addResult.DataEntityIndex = error.DataEntityIndex;
                        addResult.Name = error.Title;

                        // Warning-level errors stay warnings, and every other level becomes an
                        // error.
                        addResult.MessageType = (error.Level == ErrorLevel.Warning) ? MessageType.Warning : MessageType.Error;
                        addResult.Message = error.Message;
                        lock (result)
                        {
                            result.OperateResult.Add(addResult);
                        }
                    }
                    // 置空，以免在分次提交时，多次弹窗提示
                    result.ValidationErrors.Clear();
                }
            }
        } // method end

        /// <summary>
        /// 将校验结果转化为操作结果
        /// </summary>
        /// <param name="result"></param>
        public static void MergeValidateErrors(this IOperationResult result)
        {
            // Unlike the redo path, ValidationErrors is left intact and DataEntityIndex is not
            // copied.
            var operateResults = result.OperateResult;
            foreach (var error in result.ValidationErrors)
            {
                var operateResult = new OperateResult
                {
                    PKValue = error.BillPKID,
                    RowIndex = error.RowIndex,
                    Name = error.Title,
                    SuccessStatus = false,
                    Message = error.Message,
                    MessageType = (error.Level == ErrorLevel.Warning) ? MessageType.Warning : MessageType.Error
                };

                // Skips an error only when the list already holds an item that OperateResult's own
                // equality treats as equal to the newly built one.
                if (!operateResults.Contains(operateResult))
                {
                    operateResults.Add(operateResult);
                }
            }
        }

        /// <summary>
        /// 设置单据操作存放分录内码的变量
        /// </summary>
        /// <param name="option"></param>
        /// <param name="pkEntryIds"></param>
        public static void SetBillOperationSelectedRows(this Kingdee.BOS.Orm.OperateOption option, IEnumerable<ListSelectedRow> pkEntryIds)
        {
            // A null option is ignored.
            if (option == null) return;

            option.SetVariableValue("_BillOperationSelectedRows_", pkEntryIds);
        }

        /// <summary>
        /// 获取单据操作存放分录内码的变量
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public static IEnumerable<ListSelectedRow> GetBillOperationSelectedRows(this Kingdee.BOS.Orm.OperateOption option)
        {
            // Never returns null. A null option, a missing variable or a stored null all give an
            // empty ListSelectedRowCollection.
            if (option == null) return new ListSelectedRowCollection();
            IEnumerable<ListSelectedRow> pkEntryIds = null;
            option.TryGetVariableValue<IEnumerable<ListSelectedRow>>("_BillOperationSelectedRows_", out pkEntryIds);
            if (pkEntryIds == null)
            {
                pkEntryIds = new ListSelectedRowCollection();
            }
            return pkEntryIds;
        }

    }

    /// <summary>
    /// Marker subclass with no members of its own. It builds exactly as OperationResult does.
    /// </summary>
    [Serializable]
    public class WFOperationResult: OperationResult
    {
        public WFOperationResult() : base()
        {
        }
    }
}
