/*
 * Copies the current selection to the container's clipboard and marks the model dirty only when
 * the copy succeeds; no dialog is needed.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Actions.Operate;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Actions
{
	public class CopyOperate : AbstractOperation
	{
		public override bool Operate()
		{
			bool isCopy= getCore().GetClipboard().copy();
			if(isCopy)
			{
				SetDirty(true);
			}
			return isCopy;
		}

		public override bool IsValid()
		{
			return getCore().GetClipboard().isCanCopy();
		}
		
		public override bool IsNeedShowUI()
		{
			return false;
		}
	}
}
