using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Bill.PlugIn.Args
{
    /// <summary>
    /// 推式后事件参数
    /// </summary>
    public class AfterPushEventArgs
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="obj"></param>
        public AfterPushEventArgs(DynamicObject[] obj)
        {
            // The array reference is stored as given, with no copy. Edits to its objects reach the
            // caller's data.
            DynamicObjects = obj;
        }

        /// <summary>
        /// 业务对象
        /// </summary>
        public DynamicObject[] DynamicObjects { get; private set; }
    }
}
