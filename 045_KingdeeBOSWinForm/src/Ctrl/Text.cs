/*
 * Defines the text format values and the border types a text control can use.
 */
using DevExpress.XtraEditors;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using System.Drawing.Design;
using DevExpress.Utils.Drawing;
using DevExpress.XtraLayout.Utils;

namespace Kingdee.BOS.WinForm.Ctrl
{
    /// <summary>
    /// Members carry explicit, non-sequential numbers; keep them unchanged when adding members.
    /// </summary>
    public enum TextFormatValue
    {

        BottomRight = 32810,
        BottomLeft = 32808,

        VerticalCenter = 262164,
    }


    public enum BorderType
    {
        /// <summary>
        /// None is the last member (2), so a zero-valued BorderType means Bounds.
        /// </summary>
        Bounds,

        UnderLine,

        None
    }
}
