namespace Kingdee.BOS.WinForm.CommonFilter
{
    /// <summary>
    /// 方案改变事件委派类型
    /// </summary>
    public delegate void SchemeSelectedHandler(object sender, SchemeSelectedEventArgs e);
}
