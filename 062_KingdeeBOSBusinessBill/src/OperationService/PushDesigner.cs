/*
 * Describes the request fields for a push operation. They are the source Ids or Numbers, EntryIds,
 * a RuleId, the target bill type, organization and form, and flags for using the default rule and
 * for saving as a draft when the save fails. A CustomParams complex property is attached, and the
 * response is the base response type with no extra fields.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core;
using System.Collections.Generic;


namespace Kingdee.BOS.Business.Bill.OperationService
{
	public class PushDesigner : OperationWebServiceDesigner
	{
		protected  override DTOType CreateRequestDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
		{
            string formid = info.Id;
            DTOType requestType = DTOType.CreateSimpleDTOType<string>(formid + "_" + OperationId, "Ids", "", "")
                .RegisterSimpleProperty<List<string>>("Numbers")
                .RegisterSimpleProperty<string>("EntryIds")
                .RegisterSimpleProperty<string>("RuleId")
                .RegisterSimpleProperty<string>("TargetBillTypeId")
                .RegisterSimpleProperty<int>("TargetOrgId")
                .RegisterSimpleProperty<string>("TargetFormId")
                .RegisterSimpleProperty<bool>("IsEnableDefaultRule")
                .RegisterSimpleProperty<bool>("IsDraftWhenSaveFail");
            // CustomParams wraps a new DTOType with no registered properties, so this type does
            // not describe what CustomParams contains.
            requestType.RegisterProperty(new DTOComplexProperty()
            {
                Type = new DTOType("CustomParams"),
                Name = "CustomParams"
            });
            return requestType;
		}

		protected  override DTOType CreateResponseDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
		{
            string formid = info.Id;

            string faceTypeName = formid + "_" + OperationId + "Response";
            DTOType faceTypeReq = base.NewResponseDTOType(faceTypeName);
            return faceTypeReq;
		}

	}
}
