/*
 * Force-closes the current view. ExecuteOperation asks the view to FlexClose and then returns an
 * empty OperationResult, with no selection, validation or permission logic of its own here.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 强制关闭
    /// </summary>
    class FlexClose : AbstractDynamicFormOperation
    {
        /// <summary>
        /// 获取新的操作实例
        /// </summary>
        public override IFormOperation GetNewInstance()
        {
            return new FlexClose();
        }

        /// <summary>
        /// 执行操作
        /// </summary>
        /// <returns></returns>
        protected override IOperationResult ExecuteOperation()
        {
            View.FlexClose();

            // The close has already been requested from the view, and the fresh result carries
            // nothing added by this operation.
            IOperationResult result = new OperationResult();
            return result;
        }
    }
}
