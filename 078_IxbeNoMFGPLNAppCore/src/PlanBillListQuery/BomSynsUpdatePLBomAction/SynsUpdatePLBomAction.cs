/*
 * Brings each plan order's BOM entry rows in line with the latest BOM after a BOM change. For each
 * order it expands the BOM to its lowest level and walks the expansion rows in list order. Each
 * row that has a plan order BOM row with the same PATHENTRYID is handled in one of three ways: it
 * is replaced by the matching row of the virtual plan order held for the same order Id, its
 * numerator and denominator are rebuilt from a quantity carried down from its parent, or the rows
 * beneath it are deleted. One ParamterOption instance per order carries the current expansion row
 * and the order's shared data into the helpers. A dictionary keyed by RowId carries parent
 * quantities down, so a child sees its parent's quantity only if the parent came earlier in the
 * expansion list. The material number of every changed or removed row is collected per bill
 * number, and substitution groups are reset once at the end.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.Util;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
using BomExpandResult = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BomExpandResult;

namespace IxbeNo.MFG.PLN.App.Core.PlanBillListQuery.BomSynsUpdatePLBomAction
{
    /// <summary>
    /// 计划订单，对比BOM变更点，更新BOM为最新BOM数据
    /// </summary>
    public class SynsUpdatePLBomAction : AbstractUpdatePLBomAction
    {
        /// <summary>
        /// Mutable holder passed to the row helpers. One instance is created per plan order, and
        /// its material, BOM entry and expansion-row members are overwritten on each loop pass, so
        /// a helper always sees the row currently being processed.
        /// </summary>
        private class ParamterOption
        {
            /// <summary>
            /// Child material id of the current expansion row. Together with bomEntryId and the
            /// row's PathEntryId, it forms the three-part key used to match rows in both the plan
            /// order BOM and the virtual BOM.
            /// </summary>
            public long materialId { get; set; }
            /// <summary>
            /// BOM entry id of the current expansion row. DeletePpbomChild and IsExsitChildInPLBom
            /// also use it as the path segment that marks plan rows lying under this parent.
            /// </summary>
            public long bomEntryId { get; set; }
            /// <summary>
            /// Material number added to the success list whenever the current row is replaced or
            /// recomputed.
            /// </summary>
            public string mtrlNumber { get; set; }
            public string plBillNo { get; set; }
            /// <summary>
            /// Taken once per DoAction call, so every row changed in one run gets the same update
            /// date.
            /// </summary>
            public DateTime updateTime { get; set; }
            /// <summary>
            /// Rows of the virtual plan order with the same order Id; these are the source rows
            /// cloned into the plan order. The list is empty when no virtual order exists, and then
            /// no row can be replaced.
            /// </summary>
            public List<DynamicObject> VirPLBomDatas { get; set; }
            /// <summary>
            /// Full expansion of the order's BOM. ResetReplace searches it for type 3 rows in the
            /// same substitution group.
            /// </summary>
            public List<BomExpandResult> expandResults { get; set; }
            /// <summary>
            /// The plan order being updated. Its BaseFirmQty and its material and unit data feed
            /// the quantity recomputation.
            /// </summary>
            public DynamicObject plData { get; set; }
            public bool isWriteBackQty { get; set; }

            public List<long> deleteChildEntryId { get; set; }

            /// <summary>
            /// Expansion row currently being processed; its PathEntryId narrows every plan row and
            /// virtual row lookup.
            /// </summary>
            public BomExpandResult expandResult { get; set; }
        }
        /// <summary>
        /// 初始化更新计划订单BOM参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="updatePPbomOption">更新计划订单BOM参数</param>
        public SynsUpdatePLBomAction(Context ctx, SynsUpdatePPBomOption updatePPbomOption)
            : base(ctx, updatePPbomOption)
        {
        }

        /// <summary>
        /// 更新计划订单BOM业务逻辑
        /// </summary>
        /// <param name="dicSuccess">更新成功所影响到的物料编码集合</param>
        /// <param name="operationResult">用于记录具体须后业务操作是否成功结果</param>
        public override void DoAction(Dictionary<string, List<string>> dicSuccess, IOperationResult operationResult)
        {
            // Read once, so all orders handled in this call share one update time.
            DateTime updateTime = AppServiceContext.GetSysDate(this.Ctx);
            //循环处理每一个计划订单中BOM信息
            foreach (DynamicObject plData in updatePPbomOption.PlnDatas)
            {
                //计划订单单号
                string plBillNo = plData.GetDynamicValue<string>("BillNo");
                //通过bom变更记录信息构件将要增加或更新的计划订单BOM数据信息
                List<DynamicObject> bomChangeDatas = GetbomInsertData(plData, updatePPbomOption.bomData, "3");
                //更新或者新增计划订单BOM
                List<string> mtrlNumbers = AddUpdateDataInToPLBom(updateTime, plData, bomChangeDatas, operationResult);
                // An order with no changed rows leaves dicSuccess untouched, so a bill number
                // appears only when something changed.
                if (!mtrlNumbers.IsEmpty())
                {
                    // The empty list assigned here is replaced by TryGetValue's out value. When
                    // the bill number is already present, that value is the list stored in the
                    // dictionary, so AddRange extends it in place.
                    List<string> matchedSuccessNumbers = new List<string>();
                    if (dicSuccess.TryGetValue(plBillNo, out matchedSuccessNumbers))
                    {
                        matchedSuccessNumbers.AddRange(mtrlNumbers);
                    }
                    else
                    {
                        // The returned list itself becomes the dictionary value, so a later order
                        // with the same bill number appends to it.
                        dicSuccess.Add(plBillNo, mtrlNumbers);
                    }
                }
            }
        }
        /// <summary>
        /// 更新或新增计划订单BOM行
        /// </summary>
        /// <param name="updateTime">数据更新时间</param>
        /// <param name="plData">计划订单数据</param>
        /// <param name="bomChangeDatas">计划订单BOM数据</param>
        /// <param name="operationResult">用于记录具体须后业务操作是否成功结果</param>
        /// <returns>返回是否进行更新操作成功的物料编码集合</returns>
        private List<string> AddUpdateDataInToPLBom(DateTime updateTime, DynamicObject plData, List<DynamicObject> bomChangeDatas, IOperationResult operationResult)
        {
            // Collects material numbers of rows replaced, recomputed or removed for this order;
            // the same number can appear more than once.
            List<string> mtrlNumbers = new List<string>();
            string plBillNo = plData.GetDynamicValue<string>("BillNo");
            //从计划订单获取BOM信息
            DynamicObjectCollection plbomEntryDatas = plData.GetDynamicValue<DynamicObjectCollection>("PLBOMENTRY");
            //获取计划订单ID，虚拟bomID
            long plID = plData.GetDynamicValue<long>("Id");
            DynamicObject virPLData;
            List<DynamicObject> virPLBomDatas = new List<DynamicObject>();
            // With no virtual order registered for this Id, the list stays empty and
            // GetPpBomEntryData finds nothing. Every replace or recompute helper then returns
            // without change, and only the direct child deletion can still alter the order.
            if (updatePPbomOption.dicVirPlDatas.TryGetValue(plID, out virPLData))
            {
                virPLBomDatas = virPLData.GetDynamicValue<DynamicObjectCollection>("PLBOMENTRY").ToList();
            }
            //获取BOM展到最低层 
            List<BomExpandResult> expandResults = GetExpandResult(this.Ctx, plData);
            //存放子项已展完的父项
            Dictionary<string, IGrouping<string, BomExpandResult>> dicExpandResults = expandResults.GroupBy(g => g.ParentEntryId)
                .ToDictionary(d => d.Key);
            // Carried quantity per expansion RowId. It is either a missing parent's quantity
            // scaled by its own ratio, or the positive surplus of a parent's new actual quantity
            // over its recorded need. Children read it by ParentEntryId, and a missing key reads
            // as zero.
            Dictionary<string, decimal> dicOldPLbomNeed = new Dictionary<string, decimal>();
            // One parameter object serves every row of this order; the per-row members are
            // refreshed below before any helper is called.
            ParamterOption parameter = new ParamterOption
            {
                updateTime = updateTime,
                plBillNo = plBillNo,
                VirPLBomDatas = virPLBomDatas,
                expandResults = expandResults,
                plData = plData,
                deleteChildEntryId = new List<long>()

            };
            //循环BOM展开结果，跳过表头bom行
            foreach (BomExpandResult expandResult in expandResults)
            {
                // Level 0 is the header row of the expansion and is never compared or updated.
                if (expandResult.BomLevel == 0)//表头BOM行
                {
                    continue;
                }
                //收集展到最低层级的数据集
                string rowId = expandResult.RowId;
                string parentEntryId = expandResult.ParentEntryId;
                long materialId = expandResult.MaterialId_Id;
                long bomEntryId = expandResult.BomEntryId;
                string mtrlNumber = expandResult.MaterialId.DataEntity.GetDynamicValue<string>("Number");
                bool isSkip = expandResult.ISSkip;
                parameter.materialId = materialId;
                parameter.mtrlNumber = mtrlNumber;
                parameter.bomEntryId = bomEntryId;
                parameter.expandResult = expandResult;
                decimal lastBaseNeedQty = 0;
                // Zero when the parent stored nothing, which selects the plain replace paths
                // below; a non-zero value selects the paths that recompute quantities from the
                // carried amount.
                dicOldPLbomNeed.TryGetValue(parentEntryId, out lastBaseNeedQty);
                // The plan row is matched by PathEntryId alone here; the later lookups also
                // require the BOMEntryID.
                DynamicObject newPLBomEntry = plbomEntryDatas.Where(w => w.GetDynamicValue<string>("PATHENTRYID") == expandResult.PathEntryId).ToList().FirstOrDefault();
                //当物料对应BOM子项在计划订单BOM中无记录时，记下其按父项折算的需求数量
                if (ObjectUtils.IsNullOrEmpty(newPLBomEntry))
                {
                    // A row absent from the plan BOM passes its parent's carried quantity on,
                    // scaled by its own base ratio: carried 10 with BaseNumerator 3 and
                    // BaseDenominator 2 gives 15 for its children. Dictionary.Add needs each RowId
                    // to be stored at most once.
                    lastBaseNeedQty = lastBaseNeedQty * expandResult.BaseNumerator / expandResult.BaseDenominator;
                    dicOldPLbomNeed.Add(rowId, lastBaseNeedQty);
                    continue;
                }
                //当前行不是父项时
                if (!dicExpandResults.Keys.Contains(rowId) && lastBaseNeedQty == 0)
                {
                    // Leaf row with nothing carried. At level 1 it is replaced only if it appears
                    // among the change rows and passes the change check; deeper leaves skip that
                    // check.
                    if (!ValidateTopNeedUpdate(bomChangeDatas, bomEntryId, expandResult.BomLevel, newPLBomEntry))
                    {
                        continue;
                    }
                    //更新BOM子项行
                    UpdatePLBomEntryData(parameter, plbomEntryDatas, mtrlNumbers, operationResult, false);

                }
                // Leaf below level 1 whose parent carried a quantity: its numerator and
                // denominator are rebuilt from that quantity instead of copied. Level-1 leaves
                // never take this path.
                if (!dicExpandResults.Keys.Contains(rowId) && lastBaseNeedQty != 0 && expandResult.BomLevel > 1)
                {
                    UpdatePLBomEntryData(parameter, plbomEntryDatas, mtrlNumbers, operationResult, expandResult, lastBaseNeedQty);
                }
                //如果父项行在计划订单BOM中存在则进行更新
                bool isExsitChild = false;
                // A row that has its own children in the expansion is a parent. What happens next
                // depends on whether any of those children already sit under it in the plan BOM.
                if (dicExpandResults.Keys.Contains(rowId))//父行内容不是空
                {
                    // Checked only for parents, so isExsitChild stays false for leaves.
                    isExsitChild = IsExsitChildInPLBom(bomEntryId, rowId, dicExpandResults, plbomEntryDatas);
                    //将其之下的子项同步在计划订单BOM
                    if (isExsitChild)
                    {
                        //BOM所做更新后的展开数量
                        decimal lastActualQty = expandResult.BaseActualQty;
                        // Below level 1, the parent's effective quantity is what its own parent
                        // carried, not BaseActualQty. A deeper parent with nothing carried
                        // therefore compares 0 against its recorded need and falls into the else
                        // branch.
                        if (expandResult.BomLevel > 1)
                        {
                            lastActualQty = lastBaseNeedQty;
                        }

                        //收集计划订单BOM父项在BOM变更后需求数量
                        decimal lastNeedQty =
                            newPLBomEntry.GetDynamicValue<decimal>("BaseNeedQty");
                        //如果差异为正数则可以进行向下展开，如果差异为0或负数则说明批量更新和需求一次，只更新父项和
                        //其下的子BOM信息
                        if (lastActualQty > lastNeedQty)
                        {
                            //判断当前层级是否需要更新
                            if (ValidateTopNeedUpdate(bomChangeDatas, bomEntryId, expandResult.BomLevel, newPLBomEntry))
                            {
                                //更新计划订单BOM父项
                                UpdatePLBomEntryData(parameter, plbomEntryDatas, mtrlNumbers, operationResult, true);

                                //2017.1.9，计划订单BOM结构升级，计算使用的BOM所属ID改为BOM子项的BOM分录ID(BillEntryID)，不再像之前使用表头BOMID(BillID)
                                //当前展开结点对应的父节点BOM分录ID
                                newPLBomEntry = plbomEntryDatas
                                    .Where(w => w.GetDynamicValue<long>("BOMEntryID") ==
                                     bomEntryId && w.GetDynamicValue<decimal>("Numerator") != 0 && w.GetDynamicValue<string>("PATHENTRYID") == expandResult.PathEntryId)
                                    .ToList().FirstOrDefault();
                                // The row is looked up again, this time requiring a non-zero
                                // Numerator, because the collection now holds the clone. The
                                // replacement row's BaseNeedQty becomes the basis for the surplus.
                                lastNeedQty = newPLBomEntry.GetDynamicValue<decimal>("BaseNeedQty");
                            }
                            //计算差异
                            decimal diffQty = 0;
                            // Worked case: a level-1 parent with BaseActualQty 120 and a recorded
                            // need of 100 gives a surplus of 20. That surplus is stored under its
                            // RowId so its children are recomputed for those 20 units. A surplus
                            // of zero or less stores nothing.
                            if (lastBaseNeedQty == 0)
                            {
                                diffQty = lastActualQty - lastNeedQty;
                            }
                            else
                            {
                                // At level 2 or deeper, lastActualQty already equals the carried
                                // quantity, so both branches compute the same surplus there.
                                diffQty = lastBaseNeedQty - lastNeedQty;
                            }
                            //向超级BOM里面新增数据中去掉了不变更的数据
                            if (diffQty > 0)
                                dicOldPLbomNeed.Add(rowId, diffQty);
                        }
                        else
                        {
                            IGrouping<string, BomExpandResult> childExpandResult;
                            // Always found, because this branch runs only when rowId is a key of
                            // dicExpandResults.
                            dicExpandResults.TryGetValue(rowId, out childExpandResult);
                            //差异等于0时且lastNeedQty为0时为新增子项，直接删除旧的相关子项
                            if (lastActualQty == lastNeedQty && lastNeedQty == 0)
                            {
                                // When both quantities are zero, the parent row is kept as it is
                                // and only its existing child rows are removed.
                                DeletePpbomChild(parameter, childExpandResult.ToList(), plbomEntryDatas, mtrlNumbers,
                                    operationResult);
                            }
                            else//差异小于0时，更新父项，并相应子项数量，其相应子子项删除
                            {
                                // Any other case where the new quantity does not exceed the
                                // recorded need, including equal non-zero values: the parent row
                                // is replaced from the virtual order and its child rows are
                                // removed.
                                UpdateAndDelPLBomEntryData(parameter, plbomEntryDatas, mtrlNumbers,
                                    childExpandResult.ToList(), operationResult);
                            }
                        }
                    }
                }
                //如果父项的子项在计划订单BOM中不存在，则更新父项
                if (dicExpandResults.Keys.Contains(rowId) && !isExsitChild && lastBaseNeedQty == 0)
                {
                    // Parent with none of its children in the plan BOM and nothing carried: the
                    // row is re-matched by BOMEntryID and path, then replaced like a leaf,
                    // including the level-1 change check.
                    newPLBomEntry = plbomEntryDatas
                        .Where(w => w.GetDynamicValue<long>("BOMEntryID") == bomEntryId && w.GetDynamicValue<string>("PATHENTRYID") == expandResult.PathEntryId)
                        .ToList().FirstOrDefault();
                    if (!ValidateTopNeedUpdate(bomChangeDatas, bomEntryId, expandResult.BomLevel, newPLBomEntry))
                    {
                        continue;
                    }
                    UpdatePLBomEntryData(parameter, plbomEntryDatas, mtrlNumbers, operationResult, false);
                }
                // Parent with no children in the plan BOM but a carried quantity: it is recomputed
                // like a deeper leaf, but without the level check that leaves get.
                if (dicExpandResults.Keys.Contains(rowId) && !isExsitChild && lastBaseNeedQty != 0)
                {
                    UpdatePLBomEntryData(parameter, plbomEntryDatas, mtrlNumbers, operationResult, expandResult, lastBaseNeedQty);
                }
            }
            //重新设置替代组
            PlanOrderBillView planOrder = (PlanOrderBillView)plData;
            // Runs once, after every row has been replaced, recomputed or removed, on the typed
            // bill view of the same plan order.
            CreatePlBomUtil.SetReplaceGroup(planOrder.PLBOMENTRYList);
            return mtrlNumbers;
        }
        /// <summary>
        /// 比较第一层级BOM子项行
        /// </summary>
        /// <param name="bomChangeDatas">变更BOM表行</param>
        /// <param name="bomEntryId">当前层级的BOM分录ID</param>
        /// <param name="bomLevel">当前BOM层级</param>
        /// <param name="plbomEntry">计划订单BOM结构实体</param>
        /// <returns>返回是否需要更新以层面，第一阶未发生变化</returns>
        private bool ValidateTopNeedUpdate(List<DynamicObject> bomChangeDatas, long bomEntryId, long bomLevel, DynamicObject plbomEntry = null)
        {
            //默认返回true
            bool isChange = true;
            // Only level-1 rows are checked against the change rows; any deeper row always passes.
            if (bomLevel == 1)
            {
                //当BOM变更表行信息为空时，会造成后续BOM子项全部新增，所以此时直接返回false	
                if (bomChangeDatas.IsEmpty())
                {
                    return false;
                }
                // A level-1 row whose BOM entry id is not among the change rows' Id values is left
                // unchanged.
                if (!bomChangeDatas.Any(w => w.GetDynamicValue<long>("Id") == bomEntryId))
                {
                    return false;
                }
                //判断第一层BOM行的数据是否变更
                DynamicObject bomChangeRow = bomChangeDatas
              .Where(w => w.GetDynamicValue<long>("Id") == bomEntryId).FirstOrDefault();
                // If ValidateIsUpDate returns true for the change row and the plan row, no update
                // is done; otherwise the row is updated.
                if (ValidateIsUpDate(bomChangeRow, plbomEntry))
                {
                    isChange = false;
                }
            }
            return isChange;
        }
        /// <summary>
        /// 检查父项是否存在与计划订单BOM中
        /// </summary>
        /// <param name="bomEntryId">子项id</param>
        /// <param name="rowId">父项行Id</param>
        /// <param name="dicExpandResults">按父项行分组的BOM展开结果</param>
        /// <param name="plbomEntryDatas">计划订单的PLBOMENTRYDatas</param>
        /// <returns>返回父项是否包含子项</returns>
        private bool IsExsitChildInPLBom(long bomEntryId, string rowId, Dictionary<string, IGrouping<string, BomExpandResult>> dicExpandResults, DynamicObjectCollection plbomEntryDatas)
        {
            IGrouping<string, BomExpandResult> expandResults;
            // Callers pass only rowIds that are keys of dicExpandResults, so the group is always
            // set here.
            dicExpandResults.TryGetValue(rowId, out expandResults);
            List<BomExpandResult> childBomResults = expandResults.ToList();
            // A plan row is selected when the parent's BOM entry id is one whole comma-separated
            // segment of its PATHENTRYID. Segments are compared whole, so an id of 10 does not
            // match a segment of 101.
            List<DynamicObject> exsitChildDatas = plbomEntryDatas.Where(
                w => !string.IsNullOrWhiteSpace(w.GetDynamicValue<string>("PATHENTRYID")) &&
                w.GetDynamicValue<string>("PATHENTRYID").Split(',').Contains(bomEntryId.ToString())).ToList();
            List<long> exsitBomEntryIds = exsitChildDatas.Select(s => s.GetDynamicValue<long>("BOMEntryID")).ToList();
            List<long> childBomIds = childBomResults.Select(s => s.BomEntryId).ToList();
            // Example: a path of 101,205 under parent entry 101, with an expansion child whose
            // BomEntryId is 205, shares an id and returns true. No shared id returns false.
            List<long> interSectIds = exsitBomEntryIds.Intersect(childBomIds).ToList();
            if (interSectIds.IsEmpty())
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Replaces the plan row matching the current expansion row with a copy of the virtual
        /// order's matching row. The copy keeps the old row's position, replace group, Seq and
        /// preserved fields. With needWBNumberate true it also keeps the old numerator and
        /// denominator, so only non-quantity data changes.
        /// </summary>
        private void UpdatePLBomEntryData(ParamterOption parameter, DynamicObjectCollection plbomEntryDatas,
            List<string> mtrlNumbers, IOperationResult operationResult, bool needWBNumberate)
        {
            // No matching virtual row means there is nothing to copy, so the plan row stays as it
            // is.
            DynamicObject plbomEntryData = GetPpBomEntryData(parameter);
            //如果有不同字段信息则进行更新
            if (ObjectUtils.IsNullOrEmpty(plbomEntryData))
            {
                return;
            }
            // The copy, not the virtual order's own row object, is what goes into this order's
            // collection.
            DynamicObject newClone = OrmUtils.Clone(plbomEntryData, false, true) as DynamicObject;
            DynamicObject plbomEntry =
                plbomEntryDatas.Where(w => w.GetDynamicValue<long>("BOMEntryID") == parameter.bomEntryId && w.GetDynamicValue<string>("PATHENTRYID") == parameter.expandResult.PathEntryId).ToList().FirstOrDefault();
            //当发生替代时，如果结构未发生变化只是分录行顺序发生变化，则更新
            if (!IsValidateReplace(plbomEntry, newClone))
            {
                // The update is stopped when IsValidateReplace rejects it: a key type 1 row with a
                // UseRate other than 100 would switch from not skipped to skipped.
                return;
            }
            //第一层下有，将其更新
            bool isExsit = plbomEntryDatas.Any(w => w.GetDynamicValue<long>("BOMEntryID") == parameter.bomEntryId &&
                                                                    w.GetDynamicValue<long>("MaterialIdChild_Id") == parameter.materialId &&
                                                                    w.GetDynamicValue<string>("PATHENTRYID") == parameter.expandResult.PathEntryId);
            //3.30, BOM展开的部分数据中没有ID，会导致在执行最终的Save操作的时候将所有数据都删除
            if (isExsit)
            {
                // The old Id is carried over only when the child material is unchanged; otherwise
                // the clone keeps whatever Id it holds.
                newClone.SetDynamicObjectItemValue("Id", plbomEntry.GetDynamicValue<long>("Id"));
            }

            // Execute swaps the clone in at the old row's index, so the IndexOf on the next line
            // finds it.
            Execute(parameter, newClone, plbomEntry, plbomEntryDatas, parameter.updateTime, needWBNumberate);
            
            RecomputeQty(parameter.plData, plbomEntryDatas.IndexOf(newClone));
            // Runs after RecomputeQty, so every preserved field ends with the old row's value even
            // if the recompute set it.
            SetExceptField(plbomEntry, newClone, updatePPbomOption);
            WriteBackExt(plbomEntry, newClone);
            mtrlNumbers.Add(parameter.mtrlNumber);
        }
        //按父项折算的需求数量重算子项行
        private void UpdatePLBomEntryData(ParamterOption parameter, DynamicObjectCollection plbomEntryDatas, 
            List<string> mtrlNumbers, IOperationResult operationResult, BomExpandResult expandResult, decimal lastBaseNeedQty)
        {
            DynamicObject plbomEntryData = GetPpBomEntryData(parameter);
            //如果有不同字段信息则进行更新
            if (ObjectUtils.IsNullOrEmpty(plbomEntryData))
            {
                return;
            }
            DynamicObject newClone = OrmUtils.Clone(plbomEntryData, false, true) as DynamicObject;

            DynamicObject plbomEntry = plbomEntryDatas.Where(w => w.GetDynamicValue<long>("BOMEntryID") == parameter.bomEntryId &&  w.GetDynamicValue<string>("PATHENTRYID") == parameter.expandResult.PathEntryId).ToList().FirstOrDefault();
            //当发生替代时，如果结构未发生变化只是分录行顺序发生变化，则更新
            if (!IsValidateReplace(plbomEntry, newClone))
            {
                return;
            }
            // Read from the existing row before the clone is changed. It is used both to test the
            // group for type 3 rows and to keep the clone's group.
            int replaceGroup = plbomEntry.GetDynamicValue<int>("ReplaceGroup");
            //第一层下有，将其更新
            bool isExsit = plbomEntryDatas.Any(w => w.GetDynamicValue<long>("BOMEntryID") == parameter.bomEntryId &&
                                                                    w.GetDynamicValue<long>("MaterialIdChild_Id") == parameter.materialId &&
                                                                    w.GetDynamicValue<string>("PATHENTRYID") == parameter.expandResult.PathEntryId);
            //3.30, BOM展开的部分数据中没有ID，会导致在执行最终的Save操作的时候将所有数据都删除
            if (isExsit)
            {
                newClone.SetDynamicObjectItemValue("Id", plbomEntry.GetDynamicValue<long>("Id"));
            }
            
            // UseRate is kept from the old row for every material type here, whereas Execute keeps
            // it only for type 1.
            decimal useRate = plbomEntry.GetDynamicValue<decimal>("UseRate");
            newClone.SetDynamicObjectItemValue("UseRate", useRate);

            string replacePolicy = plbomEntry.GetDynamicObjectItemValue<string>("ReplacePolicy");
            bool isKeyitem = plbomEntry.GetDynamicValue<bool>("IsKeyItem");
            // Policy and key-item flag are kept only when the old row's replace group still holds
            // a type 3 row and the old policy is not blank; otherwise the virtual row's values
            // stand.
            if (plbomEntryDatas.Any(a => a.GetDynamicValue<int>("ReplaceGroup") == replaceGroup && a.GetDynamicValue<string>("MaterialType") == "3") 
                && !replacePolicy.IsNullOrEmptyOrWhiteSpace())
            {
                newClone.SetDynamicObjectItemValue("ReplacePolicy", replacePolicy);
                newClone.SetDynamicObjectItemValue("IsKeyItem", isKeyitem);
            }

            newClone.SetDynamicObjectItemValue("ReplaceGroup", replaceGroup);
            int seq = plbomEntry.GetDynamicValue<int>("Seq");
            newClone.SetDynamicObjectItemValue("Seq", seq);

            // For a type 1 row whose substitutes are found in the plan BOM, this may overwrite the
            // replace group set just above.
            ResetReplace(parameter, newClone, plbomEntryDatas);

            // Worked case: a carried 20 with BaseNumerator 2 gives a base numerator of 40, and
            // BaseFirmQty 100 with BaseDenominator 1 gives a base denominator of 100.
            decimal newBaseNeedQty = lastBaseNeedQty * expandResult.BaseNumerator;
            decimal bomBaseNeedQty = parameter.plData.GetDynamicValue<decimal>("BaseFirmQty") * expandResult.BaseDenominator;
            decimal bomActualQty = 0;
            decimal bomLostRate = 0;
            decimal bomActualQty2 = 0;
            decimal bomLostRate2 = 0;

            // The two out values become the unit-level numerator and denominator after conversion.
            // The unconverted products are stored as the base numerator and denominator.
            AppServiceContext.CommonService.GetPureDecimalGcb(newBaseNeedQty, bomBaseNeedQty, out bomActualQty, out bomLostRate);
            // The numerator uses the child material's unit rate, and the denominator uses the
            // order material's unit rate.
            UnitConvert bomNumeratorConvert = GetUnitRateConvert(parameter.plData, expandResult, true);
            UnitConvert bomDenominatorConvert = GetUnitRateConvert(parameter.plData, expandResult, false);
            bomActualQty2 = bomNumeratorConvert.ConvertQty(bomActualQty, "");
            bomLostRate2 = bomDenominatorConvert.ConvertQty(bomLostRate, "");
            newClone.SetDynamicObjectItemValue("Numerator", bomActualQty2);
            newClone.SetDynamicObjectItemValue("Denominator", bomLostRate2);
            newClone.SetDynamicObjectItemValue("BaseNumerator", newBaseNeedQty);
            newClone.SetDynamicObjectItemValue("BASEDENOMINATOR", bomBaseNeedQty);

            // The index is taken before removal, so the clone is inserted where the old row stood
            // and the collection's row order is kept.
            int oldIndex = plbomEntryDatas.IndexOf(plbomEntry);
            plbomEntryDatas.Remove(plbomEntry);
            //更新人
            newClone.SetDynamicObjectItemValue("UPDATERID_Id", this.Ctx.UserId);
            //更新时间
            newClone.SetDynamicObjectItemValue("UPDateDate", parameter.updateTime);
            plbomEntryDatas.Insert(oldIndex, newClone);
            RecomputeQty(parameter.plData, plbomEntryDatas.IndexOf(newClone));
            SetExceptField(plbomEntry, newClone, updatePPbomOption);
            WriteBackExt(plbomEntry, newClone);
            mtrlNumbers.Add(parameter.mtrlNumber);
        }

        /// <summary>
        /// 更新并删除计划订单BOM行
        /// </summary>
        /// <param name="parameter">参数集合</param>
        /// <param name="plbomEntryDatas">计划订单BOMENTRY集合</param>
        /// <param name="mtrlNumbers">已更新物料编码集合</param>
        /// <param name="bomChildResults">子项BOM展开结果集</param>
        /// <param name="operationResult">用于记录具体须后业务操作是否成功结果</param>
        private void UpdateAndDelPLBomEntryData(ParamterOption parameter, DynamicObjectCollection plbomEntryDatas,
            List<string> mtrlNumbers, List<BomExpandResult> bomChildResults, IOperationResult operationResult)
        {
            // Does the same replacement as the boolean overload without keeping the old
            // quantities, except that the parent's child rows are removed first.
            DynamicObject plbomEntryData = GetPpBomEntryData(parameter);
            //如果有不同字段信息则进行更新
            if (ObjectUtils.IsNullOrEmpty(plbomEntryData))
            {
                return;
            }
            DynamicObject newClone = OrmUtils.Clone(plbomEntryData, false, true) as DynamicObject;
            //从计划订单BOM集合中获取对应的实体
            DynamicObject plbomEntry = plbomEntryDatas.Where(w => w.GetDynamicValue<long>("BOMEntryID") == parameter.bomEntryId && w.GetDynamicValue<string>("PATHENTRYID") == parameter.expandResult.PathEntryId)
                .ToList().FirstOrDefault();
            //当发生替代时，如果结构未发生变化只是分录行顺序发生变化，则更新
            //当发生替代时，如果父子项关键件不变，前台未选中锁替代料的情况，则不更新替代料
            if (!IsValidateReplace(plbomEntry, newClone))
            {
                return;
            }
            //第一层下有，将其更新
            bool isExsit = plbomEntryDatas.Any(w => w.GetDynamicValue<long>("BOMEntryID") == parameter.bomEntryId &&
                                                                    w.GetDynamicValue<long>("MaterialIdChild_Id") == parameter.materialId && w.GetDynamicValue<string>("PATHENTRYID") == parameter.expandResult.PathEntryId);
            // As in the other update paths, the existing row's Id is kept only when the child
            // material still matches.
            if (isExsit)
            {
                newClone.SetDynamicObjectItemValue("Id", plbomEntry.GetDynamicValue<long>("Id"));
            }
            //删除子项
            DeletePpbomChild(parameter, bomChildResults, plbomEntryDatas, mtrlNumbers, operationResult);
            // Child rows have already been removed, so the index Execute takes for the parent is
            // its position in the shortened collection.
            Execute(parameter, newClone, plbomEntry, plbomEntryDatas, parameter.updateTime, false);
            
            RecomputeQty(parameter.plData, plbomEntryDatas.IndexOf(newClone));
            SetExceptField(plbomEntry, newClone, updatePPbomOption);
            WriteBackExt(plbomEntry, newClone);
            mtrlNumbers.Add(parameter.mtrlNumber);
        }

        /// <summary>
        /// 将多出的存在于计划订单BOM中的BOM子项删除
        /// 逻辑：只展计划订单中存在的物料BOM_如果物料对应的子项，在计划订单中不存在则不需要删除
        /// 如果物料在计划订单中存在对应的BOM子项，则需要进一步判断是否需要删除
        /// </summary>
        /// <param name="parameter">参数集合</param>
        /// <param name="bomChildResults">父项的子项BOM展开结果集</param>
        /// <param name="plbomEntryDatas">计划订单BOMENTRY集合</param>
        /// <param name="mtrlNumbers">已更新物料编码集合</param>
        /// <param name="operationResult">用于记录具体须后业务操作是否成功结果</param>
        private void DeletePpbomChild(ParamterOption parameter, List<BomExpandResult> bomChildResults,
            DynamicObjectCollection plbomEntryDatas, List<string> mtrlNumbers, IOperationResult operationResult)
        {
            //存在于计划订单BOM中的子项，但是在BOM展的结果中却没有，因此应当删除掉
            foreach (BomExpandResult expandResult in bomChildResults)
            {
                // Each expansion child removes at most one plan row: the first one with the
                // child's BOM entry id whose path contains the parent's BOM entry id. Children
                // without such a row are skipped.
                long bomEntryId = expandResult.BomEntryId;
                //收集当前BOM分录对应计划订单BOM行信息
                //2017.1.9，计划订单BOM结构升级，当前父项为第一层时，需要获取第一层的子项分录ID，不是考虑用户手工维护的问题

                DynamicObject newPLBomEntry =
                      plbomEntryDatas.Where(w =>
                        {
                            // 3.30, 修改获取bom行的逻辑
                            if (w.GetDynamicValue<long>("BOMEntryID") == bomEntryId)
                            {

                                // Split on commas so that the parent id is matched as a whole path
                                // segment.
                                string[] bomIdPath = w.GetDynamicValue<string>("PATHENTRYID").Split(',');
                                return bomIdPath.Contains(parameter.bomEntryId.ToString());
                            }
                            return false;
                        }).FirstOrDefault();
                if (newPLBomEntry == null)
                {
                    continue;
                }
                // The number is read before the row is removed and added to the success list, so
                // deleted materials are reported just like updated ones.
                string matieralNumber = ((DynamicObject)(newPLBomEntry.GetDynamicValue<DynamicObject>("MaterialIdChild"))).GetDynamicValue<string>("Number");
                plbomEntryDatas.Remove(newPLBomEntry);
                mtrlNumbers.Add(matieralNumber);
            }
        }
        /// <summary>
        /// 执行替代
        /// </summary>
        /// <param name="parameter">参数集合</param>
        /// <param name="newClone">计划订单BOM新数据</param>
        /// <param name="plbomEntry">计划订单BOM原数据</param>
        /// <param name="plbomEntryDatas">计划订单BOM行集合</param>
        /// <param name="updateTime">数据更新时间</param>
        /// <param name="needWBNumberate">是否需要回写新的数量</param>
        private void Execute(ParamterOption parameter, DynamicObject newClone, DynamicObject plbomEntry,
            DynamicObjectCollection plbomEntryDatas, DateTime updateTime, bool needWBNumberate)
        {
            // Only type 1 rows keep the old UseRate; other types take the virtual row's value.
            string matValue = newClone.GetDynamicValue<string>("MaterialType");
            if (matValue == "1")
            {
                //2017.1.9 替换计划订单BOM结构前需要保留原分录行的用料清单值，只替换物料信息字段
                decimal plbomUseRate = plbomEntry.GetDynamicValue<decimal>("UseRate");
                newClone.SetDynamicObjectItemValue("UseRate", plbomUseRate);
            }

            //保留替代组，替代优先级，然后在复制，这样替代组不会变化
            int replaceGroup = plbomEntry.GetDynamicValue<int>("ReplaceGroup");
            // Group and Seq are set before ResetReplace, which may replace the group again for
            // type 1 rows.
            newClone.SetDynamicObjectItemValue("ReplaceGroup", replaceGroup);
            int seq = plbomEntry.GetDynamicValue<int>("Seq");
            newClone.SetDynamicObjectItemValue("Seq", seq);

            ResetReplace(parameter, newClone, plbomEntryDatas);

            // With needWBNumberate true, the old quantity ratios overwrite the clone's after the
            // replacement fields are settled.
            WriteBackNumberate(needWBNumberate, newClone, plbomEntry);

            // Read before Remove so that Insert restores the old position.
            int oldIndex = plbomEntryDatas.IndexOf(plbomEntry);
            plbomEntryDatas.Remove(plbomEntry);
            //更新人
            newClone.SetDynamicObjectItemValue("UPDATERID_Id", this.Ctx.UserId);
            //更新时间
            newClone.SetDynamicObjectItemValue("UPDateDate", updateTime);
            plbomEntryDatas.Insert(oldIndex, newClone);
        }
        /// <summary>
        /// 替换BOM子项行信息
        /// </summary>
        /// <param name="paramter">参数集合信息</param>
        /// <param name="plbomEntry">新的BOM行</param>
        /// <param name="plbomEntryDatas">计划订单BOM行集合</param>
        private void ResetReplace(ParamterOption paramter, DynamicObject plbomEntry,
            DynamicObjectCollection plbomEntryDatas)
        {
            //用料清单为替代料时
            if (plbomEntry.GetDynamicValue<string>("MaterialType") == "1")
            {
                long replaceGroup = plbomEntry.GetDynamicValue<long>("BOMEntryID");

                // Substitutes are the expansion rows of material type 3 that share this row's
                // level, replace group, policy and parent entry.
                long bomLevel = paramter.expandResult.BomLevel;
                long bomreplaceGroup = paramter.expandResult.ReplaceGroup;
                string bomreplacePolicy = paramter.expandResult.ReplacePolicy;
                string bomParentEntryId = paramter.expandResult.ParentEntryId;
                //取得超级bom中的替代料
                IEnumerable<BomExpandResult> enumerable = paramter.expandResults.Where(
                    w => w.BomLevel == bomLevel && w.ReplaceGroup == bomreplaceGroup
                                                          && w.ReplacePolicy == bomreplacePolicy && w.ParentEntryId == bomParentEntryId && w.MaterialType == "3");
                // If there are no such substitutes, or none of them is present in the plan BOM by
                // path, the row is left untouched.
                if (enumerable.IsEmpty())
                {
                    return;
                }
                List<string> pathEntryids = enumerable.Select(s => s.PathEntryId).Distinct().ToList();
                List<DynamicObject> plbomDatas = plbomEntryDatas.Where(w => pathEntryids.Contains(w.GetDynamicValue<string>("PATHENTRYID"))).ToList();
                if (plbomDatas.IsEmpty())
                {
                    return;
                }
                // The row takes the replace group of the first matching plan row, and every
                // matching plan row takes this expansion row's policy and replace type, so the row
                // and its substitutes share one group.
                int newreplaceGroup = plbomDatas.FirstOrDefault().GetDynamicValue<int>("ReplaceGroup");
                plbomEntry.SetDynamicObjectItemValue("ReplaceGroup", newreplaceGroup);
                foreach (DynamicObject item in plbomDatas)
                {
                    item.SetDynamicObjectItemValue("ReplacePolicy", bomreplacePolicy);
                    //2017.1.12，未定义的类型（ConMaterial, LinkMaterial, LargeGroupLink），都归为一个混合替代类型ReplaceType.Types
                    item.SetDynamicObjectItemValue("ReplaceType", paramter.expandResult.ReplaceType);
                }
            }
        }
        /// <summary>
        /// 回写BOM子项行数量信息
        /// </summary>
        /// <param name="needWBNumberate">是否需要回写bom子项行分子分母，当BOM行数量发生操作时需要精确到万分位重新进行计算</param>
        /// <param name="newClone">新的BOM行</param>
        /// <param name="plbomEntry">之前BOM行</param>
        private void WriteBackNumberate(bool needWBNumberate, DynamicObject newClone, DynamicObject plbomEntry)
        {
            // False leaves the virtual row's quantities on the clone. True copies all four ratio
            // fields from the old row, so the replacement changes no quantity ratio.
            if (needWBNumberate)
            {
                decimal bomNumberator =
                    plbomEntry.GetDynamicValue<decimal>("Numerator");
                newClone.SetDynamicObjectItemValue("Numerator", bomNumberator);
                decimal bomLay =
                    plbomEntry.GetDynamicValue<decimal>("Denominator");
                newClone.SetDynamicObjectItemValue("Denominator", bomLay);
                decimal bomBaseNumberator =
                    plbomEntry.GetDynamicValue<decimal>("BaseNumerator");
                newClone.SetDynamicObjectItemValue("BaseNumerator", bomBaseNumberator);
                decimal bomBaseLay =
                   plbomEntry.GetDynamicValue<decimal>("BASEDENOMINATOR");
                newClone.SetDynamicObjectItemValue("BASEDENOMINATOR", bomBaseLay);
            }
        }

        /// <summary>
        /// 获取匹配计划订单BOM分录实体
        /// </summary>
        /// <param name="parameter">参数集合</param>
        /// <returns>匹配的计划订单BOM分录实体</returns>
        private DynamicObject GetPpBomEntryData(ParamterOption parameter)
        {
            // Returns the first virtual row with the same BOM entry id, child material and path,
            // or null when the virtual BOM has no such row.
            DynamicObject plbomEntryData = parameter.VirPLBomDatas
                .Where(w => w.GetDynamicValue<long>("BOMEntryID") == parameter.bomEntryId &&
                    w.GetDynamicValue<long>("MaterialIdChild_Id") == parameter.materialId &&
                                                         w.GetDynamicValue<string>("PATHENTRYID") == parameter.expandResult.PathEntryId).ToList().FirstOrDefault();
            return plbomEntryData;
        }
        /// <summary>
        /// 验证是否影响是否影响分母分子数量
        /// </summary>
        /// <param name="plbomEntry">计划订单BOM原记录</param>
        /// <param name="newClone">展开的新BOM记录</param>
        /// <returns>返回是否影响</returns>
        private bool IsValidateReplace(DynamicObject plbomEntry, DynamicObject newClone)
        {
            // Returns false only when the old row is type 1, a key item with UseRate other than
            // 100 and not skipped, and the new row is skipped. Example: a key item at UseRate 60
            // with ISSkip false and new ISSkip true is rejected; every other combination is
            // allowed.
            bool isValidateReplace = true;
            string matereialtype = plbomEntry.GetDynamicValue<string>("MaterialType");
            bool isKeyitem = plbomEntry.GetDynamicValue<bool>("IsKeyItem");
            decimal uleRate = plbomEntry.GetDynamicValue<decimal>("UseRate");
            if (matereialtype == "1")
            {
                if (isKeyitem && uleRate != 100)
                {
                    bool issikp = plbomEntry.GetDynamicValue<bool>("ISSkip");
                    bool issikpnow = newClone.GetDynamicValue<bool>("ISSkip");
                    if (!issikp)
                    {
                        if (issikpnow)
                        {
                            isValidateReplace = false;
                        }
                    }
                }
            }

            return isValidateReplace;
        }
        /// <summary>
        /// 用户字段信息，保留相关字段值
        /// </summary>
        /// <param name="oldPLbomEntry">计划订单BOM记录行</param>
        /// <param name="newPLbomEntry">根据展开BOM生成的新计划订单记录</param>
        /// <param name="updatePPBomOption">更新计划订单BOM参数列表</param>
        private void SetExceptField(DynamicObject oldPLbomEntry, DynamicObject newPLbomEntry, SynsUpdatePPBomOption updatePPBomOption)
        {
            // Nothing is preserved unless the option enables it.
            if (!updatePPbomOption.isExceptField)
            {
                return;
            }
            foreach (KeyValuePair<string, List<Field>> pair in updatePPbomOption.dicExceptFields)
            {
                foreach (Field item in pair.Value)
                {
                    // Base data and related flex group fields are copied through their id
                    // property, so the key value is kept rather than the referenced object. A
                    // field with PropertyName X is copied as X_ID.
                    string propertyName = item is BaseDataField || item is RelatedFlexGroupField ? item.PropertyName + "_ID" : item.PropertyName;
                    //保留值的比较，保留值是否改变，改变记录下来
                    object except = oldPLbomEntry.GetDynamicValue<object>(propertyName);
                    // The old value is written whether or not it differs, so every listed field
                    // ends with its value from before the update.
                    newPLbomEntry.SetDynamicObjectItemValue(propertyName, except);
                }
            }
        }
        /// <summary>
        /// 获取换算率信息
        /// </summary>
        /// <param name="plData">计划订单数据</param>
        /// <param name="expandresult">BOM展开结果行</param>
        /// <param name="getChildRate">是否取子项物料的换算率</param>
        /// <returns>单位换算信息</returns>
        private UnitConvert GetUnitRateConvert(DynamicObject plData, BomExpandResult expandresult, bool getChildRate)
        {
            long masterID;
            long sourceUnitId;
            long destUnitId;
            // The child rate converts from the expansion row's base unit to its unit for the child
            // material. The order rate converts from the plan order's base unit to its unit for
            // the order material.
            if (getChildRate)
            {
                masterID = expandresult.MaterialId.DataEntity.GetDynamicValue<long>("MsterId");
                sourceUnitId = expandresult.BaseUnitId_Id;
                destUnitId = expandresult.UnitId_Id;
            }
            else
            {
                masterID = plData.GetDynamicValue<DynamicObject>("MaterialId").GetDynamicValue<long>("MsterId");
                sourceUnitId = plData.GetDynamicValue<long>("BaseUnitId_Id");
                destUnitId = plData.GetDynamicValue<long>("UnitID_Id");
            }
            var getUnitRateArges = new GetUnitConvertRateArgs
            {
                MasterId = masterID,
                SourceUnitId = sourceUnitId,
                DestUnitId = destUnitId
            };
            // The rate comes from the base data service for the given material master and unit
            // pair.
            return AppServiceContext.BDService.GetUnitConvertRate(this.Ctx, getUnitRateArges);
        }
        /// <summary>
        /// 清除替代信息--如果一个替代组中没有替代件，那么把替代信息清除
        /// </summary>
        /// <param name="planOrderView">计划订单视图</param>
        private void ClearSubstituteInfo(PlanOrderBillView planOrderView)
        {
            // Works on the typed view; only rows with a non-blank ReplacePolicy are considered.
            if (planOrderView.PLBOMENTRYList.IsEmpty())
            {
                return;
            }
            List<PlanOrderBillView.PLBOMENTRY> replacedList = planOrderView.PLBOMENTRYList.Where(f => !string.IsNullOrWhiteSpace(f.ReplacePolicy)).ToList();
            if (replacedList == null || replacedList.Count == 0)
            {
                return;
            }
            List<IGrouping<long, PlanOrderBillView.PLBOMENTRY>> groupList = replacedList.GroupBy(f => f.ReplaceGroup).ToList();
            foreach (IGrouping<long, PlanOrderBillView.PLBOMENTRY> groupInfos in groupList)
            {
                // Every member of a group with no type 3 row loses its policy, priority, type and
                // key-item flag; groups that contain one keep everything.
                if (!groupInfos.Any(f => f.MaterialType == "3"))
                {
                    foreach (PlanOrderBillView.PLBOMENTRY f in groupInfos)
                    {
                        f.ReplacePolicy = "";
                        f.ReplacePriority = 0;
                        f.ReplaceType = "";
                        f.IsKeyItem = false;
                    }
                }
            }
        }
        /// <summary>
        /// 虚拟订单虚拟BOM，浮动件数据回写
        /// </summary>
        /// <param name="oldPPbomEntry">原来的子项BOM</param>
        /// <param name="newPPbomEntry">新的子项BOM</param>
        private void WriteBackExt(DynamicObject oldPPbomEntry, DynamicObject newPPbomEntry)
        {
            //计划跟踪号，如果展开后的子项合集没有该信息则沿用原子项BOM的值
            string mtoNo = newPPbomEntry.GetDynamicValue<string>("MTONo");
            // Blank or whitespace counts as missing; the old value is copied even when it is also
            // blank.
            if (mtoNo.IsNullOrEmptyOrWhiteSpace())
            {
                mtoNo = oldPPbomEntry.GetDynamicValue<string>("MTONo");
                newPPbomEntry.SetDynamicObjectItemValue("MTONo", mtoNo);
            }
        }
    }
}
