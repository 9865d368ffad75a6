/*
 * Flattens workflow models into seven DataTables and writes them as sheets of one Excel file.
 * ExportModelList deserializes each model's DefinitionXml into a Process and walks its lines,
 * activities, approval and message actions, participant schemes and receivers. For each object it
 * calls SetDrData, which uses reflection to add any missing string column, named through
 * TransColumName, and then fills the row. The columns therefore grow as objects are seen, so each
 * table ends up with the union of the properties of its rows. The tables are written only after
 * all models are read, between BeginExport and EndExport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using System.Data;
using System.Reflection;

using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Authoring;

using Kingdee.BOS.ExcelToolHelper;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.ActionEvents;
using Kingdee.BOS.Workflow.Extends.Elements;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 导出解决方案文件到Excel格式
    /// </summary>
    public class ProcManageProcDefExcelHelper
    {
        // 转译列名
        private static Dictionary<string, string> transDict = null;
        /// <summary>
        /// Built on first access and kept in the static field afterwards. Each key is a property
        /// name and each value is the column header. Several keys share one header: ActivityId and
        /// ActId both give 节点Id, and ActionEventId and ActionId both give 动作Id. Properties with
        /// such keys land in the same column.
        /// </summary>
        private static Dictionary<string, string> TransDict
        {
            get
            {
                // The JSON text is parsed only while the cached dictionary is still null.
                if (transDict == null)
                {
                    // 转译列名
                    var strDict =
                        @"{
	""ModelId"": ""流程Id"",
	""ModelName"": ""流程模板名称"",
	""ModelNumber"": ""流程模板编码"",
	""ProcessType"": ""流程类型"",
	""Summary"": ""摘要"",
	""ProcessId"": ""流程内码"",
	""CanHideLinesVisible"": ""隐藏的连线是否可见"",
	""CanDefineIdVisible"": ""显示节点ID"",
	""MultiPeopleAutoExecute"": ""参与人多人相同时自动审批"",
	""AutoExecuteOperation"": ""参与人相同时自动执行节点操作"",
	""AutoExecute"": ""是否自动执行"",
	""AutoExecuteNonneighbour"": ""不相邻节点处理人相同时自动执行"",
	""AutoExecuteSponsor"": ""发起人与参与人相同时自动执行"",
	""FlowDesignerVersion"": ""FlowDesignerVersion"",
	""LineId"": ""连线Id"",
	""DisplayName"": ""名称"",
	""Description"": ""描述"",
	""TransitionCondition"": ""迁移条件"",
	""SourceId"": ""源节点Id"",
	""TargetId"": ""目标节点Id"",
	""CanHide"": ""连接线是否支持隐藏"",
	""TextVisible"": ""是否显示节点名称"",
	""ActivityId"": ""节点Id"",
	""PreCondition"": ""前置条件"",
	""PostCondition"": ""后置条件"",
	""InModel"": ""流入模式"",
	""PreActivitiesAdd"": ""PreActivitiesAdd"",
	""PreActivitiesDelete"": ""PreActivitiesDelete"",
	""OutModel"": ""流出模式"",
	""FollowActivitiesAdd"": ""FollowActivitiesAdd"",
	""FollowActivitiesDelete"": ""FollowActivitiesDelete"",
	""CanReject"": ""允许驳回"",
	""Esignature"": ""显示电子签章"",
	""ApprovalWithGUI"": ""强制客户端审批"",
	""IsRejectStartNode"": ""允许驳回到开始节点"",
	""CanSpecifyNext"": ""允许指定下一步处理人"",
	""CanJump"": ""允许跳过"",
	""ActId"": ""节点Id"",
	""ActName"": ""节点名称"",
	""ApprovalLevel"": ""审批级次"",
	""MessageTitle"": ""任务消息标题"",
	""MessageContent"": ""任务消息内容"",
	""VoteRule"": ""投票策略"",
	""DefaultResult"": ""默认审批结果"",
	""IsAllowLock"": ""是否允许审批时锁定任务"",
	""IsAllowForward"": ""待办任务是否可以转发"",
	""IsAllowAddsign"": ""是否允许加签"",
	""IsAllowPassRound"": ""是否允许传阅"",
	""IsAllowBatchDeal"": ""是否允许批量处理"",
	""CanAddParticipant"": ""允许添加参与人"",
	""JumpNoReceiver"": ""无参与人时自动跳过"",
	""Receivers"": ""参与人集合"",
	""Participants"": ""参与人"",
	""IsMailNotice"": ""是否发送邮件"",
	""IsSMSNotice"": ""是否发送短信"",
	""IsXunTongNotice"": ""是否发送协同云"",
	""SendMailTime"": ""超时小时发送邮件"",
	""SendSMSTime"": ""超时小时发送短信"",
	""SendXunTongTime"": ""超时小时发送协同云"",
	""SendMailMinute"": ""超时分钟发送邮件"",
	""SendSMSMinute"": ""超时分钟发送短信"",
	""SendXunTongMinute"": ""超时分钟发送协同云"",
	""CanTimeoutDeal"": ""超时处理"",
	""TimeoutHours"": ""超时小时"",
	""TimeoutMinute"": ""超时分钟"",
	""TimeoutStrategy"": ""流程超时策略"",
	""AutoApproval"": ""自动审批"",
	""TimeOutDealWith"": ""超时处理人"",
	""IsRepeatSend"": ""是否重复发送消息"",
	""RepeatNoticeMinute"": ""每隔多少分钟重复发送消息"",
	""RepeatNoticeMax"": ""最大发送消息的次数"",
	""ActionEventId"": ""动作Id"",
	""ActionName"": ""动作名称"",
	""ActionId"": ""动作Id"",
	""ActionType"": ""动作类型"",
	""Id"": ""Id"",
	""Name"": ""名称"",
	""SchemeType"": ""参与人方案类型"",
	""Condition"": ""条件"",
	""ActionParticipantId"": ""参与人方案Id"",
	""ActionParticipantName"": ""参与人方案名称"",
	""IdWarpper"": ""参照物Id"",
	""ParticipantType"": ""参与人类型"",
	""RefBDFormId"": ""引用基础资料FormId"",
	""ParticipantTypeId"": ""参与人类型Id"",
	""PostId"": ""岗位Id"",
	""AssignId"": ""待办任务Id"",
	""DepartmentMemeberType"": ""参与人部门类型"",
	""InculdeSubs"": ""包含下级部门"",
	""GetParent"": ""包含上级部门"",
	""DepartmentLatitude"": ""部门纬度"",
	""ReferenceName"": ""参照物名称"",
	""ReportTypeId"": ""汇报类型Id"",
	""ReferenceLatitude"": ""引用纬度"",
	""MemeberType"": ""常量/变量"",
	""ParticipantFormId"": ""基础资料FormId"",
	""ActionEventContext"": ""ActionEventContext"",
	""CustomMemberTypeId"": ""参与人类型Id"",
	""ExtProperty"": ""自定义参与人附加的属性"",
	""MemberRow"": ""参与人"",
	""IsMustMobileApproval"": ""必须移动端审批"",
	""IsMailBCC"": ""是否密送"",
	""MessageTypeNormal"": ""信息类型-正常消息"",
	""MessageTypeException"": ""信息类型-异常消息"",
	""MessageTypeCancel"": ""信息类型-撤销消息"",
	""PrintTemplateType"": ""附件模板类型"",
	""PrintTemplate"": ""附件模板"",
	""PrintFileType"": ""附件格式"",
	""Title"": ""标题"",
	""Content"": ""内容"",
	""IsMobileEsignature"": ""移动端强制手签"",
	""IsNowSend"": ""立刻发送"",
	""IsDefault"": ""缺省路线""
}";

                    // JavaScriptSerializer turns the flat JSON object into a string-to-string map;
                    // each key appears once in the literal.
                    transDict = new JavaScriptSerializer().Deserialize<Dictionary<string, string>>(strDict);
                }
                return transDict;
            }
        }

        // 转译列名
        private static String TransColumName(string columnName)
        {
            // A name without a mapping becomes its own header. For example, "NodeId" stays
            // "NodeId", while "ModelId" becomes 流程Id.
            if (!TransDict.ContainsKey(columnName))
                return columnName;

            // The property is read a second time here, but it returns the cached instance after
            // the first build.
            return TransDict[columnName];
        }

        /// <summary>
        /// 导出模型列表到Excel文件
        /// </summary>
        public static void ExportModelList(List<WorkflowModel> modelList, string filePath, ExcelSaveFileType excelSaveType)
        {
            #region 准备数据
            // 流程表
            DataTable dtProcess = new DataTable();
            // 连线表
            DataTable dtLine = new DataTable();
            // 节点表
            DataTable dtActivity = new DataTable();
            // 审批动作表
            DataTable dtApprovalAction = new DataTable();
            // 消息动作表
            DataTable dtMessageAction = new DataTable();
            // 参与人方案表
            DataTable dtActionParticipant = new DataTable();
            // 接收人表
            DataTable dtReceivers = new DataTable();

            // Each model adds one process row, one row per line and activity, and rows for its
            // actions, schemes and receivers. All of these rows carry ModelId, ModelName and
            // ModelNumber, so rows on different sheets can be matched.
            foreach (WorkflowModel modelObj in modelList)
            {
                // 流程
                Process procObj = null;
                try
                {
                    // A model whose XML cannot be parsed is logged and skipped, so none of its
                    // rows appear in any sheet.
                    procObj = WorkflowSerializer.Default.Deserialize<Process>(modelObj.DefinitionXml);
                }
                catch (Exception e)
                {
                    Logger.Error("WF", ObjectUtils.Object2String(modelObj.DisplayName) + "流程元数据XML异常", e);
                    continue;
                }

                // 流程
                DataRow drProc = dtProcess.NewRow();
                // The extra columns are added before the process's own properties, so the model
                // columns come first in the column order. Activities, Lines and the other
                // collections are excluded, because they get their own tables or are not exported.
                SetDrData(dtProcess, drProc, procObj, new { ModelId = modelObj.Id, ModelName = ObjectUtils.Object2String(modelObj.DisplayName), ModelNumber = modelObj.Number }, new string[] { "Activities", "Variables", "Lines", "StartActivity", "FlowDesignerVersion" });
                dtProcess.Rows.Add(drProc);

                // 连线
                foreach (var line in procObj.Lines)
                {
                    DataRow drLine = dtLine.NewRow();
                    // Parent is excluded from the line columns. Each line row is tied to its model
                    // only through the model columns.
                    SetDrData(dtLine, drLine, line, new { ModelId = modelObj.Id, ModelName = ObjectUtils.Object2String(modelObj.DisplayName), ModelNumber = modelObj.Number }, new string[] { "Parent" });
                    dtLine.Rows.Add(drLine);
                }

                // 节点
                foreach (var activity in procObj.Activities)
                {
                    DataRow drActivity = dtActivity.NewRow();
                    // The action events and the pre/follow add/delete lists are kept out of the
                    // activity sheet. The action events are expanded into the action tables below.
                    SetDrData(dtActivity, drActivity, activity, new { ModelId = modelObj.Id, ModelName = ObjectUtils.Object2String(modelObj.DisplayName), ModelNumber = modelObj.Number }, new string[] { "Parent", "Variables", "ActionEvents", "PreActivitiesAdd", "PreActivitiesDelete", "FollowActivitiesAdd", "FollowActivitiesDelete" });
                    dtActivity.Rows.Add(drActivity);


                    // Only approval and message actions are exported; other action event types on
                    // the node are ignored.
                    List<ActionEvent> actionList = activity.ActionEvents.Where(o => (o is ApprovalAction || o is MessageAction)).ToList();
                    foreach (var action in actionList)
                    {
                        // 动作类型
                        string actionTypeStr = "";

                        // 动作方案
                        InArgument<IEnumerable<ActionParticipant>> part = null;

                        // 审批动作
                        if (action is ApprovalAction)
                        {
                            var approvAction = action as ApprovalAction;
                            // This localized label goes into the ActionTypeStr column of the
                            // scheme and receiver rows, so those rows show which kind of action
                            // they came from.
                            actionTypeStr = ResManager.LoadKDString("审批动作", "00215573030033335", SubSystemType.WF);
                            part = approvAction.Participants;

                            // 审批动作表
                            DataRow drApprovAction = dtApprovalAction.NewRow();
                            // NodeId, NodeName, ActionName and ActionId tie each approval action
                            // row to its activity. The ignore list keeps the action's own name and
                            // id properties, and the write-back fields, from creating separate
                            // columns.
                            SetDrData(dtApprovalAction, drApprovAction, approvAction, new
                            {
                                ModelId = modelObj.Id,
                                ModelName = ObjectUtils.Object2String(modelObj.DisplayName),
                                ModelNumber = modelObj.Number,
                                NodeId = activity.ActivityId,
                                NodeName = ObjectUtils.Object2String(activity.DisplayName),
                                ActionName = ObjectUtils.Object2String(action.DisplayName),
                                ActionId = action.ActionEventId.ToString(),
                            }, new string[] { "DisplayName", "ActionEventId", "Parent", "FormId", "NodeNameWrite", "NodeNameWriteKey", "ApprovalItemWrite", "ApprovalItemWriteKey", "ApprovalUsersWrite", "ApprovalUsersWriteKey", "ApprovaltimeWrite", "ApprovaltimeWriteKey", "ApprovalOpinionWrite", "ApprovalOpinionWriteKey", "FormKey", "VariableName", "Actions" });
                            dtApprovalAction.Rows.Add(drApprovAction);
                        }
                        // 消息动作
                        else if (action is MessageAction)
                        {
                            var msgAction = action as MessageAction;
                            actionTypeStr = ResManager.LoadKDString("消息动作", "00215573030048785", SubSystemType.WF);
                            part = msgAction.Participants;

                            // 消息动作表
                            DataRow drMsgAction = dtMessageAction.NewRow();
                            // Built the same way as the approval row. Here the ignore list also
                            // drops Participants, Receivers, CC, BCC and Sender, because
                            // participant schemes go to their own table.
                            SetDrData(dtMessageAction, drMsgAction, msgAction, new
                            {
                                ModelId = modelObj.Id,
                                ModelName = ObjectUtils.Object2String(modelObj.DisplayName),
                                ModelNumber = modelObj.Number,
                                NodeId = activity.ActivityId,
                                NodeName = ObjectUtils.Object2String(activity.DisplayName),
                                ActionName = ObjectUtils.Object2String(action.DisplayName),
                                ActionId = action.ActionEventId.ToString(),
                            }, new string[] { "DisplayName", "ActionEventId", "Parent", "FormId", "FormKey", "Participants", "Receivers", "CC", "BCC", "Sender" });
                            dtMessageAction.Rows.Add(drMsgAction);
                        }

                        // Participants are expanded only when the argument holds a constant
                        // expression. Any other expression gives a null val and no scheme or
                        // receiver rows.
                        if (part != null)
                        {
                            var val = (part as Argument).Expression as ConstExpression;
                            if (val != null)
                            {
                                // 参与人方案相关
                                var ActionParticipants = val.ConstStorage.CollectionObject.Select(co => co.ComplexObject as ActionParticipant).ToList();
                                foreach (var ap in ActionParticipants)
                                {
                                    if (ap != null)
                                    {
                                        // 参与人方案
                                        DataRow drActionParticipant = dtActionParticipant.NewRow();
                                        // The scheme row repeats the model, node and action keys.
                                        // Receivers is excluded because each receiver becomes its
                                        // own row in the receiver table.
                                        SetDrData(dtActionParticipant, drActionParticipant, ap, new
                                        {
                                            ModelId = modelObj.Id,
                                            ModelName = ObjectUtils.Object2String(modelObj.DisplayName),
                                            ModelNumber = modelObj.Number,
                                            NodeId = activity.ActivityId,
                                            NodeName = ObjectUtils.Object2String(activity.DisplayName),
                                            ActionTypeStr = actionTypeStr,
                                            ActionName = ObjectUtils.Object2String(action.DisplayName),
                                            ActionId = action.ActionEventId.ToString(),
                                        }, new string[] { "Receivers" });
                                        dtActionParticipant.Rows.Add(drActionParticipant);

                                        // 参与人表
                                        if (ap.Receivers != null)
                                        {
                                            // Each receiver row also carries ActionParticipantId
                                            // and ActionParticipantName, which link it back to its
                                            // row on the scheme sheet.
                                            foreach (var receiver in ap.Receivers)
                                            {
                                                DataRow drReceiver = dtReceivers.NewRow();
                                                SetDrData(dtReceivers, drReceiver, receiver, new
                                                {
                                                    ModelId = modelObj.Id,
                                                    ModelName = ObjectUtils.Object2String(modelObj.DisplayName),
                                                    ModelNumber = modelObj.Number,
                                                    NodeId = activity.ActivityId,
                                                    NodeName = ObjectUtils.Object2String(activity.DisplayName),
                                                    ActionTypeStr = actionTypeStr,
                                                    ActionName = ObjectUtils.Object2String(action.DisplayName),
                                                    ActionId = action.ActionEventId.ToString(),

                                                    ActionParticipantId = ap.Id,
                                                    ActionParticipantName = ObjectUtils.Object2String(ap.Name)
                                                }, new string[] { "FlowDesignerVersion", "ActionEventContext" });
                                                dtReceivers.Rows.Add(drReceiver);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            #region 写入Excel
            // 创建process（流程）Excel文件
            using (ExcelHelper excelHelper = new ExcelHelper())
            {
                // BeginExport has to come before the first AddSheet. Each AddSheet is followed by
                // TableToExcel, which writes the table into the sheet just added.
                excelHelper.BeginExport();

                // 流程（DataTable）
                excelHelper.AddSheet(ResManager.LoadKDString("流程", "002406000004232", SubSystemType.WF));
                excelHelper.TableToExcel(dtProcess, true);

                // 连线（DataTable）
                excelHelper.AddSheet(ResManager.LoadKDString("连线", "00215573030033334", SubSystemType.WF));
                excelHelper.TableToExcel(dtLine, true);

                // 节点（DataTable）
                excelHelper.AddSheet(ResManager.LoadKDString("节点", "002406030017737", SubSystemType.WF));
                excelHelper.TableToExcel(dtActivity, true);

                // 审批动作（DataTable）
                excelHelper.AddSheet(ResManager.LoadKDString("审批动作", "00215573030033335", SubSystemType.WF));
                excelHelper.TableToExcel(dtApprovalAction, true);

                // 消息动作（DataTable）
                if (dtMessageAction.Rows.Count > 0)
                {
                    excelHelper.AddSheet(ResManager.LoadKDString("消息动作", "00215573030048785", SubSystemType.WF));
                    excelHelper.TableToExcel(dtMessageAction, true);
                }

                // 参与人方案（DataTable）
                excelHelper.AddSheet(ResManager.LoadKDString("参与人方案", "00215573030033336", SubSystemType.WF));
                excelHelper.TableToExcel(dtActionParticipant, true);

                // 参与人（DataTable）
                excelHelper.AddSheet(ResManager.LoadKDString("接收人", "00215573030033337", SubSystemType.WF));
                excelHelper.TableToExcel(dtReceivers, true);

                // The workbook is saved to filePath in the requested format only here, after all
                // sheets are filled.
                excelHelper.EndExport(filePath, excelSaveType);
            }
            #endregion
        }

        // 写入行具体数据
        private static void SetDrData(DataTable dt, DataRow dr, object data, object extData, string[] ignoreColumnNames)
        {
            // extData is an anonymous object with key values. Its properties are handled first, so
            // on the first row of a table they become the leading columns, and their values are
            // written as strings with null becoming "".
            if (extData != null)
            {
                var dictProps = extData.GetType().GetProperties();
                // A column is added only when no existing column has the translated header. Two
                // properties that translate to the same header therefore share one column.
                dictProps.Where(p => dt.Columns.Cast<DataColumn>().Any(col => col.ColumnName == TransColumName(p.Name)) == false)
                    .ToList().ForEach(p =>
                    {
                        dt.Columns.Add(new DataColumn(TransColumName(p.Name), typeof(String)));
                    });
                var dictProps2 = extData.GetType().GetProperties();
                // The properties are read again after the columns exist, so every extData property
                // has a column by this point and is written.
                dictProps2.Where(p => dt.Columns.Cast<DataColumn>().Any(col => col.ColumnName == TransColumName(p.Name)) == true)
                    .ToList().ForEach(p =>
                    {
                        var val = p.GetValue(extData, null);
                        dr[TransColumName(p.Name)] = (val ?? "").ToString();
                    });
            }

            var ads = ignoreColumnNames;

            // 列属性转换
            var dataProps = data.GetType().GetProperties();
            // The ignore list is checked against raw property names, while the column lookup uses
            // translated headers.
            dataProps
                .Where(p => !ads.Contains(p.Name) && dt.Columns.Cast<DataColumn>().Any(col => col.ColumnName == TransColumName(p.Name)) == false)
                .ToList().ForEach(p =>
                {
                    dt.Columns.Add(new DataColumn(TransColumName(p.Name), typeof(String)));
                });

            // 属性值处理
            dataProps
                .Where(p => dt.Columns.Cast<DataColumn>().Any(col => col.ColumnName == TransColumName(p.Name)) == true)
                .ToList().ForEach(p =>
                {
                    // 列属性类型转换
                    var obj = p.GetValue(data, null);
                    // Workflow arguments are unwrapped to their constant's simple value; an
                    // argument whose expression is not a constant becomes an empty string.
                    if (obj is Kingdee.BOS.Workflow.Elements.Argument)
                    {
                        var val = (obj as Kingdee.BOS.Workflow.Elements.Argument).Expression as ConstExpression;
                        if (val != null)
                        {
                            obj = val.ConstStorage.SimpleObject;
                        }
                        else
                        {
                            obj = "";
                        }
                    }

                    // A LocaleValue is written through its ToString result, so it is kept out of
                    // the JSON branch below.
                    if (obj is LocaleValue)
                    {
                        obj = (obj ?? "").ToString();
                    }
                    else if (obj != null && p.PropertyType.IsClass && p.PropertyType != typeof(String) && obj.GetType() != typeof(String))
                    {
                        try
                        {
                            obj = JsonUtil.Serialize(obj, true);
                        }
                        catch
                        {
                            obj = "";
                        }
                    }

                    // A null value is written as an empty string, so no cell in a filled column is
                    // left as DBNull.
                    dr[TransColumName(p.Name)] = (obj ?? "").ToString();
                });
        }
    }
}
