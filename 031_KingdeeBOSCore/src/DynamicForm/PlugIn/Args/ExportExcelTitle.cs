namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 导出Excel的列标题
    /// </summary>
    public class ExportExcelTitle
    {
        /// <param name="key">列（字段）标识</param>
        /// <param name="title">列标题</param>
        public ExportExcelTitle(string key, string title)
        {
            this.Key = key;
            this.Title = title;
        }

        /// <summary>
        /// 列（字段）标识
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// 列标题
        /// </summary>
        public string Title { get; set; }
    }
}
