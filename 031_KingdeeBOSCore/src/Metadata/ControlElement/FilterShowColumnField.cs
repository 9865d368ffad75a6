/*
 * Records one column of the filter display: its key and whether it is visible by default. Its id
 * is filled with a new GUID on first read when empty.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
	[DataEntityType]
	[Serializable]
	public class FilterShowColumnField
	{
		protected string id;

		[SimpleProperty(true)]
		public virtual string Id
		{
			get
			{
				id = ((!string.IsNullOrEmpty(id)) ? id : Guid.NewGuid().ToString());
				return id;
			}
			set
			{
				id = value;
			}
		}

		[SimpleProperty]
		public string Key { get; set; }

		[SimpleProperty]
		public bool IsDefaultVisible { get; set; }
	}
}
