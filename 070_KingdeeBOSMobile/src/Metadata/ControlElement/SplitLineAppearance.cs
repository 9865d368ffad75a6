/*
 * Appearance element for a split line: it sets ElementType to 999 and extends the base control
 * JSON with the kdsplitline type, an orientation and an optional postback flag.
 */
using Kingdee.BOS.JSON;

using Kingdee.BOS.Orm.DataEntity;

using System;
using System.ComponentModel;

namespace Kingdee.BOS.Mobile.Metadata.ControlElement
{
    [Serializable]
    public class SplitLineAppearance : Core.Metadata.ControlElement.ControlAppearance
    {
        /// <summary>
        /// Passes an empty key to the keyed constructor, so both constructors set ElementType to
        /// 999.
        /// </summary>
        public SplitLineAppearance():this(""){ }

        public SplitLineAppearance(string key)
            : base(key)
        {
            this.ElementType = 999;
        }

        [SimpleProperty]
        [DefaultValue(999)]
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

        /// <summary>
        /// 分割线方向
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int SplitDirection { get; set; }

        [SimpleProperty]
        [DefaultValue(false)]
        public bool DisabledPostBack { get; set; }

        public override JSONObject CreateControl()
        {
            JSONObject json = base.CreateControl();

            json.Put("xtype", "kdsplitline");

            // 0 maps to vertical and 1 to horizontal; any other value adds no orientation key.
            if (SplitDirection == 0)
            {
                json.Put("orientation", "vertical");
            }
            else if (SplitDirection == 1)
            {
                json.Put("orientation", "horizontal");
            }

            // The flag is written only when true.
            if (DisabledPostBack)
            {
                json.Put("disabledPostBack", true);
            }

            return json;
        }
    }
}
