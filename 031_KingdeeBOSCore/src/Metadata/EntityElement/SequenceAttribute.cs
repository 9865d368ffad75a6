/*
 * Attribute carrying the id of a serial-number sequence as its Key. The public constructor rejects
 * a missing key. The private parameterless constructor leaves Key null and is only reachable from
 * inside the class.
 */
using System;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    /// <summary>
    /// 流水号元数据属性
    /// </summary>
    [Serializable, JsonWithInstClassName]
    public sealed class SequenceAttribute : Attribute
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key">流水号Id</param>
        public SequenceAttribute (string key)
        {
            // An empty string is rejected as well, even though the exception type names only null.
            if ( string.IsNullOrEmpty (key) )
            {
                throw new ArgumentNullException ("key");
            }
            this.Key = key;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        private SequenceAttribute ()
        {
        }
        /// <summary>
        /// primitive
        /// </summary>
        public string Key { get; private set; }
    }
}
