/*
 * Lets a handler ask that a back navigation be cancelled. Cancel starts false, and a handler sets
 * it to true to request the cancel.
 */
using System;

namespace Kingdee.BOS.Mobile.PlugIn.Args
{
    public class OnMobileBackPressedEventArgs : EventArgs
    {
        /// <summary>
        /// 页面后退操作事件参数
        /// </summary>
        public OnMobileBackPressedEventArgs()
        {
            this.Cancel = false;
        }

        /// <summary>
        /// 是否取消页面后退
        /// </summary>
        public bool Cancel { get; set; }
    }
}
