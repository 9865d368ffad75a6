namespace Kingdee.BOS.Core.PlugInProxy
{
    using System.Collections.Generic;
    using Kingdee.BOS.Core.DynamicForm;

    /// <summary>
    /// 插件代理通用定义
    /// </summary>
    public interface IPlugInProxy
    {
        /// <summary>
        /// 上下文
        /// </summary>
        Context Ctx { get; set; }

        /// <summary>
        /// 当前视图
        /// </summary>
        IDynamicFormView View { get; set; }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="view">当前视图</param>
        void Initialize(Context ctx, IDynamicFormView view);
    }

    /// <summary>
    /// 插件代理通用定义<T>
    /// </summary>
    public interface IPlugInProxy<T> : IPlugInProxy where T : class
    {
        /// <summary>
        /// 注册的插件列表
        /// </summary>
        List<T> PlugIns { get; }

        /// <summary>
        /// 批量注册插件
        /// </summary>
        /// <param name="list">插件列表</param>
        void RegisterPlugIns(List<T> list, int index = -1);

        /// <summary>
        /// 单个注册插件
        /// </summary>
        /// <param name="plugIn">插件</param>
        void RegisterPlugIn(T plugIn, int index = -1);

        /// <summary>
        /// 移除插件
        /// </summary>
        /// <param name="plugIn">插件</param>
        void RemovePlugIn(T plugIn);
    }
}
