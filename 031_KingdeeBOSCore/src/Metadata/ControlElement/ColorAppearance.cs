/*
 * Describes a colour-picker control and renders it to client JSON. ColorStyle chooses between a
 * popup picker and an inline panel. The remaining properties are written on every render, so the
 * constructor's defaults reach the client unless changed: all three buttons shown, border on,
 * update firing on, and an empty default colour and margin.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
	[Serializable]
	public class ColorAppearance : ControlAppearance
	{
		/// <summary>
		/// Its members' values 0 and 1 line up with the ColorStyle test in CreateControl.
		/// </summary>
		public enum ColorStyleType
		{
			PopupColorEdit,
			PanelColorEdit
		}

		public enum ChipSizeType
		{
			Default,
			Small,
			Large,
			Medium
		}

		public ColorAppearance()
			: this("")
		{
		}

		public ColorAppearance(string key)
			: base(key)
		{
			base.ElementType = 1035;
			ColorStyle = 0;
			ShowBorder = true;
			ShowDefalutButton = true;
			ShowMoreColorButton = true;
			ShowNoColorButton = true;
			FireUpdate = true;
			// These are empty strings rather than null, so the defaultcolor and chipmargin keys
			// always carry a string.
			DefaultColor = string.Empty;
			ChipMargin = string.Empty;
		}

		[DefaultValue(1035)]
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
		public int ColorStyle { get; set; }

		[SimpleProperty]
		public string DefaultColor { get; set; }

		[SimpleProperty]
		public string ChipMargin { get; set; }

		[SimpleProperty]
		public int ColumnCout { get; set; }

		[SimpleProperty]
		public bool ShowMoreColorButton { get; set; }

		[SimpleProperty]
		public bool ShowNoColorButton { get; set; }

		[SimpleProperty]
		public bool ShowDefalutButton { get; set; }

		[SimpleProperty]
		public int ChipSize { get; set; }

		[SimpleProperty]
		public bool ShowBorder { get; set; }

		[SimpleProperty]
		public bool FireUpdate { get; set; }

		public override JSONObject CreateControl()
		{
			JSONObject jSONObject = base.CreateControl();
			// 0 gives the popup xtype; any other value, not only 1, gives the panel xtype.
			if (ColorStyle == 0)
			{
				jSONObject.Put("xtype", "kdpopupcolor");
			}
			else
			{
				jSONObject.Put("xtype", "kdcolor");
			}
			jSONObject.Put("isfield", false);
			jSONObject.Put("showdefaultbutton", ShowDefalutButton);
			jSONObject.Put("showmorecolorbutton", ShowMoreColorButton);
			jSONObject.Put("shownocolorbutton", ShowNoColorButton);
			jSONObject.Put("defaultcolor", DefaultColor);
			jSONObject.Put("chipsize", ChipSize);
			jSONObject.Put("chipmargin", ChipMargin);
			// FireUpdate is sent as 1 or 0 rather than as a boolean.
			jSONObject.Put("fireUpdate", FireUpdate ? 1 : 0);
			jSONObject.Put("showborder", ShowBorder);
			return jSONObject;
		}
	}
}
