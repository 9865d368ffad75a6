using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.FieldFormatter
{
    /// <summary>
    /// 私有下拉列表字段值格式化
    /// </summary>
    public class PrivateComboFieldValueFormatter : ComboFieldValueFormatter
    {
          /// <summary>
        /// Initializes a new instance of the <see cref="PrivateComboFieldValueFormatter"/> class.
        /// </summary>
        public PrivateComboFieldValueFormatter()
            : base()
        {

        }
    }
}
