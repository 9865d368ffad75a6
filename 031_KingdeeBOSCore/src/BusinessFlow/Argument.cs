namespace Kingdee.BOS.Core.BusinessFlow
{
	using System;
	using System.Linq.Expressions;
	using Kingdee.BOS;
	using Kingdee.BOS.Orm;
	using Kingdee.BOS.Orm.DataEntity;

	/// <summary>
	/// Base class for the XmlEditableActivity's argument.
	///</summary>
	[Serializable]
	[DataEntityType]
	public abstract class Argument : BindableObject
	{
		/// <summary>
		///  Expression to bind the argument to 
		///</summary>
		private AbstractExpression _Expression;

		/// <summary>
		/// Argument's direction
		///</summary>
		public abstract ArgumentDirection Direction { get; }

		/// <summary>
		/// Argument's type
		///</summary>
		public abstract Type ArgumentType { get; }

		/// <summary>
		// Expression to bind the argument to
		///</summary>
		[ComplexProperty]
		public AbstractExpression Expression
		{
			get { return _Expression; }
			set
			{
				// Reassigning the same expression returns early, so no change notification is
				// raised.
				if (value == _Expression) return;

				// Out and InOut arguments write their value back through the bound expression, so
				// the expression must report CanWriteback. A null expression is accepted for every
				// direction and clears the binding. ScriptExpression and ConstExpression both
				// report false, so they can only be bound to In arguments.
				if ((Direction == ArgumentDirection.Out || Direction == ArgumentDirection.InOut) && (value != null && !value.CanWriteback))
					throw new ArgumentException("Only Writeback-enabled expression is valid for InOut/Out argument");


				// The exception above is thrown before this assignment, so a rejected value leaves
				// the previous expression in place.
				_Expression = value;
				RaisePropertyChanged("Expression");
			}
		}
	}

	/// <summary>
	/// Class for the XmlEditableActivity's argument with type information.
	/// </summary>
	[Serializable]
	[DataEntityType]
	public abstract class Argument<T> : Argument
	{
		/// <summary>
		/// Type of the argument
		/// </summary>
		public override Type ArgumentType { get { return typeof(T); } }
	}

    /// <summary>
    /// Class for the XmlEditableActivity's input argument.
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class InArgument<T> : Argument<T>
    {
        /// <summary>
        /// Argument's direction, it's fixed value 'In' for InArgument
        /// </summary>
        public override ArgumentDirection Direction
        {
            get { return ArgumentDirection.In; }
        }
    }

    /// <summary>
    /// Class for the XmlEditableActivity's output argument.
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class OutArgument<T> : Argument<T>
    {
        /// <summary>
        /// Argument's direction, it's fixed value 'Out' for OutArgument
        /// </summary>
        public override ArgumentDirection Direction
        {
            get { return ArgumentDirection.Out; }
        }

    }

    /// <summary>
    /// Class for the activity runtime's input and output argument.
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class InOutArgument<T> : Argument<T>
    {
        /// <summary>
        /// Argument's direction, it's fixed value 'InOut' for InOutArgument
        /// </summary>
        public override ArgumentDirection Direction
        {
            get { return ArgumentDirection.InOut; }
        }
    }

    /// <summary>
    /// Shortcut class for the activity's parameter in String type.
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class StringInArgument : InArgument<string>
    {
    }
}
