/*
 * Workflow service registered under the name BillService, giving access to bill rows, variable
 * values, business info and form metadata, all keyed by form id.
 */
namespace Kingdee.BOS.Workflow.Providers
{
    using Kingdee.BOS.Core;
    using Kingdee.BOS.Core.DependencyRules;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Workflow;

    [WorkflowService("BillService")]
    public interface IBillService : IWorkflowService
    {
        BOSDynamicRow GetBill(Context ctx, object pkValue, string formId);
        /// <summary>
        /// Overload that returns the row for an already loaded DynamicObject and its BusinessInfo,
        /// instead of reading it by primary key.
        /// </summary>
        BOSDynamicRow GetBill(Context ctx, DynamicObject dynamicObject, BusinessInfo businessInfo);
        object GetBosVariableValue(Context ctx, object pkValue, string formId, string key);
        BusinessInfo GetBusinessInfo(Context ctx, string formId);
        FormMetadata GetFormMetadata(Context ctx, string formId);
    }
}
