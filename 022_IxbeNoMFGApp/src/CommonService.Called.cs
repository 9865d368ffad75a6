// Members of 056's ICommonService that the MFG plug-ins (057, 080) call through 119's MFGServiceHelper.
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.MFG.Contracts;

namespace IxbeNo.MFG.App
{
    public partial class CommonService : ICommonService
    {
        /// <summary>按内码加载数据包（经平台视图服务的缓存：MFGDataManagerUtil.LoadDataWithCache）</summary>
        public DynamicObject[] LoadWithCache(Context ctx, object[] pkIds, DynamicObjectType type, bool loadReferenceData = false, OperateOption option = null)
        {
            // Passes every argument, including the optional loadReferenceData and option, to
            // MFGDataManagerUtil.LoadDataWithCache, and turns the returned sequence into a new
            // array.
            return MFGDataManagerUtil.LoadDataWithCache(ctx, pkIds, type, loadReferenceData, option).ToArray();
        }
    }
}
