/*
 * Describes the web service request and response types for a delete operation on one form. The
 * request type, named from the form id and the operation id, carries a creating-org id, a Numbers
 * list and an Ids string, and web API calls also get a network-control string. The response is the
 * base response type with "Response" appended to that name.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.DataEntity.Metadata.Service;

namespace Kingdee.BOS.Business.Bill.OperationService
{
    public class DeleteDesigner : OperationWebServiceDesigner
    {
        protected override DTOType CreateRequestDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
        {
            string text = info.Id;
            DTOType dTOType = DTOType.CreateSimpleDTOType<int>(text + "_" + base.OperationId, OperationServicePara.CreateOrgId, "", "").RegisterSimpleProperty<System.Collections.Generic.List<string>>(OperationServicePara.Numbers);
            dTOType.RegisterSimpleProperty<string>(OperationServicePara.Ids);
            if (base.IsWebApi)
            {
                dTOType.RegisterSimpleProperty<string>(OperationServicePara.NetworkCtrl);
            }
            return dTOType;
        }

        protected override DTOType CreateResponseDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
        {
            string text = info.Id;
            string value = text + "_" + base.OperationId + "Response";
            return base.NewResponseDTOType(value);
        }
    }
}
