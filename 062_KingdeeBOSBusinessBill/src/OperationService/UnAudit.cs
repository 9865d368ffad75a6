/*
 * Runs the inherited status conversion for an un-audit operation with a two-item argument list,
 * the string "2" and an idea value, and stores the result as the operation result.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.DataEntity.Metadata.Service;
using System.Collections.Generic;

namespace Kingdee.BOS.Business.Bill.OperationService
{
    public class UnAudit : AbstractStatusConvert
    {
        /// <summary>
        /// 公共执行方法
        /// </summary>
        public override void Execute()
        {
            StatusConvertItem statusItem = base.ServiceContext.FormOperation.Parmeter as StatusConvertItem;
            List<object> parms = new List<object>();
            parms.Add("2");
            // When the status item names an idea key, the Idea value is read from the request;
            // otherwise an empty string keeps the list at two items.
            if (!string.IsNullOrEmpty(statusItem.IdeaKey))
            {
                DTOProperty ideaProp = base.ServiceContext.ServiceModel.RequestDTOType[StatusConvertServicePara.Idea];
                parms.Add(ideaProp.GetValue(base.ServiceContext.RequestDTO));
            }
            else
            {
                parms.Add("");
            }

            base.ServiceContext.OperationResult = base.ExecuteStatusConvert(parms);
        }
    }
}
