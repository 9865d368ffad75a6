using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Bill.PlugIn.Args
{
    /// <summary>
    /// 导入数据之前
    /// </summary>
    public class BeforeImportDataEventArgs : OperationEventArgs
    {
        /// <summary>
        /// 对象集合
        /// </summary>
        public DynamicObject[] DynamicObjects { get; private set; }

        /// <summary>
        /// 是否取消
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// 是否忽略警告
        /// </summary>
        public bool ignoreWarning { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="objects"></param>
        public BeforeImportDataEventArgs(DynamicObject[] objects)
        {
            // Cancel and ignoreWarning both start false. Setting Cancel stops the import of these
            // objects.
            this.DynamicObjects = objects;
        }
    }
}
