/*
 * Declares a contract for writing and reading a field's value, plus an enum naming three forms a
 * base-data value may take: Number, PkId or DynamicObject.
 */
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.SyveDor;


namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.ValueBinding
{
    public enum BaseDataFieldValueType
    {
        Number = 0,
        PkId = 1,
        DynamicObject = 2
    }

    public interface IValueBinding
    {
        void SetValue(Field field, object val);
        object GetValue(Field field);
    }
}
