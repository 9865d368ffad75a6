/*
 * Audits records by building a two-item parameter list for the inherited status conversion: the
 * fixed value "1" first, then the request's Idea text or an empty string.
 */
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.JSON;
using System.Collections.Generic;

namespace Kingdee.BOS.WebApi.ForgaldeRo
{
    /// <summary>
    /// 实体单据审核
    /// </summary>
    public class Audit : AbstractStatusConvert
    {
        /// <summary>
        /// Audit
        /// </summary>
        public override void Execute()
        {
            StatusConvertItem statusConvertItem = ServiceContext.FormOperation.Parmeter as StatusConvertItem;

            List<object> parameters = new List<object>();
            parameters.Add("1");
            // The Idea property is read only when the operation's parameter names an idea key;
            // otherwise an empty string keeps the list at two items.
            if (!string.IsNullOrEmpty(statusConvertItem.IdeaKey))
            {
                DTOProperty ideaProperty = ServiceContext.ServiceModel.RequestDTOType["Idea"];
                parameters.Add(ideaProperty.GetValue(ServiceContext.RequestDTO));
            }
            else
            {
                parameters.Add("");
            }

            ServiceContext.OperationResult = ExecuteStatusConvert(parameters);
        }
    }
}
