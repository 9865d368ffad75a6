/*
 * Describes one export task for a template over a list of bills, with sort, paper-saving and merge
 * options and optional background and tracking data.
 */
using Kingdee.BOS.Core.NotePrint;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.NotePrint
{
    [Serializable]
    public class PrintExportItem
    {
        /// <summary>
        /// Each instance gets a fresh GUID, and BillIds starts as an empty list, while
        /// SelectedEtyIds stays null until set.
        /// </summary>
        public string Id = Guid.NewGuid().ToString();

        public string TemplateId;

        public List<string> BillIds = new List<string>();

        public string SortString;

        public bool Economize;

        public bool Merge;

        public bool IsBackgroundExport { get; set; }

        public string TaskId { get; set; }

        public RuntimeTrackInfo TrackInfo;

        // 选中的分录Id
        public Dictionary<string, List<string>> SelectedEtyIds { get; set; }

        /// <summary>
        /// 导出任务排序顺序
        /// </summary>
        public int TaskSort { get; set; }

        /// <summary>
        /// 模板排序顺序
        /// </summary>
        public int TemplateSort { get; set; }
    }
}
