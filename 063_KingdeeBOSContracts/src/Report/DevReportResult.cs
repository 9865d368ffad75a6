// Own type of Kingdee.BOS.Contracts, written from its callers (IDevReportRuntimeService.GetBillReportResult,
// DevReportServiceHelper): the report instance the service returns. Callers only carry it.
using System;

namespace Kingdee.BOS.Contracts.Report
{
    [Serializable]
    public class DevReportResult
    {
    }
}
