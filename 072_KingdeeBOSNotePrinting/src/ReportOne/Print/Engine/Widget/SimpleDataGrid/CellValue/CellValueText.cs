/*
 * Static-text cell value (kind 1) that only stores a string; the no-argument constructor leaves it
 * null until setValue is called.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.CellValue
{
    /// <summary>
    /// 静态文本
    /// </summary>
    public class CellValueText : ACellValue
    {
		private string _value;

		public CellValueText()
			: base(ACellValue.STRING)
		{
		}

		public CellValueText(string value)
			: this()
		{
			setValue(value);
		}

        public void setValue(string value)
        {
            _value = value;
        }

        public string getValue()
        {
            return _value;
        }
	}
}
