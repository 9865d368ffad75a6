namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 分录块粘贴后事件参数
    /// </summary>
    public class EntityBlockPastingEventArgs
    {
        /// <summary>
        /// 是否取消粘贴(True:是 False:否)
        /// </summary>
        public bool Cancel { get; set; }
        /// <summary>
        /// 开始粘贴分录Key
        /// </summary>
        public string StartKey { get; set; }
        /// <summary>
        /// 开始粘贴行号
        /// </summary>
        public int StartRow { get; set; }
        /// <summary>
        /// 所粘贴的内容
        /// </summary>
        public string BlockValue { get; set; }

        /// <summary>
        /// 分录块粘贴后事件参数构造函数
        /// </summary>
        /// <param name="startKey">开始粘贴分录Key</param>
        /// <param name="startRow">开始粘贴行号</param>
        /// <param name="blockValue">所粘贴的内容</param>
        public EntityBlockPastingEventArgs(string startKey, int startRow, string blockValue)
        {
            // Cancel is not set here, so it starts as false. A handler must set it to true to stop
            // the paste.
            this.StartKey = startKey;
            this.StartRow = startRow;
            // The pasted content is stored as given. Its format depends on the caller.
            this.BlockValue = blockValue;
        }
    }
}
