/*
 * Describes a button control in form metadata and turns it into the JSON configuration sent to the
 * client. The constructors set the element type and the badge defaults, and the attributed
 * properties hold what the designer stores. CreateControl starts from the base control JSON and
 * adds a key only when its property differs from the default, such as a set image, a non-empty URL
 * or a non-default badge type. IsLocked lets a view-mode lock flag override the base lock
 * decision.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
	[Serializable]
	public class ButtonAppearance : ControlAppearance, IMenuSurport
	{
		public ButtonAppearance()
			: this("")
		{
		}

		public ButtonAppearance(string key)
			: base(key)
		{
			// Starts ClickActions as an empty list so callers can add actions without a null
			// check.
			ClickActions = new List<FormBusinessService>();
			base.ElementType = 1002;
			ShowBadge = false;
			BadgeType = 3;
			BadgeDefaultText = new LocaleValue();
		}

		[SimpleProperty]
		[DefaultValue(1002)]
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
		public string MenuID { get; set; }

		[ComplexProperty]
		public BarDataManager Menu { get; set; }

		[CollectionProperty]
		public List<FormBusinessService> ClickActions { get; set; }

		[SimpleProperty]
		public string ImageKey { get; set; }

		[SimpleProperty]
		[DefaultValue(false)]
		public bool CommitValidation { get; set; }

		[SimpleProperty]
		public string OpenUrl { get; set; }

		[SimpleProperty]
		public string CornerRadius { get; set; }

		[SimpleProperty]
		[DefaultValue(false)]
		public bool ShowBadge { get; set; }

		[SimpleProperty]
		public string BadgeBackColor { get; set; }

		[SimpleProperty]
		public LocaleValue BadgeDefaultText { get; set; }

		/// <summary>
		/// Returns false when the badge text is empty. It relies on BadgeDefaultText being
		/// non-null, which the constructor ensures.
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

		public override bool IsLocked(OperationStatus operationStatus)
		{
			// In VIEW status a set ViewLocker value replaces the base result, so a button's
			// view-mode lock can differ from the base rule. In any other status, or when the flag
			// is unset, the base result stands.
			bool flag = base.IsLocked(operationStatus);
			if (operationStatus == OperationStatus.VIEW && IsSetLockedExtValue(BOSEnums.Enu_LockedExtIndex.ViewLocker))
			{
				flag = GetLockedExtValue(BOSEnums.Enu_LockedExtIndex.ViewLocker);
			}
			return flag;
		}

		[DefaultValue(3)]
		[SimpleProperty]
		public int BadgeType { get; set; }

		[SimpleProperty]
		public string CSSStyle { get; set; }

		[SimpleProperty]
		public string BorderRadius { get; set; }

		public override JSONObject CreateControl()
		{
			JSONObject jSONObject = base.CreateControl();
			jSONObject.Put("xtype", "kdbutton");
			jSONObject.Put("text", Caption.ToString());
			if (CommitValidation)
			{
				jSONObject.Put("validation", true);
			}
			if (!string.IsNullOrWhiteSpace(ImageKey))
			{
				jSONObject.Put("icon", ImageKey);
			}
			// Only the first top-level bar item is rendered, and only its items array becomes the
			// button's menu. If that item yields no items key, no menu is attached.
			if (Menu != null && Menu.TopLevelBarItems.Count > 0)
			{
				JSONObject menuControl = Menu.TopLevelBarItems[0].CreateWebControl();
				if (menuControl.ContainsKey("items"))
				{
					jSONObject["menu"] = menuControl["items"];
				}
			}
			if (!string.IsNullOrWhiteSpace(OpenUrl))
			{
				jSONObject.Put("openurl", OpenUrl);
			}
			if (!string.IsNullOrWhiteSpace(CornerRadius))
			{
				jSONObject.Put("cornerRadius", CornerRadius);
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
			// 3 is the constructor default and values of -1 or below are skipped, so only other
			// values are sent. BadgeType 1 writes badgeShowType 1, while 3 writes nothing and
			// leaves the client default.
			if (BadgeType > -1 && BadgeType != 3)
			{
				jSONObject.Put("badgeShowType", BadgeType);
			}
			if (!string.IsNullOrEmpty(CSSStyle))
			{
				jSONObject.Put("cssStyle", CSSStyle);
			}
			if (!StringUtils.IsEmpty(BorderRadius))
			{
				jSONObject.Put("borderRadius", BorderRadius);
			}
			return jSONObject;
		}
	}
}
