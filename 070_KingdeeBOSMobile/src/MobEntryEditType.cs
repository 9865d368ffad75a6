namespace Kingdee.BOS.Mobile
{
    /// <summary>
    /// 移动分录的编辑方式（分录外观的EntryEditType；缺省1为行内编辑）
    /// </summary>
    public static class MobEntryEditType
    {
        /// <summary>
        /// 在表单页中编辑分录行
        /// </summary>
        public const int FormPage = 2;
    }
}
