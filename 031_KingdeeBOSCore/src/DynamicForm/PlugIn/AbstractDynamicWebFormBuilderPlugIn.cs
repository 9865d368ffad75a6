/*
 * Base class for form-builder plug-ins. A host first calls SetContext to store the context, form
 * metadata, layout and optional parent view, then raises the build events. Each event method
 * forwards its own name and argument to InvokePluginMethod and discards the result. Here
 * InvokePluginMethod returns null, so a subclass that overrides nothing reacts to no event. A
 * subclass either overrides the event methods themselves or overrides the dispatcher to route
 * calls by name.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn {
    /// <summary>
    /// 动态界面中的界面元素的插件的实现抽像类
    /// </summary>
    public abstract class AbstractDynamicWebFormBuilderPlugIn : IDynamicWebFormBuilderPlugIn {
        /// <summary>
        /// 元数据
        /// </summary>
        public virtual FormMetadata FormMetadata {
            get;
            private set;
        }

        /// <summary>
        /// 布局信息
        /// </summary>
        public virtual LayoutInfo LayoutInfo {
            get;
            private set;
        }

        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context {
            get;
            private set;
        }
        /// <summary>
        /// 父界面
        /// </summary>
        public IDynamicFormView ParentPageView {
            get;
            set;
        }

        /// <summary>
        /// 设置上下文
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formMetadata">元数据</param>
        /// <param name="layoutInfo">布局信息</param>
        public void SetContext(Context ctx, FormMetadata formMetadata, LayoutInfo layoutInfo) {
            // Passes null as the parent view, so after this overload ParentPageView is null even
            // if it was set earlier.
            this.SetContext(ctx, formMetadata, layoutInfo, null);
        }

        /// <summary>
        /// 设置上下文
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formMetadata">元数据</param>
        /// <param name="layoutInfo">布局信息</param>
        /// <param name="parentPageView">父窗体</param>
        public void SetContext(Context ctx, FormMetadata formMetadata, LayoutInfo layoutInfo, IDynamicFormView parentPageView) {
            // Context, FormMetadata and LayoutInfo have private setters, and the shown code sets
            // them only here. They stay null until this method runs.
            this.Context = ctx;
            this.FormMetadata = formMetadata;
            this.ParentPageView = parentPageView;
            this.LayoutInfo = layoutInfo;
        }

        #region IDynamicWebFormBuilderPlugIn Members

        /// <summary>
        /// The string passed here is the name the dispatcher looks up, so renaming it changes which
        /// handler in a subclass receives the event.
        /// </summary>
        public virtual void CreateControl(CreateControlEventArgs e) {
            InvokePluginMethod("CreateControl", e);
        }

        /// <summary>
        /// 主菜单
        /// </summary>
        public virtual void CreateMainMenu(Metadata.BarElement.BarDataManager bar) {
            // Unlike the other events, this one passes the bar data manager itself rather than an
            // event-args object.
            InvokePluginMethod("CreateMainMenu", bar);
        }

        /// <summary>
        /// 初始化布局
        /// </summary>
        public virtual void OnInitializeLayoutInfo(OnInitializeLayoutInfoEventArgs e) {
            InvokePluginMethod("OnInitializeLayoutInfo", e);
        }

        /// <summary>
        /// 加载界面之前
        /// </summary>
        public virtual void BeforeCreateControls(BeforeCreateControlsEventArgs e) {
            InvokePluginMethod("BeforeCreateControls", e);
        }

        /// <summary>
        /// 加载界面之后
        /// </summary>
        public virtual void AfterCreateControls(AfterCreateControlsEventArgs e) {
            InvokePluginMethod("AfterCreateControls", e);
        }

        /// <summary>
        /// 主菜单初始化之后
        /// </summary>
        public virtual void AfterCreateMainMenu(CreateControlEventArgs e) {
            InvokePluginMethod("AfterCreateMainMenu", e);
        }
        #endregion

        #region 抽象方法
        /// <summary>
        /// 调用插件方法(无参数)
        /// </summary>
        /// <param name="name">方法名</param>
        /// <returns>返回方法返回结果对象</returns>
        protected virtual object InvokePluginMethod(string name) {
            // The default dispatch does nothing and returns null. No event method in this class
            // calls the parameterless overload.
            return null;
        }

        /// <summary>
        /// 调用插件方法(有参数)
        /// </summary>
        /// <param name="name">方法名</param>
        /// <param name="args">参数</param>
        /// <returns>返回方法返回结果对象</returns>
        protected virtual object InvokePluginMethod(string name, object args) {
            return null;
        }
        #endregion
    }
}
