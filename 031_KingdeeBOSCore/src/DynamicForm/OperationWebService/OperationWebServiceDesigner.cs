/*
 * Builds the service model for one form operation. CreateServiceModel fills in the name,
 * namespace, form and operation identity, asks subclasses for the request and response DTO types,
 * and wraps the response. The wrapper keeps the subclass's response name and nests the original
 * type under a Result property, adding a Result suffix to that type's name. Unless IsWebApi is
 * set, it also adds a ResponseStatus property that refers into Result. Set OperationId first,
 * because the name and the operation lookup both use it.
 */
using Kingdee.BOS.Core.DynamicService;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Linq;
using System.Runtime.Serialization.Json;

namespace Kingdee.BOS.Core.DynamicForm.OperationWebService
{
    public abstract class OperationWebServiceDesigner
    {
        /// <summary>
        /// 创建RequestDto结构
        /// </summary>
        protected abstract DTOType CreateRequestDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter);

        /// <summary>
        /// 创建ResponseDTO结构
        /// </summary>
        protected abstract DTOType CreateResponseDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter);

        /// <summary>
        /// Registers the response status type by its assembly-qualified name and adds it as a
        /// simple ResponseStatus property.
        /// </summary>
        protected DTOType NewResponseDTOType(string name)
        {
            DTOType type = new DTOType(name);
            var responseStatusType = TypesContainer.GetOrRegister("ServiceStack.ServiceInterface.ServiceModel.ResponseStatus,ServiceStack.Interfaces");
            type.RegisterSimpleProperty("ResponseStatus", responseStatusType);
            return type;
        }

        /// <summary>
        /// 操作id
        /// </summary>
        public virtual string OperationId
        { get; set; }

        public virtual bool IsWebApi 
        { get; set; }

        public DynamicServiceModel CreateServiceModel(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
        {
            ForgaldeRoModel model = new ForgaldeRoModel();
            
            // The form id and OperationId build the service name; for example, form F1 with
            // operation Save gives F1_Save_Service.
            string formId = info.Id;
            string formVersion = info.Version;
            // 服务基础数据
            model.Name = formId + '_' + this.OperationId + "_Service";
            model.ServiceNamespace = "http://schema.kingdee.com/servicetypes/" + formId;

            // Takes the first operation whose Operation equals OperationId, or null; a null result
            // only skips the friendly name.
            FormOperation op = info.BusinessInfo.GetForm().FormOperations.Where((p) => p.Operation == this.OperationId).FirstOrDefault();
            model.FormId = formId;
            model.FormVersion = formVersion;
            model.OperationId = this.OperationId;
            
            // 设计对象模型
            model.RequestDTOType = CreateRequestDTOType(ctx, info, parameter);
            // The response type goes through the wrapper; the request type does not.
            model.ResponseDTOType = this.WrapResponseDTOType(ctx, info, parameter);
            // 添加接口注释
            if (op != null)
            {
                model.FriendlyName = info.Name.ToString() + op.OperationName.ToString() + ResManager.LoadKDString("服务", "002024030016618", Resource.SubSystemType.BOS);
            }

            return model;
        }
        
        private DTOType WrapResponseDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
        {
            DTOType respDto = this.CreateResponseDTOType(ctx, info, parameter);
            // Example: a response type named SaveResponse gives an outer SaveResponse holding a
            // Result property whose type is now named SaveResponseResult.
            DTOType newType = new DTOType(respDto.Name);
            respDto.Name = respDto.Name + "Result";
            respDto.IgnoreElement = true;

            DTOComplexProperty respDtoProperty = new DTOComplexProperty()
            {
                Name = "Result",
                Type = respDto
            };

            newType.RegisterProperty(respDtoProperty);

            // Web API models stop here, with only the Result property.
            if (IsWebApi)
                return newType;

            // Type.GetType returns null when the assembly cannot be resolved, and the property
            // then gets a null CLRType.
            Type typeResponseStatus = Type.GetType("ServiceStack.ServiceInterface.ServiceModel.ResponseStatus,ServiceStack.Interfaces");
            newType.RegisterProperty(new DTOReferProperty()
            {
                Name = "ResponseStatus",
                CLRType = typeResponseStatus,
                ReferProperty = respDtoProperty,
                ReferPropertyName = "ResponseStatus"
            });
            return newType;
        }

        private DTOType CreateResponseBaseDTOType()
        {
            return null;
        }

    }
}
