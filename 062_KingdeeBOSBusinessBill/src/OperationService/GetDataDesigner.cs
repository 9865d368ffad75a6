/*
 * Defines the request and response types for reading one bill's data. The request, named from the
 * form id and the operation id, holds a creating-org id, one Number and one Id. The response adds
 * a Result property to the base response, typed from the form's business info.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.ServiceHelper;
using System;

namespace Kingdee.BOS.Business.Bill.OperationService
{
    public class GetDataDesigner : OperationWebServiceDesigner
    {
        protected override DTOType CreateRequestDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
        {
            string text = info.Id;
            DTOType dTOType = DTOType.CreateSimpleDTOType<int>(text + "_" + base.OperationId, OperationServicePara.CreateOrgId, "", "");
            dTOType.RegisterSimpleProperty<string>(OperationServicePara.Number);
            dTOType.RegisterSimpleProperty<string>(OperationServicePara.Id);
            return dTOType;
        }

        protected override DTOType CreateResponseDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
        {
            string text = info.Id;
            string value = text + "_" + base.OperationId + "Response";
            // Web API calls get the model-result shape of the form's type; other calls get the
            // plain type from BuildDTOType.
            DTOType dTOType = base.IsWebApi ? info.BusinessInfo.BuildWebApiDTOType(EWebApiParamType.ModelResult) : info.BusinessInfo.BuildDTOType("", "");
            DTOType result = base.NewResponseDTOType(value);
            DTOComplexProperty prop = new DTOComplexProperty
            {
                Name = OperationServicePara.Result,
                Type = dTOType
            };
            return result.RegisterProperty(prop);
        }
    }
}
