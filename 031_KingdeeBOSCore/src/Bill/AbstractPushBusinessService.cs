/*
 * Gives IPushFormBusinessService a default implementation that a plug-in can subclass, overriding
 * only what it needs. Both actions do nothing, expression validation always passes, the loop
 * entity is the first entity of the business info, and batch processing is not requested. Context
 * and OperationResult are read-only to callers and are set together only through the private
 * SetContext.
 */
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Core.Bill
{
    /// <summary>
    /// 说明：
    ///  1.本基类继承了我们公有云对外开放的IPushFormBusinessService接口，
    ///  2.推荐此业务插件继承于AbstractPushBusinessService，而尽量不要直接实现IPushFormBusinessService接口。
    ///  3.此基类对IPushFormBusinessService接口进行了鉴定，后续IPushFormBusinessService接口有升级则本类会自动升级，不需要客户修改代码来适配接口变更。
    /// </summary>
    public class AbstractPushBusinessService : IPushFormBusinessService
    {
        // 上下文
        public Context Context { get; private set; }
        // 转换结果
        public ConvertOperationResult OperationResult { get; private set; }        

        /// <summary>
        /// 设置上下文
        /// </summary>
        /// <param name="ctx"></param>
        private void SetContext(Context ctx, ConvertOperationResult operationResult)
        {
            this.Context = ctx;
            OperationResult = operationResult;
        }

        public virtual void DoAction(PushBusinessServiceArgs e)
        {

        }

        public virtual void DoActionBatch(PushBusinessServiceArgs e)
        {

        }

        public virtual bool ValidateExpression(PushBusinessServiceArgs e)
        {
            return true;
        }

        /// <summary>
        /// Returns Entrys[0], the first entity of the given info, whatever the service element is;
        /// serviceElement is not read.
        /// </summary>
        public virtual Entity GetLoopEntity(BusinessInfo info, FormBusinessService serviceElement)
        {
            return info.Entrys[0];
        }

        public virtual bool RequestBatchProcess
        {
            get { return false; }
        }
    }
}
