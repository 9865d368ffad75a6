/*
 * Declares a three-member enum with lowercase names, numbered 0 to 2 in order.
 */
namespace Kingdee.BOS.Mobile.DataEnties
{
    /// <summary>
    /// 任务来源
    /// </summary>
    public enum OpenType
    {
        assign,
        procinst,
        passround
    }
}
