using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Bill.PlugIn.Args
{
    /// <summary>
    /// 提交操作之前事件参数
    /// </summary>
    public class BeforeSubmitEventArgs : OperationEventArgs
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="obj">单据数据</param>
        public BeforeSubmitEventArgs(DynamicObject[] obj)
        {
            // Cancel and ignoreWarning start false. Setting Cancel stops the submit for all of
            // DynamicObjects.
            DynamicObjects = obj;
        }

        /// <summary>
        /// 取消操作
        /// </summary>
        public bool Cancel { get; set; }
        
        /// <summary>
        /// 业务对象
        /// </summary>
        public DynamicObject[] DynamicObjects { get; private set; }

        /// <summary>
        /// 忽略警告
        /// </summary>
        public bool ignoreWarning { get; set; }
    }
}
