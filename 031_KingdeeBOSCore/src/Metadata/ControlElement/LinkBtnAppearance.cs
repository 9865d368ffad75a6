/*
 * Describes a link button. It reuses the button's client config, switches its xtype to the
 * link-button widget, and adds an optional target URL and a wrapping flag. The parameterless
 * constructor passes an empty key, so both constructors set the same element type and an empty
 * URL.
 */
using System;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class LinkBtnAppearance : ButtonAppearance
    {
        public LinkBtnAppearance()
            : this("")
        { }

        public LinkBtnAppearance(string key) : base(key)
        {
            this.ElementType = 1014;
            this.URL = "";
        }

        [SimpleProperty, DefaultValue(1014)]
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

        [SimpleProperty, DefaultValue("")]
        public string URL { get; set; }

        /// <summary>
        /// 是否自动换行
        /// </summary>
        public bool TextWrapping { get; set; }

        public override JSONObject CreateControl()
        {
            JSONObject ctrl = base.CreateControl();
            ctrl["xtype"] = "kdlinkbutton";
            // The url key is left out when URL is empty and textwrap when wrapping is off, so the
            // client sees them only when they are set.
            if (!string.IsNullOrEmpty(URL))
            {
                ctrl["url"] = URL;
            }
            if (TextWrapping)
            {
                ctrl["textwrap"] = TextWrapping;
            }
            return ctrl;
        }
    }
}
