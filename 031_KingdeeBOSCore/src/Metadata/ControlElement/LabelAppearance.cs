/*
 * Describes a label control and renders it to client JSON. CreateControl builds an inline style
 * string that starts with the control height as the line height, then appends border and alignment
 * rules according to Style and TextAlign. It adds badge, width and postback keys only when they
 * differ from their defaults, with badge handling that matches ButtonAppearance's.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
	[Serializable]
	public class LabelAppearance : ControlAppearance
	{
		/// <summary>
		/// Sets the badge, width and postback defaults; the keyed constructor also sets the badge
		/// type and an empty badge text, so BadgeDefaultText is never null.
		/// </summary>
		public LabelAppearance()
			: this("")
		{
			base.ElementType = 1001;
			base.LineWrap = true;
			ShowBadge = false;
			BadgeType = 3;
			BadgeDefaultText = new LocaleValue();
			DisabledPostBack = false;
			AutoWidth = false;
			MaxWidth = 0;
		}

		/// <summary>
		/// Sets the element type, line wrap, badge type and an empty badge text. The badge flag,
		/// postback flag, AutoWidth and MaxWidth keep the CLR defaults of false and 0, which equal
		/// what the parameterless constructor sets.
		/// </summary>
		public LabelAppearance(string key)
			: base(key)
		{
			base.ElementType = 1001;
			base.LineWrap = true;
			BadgeType = 3;
			BadgeDefaultText = new LocaleValue();
		}

		[SimpleProperty]
		[DefaultValue(1001)]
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
		public string InlineStyle { get; set; }

		[SimpleProperty]
		public string StyleKey { get; set; }

		[DefaultValue(true)]
		[SimpleProperty]
		public override bool LineWrap
		{
			get
			{
				return base.LineWrap;
			}
			set
			{
				base.LineWrap = value;
			}
		}

		[DefaultValue(false)]
		[SimpleProperty]
		public bool ShowBadge { get; set; }

		[SimpleProperty]
		public string BadgeBackColor { get; set; }

		[SimpleProperty]
		public LocaleValue BadgeDefaultText { get; set; }

		/// <summary>
		/// Returns false for empty badge text and relies on the constructors having set
		/// BadgeDefaultText.
		/// </summary>
		private bool ShouldSerializeBadgeDefaultText()
		{
			if (BadgeDefaultText.IsEmpty())
			{
				return false;
			}
			return true;
		}

		private LocaleValue GetDefaultValueBadgeDefaultText()
		{
			return new LocaleValue();
		}

		[SimpleProperty]
		[DefaultValue(3)]
		public int BadgeType { get; set; }

		[DefaultValue(false)]
		[SimpleProperty]
		public bool DisabledPostBack { get; set; }

		[DefaultValue(false)]
		[SimpleProperty]
		public bool AutoWidth { get; set; }

		[DefaultValue(0)]
		[SimpleProperty]
		public int MaxWidth { get; set; }

		public override JSONObject CreateControl()
		{
			JSONObject jSONObject = base.CreateControl();
			jSONObject.Put("xtype", "label");
			jSONObject.Put("cls", "kd-label");
			string value = "line-height:" + Height + "px;";
			// maxWidth is always sent, 0 by default, unlike the conditional keys that follow.
			jSONObject.Put("maxWidth", MaxWidth);
			if (AutoWidth)
			{
				jSONObject.Put("autoWidth", true);
			}
			if (ShowBadge)
			{
				jSONObject.Put("isShowBadge", true);
			}
			if (!string.IsNullOrEmpty(BadgeBackColor))
			{
				jSONObject.Put("badgeBackColor", BadgeBackColor);
			}
			if (!string.IsNullOrEmpty(BadgeDefaultText))
			{
				jSONObject.Put("badgeDefaultText", BadgeDefaultText.ToString());
			}
			// Badge type 3, the default, and negative values are not sent.
			if (BadgeType > -1 && BadgeType != 3)
			{
				jSONObject.Put("badgeShowType", BadgeType);
			}
			// With Height 24, Style 1 and TextAlign 3, the style becomes "line-height:24px;
			// border:1px solid #0063ab; text-align:center;". TextAlign values other than 2 and 3
			// add no alignment rule.
			if (Style == 1)
			{
				value += " border:1px solid #0063ab;";
			}
			if (TextAlign == 3)
			{
				value += " text-align:center;";
			}
			else if (TextAlign == 2)
			{
				value += " text-align:right;";
			}
			jSONObject.Put("style", value);
			jSONObject.Put("borderstyle", Style);
			jSONObject.Put("text", Caption.ToString());
			if (!string.IsNullOrWhiteSpace(StyleKey))
			{
				jSONObject.Put("stylekey", StyleKey);
			}
			if (!string.IsNullOrWhiteSpace(InlineStyle))
			{
				jSONObject.Put("InlineStyle", InlineStyle);
			}
			if (DisabledPostBack)
			{
				jSONObject.Put("disabledPostBack", true);
			}
			return jSONObject;
		}
	}
}
