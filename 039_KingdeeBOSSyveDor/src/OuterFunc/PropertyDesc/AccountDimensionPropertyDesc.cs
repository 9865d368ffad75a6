/*
 * Provides a text parameter with an edit button that opens a modal account-and-dimension picker
 * for the function being edited. Before opening the form, it resolves an account book number. It
 * looks first at any account-book dynamic base-data parameter of the same function, then at the
 * report properties kept in the view session. With no book it shows a notice and stops. The picker
 * receives the function name, the current value, the book number and the text of the function's
 * second parameter, and any data it returns is written back into this parameter's field.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Resource;
using System.ComponentModel;
using Kingdee.BOS.SyveDor.Entity;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    [Description("科目与维度参数")]
    public class AccountDimensionPropertyDesc : StringPropertyDesc,ICustomPropertyDesc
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
            #region 扩展账簿核算维度信息到账簿取数信息属性描述对象中
            object reportInfo;
            // TryGetValue leaves reportInfo null when the session has no ReportProperty entry, and
            // the as-cast also gives null for any other type. GetAccountBookNumber accepts a null
            // report property.
            view.Session.TryGetValue("ReportProperty", out reportInfo);
            var reportProperty = reportInfo as ReportProperty;
            var acctBookNumber = GetAccountBookNumber(adpter, reportProperty);
            if (string.IsNullOrWhiteSpace(acctBookNumber))
            {
                view.ShowErrMessage(ResManager.LoadKDString("账簿不能为空，请先输入账簿！",
                    "002410030020889", SubSystemType.BOS), "", MessageBoxType.Notice);
                return;
            }
            #endregion 扩展账簿核算维度信息到账簿取数信息属性描述对象中
            var dynamicParam = new Core.DynamicForm.DynamicFormShowParameter();
            dynamicParam.FormId = "GARTEDOR_AccountDimensionParams";
            dynamicParam.OpenStyle.ShowType = ShowType.Modal;
            dynamicParam.CustomComplexParams.Add("FuncName", adpter.FunctionInfo.Name);
            dynamicParam.CustomComplexParams.Add("OrgValue", Value);
            dynamicParam.CustomComplexParams.Add("AcctBookNumber", acctBookNumber);
            // The second parameter is taken by position, so the function must have at least two
            // parameters for this line to work.
            dynamicParam.CustomComplexParams.Add("FlexInfo", adpter.PropertyDescCollection.Values[1].ValueToString);
            view.ShowForm(dynamicParam, (p) =>
            {
                // A null result leaves the stored value as it was.
                if (p.ReturnData != null)
                {
                    view.Model.SetValue(this.FieldKey, p.ReturnData);
                }
            });
        }

        #region 附加属性
        /// <summary>
        /// 获取账簿编码
        /// </summary>
        /// <param name="adpter"></param>
        /// <param name="reportProperty"></param>
        /// <returns></returns>
        private string GetAccountBookNumber(FunctionElementAdpter adpter,ReportProperty reportProperty)
        {
            var acctBookNumber = string.Empty;
            foreach (var item in adpter.PropertyDescCollection)
            {
                var dynamicProp = item as DynamicBaseDataPropertyDesc;//账簿可以选择动态基础资料
                // The first account-book parameter found wins, even if its value is empty; in that
                // case the report fallback below applies.
                if (dynamicProp != null && dynamicProp.BaseDataFormID == "BD_AccountBook")
                {
                    acctBookNumber = item.ValueToString;
                    break;
                }
            }
            if (string.IsNullOrWhiteSpace(acctBookNumber) && reportProperty != null)
            {
                // The report's account parameter book takes precedence over the report default.
                // For example, an empty AcctParameter.AcctBookNumber falls back to
                // DefaultAcctBookNumber.
                acctBookNumber = string.IsNullOrWhiteSpace(reportProperty.AcctParameter.AcctBookNumber) ? reportProperty.DefaultAcctBookNumber
                    : reportProperty.AcctParameter.AcctBookNumber;
            }
            return acctBookNumber;
        }
        #endregion 附加属性
    }
}
