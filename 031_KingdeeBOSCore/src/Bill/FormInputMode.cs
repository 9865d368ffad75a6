namespace Kingdee.BOS.Core.Bill
{
    /// <summary>
    /// 数据录入方式
    /// </summary>
    public enum FormInputMode
    {
        /// <summary>
        /// 普通录入方式
        /// </summary>
        Standard,
        /// <summary>
        /// 快速录入方式
        /// </summary>
        Quick
    }
}
