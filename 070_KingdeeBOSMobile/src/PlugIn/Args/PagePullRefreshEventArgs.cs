/*
 * Carries no data, so raising it alone signals a pull-down refresh.
 */
namespace Kingdee.BOS.Mobile.PlugIn.Args
{
    /// <summary>
    /// 页面下拉刷新事件参数
    /// </summary>
    public class PagePullRefreshEventArgs
    {
        public PagePullRefreshEventArgs()
        {
        }
    }
}
