/*
 * Lets a user find the running workflow instances that a chosen user originated and hand them
 * over, in bulk, to another user. The query button fills the in-memory participant list and the
 * FProcessEntity grid from the database in a background task, guarded by a busy flag. The batch
 * transfer button copies the grid's check boxes back into that list, asks for a receiver in a
 * separate form, re-checks permission and then transfers each checked instance under a
 * network-control lock, logging each failure. A query must therefore run before a transfer,
 * because only rows created by the latest query can be matched and transferred.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.ProcManage
{
    /// <summary>
    /// 流程发起人移交
    /// </summary>
    [HotUpdate]
    [Description("流程发起人移交")]
    public class WorkTransferOriginator : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 参与者信息
        /// </summary>
        private class ParticipantInfo
        {
            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="obj"></param>
            public ParticipantInfo(DynamicObject obj)
            {
                // A fresh GUID per row links the grid row (FRowId) to this object, so ids change
                // on every query and MergeData matches only rows of the latest query.
                this.Id = Guid.NewGuid().ToString();
                // Rows start unchecked; Replace becomes true only when MergeData reads a ticked
                // FProcSelect box from the grid.
                this.Replace = false;
                // The column names read here must match the aliases selected in GetProcInfo; a
                // missing alias would make this indexer fail rather than yield an empty value.
                this.ProcInstId = ObjectUtils.Object2String(obj["FPROCINSTID"]);
                this.ProcInstNumber = ObjectUtils.Object2String(obj["FPROCINSTNUMBER"]);
                this.ObjectTypeId = ObjectUtils.Object2String(obj["FOBJECTTYPEID"]);
                this.ObjectTypeName = ObjectUtils.Object2String(obj["FOBJECTTYPENAME"]);
                this.ProcDefId = ObjectUtils.Object2String(obj["FPROCDEFID"]);
                this.ProcDefNumber = ObjectUtils.Object2String(obj["FPROCDEFNUMBER"]);
                this.ProcDefName = ObjectUtils.Object2String(obj["FPROCDEFNAME"]);
                this.ProcessTypeName = ObjectUtils.Object2String(obj["FPROCESSTYPENAME"]);
                this.VersionId = ObjectUtils.Object2String(obj["FVERSIONID"]);
                this.Version = ObjectUtils.Object2String(obj["FVERSION"]);
            }

            /// <summary>
            /// 行Id
            /// </summary>
            public string Id { get; set; }

            /// <summary>
            /// 是否移交
            /// </summary>
            public bool Replace { get; set; }

            /// <summary>
            /// 流程实例Id
            /// </summary>
            public string ProcInstId { get; set; }

            /// <summary>
            /// 流程实例编号
            /// </summary>
            public string ProcInstNumber { get; set; }

            /// <summary>
            /// 对象类型Id
            /// </summary>
            public string ObjectTypeId { get; set; }

            /// <summary>
            /// 对象类型名称
            /// </summary>
            public string ObjectTypeName { get; set; }

            /// <summary>
            /// 流程Id
            /// </summary>
            public string ProcDefId { get; set; }

            /// <summary>
            /// 流程编码
            /// </summary>
            public string ProcDefNumber { get; set; }

            /// <summary>
            /// 流程名称
            /// </summary>
            public string ProcDefName { get; set; }

            /// <summary>
            /// 流程类型
            /// </summary>
            public string ProcessTypeName { get; set; }

            /// <summary>
            /// 版本Id
            /// </summary>
            public string VersionId { get; set; }

            /// <summary>
            /// 版本
            /// </summary>
            public string Version { get; set; }

            /// <summary>
            /// 移交结果
            /// </summary>
            public bool Success { get; set; }
        }

        /// <summary>
        /// State shared by BindProcEntity (refills it), MergeData (updates Replace from the grid)
        /// and BatchTransfer (picks the rows with Replace set); it is readonly and cleared in
        /// place, never replaced.
        /// </summary>
        private readonly List<ParticipantInfo> participantInfoList = new List<ParticipantInfo>();

        #region IDynamicFormPlugIn
        /// <summary>
        /// Routes the three toolbar buttons; any other key does nothing beyond the base handler.
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "btnQuery"))
            {
                this.Query();
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "btnBatchTransfer"))
            {
                this.BatchTransfer();
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "btnViewTransferLog"))
            {
                this.ViewTransferLog();//查看日志
            }
        }

        /// <summary>
        /// Hides the "used" marker and filter for the FUser field when a user is typed in by
        /// number, matching the F7 lookup handler below.
        /// </summary>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            if (StringUtils.EqualsIgnoreCase(e.BaseDataFieldKey, "FUser"))
            {
                e.IsShowUsed = false;
            }
        }

        /// <summary>
        /// Same setting as BeforeSetItemValueByNumber, applied when the FUser lookup list is
        /// opened.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FUser"))
            {
                e.IsShowUsed = false;
            }
        }
        #endregion

        /// <summary>
        /// Set by Query and cleared by the progress form's close callback and by both background
        /// callbacks, so a second click while a query runs only shows a notice.
        /// </summary>
        private bool isBusy;
        /// <summary>
        /// 查询
        /// </summary>
        private void Query()
        {
            if (this.isBusy)
            {
                this.View.ShowMessage(ResManager.LoadKDString("当前操作尚未完成，请您耐心等待！", "002130000008041", SubSystemType.BOS, new Object[0]), MessageBoxType.Notice);
                return;
            }
            // Set before the progress form is shown and the task queued, so a repeated click in
            // between is already refused.
            this.isBusy = true;
            string text = ResManager.LoadKDString("数据查询中", "00215573000008781", SubSystemType.BOS, new Object[0]);
            ViewUtils.ShowProcessFormInCurrentForm(this.View, delegate (FormResult fr)
            {
                this.isBusy = false;
            }, false, text);
            // BindProcEntity runs on a worker thread; the first delegate reports progress 100 and
            // pushes the view update, and the second runs when the task ends, logging and showing
            // any exception before doing the same.
            MainWorker.QuequeTask(base.Context, delegate
            {
                this.BindProcEntity();
                this.View.Session["ProcessRateValue"] = 100;
                this.View.SendDynamicFormAction(this.View);
                this.isBusy = false;
            }, delegate (AsynResult ar)
            {
                if (!ar.Success && ar.Exception != null)
                {
                    LoggerWithContext.Error(this.Context, "WF", ResManager.LoadKDString("查询出现异常。", "002426000003748", SubSystemType.BOS, new Object[0]), ar.Exception);
                    // Prefers the inner exception's message, which for a wrapped failure is
                    // usually the more specific one; the full exception still goes to the log.
                    string errorMessage = (ar.Exception.InnerException != null) ? ar.Exception.InnerException.Message : ar.Exception.Message;
                    this.View.ShowErrMessage(ResManager.LoadKDString("查询出现异常。", "002426000003748", SubSystemType.BOS, new Object[0]) + "\r\n" + errorMessage, "", MessageBoxType.Notice);
                }
                this.View.Session["ProcessRateValue"] = 100;
                this.View.SendDynamicFormAction(this.View);
                this.isBusy = false;
            });
        }

        /// <summary>
        /// 绑定单据体
        /// </summary>
        private void BindProcEntity()
        {
            // The list and grid are emptied first, so an empty user or an empty result leaves both
            // empty instead of showing stale rows that could still be transferred.
            this.participantInfoList.Clear();
            this.Model.DeleteEntryData("FProcessEntity");
            DynamicObject dynamicObject = this.Model.GetValue("FUser") as DynamicObject;
            // The first property of the FUser data object is used as the user id; a missing value
            // or 0 both mean no user was chosen.
            long num = (dynamicObject == null) ? 0L : ObjectUtils.Object2Int64(dynamicObject[0], 0L);
            if (num == 0L)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("移交人不能为空！", "00215573030049971", SubSystemType.BOS, new Object[0]), "", MessageBoxType.Notice);
                return;
            }
            DynamicObject objectType = this.Model.GetValue("FObjectType") as DynamicObject;
            // An empty object type, process type or instance number means that filter is simply
            // not added in GetProcInfo.
            string objectTypeId = (objectType == null) ? "" : ObjectUtils.Object2String(objectType[0]);
            string processTypeId = ObjectUtils.Object2String(this.Model.GetValue("FProcessType"));
            string procInstNumber = ObjectUtils.Object2String(this.Model.GetValue("FProcInstNumber_Qc"));
            // Caps the result at 10000 rows; since GetProcInfo orders by creation time descending,
            // the newest instances are the ones kept.
            DynamicObjectCollection procInfo = this.GetProcInfo(base.Context, num, objectTypeId, processTypeId, procInstNumber, 10000);
            if (ListUtils.IsEmpty(procInfo))
            {
                this.View.ShowMessage(ResManager.LoadKDString("未查询到满足条件的数据！", "00215573030049972", SubSystemType.BOS, new Object[0]), MessageBoxType.Notice);
                return;
            }
            this.participantInfoList.Clear();
            this.participantInfoList.AddRange(from info in procInfo
                                              select new ParticipantInfo(info));
            // Creates all rows in one call, then fills them by index; row i of the grid always
            // corresponds to participantInfoList[i].
            this.Model.BatchCreateNewEntryRow("FProcessEntity", this.participantInfoList.Count);
            for (int i = 0; i < this.participantInfoList.Count; i++)
            {
                ParticipantInfo participantInfo = this.participantInfoList[i];
                // The hidden FRowId column carries the GUID that MergeData later uses to find the
                // matching list entry.
                this.Model.SetValue("FRowId", participantInfo.Id, i);
                this.Model.SetValue("FProcSelect", participantInfo.Replace, i);
                this.Model.SetValue("FPROCINSTNUMBER", participantInfo.ProcInstNumber, i);
                this.Model.SetValue("FOBJECTTYPENAME", participantInfo.ObjectTypeName, i);
                this.Model.SetValue("FOBJECTTYPENAME", participantInfo.ObjectTypeName, i);
                this.Model.SetValue("FPROCDEFNUMBER", participantInfo.ProcDefNumber, i);
                this.Model.SetValue("FPROCDEFNAME", participantInfo.ProcDefName, i);
                this.Model.SetValue("FPROCESSTYPENAME", participantInfo.ProcessTypeName, i);
                this.Model.SetValue("FVERSION", participantInfo.Version, i);
            }
            // Refreshes only the grid entity so the new rows appear on the client.
            this.View.UpdateView("FProcessEntity");
        }

        /// <summary>
        /// 合并数据
        /// </summary>
        private void MergeData()
        {
            // Reads the grid rows as they are now on the client, including check boxes the user
            // toggled after the query.
            DynamicObjectCollection entityDataObject = this.Model.GetEntityDataObject(this.View.BillBusinessInfo.GetEntity("FProcessEntity"));
            foreach (DynamicObject dyRow in entityDataObject)
            {
                // Rows are matched by id rather than by position, so a reordered grid still
                // updates the right entry; rows with no matching id are ignored.
                ParticipantInfo participantInfo = this.participantInfoList.FirstOrDefault((ParticipantInfo o) => o.Id == ObjectUtils.Object2String(dyRow["RowId"]));
                if (participantInfo != null)
                {
                    // A null or unreadable check box value counts as not selected.
                    participantInfo.Replace = ObjectUtils.Object2Bool(dyRow["Select"], false);
                }
            }
        }

        /// <summary>
        /// 取需要转交的流程实例
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="objectTypeId"></param>
        /// <param name="processTypeId"></param>
        /// <param name="procInstNumber"></param>
        /// <param name="topNum"></param>
        /// <returns></returns>
        private DynamicObjectCollection GetProcInfo(Context ctx, long userId, string objectTypeId, string processTypeId, string procInstNumber, int topNum)
        {
            // Only the TOP count is put into the text; every other value goes in through SqlParam.
            // The LEFT JOINs to localized names mean an instance missing a translation is still
            // returned, with an empty name, instead of being dropped.
            string text = string.Format("SELECT TOP {0}\r\n        x.FPROCINSTID ,\r\n        x.FNUMBER AS FPROCINSTNUMBER ,\r\n        a.FOBJECTTYPEID ,\r\n        c.fname AS FOBJECTTYPENAME ,\r\n        x.FPROCDEFID ,\r\n        a.FNUMBER AS FPROCDEFNUMBER ,\r\n        d.FDISPLAYNAME AS FPROCDEFNAME ,\r\n        e.FCAPTION AS FPROCESSTYPENAME ,\r\n        x.FVERSIONID ,\r\n        b.FVERSION\r\nFROM    T_WF_PROCINST x\r\n        JOIN T_WF_PROCDEF a ON x.FPROCDEFID = a.FPROCDEFID\r\n        JOIN T_WF_DEFVERSION b ON x.FVERSIONID = b.FVERSIONID\r\n        LEFT JOIN V_META_OBJECTTYPE_L c ON a.FOBJECTTYPEID = c.FID\r\n                                           AND c.FLOCALEID = @FLOCALEID\r\n        LEFT JOIN T_WF_PROCDEF_L d ON a.FPROCDEFID = d.FPROCDEFID\r\n                                      AND d.FLOCALEID = @FLOCALEID1\r\n        LEFT JOIN ( SELECT  enumitem.FVALUE ,\r\n                            enumiteml.FCAPTION\r\n                    FROM    T_META_FORMENUMITEM enumitem\r\n                            LEFT JOIN T_META_FORMENUMITEM_L enumiteml ON enumitem.FENUMID = enumiteml.FENUMID\r\n                                                              AND enumiteml.FLOCALEID = @FLOCALEID2\r\n                    WHERE   enumitem.FID = '11899d75-6d05-452a-9b1e-be404a11575e'\r\n                  ) e ON a.FPROCESSTYPE = e.FVALUE\r\n", topNum);
            List<SqlParam> list = new List<SqlParam>();
            // The locale is bound three times under different names because each join refers to
            // its own placeholder, @FLOCALEID, @FLOCALEID1 and @FLOCALEID2.
            list.Add(new SqlParam("@FLOCALEID", KDDbType.AnsiString, ctx.UserLocale.LCID));
            list.Add(new SqlParam("@FLOCALEID1", KDDbType.AnsiString, ctx.UserLocale.LCID));
            list.Add(new SqlParam("@FLOCALEID2", KDDbType.AnsiString, ctx.UserLocale.LCID));
            // The originator filter is always present; the others are ANDed onto it, so with no
            // optional filters only originator and status restrict the rows.
            string whereFilter = "x.FORIGINATORID=@FORIGINATORID";
            list.Add(new SqlParam("@FORIGINATORID", KDDbType.Int64, userId));
            // Produces x.FSTATUS IN ( '2', '3', '5' ); DoBatchTransfer re-checks these same three
            // status values just before each transfer.
            whereFilter = StringUtils.JoinFilterString(whereFilter, string.Format("x.FSTATUS IN ( '{0}', '{1}', '{2}' )", 2, 3, 5), "AND");
            if (!StringUtils.IsEmpty(procInstNumber))
            {
                whereFilter = StringUtils.JoinFilterString(whereFilter, "x.FNUMBER=@FPROCINSTNUMBER", "AND");
                list.Add(new SqlParam("@FPROCINSTNUMBER", KDDbType.AnsiString, procInstNumber));
            }
            if (!StringUtils.IsEmpty(objectTypeId))
            {
                whereFilter = StringUtils.JoinFilterString(whereFilter, "a.FOBJECTTYPEID=@FOBJECTTYPEID", "AND");
                list.Add(new SqlParam("@FOBJECTTYPEID", KDDbType.AnsiString, objectTypeId));
            }
            if (!StringUtils.IsEmpty(processTypeId))
            {
                whereFilter = StringUtils.JoinFilterString(whereFilter, "a.FPROCESSTYPE=@FPROCESSTYPE", "AND");
                list.Add(new SqlParam("@FPROCESSTYPE", KDDbType.AnsiString, processTypeId));
            }
            // WHERE and ORDER BY are appended after the joins built above, so the filter text must
            // only use the x and a aliases defined there.
            text = text + " WHERE " + whereFilter;
            text += " ORDER BY x.FCREATETIME DESC";
            return DBServiceHelper.ExecuteDynamicObject(ctx, text, null, null, CommandType.Text, list.ToArray());
        }

        /// <summary>
        /// 批量移交
        /// </summary>
        private void BatchTransfer()
        {
            // Permission is checked before anything else, and checked again after the receiver
            // dialog closes.
            if (!this.CheckRight())
            {
                return;
            }
            // The originator is read again from FUser at transfer time, not from the query; if
            // FUser changed after the last query, userId may differ from the grid's originator and
            // DoBatchTransfer's originator check then rejects each row.
            DynamicObject dynamicObject = this.Model.GetValue("FUser") as DynamicObject;
            long userId = (dynamicObject == null) ? 0L : ObjectUtils.Object2Int64(dynamicObject[0], 0L);
            if (userId == 0L)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("移交人不能为空！", "00215573030049971", SubSystemType.BOS, new Object[0]), "", MessageBoxType.Notice);
                return;
            }
            // Must run before the filter below, otherwise Replace still holds the false values set
            // when the rows were created.
            this.MergeData();
            // The selection is fixed here, before the receiver dialog opens; changes made to the
            // grid while the dialog is open are not picked up.
            List<ParticipantInfo> transferParticipantInfoList = (from o in this.participantInfoList
                                                                 where o.Replace
                                                                 select o).ToList<ParticipantInfo>();
            if (ListUtils.IsEmpty(transferParticipantInfoList))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("当前没有可移交的数据！", "00215573030049974", SubSystemType.BOS, new Object[0]), "", MessageBoxType.Notice);
                return;
            }
            DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
            dynamicFormShowParameter.FormId = "WF_BatchTransfer";
            // Passes the originator's id to the WF_BatchTransfer form as a custom parameter.
            dynamicFormShowParameter.CustomParams.Add("BatchTransfer_UserId", userId.ToString());
            this.View.ShowForm(dynamicFormShowParameter, delegate (FormResult formResult)
            {
                // A null result or null return data means the dialog was closed without choosing a
                // receiver, so nothing is transferred.
                if (formResult == null || formResult.ReturnData == null)
                {
                    return;
                }
                DynamicObject returnData = (DynamicObject)formResult.ReturnData;
                // The receiver id is taken from the first property of the returned object; a
                // missing value becomes 0.
                int num = ObjectUtils.Object2Int(returnData[0], 0);
                if (userId == (long)num)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("移交人和接收人不能相同！", "00215573000010368", SubSystemType.BOS, new Object[0]), "", MessageBoxType.Notice);
                    return;
                }
                if (!this.CheckRight())
                {
                    return;
                }
                this.StartBatchTransfer(this.Context, transferParticipantInfoList, userId, (long)num);
            });
        }

        private bool CheckRight()
        {
            // Asks the model for function permission on a single empty-string item under the given
            // permission id, with the localized operation name for the message.
            List<PermissionAuthResult> list = this.View.Model.FuncPermissionAuth(new string[]
            {
                ""
            }, "6509116567ede9", ResManager.LoadKDString("批量移交", "00215573000029020", SubSystemType.BOS, new Object[0]), true);
            // Only a result for that empty-string item that did not pass blocks the operation; its
            // message is shown and false returned. An empty result list lets the operation
            // continue.
            PermissionAuthResult permissionAuthResult = list.FirstOrDefault((PermissionAuthResult o) => StringUtils.EqualsIgnoreCase(o.Id, "") && !o.Passed);
            if (permissionAuthResult != null)
            {
                this.View.ShowMessage(permissionAuthResult.Message, MessageBoxType.Notice);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 开始流程转交
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="transferParticipantInfoList"></param>
        /// <param name="userId"></param>
        /// <param name="receiverId"></param>
        private void StartBatchTransfer(Context ctx, List<ParticipantInfo> transferParticipantInfoList, long userId, long receiverId)
        {
            // Fewer than 50 instances run on the current thread and then refresh the grid; 50 or
            // more run as a background task behind a progress form.
            if (transferParticipantInfoList.Count < 50)
            {
                Tuple<bool, string> tuple = this.DoBatchTransfer(ctx, this.View, transferParticipantInfoList, userId, receiverId);
                if (tuple.Item1)
                {
                    this.View.ShowMessage(tuple.Item2, MessageBoxType.Notice);
                }
                else
                {
                    this.View.ShowErrMessage(tuple.Item2, "", MessageBoxType.Notice);
                }
                // Re-querying rebuilds the list and grid, so transferred instances disappear
                // because their originator no longer matches.
                this.BindProcEntity();
            }
            else
            {
                ViewUtils.ShowProcessFormInCurrentForm(this.View, delegate (FormResult fr)
                {
                }, true, ResManager.LoadKDString("正在进行流程移交", "00215573000008548", SubSystemType.BOS, new Object[0]));
                // In the background branch the message, the grid refresh and progress 100 are sent
                // from the worker; the completion callback only logs an exception and closes the
                // progress display.
                MainWorker.QuequeTask(base.Context, delegate
                {
                    Tuple<bool, string> tuple = this.DoBatchTransfer(ctx, this.View, transferParticipantInfoList, userId, receiverId);
                    if (tuple.Item1)
                    {
                        this.View.ShowMessage(tuple.Item2, MessageBoxType.Notice);
                    }
                    else
                    {
                        this.View.ShowErrMessage(tuple.Item2, "", MessageBoxType.Notice);
                    }
                    this.BindProcEntity();
                    this.View.Session["ProcessRateValue"] = 100;
                    this.View.SendDynamicFormAction(this.View);
                }, delegate (AsynResult ar)
                {
                    if (!ar.Success && ar.Exception != null)
                    {
                        LoggerWithContext.Error(this.Context, "WF", "WorkTransferOriginator.DoBatchTransfer", ar.Exception);
                    }
                    this.View.Session["ProcessRateValue"] = 100;
                    this.View.SendDynamicFormAction(this.View);
                });
            }
        }

        /// <summary>
        /// 正式开始转交
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="view"></param>
        /// <param name="transferParticipantInfoList"></param>
        /// <param name="userId"></param>
        /// <param name="receiverId"></param>
        /// <returns></returns>
        private Tuple<bool, string> DoBatchTransfer(Context ctx, IDynamicFormView view, List<ParticipantInfo> transferParticipantInfoList, long userId, long receiverId)
        {
            // num counts processed instances, successful or not, and drives the progress
            // percentage in the finally block.
            int num = 0;
            foreach (ParticipantInfo participantInfo in transferParticipantInfoList)
            {
                num++;
                NetworkCtrlResult networkCtrlResult = null;
                try
                {
                    string failureMessage = string.Empty;
                    // Locks the instance by its id before reading or changing it; if the lock
                    // cannot be taken, the lock's message is logged as the failure and the
                    // instance is skipped.
                    networkCtrlResult = this.StartNetCtrl(ctx, participantInfo.ProcInstId);
                    if (!networkCtrlResult.StartSuccess)
                    {
                        failureMessage = networkCtrlResult.Message;
                        this.SaveFailureWorkTransferLog(ctx, participantInfo, userId, receiverId, failureMessage);
                    }
                    else
                    {
                        // The instance is read again under the lock because it may have been
                        // deleted, changed status or been handed over since the query.
                        DynamicObject procInstInfoById = this.GetProcInstInfoById(ctx, participantInfo.ProcInstId);
                        if (procInstInfoById == null)
                        {
                            failureMessage = string.Format(ResManager.LoadKDString("编号为{0}的流程实例数据不存在，请刷新后再试！", "00215573000008686", SubSystemType.BOS, new object[0]), participantInfo.ProcInstNumber);
                            this.SaveFailureWorkTransferLog(ctx, participantInfo, userId, receiverId, failureMessage);
                        }
                        else
                        {
                            int procStatus = ObjectUtils.Object2Int(procInstInfoById["FSTATUS"], 0);
                            // Only statuses 2, 3 and 5, the same set GetProcInfo queries, may be
                            // transferred; any other status is logged as changed.
                            if (procStatus != 2 && procStatus != 3 && procStatus != 5)
                            {
                                failureMessage = string.Format(ResManager.LoadKDString("编号为{0}流程实例的状态已经发生了变化，请刷新后再试！", "00215573000008687", SubSystemType.BOS, new object[0]), participantInfo.ProcInstNumber);
                                this.SaveFailureWorkTransferLog(ctx, participantInfo, userId, receiverId, failureMessage);
                            }
                            else
                            {
                                int originatorId = ObjectUtils.Object2Int(procInstInfoById["FORIGINATORID"], 0);
                                // If the current originator is no longer the user being replaced,
                                // the instance was already moved by someone else and is logged as
                                // a failure.
                                if ((long)originatorId != userId)
                                {
                                    failureMessage = string.Format(ResManager.LoadKDString("编号为{0}流程实例已被移交，请刷新后再试！", "00215573000010394", SubSystemType.BOS, new object[0]), participantInfo.ProcInstNumber);
                                    this.SaveFailureWorkTransferLog(ctx, participantInfo, userId, receiverId, failureMessage);
                                }
                                else
                                {
                                    // A success log with status 0 is built and given to the
                                    // workflow service, which performs the transfer; Success is
                                    // set only if that call returns without throwing.
                                    WorkTransferLog workTransferLog = this.CreateWorkTransferLog(ctx, participantInfo, userId, receiverId);
                                    workTransferLog.Status = Convert.ToString(0);
                                    WorkflowModelServiceHelper.WorkTransferOriginator(ctx, workTransferLog);
                                    participantInfo.Success = true;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including one from the lock or the workflow service, is
                    // written to that instance's failure log and the loop moves on to the next
                    // instance.
                    string failureMessage = ex.Message + "\r\n" + ex.StackTrace;
                    this.SaveFailureWorkTransferLog(ctx, participantInfo, userId, receiverId, failureMessage);
                }
                finally
                {
                    if (view != null)
                    {
                        // Integer percentage of instances processed; for example, the 3rd of 120
                        // gives 3 * 100 / 120 = 2, and the last one always gives 100.
                        view.Session["ProcessRateValue"] = num * 100 / transferParticipantInfoList.Count;
                        view.SendDynamicFormAction(view);
                    }
                    // The lock is committed only when it was actually obtained, whatever happened
                    // in the try block.
                    if (networkCtrlResult != null && networkCtrlResult.StartSuccess)
                    {
                        NetworkCtrlServiceHelper.CommitNetCtrl(ctx, networkCtrlResult);
                    }
                }
            }
            // Every instance ends with Success set: true after a transfer, or false through
            // SaveFailureWorkTransferLog, so failCount is the list size minus successes.
            int successCount = transferParticipantInfoList.Count((ParticipantInfo o) => o.Success);
            int failCount = transferParticipantInfoList.Count - successCount;
            // With no failures only the success count is shown; for example, 10 instances with 7
            // successes report 10 processed, 7 succeeded and 3 failed.
            string text = (failCount == 0) ? string.Format(ResManager.LoadKDString("本次操作共成功处理了{0}条移交任务，您可以通过流程移交日志查看本次操作的明细信息。", "00215573000010758", SubSystemType.BOS, new object[0]), successCount) : string.Format(ResManager.LoadKDString("本次操作共处理了{0}条移交任务，成功{1}条，失败{2}条，您可以通过流程移交日志查看本次操作的明细信息。", "00215573000008549", SubSystemType.BOS, new object[0]), transferParticipantInfoList.Count, successCount, failCount);
            LogObject logObject = new LogObject();
            logObject.Environment = OperatingEnvironment.BizOperate;
            logObject.OperateName = ResManager.LoadKDString("流程发起人移交", "00215573000010395", SubSystemType.BOS, new object[0]);
            // When no view is given the business log is written without an object type or
            // subsystem.
            if (view != null)
            {
                logObject.ObjectTypeId = view.BillBusinessInfo.GetForm().Id;
                logObject.SubSystemId = view.OpenParameter.SubSystemId;
            }
            logObject.Description = text;
            LogServiceHelper.WriteLog(ctx, logObject);
            // Item1 is true only when nothing failed; the caller uses it to choose between a
            // notice and an error box.
            return new Tuple<bool, string>(failCount == 0, text);
        }

        /// <summary>
        /// 查询流程实例
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="procInstId"></param>
        /// <returns></returns>
        private DynamicObject GetProcInstInfoById(Context ctx, string procInstId)
        {
            List<SqlParam> list = new List<SqlParam>();
            // Reads only the originator and status, the two values DoBatchTransfer checks before
            // transferring.
            string text = "SELECT  FORIGINATORID ,\r\n        FSTATUS\r\nFROM    T_WF_PROCINST\r\nWHERE   FPROCINSTID = @FPROCINSTID";
            list.Add(new SqlParam("@FPROCINSTID", KDDbType.AnsiString, procInstId));
            DynamicObjectCollection dynamicObjectCollection = DBServiceHelper.ExecuteDynamicObject(ctx, text, null, null, CommandType.Text, list.ToArray());
            if (!ListUtils.IsEmpty(dynamicObjectCollection))
            {
                // If several rows matched, only the first is used; no rows returns null, which the
                // caller reports as a missing instance.
                return dynamicObjectCollection[0];
            }
            return null;
        }

        /// <summary>
        /// 开始网控
        /// </summary>
        /// <returns></returns>
        private NetworkCtrlResult StartNetCtrl(Context ctx, string procInstId)
        {
            NetworkCtrlObject networkCtrlObject = new NetworkCtrlObject();
            // The lock key is the instance id with the process-instance lock type.
            networkCtrlObject.Id = procInstId;
            networkCtrlObject.Type = NetworkCtrlType.WF_NETCTRLTYPE_PROCINSTANCE;
            NetWorkRunTimeParam param = new NetWorkRunTimeParam
            {
                InterID = procInstId,
                BillName = new LocaleValue(ResManager.LoadKDString("流程移交", "00215573000008550", SubSystemType.BOS, new Object[0])),
                OperationDesc = ResManager.LoadKDString("修改", "002099000008347", SubSystemType.BOS, new Object[0])
            };
            // The caller must commit the returned result when StartSuccess is true, as the finally
            // block in DoBatchTransfer does.
            NetworkCtrlResult result = NetworkCtrlServiceHelper.BeginNetCtrl(ctx, networkCtrlObject, param);
            return result;
        }

        /// <summary>
        /// 保存失败日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="participantInfo"></param>
        /// <param name="userId"></param>
        /// <param name="receiverId"></param>
        /// <param name="failureMessage"></param>
        private void SaveFailureWorkTransferLog(Context ctx, ParticipantInfo participantInfo, long userId, long receiverId, string failureMessage)
        {
            // Marks the row failed so the summary counts it.
            participantInfo.Success = false;
            WorkTransferLog workTransferLog = this.CreateWorkTransferLog(ctx, participantInfo, userId, receiverId);
            // Failure logs carry status 1 and the message and are saved directly, whereas success
            // logs with status 0 go through the workflow service.
            workTransferLog.Status = Convert.ToString(1);
            workTransferLog.FailureMessage = failureMessage;
            BusinessDataServiceHelper.Save(ctx, workTransferLog);
        }

        /// <summary>
        /// 创建流程转交日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="participantInfo"></param>
        /// <param name="userId"></param>
        /// <param name="receiverId"></param>
        /// <returns></returns>
        private WorkTransferLog CreateWorkTransferLog(Context ctx, ParticipantInfo participantInfo, long userId, long receiverId)
        {
            // Copies the ids from the participant row and the old and new user, so success and
            // failure logs share the same fields.
            return new WorkTransferLog
            {
                ProcInstId = participantInfo.ProcInstId,
                ObjectTypeId = participantInfo.ObjectTypeId,
                ProcDefId = participantInfo.ProcDefId,
                VersionId = participantInfo.VersionId,
                OldUserId = userId,
                NewUserId = receiverId
            };
        }

        /// <summary>
        /// 查看日志
        /// </summary>
        private void ViewTransferLog()
        {
            // Opens the transfer log list in a new main tab, linked to this page as its parent and
            // tied to its own permission item.
            ListShowParameter listShowParameter = new ListShowParameter();
            listShowParameter.FormId = "WF_WorkTransferOriginatorLog";
            // A new page id each time opens a separate tab on each click rather than reusing an
            // existing one.
            listShowParameter.PageId = Guid.NewGuid().ToString();
            listShowParameter.ParentPageId = this.View.PageId;
            listShowParameter.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            listShowParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            this.View.ShowForm(listShowParameter);
        }
    }
}
