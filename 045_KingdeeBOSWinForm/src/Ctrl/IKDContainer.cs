namespace Kingdee.BOS.WinForm.Ctrl
{
    /// <summary>
    /// 容器控件标记：界面构建时，其配置中的子控件直接加到该控件上（见 ExtUIBuilder.CreateControl）
    /// </summary>
    public interface IKDContainer
    {
    }
}
