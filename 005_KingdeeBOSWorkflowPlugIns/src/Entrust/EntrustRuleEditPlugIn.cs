/*
 * Edits one entrust rule, made of a template (FTMPID) and a consigner plus FEntity rows. Each row
 * names a consignee, an optional consigner post and an effective-to-expiry range. Choosing a
 * template or a consigner reloads any saved rule for that pair through ReLoadData, so the form
 * shows the stored record for the combination. Row date ranges are kept ordered as they change,
 * and SetStatus derives FEFFECTIVESTATUS from server time. The consigner's post ids are cached for
 * the post picker, and BeforeSave rejects empty rules, missing consignees and overlapping ranges
 * per post.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.Entrust
{
    /// <summary>
    /// 流程委托规则编辑
    /// </summary>
    [System.ComponentModel.Description("流程委托规则")]
    public class EntrustRuleEditPlugIn : AbstractBillPlugIn
    {
        /// <summary>
        /// Text of the FlowAdmin custom parameter; only "1" enables admin behaviour, and an absent
        /// parameter leaves it empty.
        /// </summary>
        private string flowAdminParam = string.Empty;

        /// <summary>
        /// Marks strConsignerPostIds as filled for the current consigner; AfterCreateNewData clears
        /// both, so a new rule never reuses the previous consigner's posts.
        /// </summary>
        private bool isSetConsigner = false;
        /// <summary>
        /// A comma-terminated list of the consigner's post ids, for example "12,34,", used to build
        /// the FCONSIGNERPOST filter.
        /// </summary>
        private string strConsignerPostIds = "";

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            object customParameter = e.Paramter.GetCustomParameter("FlowAdmin");
            if (customParameter != null)
            {
                flowAdminParam = customParameter.ToString();
            }
        }

        public override void AfterCreateNewData(EventArgs e)
        {

            base.AfterCreateNewData(e);
            // Non-admin users always start as their own consigner; admins start blank.
            if (flowAdminParam != "1")
            {
                this.Model.SetValue("FCONSIGNER", this.View.Context.UserId);
            }
            strConsignerPostIds = "";
            isSetConsigner = false;
        }
        /// <summary>
        /// 新建时设置开始提时间为系统时间
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {

            base.AfterCreateNewEntryRow(e);
            // Server time is truncated to midnight, so a row added at any hour of day 10 gets
            // effective day 10 00:00 and expiry day 11 00:00.
            var today = TimeServiceHelper.GetSystemDateTime(this.View.Context);
            Model.SetValue("FEFFECTIVEDATE", today.Date, e.Row);
            //设置委托结束时间第二天，设置时可以修改。
            Model.SetValue("FEXPIRYDATE", today.Date.AddDays(1), e.Row);
        }
        public override void AfterBindData(EventArgs e)
        {
            //FlowAdmin  流程管理员
            if (flowAdminParam == "1")
            {
                this.View.LockField("FCONSIGNER", true);
            }
            else
            {
                this.View.LockField("FCONSIGNER", false);
            }
            // Every loaded row is checked against the current time. An expiry earlier than the
            // effective date is raised to it, and SetStatus then classifies the row.
            Entity entity = this.Model.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection collection = this.Model.GetEntityDataObject(entity);
            for (int i = 0; i < collection.Count; i++)
            {
                DateTime effDate = Convert.ToDateTime(Model.GetValue("FEFFECTIVEDATE", i));
                DateTime expDate = Convert.ToDateTime(Model.GetValue("FEXPIRYDATE", i));
                //设置表中原始数据开始时间大于结束时间。
                if (expDate < effDate)
                {
                    Model.SetValue("FEXPIRYDATE", effDate, i);
                }
                SetStatus(effDate, expDate, i);
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // The consigner F7 is refused until a template is chosen; without one, the FCONSIGNER
            // branch of DataChanged returns early and loads no saved rule.
            if (e.FieldKey == "FCONSIGNER")
            {
                var tmp = (DynamicObject)Model.GetValue("FTMPID");
                if (tmp == null || tmp["Id"] == null)
                {
                    View.ShowMessage(ResManager.LoadKDString("请先选择流程。", "002406030028556", SubSystemType.BOS), MessageBoxType.Advise);
                    e.Cancel = true;
                    return;
                }

            }
            else if (e.FieldKey == "FCONSIGNERPOST")
            {
                // The post list is fetched on first use and then reused until the consigner
                // changes or new data is created.
                if (!isSetConsigner)
                {
                    GetUserPostList();
                }
                // The trailing comma plus 0 keeps the IN list valid even when the consigner has no
                // posts, which gives "in ( 0)".
                e.ListFilterParameter.Filter = $" t0.FPOSTID in ({strConsignerPostIds} 0)";
            }
        }
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key.ToUpperInvariant())
            {
                // A template change reloads only when a consigner is already set; with consigner
                // id 0 nothing happens.
                case "FTMPID":
                    {//流程变化时，如果选择了委托人，需要更新数据
                        DynamicObject consigner = (DynamicObject)Model.GetValue("FCONSIGNER");
                        long consignerId = 0;
                        if (consigner != null)
                        {
                            consignerId = Convert.ToInt64(consigner["Id"]);
                        }
                        if (consignerId != 0)
                        {
                            ReLoadData(Convert.ToInt64(e.NewValue), consignerId);
                        }

                        break;
                    }
                case "FCONSIGNER":
                    {
                        //委托人修改时，如果选择了流程，需要更新数据。
                        DynamicObject tmp = (DynamicObject)Model.GetValue("FTMPID");
                        long tmpId = 0;
                        if (tmp != null)
                        {
                            tmpId = Convert.ToInt64(tmp["Id"]);
                        }
                        // Without a template the handler returns before both ReLoadData and
                        // GetUserPostList.
                        if (tmpId == 0)
                        {
                            return;
                        }
                        ReLoadData(tmpId, Convert.ToInt64(e.NewValue));
                        //委托人修改后重新设置可选岗位的条件
                        GetUserPostList();
                        break;
                    }
                case "FEXPIRYDATE":
                    {
                        //设置结束时间比开始时间小时，重置开始时间。
                        DateTime dateStatus = Convert.ToDateTime(Model.GetValue("FEFFECTIVEDATE", e.Row));
                        DateTime dateStatus1 = Convert.ToDateTime(e.NewValue);
                        // Setting the expiry to day 5 while the start is day 7 pulls the start
                        // back to day 5. The local start is updated too, so SetStatus sees the
                        // corrected pair.
                        if (dateStatus1 < dateStatus)
                        {
                            Model.SetValue("FEFFECTIVEDATE", dateStatus1, e.Row);   //设置开始时间与结束时间一致
                            dateStatus = dateStatus1;
                        }
                        SetStatus(dateStatus, dateStatus1, e.Row);
                        break;
                    }
                case "FEFFECTIVEDATE":
                    {
                        //设置开始时间比结束时间大时，重置结束时间。
                        DateTime dateStatus = Convert.ToDateTime(Model.GetValue("FEXPIRYDATE", e.Row));
                        DateTime dateStatus1 = Convert.ToDateTime(e.NewValue);
                        // Setting the start to day 10 while the expiry is day 8 raises the expiry
                        // to day 10.
                        if (dateStatus < dateStatus1)
                        {
                            Model.SetValue("FEXPIRYDATE", dateStatus1, e.Row);
                        }
                        SetStatus(dateStatus1, dateStatus, e.Row);
                        break;
                    }
                default: break;
            }
        }
        /// <summary>
        /// 重新加载数据（流程管理条件设置数据）
        /// </summary>
        /// <param name="tmpId"></param>
        /// <param name="consignerId"></param>
        private void ReLoadData(long tmpId, long consignerId)
        {
            QueryBuilderParemeter paramter = new QueryBuilderParemeter();
            paramter.FormId = this.Model.BusinessInfo.GetForm().Id;
            // Looks up this form's saved rule for the given template and consigner, passing both
            // as Int64 SQL parameters.
            paramter.FilterClauseWihtKey = " FTMPID = @FTMPID and FCONSIGNER = @FCONSIGNER ";
            paramter.SqlParams.Add(new Kingdee.BOS.SqlParam("@FTMPID", KDDbType.Int64, tmpId));
            paramter.SqlParams.Add(new Kingdee.BOS.SqlParam("@FCONSIGNER", KDDbType.Int64, consignerId));
            //获取最新的数据

            var defultView = BusinessDataServiceHelper.Load(this.Context, this.Model.BusinessInfo.GetDynamicObjectType(), paramter);
            //空白新建时会查询结果，找到之前数据时才更新界面。
            if (defultView != null && defultView.Count() == 1)
            {
                this.Model.DataObject = defultView[0];
                this.View.UpdateView();
            }
            else if (defultView.Count() == 0)
            {
                //新建时未查询到数据时           
                long id = Convert.ToInt64(this.Model.DataObject["Id"]);

                // With no match while a saved record is open (Id not 0), a fresh record is started
                // rather than altering the saved one. The consigner is read before CreateNewData
                // and written back afterwards along with the template. With Id 0, the blank new
                // record is kept as it is.
                if (id != 0)
                {
                    //在编辑时，更改了模板和委托人为未设置过的数据时，保持一个编辑的界面。
                    var consigner = Model.GetValue("FCONSIGNER");
                    this.Model.CreateNewData();
                    Model.SetValue("FTMPID", tmpId);
                    Model.SetValue("FCONSIGNER", consigner);
                    this.View.UpdateView();
                }

            }
        }
        /// <summary>
        /// 保存检查开始时间是否大于，结束时间
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSave(BeforeSaveEventArgs e)
        {
            base.BeforeSave(e);
            Entity entity = this.Model.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection collection = this.Model.GetEntityDataObject(entity);
            // A rule must have at least one row in FEntity.
            if (collection.Count == 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请设置受托人！", "002406030028557", SubSystemType.BOS), MessageBoxType.Notice);
                // This message cancels the save, so a rule with no rows is not stored.
                e.Cancel = true;
                return;
            }

            //保存所有的岗位，开始时间和结束时间。
            List<Tuple<long, DateTime, DateTime>> posts = new List<Tuple<long, DateTime, DateTime>>();
            // posts collects the post id and range of every row accepted so far, and each later
            // row is compared against all of them.
            bool repeated = false;
            foreach (DynamicObject item in collection)
            {
                //检查是否添加了受托人
                long consigneeId = Convert.ToInt64(item["CONSIGNEE_Id"]);
                // A missing consignee cancels the save and stops scanning the remaining rows.
                if (consigneeId == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("受托人不能为空！", "002406030028558", SubSystemType.BOS), MessageBoxType.Notice);
                    e.Cancel = true;
                    break;
                }
                //检查委托岗位不能相同
                long postId = Convert.ToInt64(item["CONSIGNERPOST_Id"]);
                DateTime effective = Convert.ToDateTime(item["EFFECTIVEDATE"]);
                DateTime expiry = Convert.ToDateTime(item["EXPIRYDATE"]);
                //开始检查委托岗位是否有交叉（开始时间大于之前结果时间，结束时间小于之前的开始时间）
                foreach (Tuple<long, DateTime, DateTime> post in posts)
                {
                    // Rows are compared when they share a post or when either has post 0, so a row
                    // without a post conflicts with rows of every post.
                    if (postId == post.Item1 || postId == 0 || post.Item1 == 0)
                    {
                        // Two ranges clash unless the new one lies wholly at or before the earlier
                        // start, or wholly at or after the earlier expiry; identical ranges always
                        // clash. For an earlier row of day 1 to day 5, a row of day 5 to day 8 is
                        // allowed, but day 3 to day 7 is rejected.
                        if ((!(effective <= post.Item2 && expiry <= post.Item2) &&
                            !(effective >= post.Item3 && expiry >= post.Item3)) ||
                            (effective == post.Item2 && expiry == post.Item3))
                            {
                                repeated = true;
                                break;
                            }
                    }
                }
                // Once a clash is found the flag stays set, so later rows are no longer recorded
                // and the save ends with the overlap message.
                if (!repeated)
                {
                    posts.Add(new Tuple<long, DateTime, DateTime>(postId, effective, expiry));
                }
            }

            if (repeated)
            {
                this.View.ShowMessage(ResManager.LoadKDString("委托岗位生效日期重复，请重新设置！", "002406030028559", SubSystemType.BOS), MessageBoxType.Notice);
                e.Cancel = true;
            }

        }
        /// <summary>
        /// 设置显示状态（根据状态）
        /// </summary>
        /// <param name="effDate"></param>
        /// <param name="expDate"></param>
        /// <param name="rows"></param>
        private void SetStatus(DateTime effDate, DateTime expDate, int rows)
        {
            var sysTime = TimeServiceHelper.GetSystemDateTime(this.Context);
            // Status is A while server time is inside [effective, expiry), Z before the effective
            // date, and B from the expiry onward. For example, effective day 1 00:00, expiry day 2
            // 00:00 and now day 1 noon gives A.
            if (sysTime >= effDate && sysTime < expDate)
            {
                this.Model.SetValue("FEFFECTIVESTATUS", "A", rows);
            }
            else if (sysTime < effDate)
            {
                this.Model.SetValue("FEFFECTIVESTATUS", "Z", rows);
            }
            else
            {
                this.Model.SetValue("FEFFECTIVESTATUS", "B", rows);
            }
        }

        private void GetUserPostList()
        {
            DynamicObject consigner = (DynamicObject)Model.GetValue("FCONSIGNER");
            long consignerId = 0;
            if (consigner != null)
            {
                consignerId = Convert.ToInt64(consigner["Id"]);
            }
            // The cache is rebuilt from scratch, and a consigner id of 0 is still sent to the
            // service.
            strConsignerPostIds = "";
            var postList = WorkflowParticipantServiceHelper.GetUserPostList(this.View.Context, consignerId);
            foreach (var post in postList)
            {
                strConsignerPostIds = strConsignerPostIds + post.Key.ToString() + ",";
            }
            // Marks the cache as current so BeforeF7Select skips the lookup next time.
            isSetConsigner = true;
        }
    }
}
