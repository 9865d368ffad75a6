/*
 * Moves a bill view or a movable report view to its first record. List services get an empty
 * result and nothing happens. A report already at position 0 shows the "already first" message
 * instead of moving. Bill views use the inherited NavigationToBillForm, and GetPKValue supplies
 * the first ID from the bill's ID list. The permission check builds the same caption-based message
 * and passes it to NavigationCheckAndPermissionAuth.
 */
namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 跳转到第一个操作
    /// </summary>
    public class First : Kingdee.BOS.Business.Bill.Operation.Navigation
    {
        public override Kingdee.BOS.Core.DynamicForm.IFormOperation GetNewInstance()
        {
            return new First();
        }

        /// <summary>
        /// 操作启动
        /// </summary>
        protected override Kingdee.BOS.Core.DynamicForm.IOperationResult ExecuteOperation()
        {
            Kingdee.BOS.Core.DynamicForm.IOperationResult operationResult = new Kingdee.BOS.Core.DynamicForm.OperationResult();
            if (this.View is Kingdee.BOS.Core.List.IListViewService)
            {
                return operationResult;
            }

            if (this.View is Kingdee.BOS.Core.Report.IMoveReportView)
            {
                Kingdee.BOS.Core.Report.IMoveReportView moveReportView = (Kingdee.BOS.Core.Report.IMoveReportView)this.View;
                // Position 0 is the first record, so the message is shown and no move is made.
                if (moveReportView.Model.CurrentPosition == 0)
                {
                    string message = string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("当前{0}已经是首张！", "002012030003400", Kingdee.BOS.Resource.SubSystemType.CR),
                        ((Kingdee.BOS.Core.Metadata.Appearance)this.View.LayoutInfo.GetFormAppearance()).Caption.ToString());
                    this.View.ShowMessage(message);
                    return operationResult;
                }
                ((Kingdee.BOS.Core.Report.IMoveReportViewService)moveReportView).Navigation(Kingdee.BOS.Core.Enums.BOSEnums.Enu_MoveType.First);

            }
            else
            {
                NavigationToBillForm();
            }
            return operationResult;
        }
        /// <summary>
        /// 权限检查
        /// </summary>
        protected override bool DoAuthPermission(Kingdee.BOS.Core.DynamicForm.IOperationResult result)
        {
            // The form appearance's caption is placed into the message, so it names the kind of
            // record that is already first.
            string message = string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("当前{0}已经是首张！", "002012030003400", Kingdee.BOS.Resource.SubSystemType.CR),
                ((Kingdee.BOS.Core.Metadata.Appearance)this.View.LayoutInfo.GetFormAppearance()).Caption.ToString());
            return NavigationCheckAndPermissionAuth(message);
        }

        protected override string GetPKValue()
        {
            return this.BillView.IdList.GetFirstId().id;
        }
    }
}
