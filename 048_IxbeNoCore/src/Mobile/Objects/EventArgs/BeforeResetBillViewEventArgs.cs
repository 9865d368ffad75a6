/*
 * Event data handed out before a bill view is reset, carrying that view and a flag handlers set to
 * stop the assignment.
 */
using System;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using IxbeNo.Core.MFG.ENG;

namespace IxbeNo.Core.Mobile.Objects.EventArgs
{
    /// <summary>
    /// 反馈功能使用
    /// </summary>
    [Serializable]
    public class BeforeResetBillViewEventArgs
    {
        //是否中断赋值操作
        public bool Cancel { get; set; }
        public IBillView View { get; set; }
    }
}
