/*
 * Context passed to print elements when they build their bind JSON. It carries no data.
 */
namespace Kingdee.BOS.Mobile.Printer.Common
{
    /// <summary>
    /// 获取绑定数据的上下文
    /// </summary>
    public class PrintBindValueArgs
    {
        public PrintBindValueArgs()
        {
        }
    }
}
