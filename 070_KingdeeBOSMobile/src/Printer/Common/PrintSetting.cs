namespace Kingdee.BOS.Mobile.Printer.Common
{
    /// <summary>
    /// 打印格式设计
    /// </summary>
    public class PrintSetting
    {
        /// <summary>
        /// 页头内容
        /// </summary>
        public IPrintElement Header;
        /// <summary>
        /// 页尾内容
        /// </summary>
        public IPrintElement Footer;
        /// <summary>
        /// 固定行高
        /// </summary>
        public int FixRow;
        /// <summary>
        /// 是否固定行高
        /// </summary>
        public bool IsFixRow;
        /// <summary>
        ///下划线
        /// </summary>
        public bool Underline;
        /// <summary>
        /// 字体加粗样式
        /// </summary>
        public string FontWeight;
        /// <summary>
        /// 字体大小
        /// </summary>
        public float FontSize;
    }
}
