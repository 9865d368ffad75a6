using System;

namespace Kingdee.BOS.Mobile.PlugIn
{
    #region BeforeLoadChartDataEventArgs
    /// <summary>
    /// 数据加载之前
    /// </summary>
    public class BeforeLoadChartDataEventArgs : EventArgs
    {
        /// <summary>
        /// 键
        /// </summary>
        public string Key
        {
            // Key is fixed by the constructor; handlers can read it but never replace it.
            get;
            private set;
        }

        /// <summary>
        /// 数据加载sql
        /// </summary>
        public string SQL
        {
            // SQL stays settable so a handler can replace the query before the chart loads its
            // data.
            get;
            set;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key"></param>
        /// <param name="sql"></param>
        public BeforeLoadChartDataEventArgs(string key, string sql)
        {
            // Both values are stored as given, with no check for null or empty.
            Key = key;
            SQL = sql;
        }
    } 
    #endregion
}
