/*
 * Defines the request and response types for a status-change operation. The request, named from
 * the form id and the operation id, holds a creating-org id, a Numbers list and an Ids string. Web
 * API calls also get an entry-key list, a network-control string and an ignore-interaction flag.
 * The response is the base response named with a "Response" suffix.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.DataEntity.Metadata.Service;

namespace Kingdee.BOS.Business.Bill.OperationService
{
    public class StatusConvertDesigner : OperationWebServiceDesigner
    {
        protected override DTOType CreateRequestDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
        {
            string text = info.Id;
            string operationId = OperationId;
            DTOType dTOType = DTOType.CreateSimpleDTOType<int>(text + "_" + operationId, OperationServicePara.CreateOrgId, "", "").RegisterSimpleProperty<System.Collections.Generic.List<string>>(OperationServicePara.Numbers);
            dTOType.RegisterSimpleProperty<string>(OperationServicePara.Ids);
            // These three properties exist only in the web API shape; plain web service requests
            // never carry them.
            if (IsWebApi)
            {
                dTOType.RegisterSimpleProperty<System.Collections.Generic.List<string>>(OperationServicePara.PkEntryIds);
                dTOType.RegisterSimpleProperty<string>(OperationServicePara.NetworkCtrl);
                dTOType.RegisterSimpleProperty<string>(OperationServicePara.IgnoreInterationFlag);
            }
            return dTOType;
        }

        protected override DTOType CreateResponseDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
        {
            string text = info.Id;
            string operationId = OperationId;
            string value = text + "_" + operationId + "Response";
            return base.NewResponseDTOType(value);
        }
    }
}
