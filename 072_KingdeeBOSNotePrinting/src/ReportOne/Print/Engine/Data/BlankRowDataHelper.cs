/*
 * Stands in for the row helper on padding rows that fill out a grid page without data. It answers
 * every field read with a fixed value and never reads any row.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data
{
    /// <summary>
    /// 空白行数据帮助类，
    /// 3.0版本中对WpDataGridRow设定数据源后，不足一页的空白行直接取空白行的数据帮助类，
    /// 也就是获取数据时不向下取，设置一个特殊的对象，外面拿到这个对象后直接不取赋值
    /// </summary>
    public class BlankRowDataHelper: AbstractDataHelper
    {
        /// <summary>
        /// A shared marker returned for every plain field read, so a caller can recognise a padding
        /// row by this object.
        /// </summary>
        public static object EMPTY = string.Empty;

        public BlankRowDataHelper(IDataHelper source):base(source) {

        }

        public override object GetFieldValue(string ds, string field)
        {
            return EMPTY;
        }


        public override object GetFieldValueHandler(string ds, string field, IWidgetFieldOutPut outputObj)
        {
            // The output object is never consulted, so no formatting is applied to padding rows.
            return string.Empty;
        }
    }
}
