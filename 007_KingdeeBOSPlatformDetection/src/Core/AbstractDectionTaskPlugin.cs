/*
 * Base task plugin. Each of the three event methods passes its own name and its event args to
 * InvokePluginMethod, which does nothing here. A subclass can override each event, or handle all
 * three through that one hook.
 */
using Kingdee.BOS.PlatformDetection.Contracts;
using Kingdee.BOS.PlatformDetection.Model;

namespace Kingdee.BOS.PlatformDetection.Core
{
    /// <summary>
    /// 检测任务插件类
    /// </summary>
    public abstract class AbstractDectionTaskPlugIn : IDectionTaskPlugIn
    {
        /// <summary>
        /// 运行检测任务前事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void BeforeCreateTask(BeforeCreateTaskEventArgs e)
        {
            this.InvokePluginMethod("BeforeCreateTask", e);
        }
        /// <summary>
        /// 检测项执行前事件
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeRunDectionItems(BeforeRunDectionItemsEventArgs e)
        {
            this.InvokePluginMethod("BeforeRunDectionItems", e);
        }
        /// <summary>
        /// 检测项执行完成后事件
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterRunDectionItems(AfterRunDectionItemsEventArgs e)
        {
            this.InvokePluginMethod("AfterRunDectionItems", e);
        }

        /// <summary>
        /// This base version returns null, and all three callers ignore the return value.
        /// </summary>
        protected virtual object InvokePluginMethod(string name, object args)
        {
            return null;
        }
    }
}
