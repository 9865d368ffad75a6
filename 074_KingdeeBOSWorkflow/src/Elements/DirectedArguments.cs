/*
 * InArgument, OutArgument and InOutArgument are Argument<T> subclasses that only fix Direction to
 * In, Out or InOut, so the direction comes from the chosen type.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Workflow.Elements
{
    [Serializable, DataEntityType]
    public class InArgument<T> : Argument<T>
    {
        public override ArgumentDirection Direction
        {
            get { return ArgumentDirection.In; }
        }
    }

    [Serializable, DataEntityType]
    public class OutArgument<T> : Argument<T>
    {
        public override ArgumentDirection Direction
        {
            get { return ArgumentDirection.Out; }
        }
    }

    [Serializable, DataEntityType]
    public class InOutArgument<T> : Argument<T>
    {
        public override ArgumentDirection Direction
        {
            get { return ArgumentDirection.InOut; }
        }
    }
}
