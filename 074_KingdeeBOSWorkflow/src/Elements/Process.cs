/*
 * Models a workflow process as a graph of activities joined by lines, with process variables, and
 * validates that graph on request. The constructor builds the collections. InitDefault or EndInit
 * then finds or creates the start activity, and deserialization links the children back to their
 * parents. For testing, SearchForwardNode grows a tree of ProcessTreeNode objects from the start
 * activity along outgoing lines, and drops any line that would return to an activity already on
 * its route, so each leaf ends one loop-free route. Each route is copied into a chain and rebuilt
 * as its own single-route Process, with line conditions turned into rule actions on the activity
 * before them.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Util;

namespace Kingdee.BOS.Workflow.Elements
{
    /// <summary>
    /// 流程
    /// </summary>
    [Serializable]
    [PropertyForm("WF_D_Process")]
    [DataEntityType]
    public partial class Process : WorkflowElement, ISupportInitialize
    {
        /// <summary>
        /// 是否存在后置关联关系
        /// </summary>
        [NonSerialized, XmlIgnore]
        private bool _hasPostRelation;
        /// <summary>
        /// Backing fields for the collection properties; InitElement assigns through the
        /// properties, so creating a Process raises one change notification per collection.
        /// </summary>
        private ActivityCollection _Activities;
        private LineCollection _Lines;
        private VariableCollection _Variables;
        /// <summary>
        /// Collections are built here, so a new Process has non-null Activities, Lines and
        /// Variables until a setter replaces them.
        /// </summary>
        public Process()
        {
            //流程初始化集合属性
            //外层元素进行初始化时传递自身引用给内存元素的Parent属性
            InitElement();
        }        
        /// <summary>
        /// 初始化元素
        /// </summary>
        protected virtual void InitElement()
        {
            // Activities and Lines receive this process as constructor argument; the variable
            // collection is built without one.
            Activities = new ActivityCollection(this);
            Lines = new LineCollection(this);
            Variables = new VariableCollection();
        }

        /// <summary>
        /// 流程摘要
        /// </summary>
        [ComplexProperty]
        public InArgument<string> Summary { get; set; }

        /// <summary>
        /// 节点集合
        /// </summary>
        [CollectionProperty]        
        public ActivityCollection Activities 
        {
            get
            {
                return this._Activities;
            }
            set
            {
                // Assigning the same instance is ignored and raises no notification; any other
                // value, null included, replaces the collection and raises PropertyChanged for
                // Activities.
                if (value == this._Activities) return;
                this._Activities = value;
                RaisePropertyChanged("Activities");
            }
        }

        /// <summary>
        /// 连接线集合
        /// </summary>
        [CollectionProperty]
        public LineCollection Lines 
        {
            get
            {
                return this._Lines;
            }
            set
            {
                // Same rule as the Activities setter, for Lines.
                if (value == this._Lines) return;
                this._Lines = value;
                RaisePropertyChanged("Lines");
            }
        }

        /// <summary>
        /// 变量集合
        /// </summary>
        [CollectionProperty]
        public VariableCollection Variables
        {
            get
            {
                return this._Variables;
            }
            set
            {
                // Same rule as the Activities setter, for Variables.
                if (value == this._Variables) return;
                this._Variables = value;
                RaisePropertyChanged("Variables");
            }
        }

        /// <summary>
        /// 流程类型
        /// </summary>
        public virtual string ProcessType
        {
            get
            {
                // Fixed tag for a plain process; the property is virtual, so a derived process can
                // report another type.
                return "Workflow";
            }
        }

        /// <summary>
        /// 流程id
        /// </summary>
        public string ProcessId { get; set; }

        /// <summary>
        /// 开始节点
        /// </summary>
        public virtual StartActivity StartActivity { get; protected set; }

        /// <summary>
        /// 流转标志
        /// </summary>
        [SimpleProperty]
        public bool CanHideLinesVisible { get; set; }

        /// <summary>
        /// 是否允许自定义ID
        /// </summary>
        [SimpleProperty]
        public bool CanDefineIdVisible { get; set; }

        /// <summary>
        /// 是否允许审批人为空，无审批人自动审批
        /// </summary>
        [SimpleProperty]
        public bool MultiPeopleAutoExecute { get; set; }

        /// <summary>
        /// 是否允许对方为空，按原定规则执行
        /// </summary>
        [SimpleProperty]
        public bool AutoExecuteOperation { get; set; }

        /// <summary>
        /// 是否允许对方不为空且已审批过，自动审批
        /// </summary>
        [SimpleProperty]
        public bool AutoExecute { get; set; }

        /// <summary>
        /// 是否允许非相邻人重复审批，自动审批
        /// </summary>
        [SimpleProperty]
        public bool AutoExecuteNonneighbour { get; set; }

        /// <summary>
        /// 是否允许提交人重复审批，自动审批
        /// </summary>
        [SimpleProperty]
        public bool AutoExecuteSponsor { get; set; }

        /// <summary>
        /// 流程的设计器版本
        /// </summary>
        [SimpleProperty]
        public int FlowDesignerVersion { get; set; }

        /// <summary>
        /// 将活动插入流程
        /// </summary>
        public NativeActivity InsertActivity(string displayName, int localeId)
        {
            // Delegates to the generic InsertActivity with NativeActivity as the element type.
            return this.InsertActivity<NativeActivity>(displayName, localeId);
        }

        /// <summary>
        /// 将连接线插入流程
        /// </summary>
        public Line InsertLine(Activity source, Activity target, LocaleValue displayName = null, RuleExpression condition = null)
        {
            // Delegates to the generic InsertLine with Line as the element type, passing the
            // optional name and condition through.
            return this.InsertLine<Line>(source, target, displayName, condition);
        }

        /// <summary>
        /// 克隆指定节点
        /// </summary>
        public Activity CloneActivity(Activity act)
        {
            // The clone's id and names are worked out from the activities already in this process
            // before the clone is added, so the sequencer never sees the clone itself.
            Activity cloneAct = act.Clone<Activity>();
            //节点名自动增加序号
            cloneAct.ActivityId = NamingSequencer.NextSequence<Activity>(this.Activities, k => k.ActivityId, CONST.SEQ_DEFAULT_ACTIVITY_ID);
            // Each language's display name is renamed separately, against the names the existing
            // activities have in that same language.
            foreach (var langItem in cloneAct.DisplayName)
            {
                cloneAct.DisplayName[langItem.Key] = NamingSequencer.NextNaming(Activities, k => k.DisplayName[langItem.Key], langItem.Value);
            }
            this.Activities.Add(cloneAct);
            return cloneAct;
        }

        /// <summary>
        /// 转换为可测试元素
        /// </summary>
        /// <returns></returns>
        public List<Process> CreateTestElement()
        {
            // The test elements are the single-route processes built by
            // CreateAllSingleLineProcess.
            List<Process> testProcess = this.CreateAllSingleLineProcess();
            return testProcess;
        }

        /// <summary>
        /// 生成工作流预测用流程
        /// </summary>
        /// <returns></returns>
        public Process CreateWorkflowPredictionProcess()
        {
            // Works on a clone, so this process keeps its own activities and only the copy has
            // them swapped for test elements.
            Process process = this.Clone<Process>(); //原流程的副本
            // ToList materializes the test elements before Clear; a lazy query would read the
            // collection only after it had been emptied.
            List<NativeActivity> activities = process.Activities.Cast<Activity>().Select(act => act.CreateTestElement()).ToList();
            process.Activities.Clear();
            process.Activities.AddRange(activities);
            return process;
        }

        /// <summary>
        /// 创建所有从开始节点到结束节点的单一线路
        /// </summary>
        /// <returns></returns>
        public List<Process> CreateAllSingleLineProcess()
        {
            List<Process> testProcess = new List<Process>();
            // Needs StartActivity to be set first, for example by InitDefault or EndInit; a null
            // start throws here.
            int startId = this.StartActivity.ActivityId;

            ProcessTreeNode startNode = new ProcessTreeNode(startId);
            //生成以开始节点为根的生成树，其中树的每一个节点的后续节点为从这个节点能到达的节点
            SearchForwardNode(startNode);

            //从生成树中寻找开始节点到结束节点的流程路线
            List<ProcessTreeNode> lastNodes = new List<ProcessTreeNode>();
            // Leaves are gathered depth-first, with children in the order their lines appear in
            // Lines.
            SearchLastNodes(startNode, ref lastNodes);
            foreach (var lastNode in lastNodes)
            {
                // Each leaf is turned into its own chain copy, so building one test process does
                // not change the shared tree.
                ProcessTreeNode loop = this.ReverseProcessTreeNode(lastNode);
                Process loopChild = this.CreateTestProcess(loop);
                // Null comes back when the start activity has no usable outgoing line, so such a
                // process produces an empty list.
                if (loopChild != null)
                {
                    testProcess.Add(loopChild);
                }
            }
            return testProcess;
        }

        /// <summary>
        /// 生成一条流程链路
        /// </summary>
        /// <returns></returns>
        public ProcessTreeNode BuildProcessRouteTree()
        {
            // Builds the same tree as CreateAllSingleLineProcess, but returns the whole tree
            // rather than splitting it into routes.
            int startId = this.StartActivity.ActivityId;
            ProcessTreeNode startNode = new ProcessTreeNode(startId);
            SearchForwardNode(startNode);
            return startNode;
        }

        /// <summary>
        /// 验证流程自身是否有问题
        /// </summary>
        /// <param name="stream"></param>
        private void ValidateProcessStructure(ValidationStream stream)
        {
            // A count of zero or one fails, so a process that holds only its start activity is
            // reported as having no node.
            if (this.Activities.Count <= 1)
            {
                stream.Append(this, ResManager.LoadKDString("流程", "002534030023920",SubSystemType.WF), ResManager.LoadKDString("流程中必须存在一个节点", "002534030023921", SubSystemType.WF));
            }
            // Names are compared by DisplayName.ToString(), and each repeated name produces one
            // message.
            var repeatedName = from p in Activities
                               group p by p.DisplayName.ToString() into j
                               where j.Count() > 1
                               select j.Key;
            foreach (var nam in repeatedName)
            {
                stream.Append(this, ResManager.LoadKDString("节点名称", "002534030017104", SubSystemType.WF), string.Format(ResManager.LoadKDString("节点名称“{0}”重复", "002534030023922", SubSystemType.WF), nam));
            }

            // True when any two activities share an ActivityId.
            bool containsRepeated = Activities.GroupBy(act => act.ActivityId).Any(g => g.Count() > 1);

            // Pairs every activity with every line and passes if some line starts at activity id
            // 1, so this check treats id 1 as the start activity.
            bool startExisted = Activities.SelectMany(act => Lines, (act, li) => new { act, li })
                .Where(a => a.act.ActivityId == 1 && a.act.ActivityId == a.li.SourceId)
                .Select(a => a.li).Any();
            // Counts distinct activities that are the target of at least one line. The check
            // passes only at exactly Count - 1: for example, 4 activities with lines into 3
            // different ones pass.
            var preCounts = Activities.SelectMany(act => Lines, (act, li) => new { act, li }).Where(a => a.li.TargetId == a.act.ActivityId)
              .Select(a => a.act).Distinct().Count();
            bool lastExisted = preCounts == this.Activities.Count - 1;
            // A line fails when its source or target id matches no activity; a null TargetId
            // matches none, so it fails as well.
            bool notExisted = Lines.Any(li => Activities.FirstOrDefault(act => act.ActivityId == li.SourceId) == null
                    || Activities.FirstOrDefault(act => act.ActivityId == li.TargetId) == null);
            // Lines with the same source and target pair are duplicates; lines with a null
            // SourceId are left out of this check.
            bool repeatedLine = Lines.Where(li => li.SourceId != null).GroupBy(li => new { li.SourceId, li.TargetId })
                .Any(g => g.Count() > 1);
            // Structural messages are appended in this fixed order, after the name checks.
            if (!startExisted)
            {
                stream.Append(this, ResManager.LoadKDString("开始节点", "002534030023914", SubSystemType.WF), ResManager.LoadKDString("开始节点必须有一条连出线", "002534030023923", SubSystemType.WF));
            }
            if (containsRepeated)
            {
                stream.Append(this, ResManager.LoadKDString("节点", "002534030023924", SubSystemType.WF), ResManager.LoadKDString("有重复的节点ID", "002534030023925", SubSystemType.WF));
            }
            if(!lastExisted)
            {
                stream.Append(this, ResManager.LoadKDString("节点", "002534030023924", SubSystemType.WF), ResManager.LoadKDString("所有节点都必须有连入线", "002534030023926", SubSystemType.WF));
            }
            if (notExisted)
            {
                stream.Append(this, ResManager.LoadKDString("连接线", "002534030023927", SubSystemType.WF), ResManager.LoadKDString("有无效的连接线", "002534030023928", SubSystemType.WF));
            }
            if (repeatedLine)
            {
                stream.Append(this, ResManager.LoadKDString("连接线", "002534030023927", SubSystemType.WF), ResManager.LoadKDString("两个节点间不能有两条连接线", "002534030023929", SubSystemType.WF));
            }
        }
        /// <summary>
        /// 获取是否存在后置关联关系
        /// </summary>
        /// <returns>后置关联关系</returns>
        public bool GetHasPostRelation()
        {
            // The field is excluded from binary and XML serialization, so a deserialized process
            // reads false until SetHasPostRelation is called.
            return this._hasPostRelation;
        }

        /// <summary>
        /// 设置是否存在后置关联关系
        /// </summary>
        /// <param name="value">后置关联关系</param>
        public void SetHasPostRelation(bool value)
        {
            this._hasPostRelation = value;
        }

        /// <summary>
        /// 流程验证
        /// </summary>
        /// <param name="stream"></param>
        public override void Validate(ValidationStream stream)
        {
            // Base checks run first, so their messages come before the process's own.
            base.Validate(stream);
            // A missing start activity is reported, but validation goes on.
            if (this.StartActivity == null)
            {
                stream.Append(this, ResManager.LoadKDString("开始节点", "002534030023914", SubSystemType.WF), ResManager.LoadKDString("流程缺少开始节点", "002534030023930", SubSystemType.WF));
            }
            // Sub-elements and structure are checked only when the stream asks for them; the
            // structure check runs last, after each activity and line has validated itself.
            if (stream.IncludeSubElements)
            {
                // A null collection is reported instead of being iterated.
                if (this.Activities == null)
                {
                    stream.Append(this, ResManager.LoadKDString("节点集合", "002534030023931", SubSystemType.WF), ResManager.LoadKDString("未分配的节点集合", "002534030023932", SubSystemType.WF));
                }
                else
                {
                    foreach (Activity act in this.Activities)
                    {
                        act.Validate(stream);
                    }
                }
                if (this.Lines == null)
                {
                    stream.Append(this, ResManager.LoadKDString("连接线集合", "002534030023933", SubSystemType.WF), ResManager.LoadKDString("未分配的连接线集合", "002534030023934", SubSystemType.WF));
                }
                else
                {
                    foreach (Line li in this.Lines)
                    {
                        li.Validate(stream);
                    }
                }

                //验证流程的整体结构，如开始节点是否有连出线，是否有环路等
                this.ValidateProcessStructure(stream);
            }
        }
        /// <summary>
        /// 复制属性 处理 排除ID
        /// </summary>
        /// <param name="consultElement"></param>
        public override void Assign(WorkflowElement consultElement)
        {
            // Only ProcessId and Variables are taken from the source. The Variables collection is
            // assigned by reference, so both processes then hold the same collection.
            Process process = consultElement as Process;
            this.ProcessId = process.ProcessId;
            this.Variables = process.Variables;
        }
        /// <summary>
        /// 初始化流程
        /// </summary>
        public override void InitDefault()
        {
            // Base defaults run before the start activity is set up.
            base.InitDefault();
            //设置默认变量值
            this.InitStartActivity();
            // The start activity is found or created first, then given its own defaults.
            this.StartActivity.InitDefault();
            // The three entry-form variables, all OnlyVisible, link the process to the form it
            // started from: its id, its name and its internal key.
            var FormId = new TextVariable()
            {
                Name = "FormId",
                ControlLevel = VarCtlLevel.OnlyVisible,
                DisplayName = MultiLangUtil.LoadUseLanguageValue(this.BOSContext, "入口单据", "002534030017110", SubSystemType.WF),
                Description = MultiLangUtil.LoadUseLanguageValue(this.BOSContext, "记录入口单据的单据编码，建立流程与单据的关联关系。", "002534030023935", SubSystemType.WF)
            };
            var FormName = new TextVariable()
            {
                Name = "FormName",
                ControlLevel = VarCtlLevel.OnlyVisible,
                DisplayName = MultiLangUtil.LoadUseLanguageValue(this.BOSContext, "入口单据名称", "002534030023936", SubSystemType.WF),
                Description = MultiLangUtil.LoadUseLanguageValue(this.BOSContext, "记录入口单据的单据名称，建立流程与单据的关联关系。", "002534030023937", SubSystemType.WF)
            };
            var KeyValue = new TextVariable()
            {
                Name = "KeyValue",
                DisplayName = MultiLangUtil.LoadUseLanguageValue(this.BOSContext, "入口单据编码", "002534030023938", SubSystemType.WF),
                ControlLevel = VarCtlLevel.OnlyVisible,
                Description = MultiLangUtil.LoadUseLanguageValue(this.BOSContext, "记录入口单据的单据内码，建立流程与单据的关联关系。", "002534030023939", SubSystemType.WF)
            };
            // Variables are added in a fixed order: FormId, FormName, KeyValue, then the three
            // target variables.
            this.Variables.Add(FormId);
            this.Variables.Add(FormName);
            this.Variables.Add(KeyValue);

            // TargetFormId and TargetKeyValue use VarCtlLevel.Full and have no description, unlike
            // TargetFormName, which is OnlyVisible.
            var TargetFormId = new TextVariable()
            {
                Name = "TargetFormId",
                DisplayName = MultiLangUtil.LoadUseLanguageValue(this.BOSContext, "目标单据", "002534030023940", SubSystemType.WF),
                ControlLevel = VarCtlLevel.Full,

            };
            var TargetFormName = new TextVariable()
            {
                Name = "TargetFormName",
                ControlLevel = VarCtlLevel.OnlyVisible,
                DisplayName = MultiLangUtil.LoadUseLanguageValue(BOSContext, "目标单据名称", "002534000001834", SubSystemType.WF),
                Description = MultiLangUtil.LoadUseLanguageValue(BOSContext, "记录目标单据的单据名称，建立流程与单据的关联关系。", "002534000001833", SubSystemType.WF)
            };
            var TargetKeyValue = new TextVariable()
            {
                Name = "TargetKeyValue",
                DisplayName = MultiLangUtil.LoadUseLanguageValue(this.BOSContext, "目标单据编码", "002534030023941", SubSystemType.WF),
                ControlLevel = VarCtlLevel.Full,

            };
            this.Variables.Add(TargetFormId);
            this.Variables.Add(TargetFormName);
            this.Variables.Add(TargetKeyValue);
        }
        /// <summary>
        /// 初始化开始节点
        /// </summary>
        protected virtual void InitStartActivity()
        {
            // The first StartActivity in Activities is used. One is created and added only when
            // none exists, so repeated calls do not add a second.
            this.StartActivity = Activities.FirstOrDefault(t => t is StartActivity) as StartActivity;
            if (this.StartActivity == null)
            {
                this.StartActivity = new StartActivity();
                Activities.Add(this.StartActivity);
            }
        }

        /// <summary>
        /// 当内存元素序列化恢复后
        /// OnDeserialized方法的执行时机是在反射调用构造函数后，能确保内存元素的各个属性都被填充
        /// 内存元素的各个属性只有在OnDeserialized方法中被调用，它的Parent属性才能被填充
        /// </summary>
        /// <param name="context"></param>
        [OnDeserialized()]
        private void OnDeserialized(StreamingContext context)
        {
            // Parents are relinked only when Activities was restored, and Lines are relinked under
            // that same condition.
            if (Activities != null)
            {
                Activities.ApplyParent();
                Lines.ApplyParent();
            }
        }

        /// <summary>
        /// 从指定节点出发能够顺着连接线到达的节点
        /// </summary>
        /// <param name="startNode"></param>
        private void SearchForwardNode(ProcessTreeNode startNode)
        {
            // Children are collected first and expanded after the loop, so every direct child of
            // this node exists before any grandchild is built.
            List<ProcessTreeNode> subsequentNodes = new List<ProcessTreeNode>();
            // Outgoing lines of this node in Lines order; a line with a null TargetId is skipped
            // below.
            List<Line> lines = this.Lines.Where(p => p.SourceId == startNode.ActivityId).ToList();
            foreach (var line in lines)
            {
                if (line.TargetId != null)
                {
                    //如果这条路线上有环路，则停止探索
                    int nextNodeId = line.TargetId.Value;
                    var ptn = startNode;
                    bool hasLoop = false;
                    while (ptn != null)
                    {
                        if (ptn.ActivityId == nextNodeId)
                        {
                            hasLoop = true;
                            break;
                        }
                        ptn = ptn.Parent;
                    }
                    if (!hasLoop)
                    {
                        // The child records the line that reached it; that line is later copied
                        // into the test process.
                        ProcessTreeNode subsequentNode = new ProcessTreeNode(nextNodeId, startNode, line);
                        startNode.Children.Add(subsequentNode);
                        if (nextNodeId != startNode.ActivityId)
                        {
                            subsequentNodes.Add(subsequentNode);
                        }
                    }
                }
            }
            foreach (ProcessTreeNode subsequentNode in subsequentNodes)
            {
                // Recursion depth is bounded by the number of distinct activities, since no route
                // repeats one.
                this.SearchForwardNode(subsequentNode);
            }
        }

        /// <summary>
        /// 在以开始节点为根向前推进产生的树（流程树）中查找所有没有子节点的节点
        /// </summary>
        /// <param name="startNode">流程树中的起始节点</param>
        /// <param name="lastNodes">流程树中的没有子节点的节点集合</param>
        private void SearchLastNodes(ProcessTreeNode startNode, ref List<ProcessTreeNode> lastNodes)
        {
            // A node with no children is a leaf; the root itself is a leaf when the start has no
            // usable line.
            if (startNode.Children.Count == 0)
            {
                lastNodes.Add(startNode);
                return;
            }
            foreach (ProcessTreeNode childNode in startNode.Children)
            {
                this.SearchLastNodes(childNode, ref lastNodes);
            }
        }

        /// <summary>
        /// 从流程树中的指定没有子节点的节点开始，沿其父节点方向进行反方向拷贝
        /// </summary>
        /// <param name="lastNode">流程树中的起始叶子节点，以此节点拷贝，构成流程树的一条路径一个工作流</param>
        /// <returns>从开始节点到结束节点的流程链值拷贝</returns>
        private ProcessTreeNode ReverseProcessTreeNode(ProcessTreeNode lastNode)
        {
            // Copies the leaf, then each ancestor up to the root, and links each copy as the only
            // child of the next. The result is a chain from a copy of the root to a copy of the
            // leaf, with the original tree left untouched. Each copy keeps its original's
            // ActivityId and ParentToMe line.
            ProcessTreeNode childNode = new ProcessTreeNode(lastNode.ActivityId, null, lastNode.ParentToMe);
            for (ProcessTreeNode parentNode = lastNode.Parent; parentNode != null; parentNode = parentNode.Parent)
            {
                ProcessTreeNode loopCopy = new ProcessTreeNode(parentNode.ActivityId, null, parentNode.ParentToMe);
                childNode.Parent = loopCopy;
                loopCopy.Children.Add(childNode);
                childNode = loopCopy;
            }
            // The returned node is the root copy, whose Parent is null.
            return childNode;
        }

        /// <summary>
        /// 根据流程树中的元素生成对应的流程
        /// </summary>
        /// <param name="startNode">流程树中的起始节点</param>
        /// <returns>从开始节点到结束节点的流程</returns>
        private Process CreateTestProcess(ProcessTreeNode startNode)
        {
            // A root with no children means the route holds only the start activity, so no test
            // process is made.
            if (startNode.Children.Count == 0)
            {
                return null;
            }
            // Virtual, so a derived process type can supply its own blank process.
            Process processTest = this.CreateBlankTestProcess();
            this.CopyPropertyToTestElement(startNode, processTest);
            return processTest;
        }

        /// <summary>
        /// 创建空的测试元素
        /// </summary>
        /// <returns></returns>
        protected virtual Process CreateBlankTestProcess()
        {
            // The constructor has already made the collections; Activities is then replaced by one
            // built from the new StartActivity and processTest.
            Process processTest = new Process();
            processTest.StartActivity = new StartActivity();
            processTest.Activities = new ActivityCollection(processTest.StartActivity, processTest);
            return processTest;
        }

        /// <summary>
        /// 将流程树中的原始节点复制到流程测试元素中
        /// </summary>
        /// <param name="startNode"></param>
        /// <param name="processTest"></param>
        private void CopyPropertyToTestElement(ProcessTreeNode startNode, Process processTest)
        {
            //复制流程属性
            processTest.CanHideLinesVisible = this.CanHideLinesVisible;
            // Only CanHideLinesVisible, ProcessId and the variables are carried over; the
            // auto-execute flags and Summary are not.
            processTest.ProcessId = this.ProcessId;
            processTest.Variables.AddRange(this.Variables);

            //复制开始节点信息
            processTest.StartActivity.ActivityId = startNode.ActivityId;

            // Ids already placed in the test process; meeting one again stops the copy.
            List<int> nodes = new List<int>();
            nodes.Add(processTest.StartActivity.ActivityId);
            // targetActivity is always the last activity placed in processTest, starting with its
            // new StartActivity, and serves as the source for the next copied line.
            Activity targetActivity = processTest.StartActivity;
            // The chain has at most one child per node, so Children[0] is the only way forward.
            ProcessTreeNode nextNode = startNode.Children[0];
            // The original activity is looked up by id; if no activity matches, testAct is null
            // and the loop ends with the route built so far.
            Activity testAct = this.Activities.FirstOrDefault(item => item.ActivityId == nextNode.ActivityId);
            while (testAct != null)
            {
                // A repeated id ends the method early, leaving processTest with the part already
                // copied.
                if (nodes.Contains(testAct.ActivityId))
                {
                    //有环路
                    return;
                }
                else
                {
                    nodes.Add(testAct.ActivityId);
                }
                //复制连接线到目标节点
                this.CopyLineToTargetActivity(nextNode, processTest, targetActivity, ref testAct);

                // After the call, testAct holds the activity just added to processTest, not the
                // original, so rule actions for the next line are attached inside the test
                // process.
                targetActivity = testAct;                               //转移节点指针
                // No child left means the route's last activity has been copied.
                if (nextNode.Children.Count == 0)                       //已无叶子节点，结束循环
                {
                    nextNode = null;
                    testAct = null;
                }
                else                                                    //还有叶子节点，则继续循环，直到没有叶子节点
                {
                    nextNode = nextNode.Children[0];
                    testAct = this.Activities.FirstOrDefault(item => item.ActivityId == nextNode.ActivityId);
                }
            }
        }

        /// <summary>
        /// 复制连接线到节点
        /// </summary>
        /// <param name="nextNode">生成树中的目标节点</param>
        /// <param name="processTest">复制过程中的测试流程用元素</param>
        /// <param name="sourceActivity">当前节点</param>
        /// <param name="targetActivity">下一节点</param>
        private void CopyLineToTargetActivity(ProcessTreeNode nextNode, Process processTest, Activity sourceActivity, ref Activity targetActivity)
        {
            // The tree node's incoming line; it is set here, because every non-root node in the
            // chain was built with the line that reached it.
            Line line = nextNode.ParentToMe;                                      //生成树中的前置连接线
            // Only a line with a non-blank compiled condition becomes a rule action; lines without
            // a condition are copied with no action.
            if (line.TransitionCondition != null && !string.IsNullOrWhiteSpace(line.TransitionCondition.CompiledExpression))
            {
                // The action is named after the source and target display names, with the target
                // name taken from the original activity before it is replaced.
                WFTest.WFTestRuleAction triggerAct = new WFTest.WFTestRuleAction()
                {
                    //创建规则脚本的规则 - 用于模拟单线路流程中的规则
                    DisplayName = new LocaleValue(string.Format(ResManager.LoadKDString("'{0}' -> '{1}'的连线", "002534030023942", SubSystemType.WF), sourceActivity.DisplayName.ToString(), targetActivity.DisplayName.ToString())),
                    Description = line.DisplayName,
                    RuleCondition = line.TransitionCondition,
                };
                // The new ActionEventId is one more than the last event's id, or 1 when there are
                // no events; for example, events with ids 1 and 3 give 4.
                if (sourceActivity.ActionEvents.Count == 0)
                {
                    triggerAct.ActionEventId = 1;
                }
                else
                {
                    triggerAct.ActionEventId = sourceActivity.ActionEvents[sourceActivity.ActionEvents.Count - 1].ActionEventId + 1;
                }
                // The source is the test process's StartActivity or an activity added to it
                // earlier, so the original activities get no new events.
                sourceActivity.ActionEvents.Add(triggerAct);       //将规则加到上一个节点的动作事件集合中
            }

            // The line and the target are each added as the element returned by their
            // CreateTestElement.
            Line testLine = line.CreateTestElement();
            processTest.Lines.Add(testLine);

            Activity nextAct = targetActivity.CreateTestElement();
            processTest.Activities.Add(nextAct);
            // The ref parameter is updated so the caller continues from the activity that was
            // added.
            targetActivity = nextAct;
        }

        #region ISupportInitialize Members

        /// <summary>
        /// 指出该对象的初始化即將开始
        /// </summary>
        public virtual void BeginInit()
        {
        }

        /// <summary>
        /// 指出该对象的初始化已经完成
        /// </summary>
        public virtual void EndInit()
        {
            // The start lookup runs only when Activities has items; an empty process keeps its
            // current StartActivity.
            if (Activities.Count > 0)
            {
                this.StartActivity = Activities.FirstOrDefault(t => t is StartActivity) as StartActivity;
                if (this.StartActivity == null)
                {
                    this.StartActivity = new StartActivity();
                    Activities.Add(this.StartActivity);
                }
                // Runs every time EndInit is called with activities present, on whichever start
                // activity was found or created.
                this.StartActivity.AddActionResultVariable();
            }
        }

        #endregion
    }
}
