/*
 * A UserField variant whose constructors set ElementType to 27, the same value the [DefaultValue]
 * attribute declares on the overridden ElementType property.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
	[Serializable]
	public class ModifyerField : UserField
	{
		public ModifyerField()
			: this(Constants.EmptyString)
		{

		}

		public ModifyerField(string key)
			: base(key)
		{
			this.ElementType = 27;
		}

		[SimpleProperty]
		[DefaultValue(27)]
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
