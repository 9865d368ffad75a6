/*
 * A KDException for cancellation that always carries the fixed code KD-BOS-BIZ-001 with the
 * caller's message.
 */
using Kingdee.BOS.Resource;

namespace Kingdee.BOS
{
    /// <summary>
    ///  用户取消操作后，就以异常抛出
    /// </summary>
    public class KDCancelException : KDException
    {
        public KDCancelException(string message)
            : base("KD-BOS-BIZ-001", message)
        {
        }
    }
}
