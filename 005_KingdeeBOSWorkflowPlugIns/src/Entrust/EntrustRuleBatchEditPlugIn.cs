/*
 * Drives the batch entrust form, where one consigner, one consignee and one date range apply to
 * every template ticked in FTemplateList. The FlowAdmin custom parameter is read once in
 * OnInitialize. It decides whether the consigner defaults to the current user and how FCONSIGNER
 * is locked. Binding lists only templates that allow entrusting, defaults the expiry to the next
 * day, and turns user ids into staff values through SetStaffValue. BeforeDoOperation validates the
 * save, and a successful operation closes the form.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.Entrust
{
    /// <summary>
    /// 流程委托批量编辑
    /// </summary>
    public class EntrustRuleBatchEditPlugIn : AbstractDynamicFormPlugIn
    {

        /// <summary>
        /// Holds the FlowAdmin parameter as text; it stays empty when the parameter is absent, and
        /// every check treats that as a non-admin session.
        /// </summary>
        private string flowAdminParam = "";

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            object customParameter = e.Paramter.GetCustomParameter("FlowAdmin");
            if (customParameter != null)
            {
                // The value is compared as text later, so only a parameter whose ToString is
                // exactly "1" switches on admin mode.
                flowAdminParam = customParameter.ToString();
            }
        }

        public override void AfterCreateNewData(EventArgs e)
        {

            base.AfterCreateNewData(e);
            // For a normal user the consigner is fixed to the logged-in user; an administrator
            // starts with it blank and picks it.
            if (flowAdminParam != "1")
            {
                this.Model.SetValue("FCONSIGNER", this.View.Context.UserId);
            }

        }
        public override void BeforeBindData(EventArgs e)
        {


            DynamicObjectCollection template = EntrustServiceHelper.GetTemplate(this.Context);
            Entity entity = this.View.BusinessInfo.GetEntity("FTemplateList");
            // Server system time is used, and the expiry becomes midnight of the following day;
            // for example, any hour of day 10 gives day 11 at 00:00.
            DateTime systemDateTime = TimeServiceHelper.GetSystemDateTime(Context);
            //委托结束时间为第二天
            this.Model.BeginIniti();
            this.Model.SetValue("FEXPIRYDATE", systemDateTime.Date.AddDays(1));
            foreach (DynamicObject item in template)
            {
                // Only templates whose FISALLOWENTRUST text is "1" become rows; null or any other
                // value is skipped.
                if (item["FISALLOWENTRUST"] != null
                    && item["FISALLOWENTRUST"].ToString() == "1")
                {
                    this.Model.CreateNewEntryRow(entity, 0);
                    this.Model.SetValue("FTMPID", item["FTMPID"]);
                }
            }
            this.Model.EndIniti();
            // The staff field is derived from the consigner user id already on the data object,
            // such as the one set in AfterCreateNewData.
            SetStaffValue("FCONSIGNERSTAFF", this.Model.DataObject["consigner_id"]);
        }

        public override void AfterBindData(EventArgs e)
        {
            //FlowAdmin  流程管理员
            //管理员设置时需要设置委托人
            SetStaffValue("FCONSIGNERSTAFF", this.Model.DataObject["consigner_id"]);
            // Admin sessions pass true to LockField and all others pass false, so FCONSIGNER's
            // editability differs between the two modes.
            if (flowAdminParam == "1")
            {
                this.View.LockField("FCONSIGNER", true);
            }
            else
            {
                this.View.LockField("FCONSIGNER", false);
            }
        }

        public override void BeforeF7Select(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BeforeF7SelectEventArgs e)
        {
            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FCONSIGNERPOST":
                    string str = GetConsignerPosts();
                    // The post id list always ends with a comma, and appending 0 keeps the SQL
                    // valid. Posts 12 and 34 give "in (12,34, 0)", and a consigner with no posts
                    // gives "in ( 0)", which restricts the picker to id 0.
                    e.ListFilterParameter.Filter = $" t0.FPOSTID in ({str} 0)";
                    break;
            }
        }

        public override void AfterF7Select(AfterF7SelectEventArgs e)
        {
            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FCONSIGNEE":
                    // The staff value is set only when exactly one user is picked; zero or several
                    // selections leave FCONSIGNEESTAFF unchanged.
                    if (e.SelectRows.Count == 1)
                    {
                        SetStaffValue("FCONSIGNEESTAFF", e.SelectRows[0].PrimaryKeyValue);
                    }
                    break;
            }

        }
        /// <summary>
        /// 设置值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="userIdData"></param>
        private void SetStaffValue(string key, object userIdData)
        {
            // Null, or text that does not parse as a long, leaves the target field untouched;
            // otherwise the user id is mapped to a staff id and written to key.
            long userId = 0;
            if (userIdData != null && long.TryParse(userIdData.ToString(), out userId))
            {
                //获取UserId对应的StaffId。
                var staffId = EntrustServiceHelper.GetStaffByUserId(Context, userId);
                this.Model.SetValue(key, staffId);
            }

        }

        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            if (e.OperationResult != null && e.OperationResult.OperateResult != null)
            {
                // A result entry whose primary key text is "0" is dropped before the result is
                // shown; only the first such entry is removed.
                if (e.OperationResult.OperateResult.Any(p => p.PKValue.ToString() == "0"))
                {
                    var item = e.OperationResult.OperateResult.First(p => p.PKValue.ToString() == "0");
                    e.OperationResult.OperateResult.Remove(item);
                }
            }

            // A null result is treated like success and the form closes; a real successful result
            // also has its message box suppressed first.
            if (e.OperationResult == null || e.OperationResult.IsSuccess)
            {
                if (e.OperationResult != null)
                {
                    e.OperationResult.IsShowMessage = false;
                }
                this.View.Close();
            }
        }
        /// <summary>
        /// 获取选择流程的委托岗位
        /// </summary>
        private string GetConsignerPosts()
        {
            // With no consigner chosen the id stays 0, and the post lookup is still made with 0.
            var consigner = (DynamicObject)this.Model.GetValue("FCONSIGNER");
            long consignerId = 0;
            if (consigner != null)
            {
                consignerId = Convert.ToInt64(consigner["Id"]);
            }
            string strPostIds = "";
            var postList = WorkflowParticipantServiceHelper.GetUserPostList(this.View.Context, consignerId);
            foreach (var post in postList)
            {
                // Each post id is followed by a comma, which is the format BeforeF7Select relies
                // on when it appends 0.
                strPostIds = strPostIds + post.Key.ToString() + ",";
            }
            return strPostIds;
        }

        public override void DataChanged(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key.ToUpperInvariant())
            {
                // Start and end stay ordered by moving the other field: setting the start to day
                // 10 while the expiry is day 8 raises the expiry to day 10.
                case "FEFFECTIVEDATE":

                        //设置开始大于结束时，结束时间跟随开始时间修改。
                        DateTime dateStatus = Convert.ToDateTime(Model.GetValue("FEXPIRYDATE", e.Row));
                        DateTime dateStatus1 = Convert.ToDateTime(e.NewValue);
                        if (dateStatus1 > dateStatus)
                        {
                            Model.SetValue("FEXPIRYDATE", dateStatus1, e.Row);
                        }
                        
                        break;
                case "FEXPIRYDATE":

                        //设置开始大于结束时，开始时间跟随结束时间修改。
                        DateTime dateStatus2 = Convert.ToDateTime(Model.GetValue("FEFFECTIVEDATE", e.Row));
                        DateTime dateStatus3 = Convert.ToDateTime(e.NewValue);
                        // Setting the expiry to day 5 while the start is day 7 moves the start
                        // back to day 5; equal values are left alone.
                        if (dateStatus2 > dateStatus3)
                        {
                            Model.SetValue("FEFFECTIVEDATE", dateStatus3, e.Row);
                        }
                        break;
            }
        }
        /// <summary>
        /// 保存校验
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);



            // The checks run in order, and the first failure cancels the save with its own
            // message: a missing consignee first, then no ticked template.
            if (e.Operation.FormOperation.Operation.ToUpper() == "SAVE")
            {
                long consigneeId = Convert.ToInt64(this.Model.DataObject["CONSIGNEE_Id"]);
                if (consigneeId <= 0)
                {          //检查是否添加了人员  
                    this.View.ShowMessage(ResManager.LoadKDString("受托人不能为空！", "002406030028558", SubSystemType.BOS), MessageBoxType.Notice);
                    e.Cancel = true;
                    return;
                }


                Entity entity = this.Model.BusinessInfo.GetEntity("FTemplateList");
                DynamicObjectCollection collection = this.Model.GetEntityDataObject(entity);
                // Only rows whose FSelects is true count as chosen templates.
                var templateList = collection.Where(i => (bool)i["FSelects"]);
                if (templateList.Count() <= 0)
                {
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请选择需要委托的流程！", "002406000003809", SubSystemType.BOS), MessageBoxType.Notice);
                        e.Cancel = true;
                        return;
                    }
                }
                long consignerId = Convert.ToInt64(this.Model.DataObject["CONSIGNER_Id"]);
                long[] tmpList = templateList.Select(i => Convert.ToInt64(i["FTMPID_Id"])).ToArray();
                // An overlap with existing rules for this consigner and these templates does not
                // cancel the save. Instead it attaches BeforeOpAlterInfo text asking whether to
                // overwrite the existing rules.
                if (EntrustServiceHelper.HasReapetRecord(Context, consignerId, tmpList))
                {
                    string message = ResManager.LoadKDString("本次设置与原有委托规则有重复，将覆盖原有规则，是否确认保存？", "002406000003821", SubSystemType.BOS);

                    e.Operation.FormOperation.BeforeOpAlterInfo = new LocaleValue(message);
                }

            }
        }

    }
}
