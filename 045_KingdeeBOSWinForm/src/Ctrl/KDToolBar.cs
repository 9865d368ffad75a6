namespace Kingdee.BOS.WinForm.Ctrl
{
    /// <summary>
    /// 工具栏容器（由 KDPanel 扩展，子控件直接加在其上）
    /// </summary>
    public class KDToolBar : KDPanel
    {
    }
}
