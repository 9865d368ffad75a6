namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// Model type ids of metadata (the ids MetaDataService.LoadByModelTypeId takes; DomainModel.ModelTypeId_* hold them).
    /// </summary>
    public enum FormElementModelType
    {
        /// <summary>业务流程（流程版本元数据，BusinessFlowVersionMetadata）: DomainModel.ModelTypeId_BusinessFlowVersion, as 062 loads it.</summary>
        BussinessFlow = Kingdee.BOS.Core.Metadata.ElementMetadata.DomainModel.ModelTypeId_BusinessFlowVersion
    }
}
