/*
 * Wraps one report filter-group field with an order number and an id, passing the field's key and
 * name through.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Report
{
	[Serializable]
	public class RptFilterGroupField
	{
		protected string id;

		[SimpleProperty(true)]
		public string Id
		{
			get
			{
				// A null or empty id becomes a new GUID on first read, which later reads reuse.
				this.id = (string.IsNullOrEmpty(this.id) ? Guid.NewGuid().ToString() : this.id);
				return this.id;
			}
			set
			{
				this.id = value;
			}
		}

		[SimpleProperty]
		public int Seq { get; set; }

		[ComplexProperty]
		public Field Field { get; set; }

		public string FieldKey
		{
			get
			{
				return this.Field.Key;
			}
		}

		public string FieldName
		{
			get
			{
				return this.Field.Name;
			}
		}
	}
}
