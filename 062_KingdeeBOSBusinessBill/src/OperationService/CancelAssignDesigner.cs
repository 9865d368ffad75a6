/*
 * Describes the cancel-assign web service. Its request is named after the form id and operation
 * id, has an int CreateOrgId as its root property, and carries Numbers and Ids. Web API calls add
 * a NetworkCtrl flag. The response type adds nothing to the base response.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;

namespace Kingdee.BOS.Business.Bill.OperationService
{
    public class CancelAssignDesigner : OperationWebServiceDesigner
    {
        protected override DTOType CreateRequestDTOType(Context ctx, FormMetadata info,
          ServiceDesignParameter parameter)
        {
            string formId = info.Id;
            string operateName = this.OperationId;
            // Example: form A with operation B gives the request type "A_B".
            DTOType type = DTOType.CreateSimpleDTOType<int>(formId + "_" + operateName, "CreateOrgId", "", "");
            type.RegisterSimpleProperty<List<string>>("Numbers");
            type.RegisterSimpleProperty<string>("Ids");
            // Only NetworkCtrl is added for Web API calls, compared with three flags in
            // AuditDesigner.
            if (this.IsWebApi)
            {
                type.RegisterSimpleProperty<string>("NetworkCtrl");
            }
            return type;
        }
        protected override DTOType CreateResponseDTOType(Context ctx, FormMetadata info,
                                                                    ServiceDesignParameter parameter)
        {
            string formId = info.Id;
            string operateName = this.OperationId;
            // Example: form A with operation B gives "A_BResponse".
            string name = formId + "_" + operateName + "Response";
            DTOType responseDTOType = this.NewResponseDTOType(name);

            return responseDTOType;
        }
    }
}
