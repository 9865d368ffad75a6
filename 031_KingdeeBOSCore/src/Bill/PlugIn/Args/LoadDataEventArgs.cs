using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Bill.PlugIn.Args
{
    /// <summary>
    /// 加载包事件参数
    /// </summary>
    public class LoadDataEventArgs : EventArgs
    {
        /// <summary>
        /// 主键内码
        /// </summary>
        public object PrimaryKeyValue { get; set; }

        /// <summary>
        /// 业务数据包
        /// </summary>
        public DynamicObject BizDataObject { get; set; }
    }
}
