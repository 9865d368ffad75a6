/*
 * Adds nothing to its base, so SQL reports get the same row-format dispatch as other report views.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn;

namespace Kingdee.BOS.Core.Report.PlugIn
{
    public class SQLReportViewPlugInProxy : AbstractReportViewPlugInProxy
    {
    }
}
