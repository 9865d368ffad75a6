/*
 * Describes the request and response shapes for saving a form's data, in two variants chosen by
 * IsWebApi. The web API variant starts with NeedUpDateFields, adds save options and takes its
 * Model from the form's web API save-parameter type. The other variant starts with Creator and
 * NeedUpDateFields and takes Model from the form's general DTO type. The response always has Id,
 * and for the web API it also has Number and a NeedReturnData collection. The draft designer
 * inherits both methods.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core;
using System.Collections.Generic;


namespace Kingdee.BOS.Business.Bill.OperationService
{
	public class SaveDesigner : OperationWebServiceDesigner
	{
		protected  override DTOType CreateRequestDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
		{
            string formid = info.Id;
            DTOType requestType;
            if (IsWebApi)
            {
                // The web API variant has no Creator property, so NeedUpDateFields becomes the
                // first property.
                requestType = DTOType.CreateSimpleDTOType<HashSet<string>>(formid + "_" + OperationId, "NeedUpDateFields", "", "");
            }
            else
            {
                requestType = DTOType.CreateSimpleDTOType<string>(formid + "_" + OperationId, "Creator", "", "");
                requestType.RegisterSimpleProperty<HashSet<string>>("NeedUpDateFields");
            }
            DTOType modelType;
           if(IsWebApi)
            {
                requestType.RegisterSimpleProperty<HashSet<string>>("NeedReturnFields");
                requestType.RegisterSimpleProperty<bool>("IsDeleteEntry");
                requestType.RegisterSimpleProperty<string>("SubSystemId");
                requestType.RegisterSimpleProperty<bool>("IsVerifyBaseDataField");
                requestType.RegisterSimpleProperty<bool>("IsEntryBatchFill");
                requestType.RegisterSimpleProperty<bool>("ValidateFlag");
                requestType.RegisterSimpleProperty<bool>("NumberSearch");
                requestType.RegisterSimpleProperty<bool>("IsAutoAdjustField");
                requestType.RegisterSimpleProperty<string>("InterationFlags");
                requestType.RegisterSimpleProperty<string>("IgnoreInterationFlag");
                // Model is built from the form's business info with the save parameter kind, so
                // its fields follow the form's metadata.
                modelType = info.BusinessInfo.BuildWebApiDTOType(EWebApiParamType.SaveParam);
            }
            else
            {
                // Outside the web API, Model comes from BuildDTOType called with two empty
                // strings.
                modelType = info.BusinessInfo.BuildDTOType("", "");
            }
            // In either variant, Model is the last property registered.
            return requestType.RegisterProperty(new DTOComplexProperty()
            {
                Name = "Model",
                Type = modelType
            });
		}

		protected  override DTOType CreateResponseDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
		{
            string formid = info.Id;

            // With form id F1 and operation id Save, the response type is named F1_SaveResponse.
            string faceTypeName = formid + "_" + OperationId + "Response";
            DTOType faceTypeReq = base.NewResponseDTOType(faceTypeName);
            faceTypeReq.RegisterSimpleProperty<string>("Id");
            if(IsWebApi)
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
