/*
 * Groups a Context with an ActionOperationData in one plain object with settable properties.
 */
using Kingdee.BOS.Core.Objects.IBPM;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.IBPM.Model.Runtime
{
    public class PollingParameters
    {
        public Context Context { get; set; }
        public ActionOperationData ActionData { get; set; }
    }
}
