using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.SqlBuilder;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.GetBillScopePolicy.DataPolicy
{
    /// <summary>
    /// 核销自定义单据数据策略
    /// </summary>
    public class CustomBillDataPolicy : AbstractWriteOffDataPolicy
    {
    }
}
