namespace IxbeNo.Core.SCM.Mobile
{
    /// <summary>
    /// 移动端筛选项
    /// </summary>
    public class MobSalFilterItem
    {
        /// <summary>
        /// 筛选键
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// 筛选对应的值
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked { get; set; }
        /// <summary>
        /// Empty key and value, unchecked, so a new item renders as a blank, unselected option.
        /// </summary>
        public MobSalFilterItem()
        {
            this.Key = string.Empty;
            this.Value = string.Empty;
            this.IsChecked = false;
        }
    }
}
