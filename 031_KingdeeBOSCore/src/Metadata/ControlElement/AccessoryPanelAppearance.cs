/*
 * Describes an attachment-panel control and turns it into the JSON object used to create it on the
 * client, fixing its element type and xtype and choosing the title from the caption.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    /// <summary>
    /// 附件面板的外观
    /// </summary>
    [Serializable]
    public class AccessoryPanelAppearance : ControlAppearance
    {
        public AccessoryPanelAppearance() : this("")
        {
        }

        public AccessoryPanelAppearance(string key) : base(key)
        {
            // Matches DefaultValue(1013) on ElementType; the attribute alone assigns nothing.
            this.ElementType = 1013;
        }

        /// <summary>
        /// 类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(1013)]
        public override int ElementType
        {
            // Overridden only to carry the SimpleProperty and DefaultValue attributes; get and set
            // defer to the base.
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }

        /// <summary>
        /// 创建UI组件
        /// </summary>
        public override JSONObject CreateControl()
        {
            JSONObject jsonObject = base.CreateControl();
            jsonObject.Put("xtype", "kdattachment");
            // Any non-zero ShowTitle puts Caption in the title; zero still sends a "title" key,
            // but with an empty string.
            if (this.ShowTitle != 0)
            {
                jsonObject.Put("title", this.Caption.ToString());
            }
            else
            {
                jsonObject.Put("title", "");
            }
            return jsonObject;
        }
    }
}
