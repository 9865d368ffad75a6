using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 移动扩展列表  存储数据项
    /// </summary>
    public class ExpandableListViewItem
    {
        /// <summary>
        /// 行数据
        /// </summary>
        private JSONObject itemData;

        /// <summary>
        /// 行数据
        /// </summary>
        public JSONObject ItemData
        {
            get => itemData;
            set => itemData = value;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ExpandableListViewItem()
        {
            itemData = new JSONObject();
        }
        /// <summary>
        /// 数据行索引
        /// </summary>
        public int RowIndex { get; set; }
        /// <summary>
        /// 数据行 父级行索引
        /// </summary>
        public int ParentRowIndex { get; set; }
        /// <summary>
        /// 设置当前行数据
        /// </summary>
        /// <param name="dataIndex"></param>
        /// <param name="value"></param>
        internal void SetValue(string dataIndex, object value)
        {
            // Keys are stored upper-cased with the invariant culture, so "name" and "NAME" refer
            // to the same entry and the later write wins.
            itemData.Put(dataIndex.ToUpperInvariant(), value);
        }
    }
}
