/*
 * Opens the list or form for a work list category inside the host's "FList" container. A static
 * ConcurrentDictionary maps each WorklistCategory to a builder method and is filled once by the
 * static constructor. Generate looks up the builder, lets it produce a show parameter for the
 * host, then adds shared settings and a fresh page id before calling ShowForm. Most builders set a
 * form id plus either the host's filter scheme or a SQL filter string built from the current user
 * or organization. The received and sent message builders each serve two categories and pick the
 * message type from the category.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Workflow.Models;
using EnumStatus = Kingdee.BOS.Workflow.Models.EnumStatus;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Workflow.PlugIns.Worklist
{
    /// <summary>
    /// 工作列表构造器
    /// </summary>
    internal class WorklistListBuilder
    {
        #region 静态变量
        /// <summary>
        /// Maps each category to its builder. It is only written in RegistryDelegate, which the
        /// static constructor calls, so later reads see the full set; a category missing here makes
        /// Generate throw NotSupportedException.
        /// </summary>
        private static readonly ConcurrentDictionary<WorklistCategory, GetShowParameter> _dicDelegate = new ConcurrentDictionary<WorklistCategory, GetShowParameter>();
        #endregion

        #region 静态构造函数
        /// <summary>
        /// Runs once before the class is first used, so Generate never looks at an empty table.
        /// </summary>
        static WorklistListBuilder()
        {
            RegistryDelegate();
        }
        #endregion

        #region 静态自定义方法
        /// <summary>
        /// 为指定的列表类型生成并打开列表视图
        /// </summary>
        /// <param name="host">工作列表主控件</param>
        /// <param name="cate">列表类型</param>
        /// <param name="custParams">自定义参数</param>
        /// <returns>正常值为打开的列表页面标识</returns>
        /// <exception cref="ArgumentNullException">当宿主控件值为Null时</exception>
        /// <exception cref="NotSupportedException">当列表类型缺少生成方法</exception>
        public static string Generate(WorklistMainEdit host, WorklistCategory cate, Dictionary<string, string> custParams = null)
        {
            if (host == null)
            {
                throw new ArgumentNullException("host");
            }

            // The ContainsKey check lets an unregistered category reach the null branch below,
            // instead of the indexer throwing KeyNotFoundException.
            var _func = _dicDelegate.ContainsKey(cate) ? _dicDelegate[cate] : null;

            if (_func == null)
            {
                throw new NotSupportedException(ResManager.LoadKDString("当前列表构造器不支持此枚举值:","002406030003067", SubSystemType.WF) + cate.ToString());
            }

            // If the builder returns null, nothing is shown and Generate returns null instead of a
            // page id. None of the builders registered here returns null.
            var showParam = _func(host, cate);

            if (showParam != null)
            {
                // These settings replace the open style each builder chose. For example,
                // ShowPersonalSetting's Floating show type becomes InContainer at this point.
                showParam.OpenStyle.TagetKey = "FList";
                showParam.OpenStyle.ShowType = ShowType.InContainer;

                // Caller values are added after the builder's own entries, on top of what the
                // builder already put in CustomParams.
                if (custParams != null)
                {
                    foreach (var p in custParams)
                    {
                        showParam.CustomParams.Add(p.Key, p.Value);
                    }
                }
                // MainMenubarSetable defaults to "F" only when neither the builder nor custParams
                // set it, so a caller can supply another value.
                if (!showParam.CustomParams.ContainsKey("MainMenubarSetable"))
                {
                    showParam.CustomParams.Add("MainMenubarSetable", "F");
                }
                // Links the new page to the host's page as its parent.
                showParam.ParentPageId = host.View.PageId;

                // Each call gets a new Guid, so repeated calls open pages with distinct ids; the
                // id is returned to the caller, and this class keeps no copy.
                var _NPageId = Guid.NewGuid().ToString();
                showParam.PageId = _NPageId;
                host.View.ShowForm(showParam);
                return _NPageId;
            }
            return null;
        }

        /// <summary>
        /// Warning-message list for the current user. The parent form's custom parameter
        /// FWarnMsgRead selects the filter: "1" or "0" adds a status match plus a creation-time
        /// window from FStartTime (inclusive) to FStopTime (exclusive). "total" keeps only the time
        /// window, and any other value leaves the receiver-only filter. Example: "0" yields
        /// FRECEIVERID = user AND FSTATUS='0' AND FCREATETIME &gt;= {ts'start'} AND FCREATETIME
        /// &lt; {ts'stop'}.
        /// </summary>
        private static ListShowParameter GenerateWorklist_WarnMessage(WorklistMainEdit host, WorklistCategory cate)
        {
            ListShowParameter showParamter = new ListShowParameter();
            showParamter.FormId = "BAS_WARNMERGEMESSAGE";
            showParamter.ListFilterParameter.Filter = string.Format("FRECEIVERID = {0}", host.View.Context.UserId);
            showParamter.FilterSchemeId = host.InitSchemeId;
            var warnMsgRead = host.View.ParentFormView.OpenParameter.GetCustomParameter("FWarnMsgRead") as string;
            // Both times are placed between single quotes in the filter text, so any quotes inside
            // them are doubled first. A null value passes through and formats as empty text.
            var startTime = EscapeSqlText(host.View.ParentFormView.OpenParameter.GetCustomParameter("FStartTime") as string);
            var stopTime = EscapeSqlText(host.View.ParentFormView.OpenParameter.GetCustomParameter("FStopTime") as string);
            if (warnMsgRead == "1" || warnMsgRead == "0")
            {
                // The doubled braces are format escapes that become single literal braces, which
                // produce the {ts'...'} timestamp literal.
                showParamter.ListFilterParameter.Filter = string.Format("FRECEIVERID = {0} AND FSTATUS='{1}' AND FCREATETIME >= {{ts'{2}'}} AND FCREATETIME < {{ts'{3}'}}",
                                                                        host.View.Context.UserId,
                                                                        warnMsgRead,
                                                                        startTime,
                                                                        stopTime);
            }
            else if (warnMsgRead == "total")
            {
                showParamter.ListFilterParameter.Filter = string.Format("FRECEIVERID = {0} AND FCREATETIME >= {{ts'{1}'}} AND FCREATETIME < {{ts'{2}'}}",
                                                                        host.View.Context.UserId, startTime, stopTime);
            }
            // The flag is cleared after use, so the next call falls back to the receiver-only
            // filter unless the parent sets FWarnMsgRead again.
            host.View.ParentFormView.OpenParameter.SetCustomParameter("FWarnMsgRead", string.Empty);
            return showParamter;
        }

        /// <summary>
        /// Doubles each single quote, e.g. a'b becomes a''b, and returns null for null.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// The finished and to-do lists differ only in form id and in the Status custom parameter,
        /// which carries the enum member name as text.
        /// </summary>
        private static ListShowParameter GenerateWorklist_Finished(WorklistMainEdit host, WorklistCategory cate)
        {
            return new ListShowParameter()
            {
                FormId = WFBillConst.AssignmentHisBill,
                FilterSchemeId = host.InitSchemeId,
                CustomParams = { { "Status", EnumStatus.ApprovalItemStatus.Processed.ToString() } }
            };
        }

        private static ListShowParameter GenerateWorklist_Todo(WorklistMainEdit host, WorklistCategory cate)
        {
            return new ListShowParameter()
            {
                FormId = WFBillConst.AssignmentBill,
                FilterSchemeId = host.InitSchemeId,
                CustomParams = { { "Status", EnumStatus.ApprovalItemStatus.Todo.ToString() } }
            };
        }

        /// <summary>
        /// This builder and the next two set only a form id; no filter or filter scheme is applied.
        /// </summary>
        private static ListShowParameter GenerateWorklist_MyForward(WorklistMainEdit host, WorklistCategory cate)
        {
            return new ListShowParameter()
            {
                FormId = "WF_MyForward",
            };
        }

        private static ListShowParameter GenerateWorklist_MyAddsign(WorklistMainEdit host, WorklistCategory cate)
        {
            return new ListShowParameter()
            {
                FormId = "WF_MyAddsign",
            };
        }
        private static ListShowParameter GenerateWorklist_MyConsign(WorklistMainEdit host, WorklistCategory cate)
        {
            return new ListShowParameter()
            {
                FormId = "WF_MyConsign",
            };
        }

        /// <summary>
        /// Inbox list shared by two categories: BoxType is always Inbox, and the category picks
        /// MessageType. Any other category mapped here would get no MessageType entry.
        /// </summary>
        private static ListShowParameter GenerateMessage_Received(WorklistMainEdit host, WorklistCategory cate)
        {
            ListShowParameter showParamter = new ListShowParameter();
            showParamter.FormId = WFBillConst.MessageInboxBill;
            showParamter.FilterSchemeId = host.InitSchemeId;
            showParamter.CustomParams.Add("BoxType", BoxType.Inbox.ToString());

            switch (cate)
            {
                case WorklistCategory.Message_Received_Common:
                    showParamter.CustomParams.Add("MessageType", MsgType.InfoCenter.ToString());
                    break;
                case WorklistCategory.Message_Received_WF:
                    showParamter.CustomParams.Add("MessageType", MsgType.Process.ToString());
                    break;
            }
            return showParamter;
        }

        /// <summary>
        /// Outbox counterpart of GenerateMessage_Received, except that it sets no filter scheme
        /// from the host.
        /// </summary>
        private static ListShowParameter GenerateMessage_Send(WorklistMainEdit host, WorklistCategory cate)
        {
            ListShowParameter showParamter = new ListShowParameter();
            showParamter.FormId = WFBillConst.MessageOutboxBill;
            showParamter.CustomParams.Add("BoxType", BoxType.Outbox.ToString());
            switch (cate)
            {
                case WorklistCategory.Message_Send_Common:
                    showParamter.CustomParams.Add("MessageType", MsgType.InfoCenter.ToString());
                    break;
                case WorklistCategory.Message_Send_WF:
                    showParamter.CustomParams.Add("MessageType", MsgType.Process.ToString());
                    break;
            }
            return showParamter;
        }

        /// <summary>
        /// Trash list, marked only by BoxType Trash, with no filter or scheme.
        /// </summary>
        private static ListShowParameter GenerateMessage_History(WorklistMainEdit host, WorklistCategory cate)
        {
            return new ListShowParameter()
            {
                FormId = WFBillConst.MessageTrashBill,
                CustomParams = { { "BoxType", BoxType.Trash.ToString() } }
            };
        }

        /// <summary>
        /// Favourites of the current user in the current organization with FStatus '1'. The user id
        /// is inserted unquoted and the organization id quoted.
        /// </summary>
        private static ListShowParameter GenerateProcess_Favourite(WorklistMainEdit host, WorklistCategory cate)
        {
            return new ListShowParameter()
            {
                FormId = "wf_MyFaver",
                ListFilterParameter = { Filter = string.Format("FUserID = {0} And FStatus = '{1}' and FOrgId = '{2}'", host.View.Context.UserId, 1, host.View.Context.CurrentOrganizationInfo.ID) }
            };
        }

        private static ListShowParameter GenerateProcess_Proceeding(WorklistMainEdit host, WorklistCategory cate)
        {
            return new ListShowParameter()
            {
                FormId = WFBillConst.ProcInstRunning,
                FilterSchemeId = host.InitSchemeId
            };
        }

        /// <summary>
        /// Templates with FFORBIDSTATUS '1' that either belong to the current organization or have
        /// FWithOutOrg = '1'.
        /// </summary>
        private static ListShowParameter GenerateProcess_All(WorklistMainEdit host, WorklistCategory cate)
        {
            return new ListShowParameter()
            {
                FormId = WFBillConst.TemplateList,
                ListFilterParameter = { Filter = string.Format("FFORBIDSTATUS = '{0}' and (FORGID='{1}' OR FWithOutOrg = '1')", 1, host.View.Context.CurrentOrganizationInfo.ID) }
            };
        }

        /// <summary>
        /// Drafts filtered to the current user only.
        /// </summary>
        private static ListShowParameter GenerateProcess_Draft(WorklistMainEdit host, WorklistCategory cate)
        {
            return new ListShowParameter()
            {
                FormId = "wf_Draft",
                ListFilterParameter = { Filter = string.Format("FUserID = {0} ", host.View.Context.UserId) }
            };
        }

        private static ListShowParameter GenerateProcess_InstanceSearch(WorklistMainEdit host, WorklistCategory cate)
        {
            return new ListShowParameter()
            {
                FormId = WFBillConst.ProcInstSearch
            };
        }

        /// <summary>
        /// Business flow favourites for the current user, with no organization condition.
        /// </summary>
        private static ListShowParameter GenerateBusinessFlow_Favourite(WorklistMainEdit host, WorklistCategory cate)
        {
            return new ListShowParameter()
            {
                FormId = "BF_MyFavourite",
                ListFilterParameter = { Filter = string.Format(" FUserID = {0} ", host.View.Context.UserId) }
            };
        }

        /// <summary>
        /// No user filter: rows are kept when the current date lies between FBeginDate and
        /// FEndDate. A null bound is replaced by getdate(), so that side always passes.
        /// </summary>
        private static ListShowParameter GenerateBusinessFlow_All(WorklistMainEdit host, WorklistCategory cate)
        {
            return new ListShowParameter()
            {
                FormId = "BF_MyBusinessFlow",
                ListFilterParameter = { Filter = " ISNULL(FBeginDate, getdate()) <= getdate() AND ISNULL(FEndDate, getdate()) >= getdate() " }
            };
        }

        /// <summary>
        /// The only builder returning a BillShowParameter: it opens the setting record keyed by the
        /// user id in edit mode rather than a list.
        /// </summary>
        private static BillShowParameter ShowPersonalSetting(WorklistMainEdit host, WorklistCategory cate)
        {
            return new BillShowParameter()
            {
                FormId = "WF_PersonalMsgCenterSet",
                Status = OperationStatus.EDIT,
                PKey = host.View.Context.UserId.ToString(),
                OpenStyle = { ShowType = ShowType.Floating }
            };
        }

        /// <summary>
        /// Delegation rules where the current user is FCONSIGNER.
        /// </summary>
        private static ListShowParameter ShowConsignRuleSetting(WorklistMainEdit host, WorklistCategory cate)
        {
            return new ListShowParameter()
            {
                FormId = "WF_EntrustRule",
                ListFilterParameter = { Filter = $" FCONSIGNER = {host.View.Context.UserId} " },
            };
        }

        /// <summary>
        /// Left-joins t_BAS_ScheduleMsgConfig under the alias config on FscheduleTypeId, so the
        /// filter can test config.Fmsgreceiver against the current user. The alias in the filter
        /// must match TableNameAs.
        /// </summary>
        private static ListShowParameter ShowScheduleMsg(WorklistMainEdit host, WorklistCategory cate)
        {
            return new ListShowParameter()
            {
                ExtJoinTables =
                {
                    new Kingdee.BOS.Core.SqlBuilder.ExtJoinTableDescription()
                    {
                         FieldName= "FscheduleTypeId",
                         JoinOption= Kingdee.BOS.Core.SqlBuilder.QueryBuilderParemeter.JoinOption.LeftOuterJoin,
                         ScourceKey= "FscheduleTypeId",
                         TableName= "t_BAS_ScheduleMsgConfig",
                         TableNameAs= "config"
                    }
                },
                FormId = $"InfoCenter_SchedulesMsg",
                ListFilterParameter = { Filter = $" config.Fmsgreceiver = {host.View.Context.UserId}" },
            };
        }


        /// <summary>
        /// Registers builders for 21 categories. TryAdd ignores a category already present, so
        /// registering a category twice would keep the first builder.
        /// </summary>
        private static void RegistryDelegate()
        {
            _dicDelegate.TryAdd(WorklistCategory.WarnMessage_ALL, new GetShowParameter(GenerateWorklist_WarnMessage));
            _dicDelegate.TryAdd(WorklistCategory.Worklist_Todo, new GetShowParameter(GenerateWorklist_Todo));
            _dicDelegate.TryAdd(WorklistCategory.Worklist_Finished, new GetShowParameter(GenerateWorklist_Finished));
            _dicDelegate.TryAdd(WorklistCategory.Worklist_MyForward, new GetShowParameter(GenerateWorklist_MyForward));
            _dicDelegate.TryAdd(WorklistCategory.Worklist_MyAddsign, new GetShowParameter(GenerateWorklist_MyAddsign));
            _dicDelegate.TryAdd(WorklistCategory.Worklist_MyConsign, new GetShowParameter(GenerateWorklist_MyConsign));
            _dicDelegate.TryAdd(WorklistCategory.Message_Received_Common, new GetShowParameter(GenerateMessage_Received));
            _dicDelegate.TryAdd(WorklistCategory.Message_Received_WF, new GetShowParameter(GenerateMessage_Received));
            _dicDelegate.TryAdd(WorklistCategory.Message_Send_Common, new GetShowParameter(GenerateMessage_Send));
            _dicDelegate.TryAdd(WorklistCategory.Message_Send_WF, new GetShowParameter(GenerateMessage_Send));
            _dicDelegate.TryAdd(WorklistCategory.Message_History, new GetShowParameter(GenerateMessage_History));

            _dicDelegate.TryAdd(WorklistCategory.Process_Draft, new GetShowParameter(GenerateProcess_Draft));
            _dicDelegate.TryAdd(WorklistCategory.Process_Favourite, new GetShowParameter(GenerateProcess_Favourite));
            _dicDelegate.TryAdd(WorklistCategory.Process_All, new GetShowParameter(GenerateProcess_All));
            _dicDelegate.TryAdd(WorklistCategory.Process_InstanceSearch, new GetShowParameter(GenerateProcess_InstanceSearch));
            _dicDelegate.TryAdd(WorklistCategory.Process_Proceeding, new GetShowParameter(GenerateProcess_Proceeding));
            _dicDelegate.TryAdd(WorklistCategory.BusinessFlow_Favourite, new GetShowParameter(GenerateBusinessFlow_Favourite));
            _dicDelegate.TryAdd(WorklistCategory.BusinessFlow_All, new GetShowParameter(GenerateBusinessFlow_All));

            _dicDelegate.TryAdd(WorklistCategory.Setting_Personal, new GetShowParameter(ShowPersonalSetting));
            _dicDelegate.TryAdd(WorklistCategory.ConsignRule, new GetShowParameter(ShowConsignRuleSetting));

            _dicDelegate.TryAdd(WorklistCategory.Schedule_Msg, new GetShowParameter(ShowScheduleMsg));
        }
        #endregion

        #region 生成方法委托
        /// <summary>
        /// Shared signature of all builders; returning the base type lets list and bill builders
        /// share one table.
        /// </summary>
        private delegate DynamicFormShowParameter GetShowParameter(WorklistMainEdit host, WorklistCategory cate);
        #endregion

    }
}
