/*
 * A provider returns the list of online tips for a form description within a Context.
 */
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity.OnLineTips;

namespace Kingdee.BOS.Core.Objects.OperationPlat
{
    /// <summary>
    /// 在线提示提供者接口
    /// </summary>
    public interface IOnLineTipsProvider
    {
        List<OnlineTips> InnerGetOnLineTips(Context ctx, OnLineTipsFormInfo formInfo);
    }
}
