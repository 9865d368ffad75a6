/*
 * JSON-formatted client proxy for the server's workflow metadata service. It fetches a workflow
 * domain model by id and the variable element group, and passes results to callbacks.
 */
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using System;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.Workflow
{
    public class WorkflowMetadataServiceProxy : BaseServiceProxy
    {
        protected override string ServiceName
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.Workflow.WorkflowMetadataService";
            }
        }


        public WorkflowMetadataServiceProxy()
        {
            Format = MessageFormats.Json;
        }

        /// <summary>
        /// Both GetFlowDomainModel overloads call the same GetWorkflowDomainModel operation and
        /// differ only in the type the reply is read as: DomainModelCopy here, DomainModel below.
        /// The callback's parameter type picks the overload.
        /// </summary>
        public void GetFlowDomainModel(int domainId, System.Action<Core.Metadata.ElementMetadata.DomainModelCopy> callBack)
        {
            this.ExecuteService<Core.Metadata.ElementMetadata.DomainModelCopy>("GetWorkflowDomainModel", callBack, new object[] { domainId });
        }

        public void GetFlowDomainModel(int domainId, System.Action<Kingdee.BOS.Core.Metadata.ElementMetadata.DomainModel> callBack)
        {
            this.ExecuteService<Kingdee.BOS.Core.Metadata.ElementMetadata.DomainModel>("GetWorkflowDomainModel", callBack, new object[] { domainId });
        }

        public void GetVariableGroup(System.Action<ElementGroup> callBack)
        {
            this.ExecuteService<ElementGroup>("GetVariableGroup", callBack, new object[] { });
        }
    }
}
