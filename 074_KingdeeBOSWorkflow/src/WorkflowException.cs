/*
 * Defines the workflow exception family on top of KDException. Every constructor that takes no
 * code uses the code "workflow", and the parameterless constructor also uses the message "error".
 * The subclasses only forward to these constructors. The variant that takes validation errors also
 * gathers their messages into Source.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Workflow.Elements;

namespace Kingdee.BOS.Workflow
{
    [Serializable]
    public class WorkflowException : KDException
    {
        #region Constructor

        public WorkflowException()
            : this("error")
        {
        }

        public WorkflowException(string message)
            : base("workflow", message)
        {
        }

        public WorkflowException(string message, Exception innerException)
            : base("workflow", message, innerException)
        {
        }

        public WorkflowException(string message, IEnumerable<ValidationError> errors)
            : this("workflow", message, errors, null)
        {
        }

        public WorkflowException(string code, string message, IEnumerable<ValidationError> errors, Exception innerException)
            : base(code, message, innerException)
        {
            // Each validation message is appended to Source followed by a line break; errors must
            // not be null, since it is enumerated directly.
            foreach (ValidationError error in errors)
            {
                Source += error.Message + "\r\n";
            }
        }

        #endregion
    }

    public class InitializeException : WorkflowException
    {

        #region Constructor

        public InitializeException() { }

        public InitializeException(string message)
            : base(message)
        {

        }

        public InitializeException(string message, Exception innerException)
            : base(message, innerException)
        {

        }

        #endregion
    }

    [Serializable]
    public class ValidateException : WorkflowException
    {
        #region Constructor

        public ValidateException()
            : base()
        {
        }

        public ValidateException(string message)
            : base(message)
        {
        }

        public ValidateException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        #endregion
    }

    [Serializable]
    public class WFNoMemberException : WorkflowException
    {
        #region Constructor

        public WFNoMemberException(string message)
            : base(message)
        {
        }

        #endregion
    }

}
