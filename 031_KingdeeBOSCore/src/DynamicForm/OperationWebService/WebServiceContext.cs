/*
 * Carries one web service call. The form view, service model, operation definition and request DTO
 * are set at construction. Pre-operation, operation and batch results can be set later, and a
 * debug message buffer is kept for the whole call. ResponseDTO is created lazily from the service
 * model's response type on first read, unless one has been assigned.
 */
using System;
using Kingdee.BOS.Core.Metadata.FormElement;
using System.Text;
using Kingdee.BOS.Core.DynamicService;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm;
using System.Collections.Generic;
using Kingdee.BOS.Core.Interaction;

namespace Kingdee.BOS.Core.DynamicForm.OperationWebService
{
    /// <summary>
    /// 服务执行上下文
    /// </summary>
    public class WebServiceContext
    {
        private readonly StringBuilder _debugMessage = new StringBuilder();
        public IDynamicFormView View
        {
            get;
            private set;
        }

        public DynamicServiceModel ServiceModel
        {
            get;
            private set;
        }

        /// <summary>
        /// 表单操作定义
        /// </summary>
        public FormOperation FormOperation
        {
            get;
            private set;
        }

        
        public WebServiceContext(IDynamicFormView view, DynamicServiceModel model, object dtoObject, FormOperation formOperation)
        {
            this.View = view;
            this.ServiceModel = model;
            this.RequestDTO = dtoObject;
            this.FormOperation = formOperation;
        }
        /// <summary>
        /// 操作执行预处理结果
        /// </summary>
        public IOperationResult PreOperationResult { get; set; }

        /// <summary>
        /// 请求数据
        /// </summary>
        public object RequestDTO { get; set; }

        /// <summary>
        /// 执行后结果
        /// </summary>
        public IOperationResult OperationResult { get; set; }

        /// <summary>
        /// Response数据
        /// </summary>
        private Object respDto = null;
        public object ResponseDTO
        {
            get
            {
                if (respDto == null)
                {
                    // Created on first read; assigning null makes the next read create a fresh
                    // instance. ServiceModel must not be null at that point.
                    respDto = ServiceModel.ResponseDTOType.NewInstance();
                }
                return respDto;
            }
            set
            {
                respDto = value;
            }
        }

        public List<IOperationResult> BatchOperationResult
        {
            get;
            set;
        }

        /// <summary>
        /// The same StringBuilder, created with the context, is returned on every read, so callers
        /// append to it rather than replacing it.
        /// </summary>
        public StringBuilder DebugMessage => _debugMessage;
    }
}
