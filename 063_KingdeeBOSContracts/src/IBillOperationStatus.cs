using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 业务单据状态接口
    /// </summary>
    public interface IBillOperationStatus
    {
        /// <summary>
        /// 获取业务单据已进行某（张）单据操作次数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="meta"></param>
        /// <param name="opId"></param>
        /// <returns>已执行该操作次数</returns>
        int GetExecutedTimes(Context ctx, FormMetadata meta, string opId);
    }
}
