using System;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Data
{
    /// <summary>
    /// The field an element is bound to.
    /// </summary>
    public interface IBindField
    {
        Field GetField();
        void SetField(Field field);
    }
}
