/*
 * Hands a layout to handlers during layout initialization and lets them set a flag that cancels
 * the later adjustment of that layout.
 */
using System;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.ControlElement;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class OnInitializeLayoutInfoEventArgs : EventArgs
    {
        /// <summary>
        ///  取消调整LayoutInfo;
        /// </summary>
        public bool CancleAdjustLayoutInfo { get; set; }

        public Kingdee.BOS.Core.Metadata.ControlElement.LayoutInfo LayoutInfo { get; private set; }

        /// <summary>
        /// The adjustment goes ahead unless a handler sets CancleAdjustLayoutInfo to true.
        /// </summary>
        public OnInitializeLayoutInfoEventArgs(Kingdee.BOS.Core.Metadata.ControlElement.LayoutInfo layoutInfo)
        {
            LayoutInfo = layoutInfo;
            CancleAdjustLayoutInfo = false;
        }

    }
}
