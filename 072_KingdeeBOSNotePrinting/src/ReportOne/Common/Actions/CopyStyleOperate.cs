/*
 * Copies the selection's style to the separate style clipboard; unlike the content copy, it leaves
 * the model's dirty flag alone and shows no dialog.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Actions.Operate;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Actions
{
	public class CopyStyleOperate : AbstractOperation
	{
		public override bool IsNeedShowUI()
		{
			return false;
		}

		public override bool IsValid()
		{
			return getCore().GetStyleClipboard().isCanCopy();
		}

		public override bool Operate()
		{
			return getCore().GetStyleClipboard().copy();
		}
	}
}
