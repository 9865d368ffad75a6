/*
 * Describes a rectangle shape emitted as a borderless kdrect widget. Neither constructor sets an
 * element type, so it keeps whatever the base provides.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class RectAppearance : ControlAppearance
    {
        public RectAppearance()
        {

        }

        public RectAppearance(string key)
            : base(key)
        {

        }

        public override JSONObject CreateControl()
        {
            JSONObject ctrl = base.CreateControl();
            ctrl.Put("xtype","kdrect");
            ctrl.Put("border", false);
            return ctrl;
        }
    }

}
