/*
 * Turns real planning bills into simulated copies for the first MRP round. A subclass names the
 * source bill ids and the original and simulated metadata. The base then loads those bills, copies
 * each header and entry row into the simulated type and lets the subclass adjust each copy. It
 * saves the copies and then refreshes the simulated tables' sequences. The copies keep the
 * originals' Id values, header and entry alike.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.MrpModel.Util;

namespace IxbeNo.MFG.PLN.App.MrpModel.SimMrp.DSData
{
    /// <summary>
    /// 模拟分区MRP数据包基类
    /// </summary>
    /// <remarks>覆盖以下单据：
    /// 1、未过账采购订单T_PUR_POORDER
    /// 2、未过账采购申请T_PUR_REQUISITION
    /// 3、未过账委外订单T_PUR_SUBPOORDER
    /// 4、未过账委外申请T_PUR_SUBREQORDER
    /// 5、未下达生产订单T_PRD_MO
    /// 6、采购申请建议单T_PLN_REQPURORDER
    /// 7、生产任务建议单T_PLN_PLANORDER
    /// 8、委外申请建议单T_PLN_REQSUBORDER
    /// 9、请购单T_PUR_APPLY
    ///</remarks>
    public abstract class AbstractSimMrpDataPolicy : AbstractMrpDataPolicy
    {
        /// <summary>
        /// 刷新本次运算动态表对应的序列
        /// </summary>
        public abstract void RefreshDynTblSequence();

        /// <summary>
        /// 获取原始单据Id
        /// </summary>
        /// <returns></returns>
        public abstract List<object> GetOrinalBillId();

        /// <summary>
        /// 对模拟保存的dyo对象进行其他处理
        /// </summary>
        /// <param name="simData"></param>
        /// <param name="oriDdata"></param>
        public abstract void ProcessSimDada(DynamicObject simData, DynamicObject oriDdata);

        /// <summary>
        /// 获取原始单据元数据对象
        /// </summary>
        /// <see cref="MrpDynamicMetaDataContainer"/>
        public abstract FormMetadata OriginalBillMetaData { get; }
        /// <summary>
        /// 获取模拟单据元数据对象
        /// </summary>
        /// <see cref="MrpDynamicMetaDataContainer"/>
        public abstract FormMetadata SimBillMetaData { get; }
        protected override bool BeforeExecuteDataPolicy()
        {
            // 事后短缺只有第一轮才需要数据模拟
            return !MrpGlobalDataContext.IsSimMrp;
        }

        /// <summary>
        /// Each stage ends the run when it yields nothing: no ids means no load, and an empty load
        /// means nothing is saved and RefreshDynTblSequence is not called.
        /// </summary>
        protected override void OnExecuteDataPolicy()
        {
            var lstId = GetOrinalBillId();
            if (ListUtils.IsEmpty(lstId))
            {
                return;
            }
            var lstOriBillData = GetOrinalBillData(lstId);
            if (ListUtils.IsEmpty(lstOriBillData))
            {
                return;
            }
            
            ConvertToSimDataAndSave(lstOriBillData);

            RefreshDynTblSequence();
        }

        /// <summary>
        ///     获取源数据
        /// </summary>
        public virtual List<DynamicObject> GetOrinalBillData(List<object> lstId)
        {
            if (ListUtils.IsEmpty(lstId))
            {
                return null;
            }
            // Loads full bills by primary key using the original metadata's object type, so header
            // and entry data follow that metadata rather than the simulated one.
            var dataObjs = AppServiceContext.ViewService.Load(Context, lstId.ToArray(), OriginalBillMetaData.BusinessInfo.GetDynamicObjectType());
            return dataObjs.ToList();
        }

        /// <summary>
        ///     转换为动态数据并保存
        /// </summary>
        /// <param name="lstOriBillData"></param>
        /// <returns></returns>
        public virtual List<DynamicObject> ConvertToSimDataAndSave(List<DynamicObject> lstOriBillData)
        {
            var lstSimData = new List<DynamicObject>();
            // Empty input returns a fresh empty list rather than null.
            if (ListUtils.IsEmpty(lstOriBillData))
            {
                return lstSimData;
            }
            // 记录原始数据和模拟数据对应关系，后续要接着处理模拟数据使用
            var dicMapData = new Dictionary<DynamicObject, DynamicObject>();

            // The simulated type is resolved once and reused for every copy, the key assignment
            // and the save.
            var simDataType = SimBillMetaData.BusinessInfo.GetDynamicObjectType();
            foreach (var oriBillData in lstOriBillData)
            {
                // ProcessSimDada runs on each copy before keys are assigned and the batch is
                // saved, so any change it makes is persisted.
                var simData = CopyOriBillData(oriBillData, simDataType);
                // 调用后续模拟数据处理
                ProcessSimDada(simData, oriBillData);

                dicMapData[oriBillData] = simData;
                lstSimData.Add(simData);
            }
            // Keys are assigned for the whole batch in one call after all copies exist, then
            // MrpModelUtil.SplitSaveData writes the batch; the returned list keeps the input
            // order.
            AppServiceContext.DbUtils.AutoSetPrimaryKey(Context, lstSimData.ToArray(), simDataType);
            MrpModelUtil.SplitSaveData(Context, lstSimData, simDataType);
            return lstSimData;
        }

        /// <summary>
        /// 复制原始单据数据
        /// </summary>
        /// <param name="oriBillData"></param>
        /// <param name="simBillDataType"></param>
        /// <returns></returns>
        /// <remarks>SetFSrcBillNo需要赋原单单号，不然下游不好获取原始单据单号</remarks>
        public virtual DynamicObject CopyOriBillData(DynamicObject oriBillData, DynamicObjectType simBillDataType)
        {
            var simData = new DynamicObject(simBillDataType);
            DataEntityExtend.CopyPropertyValues(simData, oriBillData);
            // Id is set explicitly after the property copy so the simulated header keeps the
            // original bill's key.
            simData["Id"] = oriBillData["Id"];
            foreach (var entity in SimBillMetaData.BusinessInfo.Entrys)
            {
                // Only EntryEntity entries are rebuilt row by row; the header and any other entity
                // kind rely on the property copy above.
                if (!(entity is EntryEntity))
                {
                    continue;
                }

                // Entries are matched by EntryName; a null or empty original collection leaves the
                // simulated entry as the property copy produced it.
                var oriChildrenData = oriBillData[entity.EntryName] as DynamicObjectCollection;
                if (ListUtils.IsEmpty(oriChildrenData))
                {
                    continue;
                }
                var simChildrenData = simData[entity.EntryName] as DynamicObjectCollection;
                var childDataType = simChildrenData.DynamicCollectionItemPropertyType;
                // 清空后重新创建，避免保留其他赋值
                simChildrenData.Clear();
                foreach (var oriChildData in oriChildrenData)
                {
                    var simChildData = new DynamicObject(childDataType);
                    DataEntityExtend.CopyPropertyValues(simChildData, oriChildData);
                    // Each child row also keeps its original Id, so simulated entry rows share
                    // keys with the originals.
                    simChildData["Id"] = oriChildData["Id"];
                    simChildrenData.Add(simChildData);
                }
            }

            return simData;
        }
    }
}
