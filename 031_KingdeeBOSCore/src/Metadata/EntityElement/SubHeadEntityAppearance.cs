/*
 * Builds the client JSON descriptor for a sub-header entity panel, with its key upper-cased as id
 * and xtype kdsubheadentity, adding position and size only when the panel is not docked to fill.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using System;
using System.Web.UI;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    [Serializable]
    public class SubHeadEntityAppearance : EntityAppearance
    {
        public SubHeadEntityAppearance()
            :base()
        {        }

        public SubHeadEntityAppearance(string key)
            : base(key)
        {
        }

        #region virtual methods

        public override JSONObject CreateControl()
        {
            JSONObject o = new JSONObject();
            o.Put("id", this.Key.ToUpperInvariant());
            o.Put("xtype", "kdsubheadentity");
            // A Fill-docked panel takes its size from its container, so coordinates and size are
            // sent only for other dock styles. The dock value itself is always sent.
            if (this.Dock != (int)System.Windows.Forms.DockStyle.Fill) 
            {
                o.Put("x", (int)this.Left);
                o.Put("y", (int)this.Top);
                o.Put("width", (int)this.Width);
                o.Put("height", (int)this.Height);
            }
            o.Put("dock", this.Dock);
            return o;
        }

        #endregion
    }
}
