using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;

namespace IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy
{
    /// <summary>
    /// Mrp动态元数据
    /// </summary>
    public interface IMrpDynamicMeta
    {
        /// <summary>
        /// 创建MRP运算元数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="computeId">MRP运算InID</param>
        void InitMrpDynamicMeta(Context ctx, string computeId);

        /// <summary>
        /// 创建MRP计算模型动态表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="computeId">计算InID</param>
        /// <returns>后缀索引</returns>
        long InitMrpCalcMetadata(Context ctx, string computeId);

        /// <summary>
        /// 创建计划订单动态表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="tableSuffix">MRP运算元数据后缀</param>
        void InitPlanOrderMetadata(Context ctx, long tableSuffix);

        /// <summary>
        /// 创建预留动态表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="tableSuffix">MRP运算元数据后缀</param>
        void InitROMetadata(Context ctx, long tableSuffix);

        /// <summary>
        /// 创建预留关系动态表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="tableSuffix">MRP运算元数据后缀</param>
        void InitReserveLinkMetadata(Context ctx, long tableSuffix);

        /// <summary>
        /// 释放临时表名
        /// </summary>
        void CleanMrpCalcMetaTable(Context ctx, FormMetadata mrpCalcMetadata);

        /// <summary>
        /// 释放临时表名
        /// </summary>
        /// <param name="ctx">上下文</param>
        void CleanPlanOrderMetaTable(Context ctx, FormMetadata planOrderMetadata);

        /// <summary>
        /// 释放预留动态表
        /// </summary>
        /// <param name="ctx">上下文</param>
        void CleanROMetaTable(Context ctx, FormMetadata roMetadata);

        /// <summary>
        /// 释放临时表
        /// </summary>
        void CleanReserveLinkMetaTable(Context ctx, FormMetadata reserveLinkMetadata);

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="ctx">上下文</param>
        void CleanMrpDynamicMeta(Context ctx);
    }
}
