using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Core.Bill
{
    /// <summary>
    /// 转换聚合新增单据时，自定义常规转换服务扩展接口
    /// </summary>
    public interface IPushFormBusinessService
    {
        /// <summary>
        /// 聚合新增单据后，进行自定义操作
        /// </summary>
        /// <param name="e"></param>
        void DoAction(PushBusinessServiceArgs e);

        /// <summary>
        /// 使用批量执行后，进行自定义操作
        /// </summary>
        /// <param name="e">批量执行后业务服务参数类</param>
        void DoActionBatch(PushBusinessServiceArgs e);

        /// <summary>
        /// 根据条件表达式校验当前转换规则是否支持此源单执行转换
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        bool ValidateExpression(PushBusinessServiceArgs e);

        /// <summary>
        /// 根据业务对象元数据及聚合前台业务服务元数据建立出聚合后台业务服务循环体（聚合依据的分录）元数据
        /// </summary>
        /// <param name="info"></param>
        /// <param name="serviceElement"></param>
        /// <returns></returns>
        Entity GetLoopEntity(BusinessInfo info, FormBusinessService serviceElement);

        /// <summary>
        /// 是否批量执行
        /// </summary>
        bool RequestBatchProcess { get; }
    }
}
