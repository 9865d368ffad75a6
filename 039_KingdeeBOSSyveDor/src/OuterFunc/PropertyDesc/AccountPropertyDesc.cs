/*
 * Lets a report function's account parameter be edited in a modal picker that needs an account
 * book. EditValue gets the book number from GetAccountBookNumber, which looks first at a sibling
 * account-book parameter and then at the report settings kept in the view session. Without a book
 * number it shows an error and opens nothing. Otherwise it opens the picker with the function
 * name, the current value and the book number, and writes any returned value back into the model
 * field.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 科目参数描述
    /// </summary>
    public class AccountPropertyDesc : StringPropertyDesc, ICustomPropertyDesc
    {
        /// <summary>
        /// Returns true so the parameter gets an edit button; the editing itself is done in
        /// EditValue.
        /// </summary>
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
            // The session entry is optional. When it is missing, or is not a ReportProperty,
            // reportProperty stays null and only a sibling parameter can supply the book.
            if (view.Session.TryGetValue("ReportProperty", out reportPropertyValue))
            {
                reportProperty = (reportPropertyValue as ReportProperty);
            }
            string acctBookNumber = GetAccountBookNumber(adpter, reportProperty);
            // A null, empty or whitespace-only book number stops here, before any form is built.
            if (string.IsNullOrWhiteSpace(acctBookNumber))
            {
                view.ShowErrMessage(ResManager.LoadKDString("账簿不能为空，请先输入账簿！", "002410030020889", SubSystemType.REPORT), "");
                return;
            }
            DynamicFormShowParameter dfsp = new DynamicFormShowParameter();
            dfsp.FormId = "GARTEDOR_AccountParams";
            //OpenStyle OpenStyle
            dfsp.OpenStyle.ShowType = ShowType.Modal;
            //自定义复杂参数
            dfsp.CustomComplexParams.Add("FuncName", adpter.FunctionInfo.Name);
            //控制参数
            dfsp.CustomComplexParams.Add("OrgValue", this.Value);
            // The picker gets the current value as OrgValue, together with the resolved book
            // number.
            dfsp.CustomComplexParams.Add("AcctBookNumber", acctBookNumber);
            view.ShowForm(dfsp, p =>
            {
                // A null ReturnData leaves the field unchanged; any other result is written as-is
                // under FieldKey.
                if (p.ReturnData != null)
                {
                    view.Model.SetValue(this.FieldKey, p.ReturnData);
                }
            });
        }

        /// <summary>
        /// Takes the first sibling that is a DynamicBaseDataPropertyDesc bound to BD_AccountBook.
        /// If that gives a blank string, it uses the report's explicit book number and then its
        /// default. Example: no book parameter, an empty AcctParameter.AcctBookNumber and a
        /// DefaultAcctBookNumber of "001" give "001".
        /// </summary>
        private string GetAccountBookNumber(FunctionElementAdpter adpter, ReportProperty reportProperty)
        {
            string accountBookNumber = "";
            //账簿编码
            foreach(GARTEDORPropertyDescBase propertyDescBase in adpter.PropertyDescCollection)
            {
                DynamicBaseDataPropertyDesc propertyDescBaseType = propertyDescBase as DynamicBaseDataPropertyDesc;
                if (propertyDescBaseType != null && propertyDescBaseType.BaseDataFormID == "BD_AccountBook")
                {
                    accountBookNumber = propertyDescBase.ValueToString;
                    break;
                }
            }
            if (string.IsNullOrWhiteSpace(accountBookNumber) && reportProperty != null)
            {
                accountBookNumber = string.IsNullOrWhiteSpace(reportProperty.AcctParameter.AcctBookNumber) ? reportProperty.DefaultAcctBookNumber : reportProperty.AcctParameter.AcctBookNumber;
            }
            return accountBookNumber;
        }
    }
}
