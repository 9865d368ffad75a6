/*
 * Base class for the upward and downward tracking filter operations. ExecuteOperation first runs
 * BaseValidate, and only on a list view does it open the BF_FilterLookUPTracker form as a child of
 * the current page, with the show type chosen by TrackHelper from the view. Both paths return null
 * instead of an operation result.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 向上／向下追溯过滤器基类
    /// </summary>
    public abstract class AbstractFilterTrackOperation : AbstractDynamicFormOperation
    {

        /// <summary>
        /// 打开追溯过滤器
        /// </summary>
        protected override IOperationResult ExecuteOperation()
        {

            bool result = BaseValidate();
            if (!result)
            {
                // Validation has already shown the notice, so the operation stops here without
                // opening anything.
                return null;
            }

            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.FormId = "BF_FilterLookUPTracker";
            param.ParentPageId = this.View.PageId;
            param.OpenStyle.ShowType = TrackHelper.GetShowType(this.View);
            this.View.ShowForm(param);

            return null;
        }


        private bool BaseValidate()
        {
            var flag = true;

            if (!(this.View is IListView))
            {
                // The notice text is formatted with the operation's display name, so the user sees
                // which operation was refused.
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("‘{0}’操作仅在列表页面使用", "00215177030033809", SubSystemType.BASE), this.FormOperation.Name), MessageBoxType.Notice);
                flag = false;
            }
            return flag;
        }
    }
}
