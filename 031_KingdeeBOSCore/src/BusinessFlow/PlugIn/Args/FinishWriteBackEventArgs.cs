using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BusinessFlow.PlugIn.Args
{
    /// <summary>
    ///  回写后事件参数
    /// </summary>
    public class FinishWriteBackEventArgs
    {


    }
}
