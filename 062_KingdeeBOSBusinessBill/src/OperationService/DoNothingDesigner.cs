/*
 * Defines the request and response types for the DoNothing operation. The request holds a
 * Parameters string and a Model property typed from the form's business info, and web API calls
 * also get Numbers and Ids. The response is the base response named from the form id, the
 * operation id and "Response".
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.DataEntity.Metadata.Service;

namespace Kingdee.BOS.Business.Bill.OperationService
{
    public class DoNothingDesigner : OperationWebServiceDesigner
    {
        protected override DTOType CreateRequestDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
        {
            string text = info.Id;
            DTOType dTOType = DTOType.CreateSimpleDTOType<string>(text + "_" + base.OperationId, OperationServicePara.Parameters, "", "");
            // Web API calls get the model-update shape of the form's type; other calls get the
            // plain type built by BuildDTOType.
            DTOType dTOType2 = base.IsWebApi ? info.BusinessInfo.BuildWebApiDTOType(EWebApiParamType.ModelUpdate) : info.BusinessInfo.BuildDTOType("", "");
            if (base.IsWebApi)
            {
                dTOType.RegisterSimpleProperty<System.Collections.Generic.List<string>>(OperationServicePara.Numbers);
                dTOType.RegisterSimpleProperty<string>(OperationServicePara.Ids);
            }
            return dTOType.RegisterProperty(new DTOComplexProperty
            {
                Name = OperationServicePara.Model,
                Type = dTOType2
            });
        }

        protected override DTOType CreateResponseDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
        {
            string text = info.Id;
            string value = text + "_" + base.OperationId + "Response";
            return base.NewResponseDTOType(value);
        }
    }
}
