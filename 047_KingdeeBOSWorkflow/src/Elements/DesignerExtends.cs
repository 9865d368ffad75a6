/*
 * Holds the design-time payload that the process designer exchanges with property pages.
 * BaseExtend carries the form, the template flag, and the lists of variables and referable process
 * information. Each subclass adds the one element being edited (process, activity, line or action)
 * and forwards Validate to it. VariableView, ActivityView and LocaleValueWrapper are flat
 * serializable views used in those lists. WorkflowElementExtend reads and writes arguments in two
 * forms: a ConstExpression holding a constant, or a VariableExpression naming a variable by scope
 * and name. LoadVarList fills the lists that VarList merges, and GetVariable can look bindings up
 * in them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Models.Design;

namespace Kingdee.BOS.Workflow.Elements
{
    /// <summary>
    /// 设计器节点包装：流程设计器把正在编辑的元素连同设计时上下文（变量、可引用的流程信息）
    /// 序列化后交给属性页，属性页改完再序列化回传。
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class BaseExtend : IValidate
    {
        /// <summary>
        /// All six lists start empty, so LoadVarList can append without null checks.
        /// Deserialization or a setter can still replace a list with null, and VarList tolerates
        /// that.
        /// </summary>
        public BaseExtend()
        {
            ProcVariables = new List<VariableView>();
            ActivityVariables = new List<VariableView>();
            ContextProcInfo = new List<ProcessContextKeyValuePair>();
            CommonProcInfo = new List<ProcessContextKeyValuePair>();
            SystemVariables = new List<ProcessContextKeyValuePair>();
            SystemFunctions = new List<ProcessContextKeyValuePair>();
        }

        /// <summary>流程所属业务对象</summary>
        [SimpleProperty]
        public string FormId { get; set; }

        /// <summary>是否流程模板</summary>
        [SimpleProperty]
        public bool IsTemplate { get; set; }

        /// <summary>流程变量</summary>
        [CollectionProperty]
        public List<VariableView> ProcVariables { get; set; }

        /// <summary>节点变量</summary>
        [CollectionProperty]
        public List<VariableView> ActivityVariables { get; set; }

        /// <summary>节点相关的可引用流程信息</summary>
        [CollectionProperty]
        public List<ProcessContextKeyValuePair> ContextProcInfo { get; set; }

        /// <summary>通用的可引用流程信息</summary>
        [CollectionProperty]
        public List<ProcessContextKeyValuePair> CommonProcInfo { get; set; }

        /// <summary>系统变量</summary>
        [CollectionProperty]
        public List<ProcessContextKeyValuePair> SystemVariables { get; set; }

        /// <summary>系统函数</summary>
        [CollectionProperty]
        public List<ProcessContextKeyValuePair> SystemFunctions { get; set; }

        /// <summary>
        /// 所有变量：流程变量在前、节点变量在后
        /// </summary>
        public List<VariableView> VarList
        {
            get
            {
                // Builds a new list on every read, so adding to VarList changes neither source
                // list. The order matters for GetVariable's name-only fallback: if a process
                // variable and an activity variable are both named X, the process one is found
                // first.
                List<VariableView> list = new List<VariableView>();
                if (ProcVariables != null) list.AddRange(ProcVariables);
                if (ActivityVariables != null) list.AddRange(ActivityVariables);
                return list;
            }
        }

        /// <summary>
        /// The base wrapper has nothing to check. Subclasses forward to the element they carry and
        /// check nothing when it is null.
        /// </summary>
        public virtual void Validate(ValidationStream stream)
        {
        }
    }

    /// <summary>
    /// 流程属性页的包装
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ProcessExtend : BaseExtend
    {
        [ComplexProperty]
        public Process Process { get; set; }

        /// <summary>流程模型内码</summary>
        [SimpleProperty]
        public string ModelId { get; set; }

        /// <summary>流程编码</summary>
        [SimpleProperty]
        public string Code { get; set; }

        [SimpleProperty]
        public LocaleValue DisplayName { get; set; }

        [SimpleProperty]
        public LocaleValue Description { get; set; }

        public override void Validate(ValidationStream stream)
        {
            if (Process != null) Process.Validate(stream);
        }
    }

    /// <summary>
    /// 节点属性页的包装
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ActivityExtend : BaseExtend
    {
        [ComplexProperty]
        public Activity Activity { get; set; }

        /// <summary>节点所在流程</summary>
        [ComplexProperty]
        public Process Process { get; set; }

        /// <summary>
        /// Only the activity is validated. The surrounding Process is context and is not checked
        /// here.
        /// </summary>
        public override void Validate(ValidationStream stream)
        {
            if (Activity != null) Activity.Validate(stream);
        }
    }

    /// <summary>
    /// 连接线属性页的包装
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class LineExtend : BaseExtend
    {
        [ComplexProperty]
        public Line Line { get; set; }

        public override void Validate(ValidationStream stream)
        {
            if (Line != null) Line.Validate(stream);
        }
    }

    /// <summary>
    /// 动作属性页的包装
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ActionEventExtend : BaseExtend
    {
        /// <summary>
        /// Starts the action-specific lists empty, in addition to the base lists.
        /// </summary>
        public ActionEventExtend()
        {
            ActionNameList = new List<LocaleValueWrapper>();
            TargetNodes = new List<ActivityView>();
            AssignTarget = new List<WFKeyValuePair>();
        }

        [ComplexProperty]
        public ActionEvent ActionEvent { get; set; }

        /// <summary>同节点其它动作的名称</summary>
        [CollectionProperty]
        public List<LocaleValueWrapper> ActionNameList { get; set; }

        /// <summary>可跳转到的节点</summary>
        [CollectionProperty]
        public List<ActivityView> TargetNodes { get; set; }

        /// <summary>审批项对应的目标节点（审批项Id -> 节点Id）</summary>
        [CollectionProperty]
        public List<WFKeyValuePair> AssignTarget { get; set; }

        /// <summary>
        /// 载入节点变量与流程变量
        /// </summary>
        public void LoadVarList(IEnumerable<Variable> activityVariables, IEnumerable<Variable> procVariables)
        {
            // Appends rather than replaces, so calling this twice lists every variable twice.
            // Process variables are passed true and get Process scope; activity variables get
            // Activity scope.
            if (procVariables != null)
            {
                ProcVariables.AddRange(procVariables.Select(v => new VariableView(v, true)));
            }
            if (activityVariables != null)
            {
                ActivityVariables.AddRange(activityVariables.Select(v => new VariableView(v, false)));
            }
        }

        public override void Validate(ValidationStream stream)
        {
            if (ActionEvent != null) ActionEvent.Validate(stream);
        }
    }

    /// <summary>
    /// 设计时变量视图
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class VariableView
    {
        public VariableView() { }

        /// <summary>
        /// Copies values from the variable. VarType keeps the type's full name, or null when the
        /// variable has no type. variable itself must not be null.
        /// </summary>
        public VariableView(Variable variable, bool isProcVariable)
        {
            VarName = variable.Name;
            DisplayName = variable.DisplayName;
            Description = variable.Description;
            VarType = variable.VariableType == null ? null : variable.VariableType.FullName;
            Scope = isProcVariable ? VariableScope.Process : VariableScope.Activity;
            VarDefValue = variable.DefaultValue;
        }

        [SimpleProperty]
        public string VarName { get; set; }

        [SimpleProperty]
        public LocaleValue DisplayName { get; set; }

        [SimpleProperty]
        public LocaleValue Description { get; set; }

        /// <summary>变量值类型的全名</summary>
        [SimpleProperty]
        public string VarType { get; set; }

        [SimpleProperty]
        public VariableScope Scope { get; set; }

        /// <summary>缺省值（序列化文本）</summary>
        [SimpleProperty]
        public string VarDefValue { get; set; }

        /// <summary>范围的显示文本</summary>
        public string ScopeName
        {
            get
            {
                // Every scope other than Process shows the node label.
                return Scope == VariableScope.Process ? "流程" : "节点";
            }
        }

        public bool IsEmpty
        {
            // Null, empty and whitespace-only names all count as empty. SetVariable treats such a
            // view like null and removes the binding.
            get { return string.IsNullOrWhiteSpace(VarName); }
        }

        public override string ToString()
        {
            // Falls back to VarName when the display text is null or blank, so a variable with no
            // localized name is shown by its name.
            return DisplayName == null || string.IsNullOrWhiteSpace(DisplayName.ToString()) ? VarName : DisplayName.ToString();
        }
    }

    /// <summary>
    /// 设计时节点视图
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ActivityView
    {
        [SimpleProperty]
        public int ActivityId { get; set; }

        [SimpleProperty]
        public LocaleValue ActivityName { get; set; }
    }

    /// <summary>
    /// 带标识的多语言文本
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class LocaleValueWrapper
    {
        [SimpleProperty]
        public string Id { get; set; }

        [SimpleProperty]
        public LocaleValue LocaleValue { get; set; }
    }

    /// <summary>
    /// 设计器对参数的读写：常量值和变量绑定
    /// </summary>
    public static class WorkflowElementExtend
    {
        /// <summary>
        /// 参数的常量值；参数为空或不是常量时返回缺省值
        /// </summary>
        public static T GetConstValue<T>(this Argument<T> argument)
        {
            // Every path that cannot produce a constant returns default(T). For bool, a null
            // argument, a variable binding or empty storage all read as false, the same as a
            // stored false.
            if (argument == null) return default(T);
            ConstExpression constExpression = argument.Expression as ConstExpression;
            if (constExpression == null || constExpression.ConstStorage == null) return default(T);
            object value = constExpression.ConstStorage.GetValue();
            if (value == null) return default(T);
            // A value already of type T is cast directly; any other type is passed to
            // TypeHelper.Convert.
            if (value is T) return (T)value;
            return TypeHelper.Convert<T>(value);
        }

        /// <summary>
        /// 把常量值写入参数
        /// </summary>
        public static void SetConstValue<T>(this Argument<T> argument, T value)
        {
            // Replaces any previous expression, including a variable binding. argument must not be
            // null, because it is dereferenced directly.
            argument.Expression = new ConstExpression(value);
        }

        /// <summary>
        /// 参数绑定的变量。传入变量列表时在其中按名称和范围查找（找不到返回null），不传时按参数的绑定生成视图。
        /// </summary>
        public static VariableView GetVariable(this Argument argument, List<VariableView> variables)
        {
            // Returns null for a null argument, a constant expression, or a binding with a blank
            // variable name.
            if (argument == null) return null;
            VariableExpression expression = argument.Expression as VariableExpression;
            if (expression == null || string.IsNullOrWhiteSpace(expression.VariableName)) return null;
            // Without a list, the returned view has only its name and scope set; display name,
            // type and default value stay null.
            if (variables == null)
            {
                return new VariableView { VarName = expression.VariableName, Scope = expression.Scope };
            }
            // An exact name-and-scope match wins; otherwise any variable with the same name is
            // used. Example: a binding to activity variable X, with only process variable X in the
            // list, returns the process view.
            return variables.FirstOrDefault(v => v.VarName == expression.VariableName && v.Scope == expression.Scope)
                ?? variables.FirstOrDefault(v => v.VarName == expression.VariableName);
        }

        /// <summary>
        /// 把参数绑定到变量；传null解除绑定
        /// </summary>
        public static void SetVariable(this Argument argument, VariableView variable)
        {
            // Clearing Expression removes the binding. Afterwards GetConstValue reads the argument
            // as default(T), and GetVariable returns null.
            if (variable == null || variable.IsEmpty)
            {
                argument.Expression = null;
                return;
            }
            // Stores only the scope and name. The view's display name, type and default value are
            // not carried into the argument.
            argument.Expression = new VariableExpression(variable.Scope, variable.VarName);
        }
    }
}
