/*
 * Event data holding only a Cancel flag, which is false unless set.
 */
using System;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
	public class CloseWindowEventArgs : EventArgs
	{
		public bool Cancel
		{
			get;
			set;
		}
	}
}
