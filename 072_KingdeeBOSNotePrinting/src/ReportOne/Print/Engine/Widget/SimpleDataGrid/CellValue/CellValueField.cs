/*
 * Field-type cell value (kind 2) that only stores a data-source field name; the no-argument
 * constructor leaves it null until setField is called.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.CellValue
{
    /// <summary>
    /// 字段型
    /// </summary>
    public class CellValueField : ACellValue
    {
		private string _field;

		public CellValueField()
			: base(ACellValue.FIELD)
		{
		}

		public CellValueField(string field)
			: this()
		{
			setField(field);
		}

        public void setField(string f)
        {
            _field = f;
        }

        public string getField()
        {
            return _field;
        }
    }
}
