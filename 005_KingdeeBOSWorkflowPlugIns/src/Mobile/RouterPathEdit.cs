/*
 * Builds a mobile view of a workflow's approval path and lets the user contact the people on it.
 * OnInitialize stores the assignment id, instance id and bill name from the custom parameters.
 * AfterCreateNewData fetches the path once, and BindData turns each activity, plus extra rows for
 * its other action details, into FPathEntity rows while collecting format conditions that are
 * applied in one call at the end. BindData and AddActionDetails record each row's receivers in
 * _dicReceivers, keyed by row index, and LabelClick later reads them to start a chat or share
 * action.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Metadata;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.PlugIn.Args;
using Kingdee.BOS.Mobile.PlugIn.ControlModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.Chart;
using Kingdee.BOS.Workflow.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    [Description("工作流审批路径插件")]
    public class RouterPathEdit : AbstractMobilePlugin
    {
        /// <summary>
        /// Each of these three stays empty when its custom parameter is absent, and the two ids
        /// decide which lookup AfterCreateNewData runs.
        /// </summary>
        string _assignId = "";
        string _instId = "";
        string _billName = "";
        /// <summary>
        /// Activities in the order the service returns them; stays null when neither id was passed,
        /// and BindData then never runs.
        /// </summary>
        List<ChartActivityInfo> _routerPath;
        /// <summary>
        /// Receiver ids per zero-based FPathEntity row index, filled while rows are created and
        /// read on label clicks; a later write for the same row replaces the earlier list.
        /// </summary>
        Dictionary<int, List<string>> _dicReceivers = new Dictionary<int, List<string>>();

        public override void OnInitialize(InitializeEventArgs e)
        {
            // A null parameter leaves the field at its empty default; the lookup is repeated to
            // read the value.
            if (e.Paramter.GetCustomParameter("AssignId") != null)
            {
                this._assignId = e.Paramter.GetCustomParameter("AssignId").ToString();
            }
            if (e.Paramter.GetCustomParameter("InstId") != null)
            {
                this._instId = e.Paramter.GetCustomParameter("InstId").ToString();
            }
            if (e.Paramter.GetCustomParameter("BillName") != null)
            {
                this._billName = e.Paramter.GetCustomParameter("BillName").ToString();
            }
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            // 取审批路径 
            if (!String.IsNullOrWhiteSpace(this._assignId))
            {
                // The assignment id takes precedence: when both ids are present only it is used,
                // with mode 1, and the instance id is the fallback with mode 2.
                this._routerPath = Kingdee.BOS.Workflow.ServiceHelper.MobileServiceHelper.GetRouterPath(this.Context, this._assignId, 1);
            }
            else if (!String.IsNullOrWhiteSpace(this._instId))
            {
                this._routerPath = Kingdee.BOS.Workflow.ServiceHelper.MobileServiceHelper.GetRouterPath(this.Context, this._instId, 2);
            }
            // BindData indexes _routerPath without a null check, so it must only run after a path
            // was returned.
            if (this._routerPath != null)
            {
                this.BindData();
            }
        }

        public override void LabelClick(LabelClickEventArgs e)
        {
            this.ChatWithXT(e.Row);
        }

        void ChatWithXT(int row)
        {
            // Negative rows, and rows with no recorded receivers, produce no action.
            if (row < 0)
            {
                return;
            }
            List<string> receivers = new List<string>();
            if (this._dicReceivers.TryGetValue(row, out receivers))
            {
                // Receiver ids are mapped to open ids. None gives no action, exactly one opens a
                // direct chat, and two or more open a share with all of them preselected and the
                // bill name as text.
                List<string> keComId = Kingdee.BOS.ServiceHelper.UserXunTongServiceHelper.GetXunTongOpenIds(this.Context, receivers);
                if (keComId.Count == 0)
                {
                    return;
                }
                if (keComId.Count == 1)
                {
                    //一人时
                    JSONObject jsonComId = new JSONObject();
                    jsonComId.Put("openId", keComId[0]);
                    this.View.AddAction("chatWithXT", jsonComId); //聊天
                }
                else
                {
                    //多人时
                    JSONObject jsonShare = new JSONObject();
                    jsonShare.Put("shareType", "1");
                    jsonShare.Put("text", this._billName); //消息标题
                    jsonShare.Put("appId", "YOUR_APP_ID");
                    jsonShare.Put("appName", ResManager.LoadKDString("业务审批", "002406000005068", SubSystemType.MOB)); //应用名称
                    jsonShare.Put("ignore", new List<string>());
                    jsonShare.Put("selected", keComId); //已选择用户的openID列表
                    this.View.AddAction("shareWithXT", jsonShare); //分享
                }
            }
            
        }

        private void BindData()
        {            
            // The bill name goes to the header before any entry rows are built.
            this.Model.SetValue("FBillName", this._billName);
            ChartActivityInfo info = null;
            List<MobileFormatCondition> formatCondition = new List<MobileFormatCondition>();

            // Walks the path from its last activity to its first, so the entry lists them in
            // reverse of the service order; rows for an activity's extra details are created right
            // after its own row.
            for (int i = this._routerPath.Count - 1; i > -1; i--)
            {
                info = this._routerPath[i];
                // The count taken before CreateNewEntryRow is the zero-based index of the row
                // about to be added, while format conditions use row + 1, so their Row is
                // one-based. Example: with three rows present, the new row has index 3 and its
                // conditions carry Row 4.
                int row = this.Model.GetEntryRowCount("FPathEntity");
                this.Model.CreateNewEntryRow("FPathEntity");
                string receiverName = "";
                string disPosition = "";
                string actionResult = "";

                // Redo activities are handled as finished too; the two states differ only in the
                // ForeColor chosen for FActionResult.
                if (info.ActivityStateType == Kernel.MapStateResult.Completed
                    || info.ActivityStateType == Kernel.MapStateResult.Redo)
                {
                    #region 已完成的活动

                    formatCondition.Add(new MobileFormatCondition()
                    {
                        Key = "FImg",
                        Value = "workflowrouterpath01",
                        Row = row + 1
                    });

                    formatCondition.Add(new MobileFormatCondition()
                    {
                        Key = "FActionResult",
                        ForeColor = info.ActivityStateType == Kernel.MapStateResult.Completed
                        ? "255,97,197,73" : "255,255,116,116",
                        Row = row + 1
                    });

                    #region 已处理的任务项
                    ChartActionInfo actionDetail = null;
                    // The activity with id 0 reads only ActionDetails[0], so that list must not be
                    // empty, and its result text is a fixed resource string.
                    if (info.ActivityId == 0)
                    {
                        // 提交节点
                        actionDetail = info.ActionDetails[0];
                        actionResult = ResManager.LoadKDString("已提交", "002406000001939", SubSystemType.MOB);
                        this._dicReceivers[row] = new List<string>() { actionDetail.Receivers };
                        receiverName = actionDetail.ReceiverName;
                        disPosition = actionDetail.DisPosition;
                    }
                    else
                    {
                        IList<ChartActionInfo> ds = MobWorkflowBillDetailProvider.GetActionDetailsOfCompleted(info); //获得活动明细。
                        // Details are read from last to first. The last one fills this activity's
                        // own row if its ActionResult is not blank, and each earlier one gets its
                        // own row through AddActionDetails. Example: details [a, b, c] put c on
                        // the activity row, then add rows for b and a below it in that order.
                        for (int j = ds.Count - 1; j >= 0; j--)
                        {
                            if (j == ds.Count - 1)
                            {
                                actionDetail = ds[j];
                                // If the last detail has a blank result, the row keeps empty
                                // receiver text and gets no _dicReceivers entry, yet its
                                // completion time is still written below.
                                if (actionDetail != null && !String.IsNullOrWhiteSpace(actionDetail.ActionResult))
                                {
                                    this._dicReceivers[row] = new List<string>() { actionDetail.Receivers };
                                    receiverName = actionDetail.ReceiverName;
                                    actionResult = actionDetail.ActionResult;
                                    disPosition = actionDetail.DisPosition;
                                }
                            }
                            else
                            {                                
                                AddActionDetails(formatCondition, ds[j]);
                            }
                        }
                    }
                    // actionDetail is null when the detail list is empty, and the time is then
                    // left blank.
                    if (actionDetail != null && actionDetail.CompleteTime != null)
                    {
                        this.Model.SetValue("FCreateTime", actionDetail.CompleteTime.Value.ToString("yyyy-MM-dd HH:mm"), row);
                    }
                    
                    #endregion
                    #endregion
                }
                else
                {
                    #region 审批中的活动
                    // Pending receivers are those not completed and with a blank disposition; they
                    // are named on the activity row and stored for chat. nReceivers is exactly the
                    // complement, and each of those becomes its own detail row. Example: A pending
                    // and B completed give the row A's name and one extra row for B. The result
                    // and disposition of a pending activity row stay empty.
                    var receivers = info.ActionDetails.Where(t => { return !t.IsCompleted && ObjectUtils.IsNullOrEmptyOrWhiteSpace(t.DisPosition); });
                    var nReceivers = info.ActionDetails.Where(t => { return t.IsCompleted || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(t.DisPosition); }).ToArray();
                    this._dicReceivers[row] = receivers.Select(t => { return t.Receivers; }).ToList();
                    receiverName = string.Join(",", receivers.Select(t => { return t.ReceiverName; }));
                    formatCondition.Add(new MobileFormatCondition()
                    {
                        Key = "FImg",
                        Value = "workflowrouterpath02",
                        Row = row + 1
                    });

                    formatCondition.Add(new MobileFormatCondition()
                    {
                        Key = "FActionResult",
                        ForeColor = "255,97,197,73",
                        Row = row + 1
                    });
                    // Reverse iteration keeps the same last-to-first order used for completed
                    // activities.
                    for (int j = nReceivers.Length - 1; j >= 0; j--)
                    {
                        AddActionDetails(formatCondition, nReceivers[j]);
                    }
                    #endregion
                }

                // Activity rows get their title with height 52, whereas detail rows from
                // AddActionDetails get an empty title with height 0.
                formatCondition.Add(new MobileFormatCondition()
                {
                    Key = "FlableAction",
                    Value = info.ActivityName,
                    Height = 52,
                    Row = row + 1
                });

                formatCondition.Add(new MobileFormatCondition()
                {
                    Key = "FLableReceiverName",
                    Value = receiverName,
                    Row = row + 1
                });

                this.Model.SetValue("FActivityName", info.ActivityName, row);
                this.Model.SetValue("FDisPosition", disPosition, row);
                this.Model.SetValue("FActionResult", actionResult, row);

            }
            // Conditions for all rows are applied in one call, after every row exists.
            this.View.GetControl<MobileListViewControl>("FPathEntity").setFormat(formatCondition);
            this.View.UpdateView("FBEntity");
        }

        /// <summary>
        /// 添加活动项
        /// </summary>
        /// <param name="formatCondition"></param>
        /// <param name="actionDetail"></param>
        private void AddActionDetails(List<MobileFormatCondition> formatCondition, ChartActionInfo actionDetail)
        {
            // A detail with neither a result nor a disposition gets no row and no receiver entry.
            if (String.IsNullOrWhiteSpace(actionDetail.ActionResult)
                && String.IsNullOrWhiteSpace(actionDetail.DisPosition))
            {
                return;
            }
            // Same indexing as in BindData: zero-based row for SetValue and the dictionary, row +
            // 1 for format conditions.
            int row = this.Model.GetEntryRowCount("FPathEntity");
            this.Model.CreateNewEntryRow("FPathEntity");
            formatCondition.Add(new MobileFormatCondition()
            {
                Key = "FImg",
                Value = "workflowrouterpath01",
                Row = row + 1
            });
            if (actionDetail.CompleteTime != null)
            {
                this.Model.SetValue("FCreateTime", actionDetail.CompleteTime.Value.ToString("yyyy-MM-dd HH:mm"), row);
            }
            formatCondition.Add(new MobileFormatCondition()
            {
                Key = "FlableAction",
                Value = "",
                Height = 0,
                Row = row + 1
            });

            formatCondition.Add(new MobileFormatCondition()
            {
                Key = "FLableReceiverName",
                Value = actionDetail.ReceiverName,
                Row = row + 1
            });
            this.Model.SetValue("FActivityName", "", row);
            this.Model.SetValue("FDisPosition", actionDetail.DisPosition, row);
            this.Model.SetValue("FActionResult", actionDetail.ActionResult, row);
            // Recording the receiver lets a label click on this detail row reach that person, as
            // with activity rows.
            this._dicReceivers[row] = new List<string>() { actionDetail.Receivers };
        }

    }
}
