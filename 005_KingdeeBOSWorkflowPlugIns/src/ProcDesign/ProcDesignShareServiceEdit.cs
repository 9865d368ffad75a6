/*
 * Extends the approval-info designer page with shared-service settings for a workflow element
 * whose action event is a ShareServiceAction. The GetValue override copies six shared-service
 * arguments onto that action, and the SetValue override writes them back to the page, each after
 * the base class handles the approval fields. The consignor-organisation name field has its own F7
 * picker. It opens a design-context form with the organisation data and writes the returned key
 * and name into two fields.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Workflow.ActionEvents;
using Kingdee.BOS.Workflow.Extends.Elements;

namespace Kingdee.BOS.Workflow.PlugIns.ProcDesign
{
    /// <summary>
    /// 共享中心_工作流共享服务动作设置
    /// </summary>
    [Description("共享中心_工作流共享服务动作设置")]
    public class ProcDesignShareServiceEdit : ProcDesignApprovalInfo
    {
        /// <summary>
        /// Form field keys for the consignor organisation. The picker callback fills both fields
        /// together, and both are copied to and from the action under these same keys.
        /// </summary>
        private const string KEY_ConsignorOrgKey = "FShareConsignorOrgKey";
        private const string KEY_ConsignorOrgName = "FShareConsignorOrgName";
        protected override void GetValue()
        {
            base.GetValue();

            // Runs after the base class so the shared-service arguments are added to the approval
            // data it has already collected.
            GetShareCenterConfig();
        }

        private void GetShareCenterConfig()
        {
            // The element's ActionEvent must be a ShareServiceAction. Otherwise the `as` cast
            // yields null and the first property assignment throws.
            var shareService = this._wfElement.ActionEvent as ShareServiceAction;
            shareService.ShareCenterType = this.GetConstArgument<InArgument<string>>("FShareCenterType");
            shareService.ShareCenterWork = this.GetConstArgument<InArgument<string>>("FShareCenterWork");
            shareService.ShareEntrustType = this.GetConstArgument<InArgument<ASCEntrustType>>("FShareEntrustType");
            shareService.ShareCenterId = this.GetConstArgument<InArgument<long>>("FShareCenterId");
            shareService.ShareConsignorOrgKey = this.GetConstArgument<InArgument<string>>(KEY_ConsignorOrgKey);
            shareService.ShareConsignorOrgName = this.GetConstArgument<InArgument<string>>(KEY_ConsignorOrgName);
        }

        protected override void SetValue()
        {
            base.SetValue();

            SetShareCenterConfig();
        }

        private void SetShareCenterConfig()
        {
            var shareService = this._wfElement.ActionEvent as ShareServiceAction;
            // Type, work and entrust type are written whatever their value. The centre id below is
            // written only when it holds a usable number.
            this.SetConstArgument("FShareCenterType", shareService.ShareCenterType);
            this.SetConstArgument("FShareCenterWork", shareService.ShareCenterWork);
            this.SetConstArgument("FShareEntrustType", shareService.ShareEntrustType);
            // The centre id is pushed only when it is a constant expression with stored content
            // that parses as a long above zero. For example, "1001" is written, while "0", "-5" or
            // "abc" leave the page field as it was.
            if (shareService.ShareCenterId != null && (shareService.ShareCenterId.Expression as ConstExpression)?.ConstStorage != null)
            {
                var shareCenterId = 0L;
                var strShareCenterId = Convert.ToString((shareService.ShareCenterId.Expression as ConstExpression).ConstStorage.GetValue());

                if (long.TryParse(strShareCenterId, out shareCenterId) && shareCenterId > 0L)
                {
                    this.SetConstArgument("FShareCenterId", shareService.ShareCenterId);
                }
            }
            // The consignor key and name are written unconditionally, so both fields always mirror
            // the action.
            this.SetConstArgument(KEY_ConsignorOrgKey, shareService.ShareConsignorOrgKey);
            this.SetConstArgument(KEY_ConsignorOrgName, shareService.ShareConsignorOrgName);
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // Only the consignor-organisation name field gets the custom picker. F7 on any other
            // field keeps the base behaviour.
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, KEY_ConsignorOrgName))
            {
                this.ConsignorOrgBeforeF7(e);
            }
        }

        private void ConsignorOrgBeforeF7(BeforeF7SelectEventArgs e)
        {
            // The organisation part of the flow design context is serialised to JSON for the
            // picker form. ConsignorOrgF7Return handles the selection.
            WorkflowPlugInHelper.ShowDesignContextDynamicForm(this.View, JsonConvert.SerializeObject(_flowDesignContextData.DesignContextDataForOrganization), ConsignorOrgF7Return);
        }

        private void ConsignorOrgF7Return(FormResult result)
        {
            // A null ReturnData, for example from a closed picker, leaves both fields unchanged.
            // Any other value must be a KeyValuePair<string, string>, or the cast throws.
            if (result.ReturnData != null)
            {
                KeyValuePair<string, string> returnData = (KeyValuePair<string, string>)result.ReturnData;
                View.Model.SetValue(KEY_ConsignorOrgKey, returnData.Key);
                View.Model.SetValue(KEY_ConsignorOrgName, returnData.Value);
            }
        }
    }
}
