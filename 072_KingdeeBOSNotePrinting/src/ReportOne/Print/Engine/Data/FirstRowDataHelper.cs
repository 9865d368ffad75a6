/*
 * Reads values from row 0 of a data source and then puts the cursor back where it was, so
 * first-row output can be produced without disturbing the current row.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using System.Data;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data
{
    /// <summary>
    /// 首行数据帮助类
    /// 用于替换正常的数据帮助类，替换后正常数据帮助类走首行的取数方式
    /// </summary>
    public class FirstRowDataHelper : AbstractDataHelper
    {
        IDataHelper helper;
        public FirstRowDataHelper(IDataHelper srcHelper) : base(srcHelper) {
            helper = srcHelper;
        }

        public override object GetFieldValue(string ds, string field)
        {
            // Example: a cursor on row 7 moves to 0 for the read and back to 7 in finally, even
            // when the read throws.
            int orginPos = helper.GetCurrentPositon(ds);

            try
            {
                helper.MoveCursor(ds, 0);
                return helper.GetFieldValue(ds, field);
            }
            finally
            {
                helper.MoveCursor(ds, orginPos);
            }
        }
        public override object GetFieldValueHandler(string ds, string field, IWidgetFieldOutPut outputObj)
        {
            // Goes straight to the wrapped helper's inner handler, so that helper's outer
            // GetFieldValueHandler is never entered.
            return GetFieldValueHandlerInner(ds, field, outputObj);
        }

        public override object GetFieldValueHandlerInner(string ds, string field, IWidgetFieldOutPut outputObj)
        {
            int orginPos = helper.GetCurrentPositon(ds);
            try
            {
                helper.MoveCursor(ds, 0);
                return helper.GetFieldValueHandlerInner(ds, field, outputObj);
            }
            finally
            {
                helper.MoveCursor(ds, orginPos);
            }
        }
    }
}
