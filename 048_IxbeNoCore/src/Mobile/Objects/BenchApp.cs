namespace IxbeNo.Core.Mobile.Objects
{
    /// <summary>
    /// 工作台应用
    /// </summary>
    public class BenchApp
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public BenchApp()
        {
            // Text fields start empty rather than null, so serialising or concatenating a new app
            // never meets a null string.
            AppId = string.Empty;
            AppName = string.Empty;
            Logo = string.Empty;
        }

        /// <summary>
        /// 应用ID
        /// </summary>
        public string AppId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string AppName { get; set; }

        /// <summary>
        /// 移动端应用类型
        /// </summary>
        public int AppType { get; set; }

        /// <summary>
        /// Logo Url地址
        /// </summary>
        public string Logo { get; set; }
    }
}
