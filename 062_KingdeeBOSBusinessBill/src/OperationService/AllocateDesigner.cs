/*
 * Describes the request and response DTO shapes for this form operation. The request type is named
 * from the form id and OperationId, and it carries PkIds with type int and TOrgIds with type
 * string. The response is the base response type.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core;


namespace Kingdee.BOS.Business.Bill.OperationService
{
	public class AllocateDesigner : OperationWebServiceDesigner
	{
		protected  override DTOType CreateRequestDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
		{
            string formid = info.Id;
            return DTOType.CreateSimpleDTOType<int>(formid + "_" + OperationId, "PkIds", "", "")
                .RegisterSimpleProperty<string>("TOrgIds");
		}

		protected  override DTOType CreateResponseDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
		{
            string formid = info.Id;
            string faceTypeName = formid + "_" + OperationId + "Response";
            return base.NewResponseDTOType(faceTypeName);
		}

	}
}
