using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 业务类型
    /// </summary>
    public class BudgetBusinessTypePropertyDesc: BaseDataPropertyDesc
    {
        
    }
}
