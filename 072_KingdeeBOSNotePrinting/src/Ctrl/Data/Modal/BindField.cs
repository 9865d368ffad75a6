/*
 * Wraps a single Field for binding. Its text form comes from the wrapped Field's ToString, or is
 * the literal "Invalid" when no field has been set.
 */
using System;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Data
{
    /// <summary>
    /// 数据域对象
    /// </summary>
    public class BindField : IBindField
    {
        private Field _field;

        public void SetField(Field field)
        {
            this._field = field;
        }

        public Field GetField()
        {
            return _field;
        }

        override public String ToString()
        {
            if (_field != null)
            {
                return _field.ToString();
            }
            else
            {
                return "Invalid";
            }
        }
    }
}
