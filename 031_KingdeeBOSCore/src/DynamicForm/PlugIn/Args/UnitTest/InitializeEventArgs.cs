/*
 * Empty event data with no members beyond EventArgs. It serves only as a typed marker.
 */
using System;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args.UnitTest
{
	public class InitializeEventArgs : EventArgs
	{
		public InitializeEventArgs()
		{
		}
	}
}
