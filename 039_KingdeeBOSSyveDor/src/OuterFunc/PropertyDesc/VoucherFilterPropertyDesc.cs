/*
 * Lets a function parameter hold a voucher filter that is edited in a modal form and needs an
 * account book. EditValue takes the ReportProperty stored in the view session and resolves an
 * account book number through GetAccountBookNumber. If no number is found it shows a notice;
 * otherwise it opens GARTEDOR_VOUCHERFILTER with that number and the current value. The value
 * returned by the form replaces the field value.
 */
using static Kingdee.BOS.Context;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class VoucherFilterPropertyDesc : StringPropertyDesc, ICustomPropertyDesc
    {
		public override bool ShowEditButton
		{
			get
			{
				return true;
			}
		}
		public void EditValue(IDynamicFormView view, FunctionElementAdpter adpter)
		{
			ReportProperty reportProperty = null;
			object obj;
			if (view.Session.TryGetValue("ReportProperty", out obj))
			{
				// A session entry of another type becomes null through the as cast, so the lookup
				// then depends only on the other parameters.
				reportProperty = (obj as ReportProperty);
			}
			string text = this.GetAccountBookNumber(adpter, reportProperty);
			if (string.IsNullOrWhiteSpace(text))
			{
				view.ShowErrMessage(ResManager.LoadKDString("账簿不能为空，请先输入账簿！", "002410030020889", SubSystemType.REPORT, new object[0]), "", MessageBoxType.Notice);
			}
			else
			{
				DynamicFormShowParameter dynamicFormShowParameter_0 = new DynamicFormShowParameter();
				dynamicFormShowParameter_0.FormId = "GARTEDOR_VOUCHERFILTER";
				dynamicFormShowParameter_0.OpenStyle.ShowType = ShowType.Modal;
				dynamicFormShowParameter_0.CustomComplexParams.Add("AcctBookNumber", text);
				dynamicFormShowParameter_0.CustomComplexParams.Add("VoucherInfo", this.Value);
				view.ShowForm(dynamicFormShowParameter_0, delegate (FormResult p)
				{
					if (p.ReturnData != null)
					{
						// SetValue runs only when the form returns non-null data, so the existing
						// filter stays as it was otherwise.
						view.Model.SetValue(this.FieldKey, p.ReturnData);
					}
				});
			}
		}

		private string GetAccountBookNumber(FunctionElementAdpter adpter, ReportProperty reportProperty)
		{
			string text = "";
			// Uses the first parameter that is a base-data descriptor for BD_AccountBook and stops
			// there, even if its text is blank.
			foreach (GARTEDORPropertyDescBase kdspropertyDescBase0 in adpter.PropertyDescCollection)
			{
				DynamicBaseDataPropertyDesc dynamicBaseDataPropertyDesc = kdspropertyDescBase0 as DynamicBaseDataPropertyDesc;
				if (dynamicBaseDataPropertyDesc != null && dynamicBaseDataPropertyDesc.BaseDataFormID == "BD_AccountBook")
				{
					text = kdspropertyDescBase0.ValueToString;
					break;
				}
			}
			if (string.IsNullOrWhiteSpace(text) && reportProperty != null)
			{
				// Falls back to the report's own account book number, and to its default when that
				// is blank; with no matching parameter and reportProperty null, the result stays
				// empty.
				text = (string.IsNullOrWhiteSpace(reportProperty.AcctParameter.AcctBookNumber) ? reportProperty.DefaultAcctBookNumber : reportProperty.AcctParameter.AcctBookNumber);
			}
			return text;
		}
	}
}
