using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Util
{
    /// <summary>
    /// 元素可见性设置
    /// </summary>
    [Serializable]
    public class ElementVisible
    {
        /// <summary>
        /// 键   由控件或者布局的key和附加标记一起用来分辨可见与属性
        /// </summary>
        [SimpleProperty]
        public String Key { get; set; }
        /// <summary>
        /// 新状态时的可见性
        /// </summary>
        [SimpleProperty]
        public Boolean NewVisible { get; set; }
        /// <summary>
        /// 查看状态时的可见性
        /// </summary>
        [SimpleProperty]
        public Boolean ViewVisible { get; set; }
        /// <summary>
        /// 编辑状态时的可见性
        /// </summary>
        [SimpleProperty]
        public Boolean EditVisible { get; set; }
    }
}
