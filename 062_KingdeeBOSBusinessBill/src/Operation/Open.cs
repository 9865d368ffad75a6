/*
 * Opens a mobile form or a mobile list, chosen by the OpenStyleItem carried in the operation
 * parameter, through the current view, and returns no operation result.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 打开操作
    /// </summary>
    public class Open : AbstractNewOperation
    {
        /// <summary>
        /// 获取Open实例
        /// </summary>
        /// <returns></returns>
        public override IFormOperation GetNewInstance()
        {
            return new Open();
        }

        /// <summary>
        /// 执行操作
        /// </summary>
        /// <returns></returns>
        protected override IOperationResult ExecuteOperation()
        {
            // The parameter is cast with as, so a missing parameter or one of another type leaves
            // config null and nothing opens.
            OpenStyleItem config = this.FormOperation.Parmeter as OpenStyleItem;

            // 根据配置打开移动表单或移动列表
            if(config != null)
            {
                // OpenType "1" opens ObjectTypeId as a new record in ADDNEW status; any value
                // other than "1" or "2" opens nothing.
                if(config.OpenType == "1")
                {
                    MobileShowParameter showParameter = new MobileShowParameter();
                    showParameter.FormId = config.ObjectTypeId;
                    showParameter.Status = Core.Metadata.OperationStatus.ADDNEW;

                    this.View.ShowForm(showParameter);
                }

                if(config.OpenType == "2")
                {
                    // OpenType "2" shows the same ObjectTypeId as a mobile list, with no status
                    // set.
                    MobileListShowParameter showParameter = new MobileListShowParameter();
                    showParameter.FormId = config.ObjectTypeId;

                    this.View.ShowForm(showParameter);
                }
            }

            // Null is returned in every branch, including when nothing was shown.
            return null;
        }
    }
}
