/*
 * Turns exceptions into text and failed operation results into exceptions. FormatException prints
 * only the message for MFGMessageException, and otherwise prints source, message and stack trace,
 * then appends inner exceptions recursively.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.BizException;
using System;
using System.Text;

namespace IxbeNo.MFG.App
{
    public static class MFGExceptionUtil
    {
        /// <summary>
        /// 格式化异常
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static String FormatException(Exception ex)
        {
            StringBuilder strBuilder = new StringBuilder();
            // A null exception yields an empty string.
            if (ex == null) { return strBuilder.ToString(); }
            if (ex is MFGMessageException)
            {
                // Message exceptions skip source, stack trace and inner exceptions.
                strBuilder.AppendLine(ex.Message);
                return strBuilder.ToString();
            }
            strBuilder.AppendFormat("source:{0}\r\n", ex.Source);
            strBuilder.AppendFormat("message:{0}\r\n", ex.Message);
            strBuilder.AppendFormat("stacktrace:{0}\r\n", ex.StackTrace);
            if (ex.InnerException != null)
            {
                strBuilder.AppendLine("\r\ninner exception:");
                // Recursion appends each deeper inner exception in turn, each one formatted by
                // these same rules.
                strBuilder.AppendLine(FormatException(ex.InnerException));
            }
            return strBuilder.ToString();
        }
        /// <summary>
        /// 单据的集中提示 --2.0
        /// </summary>
        /// <param name="iOperationResult"></param>
        /// <returns></returns>
        public static void OperationExceptionThrow(IOperationResult iOperationResult)
        {
            // A successful result returns without doing anything.
            if (!iOperationResult.IsSuccess)
            {
                OperateResultCollection result = iOperationResult.OperateResult;
                //遇到第一个失败的结果即记录并抛出
                foreach (var singleresult in result)
                {
                    if (!singleresult.SuccessStatus)
                    {
                        // Only the first failed item is recorded, with fixed "ID" keys, level 0
                        // and "SFC", before the throw. If IsSuccess is false but no item has
                        // failed, nothing is thrown.
                        iOperationResult.ValidationErrors.Add(new ValidationErrorInfo("ID", "ID", 0, 0, "SFC", singleresult.Message));
                        throw new Exception(singleresult.Message);
                    }
                }
            }
        }
    }
}
