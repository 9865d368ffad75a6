/*
 * Declares the extension points an MRP run calls to customise its low-level (BOM level) handling.
 * The operations build the lowest-BOM-code data and update level and timing fields on individual
 * demand and material rows. Others choose which demand entry ids to write off, either from
 * upper-level supply or from compute data, and return SQL text for ATO write-off. The rest load
 * the materials of one or several low levels into memory and expose the low-level code table name
 * and a code dictionary. Most operations receive an IExtendServiceProvider for reaching further
 * services, and no implementation is shown.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.PLN.ParamOption;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy
{
    /// <summary>
    /// Implementations receive the calculation state only through the parameters;
    /// GetIsNeedAtoWriteOffDemandSql and GetAtoDemandRowsSql return SQL as strings rather than
    /// running it.
    /// </summary>
    public interface IMRPCustomizePolicy
    {
        //计算提前期的最低层
        DynamicObjectCollection GenerateLowestBomCode(Context ctx, LowestBomCodeOption lowestBomCodeOption);
        //计算需求的时间字段
        void UpdateDemandInfo(IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.DemandData demandRow, IxbeNo.Core.MFG.IExtendServiceProvider serviceProvider);
        //物料层级信息
        void UpdateMaterialLLCInfo(IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.MaterialData materialRow, IxbeNo.Core.MFG.IExtendServiceProvider serviceProvider);
        //上下级计算，默认获取需求LLC等于物料LLC
        List<object> GetDemandEntryIdsByPreLevelSupply(Context ctx, MrpDemandDataContext mrpDemandDataCtx, List<OriBillInfo> supplyOfHasNextLevelDemand, EntryEntity demandEntryEntity, IxbeNo.Core.MFG.IExtendServiceProvider serviceProvider);

        //按bomcode计算获取核销需求的内码
        List<object> GetDemandEntryIdsByComputeData(Context ctx, MrpDemandDataContext mrpDemandDataCtx, EntryEntity demandEntryEntity, IxbeNo.Core.MFG.IExtendServiceProvider serviceProvider);
        /// <summary>
        /// 获取ATO核销时使用产品BOM核销的语句
        /// </summary>
        /// <param name="lowBomcode"></param>
        /// <returns></returns>
        string GetIsNeedAtoWriteOffDemandSql(long lowBomcode, IExtendServiceProvider serviceProvider);
        /// <summary>
        /// 获取ATO核销的典型需求
        /// </summary>
        /// <param name="lstMaterial"></param>
        /// <param name="lowBomcode"></param>
        /// <param name="materialTemTabeName"></param>
        /// <param name="DemandEntryEntity"></param>
        /// <returns></returns>
        string GetAtoDemandRowsSql(IEnumerable<long> lstMaterial, long lowBomcode, string materialTemTabeName, EntryEntity DemandEntryEntity, IExtendServiceProvider serviceProvider);

        /// <summary>
        /// 根据指定的低层码，加载启用精确计算时，该层类的物料到内存中
        /// </summary>
        void LoadLowestMaterialToMemory(long i, IExtendServiceProvider serviceProvider);

        /// <summary>
        /// List form of LoadLowestMaterialToMemory: takes several low-level codes in one call,
        /// where the overload above takes a single code.
        /// </summary>
        void LoadLowestMaterialToMemory(List<long> lstLowesetLevel, IExtendServiceProvider serviceProvider);

        /// <summary>
        /// 获取当前低层码
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        List<long> GetCurrentLowestCode(Context ctx, string tableName, IExtendServiceProvider serviceProvider);

        /// <summary>
        /// 低层码数据表名称
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        string GetLowestCodeTableName(Context ctx, OperateOption option);

        /// <summary>
        /// 低层码集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        Dictionary<string, long> GetDicLowestBomCode(Context ctx, OperateOption option);
    }
}
