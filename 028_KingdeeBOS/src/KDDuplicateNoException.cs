/*
 * A serializable KDException subtype that adds no members, passing the caller's code and message
 * straight to KDException.
 */
using System;

namespace Kingdee.BOS
{
    /// <summary>
    /// 单据编号重复异常
    /// </summary>
    [Serializable]
    public class KDDuplicateNoException : KDException
    {
        public KDDuplicateNoException(string code, string message)
            : base(code, message)
        {
        }
    }
}
