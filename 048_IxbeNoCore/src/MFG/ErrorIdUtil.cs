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
    }
}
