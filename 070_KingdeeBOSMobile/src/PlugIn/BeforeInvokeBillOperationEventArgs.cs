/*
 * Handed to plug-ins before a bill operation runs. The bill model and operation code are fixed,
 * while the operate options and the obsolete error-handling flag stay writable.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Orm;
using System;

namespace Kingdee.BOS.Mobile.PlugIn
{
    public class BeforeInvokeBillOperationEventArgs : EventArgs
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
        /// 是否接管操作异常处理
        /// </summary>
        [ObsoleteAttribute("该属性即将废弃，请不要自行处理操作错误，应交由平台统一处理。")]
        public bool IsHandleOperationResult { get; set; }
        /// <summary>
        /// The public setter lets a handler replace the options object that the caller passed in.
        /// </summary>
        public OperateOption Option { get; set; }
        public BeforeInvokeBillOperationEventArgs(IBillModel billModel,
            string operationNumber, OperateOption option)
        {
            SrcBillModel = billModel;
            OperationNumber = operationNumber;
            Option = option;
            // The obsolete flag starts true and keeps that value unless a handler sets it to
            // false.
            IsHandleOperationResult = true;
        }
    }
}
