/*
 * Carries the results of a bill operation to plug-in handlers once it has run: the bill model it
 * ran on, the operation code and the operation result. All three are set once by the constructor
 * and are read-only afterwards.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using System;

namespace Kingdee.BOS.Mobile.PlugIn
{
    public class AfterInvokeBillOperationEventArgs : EventArgs
    {
        /// <summary>
        /// 原始单据模型
        /// </summary>
        public IBillModel SrcBillModel { get; private set; }
        /// <summary>
        /// 操作编码
        /// </summary>
        public string OperationNumber { get; private set; }
        /// <summary>
        /// 操作结果
        /// </summary>
        public IOperationResult OperationResult { get; private set; }
        /// <summary>
        /// Each argument is stored as given, and none is checked for null.
        /// </summary>
        public AfterInvokeBillOperationEventArgs(IBillModel billModel,
            string operationNumber, IOperationResult operationResult)
        {
            SrcBillModel = billModel;
            OperationNumber = operationNumber;
            OperationResult = operationResult;
        }
    }
}
