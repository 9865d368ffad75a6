/*
 * Describes the request and response shapes of the audit web service. The request type is named
 * after the form id and operation id, has an int CreateOrgId as its root property, and carries the
 * bill numbers. Web API calls add extra string flags.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;

namespace Kingdee.BOS.Business.Bill.OperationService
{
    /// <summary>
    /// 审核操作服务接口描述类
    /// </summary>
    public class AuditDesigner : OperationWebServiceDesigner
    {
        protected override DTOType CreateRequestDTOType(Context ctx, FormMetadata info,
          ServiceDesignParameter parameter)
        {
            string formId = info.Id;
            string operateName = this.OperationId;
            // Type name example: form A with operation B gives "A_B"; CreateOrgId is typed int
            // here.
            DTOType type = DTOType.CreateSimpleDTOType<int>(formId + "_" + operateName, "CreateOrgId", "", "");
            // Numbers lists the bill numbers that GetPKs turns into primary keys.
            type.RegisterSimpleProperty<List<string>>("Numbers");
            type.RegisterSimpleProperty<string>("Ids");
            type.RegisterSimpleProperty<string>("InterationFlags");
            // These three properties exist only when the service is exposed as a Web API.
            if (this.IsWebApi)
            {
                type.RegisterSimpleProperty<string>("NetworkCtrl");
                type.RegisterSimpleProperty<string>("IsVerifyProcInst");
                type.RegisterSimpleProperty<string>("IgnoreInterationFlag");
            }
            
            return type;
        }
        protected override DTOType CreateResponseDTOType(Context ctx, FormMetadata info,
                                                                    ServiceDesignParameter parameter)
        {
            string formId = info.Id;
            string operateName = this.OperationId;
            // Example: form A with operation B gives the response type "A_BResponse", with no
            // properties added beyond the base response.
            string name = formId + "_" + operateName + "Response";
            DTOType responseDTOType = this.NewResponseDTOType(name);
            return responseDTOType;
        }
    }
}
