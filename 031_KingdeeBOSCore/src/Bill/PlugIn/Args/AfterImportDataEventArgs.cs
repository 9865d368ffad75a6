/*
 * Marks the point after a data import and adds nothing beyond OperationEventArgs.
 */
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Bill.PlugIn.Args
{
    /// <summary>
    /// 导入数据之后
    /// </summary>
    public class AfterImportDataEventArgs : OperationEventArgs
    {
        public AfterImportDataEventArgs()
        {
        }
    }
}
