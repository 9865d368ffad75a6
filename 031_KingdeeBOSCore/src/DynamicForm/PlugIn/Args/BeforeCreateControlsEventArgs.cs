/*
 * Event data carrying a LayoutInfo fixed at construction; the private setter keeps handlers from
 * replacing it with another layout.
 */
using Kingdee.BOS.Core.Metadata.ControlElement;
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 界面创建控件前事件
    /// </summary>
    public class BeforeCreateControlsEventArgs : EventArgs
    {
        public LayoutInfo LayoutInfo { get; private set; }

        public BeforeCreateControlsEventArgs(LayoutInfo layoutInfo)
        {
            this.LayoutInfo = layoutInfo;
        }
    }
}
