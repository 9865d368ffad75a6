/*
 * Models a typed action argument whose value comes from an Expression. Reading evaluates the
 * expression against the action context, and writing goes back through Expression.Writeback.
 * Direction sets the rules: In arguments cannot be set, and Out or InOut arguments accept only
 * null or a write-back-capable expression. The generic subclass converts read values to T through
 * TypeHelper and reports T as ArgumentType.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Workflow.Providers;

namespace Kingdee.BOS.Workflow.Elements
{
    [Serializable]
    [DataEntityType]
    public abstract class Argument : BindableObject
    {
        private Expression _Expression;

        protected Argument() { }
        public abstract ArgumentDirection Direction { get; }

        public object GetValue(ActionEventContext ctx)
        {
            return Expression.Evaluate(ctx);
        }
        public void SetValue(ActionEventContext ctx, object value) {
            // Only In is rejected here. Out and InOut reach Writeback, which throws if the
            // expression cannot write back.
            if (Direction == ArgumentDirection.In)
            {
                throw new NotSupportedException("Only In/InOut arguments support SetValue");
            }

            this.Expression.Writeback(ctx, value);
        }

        public abstract Type ArgumentType { get; }

        [ComplexProperty]
        public Expression Expression
        {
            get
            {
                return _Expression;
            }
            set
            {
                if (value == _Expression) return;
                // Checked at assignment, so an Out or InOut argument can never hold, for example,
                // a ConstExpression, whose CanWriteback is false.
                if (Direction == ArgumentDirection.Out || Direction == ArgumentDirection.InOut)
                {
                    if (value != null && !value.CanWriteback)
                    {
                        throw new ArgumentException("Only Writeback-enabled expression is valid for InOut/Out argument");
                    }
                }
                _Expression = value;
                RaisePropertyChanged("Expression");
            }
        }
    }
    [Serializable]
    [DataEntityType]
    public abstract class Argument<T> : Argument
    {
        /// <summary>
        /// Hides rather than overrides the base GetValue, so a caller holding the base Argument
        /// type gets the unconverted object.
        /// </summary>
        public new T GetValue(ActionEventContext ctx)
        {
            return TypeHelper.Convert<T>(base.GetValue(ctx));
        }

        public void SetValue(ActionEventContext ctx, T value)
        {
            base.SetValue(ctx, value);
        }

        public override Type ArgumentType
        {
            get { return typeof(T); }
        }
    }
}
