using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS
{
    /// <summary>
    /// 找不到指定的文件或目录异常
    /// </summary>
    public class KDNotFoundException : Exception
    {
        /// <summary>
        /// 构造异常对象
        /// </summary>
        public KDNotFoundException()
        {

        }

        /// <summary>
        /// 构造异常对象
        /// </summary>
        /// <param name="message">异常对象的提示文本</param>
        public KDNotFoundException(string message)
            : base(message)
        {

        }
    }
}
