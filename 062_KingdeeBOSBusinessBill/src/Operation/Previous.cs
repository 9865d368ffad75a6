/*
 * Moves to the previous record, mirroring the next-record operation. List views skip all movement.
 * Views that page through report rows stop with a "first" notice at position 0 and otherwise step
 * back one row. Other views use NavigationToBillForm, with the target id taken from the bill
 * view's id list through GetPKValue. DoAuthPermission passes the "already first" message to
 * NavigationCheckAndPermissionAuth.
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
    public class Previous : Navigation
    {
        public override IFormOperation GetNewInstance()
        {
            return new Previous();
        }

        protected override IOperationResult ExecuteOperation()
        {
            //操作结果
            IOperationResult operationResult = new OperationResult();

            // 非单据导航
            if (!(this.View is IListViewService))
            {
                if (this.View is IMoveReportView)
                {
                    // 非单据导航表单移动
                    IMoveReportView moveReportView = (IMoveReportView)this.View;
                    // Position 0 is the first row, so with positions 0 to 4 only 0 shows the
                    // notice; 1 to 4 move back one row.
                    if (moveReportView.Model.CurrentPosition == 0)
                    {
                        string msgInfo = string.Format(ResManager.LoadKDString("当前{0}已经是首张！", "002012030003400", SubSystemType.BOS), this.View.LayoutInfo.GetFormAppearance().Caption.ToString());
                        this.View.ShowMessage(msgInfo, MessageBoxType.Notice);
                        return operationResult;
                    }
                    else
                    {
                        ((IMoveReportViewService)moveReportView).Navigation(BOSEnums.Enu_MoveType.Previous);
                    }
                }
                else
                {
                    //单据导航
                    NavigationToBillForm();
                }
            }
            // Every path returns the same empty result, including the list case that does nothing.
            return operationResult;
        }

        /// <summary>
        /// 单据导航权限验证方法
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        protected override bool DoAuthPermission(IOperationResult result)
        {
            string msgInfo = string.Format(ResManager.LoadKDString("当前{0}已经是首张！", "002012030003400", SubSystemType.BOS), this.View.LayoutInfo.GetFormAppearance().Caption.ToString());
            // The permission result alone decides whether ExecuteOperation runs.
            return NavigationCheckAndPermissionAuth(msgInfo);
        }

        /// <summary>
        /// 获取上一张数据包的唯一标识
        /// </summary>
        /// <returns></returns>
        protected override string GetPKValue()
        {
            // Reads the previous id from the bill view's id list, which bill navigation then
            // loads.
            return this.BillView.IdList.GetPreviousId().id;
        }
    }
}
