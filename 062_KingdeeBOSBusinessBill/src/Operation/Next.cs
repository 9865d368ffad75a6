/*
 * Moves to the next record. List views return at once without moving. Views that page through
 * report rows check the row count and current position themselves. All other views go through
 * NavigationToBillForm, which uses GetPKValue to take the next id from the bill view's id list.
 * Before the operation runs, DoAuthPermission passes an "already last" message with the form
 * caption to NavigationCheckAndPermissionAuth.
 */
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class Next : Navigation
    {
        public override IFormOperation GetNewInstance()
        {
            return new Next();
        }

        protected override IOperationResult ExecuteOperation()
        {
            //操作结果
            IOperationResult operationResult = new OperationResult();

            // 非单据导航
            if (this.View is IListViewService)
            {
                // No navigation happens for list views; the result is empty.
                return operationResult;
            }
            else if (this.View is IMoveReportView)
            {
                //非单据导航表单移动
                IMoveReportView moveReportView = (IMoveReportView)this.View;

                // 当前打开界面无主控数据
                if(moveReportView.Model.ListCount==0)
                {
                    // The empty check comes first, because with ListCount 0 the last index would
                    // be -1 and the position test would not mean "last".
                    string msg = ResManager.LoadKDString("当前没有分页数据。", "002012030034092", SubSystemType.BOS);
                    this.View.ShowMessage(msg, MessageBoxType.Notice);
                    return operationResult;
                }

                // With ListCount 5, positions run 0 to 4; at 4 the end notice shows, and at 0 to 3
                // the view moves forward one row.
                if (moveReportView.Model.CurrentPosition == moveReportView.Model.ListCount - 1)
                {
                    string msgInfo = string.Format(ResManager.LoadKDString("当前{0}已经是末张！", "002012030003415", SubSystemType.BOS), this.View.LayoutInfo.GetFormAppearance().Caption.ToString());
                    this.View.ShowMessage(msgInfo, MessageBoxType.Notice);
                    return operationResult;
                }
                else
                {
                    ((IMoveReportViewService)moveReportView).Navigation(BOSEnums.Enu_MoveType.Next);
                }
            }
            else //单据导航
            {
                NavigationToBillForm();
            }

            return operationResult;
        }

        /// <summary>
        /// 单据导航权限验证方法
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        protected override bool DoAuthPermission(IOperationResult result)
        {
            string msgInfo = string.Format(ResManager.LoadKDString("当前{0}已经是末张！", "002012030003415", SubSystemType.BOS), this.View.LayoutInfo.GetFormAppearance().Caption.ToString());
            // The message and the permission check are combined in one call, and its result
            // decides whether the operation runs.
            return NavigationCheckAndPermissionAuth(msgInfo);
        }

        /// <summary>
        /// 获取下一张数据包的唯一标识
        /// </summary>
        /// <returns></returns>
        protected override string GetPKValue()
        {
            // Used by bill navigation to pick the record that is loaded next.
            return this.BillView.IdList.GetNextId().id;
        }
    }
}
