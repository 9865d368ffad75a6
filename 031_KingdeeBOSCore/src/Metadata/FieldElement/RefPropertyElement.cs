using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 引用属性元素(仅用作动态对象类型注册用，请不要用于它用，以免引起冲突)
    /// </summary>
    [Serializable]
    [DataEntityType()]
    public class RefPropertyElement
    {
        /// <summary>
        /// 属性唯一标识
        /// </summary>
        [SimpleProperty(true)]
        public string Key { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 套打加载
        /// </summary>
        public bool BillLoad { get; set; }
        /// <summary>
        /// 列表加载
        /// </summary>
        public bool ListLoad { get; set; }
    }
}
