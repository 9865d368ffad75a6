/*
 * Carries the key, row and value of a clicked field label. A handler may set Cancel or
 * PermissionFormId, or fill the list filter.
 */
using Kingdee.BOS.Core.CommonFilter;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 弹性域文本框Label点击事件参数
    /// </summary>
    public class FieldLabelClickArgs
    {
        public string Key { get; set; }

        public int Row { get; set; }

        public object Value { get; set; }

        public bool Cancel { get; set; }

        public FieldLabelClickArgs(string key, int row, object value)
        {
            ListFilterParameter = new ListRegularFilterParameter();
            this.Key = key;
            this.Row = row;
            this.Value = value;
        }
        /// <summary>
        /// Never null after construction, because the constructor creates a fresh
        /// ListRegularFilterParameter. The private setter means handlers change its contents rather
        /// than replace it.
        /// </summary>
        public IRegularFilterParameter ListFilterParameter { get; private set; }

        /// <summary>
        /// 辅助资料文本框Label点击后打开的列表的标识(暂时只针对辅助资料动态对象有效)
        /// </summary>
        public string PermissionFormId { get; set; }

    }
}
