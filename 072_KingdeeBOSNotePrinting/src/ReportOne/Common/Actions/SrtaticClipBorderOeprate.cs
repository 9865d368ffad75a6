/*
 * Paste and copy commands bound to the container's GetStataicClipboard, separate from the content
 * and style clipboards. Paste stores a localized undo state first; copy marks the model dirty only
 * when it succeeds. Neither shows a dialog.
 */
using System;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Actions
{
	public class StaticPasteOperate : Operate.AbstractOperation
	{
        
		public override bool Operate()
		{
			String operationName = ResManager.LoadKDString("粘贴", "002024030006628", SubSystemType.KD);
			this.getCore().StoreUndoState(operationName);
			return getCore().GetStataicClipboard().paste();
		}
		
		public override bool IsValid()
		{
			return getCore().GetStataicClipboard().isCanPaste();
		}
		
		public override bool IsNeedShowUI()
		{
			return false;
		}
	}
	
	public class StaticCopyOperate : Operate.AbstractOperation
	{
		public override bool Operate()
		{
			bool isCopy= getCore().GetStataicClipboard().copy();
			if(isCopy)
			{
				SetDirty(true);
			}
			return isCopy;
		}

		public override bool IsValid()
		{
			return getCore().GetStataicClipboard().isCanCopy();
		}
	
		public override bool IsNeedShowUI()
		{
			return false;
		}
	}
}
