using System;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue
{
    /// <summary>
    /// A dynamic field bound to a grid cell (a field whose columns are made at print time); drawn
    /// as "[alias]".
    /// </summary>
    [Serializable]
    public class DynamicField : Field, IFieldValue
    {
        public static DynamicField create(string name, string alias = null)
        {
            return new DynamicField { Name = name, Alias = alias };
        }

        /// <summary>The dynamic field of a data field (its name and alias).</summary>
        public static DynamicField create(Field field)
        {
            return field == null ? null : create(field.Name, field.Alias);
        }

        public int getCellType() { return CellValueType.DYNAMIC_FIELD; }

        public bool isInvalid() { return string.IsNullOrEmpty(this.Name); }

        public string getDrawString()
        {
            return "[" + (string.IsNullOrEmpty(this.Alias) ? this.Name : this.Alias) + "]";
        }

        public string GetFieldKey() { return this.Name; }
    }
}
