/*
 * Reuses the save designer's request and response shapes unchanged. Both overrides only call the
 * base methods, so a draft request carries the same Model and options as a save request for the
 * same form and IsWebApi setting.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core;

namespace Kingdee.BOS.Business.Bill.OperationService
{
    public class DraftDesigner : SaveDesigner
    {
        protected override DTOType CreateRequestDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
        {
            return base.CreateRequestDTOType(ctx, info, parameter);
        }

        protected override DTOType CreateResponseDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
        {
            return base.CreateResponseDTOType(ctx, info, parameter);
        }
    }
}
