/*
 * Pairs a list item type that adds an isadd string to the base ListViewItem with a list control
 * whose SetItems passes a typed list of those items to the inherited SetValue.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Mobile.Metadata.ControlElement
{
    /// <summary>
    /// 移动端单行开单列表页
    /// </summary>
    public class ListEditViewItem : Kingdee.BOS.Core.Metadata.ListViewItem
    {
        /// <summary>
        /// 是否可新增
        /// </summary>
        public String isadd { get; set; }
    }

    /// <summary>
    /// 移动端单行开单列表页
    /// </summary>
    [Serializable]
    public class ListEditView : Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.ListView
    {
        /// <summary>
        /// 设置所有项目
        /// </summary>
        /// <param name="items"></param>
        public void SetItems(List<ListEditViewItem> items)
        {
            // The list object itself is handed on with no copy made here. What happens for null or
            // an empty list is left to the base SetValue.
            this.SetValue(items);
        }
    }
}
