/*
 * Defines the request and response types for an un-audit operation. The request, named from the
 * form id and the operation id, holds a creating-org id, a Numbers list, an Ids string, an
 * InterationFlags string and an ignore-interaction flag. Web API calls also get a network-control
 * string and an IsVerifyProcInst string. The response is the base response named with a "Response"
 * suffix.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.DataEntity.Metadata.Service;

namespace Kingdee.BOS.Business.Bill.OperationService
{
    public class UnAuditDesigner : OperationWebServiceDesigner
    {
        protected override DTOType CreateRequestDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
        {
            string text = info.Id;
            string operationId = base.OperationId;
            DTOType dTOType = DTOType.CreateSimpleDTOType<int>(text + "_" + operationId, OperationServicePara.CreateOrgId, "", "").RegisterSimpleProperty<System.Collections.Generic.List<string>>(OperationServicePara.Numbers);
            dTOType.RegisterSimpleProperty<string>(OperationServicePara.Ids);
            // InterationFlags is registered by a literal name rather than through
            // OperationServicePara, and for every request.
            dTOType.RegisterSimpleProperty<string>("InterationFlags");
            dTOType.RegisterSimpleProperty<string>(OperationServicePara.IgnoreInterationFlag);
            if (base.IsWebApi)
            {
                dTOType.RegisterSimpleProperty<string>(OperationServicePara.NetworkCtrl);
                dTOType.RegisterSimpleProperty<string>(OperationServicePara.IsVerifyProcInst);
            }
            return dTOType;
        }

        protected override DTOType CreateResponseDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
        {
            string text = info.Id;
            string operationId = this.OperationId;
            string value = text + "_" + operationId + "Response";
            return base.NewResponseDTOType(value);
        }
    }
}
