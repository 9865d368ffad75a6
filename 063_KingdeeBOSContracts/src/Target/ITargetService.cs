using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.Target;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Target;

namespace Kingdee.BOS.Contracts.Target
{
    /// <summary> 指标服务接口 </summary>
    public interface ITargetService
    {
        /// <summary> 清除指定指标的指标值 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="targetId">指标标识</param>
        void DeleteTargetValue(Context ctx, string targetId);

        /// <summary> 指标运算 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="targetId">指标标识</param>
        ResultInfo ManualRun(Context ctx, string targetId);

        /// <summary>
        /// 根据指标使用对象标识获取指标使用对象列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="objectId">指标使用对象标识</param>
        /// <returns></returns>
        List<TargetUseObjectModel> GetTargetUseObjectList(Context ctx, string objectId);

        /// <summary>
        /// 获取指标值
        /// 
        /// 维度合法性验证+指标值处理+格式化
        /// 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="targetId"></param>
        /// <param name="dimenId"></param>
        /// <param name="useObjId"></param>
        TargetValue GetTargetValue(Context ctx, string targetId, string dimenId, string useObjId);

        /// <summary>
        /// 根据指标使用对象获取指标值(参数的处理规则遵循单据域的处理规则)
        /// 
        /// 维度合法性验证+指标值处理+格式化
        /// 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="targetUseObj"></param>
        /// <param name="dimenValue"></param>
        /// <returns></returns>
        TargetValue GetTargetValue(Context ctx, TargetUseObjectModel targetUseObj, string dimenValue);
    }
}
