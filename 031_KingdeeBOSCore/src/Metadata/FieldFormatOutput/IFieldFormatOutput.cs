namespace Kingdee.BOS.Core.Metadata.FieldFormatOutput
{
    /// <summary>
    /// 字段值的格式化输出
    /// </summary>
    public interface IFieldFormatOutput
    {
    }
}
