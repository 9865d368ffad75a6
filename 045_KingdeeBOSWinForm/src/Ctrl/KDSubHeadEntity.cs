namespace Kingdee.BOS.WinForm.Ctrl
{
    /// <summary>
    /// 子单据头容器：承载子单据头实体的字段控件（由 KDPanel 扩展）
    /// </summary>
    public class KDSubHeadEntity : KDPanel
    {
    }
}
