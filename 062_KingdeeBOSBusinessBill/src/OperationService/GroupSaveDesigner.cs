/*
 * Describes the request and response shapes for saving a group. The request lists FParentId,
 * FNumber, FName and FDescription after GroupFieldKey, and the response adds a string Id to the
 * base response type.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core;
namespace Kingdee.BOS.Business.Bill.OperationService
{
	public class GroupSaveDesigner : OperationWebServiceDesigner
	{
		protected  override DTOType CreateRequestDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
		{
            // The request type name is the fixed text GroupFieldKey, so it does not vary with the
            // form id or OperationId.
            DTOType requestType = DTOType.CreateSimpleDTOType<string>("GroupFieldKey", "GroupFieldKey", "", "");
            requestType.RegisterSimpleProperty<int>("FParentId");
            requestType.RegisterSimpleProperty<string>("FNumber");
            requestType.RegisterSimpleProperty<string>("FName");
            requestType.RegisterSimpleProperty<string>("FDescription");
            return requestType;
		}

		protected  override DTOType CreateResponseDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
		{
            string formid = info.Id;

            // With form id F1 and operation id Save, the response type is named F1_SaveResponse.
            string faceTypeName = formid + "_" + OperationId + "Response";
            DTOType faceTypeReq = base.NewResponseDTOType(faceTypeName);
            faceTypeReq.RegisterSimpleProperty<string>("Id");
            return faceTypeReq;
		}

	}
}
