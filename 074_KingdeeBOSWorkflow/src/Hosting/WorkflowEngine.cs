/*
 * Drives one process model through its lifecycle against a persistence repository: starting,
 * waking an idle activity, jumping to a target node, discarding activities, recovering a failed
 * instance, and dry-run ("pre") forms of waking and jumping. Committing operations follow one
 * path. They load or create a ProcessInstance, copy incoming variables onto the activity and
 * process instance through SetVariables, and run one MapTransitor action inside Transit, which
 * builds a fresh ProcessContext, moves completed items onto the instance and persists it.
 * SaveMultiApproval then rebuilds the multi-approval records from those completed items. The pre
 * forms use PreTransit, which neither persists nor touches approval records. The process wrapper,
 * context and repository set in the constructor are shared by every call, failures are written
 * through LogError, and several operations also mark the instance Failed through
 * LogProcessException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.Msg;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Elements.Wrappers;
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Kernel.Runtime;
using Kingdee.BOS.Workflow.Providers;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.Workflow.Hosting
{
    /// <summary>
    /// 工作流引擎运行时,负责创建流程实例、实现工作流对象存取。
    /// </summary>
    public class WorkflowEngine
    {
        /// <summary>
        /// 包装流程对象的数据
        /// </summary>
        protected ProcessWrap _processWrap;

        /// <summary>
        /// 工作流引擎的上下文
        /// </summary>
        protected Context _bosContext;

        /// <summary>
        /// 流程活动数据仓库
        /// </summary>
        protected IBOSFlowRepository _repository;

        /// <summary>
        /// 构造WorkflowEngine实例，并初始化工作流引擎的相关资源。
        /// </summary>
        /// <param name="p">流程模型</param>
        /// <param name="bosContext">上下文环境</param>
        /// <param name="repository">流程活动数据仓库</param>
        public WorkflowEngine(Process p, Context bosContext, IBOSFlowRepository repository)
        {
            // Each of the three arguments is required; the first null found raises
            // ArgumentNullException naming that parameter, before any global loading happens.
            if (p == null)
            {
                throw new ArgumentNullException("p");
            }

            if (bosContext == null)
            {
                throw new ArgumentNullException("bosContext");
            }
            if (repository == null)
            {
                throw new ArgumentNullException("repository");
            }

            // 加载Workflow设计信息全局化数据
            if (!WorkflowLoader.IsInitialized)
            {
                // Loader data is global, so it is initialized only when no earlier engine has done
                // so; engines created afterwards skip this step.
                WorkflowLoader.Initialize();
            }

            // The wrapper is built once here and handed to every ProcessContext this engine
            // creates, so all calls on one engine work against the same model.
            _processWrap = new ProcessWrap(p);
            _bosContext = bosContext;
            _repository = repository;
        }

        /// <summary>
        /// 创建一个新的流程实例，并返回这个流程实例对象
        /// </summary>
        /// <returns>流程实例对象</returns>
        public ProcessInstance CreateProcessInstance()
        {
            // The as cast gives null when the creator returns a map instance of another type, and
            // that null is returned to the caller unchanged.
            ProcessInstance pi =
                InstanceCreator.CreateMapInstance(_processWrap)
                as ProcessInstance;

            return pi;
        }

        /// <summary>
        /// 启动一个新流程<para/>
        /// 使用了构造函数中提供的流程数据及属性数据,创建一个新的
        /// 流程实例对象。
        /// </summary>
        /// <param name="variables">流程启动时的变量[KeyName:value or AttrName:value]</param>
        public void StartNew(IDictionary<string, object> variables = null)
        {
            // Only the variables are carried into the run arguments; this overload supplies no
            // next-activity handlers and no customer variables.
            WorkflowEngineRunArgs arg = new WorkflowEngineRunArgs();
            arg.variables = variables;

            StartNew(arg);
        }

        /// <summary>
        /// 引擎启动流程
        /// </summary>
        /// <param name="args">引擎运行参数</param>
        public void StartNew(WorkflowEngineRunArgs args)
        {
            IDictionary<string, object> variables = args.variables;
            ProcessInstance pi = null;
            try
            {
                // Start catches and logs its own failures, so this handler mostly sees failures
                // from CreateProcessInstance, when pi is still null and the log entry carries no
                // instance id; nothing is rethrown to the caller.
                pi = CreateProcessInstance();
                Start(pi, variables);
            }
            catch (Exception err)
            {
                LogError(_bosContext,
                    ResManager.LoadKDString("发起",
                    "002524030016180",
                    SubSystemType.WF),
                    err,
                    pi != null ? pi.MapInstanceId : null);
            }
        }

        /// <summary>
        /// 启动一个流程实例.<para/>
        /// 使用这个给定的流程实例对象启动流程。
        /// </summary>
        /// <param name="pi">给定的流程实例对象</param>
        /// <param name="variables">流程启动时的变量[KeyName:value or AttrName:value]</param>
        public void Start(ProcessInstance pi, IDictionary<string, object> variables = null)
        {
            WorkflowEngineRunArgs arg = new WorkflowEngineRunArgs();
            arg.variables = variables;

            Start(pi, arg);
        }

        /// <summary>
        /// 启动一个流程实例.<para/>
        /// 使用这个给定的流程实例对象启动流程。
        /// </summary>
        /// <param name="pi">给定的流程实例对象</param>
        /// <param name="args">引擎运行参数</param>
        public void Start(ProcessInstance pi, WorkflowEngineRunArgs args)
        {
            IDictionary<string, object> variables = args.variables;
            try
            {
                // No activity instance is passed, so for every key the activity side counts as set
                // and SetVariables never throws for an unknown key here; values are stored only
                // where the process instance's variables accept them.
                SetVariables(variables, pi);

                // A new instance has no earlier activity instances, so the params array passed on
                // to UpdateProcessInstance holds a single empty string instead of real ids.
                Transit(pi, mt => { mt.Transit(pi); }, string.Empty);

                // The empty id is only a fallback: SaveMultiApproval replaces it with the id of
                // any completed activity instance the transition produced.
                SaveMultiApproval(pi, string.Empty);
            }
            catch (Exception err)
            {
                // The failure is logged, then LogProcessException marks the instance Failed and
                // persists it; the exception is not rethrown, so the caller sees a normal return.
                LogError(_bosContext,
                        ResManager.LoadKDString("发起",
                        "002524030016180",
                        SubSystemType.WF),
                        err,
                        pi.MapInstanceId);

                LogProcessException(pi, err);
            }
        }

        /// <summary>
        /// 唤醒流程活动<para/>
        /// 根据流程状态实例表中状态为“Assigned”这个活动实例
        /// </summary>
        /// <param name="activityInstanceId">唤醒活动实例的ID</param>
        /// <param name="variables">活动实例变量</param>
        /// <param name="nextActHandler">后续活动的办理人</param>
        public void Wakeup(string activityInstanceId, IDictionary<string, object> variables = null, Dictionary<int, IList<UserMember>> nextActHandler = null)
        {
            WorkflowEngineRunArgs arg = new WorkflowEngineRunArgs();
            arg.variables = variables;
            arg.nextActHandler = nextActHandler;

            Wakeup(activityInstanceId, arg);
        }

        /// <summary>
        /// 唤醒流程活动<para/>
        /// 根据流程状态实例表中状态为“Assigned”这个活动实例
        /// </summary>
        /// <param name="activityInstanceId">唤醒活动实例的ID</param>
        /// <param name="args">引擎运行参数</param>
        public void Wakeup(string activityInstanceId, WorkflowEngineRunArgs args)
        {
            IDictionary<string, object> variables = args.variables;
            Dictionary<int, IList<UserMember>> nextActHandler = args.nextActHandler;

            ProcessInstance pi = null;
            try
            {
                // The whole process instance is loaded from the id of one of its activity
                // instances.
                pi = _repository.ReadProcInstByWakeup(activityInstanceId);
                // Terminated and Failed processes count as finished and return without
                // any change. Only Failed is logged.
                if (pi.Result == MapResult.Terminate || pi.Result == MapResult.Failed)
                {
                    // 流程失败、提前终止、提前结束，都被算作已经结束了
                    if (pi.Result == MapResult.Failed)
                    {
                        LogWFInfo(_bosContext,
                            ResManager.LoadKDString("流程状态为【失败】的流程，工作流引擎不需要唤醒。",
                            "002524000007919", SubSystemType.WF),
                            pi.MapInstanceId,
                            activityInstanceId);
                    }
                    // Returning here skips SetVariables, Transit and SaveMultiApproval, so neither
                    // the instance nor its approval records change.
                    return;
                }

                // A non-null dictionary makes Transit put IsSpecifyActivityHandler into the
                // process context; a null one leaves that flag unset.
                pi.SpecifyActivityHandler = nextActHandler;

                // Ids are captured before the transition alters Entries; this snapshot, not the
                // post-transition list, is what UpdateProcessInstance receives.
                string[] existActInstIds = pi.Entries.Select(p => p.StateInstanceId).ToArray();
                // Ids match ignoring case. SingleOrDefault throws if two entries share the id, and
                // that exception is caught and logged below. The result is null when no entry
                // matches or the entry is not an ActivityInstance.
                ActivityInstance currentActEntity = pi.Entries.SingleOrDefault(t => t.StateInstanceId.Equals(activityInstanceId, StringComparison.OrdinalIgnoreCase)) as ActivityInstance;
                if (currentActEntity != null)
                {
                    // 经办信息活动对象补全
                    currentActEntity.SetCustomerVariables(args.GetCustomerVariables());
                }

                // With the activity found, a key that neither the activity nor the process
                // variables accept raises WorkflowException, except KeyIsActionResultReject; with
                // no activity found, unknown keys pass silently.
                SetVariables(variables, pi, currentActEntity);

                // 用来决定直接驳回时是否走审核按钮的事件
                pi.SetCustomerVariable("KeyIsActionResultReject", args.GetCustomerVariable("KeyIsActionResultReject"));

                // The transitor continues the flow from the woken activity instance, and Transit
                // then persists the instance together with the snapshot taken above.
                Transit(pi, mt => { mt.TransitFromIdle(pi, activityInstanceId); }, existActInstIds);

                // The woken id is the fallback current activity for approval records when the
                // transition completes no activity instance.
                SaveMultiApproval(pi, activityInstanceId);
            }
            catch (Exception err)
            {
                LogError(_bosContext,
                        ResManager.LoadKDString("唤醒",
                        "002524030016183",
                        SubSystemType.WF),
                        err,
                        pi != null ? pi.MapInstanceId : null,
                        activityInstanceId);

                // Unlike StartNew, a wake failure also marks the instance Failed; when the read
                // itself failed, pi is null and LogProcessException does nothing.
                LogProcessException(pi, err);
            }
        }

        /// <summary>
        /// 预唤醒
        /// </summary>
        public IMapInstance PreWakeUp(string activityInstanceId, IDictionary<string, object> variables = null)
        {
            WorkflowEngineRunArgs arg = new WorkflowEngineRunArgs();
            arg.variables = variables;

            return PreWakeUp(activityInstanceId, arg);
        }

        /// <summary>
        /// 预唤醒
        /// </summary>
        public IMapInstance PreWakeUp(string activityInstanceId, WorkflowEngineRunArgs args)
        {
            IDictionary<string, object> variables = args.variables;

            ProcessInstance pi = null;

            try
            {
                // Unlike Wakeup, the instance result is not checked here, so a terminated or
                // failed instance is still dry-run.
                pi = _repository.ReadProcInstByWakeup(activityInstanceId);

                string[] existActInstIds = pi.Entries.Select(p => p.StateInstanceId).ToArray();
                ActivityInstance currentActEntity = pi.Entries.SingleOrDefault(t => t.StateInstanceId.Equals(activityInstanceId, StringComparison.OrdinalIgnoreCase)) as ActivityInstance;
                // Everything below runs only when the activity instance is found among the
                // entries; otherwise the loaded instance is returned without any dry run.
                if (currentActEntity != null)
                {
                    // 经办信息活动对象补全
                    currentActEntity.SetCustomerVariables(args.GetCustomerVariables());

                    SetVariables(variables, pi, currentActEntity);

                    string postNumber = string.Empty;
                    int postId = 0;
                    // The post id may arrive as any type; it is turned into text and parsed as an
                    // int, so 1005 or "1005" gives postId 1005 and a post-number lookup, while
                    // null or non-numeric input leaves postNumber empty.
                    object objPostId = args.GetCustomerVariable("KeyPreCurrentPostId");
                    if (objPostId != null)
                    {
                        if (int.TryParse(Convert.ToString(objPostId), out postId))
                        {
                            postNumber = ServiceProvider.Participant.GetPostNumber(this._bosContext, postId);
                        }
                    }
                    // 用来决定直接驳回时是否走审核按钮的事件
                    pi.SetCustomerVariable("KeyIsActionResultReject", args.GetCustomerVariable("KeyIsActionResultReject"));

                    // The callback is handed to the transitor; when called with a post number
                    // found, it casts its argument to WFWrapperForExpression and sets the previous
                    // approver post, and with an empty post number it does nothing, not even the
                    // cast.
                    Action<object> action = new Action<object>(c =>
                    {
                        if (!string.IsNullOrWhiteSpace(postNumber))
                        {
                            ((WFWrapperForExpression)c).SetPreExecutePreviousApproverPost(postNumber);
                        }
                    });

                    // PreTransit neither persists the instance nor rebuilds approval records, so
                    // the dry-run effects stay on the returned in-memory instance.
                    PreTransit(pi, mt => { mt.PreTransitFromIdle(pi, activityInstanceId, action); }, existActInstIds);
                }
            }
            catch (Exception err)
            {
                // Failures are only logged: the instance is not marked Failed and nothing is
                // rethrown.
                LogError(_bosContext,
                        ResManager.LoadKDString("唤醒",
                        "002524030016183",
                        SubSystemType.WF),
                        err,
                        pi != null ? pi.MapInstanceId : null,
                        activityInstanceId);
            }
            // The instance is returned even after a failure, and is null when reading it failed.
            return pi;
        }

        /// <summary>
        /// 跳转或者反弹流程<para/>
        /// 用于实现跳转处理任务
        /// </summary>
        /// <param name="idleActivityInsitanceId">已经存在状态为Completed的汇聚网关活动实例ID</param>
        /// <param name="tartgetKey">跳转目标节点Key</param>
        /// <param name="variables">本次处理活动使用的变量</param>
        /// <param name="nextHandler">后续活动的办理人。待处理任务为汇聚网关的后续活动是否需要办理人，活动定义的办理人策略为“发起人仅修改”时，后续活动的办理人才会被设置</param>
        public void JumpFromIdle(string idleActivityInsitanceId, int tartgetKey, IDictionary<string, object> variables = null, Dictionary<int, IList<UserMember>> nextHandler = null)
        {
            WorkflowEngineRunArgs arg = new WorkflowEngineRunArgs();
            arg.variables = variables;
            arg.nextActHandler = nextHandler;

            JumpFromIdle(idleActivityInsitanceId, tartgetKey, arg);
        }

        /// <summary>
        /// 跳转或者反弹流程<para/>
        /// 用于实现跳转处理任务
        /// </summary>
        /// <param name="idleActivityInsitanceId">已经存在状态为Completed的汇聚网关活动实例ID</param>
        /// <param name="tartgetKey">跳转目标节点Key</param>
        /// <param name="args">引擎运行参数</param>
        public void JumpFromIdle(string idleActivityInsitanceId, int tartgetKey, WorkflowEngineRunArgs args)
        {
            IDictionary<string, object> variables = args.variables;
            Dictionary<int, IList<UserMember>> nextHandler = args.nextActHandler;

            ProcessInstance pi = null;
            try
            {
                // Loaded as in Wakeup, but a terminated or failed instance returns below without
                // any log entry.
                pi = _repository.ReadProcInstByWakeup(idleActivityInsitanceId);

                if (pi.Result == MapResult.Terminate || pi.Result == MapResult.Failed)
                {
                    return;
                }

                pi.SpecifyActivityHandler = nextHandler;

                string[] existActInstIds = pi.Entries.Select(p => p.StateInstanceId).ToArray();
                ActivityInstance currentActEntity = pi.Entries.SingleOrDefault(p => p.StateInstanceId.Equals(idleActivityInsitanceId, StringComparison.OrdinalIgnoreCase)) as ActivityInstance;
                if (currentActEntity != null)
                {
                    // 经办信息活动对象补全
                    currentActEntity.SetCustomerVariables(args.GetCustomerVariables());
                }

                SetVariables(variables, pi, currentActEntity);

                // The transitor is asked to move from the idle activity instance to the node whose
                // key is tartgetKey; persisting and approval rebuilding then follow as in Wakeup.
                Transit(pi, mt => { mt.JumpFromIdle(pi, idleActivityInsitanceId, tartgetKey); }, existActInstIds);

                SaveMultiApproval(pi, idleActivityInsitanceId);
            }
            catch (Exception err)
            {
                LogError(_bosContext,
                        ResManager.LoadKDString("跳转",
                        "002524030016186",
                        SubSystemType.WF),
                        err,
                        pi != null ? pi.MapInstanceId : null,
                        idleActivityInsitanceId);

                // The failure is logged and the instance marked Failed, as in Wakeup.
                LogProcessException(pi, err);
            }
        }

        /// <summary>
        /// 提前跳转
        /// </summary>
        public void PreJumpFromIdle(string idleActivityInsitanceId, int tartgetKey, WorkflowEngineRunArgs args)
        {
            IDictionary<string, object> variables = args.variables;
            Dictionary<int, IList<UserMember>> nextHandler = args.nextActHandler;

            ProcessInstance pi = null;
            try
            {
                // No result check, no persisting and no return value: the dry-run jump only works
                // on the in-memory instance loaded here.
                pi = _repository.ReadProcInstByWakeup(idleActivityInsitanceId);

                pi.SpecifyActivityHandler = nextHandler;

                string[] existActInstIds = pi.Entries.Select(p => p.StateInstanceId).ToArray();
                ActivityInstance currentActEntity = pi.Entries.SingleOrDefault(p => p.StateInstanceId.Equals(idleActivityInsitanceId, StringComparison.OrdinalIgnoreCase)) as ActivityInstance;
                if (currentActEntity != null)
                {
                    // 经办信息活动对象补全
                    currentActEntity.SetCustomerVariables(args.GetCustomerVariables());
                }

                SetVariables(variables, pi, currentActEntity);

                PreTransit(pi, mt => { mt.PreJumpFromIdle(pi, idleActivityInsitanceId, tartgetKey); }, existActInstIds);
            }
            catch (Exception err)
            {
                // Failures are only logged; the instance state is not changed.
                LogError(_bosContext,
                        ResManager.LoadKDString("跳转",
                        "002524030016186",
                        SubSystemType.WF),
                        err,
                        pi != null ? pi.MapInstanceId : null,
                        idleActivityInsitanceId);
            }
        }

        /// <summary>
        /// 手工废弃转移
        /// </summary>
        public void JumpFromDiscard(List<string> actInstIds, int tartgetKey, IDictionary<string, object> variables = null, Dictionary<int, IList<UserMember>> nextHandler = null)
        {
            WorkflowEngineRunArgs arg = new WorkflowEngineRunArgs();
            arg.variables = variables;
            arg.nextActHandler = nextHandler;

            JumpFromDiscard(actInstIds, tartgetKey, arg);
        }

        /// <summary>
        /// 手工废弃转移
        /// </summary>
        public void JumpFromDiscard(List<string> actInstIds, int tartgetKey, WorkflowEngineRunArgs args)
        {
            IDictionary<string, object> variables = args.variables;
            Dictionary<int, IList<UserMember>> nextHandler = args.nextActHandler;
            // An absent or empty list is rejected with KDExceptionValidate before anything is
            // read.
            if (actInstIds == null || actInstIds.Count == 0)
            {
                throw new KDExceptionValidate("",
                                              ResManager.LoadKDString("缺少必要参数",
                                                                      "002524030016189",
                                                                      SubSystemType.WF),
                                              ResManager.LoadKDString("参数actInstIds必须传入！",
                                                                      "002524030016192",
                                                                      SubSystemType.WF));
            }

            ProcessInstance pi = null;

            // This method has no try/catch, so read, transition or save failures propagate to the
            // caller and the instance is not marked Failed. The instance is loaded through the
            // first id only.
            pi = _repository.ReadProcInstByWakeup(actInstIds[0]);
            pi.SpecifyActivityHandler = nextHandler;

            string[] existActInstIds = pi.Entries.Select(p => p.StateInstanceId).ToArray();

            List<IMapStateInstance> activeItems = new List<IMapStateInstance>();
            List<IMapStateInstance> discardItems = new List<IMapStateInstance>();

            // Contains is case-sensitive here, unlike the OrdinalIgnoreCase matching in the other
            // operations; entries whose id is listed in actInstIds are the ones to discard.
            foreach (IMapStateInstance item in pi.Entries)
            {
                if (actInstIds.Contains(item.StateInstanceId))
                {
                    discardItems.Add(item);
                }
                else
                {
                    activeItems.Add(item);
                }
            }

            // Here variables are keyed by activity instance id, each value being that activity's
            // own variable dictionary: {"A1": {"x": 1}} sets x for discarded instance A1. A value
            // that is not a dictionary becomes null, so only the reject-return marker is handled
            // for that instance.
            if (variables != null)
            {
                foreach (IMapStateInstance item in discardItems)
                {
                    object objValue = null;
                    if (variables.TryGetValue(item.StateInstanceId, out objValue))
                    {
                        this.SetVariables(objValue as IDictionary<string, object>, pi, item as ActivityInstance);
                    }
                }
            }
            // The transitor discards the listed activity instances and moves to the node with the
            // given key; the instance is persisted with the ids that existed before.
            Transit(pi, mt => { mt.JumpFromDiscard(pi, actInstIds, tartgetKey); }, existActInstIds.ToArray());

            // The first listed id serves as the fallback current activity for approval records.
            SaveMultiApproval(pi, actInstIds[0]);
        }

        /// <summary>
        /// 工作流引擎异常后，报异常的节点处恢复
        /// </summary>
        public void Recover(string processInstanceId, IDictionary<string, object> variables = null)
        {
            WorkflowEngineRunArgs arg = new WorkflowEngineRunArgs();
            arg.variables = variables;

            Recover(processInstanceId, arg);
        }

        /// <summary>
        /// Loads an instance by process instance id and restarts it from its failure item or from
        /// its first idle entry; any failure is logged and rethrown as a WorkflowException carrying
        /// only the original message.
        /// </summary>
        public void Recover(string processInstanceId, WorkflowEngineRunArgs args)
        {
            IDictionary<string, object> variables = args.variables;

            ProcessInstance pi = null;
            try
            {
                // ReadProcInstByRecover loads by process instance id, whereas the other operations
                // load through an activity instance id.
                pi = _repository.ReadProcInstByRecover(processInstanceId);

                pi.SpecifyActivityHandler = args.nextActHandler;
                // A Failed instance without a failure item, or an Idled instance without entries,
                // has no node to restart from; the WorkflowException raised for it passes through
                // the catch below and is rethrown wrapped.
                if (pi.Result == MapResult.Failed && pi.FailureItem == null)
                {
                    throw new WorkflowException(ResManager.LoadKDString("没有可恢复的节点。",
                                                                       "002524000006961", SubSystemType.WF));
                }
                // 取消恢复时，流程的结果状态不为Idled(2)的校验，原节点从扭转后状态恢复，此时流程是通过（2）
                if (pi.Result == MapResult.Idled && pi.Entries.Count == 0)
                {
                    throw new WorkflowException(ResManager.LoadKDString("没有可恢复的节点。",
                                                                        "002524000006961", SubSystemType.WF));
                }
                //如果流程状态为进行中的，已办中
                List<string> existActInstIds = new List<string>();
                // Pending and current entry ids together form the existing-id list passed to
                // UpdateProcessInstance; the Failed branch adds the failure item's id as well.
                pi.Pendings.ToList().ForEach(ai => existActInstIds.Add(ai.StateInstanceId));
                pi.Entries.ToList().ForEach(ai => existActInstIds.Add(ai.StateInstanceId));

                ActivityInstance activityInstance = new ActivityInstance();
                // 流程状态未打开，且存在失败节点的机会
                if (pi.Result == MapResult.Failed)
                {
                    // The checks above ensure FailureItem is not null here. If it is not an
                    // ActivityInstance, the cast gives null, SetVariables cannot raise for unknown
                    // keys, and no transition runs.
                    existActInstIds.Add(pi.FailureItem.StateInstanceId);

                    activityInstance = pi.FailureItem as ActivityInstance;

                    SetVariables(variables, pi, activityInstance);

                    // 给引擎传递的标志，引擎是根据这个标志采取做采取的动作
                    pi.SetCustomerVariable("EngineAction", "Recover");
                    // 报错节点为退回节点
                    if (activityInstance != null)
                    {
                        pi.SetCustomerVariable("EngineActionStartActInstId", activityInstance.StateInstanceId);

                        // With the recover customer variables set, the plain Transit entry point
                        // is called, as in Start, rather than TransitFromIdle.
                        Transit(pi, mt => { mt.Transit(pi); }, existActInstIds.ToArray());
                    }

                }
                else if (pi.Result == MapResult.Idled)
                {
                    // Only the first entry becomes the restart point, even when several entries
                    // are waiting.
                    activityInstance = pi.Entries.FirstOrDefault() as ActivityInstance;

                    SetVariables(variables, pi, activityInstance);

                    // 给引擎传递的标志，引擎是根据这个标志采取做采取的动作
                    pi.SetCustomerVariable("EngineAction", "Recover");

                    // 报错节点为汇聚节点
                    if (activityInstance != null)
                    {
                        pi.SetCustomerVariable("EngineActionStartActInstId", activityInstance.StateInstanceId);

                        // Resumes from that entry through TransitFromIdle, with its id recorded as
                        // the recover start.
                        Transit(pi, mt => { mt.TransitFromIdle(pi, activityInstance.StateInstanceId); }, existActInstIds.ToArray());
                    }
                }

                // Results other than Failed and Idled reach this point with no variables set and
                // no transition. Recover never calls SaveMultiApproval; the receiver-name refresh
                // below is its only approval change.
                bool isFailReject = !pi.FailureItem.IsNullOrEmptyOrWhiteSpace();
                // 恢复审批信息
                if (args.nextActHandler.IsNullOrEmptyOrWhiteSpace() && isFailReject)
                {
                    // Receiver names are refreshed by process instance id only when a failure item
                    // exists and no next-activity handlers were supplied.
                    this._repository.UpdateMultiApprovalReceiverNamesByProcInstId(processInstanceId);
                }
            }
            catch (Exception err)
            {
                LogError(_bosContext,
                           ResManager.LoadKDString("恢复",
                           "002524030016198", SubSystemType.WF), err,
                           processInstanceId);
                string errMsg = ResManager.LoadKDString("流程恢复失败",
                                                        "002524000027432",
                                                        SubSystemType.WF) + " : " + err.Message;
                // The caller gets a new WorkflowException whose text is the localized prefix plus
                // the original message; the original exception and its stack appear only in the
                // log, and the instance is not marked Failed here.
                throw new WorkflowException(errMsg);
            }
        }

        // 进行某些跳转时，需要跳转当前节点后审批信息只有上步驳回的路径
        private string GetMaxBackInstIds(string[] lastFlowids, string[] rejectActInstIds)
        {
            // 这样数据格式会统一
            int maxReject = 0;
            // lastFlowids are the segments of a back-id string split on ":1,". With a single
            // segment the loop is skipped and that segment is returned unchanged.
            if (lastFlowids.Length > 1)
            {
                for (int i = 0; i < lastFlowids.Length; i++)
                {
                    // ":1" is put back on each segment before splitting on commas, so the last
                    // token is the segment's chosen node. For ["a:0,b", "c:0,d", "e"] this gives
                    // "a:0,b:1" (t1 = b:1, t2 = a:0), "c:0,d:1" (t1 = d:1, t2 = c:0), and "e:1",
                    // which has one token and is skipped.
                    string[] splits = (lastFlowids[i] + ":1").Split(',');
                    if (splits.Length >= 2)
                    {
                        string[] t1 = splits[splits.Length - 1].Split(':');
                        string[] t2 = splits[splits.Length - 2].Split(':');
                        // 前一个节点不是退回节点，并且选中路径为已处理状态
                        if (t1.Length >= 2 && !t1[0].IsNullOrEmptyOrWhiteSpace() && t1[1] == "1" && t2.Length >= 2
                            && !t2[0].IsNullOrEmptyOrWhiteSpace() && !rejectActInstIds.Contains(t2[0]))
                        {
                            // The loop runs upward, so maxReject ends at the last segment whose
                            // preceding node is not a reject-return instance; in the example, with
                            // neither a nor c a reject instance, it ends at 1.
                            maxReject = i;
                        }
                    }
                }

                // 这条路径为已办
                if (maxReject == lastFlowids.Length - 2)
                {
                    // When the last qualifying segment is the second-to-last, the final segment is
                    // taken instead, so the example moves from 1 to 2 and returns "e". If c were a
                    // reject instance, maxReject stays 0 and the result is "a:0,b,c:0,d,e".
                    maxReject = lastFlowids.Length - 1;
                }
            }

            // Rejoins segments from maxReject to the end with plain commas, so the ":1" markers
            // removed by the split are not restored.
            return string.Join(",", lastFlowids, maxReject, lastFlowids.Length - maxReject);
        }

        /// <summary>
        /// 工作流引擎执行动作
        /// </summary>
        private void Transit(ProcessInstance pi, Action<MapTransitor> transitAction, params string[] existActInstIds)
        {
            // Each call builds a fresh context through the virtual CreateProcessContext, so an
            // override in a subclass changes the context every committing operation uses.
            ProcessContext mapContext = this.CreateProcessContext();
            if (pi.SpecifyActivityHandler != null)
            {
                // The flag is added only when handlers were supplied; because the context is new
                // per call, it never carries over between calls.
                mapContext.TrySetValue("IsSpecifyActivityHandler", true);
            }

            // The reject flag stored on the instance by Wakeup or PreWakeUp is copied into the
            // context the transitor works with.
            mapContext.TrySetValue("KeyIsActionResultReject", pi.GetCustomerVariable("KeyIsActionResultReject"));

            MapTransitor transitor = new MapTransitor(mapContext);

            transitAction(transitor);

            // Completed items are taken from the context after the transition and stored on the
            // instance; SaveMultiApproval reads them, so it must run after Transit.
            pi.CompletedItems = mapContext.GetCompletedItems();

            // The instance is persisted together with the ids of the activity instances that
            // existed before the transition.
            _repository.UpdateProcessInstance(pi, existActInstIds);
        }

        /// <summary>
        /// 获取上下文
        /// </summary>
        public Dictionary<int, ActionEventContext> GetContext(string activityInstanceId, int option, int targetStateKey, Action<object> setExtendProperties, IDictionary<string, object> variables = null, Dictionary<int, IList<UserMember>> nextHandler = null)
        {
            // CustomerVariables and IsPreExecute are not set by this overload, so they keep
            // whatever WorkflowEngineContextArgs gives them by default.
            WorkflowEngineContextArgs contextArgs = new WorkflowEngineContextArgs()
            {
                ActInstId = activityInstanceId,
                Option = option,
                TargetStateKey = targetStateKey,
                SetExtendProperties = setExtendProperties,
                Variables = variables,
                NextHandler = nextHandler
            };
            return GetContext(contextArgs);
        }

        /// <summary>
        /// 获取上下文件
        /// </summary>
        public Dictionary<int, ActionEventContext> GetContext(WorkflowEngineContextArgs contextArgs)
        {
            ProcessContext mapContext = this.CreateProcessContext();
            // The loaded instance is the same object PreTransit later works on, so the entries
            // read at the end reflect the dry run.
            mapContext.MapInstance = this._repository.ReadProcInstByWakeup(contextArgs.ActInstId);

            // Option 0 dry-runs a wake from the activity and option 1 a jump to TargetStateKey;
            // any other value skips the dry run and only builds contexts for the stored entries.
            if (contextArgs.Option == 0)
            {
                ProcessInstance pi = (ProcessInstance)mapContext.MapInstance;
                string[] existActInstIds = pi.Entries.Select(p => p.StateInstanceId).ToArray();
                //已经办理的任务     
                List<IMapStateInstance> stausEntries = pi.Entries.Where(t => !t.StateInstanceId.Equals(contextArgs.ActInstId, StringComparison.OrdinalIgnoreCase)).ToList();
                ActivityInstance currentActEntity = pi.Entries.SingleOrDefault(t => t.StateInstanceId.Equals(contextArgs.ActInstId, StringComparison.OrdinalIgnoreCase)) as ActivityInstance;
                if (currentActEntity != null)
                {
                    // 经办信息活动对象补全
                    currentActEntity.SetCustomerVariables(contextArgs.CustomerVariables);
                    SetVariables(contextArgs.Variables, pi, currentActEntity);

                    PreTransit(pi, mt => { mt.PreTransitFromIdle(pi, contextArgs.ActInstId, contextArgs.SetExtendProperties); }, existActInstIds);
                }
            }
            else if (contextArgs.Option == 1)
            {
                ProcessInstance pi = (ProcessInstance)mapContext.MapInstance;
                // Next handlers are applied only for option 1, and option 1 does not copy customer
                // variables onto the activity.
                pi.SpecifyActivityHandler = contextArgs.NextHandler;
                string[] existActInstIds = pi.Entries.Select(p => p.StateInstanceId).ToArray();
                List<IMapStateInstance> stausEntries = pi.Entries.Where(t => !t.StateInstanceId.Equals(contextArgs.ActInstId, StringComparison.OrdinalIgnoreCase)).ToList();
                IMapStateInstance currentActEntity = pi.Entries.SingleOrDefault(p => p.StateInstanceId.Equals(contextArgs.ActInstId, StringComparison.OrdinalIgnoreCase));
                if (currentActEntity != null)
                {
                    SetVariables(contextArgs.Variables, pi, currentActEntity as ActivityInstance);

                    PreTransit(pi, mt => { mt.PreJumpFromIdle(pi, contextArgs.ActInstId, contextArgs.TargetStateKey); }, existActInstIds);
                }
            }

            // The result is keyed by MapStateId; entries sharing a map state id overwrite each
            // other, the last one winning.
            Dictionary<int, ActionEventContext> dict = new Dictionary<int, ActionEventContext>();
            foreach (IMapStateInstance item in mapContext.MapInstance.Entries)
            {
                // Each entry's state context is built from the compiled map of this method's own
                // context, not the one PreTransit created; IsPreExecute is passed on from the
                // arguments.
                MapStateContext actContext = ContextCreator.CreateMapStateContext(mapContext, mapContext.CompiledMap[item.MapStateId], item, contextArgs.IsPreExecute);
                ActionEventContext actEventContext = new ActionEventContext();
                actEventContext.InitializeContext(actContext);
                dict[item.MapStateId] = actEventContext;
            }
            return dict;
        }

        /// <summary>
        /// 创建上下文
        /// </summary>
        protected virtual ProcessContext CreateProcessContext()
        {
            // PythonFuncDefines are read from the repository each time a context is created.
            return new ProcessContext(_processWrap, _bosContext) { PythonFuncDefines = this._repository.GetPythonFuncDefines(_bosContext) };
        }

        /// <summary>
        /// 预扭转
        /// </summary>
        private void PreTransit(ProcessInstance pi, Action<MapTransitor> transitAction, params string[] existActInstIds)
        {
            // The context is built directly rather than through CreateProcessContext, so a
            // subclass override does not reach dry runs; IsSpecifyActivityHandler is not set and
            // completed items are not collected.
            ProcessContext mapContext = new ProcessContext(_processWrap, _bosContext);
            mapContext.TrySetValue("KeyIsActionResultReject", pi.GetCustomerVariable("KeyIsActionResultReject"));
            mapContext.PythonFuncDefines = this._repository.GetPythonFuncDefines(_bosContext);
            MapTransitor transitor = new MapTransitor(mapContext);

            // Nothing is persisted; the transitor's effects remain only on the in-memory instance.
            transitAction(transitor);
        }

        /// <summary>
        /// 为流程实例的活动实例设置变量
        /// </summary>
        private void SetVariables(IDictionary<string, object> variables, ProcessInstance processInstance, ActivityInstance activityInstance = null)
        {
            // The reject-return marker is copied before variables are checked for null, so it
            // happens even when no variables are passed. Convert.ToBoolean treats a bool true, the
            // string "True" or a nonzero number as set.
            if (activityInstance != null && processInstance != null)
            {
                // 在上一次处理任务时，标记了【退回意见可返回对应活动节点】的活动实例信息
                object objKeyRejectReturn = activityInstance.GetCustomerVariable("KeyRejectReturn");
                // 活动标记了【退回意见可退回对应活动节点】时
                if (objKeyRejectReturn != null && Convert.ToBoolean(objKeyRejectReturn))
                {
                    // 将标记存入流程实例的自定义变量中
                    processInstance.SetCustomerVariable("KeyRejectReturnAct", activityInstance.MapStateId);
                }
            }
            if (variables == null)
            {
                return;
            }
            // Each key is tried on both the activity and the process variables; a key that both
            // accept is written to both.
            foreach (KeyValuePair<string, object> kv in variables)
            {
                bool bolSetActVariable = false;

                // 活动经办人信息传递的变量设置
                // 活动实例
                if (activityInstance == null
                    || activityInstance.VariableInstances == null
                    || activityInstance.VariableInstances.TrySetValue(kv.Key, kv.Value))
                {
                    // A missing activity or a missing variable collection counts as success, so
                    // only a present collection that rejects the key counts as a miss.
                    bolSetActVariable = true;
                }

                bool bolSetProcVariable = false;

                // 流程实例
                if (processInstance == null
                    || processInstance.VariableInstances == null
                    || processInstance.VariableInstances.TrySetValue(kv.Key, kv.Value))
                {
                    // The same rule holds on the process side, so a null process instance makes
                    // every key count as set.
                    bolSetProcVariable = true;
                }

                // 两者都找不到则抛异常
                if (!bolSetActVariable && !bolSetProcVariable && !kv.Key.EqualsIgnoreCase("KeyIsActionResultReject"))
                {
                    // Raised only when both sides rejected the key; keys handled earlier in the
                    // loop stay applied. KeyIsActionResultReject is exempt, so that flag can
                    // travel in variables without a declared variable.
                    throw new WorkflowException(ResManager.LoadKDString("设置变量失败,没找到对应的变量：key = ",
                                                                   "002524030016201",
                                                                   SubSystemType.WF)
                                                     + kv.Key);
                }
            }
        }
        /// <summary>
        /// 记录异常日志
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="key">方法</param>
        /// <param name="exp">异常</param>
        /// <param name="procInstId">流程实例ID</param>
        /// <param name="actInstId">节点实例ID</param>
        public static void LogError(Context ctx, string key, Exception exp, string procInstId, string actInstId = null)
        {
            // The whole body is wrapped so that logging can never throw into the engine's own
            // error handling.
            try
            {
                // An activity instance id, when present, is appended to the second message line; a
                // blank id adds nothing.
                string actInstInfo = "";
                if (!string.IsNullOrWhiteSpace(actInstId))
                {
                    actInstInfo = string.Format(
                                ResManager.LoadKDString(",节点实例Id:{0}",
                                "002524030016204",
                                SubSystemType.WF), actInstId);
                }

                // The first line names the operation key and the time; the second gives the data
                // center id, the process instance id and the optional activity part.
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(ResManager.LoadKDString("工作流引擎执行失败,方法:{0},时间:{1} \r\n", "002524030016207", SubSystemType.WF, new object[0]),
                    key, System.DateTime.Now.ToString(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));

                sb.AppendFormat(ResManager.LoadKDString("数据中心Id:{0},流程实例Id:{1}{2} \r\n",
                    "002524030016210",
                    SubSystemType.WF),
                    ctx.DBId,
                    procInstId,
                    actInstInfo);

                // 日志中心记录
                LoggerWithContext.Error(ctx, "WF", sb.ToString(), exp);

                // The exception text is appended only after the log-center write, which receives
                // the exception object separately; the platform log and the workflow log record
                // both get the header plus the full exception text.
                sb.Append(exp.ToString() + "\r\n");
                // 流程平台Log组件记录
                ILog log = LogFactory.GetLog(WorkflowEnvironment.Config);
                log.Error(sb.ToString());

                // The workflow log record is tagged Error and carries both ids, so it can be found
                // per process and activity instance.
                ServiceProvider.LogService.WriteLog(ctx, new WfLog(new Orm.DataEntity.DynamicObject(WfLog.WfLogItemType))
                {
                    ActInstId = actInstId,
                    ProcInstId = procInstId,
                    ClientType = ctx.ClientType,
                    Module = WorkflowModule.WfDesign,
                    LogType = LogType.Error,
                    Description = sb.ToString()
                });
            }
            catch
            {
                //由于Log的任何异常并不影响工作流引擎的运行，这里出现的异常全部屏蔽
            }
        }

        /// <summary>
        /// 记录工作流引擎日志
        /// </summary>
        private void LogWFInfo(Context ctx, string msg, string procInstId, string actInstId = null)
        {
            // Unlike LogError, a failure here is written to the log center instead of being
            // silently dropped.
            try
            {
                string actInstInfo = "";
                if (!string.IsNullOrWhiteSpace(actInstId))
                {
                    actInstInfo = string.Format(
                                ResManager.LoadKDString(",节点实例Id:{0}",
                                "002524030016204",
                                SubSystemType.WF), actInstId);
                }
                // Same two-line layout as LogError, written at Info level to the log center and as
                // an Info workflow log record, with no exception text.
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(string.Format(ResManager.LoadKDString("工作流引擎日志：{0}", "002524000007920", SubSystemType.WF, new object[0]),
                    msg));

                sb.AppendLine(string.Format(ResManager.LoadKDString("数据中心Id:{0},流程实例Id:{1}{2}", "002524000007921", SubSystemType.WF, new object[0]),
                    ctx.DBId,
                    procInstId,
                    actInstInfo));
                LoggerWithContext.Info(ctx, "WF", sb.ToString());

                ServiceProvider.LogService.WriteLog(ctx, new WfLog(new Orm.DataEntity.DynamicObject(WfLog.WfLogItemType))
                {
                    ActInstId = actInstId,
                    ProcInstId = procInstId,
                    ClientType = ctx.ClientType,
                    Module = WorkflowModule.WfDesign,
                    LogType = LogType.Info,
                    Description = sb.ToString()
                });

            }
            catch (Exception e)
            {
                LoggerWithContext.Error(ctx, "WF", "工作流引擎记录日志异常", e);
            }
        }

        /// <summary>
        /// 记录异常日志，并更改流程状态
        /// </summary>
        private void LogProcessException(ProcessInstance pi, Exception ex)
        {
            try
            {
                // With a null instance there is nothing to update, so the method does nothing.
                if (pi != null)
                {
                    pi.Result = MapResult.Failed;
                    if (ex != null)
                    {
                        // Earlier copies of the same message are removed before appending, so a
                        // repeated failure appears once, at the end: FailureOutInfo "X\r\nY" with
                        // message "X" becomes "Y", then "Y\r\nX".
                        if (!string.IsNullOrEmpty(pi.FailureOutInfo) && pi.FailureOutInfo.Contains(ex.Message))
                        {
                            pi.FailureOutInfo = pi.FailureOutInfo.Replace(ex.Message + "\r\n", "").Replace(ex.Message, "");
                        }
                        if (!string.IsNullOrEmpty(pi.FailureMessage) && pi.FailureMessage.Contains(ex.ToString()))
                        {
                            pi.FailureMessage = pi.FailureMessage.Replace(ex.ToString() + "\r\n", "").Replace(ex.ToString(), "");
                        }
                        // Trim drops the leading line break when the field was empty, so a first
                        // failure is stored as just its message.
                        pi.FailureOutInfo = (pi.FailureOutInfo + "\r\n" + ex.Message).Trim();
                        pi.FailureMessage = (pi.FailureMessage + "\r\n" + ex.ToString()).Trim();
                    }
                    // Persists the Failed result together with both failure texts.
                    _repository.UpdateProcessException(pi);
                }
            }
            catch (Exception inEx)
            {
                // A failure while saving is logged under the start-operation key, whichever
                // operation called this method.
                LogError(_bosContext,
                        ResManager.LoadKDString("发起",
                        "002524030016180",
                        SubSystemType.WF),
                        inEx,
                        pi.MapInstanceId);
            }
        }

        /// <summary>
        /// 保存多人审批信息
        /// </summary>
        private void SaveMultiApproval(ProcessInstance pi, string activityInstanceId)
        {
            // Activities are indexed by ActivityId for the repository calls; a repeated id keeps
            // the last activity.
            Dictionary<int, Activity> dictActivity = new Dictionary<int, Activity>();
            foreach (var item in this._processWrap.Process.Activities)
            {
                dictActivity[item.ActivityId] = item;
            }

            // 看下当前结果中有没有退回节点的信息
            string[] rejectActInstIds = this._repository.GetRejectReturnActInstIds(pi.MapInstanceId);

            // The reject-return instance ids fetched above decide which back paths count in
            // GetMaxBackInstIds.
            int maxActId = 0; //排除驳回的最大节点Id
            string currentActInstId = activityInstanceId;
            // Completed items are walked in order, so currentActInstId and maxActId end with the
            // values of the last completed ActivityInstance; with none, they stay the passed id
            // and 0.
            foreach (IMapStateInstance mistateinstance in pi.CompletedItems)
            {
                ActivityInstance actInstance = mistateinstance as ActivityInstance;
                if (actInstance != null)
                {
                    // 正常流转：一条路径，节点N直线下去
                    currentActInstId = actInstance.StateInstanceId;
                    maxActId = actInstance.MapStateId;

                    // 驳回场景，直线流程：1-2-3-4，当前处理任务节点为4，转一步跳转，跳回节点2
                    //  1      2         4
                    // ab:1,bc:1,ba:1,c
                    // 在跳转节点为2，执行的是1，那么4，3两个节点都成了已办，记录中，又多出了1-2,1-3的两条路径
                    // 再处理节点2的任务时，退回的审批信息中不存在路径3-2
                    string backInstIds = actInstance.BackActivityInstanceIds;
                    if (!string.IsNullOrWhiteSpace(backInstIds))
                    {
                        // Back ids are split on ":1," and reduced to the path after the last
                        // non-rejected step; "a:0,b:1,c:0,d:1,e" with c a reject instance gives
                        // "a:0,b,c:0,d,e".
                        var lastFlowids = backInstIds.Split(new string[] { ":1," }, StringSplitOptions.None);
                        string max = GetMaxBackInstIds(lastFlowids, rejectActInstIds);

                        string[] arrRepair = max.Split(new char[] { ',' });
                        foreach (string item in arrRepair)
                        {
                            if (!string.IsNullOrWhiteSpace(item))
                            {
                                string[] arr1 = item.Split(new char[] { ':' });
                                if (arr1.Length >= 2)
                                {
                                    // Tokens marked 1 are skipped, as are tokens without a colon.
                                    // In the example, "a:0" and "c:0" each lead to an
                                    // UpdateMultiApproval call with that id and the list {0},
                                    // while "b", "d" and "e" are skipped.
                                    if (arr1[1] == "1")
                                    {
                                        continue;
                                    }
                                    activityInstanceId = arr1[0];

                                    // Convert.ToInt32 throws if the part after the colon is not an
                                    // integer; the parameter activityInstanceId is overwritten
                                    // only for these calls, and the final update uses
                                    // currentActInstId.
                                    List<int> listActIds = new List<int>() { Convert.ToInt32(arr1[1]) };
                                    List<int> listStatusActIds = new List<int> { actInstance.MapStateId };

                                    this._repository.UpdateMultiApproval(pi, activityInstanceId, dictActivity, listActIds, listStatusActIds);
                                }
                            }
                        }
                    }
                }
            }

            // 可能存在异常终止活动实例（提前终止、活动异常）。
            List<int> exceptionActIds = new List<int>() { maxActId };

            // 最大节点是外层，获取当前状态内层信息
            List<int> listStatusActIds1 = new List<int>();
            // Entries whose last back path mentions the last completed node are collected, so the
            // final UpdateMultiApproval call can mark their state.
            foreach (IMapStateInstance item in pi.Entries) // 待处理的节点实例
            {
                ActivityInstance actInstance = item as ActivityInstance;
                if (actInstance != null)
                {
                    string backInstIds = actInstance.BackActivityInstanceIds;
                    if (!string.IsNullOrWhiteSpace(backInstIds))
                    {
                        // 数据格式为（aID1:0,aID2:0...aid:1,），按顺序保存此次处理正序的各节点Id（包括退回的节点Id）和选择的路径状态（0 不走 1 走）
                        // “aID2:0...”这部分数据格式会非常多，取最后的 “aid:1”
                        string[] arr = backInstIds.Split(new string[] { ":1," }, StringSplitOptions.None);
                        if (arr.Length == 0)
                        {
                            continue;
                        }
                        // Only the segment after the last ":1," is inspected; "x:0,y:1,z" gives
                        // "z".
                        string lastBackInstIds = arr[arr.Length - 1];
                        foreach (int exceptionActId in exceptionActIds)
                        {
                            // exceptionActIds holds only maxActId. When it is 1, an entry
                            // qualifies only if its back string ends with ":1,", leaving an empty
                            // last segment; "x:0,y:1," splits into "x:0,y" and "".
                            if (exceptionActId == 1)
                            {
                                // 如果是（:1,）表明是开始节点，视为最大节点中包含1的场景
                                if (!string.IsNullOrWhiteSpace(lastBackInstIds))
                                {
                                    continue;
                                }
                                listStatusActIds1.Add(item.MapStateId);
                                break;
                            }
                            // Otherwise an entry qualifies when its last segment contains ":N,";
                            // for maxActId 7, "q:7,r" contains ":7," and qualifies.
                            string str = string.Format(":{0},", exceptionActId);
                            if (lastBackInstIds.Contains(str))
                            {
                                listStatusActIds1.Add(item.MapStateId);
                                break;
                            }
                        }
                    }
                }
            }
            // 正常流转情况下，从当前步到目标节点（可能是流程开始节点或已办节点），一条路径上的状态都是已处理
            _repository.UpdateMultiApproval(pi, currentActInstId, dictActivity, exceptionActIds, listStatusActIds1);

            #region 审批人员名称
            
            // 删除之前的审批人员名称，重新赋值
            object objFormId;
            // Form id and key value are read from the instance's members; when a member comes back
            // null, Convert.ToString yields an empty string. Names are refreshed only after every
            // approval update above has been made.
            pi.TryGetMember("FormId", out objFormId);
            object objKeyValue;
            pi.TryGetMember("KeyValue", out objKeyValue);
            // 更新审批人员姓名信息
            this._repository.UpdateMultiApprovalReceiverNames(this._bosContext, Convert.ToString(objFormId), Convert.ToString(objKeyValue), pi.MapInstanceId);
            #endregion
        }
    }
}
