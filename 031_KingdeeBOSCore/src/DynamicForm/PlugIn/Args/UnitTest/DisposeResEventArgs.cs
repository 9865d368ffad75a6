/*
 * Empty event data with no members beyond EventArgs. It serves only as a typed marker.
 */
using System;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args.UnitTest
{
	public  class DisposeResEventArgs : EventArgs
	{
		public DisposeResEventArgs()
		{
		}
	}
}
