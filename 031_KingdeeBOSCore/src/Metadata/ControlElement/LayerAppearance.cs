/*
 * Describes a layer as a plain Appearance with element type 90. Only the keyed constructor sets
 * that type, and the class defines no CreateControl.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
	[Serializable]
	public class LayerAppearance : Appearance
	{
		public LayerAppearance()
		{
		}

		public LayerAppearance(string key)
			: base(key)
		{
			base.ElementType = 90;
		}

		[DefaultValue(90)]
		[SimpleProperty]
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
