/*
 * Carries the static resource cache, runtime tracking info and internal runtime configuration as
 * plain fields for building a print job.
 */
using DevExpress.XtraEditors.Filtering.Templates;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.NotePrinting.Framework.Config;
using Kingdee.BOS.NotePrinting.Resources;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.PrintJob
{
    /// <summary>
    /// 构造打印任务参数
    /// </summary>
    public class PrintJobOption
    {
        public StaticResource StaticResource;
        public RuntimeTrackInfo TrackInfo;

        internal RuntimeConfig ConfigInfo;
    }
}
