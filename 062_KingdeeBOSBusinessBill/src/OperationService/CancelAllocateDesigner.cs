/*
 * Builds the same shapes as the allocate designer. The request type is named formId_OperationId
 * and holds PkIds (int) and TOrgIds (string). The response is the base type named with a Response
 * suffix. With form id F1 and operation id X, the names are F1_X and F1_XResponse.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core;


namespace Kingdee.BOS.Business.Bill.OperationService
{
    /// <summary>
    /// 指定分配取消
    /// </summary>
    public class CancelAllocateDesigner : OperationWebServiceDesigner
    {
        protected override DTOType CreateRequestDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
        {
            string formid = info.Id;
            return DTOType.CreateSimpleDTOType<int>(formid + "_" + OperationId, "PkIds", "", "")
                .RegisterSimpleProperty<string>("TOrgIds");
        }
        protected override DTOType CreateResponseDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
        {
            string formid = info.Id;
            string faceTypeName = formid + "_" + OperationId + "Response";
            return base.NewResponseDTOType(faceTypeName);
        }
    }
}
