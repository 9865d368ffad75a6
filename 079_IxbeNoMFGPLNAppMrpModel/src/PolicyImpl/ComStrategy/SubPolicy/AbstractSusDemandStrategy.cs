/*
 * Picks, for one MRP demand row, the BOM substitution rows that apply at its requirement date.
 * GetDemandSubstitutionDataObjects loads the substitution rows of the demand's parent BOM entry
 * through MrpNetCalcUtil, grouped by plan dimension key and then by BOM entry id.
 * BomEntryDateCondition then keeps the effective main rows plus the effective substitute rows that
 * share their replace group and priority. Services are read from the provider once, in the
 * constructor, and each step is virtual so a subclass can replace it.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.ParamOption;
using static IxbeNo.MFG.Common.BusinessEntity.ENG.BomView;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.ComStrategy.SubPolicy
{
    /// <summary>
    /// 提供需求字段及需求字段值,替代关系（含生效日期过滤条件）的基类，所有除BOM外需求都应继承此类
    /// </summary>
    public abstract class AbstractSusDemandStrategy : IDisposable
    {
        #region Properties
        /// <summary>
        /// Kept so later steps can fetch more services, such as the MRP log service used when a
        /// main row has expired.
        /// </summary>
        protected IExtendServiceProvider ExtendServiceProvider { get; private set; }

        protected Kingdee.BOS.Context Context { get; private set; }

        public Kingdee.BOS.Core.Metadata.FormMetadata TargetFormMetaData { get; set; }

        public MrpMetadataContext MrpMetadataContext { get; set; }

        /// <summary>
        /// MRP全局数据上下文，保持MRP分阶段、按批次计算的数据隔离
        /// </summary>
        protected MrpGlobalDataContext MrpGlobalDataContext { get; private set; }
        #endregion

        #region Methods
        public AbstractSusDemandStrategy(IExtendServiceProvider serviceProvider)
        {
            this.ExtendServiceProvider = serviceProvider;
            // These lookups run once here; Context and MrpGlobalDataContext cannot be replaced
            // later because their setters are private, while MrpMetadataContext has a public
            // setter.
            this.MrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            this.Context = serviceProvider.GetService<Kingdee.BOS.Context>();
            this.MrpMetadataContext = serviceProvider.GetService<MrpMetadataContext>();
        }

        public virtual string DemandFilterstring()
        {
            // An empty string means no extra demand condition; subclasses override this to supply
            // one.
            return string.Empty;
        }

        /// <summary>
        /// 在清理未处理运算的需求数据前事件
        /// </summary>
        /// <param name="processObjects"></param>
        /// <returns></returns>
        public virtual IEnumerable<DynamicObject> BeforeProcessDataEntities(IEnumerable<DynamicObject> processObjects)
        {
            // Returns the input unchanged; overrides may filter or alter the rows.
            return processObjects;
        }
        /// <summary>
        /// 获取替代后的数据信息
        /// </summary>
        /// <param name="demandRowView"></param>
        /// <returns></returns>
        public virtual Dictionary<string, Dictionary<string, DynamicObject>> GetDemandSubstitutionDataObjects(DemandData demandRowView)
        {

            //获取对应计划BOM关联分录，替代组，优先序相同的BOM列表   在最近提取的BOM信息表里取
            var bomSubEntryInfo = GetBomSubsEntryInfo(demandRowView);

            //从bomSub信息集合中获取对应满足条件的替代主料记录； 并找出替代分录替代生效的信息，如果不在生效期则报错
            var result = GetMatchBomSubInfo(demandRowView, bomSubEntryInfo);

            // Main and substitute rows are returned grouped by plan dimension key; an empty result
            // means no substitution applies.
            return result;
        }

        /// <summary>
        /// 获取对应物料的替代组替代优先序的BOM信息记录
        /// </summary>
        /// <param name="demandRowView"></param>
        /// <returns></returns>
        public virtual Dictionary<string, Dictionary<string, DynamicObject>> GetBomSubsEntryInfo(DemandData demandRowView)
        {
            // The result maps plan dimension key to a dictionary from BOM entry id, as a string,
            // to that entry's data object, which is the shape BomEntryDateCondition reads.
            return MrpNetCalcUtil.GetBomSubsEntryInfo(this.Context, demandRowView.ParentBomId_Id, demandRowView.BomEntryId, this.ExtendServiceProvider);
        }

        /// <summary>
        /// 获取符合替代条件的bom替代信息   主料信息
        /// </summary>
        /// <param name="demandRowView"></param>
        /// <param name="bomRowDics"></param>
        /// <returns></returns>
        public virtual Dictionary<string, Dictionary<string, DynamicObject>> GetMatchBomSubInfo(DemandData demandRowView, Dictionary<string, Dictionary<string, DynamicObject>> bomRowDics)
        {
            Dictionary<string, Dictionary<string, DynamicObject>> result = new Dictionary<string, Dictionary<string, DynamicObject>>();
            // The empty dictionary created above is replaced by the result of the date check.
            result = this.BomEntryDateCondition(bomRowDics, demandRowView);
            return result;
        }



        /// <summary>
        /// 查找满足生效期的替代主料行
        /// </summary>
        /// <param name="bomRowDics"></param>
        /// <param name="demandRowView"></param>
        /// <returns></returns>
        protected virtual Dictionary<string, Dictionary<string, DynamicObject>> BomEntryDateCondition(Dictionary<string, Dictionary<string, DynamicObject>> bomRowDics, DemandData demandRowView)
        {

            Dictionary<string, Dictionary<string, DynamicObject>> result = new Dictionary<string, Dictionary<string, DynamicObject>>();

            if (bomRowDics.IsEmpty())
            {
                return result;
            }
            // The message is built before the checks but is used only when the demand's own BOM
            // entry is missing from its dimension group.
            string message = string.Format(ResManager.LoadKDString("计划BOM与其对应的物料清单分录的计划维度信息己不一致，" +
                     "计划维度信息包含物料，影响计划的辅助属性等，计划BOM信息：{0}-{1}，对应的BOM分录内码:{2},请及时修正!",
                     "015095000013375", SubSystemType.PLN), demandRowView.RelationBillNo, demandRowView.RelationEntrySeq, demandRowView.BomEntryId);
            //从计划BOM『替换标准』对应的计划维度的信息集合取当前分录替代的对应的BOMid的所有的替代优先级、替代组信息
            if (!bomRowDics.Keys.Contains(demandRowView.DPlanDimKey))
            {
                // A demand whose plan dimension key is absent gets no substitution rows and raises
                // no error.
                return result;
            }
            var dimDic = bomRowDics[demandRowView.DPlanDimKey];
            // The demand's own BOM entry must be present under its dimension; otherwise the run is
            // aborted with the message built above.
            if (!dimDic.Keys.Contains(demandRowView.BomEntryId.ToString()))
            {
                //报错
                MrpServiceContainerUtil.ThrowAbortedMessageException(ExtendServiceProvider, MFGErrorIdConst.PLNErrorId.MrpUnknownError, message);
            }
            // Its OFFSETTIME feeds the start date that every effectivity check below compares
            // against.
            var thisBomRow = (TreeEntity)dimDic[demandRowView.BomEntryId.ToString()];
            //需求日期应该是父子项上发日

            //主料上发日期：上层上发日期 - 本项前置期
            DateTime? startDate = MrpNetCalcUtil.GetParentStartDate(this.Context, demandRowView, thisBomRow.OFFSETTIME, this.ExtendServiceProvider);
            // Collects the (replace group, replace priority) pairs of main rows that are effective
            // at startDate; the second pass uses them to choose substitutes.
            List<long[]> excludePriorityKeys = new List<long[]>();
            //从bomRowDic 的集合获替换组替换优先级，如果和主料相同则匹配  匹配成主料加入列表  根据日期匹配，
            foreach (var dimPlanDic in bomRowDics)
            {
                foreach (var bomRow in dimPlanDic.Value)
                {
                    var bomEntry = (TreeEntity)bomRow.Value;
                    if (bomEntry.IskeyItem)
                    {
                        // Both bounds are inclusive; if startDate is null both comparisons are
                        // false, so no main row counts as effective.
                        if (startDate >= bomEntry.EFFECTDATE && startDate <= bomEntry.EXPIREDATE)
                        {
                            Dictionary<string, DynamicObject> selectGroup;
                            if (!result.TryGetValue(dimPlanDic.Key, out selectGroup))
                            {
                                selectGroup = new Dictionary<string, DynamicObject>();
                                result.Add(dimPlanDic.Key, selectGroup);
                            }
                            // Rows of every dimension are scanned, not only the demand's own, and
                            // each effective main row is stored under its own dimension key.
                            selectGroup.Add(bomEntry.Id.ToString(), bomEntry.DataEntity);
                            long[] key = new long[] { bomEntry.ReplaceGroup, bomEntry.ReplacePriority };
                            if (excludePriorityKeys.Contains(key))
                            {
                                continue;
                            }
                            excludePriorityKeys.Add(key);
                            continue;
                        }
                    }
                    // Reached only by rows that are not effective main rows, because non-main rows
                    // also fail the IskeyItem test here. An expired main row with MATERIALTYPE "1"
                    // discards everything gathered, writes a log entry and returns an empty
                    // result, so the demand gets no substitution.
                    if (StringUtils.EqualsIgnoreCase(bomEntry.MATERIALTYPE, "1") && bomEntry.IskeyItem)
                    {
                        var material = (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(demandRowView.MaterialId_Id);
                        var remark = string.Format("计划BOM需求对应的物料清单分录的替代主料己失效,无须进行替代运算," +
                        "计划BOM信息：单据编码【{0}】 分录【{1}】，对应的物料编码【{2}】!", demandRowView.RelationBillNo, demandRowView.RelationEntrySeq, material.MaterialNumber);
                        this.ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(remark, Enums.PLN_MrpModel.Enu_MrpLogClass.MrpCalcTotalLog, Enums.PLN_MrpModel.Enu_MrpLogDetailClass.LackInfo, false);
                        excludePriorityKeys.Clear();
                        result.Clear();
                        return result;
                    }

                }
            }

            // With no effective main row no substitute can match, so the empty result is returned
            // early.
            if (excludePriorityKeys.IsEmpty())
            {
                return result;
            }
            //按替换组和替换优先级匹配生效的非替代主料行

            foreach (var dimPlanDic in bomRowDics)
            {

                foreach (var noKeyBomRow in dimPlanDic.Value)
                {
                    TreeEntity noKeyBomEntry = (TreeEntity)noKeyBomRow.Value;
                    if (!noKeyBomEntry.IskeyItem)
                    {//过滤非替代主料
                        // Example: if a main row with group 1 and priority 1 is effective,
                        // effective substitutes with group 1 and priority 1 are added, while one
                        // with group 1 and priority 2 is left out.
                        var find = excludePriorityKeys.Exists(t => t[0] == noKeyBomEntry.ReplaceGroup && t[1] == noKeyBomEntry.ReplacePriority);
                        if (find)
                        {
                            if (startDate >= noKeyBomEntry.EFFECTDATE && startDate <= noKeyBomEntry.EXPIREDATE)
                            {
                                Dictionary<string, DynamicObject> selectGroup;
                                if (!result.TryGetValue(dimPlanDic.Key, out selectGroup))
                                {
                                    selectGroup = new Dictionary<string, DynamicObject>();
                                    result.Add(dimPlanDic.Key, selectGroup);
                                }
                                // Substitutes go into the same per-dimension dictionaries as the
                                // main rows; Dictionary.Add throws if that id string is already
                                // present in the dimension.
                                selectGroup.Add(noKeyBomEntry.Id.ToString(), noKeyBomEntry.DataEntity);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Does nothing here; subclasses that hold resources override it.
        /// </summary>
        public virtual void Dispose()
        {

        }
        #endregion
    }
}
