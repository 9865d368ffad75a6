/*
 * Describes a tip button emitted as a KDTipButton widget, with the caption as its text and an
 * optional icon file name taken from ImageKey.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class TipButtonAppearance : ControlAppearance
    {
        public TipButtonAppearance()
            : this("")
        {
        }

        public TipButtonAppearance(string key) :
            base(key)
        {
            ElementType = 15393;
        }

        [DefaultValue(15393), SimpleProperty]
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
            JSONObject ctrl = base.CreateControl();
            ctrl.Put("xtype", "KDTipButton");
            ctrl.Put("text", this.Caption.ToString());
            // The icon is added only when ImageKey is longer than three characters. The first
            // three characters are dropped and ".gif" is appended, so "abcHelp" gives "Help.gif",
            // while a three-character key adds no icon.
            if (!string.IsNullOrWhiteSpace(this.ImageKey) &&
                ImageKey.Length > 3)
            {
                string iamge = string.Format("{0}.gif", ImageKey.Substring(3));
                ctrl.Put("icon", iamge);
            }
            return ctrl;
        }
    }
}
