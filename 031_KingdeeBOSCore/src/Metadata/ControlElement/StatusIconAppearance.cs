/*
 * Describes a status icon container rendered as a borderless kdpicture widget. ImageKey is kept
 * with the metadata but is not written into the client config, and neither constructor sets an
 * element type.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class StatusIconAppearance:ContainerAppearance
    {
        public StatusIconAppearance()
        {
        }

        public StatusIconAppearance(string key)
            : base(key)
        {
        }

        public override JSONObject CreateControl()
        {
            JSONObject ctrl = base.CreateControl();
            ctrl.Put("xtype", "kdpicture");
            ctrl.Put("border", false);
            return ctrl;
        }

        [SimpleProperty]
        public String ImageKey { get; set; }
    }
}
