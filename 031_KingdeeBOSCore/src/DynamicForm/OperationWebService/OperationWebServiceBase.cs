/*
 * Base for web service operations. Initialize stores the WebServiceContext, takes the model and
 * business info from its view when one exists, and builds an OperateOption set to ignore warnings,
 * skip confirmation prompts and ignore interaction. Call Initialize before Execute, because these
 * properties are set only there.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.DynamicForm.OperationWebService
{
    public abstract class OperationWebServiceBase : IOperationWebService
    {
        /// <summary>
        /// 执行服务
        /// </summary>
        public abstract void Execute();

        public WebServiceContext ServiceContext { get; private set; }
        protected IDynamicFormModel Model { get; private set; }
        protected BusinessInfo BillBusinessInfo { get; private set; }
        public OperateOption Option { get; private set; }

        public void Initialize(WebServiceContext serviceContext)
        {
            this.ServiceContext = serviceContext;
            // Without a view, Model and BillBusinessInfo stay null.
            if (this.ServiceContext.View != null)
            {
                this.BillBusinessInfo = this.ServiceContext.View.BillBusinessInfo;
                this.Model = this.ServiceContext.View.Model;
            }
            this.Option = OperateOption.Create();
            Kingdee.BOS.Util.OperateOptionUtils.SetIgnoreWarning(Option, true);
            Kingdee.BOS.Util.OperateOptionUtils.SetNotShowConfirmInfo(Option, true);
            OperateOptionExt.SetIgnoreInteractionFlag(Option, true);
        }
    }
}
