/*
 * ControlDrawArg is the event argument used when a note-print control is drawn. It pairs the run's
 * track info with the control's runtime info and carries page position values that the caller
 * sets. A handler can set Cancel to discard its result. The Is helpers classify the current
 * operation from TrackInfo.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.NotePrint;

namespace Kingdee.BOS.NotePrinting.Framework.Object
{
    /// <summary>
    /// 控件绘图事件参数
    /// </summary>
    public class ControlDrawArg : EventArgs
    {
        /// <summary>
        /// 轨迹对象
        /// </summary>
        public RuntimeTrackInfo TrackInfo { get; private set; }

        /// <summary>
        /// 控件的运行时信息（主要控件类型的特定操作）
        /// </summary>
        public RuntimeControlInfo ControlInfo { get; private set; }

        /// <summary>
        /// 当前单据的套打页面数
        /// </summary>
        [Description("当前单据的套打页面数")]
        public int CurPrintInstanceNotePageIdx { get; set; }

        /// <summary>
        /// 打印请求的套打页面数
        /// </summary>
        [Description("打印请求的套打页面数")]
        public int AllNotePageIdx { get; set; }

        /// <summary>
        /// 是否第一张
        /// </summary>
        public bool IsFirstNotePage { get; set; }

        /// <summary>
        /// 是否最后一张
        /// </summary>
        public bool IsLastNotePage { get; set; }

        /// <summary>
        /// 业务取消（不保留事件结果）
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// 元素类
        /// </summary>
        /// <param name="trakInfo"></param>
        /// <param name="controlInfo"></param>
        internal ControlDrawArg(RuntimeTrackInfo trakInfo, RuntimeControlInfo controlInfo)
        {
            TrackInfo = trakInfo;
            ControlInfo = controlInfo;

            // Cancel starts false, so a handler must opt in to discarding the result.
            Cancel = false;
        }

        /// <summary>
        /// 当前是打印操作
        /// </summary>
        /// <returns></returns>
        public bool IsPrint()
        {
            // A null TrackInfo makes this and every other Is helper return false rather than
            // throw.
            return TrackInfo != null && TrackInfo.PrintType == TrackPrintType.Print;
        }

        /// <summary>
        /// 当前是预览操作
        /// </summary>
        /// <returns></returns>
        public bool IsPreview()
        {
            return TrackInfo != null && TrackInfo.PrintType == TrackPrintType.Preview;
        }

        public bool IsExport()
        {
            // Any export type other than NotExport counts, so whenever IsExportPdf is true
            // IsExport is true as well. Export is read from ExportType and print or preview from
            // PrintType, so the two checks are independent of each other.
            return TrackInfo != null && TrackInfo.ExportType != TrackExportType.NotExport;
        }

        public bool IsExportPdf()
        {
            return TrackInfo != null && TrackInfo.ExportType == TrackExportType.Pdf;
        }
    }
}
