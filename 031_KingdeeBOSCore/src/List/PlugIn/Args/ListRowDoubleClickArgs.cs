namespace Kingdee.BOS.Core.List.PlugIn.Args
{
    /// <summary>
    /// List的RowDoubleClick事件的参数。
    /// </summary>
    public class ListRowDoubleClickArgs : AbstractListArgs
    {
        /// <summary>
        /// 行主键。注：序时簿中都为Key，树形结构为Id
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// 行号
        /// </summary>
        public int Row { get; private set; }

        /// <summary>
        /// 点击的列KEY
        /// </summary>
        public string ColKey { get; set; }

        /// <summary>
        /// 对双击事件进行反馈时，是否取消双击动作
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="row">行号</param>
        public ListRowDoubleClickArgs(string key, int row)
        {
            // Key and Row are set only here; the parameterless constructor leaves them null and 0.
            this.Key = key;
            this.Row = row;
        }

        /// <summary>
        /// Leaves Key null and Row 0.
        /// </summary>
        public ListRowDoubleClickArgs() { }

    }
}
