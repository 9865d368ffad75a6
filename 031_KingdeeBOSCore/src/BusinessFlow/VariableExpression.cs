/*
 * A serializable expression that names a variable by its scope and name, and it reports that it
 * can be written back. Each setter raises a property-changed notification only when the new value
 * differs from the stored one.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.BusinessFlow
{
    /// <summary>
    /// 变量 表达式
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class VariableExpression : AbstractExpression
    {
        /// <summary>
        /// The parameterless constructor lets the ORM create an instance before it sets Scope and
        /// VariableName.
        /// </summary>
        public VariableExpression() : base()
        { }

        /// <summary>
        /// Assigns through the setters, so each argument that differs from its default raises a
        /// change notification.
        /// </summary>
        public VariableExpression(VariableScope scope, string variableName)
        {
            this.Scope = scope;
            this.VariableName = variableName;
        }

        /// <summary>
        /// 是否可以回写
        /// </summary>
        public override bool CanWriteback
        {
            get
            {
                return true;
            }
        }

        private VariableScope _Scope;
        /// <summary>
        /// 变量范围
        /// </summary>
        [SimpleProperty]
        public VariableScope Scope
        {
            get
            {   
                return this._Scope;
            }
            set
            {
                // Assigning an equal value returns early, so listeners see no event for an
                // assignment that changes nothing.
                if (value == this._Scope)
                    return;
                this._Scope = value;
                this.RaisePropertyChanged("Scope");
            }
        }

        private string _VariableName;
        /// <summary>
        /// 变量名字
        /// </summary>
        [SimpleProperty]
        public string VariableName
        {
            get
            {
                return this._VariableName;
            }
            set
            {
                // Strings are compared by value here, so setting the same text again raises no
                // event.
                if (value == this._VariableName)
                    return;
                this._VariableName = value;
                this.RaisePropertyChanged("VariableName");
            }
        }
    }
}
