/*
 * Runs the un-audit status conversion. It passes a parameter list holding the status value "2",
 * then the request's Idea value when the operation defines an IdeaKey, or an empty string
 * otherwise.
 */
using Kingdee.BOS.Core.Metadata.StatusElement;
using System.Collections.Generic;

namespace Kingdee.BOS.WebApi.ForgaldeRo
{
    public class UnAudit : AbstractStatusConvert
    {
		public override void Execute()
		{
			StatusConvertItem statusConvertItem = this.ServiceContext.FormOperation.Parmeter as StatusConvertItem;
			List<object> list = new List<object>();
			list.Add("2");
			if (!string.IsNullOrEmpty(statusConvertItem.IdeaKey))
			{
				Kingdee.BOS.DataEntity.Metadata.Service.DTOProperty dTOProperty = this.ServiceContext.ServiceModel.RequestDTOType["Idea"];
				list.Add(dTOProperty.GetValue(this.ServiceContext.RequestDTO));
			}
			else
			{
				list.Add("");
			}
			this.ServiceContext.OperationResult = base.ExecuteStatusConvert(list);
		}
    }
}
