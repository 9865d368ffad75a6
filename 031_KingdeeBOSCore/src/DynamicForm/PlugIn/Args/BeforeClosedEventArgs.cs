/*
 * Event data with a single Cancel flag that a handler can set to true before closing.
 */
using System;
using Newtonsoft.Json;
using System.Runtime.Serialization;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
	[DataContract]
	public class BeforeClosedEventArgs : EventArgs
	{
		[DataMember]
		public bool Cancel
		{
			get;
			set;
		}

		public BeforeClosedEventArgs()
		{
			// Explicit default so Cancel is false unless a handler changes it.
			this.Cancel = false;
		}
	}
}
