/*
 * Builds the runtime model used when printing system reports. It starts from the default runtime
 * model. When the view's model is a system report with group summary on and group summary data
 * present, it copies that data's group level field name onto the runtime model.
 */
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.NotePrinting.KDNote;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.Framework.PrintImpl
{
    /// <summary>
    /// 抽象系统报表打印实现类
    /// </summary>
    abstract class AbstractSysRptPrintImpl : AbstractPrintImpl
    {
        public AbstractSysRptPrintImpl(NotePrintImplement printImpl) : base(printImpl)
        {
        }

        /// <summary>
        /// 在创建打印模型的时候，需要注入特定行为
        /// </summary>
        /// <param name="modelCreateArgs">打印模型创建参数</param>
        /// <returns>创建成功的打印模型</returns>
        protected override RuntimeModel CreateRuntimeModel(RuntimeModelCreateArgs modelCreateArgs)
        {
            var rtModel = CreateDefautlRuntimeModel(modelCreateArgs);
            var rptModel = this.PrintView.Model as ISysReportModel;
            // If the view's model is not an ISysReportModel, the default runtime model is returned
            // unchanged.
            if (rptModel == null) return rtModel;

            //如果是分组汇总报表，那么需要添加组级汇总的行
            if (rptModel.ReportProperty.IsGroupSummary && rptModel.ReportProperty.GroupSummaryInfoData != null)
            {
                // Both the group summary flag and the summary data are required; a report flagged
                // for group summary but lacking the data gets no group level field name.
                rtModel.GroupLevelFieldName = rptModel.ReportProperty.GroupSummaryInfoData.GroupLevelFieldName;
            }
            return rtModel;
        }
    }
}
