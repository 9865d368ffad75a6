/*
 * Web-service operation that reads the "Model" collection from the request DTO, as registered by
 * AutoPushDesigner.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using System.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Business.Bill.OperationService
{
    /// <summary>
    /// 自动下推目标单据行
    /// (在开发服务里边提供该接口)
    /// </summary>
    public class AutoPush : OperationWebServiceBase
    {
        public override void Execute()
        {
            // The cast gives null when "Model" is not a collection property, and the list cast
            // throws when the value is not a List<Object>.
            DTOCollectionProperty dtoCollectioProperty = this.ServiceContext.ServiceModel.RequestDTOType["Model"] as DTOCollectionProperty;
            object models = dtoCollectioProperty.GetValue(this.ServiceContext.RequestDTO);
            List<Object> listjsonData = (List<Object>)models;
        }
    }
}
