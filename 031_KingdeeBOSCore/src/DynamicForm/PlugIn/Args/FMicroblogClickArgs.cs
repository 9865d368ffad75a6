namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 微博点击事件参数
    /// </summary>
    public class FMicroBlogClickArgs
    {
       
        /// <summary>
        /// The parameterless constructor leaves Key null and Row 0; Url is set by no constructor.
        /// </summary>
        public FMicroBlogClickArgs() {}

        public FMicroBlogClickArgs(string key, int row)
            : this()
        {
            this.Key = key;
            this.Row = row;
        }

        /// <summary>
        /// 是否拦截事件
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// 微博点击行号
        /// </summary>
        public int Row { get; set; }
        /// <summary>
        /// url地址
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 微博编码
        /// </summary>
        public string Key { get; set; }
    }
}
