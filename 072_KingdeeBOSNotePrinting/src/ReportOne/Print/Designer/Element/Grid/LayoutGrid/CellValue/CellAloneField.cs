/*
 * A cell value that binds a cell to one field of a named data source, reports cell type 21 and
 * draws the field's own draw string. It is invalid when the data source name is null or empty, the
 * field is missing, or the field name is empty. Equality and hashing use both the data source name
 * and the field, so two instances bound to the same pair compare equal.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid.CellValue
{
    public class CellAloneField : ICellValue, IBindDataSource, IBindField
    {
        public const int CELL_AloneField = 21;

        string _ds;
        Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field _field;

        /// <summary>
        /// Builds the Field from name and alias, then hands it to the other overload.
        /// </summary>
        public static CellAloneField create(string ds, string name, string alias)
        {
            return create(ds, ReportOne.Common.Data.Field.ValueOf(name, alias));
        }

        public static CellAloneField create(string ds, Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field field)
        {
            CellAloneField CellAloneField = new CellAloneField();
            CellAloneField.SetDs(ds);
            CellAloneField.SetField(field);

            return CellAloneField;
        }

        public void SetDs(string ds)
        {
            _ds = ds;
        }

        public string GetDs()
        {
            return _ds;
        }

        public void SetField(Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field mf)
        {
            _field = mf;
        }

        public Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field GetField()
        {
            return _field;
        }

        public int getCellType()
        {
            return CELL_AloneField;
        }

        /// <summary>
        /// Returns an empty string when no field is bound instead of failing.
        /// </summary>
        public string getDrawString()
        {

            if (_field == null)
                return "";


            return _field.ToDrawString();
        }

        public bool isInvalid()
        {
            return string.IsNullOrEmpty(this.GetDs()) || this._field == null || string.IsNullOrEmpty(this._field.Name);
        }

        public override bool Equals(object obj)
        {
            if (obj is CellAloneField)
            {
                CellAloneField afc = (CellAloneField)obj;
                // Data source names are compared as string values with ==, so two null names
                // match; the fields go through the static Equals call.
                if (this.GetDs() == afc.GetDs() && ReportOne.Common.Data.Field.Equals(this.GetField(), afc.GetField()))
                {
                    return true;
                }
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Example: a null data source and a null field give 0. Otherwise the data source hash
            // is multiplied by 27 and the field hash is added, which uses the same two parts that
            // Equals compares.
            int hashCode = this.GetDs() == null ? 0 : this.GetDs().GetHashCode();
            hashCode = hashCode * 27 + (this.GetField() == null ? 0 : this.GetField().GetHashCode());
            return hashCode;

        }

        /// <summary>
        /// Every type name is accepted, and SetSupportedTypes keeps nothing.
        /// </summary>
        public bool IsTypeSupport(string typeName)
        {
            return true;
        }

        public void SetSupportedTypes(string[] typeNames)
        {
        }
    }
}
