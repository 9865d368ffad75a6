/*
 * Decides during binding whether the FTab_Line tab is shown. When the IsShowLineSelTab open
 * parameter is missing, blank or "true" in any letter case, the tab is shown and the
 * PRD_MOScheduleLineSel bill is embedded in it for editing. Otherwise the tab is hidden.
 * GetLineSelId finds that bill by matching FComputeId to the current data object's ComputeId.
 * ShowLineSelEditForm opens the bill only when an id comes back. It also passes IsShowGeneralTab
 * "false" so the embedded form hides its own general tab.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Base
{
    public class MoScheduleExceptionEdit : BaseControlEdit
    {
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);

            object IsShowLineSelTab = this.View.OpenParameter.GetCustomParameter("IsShowLineSelTab");
            // A missing parameter counts as "show", so the tab is visible unless a caller
            // explicitly sends something other than "true".
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(IsShowLineSelTab) ||
                StringUtils.EqualsIgnoreCase("true", IsShowLineSelTab.ToString()))
                {
                    this.View.GetControl("FTab_Line").Visible = true;
                    // The tab is made visible before the form is embedded, so with no matching
                    // bill it stays visible but empty.
                    this.ShowLineSelEditForm();
                }else{
                    this.View.GetControl("FTab_Line").Visible = false;

                }
        }

        /// <summary>
        /// 产线条件选择
        /// </summary>
        private void ShowLineSelEditForm()
        {
            string lineSelBillId = GetLineSelId();
            // No line-selection bill exists for this ComputeId, so nothing is embedded.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(lineSelBillId))
            {
                return;
            }

            BillShowParameter showPatameter = new BillShowParameter();
            //表单类型，指明打开时显示为Tab等
            showPatameter.OpenStyle.ShowType = ShowType.InContainer;
            // Must equal the tab key made visible in BeforeBindData, or the form has no container
            // to open in.
            showPatameter.OpenStyle.TagetKey = "FTab_Line";
            //显示表单ID
            showPatameter.FormId = "PRD_MOScheduleLineSel";
            //父页面ID
            showPatameter.ParentPageId = this.View.PageId;
            //显示表单的主键值
            showPatameter.PKey = lineSelBillId.ToString();
            //状态，可修改还是只读
            showPatameter.Status = OperationStatus.EDIT;
            
            // MoScheduleLineSelEdit.BeforeBindData hides FTabGeneral only on an explicit "false",
            // which this value supplies.
            showPatameter.CustomParams.Add("IsShowGeneralTab", "false");

            this.View.ShowForm(showPatameter);
            this.View.SendDynamicFormAction(this.View);
        }

        private string GetLineSelId()
        {
            string rtn = string.Empty;
            // Assumes the data object has a non-null ComputeId; ToString on a null value throws.
            string computeID = this.Model.DataObject["ComputeId"].ToString();
            // Despite the variable name, this is a filter clause. Single quotes are doubled for
            // SQL, so ab'c becomes FComputeId='ab''c'.
            string orderBy = string.Format("{0}='{1}'", "FComputeId", computeID.Replace("'", "''"));
            List<SelectorItemInfo> fieldKeys = new List<SelectorItemInfo>
                {
                    new SelectorItemInfo("FId"),
                };
            // Only the first matching bill is used if several share the same ComputeId.
            var moScheduleLineSelInfo = MFGServiceHelper.GetBaseBillInfo(
                this.Context
                , "PRD_MOScheduleLineSel"
                , fieldKeys
                , orderBy
                , "").FirstOrDefault();
            if (moScheduleLineSelInfo != null)
            {
                // The FId selector comes back under the key "Id".
                rtn = moScheduleLineSelInfo["Id"].ToString();
            }
            return rtn;
        }
    }
}
