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
            BACK = 1
        }
        /// <summary>
        /// 页面激活事件参数
        /// </summary>
        public ActiveMode PageActiveMode { get; private set; }
    }
    #endregion

}
