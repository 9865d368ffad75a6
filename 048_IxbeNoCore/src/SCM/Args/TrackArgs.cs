using System;

namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// 引用追踪配置项
    /// </summary>
    [Serializable]
    public class TrackArgs
    {
        /// <summary>
        ///  构造函数
        /// </summary>
        /// <param name="entryIdFieldName">分录内码</param>
        /// <param name="tableName">表名</param>
        public TrackArgs(string entryIdFieldName, string tableName)
        {
            EntryIdFieldName = entryIdFieldName;
            TableName = tableName;
        }
        /// <summary>
        /// 分录内码
        /// </summary>
        public string EntryIdFieldName { get; set; }
        /// <summary>
        /// 表名
        /// </summary>
        public string TableName { get; set; }
    }
}
