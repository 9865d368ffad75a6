/*
 * Pastes clipboard content into the page container after storing a localized undo state, so the
 * paste can be reverted; it is offered only while the clipboard reports isCanPaste and needs no
 * dialog.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Actions.Operate;
using System;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Actions
{
	public class PasteOperate : AbstractOperation
	{
		public override bool Operate()
		{
			String operationName = ResManager.LoadKDString("粘贴", "002024030006628", SubSystemType.KD);
			getCore().StoreUndoState(operationName);
			return getCore().GetClipboard().paste();
		}
		
		public override bool IsValid()
		{
			return getCore().GetClipboard().isCanPaste();
		}
		
		public override bool IsNeedShowUI()
		{
			return false;
		}
	}
}
