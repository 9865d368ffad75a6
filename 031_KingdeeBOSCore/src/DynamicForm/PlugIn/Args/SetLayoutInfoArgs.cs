/*
 * Carries two LayoutInfo values that a handler can read or replace.
 */
using Kingdee.BOS.Core.Metadata.ControlElement;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
	public class SetLayoutInfoArgs
	{
		public LayoutInfo LayoutInfo
		{
			get;
			set;
		}

		public LayoutInfo BillLayoutInfo
		{
			get;
			set;
		}
	}
}
