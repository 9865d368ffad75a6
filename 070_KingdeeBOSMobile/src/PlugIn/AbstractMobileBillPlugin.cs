/*
 * Base bill plug-in for mobile forms. Each lifecycle hook covers one step: operation invocation,
 * save, submit or status change. Each hook forwards its event args to InvokePluginMethod under a
 * name string equal to the hook's own name. A subclass that overrides InvokePluginMethod, as
 * PythonMobileBillPlugIn does, therefore receives every hook by name. A subclass that overrides a
 * hook without calling base stops the forwarding for that hook. Before and After hooks are
 * separate calls, and this class keeps no state between them.
 */
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Mobile.Bill;
using Kingdee.BOS.Mobile.PlugIn.Args;

namespace Kingdee.BOS.Mobile.PlugIn
{
    /// <summary>
    /// 定义移动单据插件
    /// </summary>
    public class AbstractMobileBillPlugin : AbstractMobilePlugin, IMobileBillModelPlugin, IMobileBillViewPlugin
    {
        /// <summary>
        /// 视图相关数据
        /// </summary>
        public new IMobileBillView View
        {
            // Hides the base View with an explicit cast. A base view of any other type throws
            // InvalidCastException when read, while null passes through as null.
            get { return (IMobileBillView)base.View; }
        }

        /// <summary>
        /// 操作执行前
        /// </summary>
        /// <param name="e">事件</param>
        public virtual void BeforeInvokeBillOperation(BeforeInvokeBillOperationEventArgs e)
        {
            // The string literal, not the C# method name, is what gets forwarded, so renaming the
            // method leaves the forwarded name unchanged.
            InvokePluginMethod("BeforeInvokeBillOperation", e);
        }
        /// <summary>
        /// 操作执行后
        /// </summary>
        /// <param name="e">事件</param>
        public virtual void AfterInvokeBillOperation(AfterInvokeBillOperationEventArgs e)
        {
            InvokePluginMethod("AfterInvokeBillOperation", e);
        }
        /// <summary>
        /// 保存之前
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeSave(BeforeSaveEventArgs e)
        {
            InvokePluginMethod("BeforeSave", e);
        }
        /// <summary>
        /// 保存之后
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterSave(AfterSaveEventArgs e)
        {
            // The caller's own args object is passed on, so changes a handler makes to it are
            // visible to the caller after the call returns.
            InvokePluginMethod("AfterSave", e);
        }
        /// <summary>
        /// 提交之前
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeSubmit(BeforeSubmitEventArgs e)
        {
            InvokePluginMethod("BeforeSubmit", e);
        }
        /// <summary>
        /// 提交之后
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterSubmit(AfterSubmitEventArgs e)
        {
            InvokePluginMethod("AfterSubmit", e);
        }
        /// <summary>
        /// 设置状态前
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeSetStatus(BeforeSetStatusEventArgs e)
        {
            InvokePluginMethod("BeforeSetStatus", e);
        }
        /// <summary>
        /// 设置状态成功之后（可以根据Success来判断成功状态）
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterSetStatus(AfterSetStatusEventArgs e)
        {
            InvokePluginMethod("AfterSetStatus", e);
        }
    }
}
