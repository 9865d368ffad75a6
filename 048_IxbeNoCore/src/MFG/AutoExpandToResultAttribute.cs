using System;

namespace IxbeNo.Core.MFG
{
    /// <summary>
    /// 标记属性或字段是否自动展开到结果
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class AutoExpandToResultAttribute : Attribute
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="value">是否自动展开</param>
        public AutoExpandToResultAttribute(bool value)
        {
            // The setter is private, so the flag is fixed when the attribute is applied.
            Value = value;
        }

        /// <summary>
        /// 是否自动展开
        /// </summary>
        public bool Value { get; private set; }
    }
}
