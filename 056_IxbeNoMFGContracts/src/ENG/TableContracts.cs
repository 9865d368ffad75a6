// Contracts that MFGServiceFactory's table names (contract -> implementation class) and that no
// code in the tree calls through: each stands with no operations until a caller needs one.
namespace IxbeNo.MFG.Contracts.ENG
{
    /// <summary>
    /// This interface declares no members, so any class satisfies it with no code, and a reference
    /// typed as it offers only System.Object members. The same holds for every other empty
    /// interface in this namespace.
    /// </summary>
    public interface IBOMAuxPtyBulkEditService
    {
    }

    public interface IBOMSynCheckService
    {
    }

    public interface IBOMSynUpdateService
    {
    }

    public interface IBaseActivityEditService
    {
    }

    public interface IBatchSubStitueService
    {
    }

    public interface IBomBatchEditService
    {
    }

    public interface IBomExpandDebugService
    {
    }

    public interface IBomExpandService
    {
    }

    public interface IBomModifyLogConfigService
    {
    }

    public interface IBomModifyLogService
    {
    }

    public interface IBomQueryCostService
    {
    }

    public interface IBopExpandService
    {
    }

    public interface IECNClearOldMtrlService
    {
    }

    public interface IECNOrderService
    {
    }

    public interface IECNOrderSrcService
    {
    }

    public interface IECRApplyService
    {
    }

    public interface IFormulaCalcService
    {
    }

    public interface ILabelTemplateService
    {
    }

    public interface ILadderLossService
    {
    }

    public interface IMaterialDeleteQueryService
    {
    }

    public interface IMaterialEditSyncBogaldeRo
    {
    }

    public interface IMaterialForbidQueryService
    {
    }

    public interface IMaterialForbiddenQueryService
    {
    }

    public interface IMaterialTreeService
    {
        /// <summary>
        /// The type names here are fully qualified because this file has no using directives.
        /// materialIds is a List&lt;object&gt;, so ids of any type can be passed boxed, with no
        /// compile-time check on them. level is a plain int with no range in the signature, and the
        /// whole result comes back as one MaterialTreeObject.
        /// </summary>
        IxbeNo.Core.MFG.ENG.MaterialTree.MaterialTreeObject GetMaterialTree(Kingdee.BOS.Context ctx, System.Collections.Generic.List<object> materialIds, int level);
    }

    public interface IMdlCfgExecuteService
    {
    }

    public interface IMdlCfgService
    {
    }

    public interface IProductModelRuleService
    {
    }

    public interface IProductModelService
    {
    }

    public interface IProductStructureViewService
    {
    }

    public interface IResourceCalculateService
    {
    }

    public partial interface ISubStituteService
    {
    }

    public partial interface ISubStituteViewService
    {
    }

    /// <summary>
    /// This interface is not partial, so these braces are its entire declaration.
    /// </summary>
    public interface ISubstitutionSynBogaldeRo
    {
    }

    public interface ITechDocService
    {
    }

    public interface ITempCalService
    {
    }
}
