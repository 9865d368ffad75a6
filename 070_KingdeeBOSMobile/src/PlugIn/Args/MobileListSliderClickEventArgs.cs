/*
 * Event data for a click on a slider button inside a list row: the entity key, the button key and
 * the row. The constructor assigns all three once.
 */
using System;

namespace Kingdee.BOS.Mobile.PlugIn.Args
{
    /// <summary>
    /// 列表字段滑动事件参数
    /// </summary>
    public class MobileListSliderClickEventArgs : EventArgs
    {
        /// <summary>
        /// 实体key
        /// </summary>
        public string EntryKey { get; private set; }
        /// <summary>
        /// 按钮key
        /// </summary>
        public string Key { get; private set; }
        /// <summary>
        /// 当前行
        /// </summary>
        public int Row { get; private set; }

        /// <summary>
        /// The row is stored unchecked, so it can be any int, including negative values.
        /// </summary>
        public MobileListSliderClickEventArgs(string entryKey, string key, int row)
        {
            this.EntryKey = entryKey;
            this.Key = key;
            this.Row = row;
        }
    }
}
