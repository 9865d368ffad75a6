/*
 * Recomputes the substitution ratios (替代比例) of production or outsourcing material-list entries
 * before MRP processes their demand rows, then replaces the original demand rows with rows rebuilt
 * from the recalculated entries. BeforeProcessDataEntities drives the pass: it loads the lists
 * behind demand rows that carry a ReplacePolicy, filters each list-plus-ReplaceGroup set through
 * ValidatorPPBomDatas, locks the surviving lists with network control, and passes them to
 * ResetPPBomDemand. ResetPPBomDemand sets type 1 entries to a 100 use rate and the others to 0,
 * releases reservations, saves, and builds virtual BOM rows into DicVirBomEntry.
 * CreateDemandByPPBomEntry then maps the returned entries to new demand rows. Derived classes
 * supply the metadata, the quantity formulas (CalStdQty to CalWipQty), the downstream and
 * precise-selection checks, and the order status.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using static IxbeNo.Core.BD.Enums;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.App;
using static IxbeNo.MFG.Common.BusinessEntity.ENG.BomView;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.MrpModel;
using IxbeNo.MFG.PLN.App.MrpModel.Util;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.ComStrategy.SubPolicy
{
    /// <summary>
    /// 生产委外用料清单替代比例计算策略
    /// </summary>
    public abstract class AbstractPPBomSubStrategy : AbstractSusDemandStrategy
    {
        /// <summary>
        /// 物料特征
        /// </summary>
        public Dictionary<string, Dictionary<string, Dictionary<string, DynamicObject>>> DicVirBomEntry = new Dictionary<string, Dictionary<string, Dictionary<string, DynamicObject>>>();

        /// <summary>
        /// 使用BomNo做标识
        /// </summary>
        public Dictionary<string, UnitConvert> DicPPBomEntryRate = new Dictionary<string, UnitConvert>();

        /// <summary>
        /// 菜单code
        /// </summary>
        public string PPBomFormId { get; set; }

        /// <summary>
        /// 用料清单对应的需求数据获取字段映射
        /// </summary>
        public List<FieldMapHandle> PPBomDemandFieldMapHandles { get; set; }

        /// <summary>
        /// 用料清单Bom单据的元数据
        /// </summary>
        public Entity BomEntryMeata { get; set; }

        /// <summary>
        /// 需要重新计算的分录Id
        /// </summary>
        public HashSet<string> LstReSubCalEntryIds { get; set; }

        /// <summary>
        /// 用料清单元数据
        /// </summary>
        public abstract FormMetadata PPBomMetaData { get; }

        /// <summary>
        /// 用料清单分录元数据
        /// </summary>
        public abstract Entity PPBomEntryMetaData { get; }

        /// <summary>
        /// 计算标准用量方法
        /// </summary>
        /// <param name="rowData">当前用料清单的分录行</param>
        /// <param name="ppbomData">当前分录行对应的主表</param>
        /// <param name="stdQty">输出标准用量</param>
        /// <param name="baseStdQty">输出基本用量</param>
        public abstract void CalStdQty(Context ctx, DynamicObject rowData, DynamicObject ppbomData, out decimal stdQty, out decimal baseStdQty);

        /// <summary>
        /// 计算需求用量方法
        /// </summary>
        /// <param name="rowData">当前用料清单的分录行</param>
        /// <param name="ppbomData">当前分录行对应的主表</param>
        /// <param name="needQty">输出需求用量</param>
        /// <param name="baseNeedQty">输出基本需求用量</param>
        public abstract void CalNeedQty(Context ctx, DynamicObject rowData, DynamicObject ppbomData, out decimal needQty, out decimal baseNeedQty);

        /// <summary>
        /// 计算需领用量方法
        /// </summary>
        /// <param name="rowData">当前用料清单的分录行</param>
        /// <param name="ppbomData">当前分录行对应的主表</param>
        /// <param name="mustQty">输出需领用量</param>
        /// <param name="baseMustQty">输出基本需领用量</param>
        public abstract void CalMustQty(Context ctx, DynamicObject rowData, DynamicObject ppbomData, out decimal mustQty, out decimal baseMustQty);

        /// <summary>
        /// 计算已领用量方法
        /// </summary>
        /// <param name="rowData">当前用料清单的分录行</param>
        /// <param name="ppbomData">当前分录行对应的主表</param>
        /// <param name="consumeQty">输出已领用量</param>
        /// <param name="baseConsumeQty">输出基本已领用量</param>
        public abstract void CalConsumeQty(Context ctx, DynamicObject rowData, DynamicObject ppbomData, out decimal consumeQty, out decimal baseConsumeQty);

        /// <summary>
        /// 计算在制数量方法
        /// </summary>
        /// <param name="rowData">当前用料清单的分录行</param>
        /// <param name="ppbomData">当前分录行对应的主表</param>
        /// <param name="wipQty">输出在制数量</param>
        /// <param name="baseWipQty">输出基本在制数量</param>
        public abstract void CalWipQty(Context ctx, DynamicObject rowData, DynamicObject ppbomData, out decimal wipQty, out decimal baseWipQty);

        /// <summary>
        /// 判断用料清单是否存在领料单下推领料通知单已下推生产用料清单的数据，如果存在，则不能进行替代比例重算
        /// </summary>
        /// <param name="ppbomEntry">当前用料清单的分录数据集合</param>
        /// <returns></returns>
        public abstract bool IsPPbomEntryExistsSelQty(List<DynamicObject> ppbomEntry);

        /// <summary>
        /// 判断替代BOM是不是都存在于精准选料列表的物料字段下（注：原有选料替代逻辑没有校验这种场景）
        /// </summary>
        /// <param name="ppbomEntry">用料清单分录数据</param>
        public abstract bool IsPPbomMaterialInPreciseSel(List<DynamicObject> ppbomEntry);

        /// <summary>
        /// 获取订单业务状态表达式
        /// </summary>
        /// <param name="ppbomData">用料清单主表数据</param>
        public abstract string GetOrderStatus(DynamicObject ppbomData);

        /// <summary>
        /// 用料清单对应需求数据的策略ID
        /// </summary>
        public abstract long PPBOMDemandDataPolicyId { get; }

        /// <summary>
        /// PPBomMetaData is read inside this constructor, and derived constructor bodies run only
        /// after it, so overrides must return the metadata without relying on state set in their
        /// own constructor body.
        /// </summary>
        public AbstractPPBomSubStrategy(IExtendServiceProvider serviceProvider) : base(serviceProvider)
        {
            // 需求数据的元数据需要设置为计划订单元数据
            TargetFormMetaData = PPBomMetaData;

            // The list form id is used as FormID in reservation release rows and in the
            // OriBillInfo records written for next-level demand.
            PPBomFormId = PPBomMetaData.BusinessInfo.GetForm().Id;
            // This is the BOM tree entry metadata; its DynamicObjectType is used to create the
            // virtual BOM rows and to load their reference objects.
            BomEntryMeata = MrpMetadataContext.BomMetadata.BusinessInfo.GetEntity("FTreeEntity");
            // ValidatorPPBomDatas fills this set. The shown code only adds to it, so ids
            // accumulate over repeated calls on one instance.
            LstReSubCalEntryIds = new HashSet<string>();
        }

        /// <summary>
        /// These are the locks taken in BeforeProcessDataEntities. StopNetWorkControl releases and
        /// clears them, and Dispose calls it. DicVirBomEntry is keyed by the key item's list entry
        /// id, which GetBomSubsEntryInfo looks up through RelationEntryId. DicPPBomEntryRate is
        /// keyed by GetUnitKey strings.
        /// </summary>
        public List<NetworkCtrlResult> networkCtrlResults = new List<NetworkCtrlResult>();

        /// <summary>
        /// 处理前对存在替代策略的用料清单需求进行替代比例重算
        /// </summary>
        /// <param name="processObjects">需求数据</param>
        public override IEnumerable<DynamicObject> BeforeProcessDataEntities(IEnumerable<DynamicObject> processObjects)
        {
            // With empty input there is nothing to recalculate, so the same sequence is returned.
            if (ListUtils.IsEmpty(processObjects))
            {
                return processObjects;
            }

            // The input is materialised once so demand rows can be removed and added below; the
            // returned list is this copy, not the caller's sequence.
            var lstProcessObjects = processObjects.ToList();
            var lstSubDemand = new List<DemandData>();
            foreach (var demandRow in lstProcessObjects)
            {
                // Only rows with a non-blank ReplacePolicy belong to a substitution group and take
                // part; all other rows pass through untouched.
                var replacePolicy = demandRow.GetDynamicValue<string>("ReplacePolicy");
                if (!string.IsNullOrWhiteSpace(replacePolicy))
                {
                    lstSubDemand.Add(new DemandData(demandRow));
                }
            }

            if (ListUtils.IsEmpty(lstSubDemand))
            {
                return lstProcessObjects;
            }

            // RelationInterId holds the list header id. Distinct ids make each list load once,
            // even when several of its entries raised demand.
            var ppbomIds = lstSubDemand.Select(p => Convert.ToInt64(p.RelationInterId)).Distinct().ToList();
            var ppbomDatas = AppServiceContext.ViewService.Load(Context, ppbomIds.Select(p => (object)p).ToArray(), PPBomMetaData.BusinessInfo.GetDynamicObjectType());
            if (ListUtils.IsEmpty(ppbomDatas))
            {
                return lstProcessObjects;
            }

            // Headers are keyed by the string form of Id, which matches the string RelationInterId
            // on the demand rows used in later lookups.
            var dicPPBomData = ppbomDatas.ToDictionary(p => p.GetDynamicValue<string>("Id"));
            // 按用料清单ID+替代组分组
            var dicPPbomEntry = ppbomDatas
                .SelectMany(p => p.GetDynamicValue<DynamicObjectCollection>(PPBomEntryMetaData.EntryName))
                .GroupBy(d => string.Format("{0}_{1}", (d.Parent as DynamicObject)["Id"].ToString(), d.GetDynamicValue<long>("ReplaceGroup")))
                .ToDictionary(x => x.Key);

            // This returns only demand rows whose list-and-group key passed every check. Along the
            // way it fills LstReSubCalEntryIds and logs some of the rejected groups.
            var lstNeedReSetDemand = ValidatorPPBomDatas(lstSubDemand, dicPPbomEntry);
            if (ListUtils.IsEmpty(lstNeedReSetDemand))
            {
                return lstProcessObjects;
            }

            // Keeps only the headers that still have at least one demand row to reset.
            var lstSubPPBomData = dicPPBomData.Where(p => lstNeedReSetDemand.Select(d => d.RelationInterId).Contains(p.Key)).Select(x => x.Value).ToList();
            // Under precise selection this trims the list in place, which is why emptiness is
            // checked after the call rather than before.
            RepairPPBomByPreSelCal(lstSubPPBomData);
            if (ListUtils.IsEmpty(lstSubPPBomData))
            {
                return lstProcessObjects;
            }

            // 启动网控，防止用料清单被同时修改
            networkCtrlResults = MFGBaseDataHelperUtil.StartNetworkCtrl(Context, PPBomMetaData, lstSubPPBomData, "Edit", this.MrpGlobalDataContext.BillNo);
            // Only headers whose lock was granted are returned; only these may be changed and
            // saved.
            var lstSucessPPBom = MFGBaseDataHelperUtil.FindSucessDataFormNCResult(lstSubPPBomData, networkCtrlResults);
            var sucessIds = new HashSet<string>(lstSucessPPBom.Select(s => s.GetDynamicValue<string>("Id")));
            // Some lists are being edited elsewhere. Depending on NoAbortWhenPPBomSubCalNC,
            // StopMrpAndShowNWMessage either logs and continues with the locked lists, or releases
            // every lock and aborts the run.
            if (lstSucessPPBom.Count != lstSubPPBomData.Count)
            {
                var lstFailPPBom = lstSubPPBomData.Except(lstSucessPPBom).ToList();
                StopMrpAndShowNWMessage(lstFailPPBom);
            }

            // No list could be locked, so nothing is changed; any locks are released and the rows
            // are returned as they were.
            if (ListUtils.IsEmpty(sucessIds))
            {
                StopNetWorkControl();
                return lstProcessObjects;
            }

            // The loop walks backwards so RemoveAt does not shift rows not yet visited. Demand
            // rows of unlocked lists are dropped here, so they stay in lstProcessObjects with
            // their original quantities.
            for (var index = lstNeedReSetDemand.Count - 1; index >= 0; index--)
            {
                var ppbomId = lstNeedReSetDemand[index].RelationInterId.StringNullTrim();
                if (!sucessIds.Contains(ppbomId))
                {
                    lstNeedReSetDemand.RemoveAt(index);
                }
            }

            // Conversions are loaded ahead of the quantity recalculation because
            // ConvertToBaseUnitQty reads this dictionary for every row whose unit differs from its
            // base unit.
            DicPPBomEntryRate = GetUnitRate(lstSucessPPBom);
            var lstNewPPBomEntry = ResetPPBomDemand(lstNeedReSetDemand, dicPPBomData, dicPPbomEntry);
            // The new rows reuse the object type of an existing demand row so they have the same
            // shape. The rows' DataEntity objects stay reachable after being removed from the
            // list.
            var demandType = lstNeedReSetDemand.FirstOrDefault().DataEntity.DynamicObjectType;
            // Original rows of the recalculated groups are taken out; their replacements are built
            // from the updated entries below.
            foreach (var demandRow in lstNeedReSetDemand)
            {
                lstProcessObjects.Remove(demandRow.DataEntity);
            }

            // The field mapping is built once per instance; CreateDemandByPPBomEntry applies it to
            // every new row.
            SetFieldMapHandles();
            var lstNewDemand = CreateDemandByPPBomEntry(lstNewPPBomEntry, demandType);
            if (!ListUtils.IsEmpty(lstNewDemand))
            {
                lstProcessObjects.AddRange(lstNewDemand);
                // Under precise selection, the source entry of each new demand is recorded as
                // having next-level demand.
                AddPPBomDemandToNextLevel(lstNewDemand);
            }
            return lstProcessObjects;
        }

        /// <summary>
        /// 精准选料时，去掉产品不在物料范围内的用料清单
        /// </summary>
        /// <param name="lstNWPPBom">用料清单</param>
        private void RepairPPBomByPreSelCal(List<DynamicObject> lstNWPPBom)
        {
            // This filter applies only under precise selection and only when not every plan object
            // is in scope.
            if (this.MrpGlobalDataContext.IsAllPlanObjects || !this.MrpGlobalDataContext.IsPreciseSelBill)
            {
                return;
            }

            // A HashSet gives constant-time lookups against the selected material ids.
            var materialIds = new HashSet<long>(this.MrpGlobalDataContext.MaterialDataPkIds);
            // Backwards loop so RemoveAt is safe. A list is dropped when its header product
            // (MaterialId_Id) is not among the selected materials; because the caller's list
            // changes in place, such lists are neither locked nor saved.
            for (var index = lstNWPPBom.Count - 1; index >= 0; index--)
            {
                var materialId = lstNWPPBom[index].GetDynamicValue<long>("MaterialId_Id");
                if (!materialIds.Contains(materialId))
                {
                    lstNWPPBom.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// 精准选料时，记录存在下阶需求的用料清单
        /// </summary>
        /// <param name="lstNewDemand">新生成的需求</param>
        private void AddPPBomDemandToNextLevel(List<DynamicObject> lstNewDemand)
        {
            // Next-level demand is tracked only under precise selection; otherwise, or when no new
            // rows were made, nothing is recorded.
            if (!this.MrpGlobalDataContext.IsPreciseSelBill)
            {
                return;
            }

            if (ListUtils.IsEmpty(lstNewDemand))
            {
                return;
            }

            foreach (var demandRow in lstNewDemand)
            {
                // Each record holds the list form id plus the header and entry ids carried by the
                // new demand row.
                var oriBillInfo = new OriBillInfo(PPBomFormId, demandRow.GetDynamicValue<string>("RelationInterId"), demandRow.GetDynamicValue<string>("RelationEntryId"));
                this.MrpGlobalDataContext.SupplyOfHasNextLevelDemand.Add(oriBillInfo);
            }
        }

        /// <summary>
        /// 重置用料清单替代组的用量，释放预留并保存，返回需重新生成需求的分录
        /// </summary>
        /// <param name="subItems">替代的需求</param>
        /// <param name="dicPPBomData">用料清单字典</param>
        /// <param name="dicPPbomEntryByIdGroup">按用料清单ID+替代组分组的分录</param>
        public virtual List<DynamicObject> ResetPPBomDemand(List<DemandData> subItems, Dictionary<string, DynamicObject> dicPPBomData, Dictionary<string, IGrouping<string, DynamicObject>> dicPPbomEntryByIdGroup)
        {
            // Demand rows are grouped per list, so each list is updated and added to the save
            // batch once, even when several of its groups change.
            var lstGroupDemand = subItems.GroupBy(p => p.RelationInterId).ToList();
            var lstSubPPBomEntry = new List<DynamicObject>();
            var lstNeedSavePPBom = new List<DynamicObject>();
            var dicSubPPBomEntry = new Dictionary<string, List<DynamicObject>>();
            // Release rows from every processed group are gathered, so one ReleaseReserveLink call
            // frees all their reservations.
            var reserveLinkService = ExtendServiceProvider.GetService<IReserveLinkService>();
            var releaseArgs = new ReserveArgs<ReleaseRowInfo>();
            var lstReleaseRows = new List<ReleaseRowInfo>();

            foreach (var group in lstGroupDemand)
            {
                // The group key is a header id. It is present because these demand rows were
                // matched to loaded headers in BeforeProcessDataEntities.
                var ppbomData = dicPPBomData[group.Key];
                var replaceGroups = group.Select(p => p.ReplaceGroup).Distinct().ToList();
                if (ListUtils.IsEmpty(replaceGroups))
                {
                    continue;
                }

                // Contains compares by reference, which keeps each header once in the save list.
                if (!lstNeedSavePPBom.Contains(ppbomData))
                {
                    lstNeedSavePPBom.Add(ppbomData);
                }

                foreach (var replaceGroup in replaceGroups)
                {
                    // Uses the same key format as dicPPbomEntry. ValidatorPPBomDatas already
                    // confirmed this key exists, otherwise the run was aborted there.
                    var groupKey = string.Format("{0}_{1}", group.Key, replaceGroup);
                    var lstGroupEntry = dicPPbomEntryByIdGroup[groupKey].ToList();
                    List<DynamicObject> lstMatchItem;
                    // Sets use rates and quantities on all rows of the group. Returns the key type
                    // 1 item, or null, with the other type 1 rows in lstMatchItem.
                    var keyItem = UpdatePPBomSubGroupUseRate(ppbomData, lstGroupEntry, out lstMatchItem);
                    // Every row of the group has its reservations released, including rows set to
                    // 0, since all of their quantities were rewritten.
                    lstReleaseRows.AddRange(CreateReleaseRow(ppbomData, lstGroupEntry));
                    // A group without a key item adds no entries and builds no virtual BOM,
                    // although its rows were still updated and the header is still saved.
                    if (keyItem != null && !lstSubPPBomEntry.Contains(keyItem))
                    {
                        lstSubPPBomEntry.Add(keyItem);
                        var keyItemId = keyItem["Id"].ToString();
                        // The whole group, substitutes included, is stored under the key item's
                        // entry id, and that id later keys DicVirBomEntry.
                        dicSubPPBomEntry[keyItemId] = lstGroupEntry.ToList();
                        foreach (var matchItem in lstMatchItem)
                        {
                            if (!lstSubPPBomEntry.Contains(matchItem))
                            {
                                lstSubPPBomEntry.Add(matchItem);
                            }
                        }
                    }
                }
            }

            // Release and save run only when at least one header was reached. All touched headers
            // are saved in one call, after reservations are released and before virtual BOMs are
            // built.
            if (!ListUtils.IsEmpty(lstNeedSavePPBom))
            {
                releaseArgs.SelectRows = lstReleaseRows;
                reserveLinkService.ReleaseReserveLink(Context, releaseArgs, null);
                SaveTargePPBomBill(lstNeedSavePPBom);
            }

            var dicVirBomEntry = new Dictionary<string, List<DynamicObject>>();
            if (!ListUtils.IsEmpty(dicSubPPBomEntry))
            {
                var lstAllVirBomEntry = new List<DynamicObject>();
                // Net demand rates for every stored group are read in one query, keyed by
                // BOMEntryID.
                var bomNetDemandRateDct = GetBomNetDemandRateDct(dicSubPPBomEntry);
                foreach (var subEntry in dicSubPPBomEntry)
                {
                    // Each group becomes a set of virtual BOM rows under its own virtual BOM
                    // header.
                    var lstVirBomEntry = ConvertPPBomEntryToBomEntry(subEntry.Value, bomNetDemandRateDct);
                    lstAllVirBomEntry.AddRange(lstVirBomEntry);
                    dicVirBomEntry[subEntry.Key] = lstVirBomEntry;
                }

                if (!ListUtils.IsEmpty(lstAllVirBomEntry))
                {
                    // Reference objects such as the child material are loaded onto the virtual
                    // rows. CreateVirBomEntryDic reads MATERIALIDCHILD and BOMID from them, so
                    // this step must come first.
                    AppServiceContext.DBService.LoadReferenceObject(Context, lstAllVirBomEntry.ToArray(), BomEntryMeata.DynamicObjectType, true);
                    foreach (var virBomEntry in dicVirBomEntry)
                    {
                        // Each key item's entry id maps to its virtual rows, grouped by material
                        // key.
                        DicVirBomEntry[virBomEntry.Key] = CreateVirBomEntryDic(virBomEntry.Value);
                    }
                }
            }

            // The returned list holds key items and their matching type 1 rows only; rows set to 0
            // do not become demand.
            return lstSubPPBomEntry;
        }

        /// <summary>
        /// 根据UnitRate取计算找到对应需求分录进行计算
        /// </summary>
        /// <param name="lstPPBomEntry">用料清单分录</param>
        /// <param name="bomNetDemandRateDct">单耗毛需求系数字典</param>
        public virtual List<DynamicObject> ConvertPPBomEntryToBomEntry(List<DynamicObject> lstPPBomEntry, Dictionary<long, decimal> bomNetDemandRateDct)
        {
            var lstTargetEntry = new List<DynamicObject>();

            // Empty input gives an empty list without building a header.
            if (ListUtils.IsEmpty(lstPPBomEntry))
            {
                return lstTargetEntry;
            }

            // All rows come from one group of one list, so the first row's parent serves as the
            // header for all of them.
            var ppbomData = lstPPBomEntry.FirstOrDefault().Parent as DynamicObject;
            // The virtual header takes the list's product and units as parent, with quantity 1 in
            // both units.
            var bomData = new DynamicObject(MrpMetadataContext.BomMetadata.BusinessInfo.GetDynamicObjectType());
            bomData["MATERIALID_Id"] = ppbomData["MaterialID_Id"];
            bomData["BaseUnitId_Id"] = ppbomData["BaseUnitID_Id"];
            bomData["FUNITID_Id"] = ppbomData["UnitID_Id"];
            bomData["Qty"] = 1;
            bomData["BaseQty"] = 1;

            // Each virtual row is added both to this header's TreeEntity collection and to the
            // returned list.
            var lstBomEntry = bomData["TreeEntity"] as DynamicObjectCollection;

            #region 将用料清单虚拟为bom

            foreach (var ppbomEntryRow in lstPPBomEntry)
            {
                var targetentry = new DynamicObject(BomEntryMeata.DynamicObjectType);
                // 复制原分录，用于问题定位，如字段发布修改等
                targetentry.CopyPropertyValues(ppbomEntryRow);
                // Fields whose names differ between a list entry and a BOM entry are assigned one
                // by one.
                targetentry["MATERIALTYPE"] = ppbomEntryRow["MaterialType"];
                targetentry["MATERIALIDCHILD_Id"] = ppbomEntryRow["MaterialID_Id"];
                targetentry["CHILDUNITID_Id"] = ppbomEntryRow["UnitID_Id"];
                targetentry["ChildBaseUnitID_Id"] = ppbomEntryRow["BaseUnitID_Id"];
                targetentry["AuxPropId"] = ppbomEntryRow["AuxPropID"];
                targetentry["AuxPropId_Id"] = ppbomEntryRow["AuxPropID_Id"];
                targetentry["NUMERATOR"] = ppbomEntryRow["Numerator"];
                targetentry["BaseNumerator"] = ppbomEntryRow["BaseNumerator"];
                targetentry["DENOMINATOR"] = ppbomEntryRow["Denominator"];
                targetentry["BaseDenominator"] = ppbomEntryRow["BaseDenominator"];
                targetentry["FISGETSCRAP"] = ppbomEntryRow["IsGetScrapd"];
                targetentry["FSCRAPRATE"] = ppbomEntryRow["ScrapRate"];
                targetentry["FIXSCRAPQTY"] = ppbomEntryRow["FixScrapQty"];
                targetentry["BaseFixscrapQty"] = ppbomEntryRow["BaseFixScrapQTY"];
                targetentry["ReplaceGroup"] = ppbomEntryRow["ReplaceGroup"];
                targetentry["ReplacePolicy"] = ppbomEntryRow["ReplacePolicy"];
                targetentry["ReplaceType"] = ppbomEntryRow["ReplaceType"];
                targetentry["ReplacePriority"] = ppbomEntryRow["ReplacePriority"];
                // MRPPriority also takes the replace priority.
                targetentry["MRPPriority"] = ppbomEntryRow["ReplacePriority"];
                targetentry["IskeyItem"] = ppbomEntryRow["IsKeyItem"];
                targetentry["ISKEYCOMPONENT"] = ppbomEntryRow["IsKeyComponent"];
                // STEntryId keeps the id of the source list entry.
                targetentry["STEntryId"] = Convert.ToInt64(ppbomEntryRow["Id"]);
                targetentry["ParentRowId"] = ppbomEntryRow["ParentRowId"];
                // 找到BomEntryId对应的NetDemandRate进行赋值BUG731821
                var bomEntryId = ppbomEntryRow.GetDynamicValue<long>("BOMEntryID");
                // When no rate came back for this BOMEntryID, NETDEMANDRATE is not assigned here.
                decimal netDemandRate = 0;
                if (bomNetDemandRateDct.TryGetValue(bomEntryId, out netDemandRate))
                {
                    targetentry["NETDEMANDRATE"] = netDemandRate;
                }
                // The virtual row's Id equals the list entry id. CreateDemandByPPBomEntry relies
                // on this when BOMEntryID is 0, using the entry id as BomEntryId.
                var rowId = Convert.ToInt64(ppbomEntryRow["Id"]);
                targetentry["Id"] = rowId;
                lstBomEntry.Add(targetentry);
                lstTargetEntry.Add(targetentry);
            }

            #endregion

            return lstTargetEntry;
        }

        /// <summary>
        /// 构建虚拟的PPBom字典
        /// </summary>
        public virtual void BulidPPBomVirtualBom()
        {
        }

        /// <summary>
        /// 获取半成品的子阶替代字典
        /// </summary>
        /// <param name="demandRowView">Open泛型类需求数据行</param>
        /// <returns>key-对应需求的主表ID_分录ID,value-对应该需求行的替代bom子阶信息</returns>
        public override Dictionary<string, Dictionary<string, DynamicObject>> GetBomSubsEntryInfo(DemandData demandRowView)
        {
            // On a miss, TryGetValue sets dicSub to null, so the caller gets null rather than the
            // empty dictionary created here. Entries exist only for key items handled by
            // ResetPPBomDemand.
            var dicSub = new Dictionary<string, Dictionary<string, DynamicObject>>();
            DicVirBomEntry.TryGetValue(demandRowView.RelationEntryId, out dicSub);
            return dicSub;
        }

        /// <summary>
        /// 根据需求数据获取对应的Bom子阶替代信息
        /// </summary>
        /// <param name="demandRowView">需求单行数据</param>
        /// <param name="bomRowDics">bom子阶字典|key--主表ID_主表物料的特征值MD5;value--bom子阶DynamicObject字典,key--分录ID,value--bom数据</param>
        /// <returns>key-对应需求物料的主表ID_分录ID,value-对应该物料的Bom替代子阶信息</returns>
        public override Dictionary<string, Dictionary<string, DynamicObject>> GetMatchBomSubInfo(DemandData demandRowView, Dictionary<string, Dictionary<string, DynamicObject>> bomRowDics)
        {
            // Empty input gives an empty result.
            var dicMatchItem = new Dictionary<string, Dictionary<string, DynamicObject>>();
            if (ListUtils.IsEmpty(bomRowDics))
            {
                return dicMatchItem;
            }

            // Pass one takes every key item and records its ReplaceGroup and ReplacePriority pair.
            var lstKey = new List<long[]>();
            foreach (var bom in bomRowDics)
            {
                foreach (var row in bom.Value)
                {
                    var bomRow = (TreeEntity)row.Value;
                    // 先找到关键件
                    if (bomRow.IskeyItem)
                    {
                        Dictionary<string, DynamicObject> dicItem;
                        if (!dicMatchItem.TryGetValue(bom.Key, out dicItem))
                        {
                            dicItem = new Dictionary<string, DynamicObject>();
                            dicMatchItem.Add(bom.Key, dicItem);
                        }
                        // Results keep the outer key of bomRowDics, with rows keyed by their Id.
                        dicItem.Add(bomRow.Id.ToString(), bomRow.DataEntity);
                        var key = new[] { bomRow.ReplaceGroup, bomRow.ReplacePriority };
                        if (!lstKey.Contains(key))
                        {
                            lstKey.Add(key);
                        }
                    }
                }
            }

            // Pass two adds a non-key row when its group and priority equal any recorded pair,
            // whichever outer key that pair came from. Example: a key item in group 1, priority 1
            // picks up a non-key row in group 1, priority 1, but not one with priority 2.
            foreach (var bom in bomRowDics)
            {
                foreach (var bomrow in bom.Value)
                {
                    var noKeyBomRow = (TreeEntity)bomrow.Value;
                    // 再找匹配项替代组+优先级
                    if (!noKeyBomRow.IskeyItem)
                    {
                        var bMatch = lstKey.Exists(key => key[0] == noKeyBomRow.ReplaceGroup && key[1] == noKeyBomRow.ReplacePriority);
                        if (bMatch)
                        {
                            Dictionary<string, DynamicObject> dicItem;
                            if (!dicMatchItem.TryGetValue(bom.Key, out dicItem))
                            {
                                dicItem = new Dictionary<string, DynamicObject>();
                                dicMatchItem.Add(bom.Key, dicItem);
                            }
                            dicItem.Add(noKeyBomRow.Id.ToString(), noKeyBomRow.DataEntity);
                        }
                    }
                }
            }

            return dicMatchItem;
        }

        /// <summary>
        ///  更新生产用料清单的替代组替代优先级相关信息
        /// </summary>
        /// <param name="ppbomData">用料清单单据</param>
        /// <param name="lstSubPPBomEntry">必须替代的生产用料清单分录</param>
        /// <param name="lstMatchItem">匹配替代分录</param>
        /// <returns>替代组对应的关键件</returns>
        public virtual DynamicObject UpdatePPBomSubGroupUseRate(DynamicObject ppbomData, List<DynamicObject> lstSubPPBomEntry, out List<DynamicObject> lstMatchItem)
        {
            // Each row is set by its MaterialType. Type 1 rows get a 100 rate and recalculated
            // quantities; all other rows get 0 and zeroed quantities.
            DynamicObject keyItem = null;
            lstMatchItem = new List<DynamicObject>();
            foreach (var rowData in lstSubPPBomEntry)
            {
                var materialType = rowData.GetDynamicValue<string>("MaterialType");
                var isKeyItem = rowData.GetDynamicValue<bool>("IsKeyItem");
                var useRate = rowData.GetDynamicValue<decimal>("UseRate");
                if (materialType.Equals("1"))
                {
                    if (isKeyItem)
                    {
                        // If a group has more than one key item, the last one seen is returned.
                        keyItem = rowData;
                    }
                    else
                    {
                        lstMatchItem.Add(rowData);
                    }
                    UpdatePPBomQtryByUseRate(rowData, ppbomData, 100);
                }
                else
                {
                    UpdatePPBomQtryByUseRate(rowData, ppbomData, 0);
                }
            }

            return keyItem;
        }

        /// <summary>
        /// 根据数据领用百分比更新对应的数量
        /// </summary>
        /// <param name="rowData">需要修改的用料清单分录</param>
        /// <param name="ppbomData">用料清单主表</param>
        /// <param name="useRate">领用比率</param>
        public virtual void UpdatePPBomQtryByUseRate(DynamicObject rowData, DynamicObject ppbomData, decimal useRate)
        {
            // UseRate is written first, so the Cal* overrides, which receive this row, see the new
            // rate.
            rowData["UseRate"] = useRate;
            // A zero rate clears all twelve quantity fields without calling the formulas.
            if (useRate == 0)
            {
                rowData["StdQty"] = 0;
                rowData["BaseStdQty"] = 0;
                rowData["NeedQty"] = 0;
                rowData["BaseNeedQty"] = 0;
                rowData["MustQty"] = 0;
                rowData["BaseMustQty"] = 0;
                rowData["NoPickedQty"] = 0;
                rowData["BaseNoPickedQty"] = 0;
                rowData["ConsumeQty"] = 0;
                rowData["BaseConsumeQty"] = 0;
                rowData["WipQty"] = 0;
                rowData["BaseWipQty"] = 0;
                return;
            }
            decimal stdQty = 0;
            decimal baseStdQty = 0;
            // Each result is written back to the row before the next call, so a later formula can
            // read earlier results from rowData. Keep this order: standard, need, must, consumed,
            // in-process.
            CalStdQty(Context, rowData, ppbomData, out stdQty, out baseStdQty);
            rowData["StdQty"] = stdQty;
            rowData["BaseStdQty"] = baseStdQty;

            decimal needQty = 0;
            decimal baseNeedQty = 0;
            CalNeedQty(Context, rowData, ppbomData, out needQty, out baseNeedQty);
            rowData["NeedQty"] = needQty;
            rowData["BaseNeedQty"] = baseNeedQty;

            decimal mustQty = 0;
            decimal baseMustQty = 0;
            CalMustQty(Context, rowData, ppbomData, out mustQty, out baseMustQty);
            rowData["MustQty"] = mustQty;
            rowData["BaseMustQty"] = baseMustQty;
            // The not-yet-picked quantity is reset to the full must-pick quantity.
            rowData["NoPickedQty"] = mustQty;
            rowData["BaseNoPickedQty"] = baseMustQty;

            decimal consumeQty = 0;
            decimal baseConsumeQty = 0;
            CalConsumeQty(Context, rowData, ppbomData, out consumeQty, out baseConsumeQty);
            rowData["ConsumeQty"] = consumeQty;
            rowData["BaseConsumeQty"] = baseConsumeQty;

            decimal wipQty = 0;
            decimal baseWipQty = 0;
            CalWipQty(Context, rowData, ppbomData, out wipQty, out baseWipQty);
            rowData["WipQty"] = wipQty;
            rowData["BaseWipQty"] = baseWipQty;
        }

        /// <summary>
        /// 验证对应的用料清单是否允许替代
        /// </summary>
        /// <param name="subItems">替代的明细</param>
        public virtual List<DemandData> ValidatorPPBomDatas(List<DemandData> subItems, Dictionary<string, IGrouping<string, DynamicObject>> dicPPbomEntry)
        {
            // The system date stamps the log lines written for rejected groups.
            var sysDate = AppServiceContext.GetSysDate(Context);
            var lstSubreDemand = new List<DemandData>();
            // The key is header id plus ReplaceGroup, in the same format as dicPPbomEntry, so each
            // substitution group is checked once.
            var lstGroupDemand = subItems.GroupBy(p => string.Format("{0}_{1}", p.RelationInterId, p.ReplaceGroup)).ToList();
            foreach (var group in lstGroupDemand)
            {
                // The first row supplies the bill number and group shown in messages.
                var govItem = group.FirstOrDefault();
                try
                {
                    // The indexer throws KeyNotFoundException when the group's entries are gone
                    // from the reloaded list. The catch below turns that into an aborted run.
                    var lstPPBom = dicPPbomEntry[group.Key];
                    var ppbomEntryRows = lstPPBom.ToList();

                    #region 检查是否是精准选料下推生成的数据

                    // Checks run in order and the first failure skips the group. Groups that fail
                    // the precise-selection check, or that carry a ByRate policy, are skipped
                    // without a log line.
                    var isExistsPreciseSel = IsPPbomMaterialInPreciseSel(ppbomEntryRows);
                    if (!isExistsPreciseSel)
                    {
                        continue;
                    }

                    #endregion

                    #region 检查用料清单是否已生成领料单

                    var isExistsSelQty = IsPPbomEntryExistsSelQty(ppbomEntryRows);
                    if (isExistsSelQty)
                    {
                        var logMsg = string.Format(ResManager.LoadKDString("{0}【{1}】对应的项次号【{2}】己存在对应的下游单据，不能进行替代比例重算！", "0151515153518000018919", SubSystemType.PLN), PPBomMetaData.Name, govItem.RelationBillNo, govItem.ReplaceGroup);
                        ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(logMsg, sysDate, Enu_MrpLogClass.HeadClass_01, Enu_MrpLogDetailClass.DetailClass_83, false);
                        continue;
                    }

                    #endregion

                    #region 检查是否存在替代比例策略或替代料清单分录行不为空

                    // 若是需求设计的指定用量则不用进行计算了
                    var isSpecifiedUseRate = IsExistsSpecifiedReplace(ppbomEntryRows);
                    if (isSpecifiedUseRate)
                    {
                        continue;
                    }

                    #endregion

                    #region 检查订单业务状态

                    var isNotOrderStatus = IsOrderStatusRight(ppbomEntryRows);
                    if (!isNotOrderStatus)
                    {
                        var logMsg = string.Format(ResManager.LoadKDString("{0}【{1}】对应的项次号【{2}】的用料清单对应的订单业务状态不符合条件，不能进行替代比例重算！", "0151515153518000016633", SubSystemType.PLN), PPBomMetaData.Name, govItem.RelationBillNo, govItem.ReplaceGroup);
                        ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(logMsg, sysDate, Enu_MrpLogClass.HeadClass_01, Enu_MrpLogDetailClass.DetailClass_83, false);
                        continue;
                    }

                    #endregion

                    #region 检查是否存在替代组的倒冲标识或比例计算系数为0

                    var isNotExistsRate = IsExistsSubNumZero(ppbomEntryRows);
                    if (isNotExistsRate)
                    {
                        var logMsg = string.Format(ResManager.LoadKDString("{0}【{1}】对应的项次号【{2}】的替代存在基本分子为0的分录，不能进行替代比例重算！", "0151515153518000016634", SubSystemType.PLN), PPBomMetaData.Name, govItem.RelationBillNo, govItem.ReplaceGroup);
                        ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(logMsg, sysDate, Enu_MrpLogClass.HeadClass_01, Enu_MrpLogDetailClass.DetailClass_83, false);
                        continue;
                    }

                    #endregion

                    #region 检查物料是否存在

                    var isNotExistsMaterialId = IsNotExistsMaterialId(ppbomEntryRows);
                    if (isNotExistsMaterialId)
                    {
                        var logMsg = string.Format(ResManager.LoadKDString("{0}【{1}】对应的项次号【{2}】的同组物料没有全部在物料范围内，不能进行替代比例重算！", "0151515153518030041090", SubSystemType.PLN), PPBomMetaData.Name, govItem.RelationBillNo, govItem.ReplaceGroup);
                        ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(logMsg, Enu_MrpLogClass.HeadClass_01, Enu_MrpLogDetailClass.DetailClass_83, false);
                        continue;
                    }

                    #endregion

                    #region 处理关联的用料清单缓存,后续重算原辅料清单使用

                    // Every entry of a passing group is recorded, substitutes included.
                    foreach (var subbom in ppbomEntryRows)
                    {
                        LstReSubCalEntryIds.Add(subbom["Id"].ToString());
                    }

                    #endregion

                    // All demand rows of the passing group are kept for the reset.
                    lstSubreDemand.AddRange(group.ToList());
                }
                catch (KeyNotFoundException)
                {
                    // The message is built from the first demand row, and
                    // ThrowAbortedMessageException ends the run.
                    var valError = string.Format(ResManager.LoadKDString("{0}对应的项次号在单据表体己找不到，编码及项次号为:{1}_{2}!", "0151515153518000018920", SubSystemType.PLN), PPBomMetaData.Name, govItem.RelationBillNo, govItem.ReplaceGroup);
                    MrpServiceContainerUtil.ThrowAbortedMessageException(this.ExtendServiceProvider, MFGErrorIdConst.PLNErrorId.MrpDataValidationError, valError);
                }
            }

            return lstSubreDemand;
        }

        /// <summary>
        /// 是否存在对应行的BomEntryId未设置
        /// </summary>
        /// <param name="ppbomEntry">用料清单</param>
        public virtual bool IsNotExistsBomEntryId(List<DynamicObject> ppbomEntry)
        {
            // Returns true as soon as one row has a BOMEntryID of zero or less; empty input gives
            // false.
            var IsBom = false;
            if (ListUtils.IsEmpty(ppbomEntry))
            {
                return IsBom;
            }

            foreach (var rowData in ppbomEntry)
            {
                var bomEntryId = rowData.GetDynamicValue<long>("BOMEntryID");
                if (bomEntryId <= 0)
                {
                    IsBom = true;
                    break;
                }
            }
            return IsBom;
        }

        /// <summary>
        /// 是否存在指定替代
        /// </summary>
        /// <param name="ppbomEntry">用料清单</param>
        public virtual bool IsExistsSpecifiedReplace(List<DynamicObject> ppbomEntry)
        {
            // Returns true when any row's ReplacePolicy equals Enu_ReplaceStrategy.ByRate as text.
            // ToString("D") gives the number, not the name. Such groups keep their existing
            // quantities.
            var IsBom = false;
            if (ListUtils.IsEmpty(ppbomEntry))
            {
                return IsBom;
            }

            foreach (var rowData in ppbomEntry)
            {
                var bomReplaceStrategy = rowData.GetDynamicValue<string>("ReplacePolicy");
                if (bomReplaceStrategy.Equals(Enu_ReplaceStrategy.ByRate.ToString("D")))
                {
                    IsBom = true;
                    break;
                }
            }
            return IsBom;
        }

        /// <summary>
        /// 是否存在净需求替代系数
        /// </summary>
        /// <param name="ppbomEntry">用料清单</param>
        public virtual bool IsExistsNetDemandRateReplace(List<DynamicObject> ppbomEntry)
        {
            // Same pattern, comparing ReplaceType with the numeric text of
            // Enu_ReplaceType.NetDemandRate; empty input gives false.
            var bExistsReplace = false;

            if (ListUtils.IsEmpty(ppbomEntry))
            {
                return bExistsReplace;
            }

            foreach (var rowData in ppbomEntry)
            {
                var replaceType = rowData.GetDynamicValue<string>("ReplaceType");

                if (replaceType.Equals(Enu_ReplaceType.NetDemandRate.ToString("D")))
                {
                    bExistsReplace = true;
                    break;
                }
            }

            return bExistsReplace;
        }

        /// <summary>
        /// 是否存在物料没在物料范围内
        /// </summary>
        /// <param name="ppbomEntry">用料清单</param>
        public virtual bool IsNotExistsMaterialId(List<DynamicObject> ppbomEntry)
        {
            // Returns true when any row's material is outside MaterialDataPkIds. Empty input gives
            // false, so an empty group is not rejected here.
            var bNotExistsReplace = false;

            if (ListUtils.IsEmpty(ppbomEntry))
            {
                return bNotExistsReplace;
            }

            foreach (var rowData in ppbomEntry)
            {
                var materialId = rowData.GetDynamicValue<long>("MaterialID_Id");
                if (!MrpGlobalDataContext.MaterialDataPkIds.Contains(materialId))
                {
                    bNotExistsReplace = true;
                    break;
                }
            }

            return bNotExistsReplace;
        }

        /// <summary>
        ///  订单业务状态满足条件
        /// </summary>
        /// <param name="ppbomEntry">用料清单</param>
        public virtual bool IsOrderStatusRight(List<DynamicObject> ppbomEntry)
        {
            // Defaults to allowed: empty input, or a first row with no parent header, passes.
            var bright = true;

            if (ListUtils.IsEmpty(ppbomEntry))
            {
                return bright;
            }

            // 计算替代比例重算的过滤策略
            var resetStrategy = CalculResetReplaceRate(MrpMetadataContext.PPBomSubCalFilter, MrpMetadataContext.IsResetPpBomReplaceRate);

            var bomRow = ppbomEntry.FirstOrDefault().Parent as DynamicObject;
            if (bomRow is null)
            {
                return bright;
            }
            // The order status is converted with Convert.ToInt32, so GetOrderStatus must return
            // numeric text.
            var orderStatus = GetOrderStatus(bomRow);
            var iOrderStatus = Convert.ToInt32(orderStatus);
            var billStatus = bomRow.GetDynamicValue<string>("DocumentStatus", "A"); // A创建 B审核中 C已审核 D重新审核

            // Example: filter setting "1" and reset setting "1" give 2|8 = 10, which refuses an
            // audited (C) list or a business status of 3 or more. Filter "2" alone gives 4, which
            // refuses status 4 or more.
            switch (resetStrategy)
            {
                case 2:
                    {
                        // 业务状态大于2时不重算
                        if (iOrderStatus > 2)
                        {
                            bright = false;
                        }
                        break;
                    }
                case 4:
                    {
                        // 业务状态大于3时不重算
                        if (iOrderStatus > 3)
                        {
                            bright = false;
                        }
                        break;
                    }
                case 9:
                    {
                        // 单据状态为已审核时不重算
                        if (billStatus.EqualsIgnoreCase("C"))
                        {
                            bright = false;
                        }
                        break;
                    }
                case 10:
                    {
                        // 单据状态为已审核或业务状态大于2时不重算
                        if (billStatus.EqualsIgnoreCase("C"))
                        {
                            bright = false;
                        }
                        else if (iOrderStatus > 2)
                        {
                            bright = false;
                        }
                        break;
                    }
                case 12:
                    {
                        // 单据状态为已审核或业务状态大于3时不重算
                        if (billStatus.EqualsIgnoreCase("C"))
                        {
                            bright = false;
                        }
                        else if (iOrderStatus > 3)
                        {
                            bright = false;
                        }
                        break;
                    }
                // Codes 1, 3 and 11, and any other value, put no limit on status.
                case 1:
                case 3:
                case 11:
                default:
                    {
                        break;
                    }
            }

            return bright;
        }

        private int CalculResetReplaceRate(string ppBomSubCalFilter, string isResetPpBomReplaceRate)
        {
            // The filter setting maps to bit 2 or 4 (default 1), and the reset flag adds bit 8.
            // The result is therefore one of 1, 2, 4, 9, 10 or 12.
            int targetFilter;
            int isTargetReset;
            switch (ppBomSubCalFilter)
            {
                case "1":
                    {
                        targetFilter = 2;
                        break;
                    }
                case "2":
                    {
                        targetFilter = 4;
                        break;
                    }
                default:
                    {
                        targetFilter = 1;
                        break;
                    }
            }

            switch (isResetPpBomReplaceRate)
            {
                case "1":
                    {
                        isTargetReset = 8;
                        break;
                    }
                default:
                    {
                        isTargetReset = 0;
                        break;
                    }
            }

            return targetFilter | isTargetReset;
        }

        /// <summary>
        /// 是否存在基本分子为0
        /// </summary>
        /// <param name="ppbomEntry">用料清单</param>
        public virtual bool IsExistsSubNumZero(List<DynamicObject> ppbomEntry)
        {
            // A zero BaseNumerator in any row blocks the group; empty input gives false.
            var bExistsSubReplace = false;
            if (ListUtils.IsEmpty(ppbomEntry))
            {
                return bExistsSubReplace;
            }

            if (ppbomEntry.Any(p => p.GetDynamicValue<decimal>("BaseNumerator") == 0))
            {
                bExistsSubReplace = true;
            }
            return bExistsSubReplace;
        }

        /// <summary>
        /// 构建替代的需求数据
        /// </summary>
        /// <param name="lstPPBomEntry">用料清单分录数据</param>
        /// <param name="demandType">需求表的元数据类型</param>
        public virtual List<DynamicObject> CreateDemandByPPBomEntry(List<DynamicObject> lstPPBomEntry, DynamicObjectType demandType, MaterialData materialRowView)
        {
            var lstNewDemand = new List<DynamicObject>();
            foreach (var rowData in lstPPBomEntry)
            {
                var materialType = rowData.GetDynamicValue<string>("MaterialType"); // 1：原材料 2：辅助料
                var isKeyItem = rowData.GetDynamicValue<bool>("IsKeyItem"); // 是否关键件需求
                // The new row is created from the demand type of the rows being replaced and
                // wrapped as DemandData.
                var newdemandRowView = (DemandData)(demandType.CreateInstance() as DynamicObject);

                // The cached policy mapping fills most values first; the assignments below
                // override it.
                MrpDataPolicyUtil.DoFieldMapping(PPBomDemandFieldMapHandles, newdemandRowView, rowData);

                // 赋值需求单据类型，针对（委外及三级委外）
                var ppbomData = rowData.Parent as DynamicObject;
                // Sales-order links and demand source come from the header. A blank ReqSrc falls
                // back to the derived class's UpdateSubDemandRowSrcInfo.
                if (!ObjectUtils.IsNullOrEmpty(ppbomData))
                {
                    newdemandRowView.DemandType = ppbomData.GetDynamicValue<string>("ReqSrc");
                    newdemandRowView.SaleOrderNo = ppbomData.GetDynamicValue<string>("SALEORDERNO");
                    newdemandRowView.SaleOrderEntrySeq = ppbomData.GetDynamicValue<long>("SaleOrderEntrySeq");
                    newdemandRowView.SaleOrderId = ppbomData.GetDynamicValue<long>("SaleOrderId");
                    newdemandRowView.SaleOrderEntryId = ppbomData.GetDynamicValue<long>("SaleOrderEntryId");
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(newdemandRowView.DemandType))
                    {
                        // 更新生产或委外需求的需求来源类型
                        UpdateSubDemandRowSrcInfo(newdemandRowView, ppbomData);
                    }
                }

                newdemandRowView.MaterialId_Id = rowData.GetDynamicValue<long>("MaterialID_Id");

                // 从物料表中获取是否计算报废
                var isGetScrap = false;
                if (!ObjectUtils.IsNullOrEmpty(materialRowView))
                {
                    isGetScrap = materialRowView.CsdScrap;
                }
                else if (MrpGlobalDataContext.DSMaterialItems.TryGetValue(newdemandRowView.MaterialId_Id, out var materialData))
                {
                    isGetScrap = materialData.GetDynamicValue<bool>("CsdScrap");
                }
                else
                {
                    isGetScrap = rowData.GetDynamicValue<bool>("IsGetScrapd");//从用料清单行获取
                }

                // 替代显示为标准用量和需求用量与BOM是一致的
                newdemandRowView.BaseQty = rowData.GetDynamicValue<decimal>("BaseStdQty");

                // With scrap on, gross, demand and order quantities take the need quantity; with
                // scrap off, the standard quantity. Example: StdQty 10 and NeedQty 10.5 give 10.5
                // with scrap and 10 without. BaseQty and Qty keep the standard values either way.
                if (isGetScrap)
                {
                    newdemandRowView.BaseGrossQty = newdemandRowView.BaseDemandQty = newdemandRowView.BaseOrderQty = rowData.GetDynamicValue<decimal>("BaseNeedQty");
                }
                else
                {
                    newdemandRowView.BaseGrossQty = newdemandRowView.BaseDemandQty = newdemandRowView.BaseOrderQty = rowData.GetDynamicValue<decimal>("BaseStdQty");
                }

                newdemandRowView.Qty = rowData.GetDynamicValue<decimal>("StdQty");

                if (isGetScrap)
                {
                    newdemandRowView.GrossQty = newdemandRowView.DemandQty = newdemandRowView.OrderQty = rowData.GetDynamicValue<decimal>("NeedQty");
                }
                else
                {
                    newdemandRowView.GrossQty = newdemandRowView.DemandQty = newdemandRowView.OrderQty = rowData.GetDynamicValue<decimal>("StdQty");
                }
                var issueType = rowData.GetDynamicValue<string>("IssueType");
                // Issue types 3 and 4 take the source transfer org; every other type takes the
                // supply org.
                if (issueType == "3" || issueType == "4")
                {
                    // 发料组织
                    newdemandRowView.InstockOrgId_Id = rowData.GetDynamicValue<long>("SrcTransOrgId_Id");
                }
                else
                {
                    // 供应组织
                    newdemandRowView.InstockOrgId_Id = rowData.GetDynamicValue<long>("SupplyOrg_Id");
                }
                // The sort date follows the demand date set by the mapping.
                newdemandRowView.SortDate = newdemandRowView.DemandDate;
                newdemandRowView.ComputeId = MrpGlobalDataContext.ComputeId;
                // 主料的话，标记为需求主料，用于后推逻辑支持拆分
                if (materialType.Equals("1"))
                {
                    if (isKeyItem)
                    {
                        // #需求主料
                        MrpNetCalcUtil.AddDemandExtendAttribute(newdemandRowView, Enu_MrpDemandExtendControl.IsDemandMaster);
                    }
                }
                var bomEntryId = rowData.GetDynamicValue<long>("BOMEntryID");
                // This pairs with ConvertPPBomEntryToBomEntry, which gives each virtual BOM row
                // the list entry id as its Id.
                if (bomEntryId == 0)
                {
                    // BUG724709 标准用量和需求用量都取的是替代行上的数据，但是此时，虚拟bom中已没有了用量与用料清单的用量数据了。
                    // 为了能有用量的一致性，虚拟出来的Bom行，需要取行ID来作为bomEntryId来关联
                    newdemandRowView.BomEntryId = Convert.ToInt64(rowData["Id"]);
                }
                lstNewDemand.Add(newdemandRowView.DataEntity);
            }
            return lstNewDemand;
        }

        public virtual List<DynamicObject> CreateDemandByPPBomEntry(List<DynamicObject> lstPPBomEntry, DynamicObjectType demandType)
        {
            // With no material view, the scrap flag comes from the global cache or the entry row.
            return this.CreateDemandByPPBomEntry(lstPPBomEntry, demandType, null);
        }

        /// <summary>
        /// 更新生产或委外需求的需求来源类型
        /// </summary>
        /// <param name="newDemandData">可设置为目标需求字段信息</param>
        /// <param name="ppbomData">被替代的用料清单主表信息</param>
        protected virtual void UpdateSubDemandRowSrcInfo(DemandData newDemandData, DynamicObject ppbomData)
        {
            // 交给具体继承类实现
        }

        /// <summary>
        /// 构建各个BOM的PPBOMByID的数据字典信息
        /// </summary>
        /// <param name="lstVirBomEntry"></param>
        public virtual Dictionary<string, Dictionary<string, DynamicObject>> CreateVirBomEntryDic(List<DynamicObject> lstVirBomEntry)
        {
            var dicBomEntry = new Dictionary<string, Dictionary<string, DynamicObject>>();

            foreach (var BomEntry in lstVirBomEntry)
            {
                var bomEntryRow = new TreeEntity(BomEntry);
                var dicEntry = new Dictionary<string, DynamicObject>();
                var lstNetItem = new List<string>(); // 净需求标识优先级,默认包含物料本身的优先级[物料ID]
                var lstMaterialKey = new List<string>(); // 物料特征[物料+特征值]
                var sKey = string.Empty;
                // The base key is the child material's master id.
                sKey = bomEntryRow.MATERIALIDCHILD.MsterID.ToString();

                // A child with its own BOM adds that BOM's master id only when the child material
                // has inventory property 10003 enabled and affecting planning.
                if (!(bomEntryRow.BOMID is null))
                {
                    var material = BomEntry["MATERIALIDCHILD"] as DynamicObject;
                    var isInvNetItem = false;
                    if (material != null)
                    {
                        var materialInvPty = material["MaterialInvPty"] as DynamicObjectCollection;
                        isInvNetItem = materialInvPty.Any(p => p.GetDynamicValue<long>("InvPtyId_Id") == 10003 && p.GetDynamicValue<bool>("IsEnable") && p.GetDynamicValue<bool>("IsAffectPlan"));
                    }
                    else
                    {
                        // 没有获取到子件物料对象，此时需要查询数据库
                        isInvNetItem = AppServiceContext.MaterialService.GetMtrlStockInvpty(this.Context, bomEntryRow.MATERIALIDCHILD_Id,  Enu_MtrlInvpty.InterecdItem, Enu_MtrlInvptyEnableType.EnableInv_Plan);
                    }
                    if (isInvNetItem)
                    {
                        lstNetItem.Add(Convert.ToString(bomEntryRow.BOMID.MsterID));
                    }
                }

                // When an aux property is set and plan aux ids are cached for the material, the
                // aux keys for those ids join the key.
                if (bomEntryRow.AuxPropId_Id != 0)
                {
                    IEnumerable<long> lstPlanAuxPropIds = null;
                    if (this.MrpGlobalDataContext.MaterialPlanAuxIdCache.TryGetValue(bomEntryRow.MATERIALIDCHILD.MsterID, out lstPlanAuxPropIds) && !ListUtils.IsEmpty(lstPlanAuxPropIds))
                    {
                        lstMaterialKey = AppServiceContext.AuxService.GetAuxKeysByAuxPropId(Context, bomEntryRow.AuxPropId_Id, lstPlanAuxPropIds);
                    }
                }

                if (!ListUtils.IsEmpty(lstMaterialKey))
                {
                    lstNetItem.AddRange(lstMaterialKey);
                }

                // 物料与净需求标识相同的放到一起
                if (!ListUtils.IsEmpty(lstNetItem))
                {
                    // Example: master id 500 with no net items gives key "500". With items "800"
                    // and "k1" the key becomes "500_" plus the MD5 of "800_k1". Rows with equal
                    // keys share one inner dictionary.
                    sKey = sKey + "_" + ((string.Join("_", lstNetItem)).ToMD5String());
                }

                if (dicBomEntry.TryGetValue(sKey, out dicEntry))
                {
                    // The inner dictionary is keyed by row Id, so a repeated Id overwrites the
                    // earlier row.
                    dicEntry[bomEntryRow.Id.ToString()] = bomEntryRow.DataEntity;
                }
                else
                {
                    dicEntry = new Dictionary<string, DynamicObject>();
                    dicEntry[bomEntryRow.Id.ToString()] = bomEntryRow.DataEntity;
                    dicBomEntry[sKey] = dicEntry;
                }
            }
            return dicBomEntry;
        }

        /// <summary>
        /// 获取BomNo和净需求系数字典
        /// </summary>
        /// <param name="dicSubPPBomEntry"></param>
        /// <returns></returns>
        private Dictionary<long, decimal> GetBomNetDemandRateDct(
            Dictionary<string, List<DynamicObject>> dicSubPPBomEntry)
        {
            // Empty input gives an empty dictionary without running a query.
            Dictionary<long, decimal> returnValue = new Dictionary<long, decimal>();
            if (ListUtils.IsEmpty(dicSubPPBomEntry))
            {
                return returnValue;
            }

            // Collects the distinct BOMEntryID values of every stored group.
            var bomEntryIds = dicSubPPBomEntry.SelectMany(s => s.Value)
                .Select(ss => ss.GetDynamicValue<long>("BOMEntryID")).Distinct().ToArray();

            // 需要重新获取对应的数据，因为NetDemandRate可能在此之后被修改，重新获取以获取最新的数据
            var inParamIds = StringUtils.GetSqlWithCardinality(bomEntryIds.Length, "@EntryIds");
            // Ids are passed as a table-valued parameter joined on FENTRYID, so one query serves
            // any number of ids.
            var fetchItemSql = $" SELECT T1A.FENTRYID, T1A.FNETDEMANDRATE FROM T_ENG_BOMCHILD_A T1A INNER JOIN {inParamIds} TT ON TT.FID=T1A.FENTRYID ";
            var paEntryIds = new SqlParam("@EntryIds", KDDbType.Udt, bomEntryIds);
            var dynBomDbResult = AppServiceContext.DBService.ExecuteDynamicObject(this.Context, fetchItemSql, null, null, CommandType.Text, paEntryIds);

            // Each entry id keeps one rate, and if duplicates come back the first wins. Ids with
            // no row are absent, so their virtual rows get no NETDEMANDRATE.
            returnValue = dynBomDbResult.GroupBy(g => g.GetDynamicValue<long>("FENTRYID")).ToDictionary(d => d.Key, v => v.First().GetDynamicValue<decimal>("FNETDEMANDRATE"));

            return returnValue;
        }

        public List<ReleaseRowInfo> CreateReleaseRow(DynamicObject ppbomData, List<DynamicObject> ppbomEntrys)
        {
            var lstReleaseRowInfo = new List<ReleaseRowInfo>();
            if (ListUtils.IsEmpty(ppbomEntrys))
            {
                return lstReleaseRowInfo;
            }
            // Each entry yields one release row, identified by list form id, header id and entry
            // id.
            foreach (var ppbomEntryRow in ppbomEntrys)
            {
                lstReleaseRowInfo.Add(new ReleaseRowInfo()
                {
                    FormID = this.PPBomFormId,
                    InterID = ppbomData["Id"].ToString(),
                    EntryID = ppbomEntryRow["Id"].ToString(),
                });
            }
            return lstReleaseRowInfo;
        }

        /// <summary>
        /// 保存生产用料清单
        /// </summary>
        /// <param name="lstNeedSavePPBom">待保存的单据数据</param>
        public virtual void SaveTargePPBomBill(List<DynamicObject> lstNeedSavePPBom)
        {
            // Saves with the type of TargetFormMetaData, which the constructor set to the list
            // metadata.
            MFGDataManagerUtil.SaveData(Context, lstNeedSavePPBom, this.TargetFormMetaData.BusinessInfo.GetDynamicObjectType(), false, true);
        }

        /// <summary>
        /// 将用料清单的数量转换为基本单位数量
        /// </summary>
        /// <param name="ppbomEntryRow">用料清单分录</param>
        /// <param name="qty">转换前数量</param>
        public decimal ConvertToBaseUnitQty(DynamicObject ppbomEntryRow, decimal qty)
        {
            var unitId = ppbomEntryRow.GetDynamicValue<long>("UnitID_Id");
            var baseUnitId = ppbomEntryRow.GetDynamicValue<long>("BaseUnitID_Id");
            // When the unit is the base unit, the quantity is returned unchanged without a lookup.
            if (unitId == baseUnitId)
            {
                return qty;
            }

            var key = GetUnitKey(ppbomEntryRow);
            UnitConvert convert = null;
            // The key must already be in DicPPBomEntryRate, loaded by GetUnitRate; otherwise the
            // indexer throws KeyNotFoundException.
            convert = this.DicPPBomEntryRate[key];

            return convert.ConvertQty(qty, "");
        }

        /// <summary>
        /// 获取用料清单单位与基本单位的换算系数
        /// </summary>
        /// <param name="lstPPBomData">用料清单</param>
        public Dictionary<string, UnitConvert> GetUnitRate(IEnumerable<DynamicObject> lstPPBomData)
        {
            var rateDict = new Dictionary<string, UnitConvert>();

            if (ListUtils.IsEmpty(lstPPBomData))
            {
                return rateDict;
            }

            // 物料+原单位+基本单位=>作为唯一的表示
            var unitKeys = new List<string>();
            foreach (var ppbomData in lstPPBomData)
            {
                var ppbomEntry = ppbomData[this.PPBomEntryMetaData.EntryName] as DynamicObjectCollection;
                foreach (var ppbomEntryRow in ppbomEntry)
                {
                    // 获取单位的换算key
                    var key = GetUnitKey(ppbomEntryRow);
                    if (!unitKeys.Contains(key))
                    {
                        unitKeys.Add(key);
                    }
                }
            }
            // All distinct keys go to one GetUnitConvertRates call. ConvertToBaseUnitQty later
            // looks conversions up with the same key strings.
            rateDict = AppServiceContext.CommonService.GetUnitConvertRates(Context, unitKeys);
            return rateDict;
        }

        /// <summary>
        /// 获取用料清单行对应的键，以物料+原单位+基本单位来保证唯一
        /// </summary>
        /// <param name="ppBomEntryRow">用料清单行</param>
        public string GetUnitKey(DynamicObject ppBomEntryRow)
        {
            var keyFormat = "{0}_{1}_{2}";
            // Needs the MaterialID reference object loaded on the row, since the key uses its
            // master id. Example: master 500, unit 10 and base unit 20 give "500_10_20".
            var material = ppBomEntryRow.GetDynamicValue<DynamicObject>("MaterialID");
            var id = material.GetDynamicValue<long>("msterID");
            return string.Format(keyFormat, id, ppBomEntryRow.GetDynamicValue<long>("UnitID_Id"), ppBomEntryRow.GetDynamicValue<long>("BaseUnitID_Id"));
        }

        /// <summary>
        /// 缓存生产用料清单的需求映射关系
        /// </summary>
        public void SetFieldMapHandles()
        {
            // Handles are built once per instance; later calls reuse them.
            if (this.PPBomDemandFieldMapHandles != null)
            {
                return;
            }
            var dataMapObject = MFGBillFieldLinkUtil.LoadDataMapObjectById(Context, "MRP_DATAPOLICY", this.PPBOMDemandDataPolicyId.ToString());
            // The policy is cloned, so removing links does not touch the loaded object.
            var mapDataObj = OrmUtils.Clone(dataMapObject, false, true) as DynamicObject;

            var plBomDemandLinkEntityColl = mapDataObj["LinkEntity"] as DynamicObjectCollection;
            // Links with MapType "2" are dropped. ToList runs first so the collection is not
            // changed while it is being enumerated.
            plBomDemandLinkEntityColl.Where(w => Convert.ToString(w["MapType"]) == "2").ToList().ForEach(p =>
            {
                plBomDemandLinkEntityColl.Remove(p);
            });

            this.PPBomDemandFieldMapHandles = MrpDataPolicyUtil.GetFieldMappingHandle(this.Context, mapDataObj, false);
        }

        /// <summary>
        /// 根据数据映射策略获取对应的需求行
        /// </summary>
        /// <param name="ppBomEntry">生产用料清单分录行</param>
        public List<DynamicObject> MapPPBomEntryToDemandRowByDB(IEnumerable<DynamicObject> ppBomEntry)
        {
            var metadata = AppServiceContext.MetadataService.Load(Context, "MRP_DATAPOLICY", true) as FormMetadata;
            var dataMap = AppServiceContext.ViewService.LoadFromCache(Context, new object[] { this.PPBOMDemandDataPolicyId }, metadata.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();

            // Returns null when the policy cannot be loaded.
            if (dataMap == null)
            {
                return null;
            }

            // 获取关联的字段
            var lstItemKeys = new List<string>();
            var lDataKeyIds = ppBomEntry.Select(c => Convert.ToInt64(c["Id"])).ToList();
            lstItemKeys = MrpModelUtil.GetMappingTargetFields(Context, dataMap, (para, strDstKey) =>
            {
                return Regex.Replace(strDstKey, @"#[\w\W]+#", "null"); // 有可能会是#ER*0.1#之类的值，这样的值需要动态取
            }).ToList();
            lstItemKeys.Add(string.Format("'{0}' as ComputeId", this.MrpGlobalDataContext.ComputeId)); // 追加此计算的computeId，会用于BiindMO

            var queryParam = new QueryBuilderParemeter();
            queryParam.FormId = this.TargetFormMetaData.BusinessInfo.GetForm().Id;
            // 取需要的列结果集--内联转成exists, COMPUTEID 是用于绑定MO是使用
            queryParam.SelectItems = SelectorItemInfo.CreateItems(lstItemKeys.ToArray());
            // Distinct entry ids are joined through a table-valued parameter on the entry's
            // FEntryId column.
            var fIdTableKey = StringUtils.GetSqlWithCardinality(lDataKeyIds.Distinct().Count(), "@spFId");
            var TansKeyJoin = new ExtJoinTableDescription()
            {
                TableName = fIdTableKey,
                TableNameAs = "sp",
                FieldName = "FId",
                ScourceKey = $"{this.PPBomEntryMetaData.Key}_FEntryId"
            };

            queryParam.ExtJoinTables.Add(TansKeyJoin);

            queryParam.SqlParams.Add(new SqlParam("@spFId", KDDbType.Udt, lDataKeyIds.Distinct().ToArray()));

            var qryResult = AppServiceContext.QueryService.GetQueryObject(Context, queryParam);
            var col = new Dictionary<string, Type>();

            // Rows are read into objects of the list entry type.
            var ds = AppServiceContext.DBService.ExecuteDynamicObject(Context, qryResult.ToSqlQueryString(), this.PPBomEntryMetaData.DynamicObjectType, col, CommandType.Text, queryParam.SqlParams.ToArray());

            if (ds is null)
            {
                return null;
            }

            return ds.Select(c => c).ToList();
        }

        #region 停止网控日志展示并停止计划

        /// <summary>
        /// 停止网控并显示提示信息
        /// </summary>
        public virtual void StopMrpAndShowNWMessage(List<DynamicObject> lstPPbomData)
        {
            if (ListUtils.IsEmpty(lstPPbomData))
            {
                return;
            }
            // Bill numbers of the unlocked lists go into the message, comma separated.
            var ppbomData = string.Join(",", lstPPbomData.Select(p => p.GetDynamicValue<string>("BillNo")));
            var Message = string.Format(ResManager.LoadKDString("计划方案勾选了【生产/委外用料清单的替代比例重新计算】,但部分用料清单正处于修改状态，单据号为:{0}", "0151515153518000018921", SubSystemType.PLN), ppbomData);

            // With the setting on, the message is logged and the run continues with the locked
            // lists. With it off, every lock is released, including the granted ones, and the run
            // is aborted.
            if (MrpMetadataContext.NoAbortWhenPPBomSubCalNC)
            {
                ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(Message, Enu_MrpLogClass.HeadClass_01, Enu_MrpLogDetailClass.DetailClass_83, false);
            }
            else
            {
                this.StopNetWorkControl();
                MrpServiceContainerUtil.ThrowAbortedMessageException(this.ExtendServiceProvider, MFGErrorIdConst.PLNErrorId.MrpUnknownError, new object[] { Message });
            }
        }

        public virtual void StopNetWorkControl()
        {
            // Clearing after the stop makes a second call, such as from Dispose after an abort, do
            // nothing.
            if (!ListUtils.IsEmpty(networkCtrlResults))
            {
                MFGBaseDataHelperUtil.StopNetworkCtrl(Context, networkCtrlResults.ToList(), null);
                networkCtrlResults.Clear();
            }
        }

        #endregion 停止网控日志展示并停止计划

        #region 公共方法

        protected decimal RoundQty(decimal sourceQty, long precision, string roundType = "")
        {
            // An empty or non-numeric roundType falls back to RoundOff; RoundUp maps to Ceiling
            // and Discard to Integer.
            var roundMode = RoundMode.RoundOff;
            if (!string.IsNullOrWhiteSpace(roundType))
            {
                if (int.TryParse(roundType, out int sRoundtype))
                {
                    switch (sRoundtype)
                    {
                        case (int)Kingdee.BOS.Core.Enums.BOSEnums.Enu_RoundType.RoundUp:
                            roundMode = RoundMode.Ceiling;
                            break;

                        case (int)Kingdee.BOS.Core.Enums.BOSEnums.Enu_RoundType.Discard:
                            roundMode = RoundMode.Integer;
                            break;

                        case (int)Kingdee.BOS.Core.Enums.BOSEnums.Enu_RoundType.Round:
                        default:
                            roundMode = RoundMode.RoundOff;
                            break;
                    }
                }
            }
            // Precision is cast to int for MathUtil.Round.
            return MathUtil.Round(sourceQty, (int)precision, roundMode);
        }

        #endregion

        public override void Dispose()
        {
            // Base cleanup runs first; then any held locks are released and both caches are
            // emptied.
            base.Dispose();
            this.StopNetWorkControl();
            this.DicPPBomEntryRate.Clear();
            this.DicVirBomEntry.Clear();
        }
    }
}
