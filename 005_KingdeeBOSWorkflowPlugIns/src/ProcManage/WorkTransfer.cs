/*
 * Finds every workflow definition version whose fixed approval or message participants name a
 * chosen user, and hands those places over to another user. The query button queues work on a
 * background worker: GetProcInfo fetches up to topNum version rows with SQL that filters the
 * stored definition XML, GetParticipantInfoFromXml turns each version into ParticipantInfo items
 * kept in participantInfoList, and BindProcEntity shows them as FProcessEntity rows linked by a
 * generated row id. A successful DoNothing operation starts BatchTransfer, which copies the grid
 * checkboxes into that list through MergeData, asks for a receiver, checks a permission and hands
 * the checked items to StartBatchTransfer. DoBatchTransfer locks each definition through network
 * control, rewrites its receiver lists, submits the new XML with a transfer log or saves a failure
 * log, then writes an operation log and returns a summary. participantInfoList and isBusy are
 * shared by the UI handlers and the worker delegates.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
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
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Workflow.Authoring;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.WorkflowMember;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS.Workflow.ActionEvents;
using Kingdee.BOS.Workflow.Extends.Elements;

namespace Kingdee.BOS.Workflow.PlugIns.ProcManage
{
    /// <summary>
    /// 流程移交界面插件
    /// </summary>
    [HotUpdate]
    [Description("流程移交")]
    public class WorkTransfer : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 参与节点信息列表
        /// </summary>
        private readonly List<ParticipantInfo> participantInfoList = new List<ParticipantInfo>();

        /// <summary>
        /// 标识查询线程是否在运行
        /// </summary>
        private bool isBusy = false;

        /// <summary>
        /// 界面点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Toolbar keys are compared without regard to case; any other key gets only the base
            // handling.
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "btnQuery"))
            {
                // Query returns at once; the grid is filled later by the queued worker task.
                this.Query();
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "btnViewTransferLog"))
            {
                this.ViewTransferLog();
            }
        }

        /// <summary>
        /// The transfer starts only after the operation with id DoNothing reports success, so that
        /// operation acts as the trigger for BatchTransfer; a failed or missing result leaves the
        /// grid untouched.
        /// </summary>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            if (e.Operation.Id == "DoNothing" && e.OperationResult != null && e.OperationResult.IsSuccess)
            {
                this.BatchTransfer();
            }
        }
        /// <summary>
        /// 过滤用户
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            // For FUser, turning off IsShowUsed here gives typed-number entry the same setting
            // that BeforeF7Select gives the F7 picker, so both ways of choosing a user behave
            // alike.
            if (StringUtils.EqualsIgnoreCase(e.BaseDataFieldKey, "FUser"))
            {
                e.IsShowUsed = false;
            }
        }
        /// <summary>
        /// 过滤用户
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FUser"))
            {
                e.IsShowUsed = false;
            }
        }

        #region 查询处理流程
        /// <summary>
        /// 查询处理流程
        /// </summary>
        private void Query()
        {
            // isBusy refuses a second query while one is queued. It is cleared by the worker
            // delegate, by its completion callback and by the progress form's close callback.
            if (this.isBusy)
            {
                this.View.ShowMessage(ResManager.LoadKDString("当前操作尚未完成，请您耐心等待！", "002130000008041", SubSystemType.WF), MessageBoxType.Notice);
                return;
            }

            this.isBusy = true;
            string title = ResManager.LoadKDString("数据查询中", "00215573000008781", SubSystemType.WF);
            // The progress form is opened before the task is queued, and closing it clears isBusy
            // even if the worker has not yet finished.
            ViewUtils.ShowProcessFormInCurrentForm(this.View, delegate { this.isBusy = false; }, false, title);
            // BindProcEntity runs inside the queued task, so the SQL query, model loading and grid
            // filling all happen off the click handler. The second delegate runs when the task
            // completes.
            MainWorker.QuequeTask(this.Context, delegate
           {
               this.BindProcEntity();
               // Setting ProcessRateValue to 100 and sending the form action pushes the final
               // progress value to the client so the progress form can end.
               this.View.Session["ProcessRateValue"] = 100;
               this.View.SendDynamicFormAction(this.View);
               this.isBusy = false;
           }, delegate (AsynResult ar)
           {
               // Only a failed task that carries an exception is logged. Progress is forced to 100
               // in every case, so the progress form does not stay open after an error.
               if (!ar.Success && ar.Exception != null)
               {
                   LoggerWithContext.Error(this.Context, "WF", ResManager.LoadKDString("查询出现异常。", "002426000003748", SubSystemType.WF), ar.Exception);
               }

               this.View.Session["ProcessRateValue"] = 100;
               this.View.SendDynamicFormAction(this.View);
               this.isBusy = false;
           });
        }

        /// <summary>
        /// 绑定处理流程
        /// </summary>
        private void BindProcEntity()
        {
            // The list and the grid are both cleared first, so an empty user or an empty result
            // leaves both empty rather than showing rows from an earlier query.
            this.participantInfoList.Clear();
            this.Model.DeleteEntryData("FProcessEntity");
            DynamicObject user = this.Model.GetValue("FUser") as DynamicObject;
            // The first property of the selected user object is read as its id. No selection, or a
            // value that does not convert, gives 0, which is rejected.
            long userId = user == null ? 0 : ObjectUtils.Object2Int64(user[0], 0);
            if (userId == 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("移交人不能为空！", "00215573030049971", SubSystemType.WF));
                return;
            }

            DynamicObject objectType = this.Model.GetValue("FObjectType") as DynamicObject;
            // An unset object type becomes an empty string, which GetProcInfo treats as no filter.
            // The process type is handled the same way.
            string objectTypeId = objectType == null ? "" : ObjectUtils.Object2String(objectType[0]);
            string processTypeId = ObjectUtils.Object2String(this.Model.GetValue("FProcessType"));
            bool isDefault = ObjectUtils.Object2Bool(this.Model.GetValue("FIsDefault"), false);
            // FTopNum falls back to 2000 when it is empty or not an integer. It caps version rows,
            // not grid rows, since one version can yield several grid rows.
            int topNum = ObjectUtils.Object2Int(this.Model.GetValue("FTopNum"), 2000);
            bool hasMoreData;
            DynamicObjectCollection procInfo = this.GetProcInfo(this.Context, userId, objectTypeId, processTypeId, isDefault, topNum, out hasMoreData);
            if (ListUtils.IsEmpty(procInfo))
            {
                this.View.ShowMessage(ResManager.LoadKDString("未查询到满足条件的数据！", "00215573030049972", SubSystemType.WF));
                return;
            }
            // hasMoreData only adds a warning; the capped rows are still shown.
            if (hasMoreData)
            {
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("满足过滤条件的数据太多，当前仅显示了前{0}条数据，您可以设置更精确的过滤条件，或者处理完当前批次数据后重新查询数据！", "00215573000008511", SubSystemType.WF), topNum));
            }


            // Each version row is expanded into zero or more ParticipantInfo items, one for each
            // approval or message action that names the user.
            this.GetParticipantInfoFromXml(this.Context, procInfo, userId);
            // The row index matches the list index because the grid was emptied above and rows are
            // appended in list order. FRowId stores the generated Id so MergeData can match rows
            // back to items.
            for (int index = 0; index < this.participantInfoList.Count; index++)
            {
                ParticipantInfo participantInfo = this.participantInfoList[index];
                this.Model.CreateNewEntryRow("FProcessEntity");
                this.Model.SetValue("FRowId", participantInfo.Id, index);
                // FProcSelect starts from Replace, which the constructor sets to false, so every
                // row starts unchecked.
                this.Model.SetValue("FProcSelect", participantInfo.Replace, index);
                this.Model.SetValue("FOBJECTTYPENAME", participantInfo.ObjectTypeName, index);
                this.Model.SetValue("FPROCDEFNUMBER", participantInfo.ProcDefNumber, index);
                this.Model.SetValue("FPROCDEFNAME", participantInfo.ProcDefName, index);
                this.Model.SetValue("FPROCESSTYPENAME", participantInfo.ProcessTypeName, index);
                this.Model.SetValue("FVERSION", participantInfo.Version, index);
                // A row is marked as the default version when the definition's current version id
                // equals the row's own version id.
                this.Model.SetValue("FISDEFAULTVERSION", participantInfo.DefautVersionId == participantInfo.VersionId ? ResCacheManager.Yes : ResCacheManager.No, index);
                this.Model.SetValue("FACTIVITYNAME", participantInfo.ActivityName, index);
                this.Model.SetValue("FACTIONEVENTNAME", participantInfo.ActionEventName, index);
                // All scheme names collected for the action are shown comma-separated; two schemes
                // A and B show as A,B.
                this.Model.SetValue("FSCHEMENAME", string.Join<LocaleValue>(",", participantInfo.Schemes.Select(o => o.SchemeName)), index);
            }
            // A single UpdateView after the loop refreshes the whole entry once, instead of once
            // per row.
            this.View.UpdateView("FProcessEntity");
        }

        /// <summary>
        /// 将用户在界面上的操作合并到内存集合中
        /// </summary>
        private void MergeData()
        {
            // Reads the grid's current rows, including checkbox edits the user made after
            // BindProcEntity filled it.
            DynamicObjectCollection objs = this.Model.GetEntityDataObject(this.View.BillBusinessInfo.GetEntity("FProcessEntity"));
            foreach (var obj in objs)
            {
                // Rows are matched to items by the generated RowId. Rows with no matching item are
                // ignored, and items with no matching row keep their previous Replace value.
                ParticipantInfo participantInfo = this.participantInfoList.FirstOrDefault(o => o.Id == ObjectUtils.Object2String(obj["RowId"]));
                if (participantInfo != null)
                {
                    // Only the Select checkbox is copied back; the other columns are for display.
                    participantInfo.Replace = ObjectUtils.Object2Bool(obj["Select"], false);
                }
            }
        }
        #endregion 

        /// <summary>
        /// 查询处理流程定义报文信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private DynamicObjectCollection GetProcInfo(Context ctx, long userId, string objectTypeId, string processTypeId, bool isDefault, int topNum, out bool hasMoreData)
        {
            // The SQL text, the parameter prefix and the start of the WHERE condition depend on
            // the database. SQL Server puts TOP in the select and uses @ parameters. Oracle puts
            // ROWNUM in the condition and uses : parameters.
            string sql = "";
            string condition = "";
            string prefix = "@";
            List<SqlParam> sqlParams = new List<SqlParam>();
            if (DbQueryUtils.IsSqlServerDb(ctx))
            {
                // topNum is formatted into the text as TOP n. SQL Server lets the single
                // @FLOCALEID parameter serve all three joins, so it is bound once to the user's
                // LCID.
                sql = string.Format(@"/*dialect*/SELECT TOP {0}
        a.FOBJECTTYPEID ,
        c.fname AS FOBJECTTYPENAME ,
        a.FPROCDEFID ,
        a.FNUMBER AS FPROCDEFNUMBER ,
        d.FDISPLAYNAME AS FPROCDEFNAME ,
        e.FCAPTION AS FPROCESSTYPENAME ,
        a.FVERSIONID AS FDEFAULTVERSIONID ,
        b.FVERSIONID ,
        b.FVERSION ,
        '' AS FACTIVITYNAME ,
        '' AS FSCHEMENAME
FROM    T_WF_PROCDEF a
        JOIN T_WF_DEFVERSION b ON a.FPROCDEFID = b.FPROCDEFID
        LEFT JOIN V_META_OBJECTTYPE_L c ON a.FOBJECTTYPEID = c.FID
                                           AND c.FLOCALEID = @FLOCALEID
        LEFT JOIN T_WF_PROCDEF_L d ON a.FPROCDEFID = d.FPROCDEFID
                                          AND d.FLOCALEID = @FLOCALEID
        LEFT JOIN ( SELECT  enumitem.FVALUE ,
                            enumiteml.FCAPTION
                    FROM    T_META_FORMENUMITEM enumitem
                            LEFT JOIN T_META_FORMENUMITEM_L enumiteml ON enumitem.FENUMID = enumiteml.FENUMID
                                                              AND enumiteml.FLOCALEID = @FLOCALEID
                    WHERE   enumitem.FID = '11899d75-6d05-452a-9b1e-be404a11575e'
                  ) e ON a.FPROCESSTYPE = e.FVALUE", topNum);
                sqlParams.Add(new SqlParam("@FLOCALEID", KDDbType.Int32, ctx.UserLocale.LCID));
            }
            else if (DbQueryUtils.IsOracleDb(ctx))
            {
                // The Oracle text uses three distinct locale parameter names, one per join. All
                // three are bound below to the same LCID.
                sql = @"/*dialect*/SELECT
        a.FOBJECTTYPEID ,
        c.fname AS FOBJECTTYPENAME ,
        a.FPROCDEFID ,
        a.FNUMBER AS FPROCDEFNUMBER ,
        d.FDISPLAYNAME AS FPROCDEFNAME ,
        e.FCAPTION AS FPROCESSTYPENAME ,
        a.FVERSIONID AS FDEFAULTVERSIONID ,
        b.FVERSIONID ,
        b.FVERSION ,
        '' AS FACTIVITYNAME ,
        '' AS FSCHEMENAME
FROM    T_WF_PROCDEF a
        JOIN T_WF_DEFVERSION b ON a.FPROCDEFID = b.FPROCDEFID
        LEFT JOIN V_META_OBJECTTYPE_L c ON a.FOBJECTTYPEID = c.FID
                                           AND c.FLOCALEID = :FLOCALEID1
        LEFT JOIN T_WF_PROCDEF_L d ON a.FPROCDEFID = d.FPROCDEFID
                                          AND d.FLOCALEID = :FLOCALEID2
        LEFT JOIN ( SELECT  enumitem.FVALUE ,
                            enumiteml.FCAPTION
                    FROM    T_META_FORMENUMITEM enumitem
                            LEFT JOIN T_META_FORMENUMITEM_L enumiteml ON enumitem.FENUMID = enumiteml.FENUMID
                                                              AND enumiteml.FLOCALEID = :FLOCALEID3
                    WHERE   enumitem.FID = '11899d75-6d05-452a-9b1e-be404a11575e'
                  ) e ON a.FPROCESSTYPE = e.FVALUE";
                prefix = ":";
                // For Oracle the row cap opens the condition, and later filters are appended after
                // it with JoinFilterString.
                condition = string.Format("ROWNUM <= {0}", topNum);
                sqlParams.Add(new SqlParam(":FLOCALEID1", KDDbType.Int32, ctx.UserLocale.LCID));
                sqlParams.Add(new SqlParam(":FLOCALEID2", KDDbType.Int32, ctx.UserLocale.LCID));
                sqlParams.Add(new SqlParam(":FLOCALEID3", KDDbType.Int32, ctx.UserLocale.LCID));
            }
            else
            {
                // Any other database type stops with an exception before any SQL is built further
                // or run.
                throw new KDException("??????", ResManager.LoadKDString("当前数据库类型的数据中心尚未支持流程移交！",
                    "00215573000008547",
                    SubSystemType.WF));
            }

            // Optional filters are added only when a value is given. Their parameter names are
            // built from the prefix so they match the database's style, e.g. @FOBJECTTYPEID or
            // :FOBJECTTYPEID.
            if (!StringUtils.IsEmpty(objectTypeId))
            {
                condition = StringUtils.JoinFilterString(condition, "a.FOBJECTTYPEID=" + prefix + "FOBJECTTYPEID");
                sqlParams.Add(new SqlParam(prefix + "FOBJECTTYPEID", KDDbType.AnsiString, objectTypeId));
            }
            if (!StringUtils.IsEmpty(processTypeId))
            {
                condition = StringUtils.JoinFilterString(condition, "a.FPROCESSTYPE=" + prefix + "FPROCESSTYPE");
                sqlParams.Add(new SqlParam(prefix + "FPROCESSTYPE", KDDbType.AnsiString, processTypeId));
            }
            // With isDefault, only the version that the definition row records as its current one
            // is kept.
            if (isDefault)
            {
                condition = StringUtils.JoinFilterString(condition, "a.FVERSIONID=b.FVERSIONID");
            }

            // The user filter searches the stored definition XML for an ActionParticipant receiver
            // UserMember whose Id text equals the user id. The id is formatted into the path, so
            // user 100 gives Id[.="100"].
            if (DbQueryUtils.IsSqlServerDb(ctx))
            {
                condition = StringUtils.JoinFilterString(condition, string.Format("b.FDEFINITIONXML.exist('//ActionParticipant/Receivers/UserMember/Id[.=\"{0}\"]')=1", userId));
            }
            else if (DbQueryUtils.IsOracleDb(ctx))
            {
                // Oracle tests the same path through existsnode.
                condition = StringUtils.JoinFilterString(condition, string.Format("existsnode(b.FDEFINITIONXML,'//ActionParticipant/Receivers/UserMember/Id[.=\"{0}\"]')=1", userId));
            }

            // condition is never empty here, because both supported databases always add the user
            // filter.
            sql = sql + " WHERE " + condition;
            // Rows are ordered by object type, then by newest definition id and newest version,
            // and the row cap keeps the first rows in that order.
            sql += " ORDER BY a.FOBJECTTYPEID,a.FPROCDEFID DESC,b.FVERSION DESC";
            DynamicObjectCollection dynamicObjects = DBServiceHelper.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, sqlParams.ToArray());
            // hasMoreData is true when the row count reaches the cap. With topNum 2000, exactly
            // 2000 rows sets it even if no 2001st row exists.
            hasMoreData = dynamicObjects.Count == topNum;
            return dynamicObjects;
        }

        /// <summary>
        /// 从流程定义报文中提取需要的信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ProcInfoList"></param>
        /// <returns></returns>
        private void GetParticipantInfoFromXml(Context ctx, DynamicObjectCollection ProcInfoList, long userId)
        {
            // The list is cleared here too and rebuilt entirely from ProcInfoList.
            this.participantInfoList.Clear();
            foreach (DynamicObject obj in ProcInfoList)
            {
                // Each version row loads its own process model by version id, so the number of
                // model loads equals the number of rows.
                Process process = WorkflowModelServiceHelper.GetProcessByVersionId(ctx, ObjectUtils.Object2String(obj["FVERSIONID"]));

                // The SQL filter only shows that the user appears somewhere in the XML; this walk
                // finds which activity and action hold the user.
                foreach (Activity activity in process.Activities)
                {
                    foreach (ActionEvent actionEvent in activity.ActionEvents)
                    {
                        ConstExpression constExpression = null;

                        // Only approval and message actions are read, and only when their
                        // participants are a constant expression. Other action types and
                        // non-constant expressions produce no item.
                        if (actionEvent is ApprovalAction)
                        {
                            if (((ApprovalAction)actionEvent).Participants != null)
                            {
                                constExpression = ((ApprovalAction)actionEvent).Participants.Expression as ConstExpression;
                            }
                        }
                        else if (actionEvent is MessageAction)
                        {
                            if (((MessageAction)actionEvent).Participants != null)
                            {
                                constExpression = ((MessageAction)actionEvent).Participants.Expression as ConstExpression;
                            }
                        }

                        if (constExpression != null)
                        {
                            ParticipantInfo participantInfo = null;
                            // Constant storage can hold several objects; only the
                            // ActionParticipant schemes among them are kept.
                            List<ActionParticipant> actionParticipants = constExpression.ConstStorage.CollectionObject.Where(co => co.ComplexObject is ActionParticipant).Select(co => co.ComplexObject as ActionParticipant).ToList();
                            if (!ListUtils.IsEmpty(actionParticipants))
                            {
                                foreach (ActionParticipant actionParticipant in actionParticipants)
                                {
                                    if (actionParticipant.Receivers != null)
                                    {
                                        // A scheme matches when any of its receivers is a
                                        // UserMember whose Id string equals the user id.
                                        if (actionParticipant.Receivers.Any(receiver => receiver is UserMember && receiver.Id == userId.ToString()))
                                        {
                                            // The item is created on the first matching scheme and
                                            // reused for later ones in the same action, so one
                                            // action gives one item. If schemes S1 and S3 both
                                            // list the user, the action yields a single item with
                                            // two schemes.
                                            if (participantInfo == null)
                                            {
                                                // The item is added to the list as soon as it is
                                                // created, before its schemes are filled in.
                                                participantInfo = new ParticipantInfo(obj);
                                                this.participantInfoList.Add(participantInfo);
                                                // Activity and action ids are stored as strings;
                                                // DoBatchTransfer finds the same activity and action
                                                // again by comparing these strings.
                                                participantInfo.ActivityId = activity.ActivityId.ToString();
                                                participantInfo.ActivityName = (string)activity.DisplayName;
                                                participantInfo.ActionEventId = actionEvent.ActionEventId.ToString();
                                                participantInfo.ActionEventName = (string)actionEvent.DisplayName;
                                                participantInfo.ActionEventType = actionEvent.GetType().Name;
                                            }
                                            participantInfo.Schemes.Add(new ParticipantSchemeInfo()
                                            {
                                                SchemeId = actionParticipant.Id,
                                                SchemeName = actionParticipant.Name
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 开始批量移交数据
        /// </summary>
        private void BatchTransfer()
        {
            // The user is read from the form at transfer time. An empty field stops the transfer
            // before the checkbox state is merged.
            DynamicObject userObj = this.Model.GetValue("FUser") as DynamicObject;
            long userId = userObj == null ? 0 : ObjectUtils.Object2Int64(userObj[0], 0);
            if (userId == 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("移交人不能为空！", "00215573030049971", SubSystemType.WF));
                return;
            }
            // MergeData must run before filtering so that checkbox edits made in the grid are
            // reflected in Replace.
            this.MergeData();
            // Only checked items are transferred. They are copied into a new list, so the later
            // rebind that clears participantInfoList does not empty this one.
            List<ParticipantInfo> transferParticipantInfoList = this.participantInfoList.Where(o => o.Replace).ToList();
            if (ListUtils.IsEmpty(transferParticipantInfoList))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("当前没有可移交的数据！", "00215573030049974", SubSystemType.WF));
                return;
            }

            // The WF_BatchTransfer form receives the user id as a custom parameter. Its return
            // data is cast to a DynamicObject that holds the chosen receiver.
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = "WF_BatchTransfer";
            showParameter.CustomParams.Add("BatchTransfer_UserId", userId.ToString());
            this.View.ShowForm(showParameter, delegate (FormResult formResult)
            {
                // Closing the form without a result ends the transfer with no message.
                if (formResult == null || formResult.ReturnData == null)
                {
                    return;
                }

                DynamicObject retValue = (DynamicObject)(formResult.ReturnData);
                // The receiver's id is the first property of the returned object, and its name is
                // the Name property.
                long receiverId = ObjectUtils.Object2Int64(retValue[0], 0);
                // Transferring to the same user is refused. Otherwise, in DoBatchTransfer the
                // receiver lookup would find the user's own entry and remove it from each scheme.
                if (userId == receiverId)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("移交人和接收人不能相同！", "00215573000010368", SubSystemType.WF));
                    return;
                }
                // The function permission is checked only after a receiver is chosen. A result
                // with an empty id that did not pass shows its message and stops the transfer.
                List<PermissionAuthResult> permissionAuthResults = this.View.Model.FuncPermissionAuth(new string[] { "" }, "6509116567ede9", ResManager.LoadKDString("批量移交", "00215573000029020", SubSystemType.WF), true);
                PermissionAuthResult permissionAuthResult = permissionAuthResults.FirstOrDefault(o => StringUtils.EqualsIgnoreCase(o.Id, "") && !o.Passed);
                if (permissionAuthResult != null)
                {
                    this.View.ShowMessage(permissionAuthResult.Message, MessageBoxType.Notice);
                    return;
                }
                string receiverName = ObjectUtils.Object2String(retValue["Name"]);
                // The list captured when the checkboxes were merged is passed on, not the current
                // participantInfoList.
                this.StartBatchTransfer(this.Context, transferParticipantInfoList, userId, receiverId, receiverName);
            });
        }

        /// <summary>
        /// Fewer than 50 items run on the calling thread with no progress form; 50 or more run on a
        /// worker behind a progress form, so 49 items run inline and 50 are queued. Both paths show
        /// the summary and then rerun the query, so the grid reflects the definitions as they are
        /// now stored.
        /// </summary>
        private void StartBatchTransfer(Context ctx, List<ParticipantInfo> transferParticipantInfoList, long userId, long receiverId, string receiverName)
        {
            if (transferParticipantInfoList.Count < 50)
            {
                var result = DoBatchTransfer(ctx, this.View, transferParticipantInfoList, userId, receiverId, receiverName);
                if (result.Item1)
                {
                    this.View.ShowMessage(result.Item2, MessageBoxType.Notice);
                }
                else
                {
                    this.View.ShowErrMessage(result.Item2);
                }
                this.BindProcEntity();
            }
            else
            {
                string title = ResManager.LoadKDString("正在进行流程移交", "00215573000008548", SubSystemType.WF);
                // The progress form is opened with an empty close callback before the task is
                // queued.
                ViewUtils.ShowProcessFormInCurrentForm(this.View, delegate
               {
               }, true, title);
                MainWorker.QuequeTask(base.Context, delegate
                {
                    // DoBatchTransfer updates ProcessRateValue after each item, which drives this
                    // progress form.
                    var result = DoBatchTransfer(ctx, this.View, transferParticipantInfoList, userId, receiverId, receiverName);
                    if (result.Item1)
                    {
                        this.View.ShowMessage(result.Item2, MessageBoxType.Notice);
                    }
                    else
                    {
                        this.View.ShowErrMessage(result.Item2);
                    }
                    // The grid is refilled on the worker from a fresh query before progress is set
                    // to 100.
                    this.BindProcEntity();
                    this.View.Session["ProcessRateValue"] = 100;
                    this.View.SendDynamicFormAction(this.View);
                }, delegate (AsynResult ar)
                {
                    // On a failed task, progress is still forced to 100 so the progress form
                    // closes; the error is written only to the log.
                    if (!ar.Success && ar.Exception != null)
                    {
                        LoggerWithContext.Error(base.Context, "WF", "DoBatchTransfer", ar.Exception);
                    }
                    this.View.Session["ProcessRateValue"] = 100;
                    this.View.SendDynamicFormAction(this.View);
                });
            }

        }


        /// <summary>
        /// Each item is handled on its own: a failure is logged and the loop moves on, so the
        /// outcome is a count of successes and failures rather than all or nothing. The tuple is
        /// true only when every item succeeded, together with the summary text.
        /// </summary>
        private Tuple<bool, string> DoBatchTransfer(Context ctx, IDynamicFormView view, List<ParticipantInfo> transferParticipantInfoList, long userId, long receiverId, string receiverName)
        {
            // 进度条情况
            int currentItems = 0;
            // 转移数据
            foreach (var participantInfo in transferParticipantInfoList)
            {
                // currentItems counts items attempted, including those skipped with continue, so
                // progress advances even on failure.
                currentItems++;
                NetworkCtrlResult networkCtrlResult = null;
                try
                {
                    bool update = false;
                    string currentMessage = string.Empty;
                    // A network control lock on the process definition is taken first. If the lock
                    // does not start, a failure log is saved and the item is skipped.
                    networkCtrlResult = this.StartNetCtrl(ctx, participantInfo.ProcDefId);
                    if (!networkCtrlResult.StartSuccess)
                    {
                        currentMessage = networkCtrlResult.Message + "\r\n" + ResManager.LoadKDString("如果流程设计中心已打开此流程，请先退出修改，再执行移交操作。", "00215573000008510", SubSystemType.WF);
                        this.SaveFailureWorkTransferLog(ctx, participantInfo, userId, receiverId, currentMessage);
                        continue;
                    }

                    // The version is reloaded and deserialized again rather than reusing the model
                    // read during the query, so the rewrite works on the XML as currently stored.
                    WorkflowModelVersion workflowModelVersion = ServiceFactory.GetWorkflowModelService(ctx).GetVersionById(ctx, participantInfo.VersionId);
                    WorkflowSerializer workflowSerializer = new WorkflowSerializer();
                    Process process = workflowSerializer.Deserialize<Process>(workflowModelVersion.DefinitionXml);
                    // ProcessId is set to the version id on the deserialized process before it is
                    // serialized again.
                    process.ProcessId = participantInfo.VersionId;
                    ActivityCollection activities = process.Activities;
                    // 找到指定节点
                    Activity activity = activities.FirstOrDefault(o => o.ActivityId.ToString() == participantInfo.ActivityId);
                    // The activity and the action are looked up by the ids saved at query time. If
                    // the stored definition no longer has them, the item fails with a message
                    // asking for a refresh.
                    if (activity == null)
                    {
                        currentMessage = ResManager.LoadKDString("当前节点不存在，流程元数据可能已经发生了变化，请刷新后再试！", "00215573030049982", SubSystemType.WF);
                        this.SaveFailureWorkTransferLog(ctx, participantInfo, userId, receiverId, currentMessage);
                        continue;
                    }
                    ActionEventCollection actionEvents = activity.ActionEvents;
                    // 找到节点上指定的动作
                    ActionEvent actionEvent = actionEvents.FirstOrDefault(o => o.ActionEventId.ToString() == participantInfo.ActionEventId);
                    if (actionEvent == null)
                    {
                        currentMessage = ResManager.LoadKDString("当前节点动作不存在，流程元数据可能已经发生了变化，请刷新后再试！", "00215573030049983", SubSystemType.WF);
                        this.SaveFailureWorkTransferLog(ctx, participantInfo, userId, receiverId, currentMessage);
                        continue;
                    }
                    // Participants are read the same way as in GetParticipantInfoFromXml. A
                    // missing or non-constant expression is reported as a missing scheme.
                    ConstExpression constExpression = null;
                    if (actionEvent is ApprovalAction)
                    {
                        if (((ApprovalAction)actionEvent).Participants != null)
                        {
                            constExpression = ((ApprovalAction)actionEvent).Participants.Expression as ConstExpression;
                        }
                    }
                    else if (actionEvent is MessageAction)
                    {
                        if (((MessageAction)actionEvent).Participants != null)
                        {
                            constExpression = ((MessageAction)actionEvent).Participants.Expression as ConstExpression;
                        }
                    }
                    if (constExpression == null)
                    {
                        currentMessage = ResManager.LoadKDString("当前节点的参与人方案不存在，流程元数据可能已经发生了变化，请刷新后再试！", "00215573030049984", SubSystemType.WF);
                        this.SaveFailureWorkTransferLog(ctx, participantInfo, userId, receiverId, currentMessage);
                        continue;
                    }

                    var actionParticipants = constExpression.ConstStorage.CollectionObject.Where(co => co.ComplexObject is ActionParticipant).Select(co => co.ComplexObject as ActionParticipant).ToList();
                    if (ListUtils.IsEmpty(actionParticipants))
                    {
                        currentMessage = ResManager.LoadKDString("当前节点的参与人方案不存在，流程元数据可能已经发生了变化，请刷新后再试！", "00215573030049984", SubSystemType.WF);
                        this.SaveFailureWorkTransferLog(ctx, participantInfo, userId, receiverId, currentMessage);
                        continue;
                    }

                    // Only schemes recorded at query time are changed; a scheme that names the
                    // user but was not recorded is left alone.
                    foreach (var actionParticipant in actionParticipants)
                    {
                        if (participantInfo.Schemes.All(o => o.SchemeId != actionParticipant.Id))
                        {
                            continue;
                        }
                        if (actionParticipant.Receivers == null)
                        {
                            continue;
                        }
                        // The first UserMember receiver with the user's id is the entry that gets
                        // replaced.
                        IMember userMember = actionParticipant.Receivers.FirstOrDefault(o => o is UserMember && o.Id == userId.ToString());
                        if (userMember == null)
                        {
                            continue;
                        }

                        // update becomes true as soon as any recorded scheme still holds the user.
                        update = true;
                        // If the receiver is already in the scheme, the user's entry is removed so
                        // the receiver is not listed twice. Otherwise the user's entry is
                        // rewritten in place with the receiver's id and name, keeping its
                        // position. Receivers [U, X] become [R, X]; receivers [U, R] become [R].
                        IMember towardsMember = actionParticipant.Receivers.FirstOrDefault(o => o is UserMember && o.Id == receiverId.ToString());
                        if (towardsMember == null)
                        {
                            // 流程接收人没有
                            userMember.Id = receiverId.ToString();
                            userMember.Name = receiverName;
                        }
                        else
                        {
                            // 流程接收人已经存在
                            actionParticipant.Receivers.Remove(userMember);
                        }
                    }

                    // If no recorded scheme still held the user, nothing is saved and the item
                    // fails.
                    if (update)
                    {
                        // The whole process is serialized, and the log stores both the old and the
                        // new definition XML.
                        string xml = workflowSerializer.Serialize(process);
                        // 创建处理日志
                        WorkTransferLog workTransferLog = this.CreateWorkTransferLog(ctx, participantInfo, userId, receiverId);
                        workTransferLog.OldXml = workflowModelVersion.DefinitionXml;
                        workTransferLog.NewXml = xml;
                        // This log gets status 0, while SaveFailureWorkTransferLog sets status 1.
                        workTransferLog.Status = Convert.ToString(0);
                        // 处理移交
                        WorkflowModelServiceHelper.WorkTransfer(ctx, workTransferLog);
                        // Success is set only after WorkTransfer returns. An exception from it
                        // falls into the catch block, and the item is logged as failed.
                        participantInfo.Success = true;
                    }
                    else
                    {
                        currentMessage = ResManager.LoadKDString("当前节点的参与人方案中未找到移交人，流程元数据可能已经发生了变化，请刷新后再试！", "00215573030049985", SubSystemType.WF);
                        this.SaveFailureWorkTransferLog(ctx, participantInfo, userId, receiverId, currentMessage);
                    }
                }
                catch (Exception ex)
                {
                    // The exception message and stack trace are stored together as the failure
                    // text.
                    string failureMessage = ex.Message + "\r\n" + ex.StackTrace;
                    this.SaveFailureWorkTransferLog(ctx, participantInfo, userId, receiverId, failureMessage);
                }
                finally
                {
                    // The finally block reports progress and handles the lock for every item,
                    // including skipped and failed ones. Integer division turns 3 of 7 items into
                    // 300 / 7 = 42.
                    if (view != null)
                    {
                        view.Session["ProcessRateValue"] = currentItems * 100 / transferParticipantInfoList.Count;
                        view.SendDynamicFormAction(view);
                    }

                    // The lock is committed only when it actually started. If BeginNetCtrl throws,
                    // networkCtrlResult stays null and nothing is committed.
                    if (networkCtrlResult != null && networkCtrlResult.StartSuccess)
                    {
                        NetworkCtrlServiceHelper.CommitNetCtrl(ctx, networkCtrlResult);
                    }
                }
            }

            //提示结果
            int successCount = transferParticipantInfoList.Count(o => o.Success);
            // Failures are total minus successes, so items skipped by continue or caught
            // exceptions count as failures.
            int failureCount = transferParticipantInfoList.Count - successCount;
            string statisticsInfo;
            if (failureCount == 0)
            {
                statisticsInfo = string.Format(ResManager.LoadKDString("本次操作共成功处理了{0}条移交任务，您可以通过流程移交日志查看本次操作的明细信息。", "00215573000010758", SubSystemType.WF), successCount);
            }
            else
            {
                statisticsInfo = string.Format(ResManager.LoadKDString("本次操作共处理了{0}条移交任务，成功{1}条，失败{2}条，您可以通过流程移交日志查看本次操作的明细信息。", "00215573000008549", SubSystemType.WF), transferParticipantInfoList.Count, successCount, failureCount);
            }

            // 记录操作行为日志
            LogObject logObject = new LogObject();
            // The operation log always records the summary text. The form id and subsystem are
            // added only when a view is given.
            logObject.Environment = OperatingEnvironment.Admin;
            logObject.OperateName = ResManager.LoadKDString("流程移交", "00215573000008550", SubSystemType.WF);
            logObject.Description = statisticsInfo;
            if (view != null)
            {
                logObject.ObjectTypeId = view.BillBusinessInfo.GetForm().Id;
                logObject.SubSystemId = view.OpenParameter.SubSystemId;
            }
            LogServiceHelper.WriteLog(ctx, logObject);

            return new Tuple<bool, string>(failureCount == 0, statisticsInfo);
        }

        /// <summary>
        /// Builds a network control object keyed by the process definition id, not the version id,
        /// so transfers on any version of one definition contend for the same lock. The runtime
        /// parameter passes the definition id, a name and an operation description to BeginNetCtrl.
        /// </summary>
        private NetworkCtrlResult StartNetCtrl(Context ctx, string procDefId)
        {
            // 网控对象
            NetworkCtrlObject obj = new NetworkCtrlObject();
            obj.Id = procDefId;
            obj.Type = NetworkCtrlType.BF_ProcDef;
            // 判断该网控对象是否已被其他用户使用
            NetWorkRunTimeParam runTimeParam = new NetWorkRunTimeParam();
            runTimeParam.InterID = procDefId;
            runTimeParam.BillName = new LocaleValue(ResManager.LoadKDString("流程移交", "00215573000008550", SubSystemType.WF));
            runTimeParam.OperationDesc = ResManager.LoadKDString("修改", "002099000008347", SubSystemType.WF);
            NetworkCtrlResult networkCtrlResult = NetworkCtrlServiceHelper.BeginNetCtrl(ctx, obj, runTimeParam);
            return networkCtrlResult;
        }

        /// <summary>
        /// Marks the item as failed and saves a log with status 1 and the message. Unlike the
        /// success path, it sets the creator and date itself and saves through
        /// BusinessDataServiceHelper, while the success log goes to
        /// WorkflowModelServiceHelper.WorkTransfer.
        /// </summary>
        private void SaveFailureWorkTransferLog(Context ctx, ParticipantInfo participantInfo, long userId, long receiverId, string failureMessage)
        {
            participantInfo.Success = false;
            // 保存日志
            WorkTransferLog workTransferLog = this.CreateWorkTransferLog(ctx, participantInfo, userId, receiverId);
            workTransferLog.Status = Convert.ToString(1);
            workTransferLog.FailureMessage = failureMessage;
            workTransferLog.CreatorId = ctx.UserId;
            workTransferLog.CreateDate = DateTime.Now;
            BusinessDataServiceHelper.Save(ctx, workTransferLog);
        }

        /// <summary>
        /// Fills the fields shared by the success and failure logs. The activity and action names
        /// are cut by SubStr to 50, and the comma-joined scheme names to 200.
        /// </summary>
        private WorkTransferLog CreateWorkTransferLog(Context ctx, ParticipantInfo participantInfo, long userId, long receiverId)
        {
            return new WorkTransferLog()
            {
                ObjectTypeId = participantInfo.ObjectTypeId,
                ProcDefId = participantInfo.ProcDefId,
                VersionId = participantInfo.VersionId,
                OldUserId = userId,
                NewUserId = receiverId,
                ActivityName = StringUtils.SubStr(participantInfo.ActivityName, ctx, 50),
                ActionEventName = StringUtils.SubStr(participantInfo.ActionEventName, ctx, 50),
                SchemeName = StringUtils.SubStr(string.Join<LocaleValue>(",", participantInfo.Schemes.Select(o => o.SchemeName)), ctx, 200)
            };
        }

        /// <summary>
        /// Opens the transfer log list in a new main tab with a fresh page id, linked to this page
        /// as its parent and under a fixed permission item.
        /// </summary>
        private void ViewTransferLog()
        {
            ListShowParameter showParameter = new ListShowParameter();
            showParameter.FormId = "WF_WorkTransferLog";
            showParameter.PageId = Guid.NewGuid().ToString();
            showParameter.ParentPageId = this.View.PageId;
            showParameter.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            showParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            this.View.ShowForm(showParameter);
        }

        /// <summary>
        /// One grid row: a single approval or message action in one version that names the user in
        /// at least one scheme. Id links the item to FRowId, Replace holds the checkbox state and
        /// Success holds the transfer outcome.
        /// </summary>
        private class ParticipantInfo
        {
            public ParticipantInfo(DynamicObject obj)
            {
                // A new GUID for each item gives a row key that stays distinct even when the same
                // action appears in several versions.
                this.Id = Guid.NewGuid().ToString();
                this.Replace = false;
                this.Schemes = new List<ParticipantSchemeInfo>();
                // Values are read by the column aliases of the query in GetProcInfo, so any alias
                // change there must be matched here.
                this.ObjectTypeId = ObjectUtils.Object2String(obj["FOBJECTTYPEID"]);
                this.ObjectTypeName = ObjectUtils.Object2String(obj["FOBJECTTYPENAME"]);
                this.ProcDefId = ObjectUtils.Object2String(obj["FPROCDEFID"]);
                this.ProcDefNumber = ObjectUtils.Object2String(obj["FPROCDEFNUMBER"]);
                this.ProcDefName = ObjectUtils.Object2String(obj["FPROCDEFNAME"]);
                this.ProcessTypeName = ObjectUtils.Object2String(obj["FPROCESSTYPENAME"]);
                this.DefautVersionId = ObjectUtils.Object2String(obj["FDEFAULTVERSIONID"]);
                this.VersionId = ObjectUtils.Object2String(obj["FVERSIONID"]);
                this.Version = ObjectUtils.Object2String(obj["FVERSION"]);
            }
            public string Id { get; set; }
            public bool Replace { get; set; }
            public string ObjectTypeId { get; set; }
            public string ObjectTypeName { get; set; }
            public string ProcDefId { get; set; }
            public string ProcDefNumber { get; set; }
            public string ProcDefName { get; set; }
            public string ProcessTypeName { get; set; }
            public string DefautVersionId { get; set; }
            public string VersionId { get; set; }
            public string Version { get; set; }
            public string ActivityId { get; set; }
            public string ActivityName { get; set; }
            public string ActionEventId { get; set; }
            public string ActionEventName { get; set; }
            public string ActionEventType { get; set; }
            public List<ParticipantSchemeInfo> Schemes { get; set; }
            public bool Success { get; set; }
        }

        /// <summary>
        /// SchemeId is matched against ActionParticipant.Id during the transfer; SchemeName is
        /// localized text that is joined for display and for the log.
        /// </summary>
        private class ParticipantSchemeInfo
        {
            public string SchemeId { get; set; }
            public LocaleValue SchemeName { get; set; }
        }
    }
}
