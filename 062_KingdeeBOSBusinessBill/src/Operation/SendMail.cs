/*
 * Opens a modal mail-sending form for the current records and reports the outcome as an operation
 * result. ExecuteOperation works out which record keys to send from the kind of view it runs in,
 * and packs them with any configured field keys into the show parameters. It then returns null
 * straight away. The result is built later, in the callback that runs when the mail form closes,
 * from the dictionary the form hands back; that callback then drives AfterExcuteOperation and
 * AfterOperation.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.Operation;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Business.Bill.Operation
{
	/// <summary>
	/// 发送邮件操作
	/// </summary>
	public class SendMail : AbstractDynamicFormOperation
	{
		protected override IOperationResult ExecuteOperation()
		{
			// Stays null when a list has no current row, when a bill's first property is empty, or
			// when no case below matches.
			string[] selectedRowPkIds = null;
			if (this.View is Core.List.IListView)
			{
				if (base.ListView.CurrentSelectedRowInfo != null)
				{
					selectedRowPkIds = this.SelectedRows.GetPrimaryKeyValues();
				}
			}
			else if (this.View is Core.Bill.IBillView)
			{
				// Takes the data object's first property by index rather than by name.
				var intPkId = Convert.ToString(base.BillView.Model.DataObject[0]);
				if (!string.IsNullOrEmpty(intPkId))
				{
					selectedRowPkIds = new string[] { intPkId };
				}
			}
			else if (this.View is Core.Report.ISysReportView || this.View is Core.Report.ISQLReportView)
			{
				// Reports pass an empty key list, not null.
				selectedRowPkIds = new string[] { };
			}
			else if (this.View.BillBusinessInfo.GetForm().ElementType == 500)
			{
				// 预览表单
				selectedRowPkIds = new string[] { "dynamicformpreview" };
			}
			var formParameter = new DynamicFormShowParameter();
			formParameter.CustomComplexParams["Ids"] = selectedRowPkIds;
			formParameter.ParentPageId = this.View.PageId;
			formParameter.FormId = "BOS_SendMail";
			formParameter.OpenStyle.ShowType = ShowType.Modal;
			// The extra keys are added only when the operation's configured parameter is a
			// SendMailParameter; otherwise the form gets just the ids.
			SendMailParameter operationParam = this.FormOperation.Parmeter as SendMailParameter;
			if (operationParam != null)
			{
				formParameter.CustomParams.Add("DefaultType", operationParam.DefaultType);
				formParameter.CustomParams.Add("SupplierFieldKey", operationParam.SupplierFieldKey);
				formParameter.CustomParams.Add("CustomerFieldKey", operationParam.CustomerFieldKey);
				formParameter.CustomParams.Add("ReceiverFieldKey", operationParam.ReceiverFieldKey);
			}
			this.View.ShowForm(formParameter, (ret) =>
			{
				Dictionary<string, object> resultList = ret.ReturnData as Dictionary<string, object>;
				// A close without a dictionary ends here without running the after-operation
				// steps.
				if (resultList == null)
				{
					return;
				}
				SendMailOperationResult result = new SendMailOperationResult();
				// A missing "IsSuccess" entry counts as failure.
				if (resultList.ContainsKey("IsSuccess") && Convert.ToBoolean(resultList["IsSuccess"]))
				{
					result.IsSuccess = true;
				}
				else
				{
					result.IsSuccess = false;
				}
				if (resultList.ContainsKey("MailAddressFrom") && resultList["MailAddressFrom"] != null)
				{
					result.MailAddressFrom = resultList["MailAddressFrom"].ToString();
				}
				if (resultList.ContainsKey("MailAccountFrom") && resultList["MailAccountFrom"] != null)
				{
					result.MailAccountFrom = resultList["MailAccountFrom"].ToString();
				}
				if (resultList.ContainsKey("MailAddressesTo"))
				{
					// The as-cast yields null if the entry holds anything other than a
					// List<string>.
					result.MailAddressesTo = resultList["MailAddressesTo"] as List<string>;
				}
				if (resultList.ContainsKey("BillIds"))
				{
					result.BillIds = resultList["BillIds"] as List<string>;
				}
				if (resultList.ContainsKey("Message") && resultList["Message"] != null)
				{
					result.Message = resultList["Message"].ToString();
				}
				this.AfterOperation(this.AfterExcuteOperation(result, null, null));
			});
			return null;
		}

		public override IFormOperation GetNewInstance()
		{
			return new SendMail();
		}
	}
}
