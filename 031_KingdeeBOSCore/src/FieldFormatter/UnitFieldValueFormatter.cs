using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.FieldFormatter
{
    /// <summary>
    /// 计量单位字段值格式化
    /// </summary>
    public class UnitFieldValueFormatter : BaseFieldValueFormatter
    {
    }
}
