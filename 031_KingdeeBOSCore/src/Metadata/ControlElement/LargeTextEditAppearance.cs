/*
 * Describes a large text field rendered as a rich text editor. The constructors set element type
 * 1036, matching the DefaultValue on the ElementType override, and CreateControl only adds the
 * editor xtype to the base JSON.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
	[Serializable]
	public class LargeTextEditAppearance : ControlAppearance
	{
		public LargeTextEditAppearance()
			: this("")
		{
		}

		public LargeTextEditAppearance(string key)
			: base(key)
		{
			base.ElementType = 1036;
		}

		[SimpleProperty]
		[DefaultValue(1036)]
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

		public override JSONObject CreateControl()
		{
			JSONObject jSONObject = base.CreateControl();
			jSONObject.Put("xtype", "kdrichtexteditor");
			return jSONObject;
		}
	}
}
