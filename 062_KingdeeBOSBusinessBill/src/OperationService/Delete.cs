/*
 * Turns the bill numbers and creating organization in a web service request into bill primary
 * keys, then deletes those bills through the business data service. The outcome is stored on the
 * service context as the operation result, so the numbers must resolve before the delete call
 * runs.
 */
using System.Collections;
using System.Collections.Generic;

using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Log;

using Kingdee.BOS.DataEntity.Metadata.Service;

using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Business.Bill.OperationService
{
   /// <summary>
   /// 删除
   /// </summary>
   public class Delete : OperationWebServiceBase
   {
        /// <summary>
        /// Holds the keys resolved from the request numbers; Execute sets it before passing it to
        /// the delete call.
        /// </summary>
        private object[] SelectedIDs { set; get; }
       public override void Execute()
        {
            // The request DTO is read by property name, and the Numbers value is enumerated as a
            // plain IEnumerable.
            DTOProperty property = base.ServiceContext.ServiceModel.RequestDTOType["Numbers"];
            IEnumerable commandIds = (IEnumerable)property.GetValue(base.ServiceContext.RequestDTO);
            DTOProperty property2 = base.ServiceContext.ServiceModel.RequestDTOType["CreateOrgId"];
            // The creating organization is converted to an int, with 0 passed as the fallback
            // value.
            int orgId = ObjectUtils.Object2Int(property2.GetValue(base.ServiceContext.RequestDTO), 0);
            // The organization id is passed with the numbers, so the same number is looked up
            // within that organization.
            this.SelectedIDs = OperationUtil.GetPkByNumbers(base.Model.Context, base.BillBusinessInfo, commandIds, orgId);
            base.ServiceContext.OperationResult = BusinessDataServiceHelper.Delete(base.Model.Context, base.BillBusinessInfo, this.SelectedIDs, base.Option, "");
        }
   }
}
