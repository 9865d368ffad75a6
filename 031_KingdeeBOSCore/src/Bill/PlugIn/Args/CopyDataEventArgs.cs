using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Bill.PlugIn.Args
{
    /// <summary>
    /// 复制数据包事件参数
    /// </summary>
    public class CopyDataEventArgs
    {
        /// <summary>
        /// 是否取消该动作。默认为false
        /// </summary>
        private bool _cancel;

        /// <summary>
        /// 单据主键
        /// </summary>
        public object PrimaryKeyValue { get; set; }

        /// <summary>
        /// 业务数据包
        /// </summary>
        public DynamicObject DataObject { get; set; }

        /// <summary>
        /// 源业务数据包
        /// </summary>
        public DynamicObject SrcDataObject { get; set; }

        /// <summary>
        /// 实体排序方法集合
        /// </summary>
        public List<string> EntitysOrderBy { get; set; }

        /// <summary>
        /// 是否取消该动作。默认为false
        /// </summary>
        public bool Cancel
        {
            // The backing field starts false, so copying goes ahead unless a plug-in sets Cancel.
            get
            {
                return _cancel;
            }
            set
            {
                _cancel = value;
            }
        }
    }
}
