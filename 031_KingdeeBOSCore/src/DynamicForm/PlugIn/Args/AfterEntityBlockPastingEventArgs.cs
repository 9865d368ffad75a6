namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 分录块粘贴完成后事件参数
    /// </summary>
    public class AfterEntityBlockPastingEventArgs
    {
        /// <summary>
        /// 分录块粘贴完成后事件参数构造函数
        /// </summary>
        /// <param name="startKey">开始粘贴的字段Key</param>
        /// <param name="blockValue">所粘贴的内容</param>
        public AfterEntityBlockPastingEventArgs(string startKey, string blockValue)
        {
            this.StartKey = startKey;
            this.BlockValue = blockValue;
        }

        /// <summary>
        /// 开始粘贴的字段Key
        /// </summary>
        public string StartKey { get; private set; }

        /// <summary>
        /// 所粘贴的内容
        /// </summary>
        public string BlockValue { get; private set; }
    }
}
