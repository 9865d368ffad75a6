/*
 * Serializable request and result types for loading export data in batches. LoadDataParameter
 * carries field information as bytes or as a string, a key array, filters, an OpId, a batch size
 * and an offset. LoadDataResult returns cell data as bytes together with success and finish flags.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.ExcelPrint.Core.Export.DataProvider
{
    [Serializable]
    public class LoadDataParameter
    {
        /// <summary>
        /// 前端KDValueList类对象的JsonDataString属性，Json格式化后上传到中间层
        /// 需要兼容旧的调用方式
        /// 保留一份byte[]对象，如果属性有数据表示当前使用byte数据
        /// </summary>
        public byte[] FieldInfos { get; set; }
        public string FieldInfosStr { get; set; }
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

        /// <summary>
        /// 调用的开机ID
        /// </summary>
        public string OpId { get; set; }

        /// <summary>
        /// 分批加载时，切割数据的大小。
        /// </summary>
        public int SplitDataSize { get; set; }
        /// <summary>
        /// 分批加载时，标记上一次加载时的偏移量。
        /// </summary>
        public long Offset { get; set; }
    }

    [Serializable]
    public class LoadDataResult
    {
        public byte[] CellValueInfos { get; set; }
        public bool IsSuccess { get; set; }

        public bool IsFinish { get; set; }

        /// <summary>
        /// Both flags start false, so a result counts as neither successful nor finished until the
        /// code that fills it sets them.
        /// </summary>
        public LoadDataResult()
        {
            IsSuccess = false;
            IsFinish = false;
        }
    }
}
