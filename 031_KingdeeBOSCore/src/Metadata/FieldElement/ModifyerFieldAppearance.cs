/*
 * Keeps the UserFieldAppearance behaviour unchanged. Its constructors only set ElementType to 27,
 * which matches the [DefaultValue] on the overridden property.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;


namespace Kingdee.BOS.Core.Metadata.FieldElement
{
	/// <summary>
	/// 修改人字段展现
	/// </summary>
	[Serializable]
	public class ModifyerFieldAppearance : UserFieldAppearance
	{
		public ModifyerFieldAppearance()
			: this(Constants.EmptyString)
		{

		}

		public ModifyerFieldAppearance(string key)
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
