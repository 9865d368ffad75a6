using System;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 基础资料属性字段
    /// </summary>
    [Serializable]
    public class BaseDataPropertyField : TextField
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key"></param>
        public BaseDataPropertyField(string key) : base(key)
        {
        }
    }
}
