namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 绑定到数据实体的字段（查询字段 SelectField.Field 的类型）
    /// </summary>
    public interface IDataEntityField
    {
    }
}
