/*
 * Serializable request for loading a form's cell values for Excel printing. It names the form, the
 * field information, a key array, the merge and export flags, and the entry and entity-id filters.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.ExcelPrint
{
    [Serializable]
    public class LoadCellValueParameter
    {
        public string FormId { get; set; }
        /// <summary>
        /// 前端KDValueList类对象的JsonDataString属性，Json格式化后上传到中间层
        /// </summary>
        public string FieldInfos { get; set; }
        public object[] Pks { get; set; }
        /// <summary>
        /// 是否加载合并模版的合并行数据
        /// </summary>
        public bool ForMerged { get; set; }
        /// <summary>
        /// 当前场景是否使用导出模版
        /// </summary>
        public bool ForExport { get; set; }

        /// <summary>
        /// 指定分录ID过滤
        /// </summary>
        public List<string> RawEntryFilters { get; set; }

        /// <summary>
        /// 多分录的交易对方，存储format，如果是{“SEItemId”:"1000001"}
        /// </summary>
        public Dictionary<string, List<string>> SelectedEntityIds { get; set; }
    }
}
