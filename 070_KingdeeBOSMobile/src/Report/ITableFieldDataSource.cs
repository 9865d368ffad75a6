using System.Collections.Generic;

namespace Kingdee.BOS.Mobile.Report
{
    /// <summary>
    /// 表格数据源
    /// </summary>
    public interface ITableFieldDataSource
    {
        /// <summary>
        /// 关键词
        /// </summary>
        List<KeyWordField> KeyWordList { get; set; }
        /// <summary>
        /// 字段集
        /// </summary>
        List<GridField> FieldList { get; }
        /// <summary>
        /// 查询类型
        /// </summary>
        int SQLType { get; set; }
        /// <summary>
        /// 是否存储过程
        /// </summary>
        bool IsStoredProc { get; set; }

        /// <summary>
        /// 取值sql。
        /// </summary>
        string SQL { get; set; }
    }
}
