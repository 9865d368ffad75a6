/*
 * Cuts the selection to the clipboard after storing an undo state under a localized name, so the
 * cut can be reverted; it is offered only while the clipboard's isCanCut allows it.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Actions.Operate;
using System;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Actions
{
	public class CutOperate : AbstractOperation
	{
		public override bool Operate()
		{
			String operationName = ResManager.LoadKDString("剪切", "002024030006619", SubSystemType.KD);
			getCore().StoreUndoState(operationName);
			return getCore().GetClipboard().cut();
		}
		
		public override bool IsValid()
		{
			return getCore().GetClipboard().isCanCut();
		}
		
		public override bool IsNeedShowUI()
		{
			return false;
		}
	}
}
