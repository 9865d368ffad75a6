using Kingdee.BOS;

namespace IxbeNo.MFG.Core
{
    /// <summary>
    /// A business error of an MFG service: error code, sub-system and message (formatted with args when given).
    /// </summary>
    public class MFGServiceException : KDBusinessException
    {
        public string SubSystem { get; private set; }

        public MFGServiceException(string code, string subSystem, string message, params object[] args)
            : base(code, (args == null || args.Length == 0) ? message : string.Format(message, args))
        {
            this.SubSystem = subSystem;
        }
    }
}
