/*
 * Holds the rows of a mobile expandable list in two lists, group rows and child rows, each item
 * carrying a JSON object of values. A row must first be registered with
 * CreateNewExpandableListItem and only then filled through SetValue, which throws if the row is
 * missing. Both methods send a row to the group list when parentRowIndex is zero or negative and
 * to the child list otherwise. Once a list holds more than one item, its getter returns a copy
 * sorted by RowIndex, but with zero or one item it returns the stored list itself.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 移动扩展列表 数据存储类
    /// </summary>
    public class ExpandableListViewData
    {
        /// <summary>
        /// 分组数据
        /// </summary>
        private List<ExpandableListViewItem> groupDatas;
        /// <summary>
        /// 子级数据
        /// </summary>
        private List<ExpandableListViewItem> childDatas;
        /// <summary>
        /// 分组数据
        /// </summary>
        public List<ExpandableListViewItem> GroupDatas => groupDatas?.Count > 1
                    ? groupDatas.OrderBy(p => p.RowIndex).ToList() : groupDatas;
        /// <summary>
        /// 子级数据
        /// </summary>
        public List<ExpandableListViewItem> ChildDatas => childDatas?.Count > 1
                    ? childDatas.OrderBy(p => p.RowIndex).ToList() : childDatas;
        /// <summary>
        /// 构造函数
        /// </summary>
        public ExpandableListViewData()
        {
            groupDatas = new List<ExpandableListViewItem>();
            childDatas = new List<ExpandableListViewItem>();
        }
        /// <summary>
        /// 创建新的 组数据 项
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="parentRowIndex"></param>
        public void CreateNewExpandableListItem(int rowIndex, int parentRowIndex)
        {
            // 分组
            var isGroupRowIndex = parentRowIndex <= 0;
            // RowIndex is unique per list only, so (2, 0) and (2, 5) create two separate items,
            // one group and one child.
            if (isGroupRowIndex)
            {
                // 分组存在数据,则返回
                var item = groupDatas.FirstOrDefault(p => p.RowIndex == rowIndex);
                if (item != null && item != null) return;
            }
            else
            {
                // 子级存在数据,则返回
                var item = childDatas.FirstOrDefault(p => p.RowIndex == rowIndex);
                if (item != null && item != null) return;
            }
            // The parent index is stored as given: a child created with (7, 3) keeps
            // ParentRowIndex 3 and a group created with (1, -1) keeps -1.
            var listViewItem = new ExpandableListViewItem();
            listViewItem.RowIndex = rowIndex;
            listViewItem.ParentRowIndex = parentRowIndex;
            if (isGroupRowIndex)
                groupDatas.Add(listViewItem);
            else
                childDatas.Add(listViewItem);
        }
        /// <summary>
        /// 设置移动扩展列表的存储数据
        /// 如果是生成列表项值得时候需要传入parentRowIndex = -1的值，与第一步创建的列表项对应
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="rowIndex"></param>
        /// <param name="parentRowIndex"></param>
        public void SetValue(string key, object value, int rowIndex, int parentRowIndex = -1)
        {
            // 分组
            var isGroupRowIndex = parentRowIndex <= 0;
            ExpandableListViewItem listViewItem = new ExpandableListViewItem();
            // Only the sign of parentRowIndex matters here, and it is not compared with the stored
            // ParentRowIndex, so SetValue(key, v, 7, 99) still reaches the child created with (7,
            // 3).
            if (isGroupRowIndex)
            {
                var item = groupDatas.FirstOrDefault(p => p.RowIndex == rowIndex);
                // A row that was never created, or that is looked up in the wrong list (a child
                // row with the default parentRowIndex of -1), raises a localized business
                // exception.
                if (item == null || item == null)
                    throw new KDBusinessException("",
                        ResManager.LoadKDString("移动扩展列表赋值出错：当前节点不存在！", "002024030028307", SubSystemType.BOS));
                listViewItem = item;
            }
            else
            {
                var item = childDatas.FirstOrDefault(p => p.RowIndex == rowIndex);
                if (item == null || item == null)
                    throw new KDBusinessException("",
                        ResManager.LoadKDString("移动扩展列表赋值出错：当前节点不存在！", "002024030028307", SubSystemType.BOS));
                listViewItem = item;
            }
            // The item upper-cases the key, so "name" and "NAME" write the same entry and the
            // later value wins.
            listViewItem.SetValue(key, value);
        }
    }
}
