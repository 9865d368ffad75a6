/*
 * Carries the context, business metadata, page id and filter parameters handed to a report
 * service, plus a flag for disabling database queries; every property has a public setter, so
 * either constructor can be used.
 */
namespace Kingdee.BOS.Core.Report
{
    using Kingdee.BOS.Core;
    using Kingdee.BOS.Core.Metadata;
    using System;

    [Serializable]
    public class ReportServiceParameter : IReportServiceParameter
    {
        /// <summary>
        /// Leaves every reference property null and UserParamDisableQueryDb false until the caller
        /// assigns them.
        /// </summary>
        public ReportServiceParameter()
        {
        }

        public ReportServiceParameter(Context ctx, BusinessInfo info, string pageId, IRptParams filter)
        {
            this.Context = ctx;
            this.BusinessInfo = info;
            this.RptFilterParams = filter;
            this.PageId = pageId;
        }

        public Context Context { get; set; }

        public BusinessInfo BusinessInfo { get; set; }

        public string PageId { get;  set; }

        public IRptParams RptFilterParams { get; set; }

        public bool UserParamDisableQueryDb { get; set; }
    }
}
