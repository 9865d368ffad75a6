/*
 * Pairs a control's appearance metadata with its JSON description while controls are being built.
 */
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class CreateControlEventArgs : EventArgs
    {
        public ControlAppearance ControlAppearance { get; private set; }

        /// <summary>
        /// Unlike ControlAppearance this property has a public setter, so a plug-in can replace the
        /// JSON. FireCreateControl returns whatever value it holds at the end.
        /// </summary>
        public JSONObject Control { get; set; }

        public CreateControlEventArgs(ControlAppearance ctl, JSONObject control)
        {
            ControlAppearance = ctl;
            Control = control;
        }
    }
}
