/*
 * Serves field values from data sources named by string, each with its own row cursor: HasNext,
 * Next, MoveCursor, position, row count and BOF or EOF checks, plus a stay flag set per source.
 * Value variants take a merge flag, a row offset, or the previous or coming row; others report
 * field mapping, number fields, field permission and whether a source is empty.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using System.Collections;
using System.Data;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine
{
    /// <summary>
    /// 主要负责提供取数服务
    /// </summary>
    public interface IDataHelper
    {
        object GetFieldValue(string ds, string field);

        object GetFieldValue(string ds, string field, bool isMerged);

        object GetRealFieldValue(string ds, string field, bool isMerged);

        object GetOriginalFieldValue(string ds, string field, int rowDiff);

        object GetPreviousRowFieldValue(string ds, string field);

        object GetPropheticRowFieldData(string ds, string field);

        bool IsNumberField(string ds, string field);

        bool HasNext(string ds);

        bool Next(string ds);

        void SetStay(string ds, bool isStay);

        bool GetStay(string ds);

        bool IsEOF(string ds);

        bool IsBOF(string ds);

        int GetCurrentPositon(string ds);

        int GetRowsCount(string ds);

        Hashtable GetFieldMapping(string ds);//字段名到列索引的映射,Key是Field.ColumnName,Value是索引

        /// <summary>
        /// IsContextRelative takes no data source name, unlike every other member here.
        /// </summary>
        bool IsContextRelative();

        DataTable GetCurrentRowData(string ds); //GetCurrentRowData需要DataTable里的DataSourceType属性

        bool MoveCursor(string ds, int cursorIndex);

        bool HasPermission(string ds, string field);

        // 判断加载到Page上得数据源是否是表头或者是表头分录
        bool IsHeadOrSubHead(string ds);

        object GetFieldValueHandler(string ds, string field, IWidgetFieldOutPut outputObj);//判断value是否为Null,以及打印签名处理；

        bool IsDataSourceEmpty(string dataSource);

        object GetFieldValueHandlerInner(string ds, string field, IWidgetFieldOutPut outputObj);//内部使用方法
    }
}
