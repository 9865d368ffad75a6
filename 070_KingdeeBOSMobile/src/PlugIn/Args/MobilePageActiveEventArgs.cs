namespace Kingdee.BOS.Mobile.PlugIn.Args
{
    #region Page active Event Args
    public class MobilePageActiveEventArgs
    {
        /// <summary>
        /// Records whether the page became active by redirect or by going back.
        /// </summary>
        public MobilePageActiveEventArgs(ActiveMode activeMode)
        {
            this.PageActiveMode = activeMode;
        }
        public enum ActiveMode
        {
            REDIRECT = 0,
            BACK = 1,
            /// <summary>返回（从子页面回到本页，005 XWFBillDetailEdit）: the same as BACK.</summary>
            RETURN = BACK,
            /// <summary>已激活 (005 BillDetailBasePlugIn); value: no evidence, next free number.</summary>
            Activated = 2
        }
        /// <summary>
        /// 页面激活事件参数
        /// </summary>
        public ActiveMode PageActiveMode { get; private set; }
    }
    #endregion

}
