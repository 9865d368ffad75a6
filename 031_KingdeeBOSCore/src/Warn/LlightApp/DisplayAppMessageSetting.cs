namespace Kingdee.BOS.Core.Warn.LlightApp
{
    /// <summary>
    /// One display item the user can switch on or off; AppSettingId ties it to a light app setting
    /// entry.
    /// </summary>
    public class DisplayAppMessageSetting
    {
        /// <summary>
        /// 显示项名称 
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 是否启用
        /// </summary>
        public bool IsEnable { get; set; }
        /// <summary>
        /// 对应的轻应用设置项Id。
        /// </summary>
        public int AppSettingId { get; set; }

    }
}
