/*
 * Defines the value sources arguments read from: an abstract Expression that evaluates against an
 * action context and may support write-back. ScriptExpression runs its compiled script text
 * through the context. ConstExpression returns a stored, wrapped constant. VariableExpression
 * reads and writes a named variable on the process instance or the activity instance. Only
 * VariableExpression reports CanWriteback as true.
 */
using System;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Condition;
using System.Collections.Generic;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Scripting;

namespace Kingdee.BOS.Workflow.Elements
{
    [Serializable]
    [DataEntityType]
    public abstract class Expression : BindableObject
    {
        protected Expression() { }
        public abstract object Evaluate(ActionEventContext ctx);
        public abstract bool CanWriteback { get; }
        /// <summary>
        /// The base version is only a guard: it throws when CanWriteback is false and otherwise
        /// does nothing. A write-capable subclass must override it to actually store the value.
        /// </summary>
        public virtual void Writeback(ActionEventContext ctx, object returnValue)
        {
            if (!this.CanWriteback)
            {
                throw new NotSupportedException("This experession doesn't support write-back method");
            }
        }
    }
    [Serializable]
    [DataEntityType]
    public class ScriptExpression : Expression
    {
        private LocaleValue _name;
        /// <summary>
        /// Each call wraps CompiledExpression as a script and runs it through ctx, with no
        /// caching. Name, FilterExpression, ConditionExpression and CustomizeConditionRows are not
        /// used here.
        /// </summary>
        public override object Evaluate(ActionEventContext ctx)
        {
            var script = new WorkflowExpression(CompiledExpression, ExpressionKind.Script);
            return ctx.ExecuteScript(script);
        }

        public ScriptExpression() { }
        /// <summary>
        /// The given script text is what Evaluate later runs, unchanged.
        /// </summary>
        public ScriptExpression(string compliedScript) 
        {
            CompiledExpression = compliedScript;
        }

        /// <summary>
        /// Always false, so an Out or InOut argument rejects this expression.
        /// </summary>
        public override bool CanWriteback
        {
            get { return false; }
        }

        [SimpleProperty]
        public LocaleValue Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (value == _name) return;
                _name = value;
                RaisePropertyChanged("Name");
            }
        }
        private string _CompiledExpression;
        [SimpleProperty]
        public string CompiledExpression
        {
            get
            {
                return _CompiledExpression;
            }
            set
            {
                if (value == _CompiledExpression) return;
                _CompiledExpression = value;
                RaisePropertyChanged("CompiledExpression");
            }
        }

        private string _FilterExpression;
        [SimpleProperty]
        public string FilterExpression
        {
            get
            {
                return _FilterExpression;
            }
            set
            {
                if (value == _FilterExpression) return;
                _FilterExpression = value;
                RaisePropertyChanged("FilterExpression");
            }
        }

        private string _ConditionExpression;
        [SimpleProperty]
        public string ConditionExpression
        {
            get
            {
                return _ConditionExpression;
            }
            set
            {
                if (value == _ConditionExpression) return;
                _ConditionExpression = value;
                RaisePropertyChanged("ConditionExpression");
            }
        }

        /// <summary>
        /// Starts null; nothing in this class creates the list.
        /// </summary>
        private List<CustomizeConditionRow> _customizeConditionRows;
        [CollectionProperty]
        public List<CustomizeConditionRow> CustomizeConditionRows
        {
            get
            {
                return _customizeConditionRows;
            }
            set
            {
                if (value == _customizeConditionRows) return;
                _customizeConditionRows = value;
                RaisePropertyChanged("CustomizeConditionRows");
            }
        }
    }
    [Serializable]
    [DataEntityType]
    public class ConstExpression : Expression
    {
        private MixObjectWrapper _ConstStorage;
        /// <summary>
        /// Reads the wrapped value on each call. With the parameterless constructor ConstStorage
        /// stays null until it is assigned.
        /// </summary>
        public override object Evaluate(ActionEventContext ctx)
        {
            return ConstStorage.GetValue();
        }

        public ConstExpression() {}
        /// <summary>
        /// Stores the value inside a MixObjectWrapper, which is what the ConstStorage property
        /// holds.
        /// </summary>
        public ConstExpression(object constValue)
        {
            this.ConstStorage = new MixObjectWrapper(constValue);
        }

        public override bool CanWriteback
        {
            get { return false; }
        }
        [ComplexProperty]
        public MixObjectWrapper ConstStorage
        {
            get
            {
                return _ConstStorage;
            }
            set
            {
                if (value == this._ConstStorage) return;
                _ConstStorage = value;
                RaisePropertyChanged("ConstStorage");
            }
        }
    }
    [Serializable]
    [DataEntityType]
    public class VariableExpression : Expression
    {
        private VariableScope _Scope;
        public override object Evaluate(ActionEventContext ctx)
        {
            object value;
            // Scope Process looks up the process instance, and every other scope looks up the
            // activity instance. A missing variable throws a WorkflowException naming it instead
            // of returning null.
            bool result = (Scope == VariableScope.Process) ? ctx.ProcessInstance.TryGetMember(VariableName, out value) : ctx.ActivityInstance.TryGetMember(VariableName, out value);
            if (!result) throw new WorkflowException(ResManager.LoadKDString("变量取值失败:","002524030016153",SubSystemType.BOS) + VariableName);
            return value;
        }

        /// <summary>
        /// Makes the same scope choice as Evaluate, and a failed TrySetMember throws with the
        /// variable name appended. The base guard is not called, and it would never fire here
        /// because CanWriteback is always true.
        /// </summary>
        public override void Writeback(ActionEventContext ctx, object returnValue)
        {
            var result = Scope == VariableScope.Process ? ctx.ProcessInstance.TrySetMember(VariableName, returnValue) : ctx.ActivityInstance.TrySetMember(VariableName, returnValue);
            if (!result)
            {
                throw new WorkflowException(ResManager.LoadKDString("变量赋值失败:", "002524030016156", SubSystemType.BOS) + VariableName);
            }
        }

        /// <summary>
        /// Leaves Scope at the enum's default value and VariableName null.
        /// </summary>
        public VariableExpression() { }
        public VariableExpression(VariableScope scope, string variableName)
        {
            this.Scope = scope;
            this.VariableName = variableName;
        }

        public override bool CanWriteback
        {
            get { return true; }
        }
        [SimpleProperty]
        public VariableScope Scope
        {
            get
            {
                return _Scope;
            }
            set
            {
                if (value == _Scope) return;
                _Scope = value;
                RaisePropertyChanged("Scope");
            }
        }

        private string _VariableName;
        [SimpleProperty]
        public string VariableName
        {
            get
            {
                return _VariableName;
            }
            set
            {
                if (value == _VariableName) return;
                _VariableName = value;
                RaisePropertyChanged("VariableName");
            }
        }
    }
}
