/*
 * Carries two BusinessInfo values that a handler can read or replace.
 */
using Kingdee.BOS.Core.Metadata;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
	public class SetBusinessInfoArgs
	{
		public BusinessInfo BusinessInfo
		{
			get;
			set;
		}

		public BusinessInfo BillBusinessInfo
		{
			get;
			set;
		}
	}
}
