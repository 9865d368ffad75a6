/*
 * Sends each of the three task events to every plugin in PlugIns, in list order. Every plugin gets
 * the same event args object, so it sees changes made by earlier plugins, such as Cancel set on
 * BeforeCreateTaskEventArgs. The loops do not check Cancel, so all remaining plugins still run.
 */
using Kingdee.BOS.Core.PlugInProxy;
using Kingdee.BOS.PlatformDetection.Contracts;
using Kingdee.BOS.PlatformDetection.Model;

namespace Kingdee.BOS.PlatformDetection.Core
{
    /// <summary>
    /// 检测任务插件代理类
    /// 负责触发插件的完成过程事件，生成检测任务信息。
    /// </summary>
    public class DectionTaskPlugInProxy : AbstractPlugInProxy<AbstractDectionTaskPlugIn>
    {
        #region 触发事件

        /// <summary>
        /// 触发创建检测任务之前事件
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeCreateTask(BeforeCreateTaskEventArgs e)
        {
            for (var i = 0; i < this.PlugIns.Count; i++)
            {
                IDectionTaskPlugIn dectionTaskPlugIn = this.PlugIns[i];
                // The call goes through the interface, so a plugin's override runs, or else the
                // base version that forwards to InvokePluginMethod.
                dectionTaskPlugIn.BeforeCreateTask(e);
            }
        }

        /// <summary>
        /// 触发检测项目执行之前事件
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeRunDectionItems(BeforeRunDectionItemsEventArgs e)
        {
            for (var i = 0; i < this.PlugIns.Count; i++)
            {
                IDectionTaskPlugIn dectionTaskPlugIn = this.PlugIns[i];
                // Same order and shared args as FireBeforeCreateTask; this event's args carry no
                // fields.
                dectionTaskPlugIn.BeforeRunDectionItems(e);
            }
        }

        /// <summary>
        /// 触发检测项目执行完成之后事件
        /// </summary>
        /// <param name="e"></param>
        public void FireAfterRunDectionItems(AfterRunDectionItemsEventArgs e)
        {
            for (var i = 0; i < this.PlugIns.Count; i++)
            {
                IDectionTaskPlugIn dectionTaskPlugIn = this.PlugIns[i];
                // Plugins are called in the same list order as the events before, not in reverse.
                dectionTaskPlugIn.AfterRunDectionItems(e);
            }
        }

        #endregion 触发事件
    }
}
