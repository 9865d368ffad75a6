/*
 * Runs from a discrete (mobile) production screen and opens the technical documents form
 * SFC_MobielTechDocs. The operation's parameter expression is JSON whose FSeqNumber, FOpernumber
 * and MoEntryId values name fields on the current view. GetValueFromView turns each field name
 * into the field's current value, which is then passed on as a custom parameter together with the
 * operate option's UIParamTransInfo. ExecuteOperation returns false on every path.
 */
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Metadata.FormElement;
using Kingdee.BOS.Mobile.Web;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Data;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.BusinessCommon.Operation
{
    /// <summary>
    /// 离散技术参考资料子项
    /// </summary>
    public class DiscreteTechDocOperation : AbstractBillOperation
    {
        /// <summary>
        /// Each run gets a fresh instance.
        /// </summary>
        public override IFormOperation GetNewInstance()
        {
            return new DiscreteTechDocOperation();
        }

        protected override bool ExecuteOperation()
        {
            // With no expression configured, nothing is opened.
            if (!string.IsNullOrEmpty(FormOperation.Parmeter.ExpressValue))
            {
                // For example, an expression {"FSeqNumber":"FSeq"} makes the FSeqNumber parameter
                // carry the value of the view's FSeq field.
                var parseExpress = JSONObject.Parse(FormOperation.Parmeter.ExpressValue);
                var paraInfo = Option.GetVariableValue<object>("UIParamTransInfo", null);
                // Without UIParamTransInfo in the operate option, the operation is treated as not
                // running from a discrete screen, and only the message below is shown.
                if (paraInfo != null)
                {
                    var FSeqNumber = GetValueFromView(parseExpress.GetValue<string>("FSeqNumber", ""));
                    var FOpernumber = GetValueFromView(parseExpress.GetValue<string>("FOpernumber", ""));
                    var MoEntryId = GetValueFromView(parseExpress.GetValue<string>("MoEntryId", ""));
                    Kingdee.BOS.Mobile.MobileShowParameter formShowParameter
                    = new Kingdee.BOS.Mobile.MobileShowParameter
                    {
                        FormId = "SFC_MobielTechDocs",
                        OpenStyle = { ShowType = ShowType.Default },
                        ParentPageId = View.PageId
                    };
                    formShowParameter.CustomComplexParams.Add("FOpernumber", FOpernumber);
                    formShowParameter.CustomComplexParams.Add("FSeqNumber", FSeqNumber);
                    formShowParameter.CustomComplexParams.Add("MoEntryId", MoEntryId);
                    // Tells the opened form that it was launched from a discrete screen.
                    formShowParameter.CustomComplexParams.Add("isDiscrete", true);//判断是否离散界面
                    formShowParameter.CustomComplexParams.Add("UIParamTransInfo", paraInfo);
                    View.ShowForm(formShowParameter, new Action<FormResult>(result =>
                    {
                    }));
                }
                else
                {
                    View.ShowMessage(ResManager.LoadKDString("请在离散界面定义该操作！", "015065000019065", SubSystemType.MFG));
                }
                // False is returned whether or not the form was opened.
                return false;
            }
            return false;
        }
        /// <summary>
        /// For a mobile bill form bound to a bill, the value is read from the underlying bill
        /// model; otherwise it comes from the view's own model. A non-empty base-data field returns
        /// its companion "&lt;key&gt;_Id" property from the data object instead of the base-data
        /// object. For example, a non-empty base field FMaterialId returns
        /// DataObject["FMaterialId_Id"]. Any other value, empty ones included, is returned as
        /// Convert.ToString of the value, so null gives "". This method is virtual, so subclasses
        /// can override it.
        /// </summary>
        public virtual string GetValueFromView(string key)
        {
            // GetField returns null for a key it does not know, and "is" on null is false, so an
            // unknown key is treated as a plain field.
            bool isBase = View.BusinessInfo.GetField(key) is BaseDataField;
            if (View.BusinessInfo.GetForm() is MobileBillForm && ((MobileBillForm)View.BusinessInfo.GetForm()).BillFormId != null)
            {
                MobileBillView view = View as MobileBillView;
                var kdValue = view.BillModel.GetValue(key);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(kdValue))
                {
                    if (isBase)
                        return Convert.ToString(view.BillModel.DataObject[key + "_Id"]);
                }
                return Convert.ToString(kdValue);
            }
            else
            {
                var kdValue = View.Model.GetValue(key);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(kdValue))
                {
                    if (isBase)
                        return Convert.ToString(View.Model.DataObject[key + "_Id"]);
                }
                return Convert.ToString(kdValue);
            }
        }
    }
}
