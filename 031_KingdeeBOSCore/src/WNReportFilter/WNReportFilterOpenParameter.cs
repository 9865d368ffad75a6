/*
 * Supplies the opening parameter for the report filter form. It passes the form ID and layout ID
 * unchanged to the base filter opening parameter and adds nothing else.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;

namespace Kingdee.BOS.Core.WNReportFilter
{
    public class WNReportFilterOpenParameter : FilterOpenParameter
    {
        public WNReportFilterOpenParameter(string formID, string layoutID)
            : base(formID, layoutID)
        {
        }
    }
}
