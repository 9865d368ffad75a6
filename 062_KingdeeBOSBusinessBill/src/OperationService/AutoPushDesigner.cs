/*
 * Describes the request and response shapes of the auto-push web service. The request, named after
 * the form id and operation id, has a string CreateOrgId and a "Model" collection. Each item in
 * that collection has the DTO shape built from the form's business info. The response adds a
 * "Result" property with that same shape.
 */
using System;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Business.Bill.OperationService
{
    /// <summary>
    /// 自动下推接口参数
    /// </summary>
    public class AutoPushDesigner : OperationWebServiceDesigner
    {
        /// <summary>
        /// 注册服务接口参数信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="info">表单信息</param>
        /// <param name="parameter">服务设计参数</param>
        /// <returns></returns>
        protected override DTOType CreateRequestDTOType(Context ctx, FormMetadata info,
          ServiceDesignParameter parameter)
        {
            //1、注册服务请求参数
            string formId = info.Id;
            // Unlike the audit designers, CreateOrgId is typed string here.
            DTOType type = DTOType.CreateSimpleDTOType<string>(formId + "_" + this.OperationId, "CreateOrgId", "", "");
            // Each item of Model has the form's full data shape, built from its business info with
            // empty arguments.
            type.RegisterProperty(new DTOCollectionProperty
            {
                Name = "Model",
                Type = info.BusinessInfo.BuildDTOType("", "")
            });


            return type;
        }

        /// <summary>
        /// 创建服务响应参数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="info">服务响应参数</param>
        /// <param name="parameter">服务设计参数</param>
        /// <returns></returns>
        protected override DTOType CreateResponseDTOType(Context ctx, FormMetadata info,
                                                                    ServiceDesignParameter parameter )
        {
            //1、注册服务响应参数
            string formId = info.Id;
            // Example: form A with operation B gives "A_BResponse".
            string name = formId + "_" + this.OperationId + "Response";
            DTOType responseDTOType = this.NewResponseDTOType(name);


            // RegisterProperty's return value is the method's result, so the response type carries
            // one Result object shaped like the form.
            return responseDTOType.RegisterProperty(new DTOComplexProperty()
            {
                Name = "Result",
                Type = info.BusinessInfo.BuildDTOType("", "")
            });
        }
    }
}
