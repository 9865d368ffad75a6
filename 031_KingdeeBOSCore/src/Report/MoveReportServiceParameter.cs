/*
 * Report service parameter for the move report kind; it adds no state of its own and forwards its
 * four constructor arguments to the base class.
 */
namespace Kingdee.BOS.Core.Report
{
    using Kingdee.BOS.Core;
    using Kingdee.BOS.Core.Metadata;
    using System;

    [Serializable]
    public class MoveReportServiceParameter : ReportServiceParameter, IMoveReportServiceParameter, IReportServiceParameter
    {
        public MoveReportServiceParameter(Context ctx, BusinessInfo info, string pageId, IRptParams filter) : base(ctx, info, pageId, filter)
        {
        }
    }
}
