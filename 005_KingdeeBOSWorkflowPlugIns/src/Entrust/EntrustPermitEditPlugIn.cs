/*
 * Fills the FEntrustPermit grid with one row per workflow template when the permit form binds,
 * copying each template's FTMPID and FISALLOWENTRUST from EntrustServiceHelper.GetTemplate. A
 * toolbar button opens the WF_EntrustRule list in administrator mode. A successful save is
 * confirmed with an advisory message.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.ServiceHelper;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Web.UI.WebControls;


namespace Kingdee.BOS.Workflow.PlugIns.Entrust
{
    /// <summary>
    /// 流程委托设置编辑
    /// </summary>
    [Description("流程委托设置编辑，formid：WF_EntrustPermit")]
    public class EntrustPermitEditPlugIn : AbstractDynamicFormPlugIn
    {
        public override void BeforeBindData(EventArgs e)
        {
            // Each returned row supplies FTMPID and FISALLOWENTRUST; an empty collection leaves
            // the grid with no rows.
            DynamicObjectCollection template = EntrustServiceHelper.GetTemplate(this.Context);
            Entity entity = this.View.BusinessInfo.GetEntity("FEntrustPermit");
            // BeginIniti and EndIniti wrap all row creation and value writes, and
            // base.BeforeBindData runs only after EndIniti.
            this.Model.BeginIniti();
            foreach (DynamicObject item in template)
            {
                // The new row is requested at index 0, and the two SetValue calls after it pass no
                // row index.
                this.Model.CreateNewEntryRow(entity, 0);
                this.Model.SetValue("FISALLOWENTRUST", item["FISALLOWENTRUST"]);
                this.Model.SetValue("FTMPID", item["FTMPID"]);
            }
            this.Model.EndIniti();
            base.BeforeBindData(e);

        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {

            if (e.BarItemKey == "tbConsignRule")
            {
                //FlowAdmin  流程管理员
                ListShowParameter listShowParameter = new ListShowParameter();
                listShowParameter.FormId = "WF_EntrustRule";
                listShowParameter.OpenStyle.ShowType = Kingdee.BOS.Core.DynamicForm.ShowType.MainNewTabPage;
                // FlowAdmin "1" is the same custom parameter that the rule edit plugins in this
                // namespace read in OnInitialize. It decides how FCONSIGNER is locked and whether
                // the consigner defaults to the current user.
                listShowParameter.CustomParams.Add("FlowAdmin", "1");
                this.View.ShowForm(listShowParameter);
            }
        }
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            // The message appears only for a save whose result exists and succeeded; the operation
            // name is lowered first, so the match ignores case.
            if (e.Operation.Operation.ToLowerInvariant() == "save"
                && e.OperationResult != null && e.OperationResult.IsSuccess)
            {
                View.ShowMessage(
                 ResManager.LoadKDString("设置成功!", "002406030028560", SubSystemType.BOS), MessageBoxType.Advise);
            }
        }
    }
}
