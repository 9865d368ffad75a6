/*
 * Tracks page counters while a note print or export runs. TrackPrintTask creates one instance and
 * attaches it to every job item or export item, so all of them share the same counters.
 * Request-wide totals keep growing, while per-bill counters are reset through RefreshNotePage and
 * RefreshRealPage. The print or export kind is chosen from the action or file type when the
 * instance is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// 套打打印/导出时的运行期页码跟踪信息
    /// </summary>
    [Serializable]
    public class RuntimeTrackInfo
    {
        /// <summary>
        /// 当前单据的套打页面数
        /// </summary>
        [System.ComponentModel.Description("当前单据的套打页面数")]
        public int CurPrintInstanceNotePageIdx { get; private set; }
        /// <summary>
        /// 打印请求的套打页面数
        /// </summary>
        [System.ComponentModel.Description("打印请求的套打页面数")]
        public int AllNotePageIdx { get; private set; }

        public bool IsFirstNotePage { get; private set; }

        public bool IsLastNotePage { get; private set; }

        /// <summary>
        /// 当前单据的真实纸张页面数
        /// </summary>
        [System.ComponentModel.Description("当前单据的真实纸张页面数")]
        public int CurPrintInstanceRealPaperIdx { get; private set; }
        /// <summary>
        /// 打印请求的真实纸张页面数
        /// </summary>
        [System.ComponentModel.Description("打印请求的真实纸张页面数")]
        public int AllRealPaperIdx { get; private set; }

        public TrackPrintType PrintType { get; private set; }

        public TrackExportType ExportType { get; private set; }

        public Dictionary<int, object> NeedBuildImagePageInfo { get; private set; }

        public int BuildImagePageIndex { get; private set; }

        /// <summary>
        /// Private, so instances come only from TrackPrintTask; both kinds start as None.
        /// </summary>
        private RuntimeTrackInfo()
        {
            this.PrintType = TrackPrintType.None;
            this.ExportType = TrackExportType.None;
            NeedBuildImagePageInfo = new Dictionary<int, object>();
        }

        /// <summary>
        /// Returns without changes for a null or empty list. Null jobs, jobs without items and null
        /// items are skipped; every other item receives the same instance.
        /// </summary>
        public static void TrackPrintTask(List<PrintJob> printJobList, PrintActionType trackType)
        {
            if (printJobList == null || !printJobList.Any())
            {
                return;
            }

            RuntimeTrackInfo runtimeTrackInfo = new RuntimeTrackInfo()
            {
                PrintType = GetTrackType(trackType),
            };

            foreach (PrintJob job in printJobList)
            {
                if (job != null && job.PrintJobItems != null && job.PrintJobItems.Any())
                {
                    foreach (PrintJobItem item in job.PrintJobItems)
                    {
                        if (item != null)
                        {
                            item.TrackInfo = runtimeTrackInfo;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Print and merged print map to Print, preview and merged preview map to Preview, and
        /// anything else maps to None.
        /// </summary>
        private static TrackPrintType GetTrackType(PrintActionType actionType)
        {
            switch (actionType)
            {
                case PrintActionType.Print:
                case PrintActionType.PrintMerge:
                    return TrackPrintType.Print;
                case PrintActionType.Preview:
                case PrintActionType.PrintMergePreview:
                    return TrackPrintType.Preview;
                default:
                    return TrackPrintType.None;
            }
        }

        /// <summary>
        /// The export info itself gets the instance even when it has no items; each non-null item
        /// then shares it.
        /// </summary>
        public static void TrackPrintTask(PrintExportInfo printExportInfo)
        {
            if (printExportInfo == null)
            {
                return;
            }

            RuntimeTrackInfo runtimeTrackInfo = new RuntimeTrackInfo()
            {
                ExportType = GetTrackType(printExportInfo.FileType),
            };

            printExportInfo.TrackInfo = runtimeTrackInfo;

            if (printExportInfo.ExportItems == null || !printExportInfo.ExportItems.Any())
            {
                return;
            }

            foreach (PrintExportItem item in printExportInfo.ExportItems)
            {
                if (item != null)
                {
                    item.TrackInfo = runtimeTrackInfo;
                }
            }
        }

        /// <summary>
        /// XLSX, XLS and PDF each map to their own export type; any other file type gives None.
        /// </summary>
        private static TrackExportType GetTrackType(ExportFileType fileType)
        {
            switch (fileType)
            {
                case ExportFileType.XLSX:
                    return TrackExportType.ExportXlsx;
                case ExportFileType.XLS:
                    return TrackExportType.ExportXls;
                case ExportFileType.PDF:
                    return TrackExportType.ExportPdf;
                default:
                    return TrackExportType.None;
            }
        }


        /// <summary>
        /// Resets only the per-bill count; AllRealPaperIdx keeps counting across bills.
        /// </summary>
        public void RefreshRealPage()
        {
            this.CurPrintInstanceRealPaperIdx = 0;
        }

        public void RefreshNotePage()
        {
            this.CurPrintInstanceNotePageIdx = 0;
        }

        /// <summary>
        /// Example: two bills of 2 note pages each, with RefreshNotePage called between them, end
        /// with CurPrintInstanceNotePageIdx 2 and AllNotePageIdx 4. The first and last flags
        /// describe only the most recent page added.
        /// </summary>
        public void AddNotePage(bool isFirstNotePage, bool isLastNotePage)
        {
            this.CurPrintInstanceNotePageIdx += 1;
            this.IsFirstNotePage = isFirstNotePage;
            this.IsLastNotePage = isLastNotePage;

            this.AllNotePageIdx += 1;
        }

        public void AddRealPage()
        {
            this.CurPrintInstanceRealPaperIdx += 1;
            this.AllRealPaperIdx += 1;
        }

        /// <summary>
        /// Advances the index without storing anything, which leaves a gap; for example, info,
        /// skip, info produces keys 0 and 2.
        /// </summary>
        public void AddBuildImagePageWithOutInfo() => BuildImagePageIndex++;

        /// <summary>
        /// Stores under the current index and then advances it, so later calls never overwrite an
        /// earlier entry.
        /// </summary>
        public void AddBuildImagePageInfo(object obj)
        {
            NeedBuildImagePageInfo[BuildImagePageIndex] = obj;
            BuildImagePageIndex++;
        }
    }
}
