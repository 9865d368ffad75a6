namespace Kingdee.BOS.Core.CommonFilter.PlugIn
{
    /// <summary>
    /// 筛选settiing 配置转换为jskObj 等
    /// </summary>
    public interface ICommonFilterModelPlugIn
    {
        /// <summary>
        /// 定制内置筛选settiing和field 的对象，settiing 转换为jskObj 等
        /// </summary>
        /// <param name="e"></param>
        void OnParseSetting(Args.OnParseSettingEventArgs e);
    }
}
