/*
 * Event data for a toolbar item click, holding the menu id, parent key and item key. Only
 * ParentKey can be changed after construction; the other two have private setters.
 */
using System;
using Newtonsoft.Json;
using System.Runtime.Serialization;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
	[DataContract]
	public class AfterBarItemClickEventArgs : EventArgs
	{
		[DataMember]
		public string BarItemKey
		{
			get;
			private set;
		}

		[DataMember]
		public string MenuId
		{
			get;
			private set;
		}

		/// <summary>
		/// Publicly settable, unlike the other two members, so a handler may retarget the parent
		/// key.
		/// </summary>
		[DataMember]
		public string ParentKey
		{
			get;
			set;
		}

		public AfterBarItemClickEventArgs(string menuId, string parentKey, string barItemKey)
		{
			this.MenuId = menuId;
			this.BarItemKey = barItemKey;
			this.ParentKey = parentKey;
		}
	}
}
