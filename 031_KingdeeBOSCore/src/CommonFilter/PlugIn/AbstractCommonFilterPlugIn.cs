/*
 * Base class for common-filter plug-ins. It exposes the inherited View and Model through their
 * filter-specific interfaces. Each event hook is virtual and by default passes its own name and
 * arguments to the inherited InvokePluginMethod. Subclasses override only the hooks they need.
 */
using Kingdee.BOS.Core.CommonFilter.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using System;

namespace Kingdee.BOS.Core.CommonFilter.PlugIn
{
    public class AbstractCommonFilterPlugIn : AbstractDynamicFormPlugIn, ICommonFilterModelPlugIn, ICommonFilterViewPlugIn
    {
        #region Property

        /// <summary>
        /// Null when the hosting view does not implement ICommonFilterView, since `as` does not
        /// throw.
        /// </summary>
        public ICommonFilterView CommonFilterView
        {
            get
            {
                return this.View as ICommonFilterView;
            }
        }

        /// <summary>
        /// Null when the model does not implement ICommonFilterModel.
        /// </summary>
        public ICommonFilterModel CommonFilterModel
        {
            get
            {
                return this.Model as ICommonFilterModel;
            }
        }

        #endregion

        #region ICommonFilterModelPlugIn

        /// <summary>
        /// 解析设置聚合服务端逻辑插件
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnParseSetting(OnParseSettingEventArgs e)
        {
            // The string literal repeats the method's name; keep the two in step when renaming.
            this.InvokePluginMethod("OnParseSetting", e);
        }

        /// <summary>
        /// 绘制过滤面板前触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void FireBeforeBindFilterMetadata(EventArgs e)
        {
            this.InvokePluginMethod("FireBeforeBindFilterMetadata", e);
        }

        #endregion

        #region ICommonFilterViewPlugIn

        /// <summary>
        /// 选择方案前触发事件
        /// </summary>
        /// <param name="e"></param>
        public virtual void FireBeforeSelectTreeNodeScheme(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.TreeNodeArgs e)
        {
            // Overrides receive the same TreeNodeArgs instance that this default forwards.
            this.InvokePluginMethod("FireBeforeSelectTreeNodeScheme", e);
        }

        /// <summary>
        /// 过滤条件界面，设置过滤条件里多选下拉框的值list
        /// </summary>
        /// <param name="e"></param>
        public virtual void SetFilterMulSelOrgListIds(OrgListEventArgs e)
        {
            this.InvokePluginMethod("SetFilterMulSelOrgListIds", e);
        }

        #endregion
    }
}
