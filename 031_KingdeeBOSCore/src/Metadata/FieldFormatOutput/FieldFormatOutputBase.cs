/*
 * Empty base implementation of IFieldFormatOutput, which DecimalFieldFormatOutput extends.
 */
namespace Kingdee.BOS.Core.Metadata.FieldFormatOutput
{
    public class FieldFormatOutputBase : IFieldFormatOutput
    {
        public FieldFormatOutputBase()
        {
        }
    }
}
