/*
 * Builds the lists of target nodes, variables, context keys and functions that the workflow
 * designer offers while one action of one activity is being edited. GetActionInfoExtend is the
 * entry point: it fills an ActionEventExtend with the activities that can still be linked to and
 * the names of the other actions, then hands off to SetDesignerContext. SetDesignerContext
 * appends, in a fixed order, process variables, activity variables, node context info, system
 * variables, common process info and system functions. Most context keys are expression strings
 * with an activity id built in, such as "WF.GetActivityName(7)". The system variable and function
 * lists are built once and cached in static fields.
 */
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Authoring;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.Design;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Workflow.ActionEvents;

namespace Kingdee.BOS.Workflow.PlugIns.ProcDesign
{
    /// <summary>
    /// Every member is static, so the class holds no per-call state. The two cached lists below are
    /// the only state, and they are shared by all callers.
    /// </summary>
    internal class WorkflowDesignerContext
    {
        /// <summary>
        /// Cache behind SystemVariables. It stays null until the first read, and its captions are
        /// resolved only at that moment and never reloaded.
        /// </summary>
        private static List<ProcessContextKeyValuePair> _systemVariables;

        /// <summary>
        /// Cache behind SystemFunctions, filled lazily in the same way as _systemVariables.
        /// </summary>
        private static List<ProcessContextKeyValuePair> _systemFunctions;

        /// <summary>
        /// Returns a new ActionEventExtend for currentAction on currentActivity. Example:
        /// activities 1 (start), 2 (current), 3 and 4, with one line from 2 to 3, give TargetNodes
        /// = [4]. The start node and the current node are always skipped, and 3 is skipped because
        /// it is already linked.
        /// </summary>
        public static ActionEventExtend GetActionInfoExtend(Context ctx, ActionEvent currentAction, Activity currentActivity, Process process, WorkflowModel wfModel)
        {
            ActionEventExtend actionEvent = new ActionEventExtend();
            actionEvent.FormId = wfModel.ObjectTypeId;
            actionEvent.ActionEvent = currentAction;
            actionEvent.LoadVarList(currentActivity.Variables, process.Variables);
            // The capacity of 4 is only an initial size; the list grows if more targets qualify.
            actionEvent.TargetNodes = new List<ActivityView>(4);
            List<Line> lines = new List<Line>();
            foreach (Line item in process.Lines)
            {
                int? sourceId = item.SourceId;
                int? num = sourceId;
                int activityId = currentActivity.ActivityId;
                // Collects the outgoing lines of the current activity. A line whose SourceId is
                // null never matches, because HasValue must also be true.
                if (num.GetValueOrDefault() == activityId && num.HasValue)
                {
                    lines.Add(item);
                }
            }
            foreach (Activity activityItem in wfModel.DesignDefinition.Activities)
            {
                if (activityItem is StartActivity || activityItem.ActivityId == currentActivity.ActivityId)
                {
                    continue;
                }
                // lTemp is only another reference to lines; the outgoing lines are not copied.
                List<Line> lTemp = lines;
                // Looks for an outgoing line that already ends at activityItem. A line with a null
                // TargetId cannot match.
                if (lTemp.FirstOrDefault((Line n) =>
                {
                    int? targetId = n.TargetId;
                    int? lineTargetId = targetId;
                    int activityId2 = activityItem.ActivityId;
                    return lineTargetId.GetValueOrDefault() == activityId2 && lineTargetId.HasValue;
                }) == null)
                {
                    // Reached only when no outgoing line points at activityItem, so the offered
                    // targets exclude nodes that are already connected.
                    actionEvent.TargetNodes.Add(new ActivityView
                    {
                        ActivityId = activityItem.ActivityId,
                        ActivityName = activityItem.DisplayName
                    });
                }
            }
            // Lists the display names of the activity's other actions, excluding the one being
            // edited by its ActionEventId. Each entry gets a fresh Guid, so these ids differ on
            // every call.
            foreach (ActionEvent actionItem in currentActivity.ActionEvents)
            {
                if (actionItem.ActionEventId != currentAction.ActionEventId)
                {
                    actionEvent.ActionNameList.Add(new LocaleValueWrapper
                    {
                        Id = Guid.NewGuid().ToString(),
                        LocaleValue = actionItem.DisplayName
                    });
                }
            }
            // The shared designer lists are added after the action-specific fields are set.
            SetDesignerContext(ctx, actionEvent, currentAction, currentActivity, wfModel);
            return actionEvent;
        }

        /// <summary>
        /// Each list is appended with AddRange, not replaced, so calling this twice on the same
        /// object would duplicate every entry. currentAction is only used to pick the extra
        /// activity variables.
        /// </summary>
        private static void SetDesignerContext(Context ctx, BaseExtend baseExtend, ActionEvent currentAction, Activity currentActivity, WorkflowModel wfModel)
        {
            baseExtend.IsTemplate = wfModel.IsTemplate;
            baseExtend.FormId = wfModel.ObjectTypeId;
            baseExtend.ProcVariables.AddRange(GetProcVariables(wfModel));
            baseExtend.ActivityVariables.AddRange(GetActivityVariables(ctx, currentActivity, currentAction, wfModel));
            baseExtend.ContextProcInfo.AddRange(GetContextProcInfo(currentActivity, wfModel));
            // Entries come from the static cache rather than being rebuilt for each call.
            baseExtend.SystemVariables.AddRange(SystemVariables);
            baseExtend.CommonProcInfo.AddRange(GetCommonProcInfo(currentActivity, wfModel));
            baseExtend.SystemFunctions.AddRange(SystemFunctions);
        }

        /// <summary>
        /// 内置系统变量
        /// </summary>
        public static List<ProcessContextKeyValuePair> SystemVariables
        {
            get
            {
                // Lazy build on the first read. Later reads return the same list instance, so
                // adding to the returned list changes it for every later caller.
                if (_systemVariables == null)
                {
                    _systemVariables = new List<ProcessContextKeyValuePair>();
                    _systemVariables.Add(new ProcessContextKeyValuePair
                    {
                        Key = "WF.CurrentDate",
                        Value = ResManager.LoadKDString("当前日期", "014007000001383"),
                        ParticipantType = ParticipantType.FreeText
                    });
                }
                return _systemVariables;
            }
        }

        /// <summary>
        /// 内置系统函数
        /// </summary>
        public static List<ProcessContextKeyValuePair> SystemFunctions
        {
            get
            {
                // Five functions are registered in a fixed order. Their keys are stored exactly as
                // written, lower case for the first three and upper case for AVG and EXIST.
                if (_systemFunctions == null)
                {
                    _systemFunctions = new List<ProcessContextKeyValuePair>();
                    _systemFunctions.Add(new ProcessContextKeyValuePair
                    {
                        Key = "max",
                        Value = ResManager.LoadKDString("最大值函数", "002813030028738"),
                        ParticipantType = ParticipantType.FreeText
                    });
                    _systemFunctions.Add(new ProcessContextKeyValuePair
                    {
                        Key = "min",
                        Value = ResManager.LoadKDString("最小值函数", "002813030028739"),
                        ParticipantType = ParticipantType.FreeText
                    });
                    _systemFunctions.Add(new ProcessContextKeyValuePair
                    {
                        Key = "sum",
                        Value = ResManager.LoadKDString("汇总函数", "002813030028740"),
                        ParticipantType = ParticipantType.FreeText
                    });
                    _systemFunctions.Add(new ProcessContextKeyValuePair
                    {
                        Key = "AVG",
                        Value = ResManager.LoadKDString("平均值函数", "002813030028741"),
                        ParticipantType = ParticipantType.FreeText
                    });
                    _systemFunctions.Add(new ProcessContextKeyValuePair
                    {
                        Key = "EXIST",
                        Value = ResManager.LoadKDString("存在符合条件的行", "002813030028742"),
                        ParticipantType = ParticipantType.FreeText
                    });
                }
                return _systemFunctions;
            }
           
        }

        /// <summary>
        /// 获取全局变量
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static List<VariableView> GetProcVariables(WorkflowModel model)
        {
            // Wraps each process-level variable. The flag passed is true here and false in
            // GetActivityVariables, which is how the two kinds of view are told apart.
            List<VariableView> procVariables = new List<VariableView>();
            Process processDefinition = model.DesignDefinition;
            foreach (Variable var in processDefinition.Variables)
            {
                procVariables.Add(new VariableView(var, true));
            }
            return procVariables;
        }

        /// <summary>
        /// 获取引用中可用的通用的全局信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static List<ProcessContextKeyValuePair> GetCommonProcInfo(Activity currentActivity, WorkflowModel model)
        {
            List<ProcessContextKeyValuePair> result = new List<ProcessContextKeyValuePair>();
            result = new List<ProcessContextKeyValuePair>();
            // The fixed entries get their ParticipantType by meaning: Member for the originator,
            // Post for post and post-id entries, and FreeText for names and the organisation.
            result.Add(new ProcessContextKeyValuePair
            {
                Key = "WF.ProcName",
                Value = ResManager.LoadKDString("流程名称", "014007000001386"),
                ParticipantType = ParticipantType.FreeText
            });
            
            result.Add(new ProcessContextKeyValuePair
            {
                Key = "WF.CurrentActivityName",
                Value = ResManager.LoadKDString("节点名称", "014007000001389"),
                ParticipantType = ParticipantType.FreeText
            });
           
            result.Add(new ProcessContextKeyValuePair
            {
                Key = "WF.Originator",
                Value = ResManager.LoadKDString("发起人", "014007000001392"),
                ParticipantType = ParticipantType.Member
            });
            result.Add(new ProcessContextKeyValuePair
            {
                Key = "WF.OriginatorOrg",
                Value = ResManager.LoadKDString("发起人组织", "014007000001395"),
                ParticipantType = ParticipantType.FreeText
            });
            result.Add(new ProcessContextKeyValuePair
            {
                Key = "WF.OriginatorPost",
                Value = ResManager.LoadKDString("发起人发起岗位", "014007000001398"),
                ParticipantType = ParticipantType.Post
            });
            result.Add(new ProcessContextKeyValuePair
            {

                Key = "WF.OriginatorPostId",
                Value = ResManager.LoadKDString("发起人发起岗位ID", "014007030050401", SubSystemType.STK),
                ParticipantType = ParticipantType.Post
            });
            // This key and the next hold a whole call expression whose argument is another context
            // key, so the originator's post code or post id is passed straight through.
            result.Add(new ProcessContextKeyValuePair
            {

                Key = "WF.GetPostData(WF.OriginatorPost)",
                Value = ResManager.LoadKDString("获取岗位数据包(参数：岗位编码)", "014007030033418", SubSystemType.STK),
                ParticipantType = ParticipantType.Post
            });
            result.Add(new ProcessContextKeyValuePair
            {

                Key = "WF.GetPostDataById(WF.OriginatorPostId)",
                Value = ResManager.LoadKDString("获取岗位数据包(参数：岗位ID)", "014007030050402", SubSystemType.STK),
                ParticipantType = ParticipantType.Post
            });
            // Only the first ApprovalAction on the current activity is checked. The approval
            // result entry is added only when such an action exists and its Actions is not null;
            // otherwise the list ends with the eight fixed entries.
            ApprovalAction approvalAction = currentActivity.ActionEvents.FirstOrDefault((n) => n is ApprovalAction) as ApprovalAction;
            if (approvalAction != null && approvalAction.Actions != null)
            {
                result.Add(new ProcessContextKeyValuePair
                {
                    Key = "WF.AssignResultName",
                    Value = ResManager.LoadKDString("审批结果", "014007000001401"),
                    ParticipantType = ParticipantType.FreeText
                });
            }

            return result;
        }

        /// <summary>
        /// 获取流程变量
        /// </summary>
        /// <param name="currentActivity"></param>
        /// <param name="currentAction"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public static List<VariableView> GetActivityVariables(Context context, Activity currentActivity,ActionEvent currentAction, WorkflowModel model)
        {
            // Starts with the activity's own variables, then lets AddVariable fill in the built-in
            // ones that are missing by name.
            List<VariableView> activityVariables = new List<VariableView>();
            foreach (Variable var in currentActivity.Variables)
            {
                activityVariables.Add(new VariableView(var, false));
            }

            AddVariable(context, currentAction, activityVariables);
            
            return activityVariables;
        }

        /// <summary>
        /// Makes sure Disposition and PreviousApprover exist, then adds either RealApprover or
        /// CurrentApprover. Names are compared with ==, so the match is exact and case-sensitive,
        /// and existing variables are never replaced.
        /// </summary>
        internal static void AddVariable(Context context,ActionEvent action, List<VariableView> activityVariables)
        {
            if (!activityVariables.Any(r => r.VarName == "Disposition"))
            {
                TextVariable textVariable2 = new TextVariable()
                {
                    Name = "Disposition",
                    DisplayName = MultiLangUtil.LoadUseLanguageValue(context, "审批意见", "002524000007275", Kingdee.BOS.Resource.SubSystemType.WF),
                    Description = MultiLangUtil.LoadUseLanguageValue(context, "保存当前节点的审批意见", "002524000007276", Kingdee.BOS.Resource.SubSystemType.WF)
                };
                activityVariables.Add(new VariableView(textVariable2, false));
            }
            if (!activityVariables.Any(r => r.VarName == "PreviousApprover"))
            {
                TextVariable textVariable3 = new TextVariable()
                {
                    Name = "PreviousApprover",
                    DisplayName = MultiLangUtil.LoadUseLanguageValue(context, "上一步执行人", "002406030031810", Kingdee.BOS.Resource.SubSystemType.WF),
                    Description = MultiLangUtil.LoadUseLanguageValue(context, "上一步执行人名称", "002406030031811", Kingdee.BOS.Resource.SubSystemType.WF)
                };
                activityVariables.Add(new VariableView(textVariable3, false));
            }
            // For a MessageAction that lacks RealApprover, RealApprover is added and the method
            // returns early, so CurrentApprover is not added. Example: a message action whose
            // activity has only Disposition ends with Disposition, PreviousApprover and
            // RealApprover. If RealApprover already exists, control falls through and
            // CurrentApprover is added when it is missing.
            if (action is MessageAction)
            {
                if (!activityVariables.Any(r => r.VarName == "RealApprover"))
                {
                    TextVariable textVariable3 = new TextVariable()
                    {
                        Name = "RealApprover",
                        DisplayName = MultiLangUtil.LoadUseLanguageValue(context, "当前节点审批动作执行人", "002406030034039", Kingdee.BOS.Resource.SubSystemType.WF),
                        Description = MultiLangUtil.LoadUseLanguageValue(context, "当前节点审批动作执行人名称", "002406030034040", Kingdee.BOS.Resource.SubSystemType.WF)
                    };
                    activityVariables.Add(new VariableView(textVariable3, false));
                    return;
                }
            }
            // Reached for every non-message action, and for message actions that already define
            // RealApprover.
            if (!activityVariables.Any(r => r.VarName == "CurrentApprover"))
            {
                TextVariable textVariable3 = new TextVariable()
                {
                    Name = "CurrentApprover",
                    DisplayName = MultiLangUtil.LoadUseLanguageValue(context, "当前执行人", "002406030034039", Kingdee.BOS.Resource.SubSystemType.WF),
                    Description = MultiLangUtil.LoadUseLanguageValue(context, "当前执行人名称", "002406030034040", Kingdee.BOS.Resource.SubSystemType.WF)
                };
                activityVariables.Add(new VariableView(textVariable3, false));
            }
        }

        /// <summary>
        /// 获取引用中可用的节点相关的全局信息
        /// 包含节点审批动作执行人、节点名称
        /// </summary>
        /// <param name="currentActivity"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public static List<ProcessContextKeyValuePair> GetContextProcInfo(Activity currentActivity, WorkflowModel model)
        {
            // Fills five fixed entries about the previous step first. Approval result items for
            // the current activity follow, then per-activity executor and name entries for the
            // whole process.
            List<ProcessContextKeyValuePair> result = new List<ProcessContextKeyValuePair>();

            result.Add(new ProcessContextKeyValuePair
            {
                Key = "WF.Disposition",
                Value = ResManager.LoadKDString("审批意见", "002524000007275"),
                ParticipantType = ParticipantType.Member
            });
            result.Add(new ProcessContextKeyValuePair
            {
                Key = "WF.PreviousApprover",
                Value = ResManager.LoadKDString("上一步处理人", "014007000001404"),
                ParticipantType = ParticipantType.Member
            });
            result.Add(new ProcessContextKeyValuePair
            {
                Key = "WF.PreviousApproverPost",
                Value = ResManager.LoadKDString("上一步处理人岗位", "014007000001407"),
                ParticipantType = ParticipantType.Post
            });
            result.Add(new ProcessContextKeyValuePair
            {
                Key = "WF.PreviousApproverPostId",
                Value = ResManager.LoadKDString("上一步处理人岗位ID", "014007030050403", SubSystemType.STK),
                ParticipantType = ParticipantType.Post
            });
            result.Add(new ProcessContextKeyValuePair
            {
                Key = "WF.PreviousActionResult",
                Value = ResManager.LoadKDString("上一步审批结果", "014007030048948"),
                ParticipantType = ParticipantType.FreeText
            });
            ApprovalAction approvalAction = currentActivity.ActionEvents.FirstOrDefault((n) => n is ApprovalAction) as ApprovalAction;
            if (approvalAction != null && approvalAction.Actions != null)
            {
                // Reads the approval results configured on the action. Each result becomes the key
                // "WF.GetApprovalAssignItem(<result Id>)", with a caption that fills the format's
                // three placeholders in order with the activity name, the action name and the
                // result name. A null result set adds nothing.
                IEnumerable<AssignResult> results = WorkflowElementExtend.GetConstValue<IEnumerable<AssignResult>>(approvalAction.Actions);
                if (results != null)
                {
                    string displayName;
                    foreach (AssignResult assignResult in results)
                    {
                        displayName = string.Format(ResManager.LoadKDString("{0}{1}审批项{2}", "014007000001410"), currentActivity.DisplayName, approvalAction.DisplayName, assignResult.Name);
                        result.Add(new ProcessContextKeyValuePair
                        {
                            Key = "WF.GetApprovalAssignItem(" + assignResult.Id + ")",
                            Value = displayName,
                            ParticipantType = ParticipantType.FreeText
                        });
                    }
                }
            }
            // Walks every activity in the design, including the start node and the current one.
            // Only the first ApprovalAction of each activity is considered.
            foreach (Activity item in model.DesignDefinition.Activities)
            {
                ApprovalAction approvalActor = item.ActionEvents.FirstOrDefault((n) => n is ApprovalAction) as ApprovalAction;
                if (approvalActor != null && !(item is StartActivity))
                {
                    // A counter-sign activity with id 7 yields "WF.GetApprovalActionExecutors(7)"
                    // and "WF.GetApprovalActionExecutorPosts(7)", with multi-user participant
                    // types. Otherwise it yields the singular "WF.GetApprovalActionExecutor(7)"
                    // and "WF.GetApprovalActionExecutorPost(7)", with Member and Post.
                    if (IsCounterSignAction(approvalActor))
                    {
                        string key1 = "WF.GetApprovalActionExecutors(" + item.ActivityId + ")";
                        string executorCaption = item.DisplayName + ResManager.LoadKDString("审批动作执行人(会签)", "014007030049271");
                        result.Add(new ProcessContextKeyValuePair
                        {
                            Key = key1,
                            Value = executorCaption,
                            ParticipantType = ParticipantType.DynamicFromRuntimeMultiUser
                        });
                        string key2 = "WF.GetApprovalActionExecutorPosts(" + item.ActivityId + ")";
                        string executorPostCaption = item.DisplayName + ResManager.LoadKDString("审批动作执行人岗位(会签)", "014007030049272");
                        result.Add(new ProcessContextKeyValuePair
                        {
                            Key = key2,
                            Value = executorPostCaption,
                            ParticipantType = ParticipantType.DynamicMultiPostFromRuntimeMultiUser
                        });
                    }
                    else
                    {
                        string key1 = "WF.GetApprovalActionExecutor(" + item.ActivityId + ")";
                        string key2 = "WF.GetApprovalActionExecutorPost(" + item.ActivityId + ")";
                        string executorCaption = item.DisplayName + ResManager.LoadKDString("审批动作执行人", "014007000001413");
                        string executorPostCaption = item.DisplayName + ResManager.LoadKDString("审批动作执行人岗位", "014007000001416");
                        result.Add(new ProcessContextKeyValuePair
                        {
                            Key = key1,
                            Value = executorCaption,
                            ParticipantType = ParticipantType.Member
                        });
                        result.Add(new ProcessContextKeyValuePair
                        {
                            Key = key2,
                            Value = executorPostCaption,
                            ParticipantType = ParticipantType.Post
                        });
                    }
                }
                // Added for every activity, whether or not it has an approval action, so the start
                // node also gets a name entry.
                string strKey = "WF.GetActivityName(" + item.ActivityId + ")";
                result.Add(new ProcessContextKeyValuePair
                {
                    Key = strKey,
                    Value = item.DisplayName,
                    ParticipantType = ParticipantType.FreeText
                });
            }
            return result;
        }

        /// <summary>
        /// Treats an approval action as counter-sign only when the first vote rule in its VoteRule
        /// value has IsCountersign set. A null VoteRule, a null or empty rule set, or a null first
        /// rule all give false, and rules after the first are ignored.
        /// </summary>
        private static bool IsCounterSignAction(ApprovalAction approvalAction)
        {
            if (approvalAction.VoteRule == null)
            {
                return false;
            }
            IEnumerable<VoteRule> results = WorkflowElementExtend.GetConstValue<IEnumerable<VoteRule>>(approvalAction.VoteRule);
            VoteRule activeVoteRule = null;
            if (results != null && results.Any<VoteRule>())
            {
                activeVoteRule = results.ElementAt(0);
                if (activeVoteRule != null && activeVoteRule.IsCountersign)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
    }
}
