/*
 * Describes a status tracker bar and its list of items. CreateControl sends the current item index
 * and serializes each item through its own ToJson, in list order, into the data array.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.JSON;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Objects.ControlDataObject;


namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    /// <summary>
    /// 状态跟踪条,客户端动态表单上展现的控件
    /// </summary>
    [Serializable]
    public class StatusTrackerAppearance : PanelAppearance
    {
        /// <summary>
        /// 状态跟踪条的面板构造方法
        /// </summary>
        public StatusTrackerAppearance() : this("") { }

        /// 状态跟踪条的数据集合
        private List<StatusTrackerItem> _items = new List<StatusTrackerItem>();

        /// <summary>
        /// 状态跟踪条的控件外观构造方法
        /// </summary>
        /// <param name="key">状态跟踪条控件外观Id</param>
        public StatusTrackerAppearance(string key) : base(key)
        {
            ElementType = 97;
        }

        /// <summary>
        /// 控件类型标识
        /// </summary>
        [SimpleProperty]
        [DefaultValue(97)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        /// <summary>
        /// 状态跟踪条控件包含数据项集合
        /// </summary>
        [CollectionProperty]
        public virtual List<StatusTrackerItem> StatusItems
        {
            // StatusItems reads and writes the same backing list that CreateControl walks, so a
            // list assigned here is the one emitted. The list starts out empty.
            get { return _items; }
            set { _items = value; }
        }

        /// <summary>
        /// 当前选中项
        /// </summary>
        [SimpleProperty]
        public int CurrItemIndex { get; set; }

        /// <summary>
        /// 生成客户端动态绑定的控件
        /// </summary>
        /// <returns>动态绑定客户端的控件</returns>
        public override JSONObject CreateControl()
        {
            JSONObject control = base.CreateControl();
            //控件类型为客户端[kdstatustracker]
            control.Put("xtype", "kdstatustracker");
            // The index is sent as stored, without being checked against the number of items.
            control.Put("index", CurrItemIndex);

            //显示状态跟踪条的数据内容
            JSONArray arrayData = new JSONArray();
            // A null list assigned through the setter would throw here; an empty list sends an
            // empty data array.
            foreach (StatusTrackerItem item in _items)
            {
                arrayData.Add(item.ToJson());
            }
            control.Put("data", arrayData);
            return control;
        }
    }
}
