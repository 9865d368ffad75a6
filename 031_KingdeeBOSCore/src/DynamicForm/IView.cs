namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 视图：界面元素的状态（可用、可见等）由样式管理器维护。Every IDynamicFormView is one (057 PlBatchEditPlugIn.FieldLocks.cs reaches
    /// the style manager through it).
    /// </summary>
    public interface IView
    {
        IStyleManager StyleManager { get; }
    }
}
