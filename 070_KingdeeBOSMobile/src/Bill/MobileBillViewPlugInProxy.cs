/*
 * Dispatches bill lifecycle events (operations, save, submit, status change, data change) to every
 * registered plugin. Each Fire method walks PlugIns by index, casts the entry to
 * AbstractMobileBillPlugin and calls the matching handler with the same argument object. Because
 * that object is shared, changes one plugin makes to it are visible to the plugins after it and to
 * the caller. The cast throws InvalidCastException for any plugin that is not an
 * AbstractMobileBillPlugin, and that or any handler exception stops the remaining plugins.
 */
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

namespace Kingdee.BOS.Mobile.Bill
{
    /// <summary>
    /// 重写单据事件方法
    /// </summary>
    public class MobileBillViewPlugInProxy : MobileViewPlugInProxy
    {
        /// <summary>
        /// 添加了操作前触发
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeInvokeBillOperation(BeforeInvokeBillOperationEventArgs e)
        {
            // Plugins run in list order, so an earlier plugin sees the operation arguments before
            // any later one can change them.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                AbstractMobileBillPlugin plugin = (AbstractMobileBillPlugin)this.PlugIns[i];
                plugin.BeforeInvokeBillOperation(e);
            }
        }
        /// <summary>
        /// 添加了操作后触发
        /// </summary>
        /// <param name="e"></param>
        public void FireAfterInvokeBillOperation(AfterInvokeBillOperationEventArgs e)
        {
            // Same dispatch for the after-operation event; a plugin that throws prevents later
            // plugins from being notified.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                AbstractMobileBillPlugin plugin = (AbstractMobileBillPlugin)this.PlugIns[i];
                plugin.AfterInvokeBillOperation(e);
            }
        }

        /// <summary>
        /// 继续PlugIn新增了保存前事件
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeSave(BeforeSaveEventArgs e)
        {
            // Save arguments are shared across plugins, so a later plugin sees any change made to
            // them by an earlier one.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                AbstractMobileBillPlugin plugin = (AbstractMobileBillPlugin)this.PlugIns[i];
                plugin.BeforeSave(e);
            }
        }

        /// <summary>
        /// 继续PlugIn新增了保存后事件
        /// </summary>
        /// <param name="e"></param>
        public void FireAfterSave(AfterSaveEventArgs e)
        {
            // After-save dispatch in list order, passing one shared argument object.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                AbstractMobileBillPlugin plugin = (AbstractMobileBillPlugin)this.PlugIns[i];
                plugin.AfterSave(e);
            }
        }

        /// <summary>
        /// 继续PlugIn新增了提交前事件
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeSubmit(BeforeSubmitEventArgs e)
        {
            // Before-submit handlers all receive the same arguments, one plugin after another.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                AbstractMobileBillPlugin plugin = (AbstractMobileBillPlugin)this.PlugIns[i];
                plugin.BeforeSubmit(e);
            }
        }

        /// <summary>
        /// 继续PlugIn新增了提交后事件
        /// </summary>
        /// <param name="e"></param>
        public void FireAfterSubmit(AfterSubmitEventArgs e)
        {
            // After-submit dispatch; the cast fails for an entry that is not a bill plugin.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                AbstractMobileBillPlugin plugin = (AbstractMobileBillPlugin)this.PlugIns[i];
                plugin.AfterSubmit(e);
            }
        }

        /// <summary>
        /// 继续PlugIn增加一个setStatus操作的结束前操作
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeSetStatus(BeforeSetStatusEventArgs e)
        {
            // Status-change arguments reach each plugin in index order before the status step
            // finishes.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                AbstractMobileBillPlugin plugin = (AbstractMobileBillPlugin)this.PlugIns[i];
                plugin.BeforeSetStatus(e);
            }
        }
        /// <summary>
        /// 继续PlugIn增加一个setStatus操作的结束后操作
        /// </summary>
        /// <param name="e"></param>
        public void FireAfterSetStatus(AfterSetStatusEventArgs e)
        {
            // After-status dispatch over every plugin in the list.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                AbstractMobileBillPlugin plugin = (AbstractMobileBillPlugin)this.PlugIns[i];
                plugin.AfterSetStatus(e);
            }
        }

        /// <summary>
        /// 数据模型发生变化后触发,提供了更新界面当前数据信息的方法
        /// </summary>
        /// <param name="e"></param>
        public void FireDataChanged(DataChangedEventArgs e)
        {
            // Each plugin receives the same DataChangedEventArgs, in the order the plugins are
            // registered.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                AbstractMobileBillPlugin plugin = (AbstractMobileBillPlugin)this.PlugIns[i];
                plugin.DataChanged(e);
            }
        }
    }
}
