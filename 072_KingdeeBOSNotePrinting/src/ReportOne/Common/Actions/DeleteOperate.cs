/*
 * Removes the selected elements from the page container after storing an undo state; it is refused
 * when nothing is selected or when the current selection is the page itself.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Actions.Operate;
using System;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Actions
{
	public class DeleteOperate : AbstractOperation
	{
		public override bool Operate()
		{
			String operationName = ResManager.LoadKDString("删除", "002024030006622", SubSystemType.KD);
			getCore().StoreUndoState(operationName);
			getCore().DeleteSelection();
			// Reports success whatever DeleteSelection did.
			return true;
		}
		
		public override bool IsValid()
		{
			if( this.GetSelected()==null) return false;
			// A path that ends at the R1PrintPage is the page, which this command does not delete.
			return !( this.GetSelected().getLastPathComponent() is R1PrintPage);
		}

		public override bool IsNeedShowUI()
		{
			return false;
		}
	}
}
