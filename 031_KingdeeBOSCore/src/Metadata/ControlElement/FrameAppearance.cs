/*
 * Describes a collapsible frame container that lays out its children with the kdlayout layout. The
 * constructor sets element type 1006 and IsFill 0, and CreateControl adds the caption as the
 * title.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
	[Serializable]
	public class FrameAppearance : ContainerAppearance
	{
		public FrameAppearance()
			: this("")
		{
		}

		public FrameAppearance(string key)
			: base(key)
		{
			base.ElementType = 1006;
			IsFill = 0;
		}

		[DefaultValue(1006)]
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
		[DefaultValue(0)]
		public int IsFill { get; set; }

		[SimpleProperty]
		public int Collapsed { get; set; }

		/// <summary>
		/// Any non-zero Collapsed counts as collapsed, and only then is the collapsed key written,
		/// so an expanded frame sends no key.
		/// </summary>
		public bool IsCollapsed()
		{
			return Collapsed != 0;
		}

		public override JSONObject CreateControl()
		{
			JSONObject jSONObject = base.CreateControl();
			jSONObject.Put("xtype", "kdexpandcontainer");
			jSONObject.Put("title", Caption.ToString());
			jSONObject.Put("collapsible", true);
			jSONObject.Put("layout", "kdlayout");
			jSONObject.Put("isFill", IsFill);
			if (IsCollapsed())
			{
				jSONObject.Put("collapsed", true);
			}
			return jSONObject;
		}

		/// <summary>
		/// Redeclares Margin with its own storage and a default of 10,5,10,5.
		/// </summary>
		[SimpleProperty]
		[DefaultValue("10,5,10,5")]
		public override string Margin { get; set; }
	}
}
