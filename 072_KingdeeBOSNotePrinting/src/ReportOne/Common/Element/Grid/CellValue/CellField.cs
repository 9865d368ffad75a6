using System;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue
{
    /// <summary>
    /// A data field bound to a grid cell (its Name is the field key "dataSource.field"); drawn as
    /// "[alias]" (the name when there is no alias).
    /// </summary>
    [Serializable]
    public class CellField : Field, IFieldValue
    {
        public static CellField create(string name, string alias = null)
        {
            return new CellField { Name = name, Alias = alias };
        }

        /// <summary>
        /// The cell field of a data field (its name, alias and field metadata).
        /// </summary>
        public static CellField create(Field field)
        {
            return new CellField { Name = field.Name, Alias = field.Alias, FieldObject = field.FieldObject };
        }

        public virtual int getCellType() { return CellValueType.FIELD; }

        public bool isInvalid() { return string.IsNullOrEmpty(this.Name); }

        public string getDrawString()
        {
            return "[" + (string.IsNullOrEmpty(this.Alias) ? this.Name : this.Alias) + "]";
        }

        public string GetFieldKey() { return this.Name; }
    }
}
