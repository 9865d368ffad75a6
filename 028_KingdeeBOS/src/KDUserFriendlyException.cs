using System;

namespace Kingdee.BOS
{
    /// <summary>
    /// 表示用户友好异常
    /// </summary>
    /// <remarks>
    /// 创建该异常技术人员有意为之，以给客户显示有意义的信息。
    /// <para>类似 InfoBOS 的 KDBusinessException</para>
    /// </remarks>
    [Serializable]
    public class KDUserFriendlyException : Exception
    {
        /// <summary>
        /// 用户定义的错误代码
        /// </summary>
        public int Code { get; set; }

        #region Contructors

        /// <summary>
        /// Creates a new <see cref="KDUserFriendlyException"/> object.
        /// </summary>
        public KDUserFriendlyException()
        {
        }

        /// <summary>
        /// Creates a new <see cref="KDUserFriendlyException"/> object.
        /// </summary>
        public KDUserFriendlyException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Creates a new <see cref="KDUserFriendlyException"/> object.
        /// </summary>
        public KDUserFriendlyException(int code, string message)
            : this(message)
        {
            // Constructors without a code parameter leave Code at 0.
            Code = code;
        }

        /// <summary>
        /// Creates a new <see cref="KDUserFriendlyException"/> object.
        /// </summary>
        public KDUserFriendlyException(string message, int code, Exception innerException)
            : base(message, innerException)
        {
            // The argument order differs from the two-argument constructor: here the message comes
            // first and the code second.
            Code = code;
        }

        #endregion
    }
}
