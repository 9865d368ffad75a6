using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.FieldFormatter
{
    /// <summary>
    /// 项目类别字段值格式化
    /// </summary>
    public class ItemClassTypeFieldValueFormatter : ComboFieldValueFormatter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ItemClassTypeFieldValueFormatter"/> class.
        /// </summary>
        public ItemClassTypeFieldValueFormatter()
            : base()
        {

        }
    }
}
