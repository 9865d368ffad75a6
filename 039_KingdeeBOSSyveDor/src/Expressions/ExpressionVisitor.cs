/*
 * Abstract visitor with one Visit overload per expression node class and an Evaluate entry point.
 * It has a Result slot that each node's Accept copies after visiting. Parameter values are
 * requested through the EvaluateParameter event.
 */
namespace Kingdee.BOS.SyveDor.Expressions
{
    public abstract class ExpressionVisitor
    {
        public abstract void Visit(BaseExpression expression);

        public abstract void Visit(BinaryExpression expression);

        public abstract void Visit(UnaryExpression expression);

        public abstract void Visit(ValueExpression expression);

        public abstract void Visit(FunctionExpression functionExpression);

        public abstract void Visit(ReferenceExpression function);

        public abstract void Visit(ParameterExpression function);


        public abstract object Evaluate(BaseExpression expression);


        public event EvaluateParameterHandler EvaluateParameter;

        /// <summary>
        /// Raises the event only when a handler is attached; with none, args is left exactly as the
        /// caller passed it.
        /// </summary>
        protected void OnEvaluateParameter(string name, ParameterArgs args)
        {
            if (this.EvaluateParameter != null)
            {
                this.EvaluateParameter(name, args);
            }
        }
        public object Result { get; protected set; }
    }
}
