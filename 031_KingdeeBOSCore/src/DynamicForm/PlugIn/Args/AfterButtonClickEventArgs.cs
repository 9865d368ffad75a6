/*
 * Event data for a button click, holding a key and a menu key that are both fixed at construction.
 * Both members are marked for data-contract serialization.
 */
using System;
using Newtonsoft.Json;
using System.Runtime.Serialization;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
	[DataContract]
	public class AfterButtonClickEventArgs : EventArgs
	{
		[DataMember]
		public string Key
		{
			get;
			private set;
		}

		[DataMember]
		public string MenuKey
		{
			get;
			private set;
		}

		public AfterButtonClickEventArgs(string key, string menuKey)
		{
			this.Key = key;
			this.MenuKey = menuKey;
		}
	}
}
