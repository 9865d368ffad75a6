using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn
{
    /// <summary>
    /// 联系人提供器
    /// </summary>
   public interface IContractsProvider
    {
        /// <summary>
        /// 获取联系人
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="Id"></param>
        /// <returns></returns>
        List<WarnContractsInfo> GetContractsList(Context ctx,object  Id);

    }
}
