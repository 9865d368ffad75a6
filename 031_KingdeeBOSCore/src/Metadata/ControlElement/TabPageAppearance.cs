/*
 * Describes a tab page container. Unlike most controls here, CreateControl builds a new JSON
 * object instead of extending the base config, so only the keys it writes reach the client. Badge
 * settings are written only when they differ from their defaults, which keeps the default page
 * config small.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System.ComponentModel;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class TabPageAppearance : ContainerAppearance
    {
        private int pageIndex;

        public TabPageAppearance()
            : this("")
        {

        }

        public TabPageAppearance(string key)
            : base(key)
        {
            this.ElementType = 1004;
            this.ShowBadge = false;
            this.BadgeType = 3;
            // This starts as an empty LocaleValue rather than null, because
            // ShouldSerializeBadgeDefaultText calls IsEmpty on it.
            this.BadgeDefaultText = new LocaleValue();
        }

        [SimpleProperty, DefaultValue(1004)]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType=value;
            }
        }

        [SimpleProperty, DefaultValue(false)]
        public bool ShowBadge { get; set; }

        [SimpleProperty]
        public string BadgeBackColor { get; set; }

        [SimpleProperty]
        public LocaleValue BadgeDefaultText { get; set; }

        /// <summary>
        /// Follows the ShouldSerialize naming pattern: it returns false while BadgeDefaultText is
        /// empty and true once it holds text.
        /// </summary>
        private bool ShouldSerializeBadgeDefaultText()
        {
            if (this.BadgeDefaultText.IsEmpty())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Supplies a fresh, empty LocaleValue as the default for BadgeDefaultText.
        /// </summary>
        private LocaleValue GetDefaultValueBadgeDefaultText()
        {
            return new LocaleValue();
        }

        [SimpleProperty, DefaultValue(3)]
        public int BadgeType { get; set; }

        public override JSONObject CreateControl()
        {
            // This is a fresh object, so keys the base CreateControl would add are missing unless
            // they are written below.
            JSONObject ctrl = new JSONObject();
            ctrl.Put("id", this.Key.ToUpperInvariant());
            ctrl.Put("title", this.Caption.ToString());
            ctrl.Put("PageIndex", this.PageIndex);
            ctrl.Put("hscroll", this.Hscroll);
            ctrl.Put("vscroll", this.Vscroll);
            ctrl.Put("xtype", "kdtabpage");
            if (!string.IsNullOrWhiteSpace(this.Font))
            {
                ctrl.Put("font", Font);
            }
            if(!StringUtils.IsEmpty(this.TextColor))
            {
                ctrl.Put("forecolor", this.TextColor);
            }
            // Hidden tabs get an explicit false; visible tabs leave the key out.
            if (!this.IsInitialLoadVisible())
            {
                // Set Visibility
                ctrl.Put(FS_VISIBLE, false);
            }
            if (this.ShowBadge)
            {
                ctrl.Put("isShowBadge", true);
            }
            if (!string.IsNullOrEmpty(this.BadgeBackColor))
            {
                ctrl.Put("badgeBackColor", this.BadgeBackColor);
            }
            // Uses the explicit string conversion of LocaleValue, so an empty text adds no key.
            if (!string.IsNullOrEmpty((string)this.BadgeDefaultText))
            {
                ctrl.Put("badgeDefaultText", this.BadgeDefaultText.ToString());
            }
            // For example, BadgeType 0 is sent as badgeShowType 0, while the default 3 or any
            // negative value adds nothing.
            if (this.BadgeType > -1 && this.BadgeType != 3)
            {
                ctrl.Put("badgeShowType", this.BadgeType);
            }
            return ctrl;
        }

        [SimpleProperty]
        public int PageIndex 
        {
            get
            {
                return this.pageIndex;
            }
            set
            {
                if (this.pageIndex != value)
                {
                    this.pageIndex = value;
                }
            }
        }

        [SimpleProperty]
        public override int Dock { 
            // Always reads 0, whatever was assigned; the setter still passes the value to the
            // base.
            get {
                return 0;
            }
            set {
                base.Dock = value;
            }
        }
    }
}
