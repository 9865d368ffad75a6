/*
 * Moves to the last record. A move report view jumps to its final position unless it is already
 * there; other views use the base bill navigation, where GetPKValue supplies the last id in the
 * bill's id list. DoAuthPermission hands the "already last" message to the base navigation check.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Resource;
using System.ComponentModel;
namespace Kingdee.BOS.Business.Bill.Operation
{
	[Description("末张")]
	public class Last : Navigation
	{
		public override IFormOperation GetNewInstance()
		{
			return new Last();
		}
		protected override IOperationResult ExecuteOperation()
		{
			IOperationResult operationResult = new OperationResult();
			if (this.View is IListViewService)
			{
				return operationResult;
			}
			if (this.View is IMoveReportView)
			{
				IMoveReportView moveReportView = (IMoveReportView)this.View;
				// The last position is ListCount - 1. With 5 rows, position 4 shows the message
				// and stops.
				if (moveReportView.Model.CurrentPosition == moveReportView.Model.ListCount - 1)
				{
					string message = string.Format(ResManager.LoadKDString("当前{0}已经是末张！", "002012030003415", SubSystemType.BOS, new object[0]), this.View.LayoutInfo.GetFormAppearance().Caption.ToString());
					this.View.ShowMessage(message, (MessageBoxType)0);
					return operationResult;
				}
				((IMoveReportViewService)moveReportView).Navigation((BOSEnums.Enu_MoveType)4);
			}
			else
			{
				this.NavigationToBillForm();
			}
			return operationResult;
		}
		protected override bool DoAuthPermission(IOperationResult result)
		{
			string failMessage = string.Format(ResManager.LoadKDString("当前{0}已经是末张！", "002012030003415", SubSystemType.BOS, new object[0]), this.View.LayoutInfo.GetFormAppearance().Caption.ToString());
			return base.NavigationCheckAndPermissionAuth(failMessage);
		}
		protected override string GetPKValue()
		{
			return base.BillView.IdList.GetLastId().id;
		}
	}
}
