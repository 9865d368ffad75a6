/*
 * Describes a calendar control. The constructors fix the element type at 11996, matching the
 * DefaultValue on the ElementType override, and CreateControl extends the base JSON with the
 * calendar xtype and, when set, the image key.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
	[Serializable]
	public class CalendarAppearance : ControlAppearance
	{
		public CalendarAppearance()
			: this("")
		{
		}

		public CalendarAppearance(string key)
			: base(key)
		{
			base.ElementType = 11996;
		}

		[DefaultValue(11996)]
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

		[SimpleProperty]
		public string ImageKey { get; set; }

		public override JSONObject CreateControl()
		{
			JSONObject jSONObject = base.CreateControl();
			jSONObject.Put("xtype", "kdCalendar");
			if (!string.IsNullOrEmpty(ImageKey))
			{
				jSONObject.Put("ImageKey", ImageKey);
			}
			return jSONObject;
		}
	}
}
