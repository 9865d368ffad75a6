using System;
using Kingdee.BOS;

namespace IxbeNo.Core.MFG
{
    /// <summary>
    /// Raises the error registered under an ErrorId (MFGErrorIdConst) with its message filled from
    /// the arguments.
    /// </summary>
    public static class ErrorIdUtil
    {
        /// <summary>
        /// Throws a KDBusinessException with the error's code and its message formatted with args.
        /// </summary>
        public static void ThrowError(ErrorId errorId, params object[] args)
        {
            throw new KDBusinessException(errorId.Code, errorId.GetFormatMessage(args));
        }

        /// <summary>
        /// Throws the error with a message put before the error's own text (079 MrpServiceContainerUtil.cs:217: the MRP
        /// run stops with "MRP计算操作已终止..." followed by the cause).
        /// </summary>
        public static void ThrowMessageError(ErrorId errorId, string message, params object[] args)
        {
            throw new KDBusinessException(errorId.Code, message + Environment.NewLine + errorId.GetFormatMessage(args));
        }
    }
}
