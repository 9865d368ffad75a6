/*
 * Chooses request DTO shapes for grouping and bill query operations by matching OperationId
 * against member names of EWebApiConditionOpType and EWebApiReportOpType. Group creation, group
 * query and group deletion get flat field lists. The bill query also embeds a Model property built
 * from the save-parameter DTO of the form's filter object, which is loaded through the form
 * metadata cache. Any other operation, or a bill query on a form without a filter object, gets a
 * $NoData$ type. Every response adds a string Id to the base response type.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core;

namespace Kingdee.BOS.Business.Bill.OperationService
{
	public class ConditionDesigner : OperationWebServiceDesigner
	{
		protected  override DTOType CreateRequestDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
		{
            if (this.OperationId == EWebApiConditionOpType.CreateGroup.ToString())
            {
                // In this branch the type name is the fixed text GroupFieldKey rather than
                // formId_OperationId, and GroupFieldKey is also the first property.
                DTOType requestType = DTOType.CreateSimpleDTOType<string>("GroupFieldKey", "GroupFieldKey", "", "");
                requestType.RegisterSimpleProperty<int>("GroupPkId");
                requestType.RegisterSimpleProperty<int>("FParentId");
                requestType.RegisterSimpleProperty<string>("FNumber");
                requestType.RegisterSimpleProperty<string>("FName");
                requestType.RegisterSimpleProperty<string>("FDescription");
                return requestType;
            }
            else if (this.OperationId == EWebApiConditionOpType.QueryFieldGroup.ToString())
            {
                DTOType requestType = DTOType.CreateSimpleDTOType<string>(info.Id + "_" + OperationId, "FormId", "", "");
                requestType.RegisterSimpleProperty<string>("GroupFieldKey");
                requestType.RegisterSimpleProperty<string>("GroupPkIds");
                requestType.RegisterSimpleProperty<string>("Ids");
                return requestType;
            }
            else if (this.OperationId == EWebApiConditionOpType.DeleteGroup.ToString())
            {
                DTOType requestType = DTOType.CreateSimpleDTOType<string>(info.Id + "_" + OperationId, "FormId", "", "");
                requestType.RegisterSimpleProperty<string>("GroupFieldKey");
                requestType.RegisterSimpleProperty<string>("GroupPkIds");
                return requestType;
            }
            else if (this.OperationId == EWebApiReportOpType.ComExecuteBillQuery.ToString())
            {
                DTOType requestType = DTOType.CreateSimpleDTOType<string>(info.Id + "_" + OperationId, "FieldKeys", "", "");
                requestType.RegisterSimpleProperty<string>("SchemeId");
                requestType.RegisterSimpleProperty<int>("StartRow");
                requestType.RegisterSimpleProperty<int>("Limit");
                string filterFormID = info.BusinessInfo.GetForm().FilterObject;
                // A null, empty or whitespace-only FilterObject returns the $NoData$ type. The
                // FieldKeys, SchemeId, StartRow and Limit already registered are then discarded.
                if (string.IsNullOrWhiteSpace(filterFormID))
                {
                    DTOType faceTypeReq = DTOType.CreateSimpleDTOType<string>(info.Id + "_$NoData$_" + OperationId, "", "", "");
                    return faceTypeReq;
                }
                // The filter form's metadata is fetched by id from the cache so that its business
                // info can describe the Model property.
                FormMetadata filterformInfo = BOS.ServiceHelper.FormMetaDataCache.GetCachedFormMetaData(ctx, filterFormID);
                var modelRequestType1 = filterformInfo.BusinessInfo.BuildWebApiDTOType(EWebApiParamType.SaveParam);
                // Fchkscheme is removed from the model type before that type is attached as Model.
                modelRequestType1.DeleteProperty("Fchkscheme");
               return  requestType.RegisterProperty(new DTOComplexProperty()
                {
                    Name = "Model",
                    Type = modelRequestType1
                });
            }
            else
            {
                DTOType faceTypeReq = DTOType.CreateSimpleDTOType<string>(info.Id + "_$NoData$_" + OperationId, "", "", "");
                return faceTypeReq;
            }
		}

		protected  override DTOType CreateResponseDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
		{
            string formid = info.Id;

            string faceTypeName = formid + "_" + OperationId + "Response";
            DTOType faceTypeReq = base.NewResponseDTOType(faceTypeName);
            // Id is added for every operation this designer handles, not only for group creation.
            faceTypeReq.RegisterSimpleProperty<string>("Id");
            return faceTypeReq;
		}

	}
}
