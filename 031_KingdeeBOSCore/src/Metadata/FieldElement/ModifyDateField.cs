/*
 * A DateField variant whose constructors set ElementType to 28, the same value the [DefaultValue]
 * attribute declares on the overridden ElementType property.
 */
using System;
using System.ComponentModel;

using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
	[Serializable]
	public class ModifyDateField : DateField
	{
		public ModifyDateField()
			: this(Constants.EmptyString)
		{
		}

		public ModifyDateField(string key)
			: base(key)
		{
			this.ElementType = 28;
		}

		[SimpleProperty]
		[DefaultValue(28)]
		public override int ElementType
		{
			get
			{
				return base.ElementType;
			}
			set
			{
				base.ElementType = value;
			}
		}
	}
}
