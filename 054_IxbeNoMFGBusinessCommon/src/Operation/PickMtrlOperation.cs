/*
 * Reads a JSON parameter string and, when it names a target form, opens that form as a modal child
 * of the current page, passing along a scan code. When no target form is given, it shows a notice
 * built from the product mode and type values instead. The scan code parameter holds a field key,
 * which GetValueFromView resolves against the current view, giving the related _Id entry for
 * filled base-data fields.
 */
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Mobile.Metadata.FormElement;
using Kingdee.BOS.Mobile.Web;
using System;

#nullable disable
namespace IxbeNo.MFG.BusinessCommon.Operation;

public class PickMtrlOperation : AbstractBillOperation
{
  public override IFormOperation GetNewInstance() => (IFormOperation) new PickMtrlOperation();

  protected override bool ExecuteOperation()
  {
    bool flag = false;
    // With no expression value nothing is shown, and false is returned on every path.
    if (!string.IsNullOrEmpty(this.FormOperation.Parmeter.ExpressValue))
    {
      JSONObject jsonObject = JSONObject.Parse(this.FormOperation.Parmeter.ExpressValue);
      string str = jsonObject.GetValue<string>("FType", "");
      string formId = jsonObject.GetValue<string>("FProductMode", "");
      string Key = jsonObject.GetValue<string>("FormId", "");
      if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(Key))
      {
        this.View.ShowMessage(string.Format(ResManager.LoadKDString("暂不支持({0}){1}", "015065000019051", SubSystemType.MOB), (object) formId, (object) str), MessageBoxType.Notice);
      }
      else
      {
        string scanCode = jsonObject.GetValue<string>("FScanCode", "");
        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(scanCode))
          scanCode = this.GetValueFromView(scanCode);
        this.Show(Key, scanCode);
      }
    }
    return flag;
  }

  public virtual void Show(string formId, string scanCode)
  {
    MobileShowParameter mobileShowParameter = new MobileShowParameter()
    {
      FormId = formId,
      ParentPageId = this.View.PageId
    };
    mobileShowParameter.OpenStyle.ShowType = ShowType.Modal;
    mobileShowParameter.CustomComplexParams.Add("CurrScanCode", (object) scanCode);
    // The close callback is empty, so nothing runs when the child form returns.
    this.View.ShowForm((DynamicFormShowParameter) mobileShowParameter, (Action<FormResult>) (result => { }));
  }

  public virtual string GetValueFromView(string key)
  {
    bool flag = this.View.BusinessInfo.GetField(key) is BaseDataField;
    // Bill-backed mobile forms hold their data in BillModel rather than View.Model, so the lookup
    // branches on whether a bill form id is set.
    if (((MobileBillForm) this.View.BusinessInfo.GetForm()).BillFormId != null)
    {
      MobileBillView view = (MobileBillView) this.View;
      object obj = ((IDynamicFormModel) view.BillModel).GetValue(key);
      // For key "FMaterial" on a filled base-data field this returns DataObject["FMaterial_Id"];
      // otherwise the raw value is converted to a string.
      if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(obj) && flag)
        return Convert.ToString(((IDynamicFormModel) view.BillModel).DataObject[key + "_Id"]);
      return Convert.ToString(obj);
    }
    object viewValue = this.View.Model.GetValue(key);
    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(viewValue) && flag)
      return Convert.ToString(this.View.Model.DataObject[key + "_Id"]);
    return Convert.ToString(viewValue);
  }
}
