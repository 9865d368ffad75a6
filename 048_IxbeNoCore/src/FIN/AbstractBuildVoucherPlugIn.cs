using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;

namespace IxbeNo.Core.FIN
{
    /// <summary>抽象生单插件</summary>
    public class AbstractBuildVoucherPlugIn : IBuildVoucherPlugIn
    {
    }
}
