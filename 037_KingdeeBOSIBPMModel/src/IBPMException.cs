/*
 * Defines the exception types of the process engine: IBPMException passes the code "IBPM" to
 * KDException unless a code is given, and InitializeException marks failures during engine
 * initialization.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.IBPM.Model
{
    [Serializable]
    public class IBPMException : KDException
    {
        /// <summary>
        /// With no message, the text "error" is used.
        /// </summary>
        public IBPMException() : this("error") { }
        public IBPMException(string message) : base("IBPM",message) { }
        public IBPMException(string message,Exception innerException) : base("IBPM", message,innerException) { }
        public IBPMException(string message, IEnumerable<ValidationError> errors)
            : this("IBPM", message, errors, null) { }
        public IBPMException(string code, string message, IEnumerable<ValidationError> errors, Exception innerException)
            : base(code, message, innerException)
        {
            // Each validation message is appended to Source, followed by a line break; errors must
            // not be null.
            foreach (var ve in errors)
            {
                this.Source += (ve.ErrorMessage + "\r\n");
            }
        }

        
    }

    /// <summary>
    /// 流程引擎初始化时的异常
    /// </summary>
    public class InitializeException : IBPMException
    {
        public InitializeException() { }
        public InitializeException(string message) : base(message) { }
        public InitializeException(string message, Exception innerException) : base(message, innerException) { }
    }
}
