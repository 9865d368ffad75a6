namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args {
    /// <summary>
    /// F1点击事件参数
    /// </summary>
    public class F1ClickArgs {
        /// <summary>
        /// 帮助文档对象标识
        /// </summary>
        public string HelpContextId { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="helpContextId">帮助文件对象标识</param>
        public F1ClickArgs(string helpContextId) {
            // Cancel starts false, so the F1 help action goes ahead unless a handler cancels it.
            this.HelpContextId = helpContextId;
            this.Cancel = false;
        }

        /// <summary>
        /// 是否取消
        /// </summary>
        public bool Cancel {
            get;
            set;
        }
    }
}
