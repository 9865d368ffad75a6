/*
 * Applies the style held on the style clipboard to the selection; because pasting a style changes
 * the page, an undo state is stored first, unlike copying one.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Actions.Operate;
using System;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Actions
{
	public class PasteStyleOperate : AbstractOperation
	{
		public override bool IsNeedShowUI()
		{
			return false;
		}

		public override bool IsValid()
		{
			return getCore().GetStyleClipboard().isCanPaste();
		}

		public override bool Operate()
		{
			String operationName = ResManager.LoadKDString("样式粘贴", "002024030006631", SubSystemType.KD);
			getCore().StoreUndoState(operationName);
			return getCore().GetStyleClipboard().paste();
		}
	}
}
