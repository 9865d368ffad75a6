/*
 * Describes a scheme list emitted as a kdfilterlinkspanel widget, with borders turned off through
 * string-valued flags. Neither constructor sets an element type, so it keeps the base one.
 */
using System;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class SchemeListAppearance : ControlAppearance
    {
        public SchemeListAppearance()
        {
        }

        public SchemeListAppearance(string key)
            : base(key)
        {

        }
        public override JSONObject CreateControl()
        {
            JSONObject ctrl = base.CreateControl();
            ctrl.Put("xtype", "kdfilterlinkspanel");
            ctrl.Put("bodyBorder", "false");
            ctrl.Put("border", "false");
            ctrl.Put("hideBorders", "true");
            return ctrl;
        }
    }

}
