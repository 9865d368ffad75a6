/*
 * Describes the request and response shapes for a disassembly operation on a form. The request
 * always has Creator, SubSystemId and NeedUpDateFields, and the response always has Id. When
 * IsWebApi is set, the request also gains NeedReturnFields and Model, and the response gains
 * Number and a NeedReturnData collection.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core;
using System.Collections.Generic;


namespace Kingdee.BOS.Business.Bill.OperationService
{
	public class DisassemblyDesigner : OperationWebServiceDesigner
	{
		protected  override DTOType CreateRequestDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
		{
            string formId = info.Id;
            DTOType requestType = DTOType.CreateSimpleDTOType<string>(formId + "_" + OperationId, "Creator", "", "");
            requestType.RegisterSimpleProperty<string>("SubSystemId");
            requestType.RegisterSimpleProperty<HashSet<string>>("NeedUpDateFields");
            if (IsWebApi)
            {
                requestType.RegisterSimpleProperty<HashSet<string>>("NeedReturnFields");
                // Model is registered here as a set of strings, not as a complex type built from
                // the form's business info.
                requestType.RegisterSimpleProperty<HashSet<string>>("Model");
            }
            return requestType;
		}

		protected  override DTOType CreateResponseDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
		{
            string formid = info.Id;
            string faceTypeName = formid + "_" + OperationId + "Response";
            DTOType faceTypeReq = base.NewResponseDTOType(faceTypeName);
            faceTypeReq.RegisterSimpleProperty<string>("Id");
            // Number and NeedReturnData are described only for web API calls, matching the extra
            // request fields added under the same flag.
            if (IsWebApi)
            {
                faceTypeReq.RegisterSimpleProperty<string>("Number");
                faceTypeReq.RegisterProperty(new DTOCollectionProperty()
                {
                    Name = "NeedReturnData",
                    Type = new DTOType("NeedReturnData")
                });
            }
            return faceTypeReq;
		}

	}
}
