using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicService;

namespace Kingdee.BOS.Core.Bill
{
    /// <summary>
    /// 业务单据
    /// </summary>
    public interface IBillWebService : IDisposable
    {
        /// <summary>
        /// 操作反馈结果
        /// </summary>
        IOperationResult OperationResult { get; set; }

        /// <summary>
        /// 根据单据类型执行指定的操作
        /// </summary>
        /// <param name="model"></param>
        /// <param name="opNumber"></param>
        /// <param name="obj"></param>
        object ExcuteOperation(DynamicServiceModel model, String opNumber, Object obj);
    }
}
