/*
 * Represents a dynamic-column cell value: the constructors always set the base type code to
 * DYNAMIC. The field string is stored exactly as given, null included, and getField returns it
 * unchanged.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.CellValue
{
    public class CellValueDynamicField : ACellValue
    {
        private string _field;

        public CellValueDynamicField() : base(ACellValue.DYNAMIC)
        {
        }
        public CellValueDynamicField(string field) : this()
        {
            setField(field);
        }

        /// <summary>
        /// 设置字段值
        /// </summary>
        /// <param name="f">字段</param>
        public void setField(string f)
        {
            _field = f;
        }

        /// <summary>
        /// 返回字段值
        /// </summary>
        public string getField()
        {
            return _field;
        }
    }
}
