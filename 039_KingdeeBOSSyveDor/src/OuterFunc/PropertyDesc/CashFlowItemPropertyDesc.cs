/*
 * Lets a cash-flow item parameter be edited in a modal picker that needs an account book.
 * EditValue gets the book from parameter Param0 or, failing that, from the report settings in the
 * view session. Without a book it shows an error. Otherwise it opens the picker with the current
 * value and the book number, and writes any returned value into the model field.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 现金流量项目参数描述
    /// </summary>
    public class CashFlowItemPropertyDesc : StringPropertyDesc,ICustomPropertyDesc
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
            //获取账簿编码
            ReportProperty reportProperty = null;
            object reportPropertyValue = null;
            // A missing session entry, or one that is not a ReportProperty, leaves reportProperty
            // null, so only Param0 can supply the book.
            if (view.Session.TryGetValue("ReportProperty", out reportPropertyValue))
            {
                reportProperty = (reportPropertyValue as ReportProperty);
            }
            string acctBookNumber = GetAccountBookNumber(adpter, reportProperty);
            // Stops before building the form when the book number is null, empty or whitespace.
            if (string.IsNullOrWhiteSpace(acctBookNumber))
            {
                view.ShowErrMessage(ResManager.LoadKDString("账簿不能为空，请先输入账簿！", "002410030020889", SubSystemType.REPORT), "");
                return;
            }
            DynamicFormShowParameter dfsp = new DynamicFormShowParameter();
            dfsp.FormId = "GARTEDOR_CashFlowItemParams";
            //OpenStyle OpenStyle
            dfsp.OpenStyle.ShowType = ShowType.Modal;
            //自定义复杂参数
            dfsp.CustomComplexParams.Add("OrgValue", this.Value);
            dfsp.CustomComplexParams.Add("AcctBookNumber", acctBookNumber);
            // A null ReturnData leaves the field as it was.
            view.ShowForm(dfsp, p =>
            {
                if (p.ReturnData != null)
                {
                    view.Model.SetValue(this.FieldKey, p.ReturnData);
                }
            });
        }

        /// <summary>
        /// Param0's value counts only if it is a string; otherwise as gives null, which the blank
        /// test treats like a missing parameter. The fallback prefers the report's explicit book
        /// number over its default, so an explicit "" with a default of "100" gives "100".
        /// </summary>
        private string GetAccountBookNumber(FunctionElementAdpter adpter, ReportProperty reportProperty)
        {
            string accountBookNumber="";
            //账簿：年级数值，账簿编码
            if (adpter.PropertyDescCollection.ContainsKey("Param0"))
            {
                accountBookNumber = adpter.PropertyDescCollection["Param0"].Value as string;
            }
            if (string.IsNullOrWhiteSpace(accountBookNumber) && reportProperty != null)
            {
                accountBookNumber = string.IsNullOrWhiteSpace(reportProperty.AcctParameter.AcctBookNumber) ? reportProperty.DefaultAcctBookNumber : reportProperty.AcctParameter.AcctBookNumber;
            }
            return accountBookNumber;
        }
    }
}
