/*
 * Hooks a service plug-in gets around an organization change: before and after the whole service
 * change, and before and after each single organization change.
 */
using Kingdee.BOS.Core.Base.Organization.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Core.Base.Organization.PlugIn
{
    /// <summary>
    /// 变更组织插件
    /// </summary>
    public interface IChangeOrgServicePlugIn
    {
        BusinessInfo OrgChangeBusinessInfo { get; }

        Context Context { get; }

        /// <summary>
        /// Read-only here, so a plug-in cannot swap the result object, only use it.
        /// </summary>
        IOperationResult OperationResult { get; }

        void AfterServiceOrgChanged(AfterServiceOrgChangedArgs e);

        void BeforeServiceOrgChanged(BeforeServiceOrgChangedArgs e);

        void BeforeSingleOrgChanged(BeforeSingleOrgChangedArgs e);

        void AfterSingleOrgChanged(AfterSingleOrgChangedArgs e);

    }
}
