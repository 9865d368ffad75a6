/*
 * Lets a handler read the field key and read or replace the SQL before a field's report data
 * loads. Key is fixed and SQL is settable.
 */
using System;

namespace Kingdee.BOS.Mobile.PlugIn
{
    public class BeforeLoadReportDataEventArgs : EventArgs
    {
        /// <summary>
        /// 字段key
        /// </summary>
        public string Key { get; private set; }

        public string SQL { get; set; }
        public BeforeLoadReportDataEventArgs(string key, string sql)
        {
            Key = key;
            SQL = sql;
        }
    }
}
