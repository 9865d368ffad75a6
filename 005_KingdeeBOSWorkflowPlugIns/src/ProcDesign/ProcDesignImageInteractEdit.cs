/*
 * Adds image-interaction settings to the invoke-operation action editor: which interface to call,
 * key and display-name pairs for scan, department, user, amount and date, and a rescan flag.
 * GetValue copies these form fields into the action after the base class has stored its own
 * fields. SetValue copies them back after the base has filled its fields, so both lists must use
 * the same field keys. BeforeF7Select lets the designer pick each key/name pair from a
 * design-context dialog instead of typing it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Newtonsoft.Json;
using Kingdee.BOS.Workflow.ActionEvents;

namespace Kingdee.BOS.Workflow.PlugIns.ProcDesign
{
    /// <summary>
    /// 共享中心_工作流影像对接
    /// </summary>
    [Description("共享中心_工作流影像对接动作设置")]
    public class ProcDesignImageInteractEdit : ProcDesignInvokeOperationInfo
    {
        /// <summary>
        /// Field key for the interface choice. GetValue and SetValue both use it, so the stored
        /// argument and the form field stay tied to one name.
        /// </summary>
        private const string KEY_InvokeInterface = "FInvokeInterface";

        /// <summary>
        /// 获取值
        /// </summary>
        protected override void GetValue()
        {
            // The base stores the name, description, operation and variable bindings first. The
            // image-specific arguments are added to the same action afterwards.
            base.GetValue();

            // This is the same action object the base edits through _action, viewed here as the
            // image-interaction type so its extra arguments can be set. Each key field holds the
            // picked identifier and each name field holds the text shown for it.
            var action = this._wfElement.ActionEvent as ImageInteractAction;
            action.InvokeInterface = GetConstArgument<InArgument<ASCInvokeInterface>>(KEY_InvokeInterface);
            action.BillScanKey = GetConstArgument<InArgument<string>>("FBillScanKey");
            action.BillScanName = GetConstArgument<InArgument<string>>("FBillScanName");
            action.BillDepartKey = GetConstArgument<InArgument<string>>("FBillDepartKey");
            action.BillDepartName = GetConstArgument<InArgument<string>>("FBillDepartName");
            action.BillUserKey = GetConstArgument<InArgument<string>>("FBillUserKey");
            action.BillUserName = GetConstArgument<InArgument<string>>("FBillUserName");
            action.BillAmountKey = GetConstArgument<InArgument<string>>("FBillAmountKey");
            action.BillAmountName = GetConstArgument<InArgument<string>>("FBillAmountName");
            action.BillDateKey = GetConstArgument<InArgument<string>>("FBillDateKey");
            action.BillDateName = GetConstArgument<InArgument<string>>("FBillDateName");
            action.IsRescan = GetConstArgument<InArgument<bool>>("FIsRescan");
        }

        /// <summary>
        /// 设置值
        /// </summary>
        protected override void SetValue()
        {
            // The base fills the shared fields first. The lines below then load each stored
            // argument back into the form field with the same key used in GetValue.
            base.SetValue();

            var action = this._wfElement.ActionEvent as ImageInteractAction;
            SetConstArgument(KEY_InvokeInterface, action.InvokeInterface);
            SetConstArgument("FBillScanKey", action.BillScanKey);
            SetConstArgument("FBillScanName", action.BillScanName);
            SetConstArgument("FBillDepartKey", action.BillDepartKey);
            SetConstArgument("FBillDepartName", action.BillDepartName);
            SetConstArgument("FBillUserKey", action.BillUserKey);
            SetConstArgument("FBillUserName", action.BillUserName);
            SetConstArgument("FBillAmountKey", action.BillAmountKey);
            SetConstArgument("FBillAmountName", action.BillAmountName);
            SetConstArgument("FBillDateKey", action.BillDateKey);
            SetConstArgument("FBillDateName", action.BillDateName);
            SetConstArgument("FIsRescan", action.IsRescan);
        }

        /// <summary>
        /// 查询动态类型
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // This runs after the base handler, which only reacts to the variable fields. These
            // cases compare the field key exactly as written, whereas the base upper-cases it
            // first.
            switch (e.FieldKey)
            {
                case "FBillScanName":
                    // Opens the selection dialog over the serialized design context. A returned
                    // KeyValuePair puts its Key in FBillScanKey and its Value in FBillScanName; a
                    // null result leaves both fields as they were.
                    WorkflowPlugInHelper.ShowDesignContextDynamicForm(this.View, 
                        JsonConvert.SerializeObject(_flowDesignContextData.DesignContextData),
                        result =>
                        {
                            if (result.ReturnData != null)
                            {
                                var obj = (KeyValuePair<string, string>)result.ReturnData;
                                View.Model.SetValue("FBillScanKey", obj.Key);
                                View.Model.SetValue("FBillScanName", obj.Value);
                            }
                        });
                    break;
                // The department pair draws from the department-specific context data rather than
                // the general one.
                case "FBillDepartName":
                    WorkflowPlugInHelper.ShowDesignContextDynamicForm(this.View, 
                        JsonConvert.SerializeObject(_flowDesignContextData.DesignContextDataForDepartment),
                        result =>
                        {
                            if (result.ReturnData != null)
                            {
                                var obj = (KeyValuePair<string, string>)result.ReturnData;
                                View.Model.SetValue("FBillDepartKey", obj.Key);
                                View.Model.SetValue("FBillDepartName", obj.Value);
                            }
                        });
                    break;
                // The user pair uses the user-specific context data and is filled the same way as
                // above.
                case "FBillUserName":
                    WorkflowPlugInHelper.ShowDesignContextDynamicForm(this.View, 
                        JsonConvert.SerializeObject(_flowDesignContextData.DesignContextDataForUser),
                        result =>
                        {
                            if (result.ReturnData != null)
                            {
                                var obj = (KeyValuePair<string, string>)result.ReturnData;
                                View.Model.SetValue("FBillUserKey", obj.Key);
                                View.Model.SetValue("FBillUserName", obj.Value);
                            }
                        });
                    break;
                // The amount and date pairs pick from the same general context data as the scan
                // pair, writing only into different key and name fields.
                case "FBillAmountName":

                    WorkflowPlugInHelper.ShowDesignContextDynamicForm(this.View, 
                        JsonConvert.SerializeObject(_flowDesignContextData.DesignContextData),
                        result =>
                        {
                            if (result.ReturnData != null)
                            {
                                var obj = (KeyValuePair<string, string>)result.ReturnData;
                                View.Model.SetValue("FBillAmountKey", obj.Key);
                                View.Model.SetValue("FBillAmountName", obj.Value);
                            }
                        });
                    break;
                case "FBillDateName":
                    WorkflowPlugInHelper.ShowDesignContextDynamicForm(this.View, 
                        JsonConvert.SerializeObject(_flowDesignContextData.DesignContextData),
                        result =>
                        {
                            if (result.ReturnData != null)
                            {
                                var obj = (KeyValuePair<string, string>)result.ReturnData;
                                View.Model.SetValue("FBillDateKey", obj.Key);
                                View.Model.SetValue("FBillDateName", obj.Value);
                            }
                        });
                    break;
            }
        }
    }
}
