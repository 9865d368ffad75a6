using Kingdee.BOS.PlatformDetection.Model;

namespace Kingdee.BOS.PlatformDetection.Contracts
{
    /// <summary>
    /// 检测任务插件
    /// </summary>
    public interface IDectionTaskPlugIn
    {
        /// <summary>
        /// 运行检测任务前事件
        /// </summary>
        /// <param name="e"></param>
        void BeforeCreateTask(BeforeCreateTaskEventArgs e);

        /// <summary>
        /// 检测项执行前事件
        /// 跟BeforeCreateTask事件不同的地方在于：允许客户端进行交互式操作。
        /// </summary>
        /// <param name="e"></param>
        void BeforeRunDectionItems(BeforeRunDectionItemsEventArgs e);

        /// <summary>
        /// 检测项执行完成后事件
        /// 跟BeforeCreateTask事件不同的地方在于：允许客户端进行交互式操作。
        /// </summary>
        /// <param name="e"></param>
        void AfterRunDectionItems(AfterRunDectionItemsEventArgs e);
    }
}
