using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillType;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.Core.Reserve;

namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeCalcLogic
{
    /// <summary>
    /// 级联调整计算核心逻辑优化方案：
    /// 1.计算时分别获取原始数据缓存一份，调整过程中使用对象缓存，最后同步给外部传入的结构
    /// 2.缓存对象包含：ReserveLinkView、RuleBillList
    /// </summary>
    public class CascadeCalUpdateBill
    {
        /// <summary>
        /// Context passed to every metadata load, service call and cache built by this class.
        /// </summary>
        private Context _ctx;
        /// <summary>
        /// IDs of PRD_MO bill types returned by GetBillTypeInfos for the ProductType value "2";
        /// CreateOrUpdateAdjRowValue creates no adjustment row for an MO of one of these types when
        /// its adjusted reserve exceeds its reserve.
        /// </summary>
        private List<string> returnMOBillTypes { get; set; }
        /// <summary>
        /// Order form ID mapped to its bill-of-materials form ID; only the keys are read here, to
        /// test whether a tree or adjustment row belongs to one of the three order-type forms.
        /// </summary>
        private Dictionary<string, string> dicPPbomMap = new Dictionary<string, string>();
        /// <summary>
        /// One (ReserveEntryId, Adjust flag) pair per tree row with a positive ReserveEntryId,
        /// handed to every CascadeCalReserveLink so it can tell which reserve entries may be
        /// changed.
        /// </summary>
        private List<Tuple<long, bool>> reserveEntryIdChooseTupple = new List<Tuple<long, bool>>();
        //对按上下游顺序分组下的数据按组分组后的子节点的rowId数据
        private Dictionary<string, Dictionary<bool, List<string>>> dicGroupEntrySelect = new Dictionary<string, Dictionary<bool, List<string>>>();
        /// <summary>
        /// Per top-level RowId, one tuple per descendant visited: (top row adjustable, second-level
        /// ancestor adjustable, row itself adjustable, "form||inter||entry" relation key); filled
        /// by GroupEntrySelect and passed to CascadeCalReserveLink.
        /// </summary>
        private Dictionary<string, List<Tuple<bool, bool, bool,string>>> dicTopNextTopRowIdAdjust = new Dictionary<string, List<Tuple<bool, bool, bool, string>>>();
        // 简化树形数据计算
        private Dictionary<string, IGrouping<string, DynamicObject>> dicTreeDataByParentRowId = new Dictionary<string, IGrouping<string, DynamicObject>>();
        /// <summary>
        /// Tree rows keyed "RootRowId||ReserveEntryId", used to map reserve entries updated by
        /// CascadeCalReserveLink back to the tree row they belong to under the same root;
        /// ToDictionary throws if two rows share a key.
        /// </summary>
        private Dictionary<string, DynamicObject> dicCascadeRowByReserveLinkEntyId;
        /// <summary>
        /// Working cache of reserve links and bill snapshots; AnalysisPPbomChangData writes new
        /// usage values into its links, and CreateOrUpdateAdjRowValue and CreateAdjRowValue read
        /// bill rows from it.
        /// </summary>
        private CascadeCalDataManage calDataManage;
        /// <summary>
        /// Second cache built from the same link list, passed alongside the working cache to
        /// CascadeCalReserveLink.
        /// </summary>
        private CascadeCalDataManage calDataManageBak;
        /// <summary>
        /// Existing bill-of-materials entry rows whose usage fields differ from the snapshot, keyed
        /// "form||bill id||entry id"; they become AdjType "B" rows and drive
        /// CascadeQtyByPPBomAdjust.
        /// </summary>
        private Dictionary<string,DynamicObject> dicAdjPPBomDataRow = new Dictionary<string, DynamicObject>();
        /// <summary>
        /// Bill-of-materials entries without an entry ID (new lines), keyed with their RowId in the
        /// third slot; each becomes an AdjType "A" row plus a plan-order row.
        /// </summary>
        private Dictionary<string, DynamicObject> dicAdjNewPPBomDataRow = new Dictionary<string, DynamicObject>();
        // 用料清单变更行变更前的应发数量（业务单位、基本单位），取自单据快照
        private Dictionary<DynamicObject, Tuple<object, object>> dicPPBomOriMustQty = new Dictionary<DynamicObject, Tuple<object, object>>();
        /// <summary>
        /// Tree row mapped to its deserialized bill-of-materials adjustment document;
        /// UpdatePPbomMoQty writes the re-serialized document back to the tree row, and
        /// CascadeCalBill returns the documents in FuncResult.
        /// </summary>
        private Dictionary<DynamicObject, DynamicObject> dicPPbomAdjXml = new Dictionary<DynamicObject, DynamicObject>();
        /// <summary>
        /// Purchase order entry to subcontract order info, loaded by GetPoAndSubOrderDic and passed
        /// to CascadeCalReserveLink through the option.
        /// </summary>
        private Dictionary<long, OriBillInfo> dicPOAndSubOrder = new Dictionary<long, OriBillInfo>();
        /// <summary>
        /// Purchase order entry to its requisition infos, loaded by GetPoAndPurRequisitionDic and
        /// passed to CascadeCalReserveLink through the option.
        /// </summary>
        private Dictionary<long, List<OriBillInfo>> dicPoAndPurRequisition = new Dictionary<long, List<OriBillInfo>>();
        /// <summary>
        /// Material objects collected by CreatePlanOrderAdjRow, one per plan-order row it creates.
        /// </summary>
        private List<DynamicObject> lstAddNewPlanOrder = new List<DynamicObject>();
        /// <summary>
        /// Form IDs for which CreateOrUpdateAdjRowValue creates no row and
        /// CreateAdjustRowByLinkUpdateRow does no input recalculation; CascadeCalBill adds the
        /// inventory and miscellaneous forms.
        /// </summary>
        private List<string> lstNotAdjFormId = new List<string>();
        //方便判断是否已生成调整行缓存
        private Dictionary<string,DynamicObject> dicAdjustData = new Dictionary<string, DynamicObject>();
        /// <summary>
        /// Backing field for PPBomAdjBillMeta; stays null until first read.
        /// </summary>
        private FormMetadata ppbomAdjMeta;
        /// <summary>
        /// Same collection object as the bill's TreeEntity, so writes here change the caller's
        /// bill.
        /// </summary>
        private DynamicObjectCollection cascadeTreeEntryData;
        /// <summary>
        /// Same collection object as the bill's AdjEntity; rows added or removed here are the
        /// method's output.
        /// </summary>
        private DynamicObjectCollection adjustDetailEntryData;
        /// <summary>
        /// Three-part key used by dicAdjustData, dicAdjPPBomDataRow and UpdateAdjQtyToSumAdjQty,
        /// e.g. form "PRD_MO", inter 100, entry 200 gives "PRD_MO||100||200".
        /// </summary>
        private string keyFormt = "{0}||{1}||{2}";


        /// <summary>
        /// Loads the PLN_PPBOMADJUST form metadata on first read and reuses it for every XML
        /// serializer built from it.
        /// </summary>
        private FormMetadata PPBomAdjBillMeta
        {
            get
            {
                if (ppbomAdjMeta == null)
                {
                    ppbomAdjMeta = AppServiceContext.MetadataService.Load(_ctx, "PLN_PPBOMADJUST", true) as FormMetadata;
                }
                return ppbomAdjMeta;
            }
        }
        /// <summary>
        /// Registers the three order-type forms whose keys mark rows that are recomputed through MO
        /// logic rather than by simple reserve arithmetic.
        /// </summary>
        public CascadeCalUpdateBill(Context ctx)
        {
            _ctx = ctx;
            dicPPbomMap.Add("PLN_PLANORDER", "PLN_PLANORDER");
            dicPPbomMap.Add("PRD_MO", "PRD_PPBOM");
            dicPPbomMap.Add("SUB_SUBREQORDER", "SUB_PPBOM");
        }


        /// <summary>
        ///  计算方法入口，在该方法内传递主单据包
        /// </summary>
        /// <param name="cascadeBill">级联计算用树形结构主体信息</param>
        /// <param name="option">操作选项，包含全部预留关系</param>
        /// <returns></returns>
        public IOperationResult CascadeCalBill(DynamicObject cascadeBill, OperateOption option)
        {
            // An empty result is returned on every early exit; FuncResult is set only when the
            // full calculation runs.
            IOperationResult result = new OperationResult();
            DynamicObjectCollection treeEntrys = cascadeBill["TreeEntity"] as DynamicObjectCollection;
            if (ListUtils.IsEmpty(treeEntrys))
            {
                return result;
            }
            // Tree rows that carry a non-blank serialized bill-of-materials adjustment document,
            // mapped to that text.
            Dictionary<DynamicObject, string> dicPPbomAdjust = new Dictionary<DynamicObject, string>();
            foreach (DynamicObject row in treeEntrys)
            {
                string adjObj = row.GetDynamicValue<string>("PPBomAdjustObj");
                if (!string.IsNullOrWhiteSpace(adjObj))
                {
                   var rowId= row.GetDynamicValue<string>("RowId");
                    dicPPbomAdjust[row] = adjObj;
                }
            }
            // Keep references to the bill's own collections; every helper reads and writes through
            // these fields.
            this.cascadeTreeEntryData = cascadeBill["TreeEntity"] as DynamicObjectCollection;
            this.adjustDetailEntryData = cascadeBill["AdjEntity"] as DynamicObjectCollection;
            // A missing quantity reads as 0 and a missing date as DateTime.MinValue, so a row with
            // neither value set counts as unchanged.
            bool isA = treeEntrys.Any(p => p.GetDynamicValue<decimal>("BaseAdjBizQty", 0) != p.GetDynamicValue<decimal>("BaseQty", 0));
            bool isB = treeEntrys.Any(p => p.GetDynamicValue<DateTime>("DsAdjDate", DateTime.MinValue) != p.GetDynamicValue<DateTime>("DsDate",DateTime.MinValue));
            // 数量、日期及用料清单均未调整时，不需要对下游进行计算
            if (!isA && !isB && ListUtils.IsEmpty(dicPPbomAdjust))
            {
                // With no quantity, date or bill-of-materials change, the tree is reset and
                // AdjEntity is emptied, so the bill leaves with no adjustment rows.
                this.CascadeReSetChildQty(cascadeBill);
                this.adjustDetailEntryData.Clear();
                return result;
            }
            // 超额满足和超备料满足
            lstNotAdjFormId.Add("STK_Inventory");
            lstNotAdjFormId.Add("STK_MISCELLANEOUS");
            // Reset on each call, so a reused instance does not keep bill types from an earlier
            // bill.
            returnMOBillTypes = new List<string>();
            List<SimpleBillType> dicMoBillType = AppServiceContext.BusinessDataService.GetBillTypeInfos(_ctx, "PRD_MO", "ProductType", "2", "MoBillTypeParaSetting");
            // 是否储存到库存的入库类型单据集合
            if (!ListUtils.IsEmpty(dicMoBillType))
            {
                returnMOBillTypes = dicMoBillType.Select(p => p.Id).ToList();
            }

            // TryGetVariableValue replaces this list through its out parameter.
            List<DynamicObject> allLinks = new List<DynamicObject>();
            option.TryGetVariableValue<List<DynamicObject>>("AllLinks", out allLinks);
            // 缓存在计算前初始化
            calDataManage = new CascadeCalDataManage(_ctx, allLinks, true);
            calDataManageBak = new CascadeCalDataManage(_ctx, allLinks, true);
            if (!ListUtils.IsEmpty(dicPPbomAdjust))
            {
                // The serializer is built from the PLN_PPBOMADJUST metadata so that the stored
                // text turns back into bill-of-materials adjustment documents.
                DcxmlSerializer serizlizer = MFGToolsUtil.GetXmlSerializer(PPBomAdjBillMeta.BusinessInfo);
                foreach (var kvp in dicPPbomAdjust)
                {
                    this.dicPPbomAdjXml[kvp.Key] = serizlizer.DeserializeFromString(kvp.Value, null) as DynamicObject;
                }
                foreach (var pairs in dicPPbomAdjXml)
                {
                    // Sorts each document's entries into changed existing lines and new lines,
                    // recording old quantities and pushing the new usage values into the working
                    // cache.
                    AnalysisPPbomChangData(pairs.Value);

                }
                dicPPbomAdjust.Clear();
            }
            
            // AdjEntity is rebuilt from scratch; every row added later comes from this run.
            this.adjustDetailEntryData.Clear();
            // 优化获取LinkId与树形RowId关联数据
            this.dicTreeDataByParentRowId = cascadeTreeEntryData.Where(p => !string.IsNullOrWhiteSpace(p.GetDynamicValue<string>("ParentRowId"))).GroupBy(p => p.GetDynamicValue<string>("ParentRowId")).ToDictionary(d => d.Key);

            // 根据需求分组ID作为key保存节点数据
            this.dicCascadeRowByReserveLinkEntyId = treeEntrys.Where(p => p.GetDynamicValue<long>("ReserveEntryId") > 0)
                                                        .ToDictionary(d => d.GetDynamicValue<string>("RootRowId") + "||" + d.GetDynamicValue<string>("ReserveEntryId"));

            // 支持按ReserveEntryId顺序选择合并汇总调整记录数据,提前获取好
            this.reserveEntryIdChooseTupple = treeEntrys.Where(p => p.GetDynamicValue<long>("ReserveEntryId") > 0).Select(s => new Tuple<long,bool>(s.GetDynamicValue<long>("ReserveEntryId"), s.GetDynamicValue<bool>("Adjust"))).ToList();
            // 提前将最上层单据分组，区分最上层的上下分组，最上层为调整则下层都可以调整
            this.EntryGroup(treeEntrys);
            // Both maps must be loaded before the top-node loop, which puts them into each
            // CascadeCalReserveLink's option.
            GetPoAndSubOrderDic(this.cascadeTreeEntryData);
            GetPoAndPurRequisitionDic(this.cascadeTreeEntryData);
            // 找到最上层的节点
            List<DynamicObject> topLeverlNodes = cascadeTreeEntryData.Where(p => string.IsNullOrWhiteSpace(p.GetDynamicValue<string>("ParentRowId")) && p.GetDynamicValue<long>("Level") == 0).ToList();
            // Child rows get their adjusted values set back to the originals, and every row's
            // adjusted reserve is set back to its reserve, so only the top-level edits drive the
            // result.
            this.CascadeReSetChildQty(cascadeBill);
            foreach (DynamicObject item in topLeverlNodes)
            {
                // Each top node pushes its change down through reserve links; tree rows reached
                // this way get new adjusted values and may add rows to dicAdjustData.
                CascadeUpdateRowQty(item);
            }
            // Uses the purchase order quantities produced by the propagation to derive subcontract
            // order changes.
            CreateSubOrderSubjAdjRow(cascadeTreeEntryData);
            if (!ListUtils.IsEmpty(dicAdjustData))
            {
                // First copy of the merged rows into AdjEntity, needed before
                // UpdateAdjQtyToSumAdjQty can read them.
                var result2020 =dicAdjustData.Values.ToList();
                result2020.ForEach(p => { this.adjustDetailEntryData.Add(p); });
            }
            // Copies merged adjustment quantities back onto non-top tree rows, so the requisition
            // step below reads the summed purchase order changes.
            UpdateAdjQtyToSumAdjQty();
            // Requisition rows are added to dicAdjustData here and reach AdjEntity in the second
            // copy below.
            CreatePurRequisitionAdjRow(cascadeTreeEntryData);
            // Turns the base-unit results on the changed tree rows into business-unit values.
            this.ConvertCascateUnitQty(this.cascadeTreeEntryData.ToList());
            if (!ListUtils.IsEmpty(dicAdjustData))
            {
                var result2020 = dicAdjustData.Values.ToList();
                // 排除已添加到其中过的行
                result2020.ForEach(p => { if (!this.adjustDetailEntryData.Contains(p)) { this.adjustDetailEntryData.Add(p); } });
            }

            // Appends bill-of-materials and plan-order rows straight to AdjEntity, not through
            // dicAdjustData.
            this.CreatePPBomAdjustRowByPPBomAjustdata();
            // 父单据调整量计算后
            if (!ListUtils.IsEmpty(this.adjustDetailEntryData))
            {
                // Fills AAdjustQty and the other business-unit fields from base quantities, loads
                // reference objects for display, then copies the converted values back to the
                // tree.
                this.ConvertAdjUnitQty(this.adjustDetailEntryData.ToList());
             
                AppServiceContext.DBService.LoadReferenceObject(_ctx, this.adjustDetailEntryData.ToArray(), this.adjustDetailEntryData.DynamicCollectionItemPropertyType, false);
                UpdateAdjQtyToSumAdjQty();
            }
            // 将数量与日期均未调整的单据从调整单剔除
            this.RemoveNoChangeEntry(cascadeBill);
            // 过滤掉完工工单行
            this.RemoveFinishMoEntry(cascadeBill);
            // 最后重建AdjEntry行号
            this.RebuildAdjEntrySeq(cascadeBill);

            // ToList copies the documents into a new list, so the Clear below empties only the
            // dictionary.
            result.FuncResult = this.dicPPbomAdjXml.Values.ToList();
            dicPPbomAdjXml.Clear();
            return result;
        }
        #region 过滤掉已经完工的数据
        /// <summary>
        /// 过滤掉已经完工的数据
        /// 有关系到MO或SUB_SUBREQORDER的单据，按分录ID判断
        /// 有关系到PRD_PPBOM或SUB_PPBOM的单据，按单据ID判断
        /// </summary>
        /// <param name="cascadeBillData"></param>
        private void RemoveFinishMoEntry(DynamicObject cascadeBillData)
        {
            // Reads AdjEntity from the bill but removes rows from adjustDetailEntryData; these are
            // the same collection once CascadeCalBill has run.
            if (ObjectUtils.IsNullOrEmpty(cascadeBillData))
            {
                return;
            }
          // Despite its name, this holds the adjustment rows.
          DynamicObjectCollection treeEntryData = cascadeBillData.GetDynamicValue<DynamicObjectCollection>("AdjEntity");
            if (ListUtils.IsEmpty(treeEntryData))
            {
                return;
            }
            // MO and subcontract order lines are checked by entry ID.
            List<long> moEntryIds = treeEntryData.Where(x => x.GetDynamicObjectItemValue<string>("ARelationFormId_Id", null).EqualsIgnoreCase("PRD_MO") 
                                                                        && x.GetDynamicObjectItemValue<long>("ARelationEntryId", 0) > 0)
                                                                        .Select(n => n.GetDynamicObjectItemValue<long>("ARelationEntryId", 0)).ToList();
            List<long> subEntryIds = treeEntryData.Where(x => x.GetDynamicObjectItemValue<string>("ARelationFormId_Id", null).EqualsIgnoreCase("SUB_SUBREQORDER")
                                                                        && x.GetDynamicObjectItemValue<long>("ARelationEntryId", 0) > 0)
                                                                        .Select(n => n.GetDynamicObjectItemValue<long>("ARelationEntryId", 0)).ToList();
            // Bill-of-materials lines are checked by bill ID; rows of AdjType "A" (new lines with
            // generated entry IDs) are left out of the query.
            List<long> mopbomEntryIds = treeEntryData.Where(x => x.GetDynamicObjectItemValue<string>("ARelationFormId_Id", null).EqualsIgnoreCase("PRD_PPBOM")
                                                                        && x.GetDynamicObjectItemValue<long>("ARelationInterId", 0) > 0 
                                                                        && !x.GetDynamicObjectItemValue<string>("AdjType", null).EqualsIgnoreCase("A"))
                                                                        .Select(n => n.GetDynamicObjectItemValue<long>("ARelationInterId", 0)).ToList();
            List<long> subpbomInterIds = treeEntryData.Where(x => x.GetDynamicObjectItemValue<string>("ARelationFormId_Id", null).EqualsIgnoreCase("SUB_PPBOM")
                                                                        && x.GetDynamicObjectItemValue<long>("ARelationInterId", 0) > 0
                                                                        && !x.GetDynamicObjectItemValue<string>("AdjType", null).EqualsIgnoreCase("A"))
                                                                        .Select(n => n.GetDynamicObjectItemValue<long>("ARelationInterId", 0)).ToList();
            // The service returns rows with FORMID and ENTRYID columns; for the two
            // bill-of-materials forms the loop below keys on the bill's InterId, so such a row is
            // removed only when the returned ENTRYID equals that InterId.
            var lstFinishO = AppServiceContext.GetService<ICascadeAdjustService>().GetFinishMoOrSubEntryId(moEntryIds,
                                                    subEntryIds, mopbomEntryIds, subpbomInterIds,
                                                    this._ctx);
            if(ListUtils.IsEmpty(lstFinishO))
            {
                return;
            }
            //转成Dictionary 含FormId调高性能
            Dictionary<string, DynamicObject> dicFinishO = lstFinishO.GroupBy(x => string.Format("{0}|{1}", x.GetDynamicValue<string>("FORMID",null), 
                                            x.GetDynamicValue<string>("ENTRYID", null))).ToDictionary(x => x.Key, x => x.FirstOrDefault());
            // 倒序遍历集合，移除不符合的数据
            for (int i = adjustDetailEntryData.Count - 1; i >= 0; i--)
            {
                DynamicObject row = adjustDetailEntryData[i];
                string formId = row.GetDynamicObjectItemValue<string>("ARelationFormId_Id", null);
                long entryId = row.GetDynamicObjectItemValue<long>("ARelationEntryId", 0);
                long interId = row.GetDynamicObjectItemValue<long>("ARelationInterId", 0);
                // Rows of any other form keep an empty key and are never removed here.
                string keyMops = string.Empty;
                if (formId.EqualsIgnoreCase("PRD_PPBOM") || formId.EqualsIgnoreCase("SUB_PPBOM"))
                {
                    // 包传入PPBOM类的时候，用FormId,InterId作为key
                    keyMops = string.Format("{0}|{1}", formId, interId);
                }
                else if (formId.EqualsIgnoreCase("PRD_MO") || formId.EqualsIgnoreCase("SUB_SUBREQORDER"))
                {
                    // 传入是MO类的时候，用FormId,EntryId
                    keyMops = string.Format("{0}|{1}", formId, entryId);
                }
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(keyMops))
                {
                    DynamicObject item = null;
                    if (dicFinishO.TryGetValue(keyMops, out item))
                    {
                         adjustDetailEntryData.Remove(row);
                       
                    }
                }
            }


        }
        #endregion

        /// <summary>
        /// 移除数量和日期均未变化的调整行
        /// </summary>
        /// <param name="cascadeBillData"></param>
        /// <returns></returns>
        private void RemoveNoChangeEntry(DynamicObject cascadeBillData)
        {
            if (ObjectUtils.IsNullOrEmpty(cascadeBillData))
            {
                return;
            }
            DynamicObjectCollection adjEntryData = cascadeBillData.GetDynamicValue<DynamicObjectCollection>("AdjEntity");
            if (ListUtils.IsEmpty(adjEntryData))
            {
                return;
            }
            // Backwards loop so removals do not shift rows that have not been visited yet.
            for (int i= adjEntryData.Count-1;i>=0;i--)
            {
                DynamicObject row = adjEntryData[i];
                // A row is dropped only when both the base quantity and the date are unchanged;
                // missing dates read as DateTime.MinValue on both sides.
                if (row.GetDynamicValue<decimal>("ABaseQty") == row.GetDynamicValue<decimal>("ABaseAdjustQty")&& row.GetDynamicObjectItemValue<DateTime>("ADate", DateTime.MinValue) == row.GetDynamicObjectItemValue<DateTime>("ADsAdjDate",DateTime.MinValue))
                {
                    adjEntryData.Remove(row);
                }
            }
        }

        /// <summary>
        /// 更新调整量汇总
        /// </summary>
        private void UpdateAdjQtyToSumAdjQty()
        {
            if (ListUtils.IsEmpty(adjustDetailEntryData))
            {
                return;
            }
           // ToDictionary throws if two adjustment rows share the same form, inter and entry key.
           Dictionary<string,DynamicObject> dicAdj= adjustDetailEntryData.ToDictionary(p => string.Format(keyFormt, p.GetDynamicValue<string>("ARelationFormId_Id"), p.GetDynamicValue<string>("ARelationInterId"), p.GetDynamicValue<string>("ARelationEntryId").StringNullTrim()));
            // 获取节点数据根据节点数据关系获取调整数据并将调整数据的调整量更新到节点
            foreach (DynamicObject rowData in cascadeTreeEntryData)
            {

                // Level 0 rows are skipped because their adjusted quantities are the user's own
                // input.
                int level = rowData.GetDynamicValue<int>("Level");
                if (level != 0)
                {
                    // The key is built the same way as for adjustment rows, with the entry ID
                    // passed through StringNullTrim on both sides so that they match.
                    string keyValue = string.Format(keyFormt, rowData.GetDynamicValue<string>("RelationFormId_Id"), rowData.GetDynamicValue<string>("RelationInterId"), rowData.GetDynamicValue<string>("RelationEntryId").StringNullTrim());
                    DynamicObject adjRow = null;
                    if (dicAdj.TryGetValue(keyValue, out adjRow))
                    {
                        rowData["AdjBizQty"] = adjRow["AAdjustQty"];
                        rowData["BaseAdjBizQty"] = adjRow["ABaseAdjustQty"];
                    }
                }
            }
        }

        /// <summary>
        /// 获取树形控件所有数据
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="treeData"></param>
        /// <param name="lstAllTreeData"></param>
        private void GetAllTreeData(int rowIndex, DynamicObjectCollection treeData, ref List<DynamicObject> lstAllTreeData)
        {
            // A negative index (row not found) stops the walk.
            if (rowIndex < 0)
            {
                return;
            }
            // Flood fill: adds the row, then adds and recurses into its parent and its children,
            // so the list ends up holding every row connected to the start row.
            DynamicObject modifyRow = treeData[rowIndex];
            if (!lstAllTreeData.Contains(modifyRow))
            {
                lstAllTreeData.Add(modifyRow);
            }
            string modifyRowId = modifyRow.GetDynamicValue<string>("RowId");
            string parentRowId = modifyRow.GetDynamicValue<string>("ParentRowId");
            foreach (DynamicObject row in treeData)
            {
                // The Contains check on the list stops the walk from revisiting rows; each check
                // scans the list.
                if(!lstAllTreeData.Contains(row))
                {
                    string rowRowId = row.GetDynamicValue<string>("RowId");
                    string rowParentRowId = row.GetDynamicValue<string>("ParentRowId");
                    // 根据当前节点的RowId和ParentRowId获取父子节点
                    if (rowRowId == parentRowId || rowParentRowId == modifyRowId)
                    {
                        lstAllTreeData.Add(row);
                        GetAllTreeData(treeData.IndexOf(row), treeData, ref lstAllTreeData);
                    }
                }
            }
        }

        /// <summary>
        /// 递归计算数量
        /// </summary>
        /// <param name="updateRow"></param>
        private void CascadeUpdateRowQty(DynamicObject updateRow)
        {
            #region 逻辑计算  将节点的新调整量更新到关系并返回关系更新结果。 
            // 判断关系可调
            bool isA = updateRow.GetDynamicValue<bool>("Adjust", false);
            // A non-adjustable row changes nothing and starts no propagation; this method is
            // called only for top-level rows, and deeper rows are reached through the reserve-link
            // result.
            if (!isA)
            {
                return;
            }
            string relationFormId = updateRow.GetDynamicValue<string>("RelationFormId_Id");
            decimal CascadeBaseAdjBizQty = updateRow.GetDynamicValue<decimal>("BaseAdjBizQty", 0);
            decimal cascadeBaseQty = updateRow.GetDynamicValue<decimal>("BaseQty", 0);
            decimal cascadeBaseReserveQty = updateRow.GetDynamicValue<decimal>("BaseReserveQty", 0);
            decimal cascadeBaseFinishQty = updateRow.GetDynamicValue<decimal>("BaseFinishQty", 0);
            // Quantity raised: for non-order forms the extra quantity is added to the reserve,
            // e.g. base 100, adjusted 120, reserve 60 gives 80; order forms keep the reserve set
            // by the reset.
            if (CascadeBaseAdjBizQty > cascadeBaseQty)
            {
                if (!dicPPbomMap.Keys.Contains(relationFormId))
                {
                    updateRow["BaseAdjustQty"] = updateRow.GetDynamicValue<decimal>("BaseReserveQty", 0) + CascadeBaseAdjBizQty - cascadeBaseQty;
                }
            }
            else if (CascadeBaseAdjBizQty == cascadeBaseQty)
            {
                updateRow["BaseAdjustQty"] = cascadeBaseReserveQty;
            }
            else
            {
                // Quantity lowered: the new reserve is the adjusted quantity minus the finished
                // quantity when that fits within the reserve, e.g. base 100, adjusted 70, finished
                // 20, reserve 60 gives 50; otherwise the reserve set by the reset stays.
                decimal adjBizQtyFinishQty = CascadeBaseAdjBizQty - cascadeBaseFinishQty;
                if (adjBizQtyFinishQty <= cascadeBaseReserveQty)
                {
                    updateRow["BaseAdjustQty"] = updateRow.GetDynamicValue<decimal>("BaseReserveQty", 0) - (cascadeBaseReserveQty - adjBizQtyFinishQty);
                }
                
            }
            // A quantity change on the top row itself gets its own adjustment row.
            if (CascadeBaseAdjBizQty != cascadeBaseQty)
            {
                this.CreateOrUpdateAdjRowValue(updateRow, 1);
            }

            // Each top row gets a new option holding the purchase order maps loaded earlier.
            OperateOption subOption = OperateOption.Create();
            subOption.SetVariableValue("DicPOAndSubOrder", this.dicPOAndSubOrder);
            subOption.SetVariableValue("DicPOAndPurRequisition", this.dicPoAndPurRequisition);

            // The link calculator shares both caches and the adjustability tables with every other
            // top row, and is told which top RowId it works for.
            CascadeCalReserveLink cascadeLinkAction = new CascadeCalReserveLink(this._ctx, this.calDataManage,this.calDataManageBak, subOption, this.reserveEntryIdChooseTupple, this.dicTopNextTopRowIdAdjust, updateRow.GetDynamicValue<string>("RowId"));
            decimal adjQty = updateRow.GetDynamicValue<decimal>("BaseAdjustQty", 0);
            // Non-order forms whose reserve changed have their links updated from old to new
            // reserve; an unchanged reserve still checks bill-of-materials changes; order forms go
            // through the MO path.
            if (!dicPPbomMap.Keys.Contains(relationFormId))
            {
                if (cascadeBaseReserveQty != adjQty)
                {
                    string billInterId = updateRow.GetDynamicValue<string>("RelationInterId");
                    string billEntryId = updateRow.GetDynamicValue<string>("RelationEntryId");
                    OriBillInfo oriBillInfo = new OriBillInfo(relationFormId, billInterId, billEntryId);
                    Dictionary<long, ReserveLinkView.Entity> linkUpdateResult = cascadeLinkAction.CascadeUpdateReserveLink(oriBillInfo, cascadeBaseReserveQty, adjQty);
                    CreateAdjustRowByLinkUpdateRow(linkUpdateResult, updateRow);
                }
                else
                {
                    CascadeQtyByPPBomAdjust(updateRow, cascadeLinkAction);
                }
            }
            else
            {
                CascadeQtyByMoAdjust(updateRow, cascadeLinkAction);
            }
            #endregion
        }

        /// <summary>
        /// 根据PPBom的调整反算物料需求对应的上级需求
        /// </summary>
        /// <param name="updateRow"></param>
        /// <param name="cascadeLinkAction"></param>
        public void CascadeQtyByPPBomAdjust(DynamicObject updateRow, CascadeCalReserveLink cascadeLinkAction)
        {
            // Only changed existing bill-of-materials lines matter here; new lines alone trigger
            // nothing.
            if (ListUtils.IsEmpty(dicAdjPPBomDataRow))
            {
                return;
            }
            // The row must still be attached to the bill, whose TreeEntity is searched for the
            // whole connected tree.
            DynamicObject billData = updateRow.Parent as DynamicObject;
            DynamicObjectCollection treeData = billData["TreeEntity"] as DynamicObjectCollection;
            List<DynamicObject> lstAllTreeData = new List<DynamicObject>();
            GetAllTreeData(treeData.IndexOf(updateRow), treeData, ref lstAllTreeData);
            // Without any order-type row in the tree there is no MO whose material links could
            // change.
            if (!lstAllTreeData.Any(p => dicPPbomMap.Keys.Contains(p.GetDynamicValue<string>("RelationFormId_Id"))))
            {
                return;
            }
            List<string> lstMoInfo = new List<string>();
            // Builds one key per changed line's parent MO from its form, bill and entry ID; an
            // entry ID of "0" becomes empty so that it matches tree keys built from an empty entry
            // ID, e.g. "PRD_MO||500||".
            foreach (DynamicObject pPBomRow in dicAdjPPBomDataRow.Values)
            {
                DynamicObject ppbomData = pPBomRow.Parent as DynamicObject;
                string moBillType = ppbomData.GetDynamicValue<string>("MOFormId_Id");
                string moBillId = ppbomData.GetDynamicValue<string>("MoId");
                string moEntryID = ppbomData.GetDynamicValue<string>("MOEntryID");
                moEntryID = moEntryID.EqualsIgnoreCase("0") ? string.Empty : moEntryID;
                string keyMo = string.Format(keyFormt,moBillType, moBillId, moEntryID);
                if (!lstMoInfo.Contains(keyMo))
                {
                    lstMoInfo.Add(keyMo);
                }

            }
            // 树上与调整用料清单对应的工单节点，按层级顺序处理
            List<DynamicObject> haveMoRow = lstAllTreeData.Where(p => lstMoInfo.Contains(string.Format(keyFormt, p.GetDynamicValue<string>("RelationFormId_Id"), p.GetDynamicValue<string>("RelationInterId"), p.GetDynamicValue<string>("RelationEntryId").Trim())))
                                                        .OrderBy(p => p.GetDynamicValue<long>("Level"))
                                                        .ToList();
            if (ListUtils.IsEmpty(haveMoRow))
            {
                return;
            }
            // MO rows are processed in level order; each update's result is mapped back onto tree
            // rows under the same root.
            foreach (DynamicObject moRow in haveMoRow)
            {
                Dictionary<long, ReserveLinkView.Entity> linkUpdateResult = cascadeLinkAction.CascadeUpdateReserveLinkByMo(moRow);
                CreateAdjustRowByLinkUpdateRow(linkUpdateResult, moRow);
            }
        }


        /// <summary>
        /// 根据工单类单据的调整更新预留关系
        /// </summary>
        /// <param name="updateRow"></param>
        /// <param name="cascadeLinkAction"></param>
        public void CascadeQtyByMoAdjust(DynamicObject updateRow, CascadeCalReserveLink cascadeLinkAction)
        {
            decimal baseQty = updateRow.GetDynamicValue<decimal>("BaseAdjBizQty", 0);
            decimal cascadeBaseQty = updateRow.GetDynamicValue<decimal>("BaseQty", 0);
            decimal cascadeBaseReserveQty = updateRow.GetDynamicValue<decimal>("BaseReserveQty", 0);
            decimal cascadeAdjustQty = updateRow.GetDynamicValue<decimal>("BaseAdjustQty", 0);
            // Unchanged quantity and reserve on an order row leave only the bill-of-materials
            // changes to apply.
            if (baseQty == cascadeBaseQty && cascadeBaseReserveQty == cascadeAdjustQty)
            {
                // 需求数量和预留量都未变化，仅按用料清单的变化计算
                this.CascadeQtyByPPBomAdjust(updateRow, cascadeLinkAction);
                return;
            }
            // Any quantity or reserve change on the order row updates all links that hang off that
            // MO.
            Dictionary<long, ReserveLinkView.Entity> linkUpdateResult = cascadeLinkAction.CascadeUpdateReserveLinkByMo(updateRow);
            CreateAdjustRowByLinkUpdateRow(linkUpdateResult, updateRow);
        }

        /// <summary>
        /// 通过关系dictionary更新调整的数量生成调整行
        /// </summary>
        /// <param name="linkUpdateResult"></param>
        /// <param name="updateRow"></param>
        private void CreateAdjustRowByLinkUpdateRow(Dictionary<long, ReserveLinkView.Entity> linkUpdateResult, DynamicObject updateRow)
        {
            // Each result entry is a reserve entry ID with its new link state; it is matched to
            // the tree row under the same root.
            foreach (KeyValuePair<long, ReserveLinkView.Entity> link in linkUpdateResult)
            {
                DynamicObject targetRow = null;
                string key = updateRow.GetDynamicValue<string>("RootRowId") + "||" + link.Key.ToString();
                if (this.dicCascadeRowByReserveLinkEntyId.TryGetValue(key, out targetRow))
                {
                    // Non-adjustable rows only follow a drop in supply, e.g. reserve 50 and new
                    // supply 30 gives 30, while new supply 70 leaves the row as it is.
                    decimal linkUpdateSupplyQty = link.Value.BaseSupplyQty;
                    decimal targetRowBaseReserveQty = targetRow.GetDynamicValue<decimal>("BaseReserveQty", 0);
                    if (!targetRow.GetDynamicValue<bool>("Adjust", false))
                    {
                        // 因为targetRow是引用类型，故直接回填targetRow，不需要回填dicCascadeRowByReserveLinkEntyId
                        if (targetRowBaseReserveQty > linkUpdateSupplyQty)
                        {
                            targetRow["BaseAdjustQty"] = linkUpdateSupplyQty;
                        }
                    }
                    else
                    {
                        // Adjustable rows take the new supply as their reserve and, except for
                        // inventory and miscellaneous forms, have their output and input
                        // quantities recomputed.
                        targetRow["BaseAdjustQty"] = linkUpdateSupplyQty;
                        // 如果是超额和超备料则不计算可供数量的变化
                        if (!lstNotAdjFormId.Contains(targetRow.GetDynamicValue<string>("RelationFormId_Id")))
                        {
                            // 根据成品率由产量反算投入数量
                            decimal baseQty = targetRow.GetDynamicValue<decimal>("BaseQty");//未变化的OldQty
                            decimal newInputQty = 0;
                            decimal oldInputQty = targetRow.GetDynamicValue<decimal>("OldBaseYieldQty");
                            decimal newBaseYieldQty = 0;
                            // The new output shifts the old output by the reserve change, e.g.
                            // OldBaseYieldQty 100, reserve 40, new supply 55 gives 115.
                            if (linkUpdateSupplyQty>= targetRowBaseReserveQty)
                            {
                                newBaseYieldQty = oldInputQty + (linkUpdateSupplyQty - targetRowBaseReserveQty);
                            }
                            else
                            {
                                newBaseYieldQty = oldInputQty - (targetRowBaseReserveQty - linkUpdateSupplyQty);
                            }
                            targetRow["NewBaseYieldQty"] = newBaseYieldQty;
                            // YieldRate is a percentage; when ObjectUtils.IsNullOrEmpty reports it
                            // empty a rate of 1 is used, otherwise e.g. 95 becomes 0.95 and an
                            // output of 115 needs an input of about 121.05.
                            decimal yieldRate = ObjectUtils.IsNullOrEmpty(link.Value.YieldRate) ? 1 : link.Value.YieldRate / 100;
                            newInputQty = newBaseYieldQty / yieldRate;
                            targetRow["BaseAdjBizQty"] = newInputQty;
                            // Only an input that differs from the original quantity produces or
                            // merges an adjustment row.
                            if (baseQty != newInputQty)
                            {
                                CreateOrUpdateAdjRowValue(targetRow, 1);
                            }
                        }
                    }
                }
                else
                {
                    // A missing link at level 0 is skipped, while a missing link below the top
                    // throws a business exception asking the user to refresh.
                    long level = updateRow.GetDynamicValue<long>("Level",0);
                    if(level > 0)
                    {
                        throw new KDBusinessException("CascadeAdjustCalculate", ResManager.LoadKDString("构建级联调整的预留关系己不存在，无法进行级联变更，请刷新！",
                    "0151515151792030036901", SubSystemType.MFG));
                    }
                }
            }
        }

        /// <summary>
        /// 采购订单调整时，同步生成对应委外订单的调整行
        /// </summary>
        /// <param name="cascadeEntryData"></param>
        public void CreateSubOrderSubjAdjRow(DynamicObjectCollection cascadeEntryData)
        {
            // Only purchase order rows whose adjusted base quantity differs from the original are
            // considered.
            List<DynamicObject> lstNewAdjRow = new List<DynamicObject>();
            List<DynamicObject> lstPoAdjRow = cascadeEntryData.Where(p => p.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("PUR_PurchaseOrder") && p.GetDynamicValue<decimal>("BaseQty", 0) != p.GetDynamicValue<decimal>("BaseAdjBizQty", 0)).ToList();
            if (ListUtils.IsEmpty(lstPoAdjRow))
            {
                return;
            }
            // The returned rows are clones with BaseAdjBizQty set, so the tree rows stay
            // untouched.
            lstNewAdjRow = this.SynEditSubOrderAdjBizQty(cascadeEntryData, lstPoAdjRow);
            if (ListUtils.IsEmpty(lstNewAdjRow))
            {
                return;
            }
            foreach (DynamicObject lstNewAdjRowEntry in lstNewAdjRow)
            {
                // Update type 1 either creates a row from the clone's adjusted quantity or adds
                // its change to an existing row for the same subcontract line.
                CreateOrUpdateAdjRowValue(lstNewAdjRowEntry, 1);
            }
        }

        public void CreatePurRequisitionAdjRow(DynamicObjectCollection cascadeEntryData)
        {
            List<DynamicObject> lstRow = new List<DynamicObject>();
            // Purchase orders adjusted down to zero are excluded, unlike the subcontract step.
            List<DynamicObject> lstPoAdjRow = cascadeEntryData.Where(p => p.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("PUR_PurchaseOrder") && p.GetDynamicValue<decimal>("BaseQty", 0) != p.GetDynamicValue<decimal>("BaseAdjBizQty", 0) && p.GetDynamicValue<decimal>("BaseAdjBizQty", 0) > 0).ToList();
            if (ListUtils.IsEmpty(lstPoAdjRow))
            {
                return;
            }
            lstRow = this.SyncEditPurRequisitionAdjBizQty(cascadeEntryData, lstPoAdjRow);
            if (ListUtils.IsEmpty(lstRow))
            {
                return;
            }
            // 汇总相同请购控制量
            Dictionary<string, List<DynamicObject>> dicNewAdjRow = lstRow.GroupBy(i => i.GetDynamicValue<string>("RelationFormId_Id") + "||" + i.GetDynamicValue<long>("RelationInterId") + "||" + i.GetDynamicValue<long>("RelationEntryId")).ToDictionary(v => v.Key, v => v.ToList());
            lstRow = new List<DynamicObject>();
            foreach (var kry in dicNewAdjRow)
            {
                // Net change of the group, e.g. clones changing 100 to 70 and 100 to 90 give -40.
                decimal sumQty = kry.Value.Sum(i => i.GetDynamicValue<decimal>("BaseAdjBizQty", 0) - i.GetDynamicValue<decimal>("BaseQty",0));
                DynamicObject firstRow = kry.Value.FirstOrDefault();
                // 合计小于0，表示请购控制量减小，表示对采购订单匹配的请购单基本数量有影响
                // 大于0表示请购控制量增加，表示需要对请购单的调整量进行调整
                if (sumQty <= 0)
                {
                    // 已无未完成量且减少量不小于请购数量时不调整
                    if (!(firstRow.GetDynamicValue<decimal>("BaseUnFinishQty", 0) <= 0 && (0 - sumQty >= firstRow.GetDynamicValue<decimal>("BaseQty", 0))))
                    {
                        lstRow.AddRange(kry.Value);
                    }
                }
                else
                {
                    lstRow.AddRange(kry.Value);
                }
            }
            foreach (DynamicObject recordRow in lstRow)
            {
                // Several clones of one line merge into the same adjustment row, each adding its
                // own change.
                CreateOrUpdateAdjRowValue(recordRow, 1);
            }
        }

        /// <summary>
        /// 根据采购订单的调整计算对应委外订单的新调整量
        /// </summary>
        /// <param name="cascadeEntryData"></param>
        /// <param name="lstAdjRows"></param>
        /// <returns></returns>
        public List<DynamicObject> SynEditSubOrderAdjBizQty(DynamicObjectCollection cascadeEntryData, List<DynamicObject> lstAdjRows)
        {
            // Pairs each changed purchase order with the subcontract rows under the same parent
            // whose entry ID equals the order's SrcEntryId.
            List<DynamicObject> lstResult = new List<DynamicObject>();
            if (ListUtils.IsEmpty(lstAdjRows))
            {
                return lstResult;
            }
            foreach (DynamicObject poRow in lstAdjRows)
            {
                if (!poRow.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("PUR_PurchaseOrder"))
                {
                    continue;
                }
                long srcEntryId = poRow.GetDynamicValue<long>("SrcEntryId", 0);
                // Orders with no source entry, or adjusted to zero, are skipped.
                if (srcEntryId <= 0 || poRow.GetDynamicValue<decimal>("BaseAdjBizQty", 0) == 0)
                {
                    continue;
                }
                string parentRowId = poRow.GetDynamicValue<string>("ParentRowId");
                foreach (DynamicObject row in cascadeEntryData)
                {
                    if (row.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("SUB_SUBREQORDER")
                        && row.GetDynamicValue<string>("ParentRowId").Equals(parentRowId)
                        && row.GetDynamicValue<long>("RelationEntryId", 0) == srcEntryId)
                    {
                        // Works on a clone so the tree row is not modified; the clone's
                        // BaseAdjBizQty is the original plus the summed purchase order change.
                        DynamicObject subRow = OrmUtils.Clone(row, false, false) as DynamicObject;
                        decimal subjQty = GetSubOrderSubjQtyByPurOrder(subRow, cascadeEntryData);
                        if (subjQty != 0)
                        {
                            decimal subBaseQty = subRow.GetDynamicValue<decimal>("BaseQty", 0);
                            subRow["BaseAdjBizQty"] = subBaseQty + subjQty;
                            lstResult.Add(subRow);
                        }
                    }
                }
            }
            return lstResult;
        }

        /// <summary>
        /// 根据采购订单的调整计算对应采购申请单的新调整量
        /// </summary>
        /// <param name="cascadeEntryData"></param>
        /// <param name="lstAdjRows"></param>
        /// <returns></returns>
        public List<DynamicObject> SyncEditPurRequisitionAdjBizQty(DynamicObjectCollection cascadeEntryData, List<DynamicObject> lstAdjRows)
        {
            // Spreads purchase order changes onto the requisition lines listed in each order's
            // comma-separated SrcPurReqEntryIds, handling one-to-one, many-orders-one-requisition
            // and one-order-many-requisitions cases differently.
            List<DynamicObject> lstResult = new List<DynamicObject>();
            if (ListUtils.IsEmpty(lstAdjRows))
            {
                return lstResult;
            }
            List<DynamicObject> lstPoRow = lstAdjRows.Where(i => i.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("PUR_PurchaseOrder")
                                                            && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(i.GetDynamicValue<string>("SrcPurReqEntryIds"))).ToList();
            if (ListUtils.IsEmpty(lstPoRow))
            {
                return lstResult;
            }
            List<string> lstReqEntryIds = lstPoRow.Select(i => i.GetDynamicValue<string>("SrcPurReqEntryIds")).ToList();
            if (ListUtils.IsEmpty(lstReqEntryIds))
            {
                return lstResult;
            }
            // 采购订单分录与请购分录的对应关系
            List<Tuple<long, string>> lstPoReqPair = new List<Tuple<long, string>>();
            foreach (DynamicObject poRow in lstPoRow)
            {
                string srcReqIds = poRow.GetDynamicValue<string>("SrcPurReqEntryIds");
                List<string> reqIds = srcReqIds.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
                if (!ListUtils.IsEmpty(reqIds))
                {
                    DynamicObject currentPoRow = poRow;
                    lstPoReqPair.AddRange(reqIds.Select(i => new Tuple<long, string>(currentPoRow.GetDynamicValue<long>("RelationEntryId", 0), i)));
                }
            }
            lstPoReqPair = lstPoReqPair.Distinct().ToList();
            List<long> lstDoneReserveEntryId = new List<long>();
            foreach (DynamicObject adjRow in lstAdjRows)
            {
                if (!adjRow.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("PUR_PurchaseOrder"))
                {
                    continue;
                }
                string srcReqIds = adjRow.GetDynamicValue<string>("SrcPurReqEntryIds");
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcReqIds))
                {
                    continue;
                }
                List<string> reqIds = srcReqIds.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
                if (ListUtils.IsEmpty(reqIds))
                {
                    continue;
                }
                string parentRowId = adjRow.GetDynamicValue<string>("ParentRowId");
                decimal remainQty = 0;
                int matchCount = 0;
                long poEntryId = adjRow.GetDynamicValue<long>("RelationEntryId", 0);
                // Each order row has at least one pair here, because rows with blank or empty
                // SrcPurReqEntryIds were filtered out above.
                List<Tuple<long, string>> poPairs = lstPoReqPair.Where(s => s.Item1 == poEntryId).ToList();
                // 一张采购订单对应多张请购单
                bool isManyReq = false;
                // 多张采购订单对应一张请购单
                bool isManyPo = false;
                // More than one pair for this order means one order feeds several requisitions;
                // with one pair, the requisition's count of linked orders decides whether several
                // orders share it.
                if (poPairs.Count > 1)
                {
                    isManyReq = true;
                }
                else
                {
                    string reqEntryId = poPairs.FirstOrDefault().Item2;
                    int poCount = poPairs.Count;
                    int reqCount = lstPoReqPair.Count(s => s.Item2 == reqEntryId);
                    if (poCount == 1 && reqCount > 1)
                    {
                        isManyPo = true;
                    }
                    else if (poCount > 1 && reqCount == 1)
                    {
                        isManyReq = true;
                    }
                }
                foreach (DynamicObject row in cascadeEntryData)
                {
                    // Only adjustable requisition rows under the same parent that are listed by
                    // this order are touched.
                    if (!(row.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("PUR_Requisition")
                        && row.GetDynamicValue<string>("ParentRowId").Equals(parentRowId)
                        && reqIds.Contains(row.GetDynamicValue<string>("RelationEntryId"))
                        && row.GetDynamicValue<bool>("Adjust", false)))
                    {
                        continue;
                    }
                    DynamicObject reqRow = OrmUtils.Clone(row, false, false) as DynamicObject;
                    string key = reqRow.GetDynamicValue<string>("RelationFormId_Id") + "||" + reqRow.GetDynamicValue<string>("RelationInterId") + "||" + reqRow.GetDynamicValue<string>("RelationEntryId");
                    DynamicObject existAdjRow = null;
                    decimal baseFinishQty = reqRow.GetDynamicValue<decimal>("BaseFinishQty", 0);
                    // When an earlier step has already produced an adjustment row for this
                    // requisition, its adjusted quantity becomes the base for the new one.
                    if (dicAdjustData.TryGetValue(key, out existAdjRow))
                    {
                        // 已生成调整行时以调整后的数量为基础
                        reqRow.SetDynamicObjectItemValue("BaseQty", existAdjRow.GetDynamicValue<decimal>("ABaseAdjustQty", 0));
                    }
                    // One-to-one case: the change is summed over all orders linked to this
                    // requisition by GetPurRequisitionQtyByPurOrder.
                    if (!isManyReq && !isManyPo)
                    {
                        decimal changeQty = GetPurRequisitionQtyByPurOrder(row, cascadeEntryData);
                        if (changeQty != 0)
                        {
                            decimal reqBaseQty = reqRow.GetDynamicValue<decimal>("BaseQty", 0);
                            decimal newQty = 0;
                            if (changeQty >= 0)
                            {
                                newQty = reqBaseQty + changeQty;
                            }
                            else if (baseFinishQty > reqBaseQty)
                            {
                                // A cut on a line whose finished quantity exceeds its quantity
                                // keeps the quantity when the cut is larger, e.g. base 100,
                                // finished 120, change -150 stays 100; with finished 30 it gives
                                // -50, clamped to 0 below.
                                newQty = Math.Abs(changeQty) > reqBaseQty ? reqBaseQty : reqBaseQty + changeQty;
                            }
                            else
                            {
                                newQty = reqBaseQty + changeQty;
                            }
                            reqRow["BaseAdjBizQty"] = newQty > 0 ? newQty : 0;
                            lstResult.Add(reqRow);
                        }
                    }
                    else if (!isManyReq && isManyPo)
                    {
                        // Several orders share this requisition; the change already sums all of
                        // them, so each reserve entry is handled only once across the orders.
                        long reserveEntryId = row.GetDynamicValue<long>("ReserveEntryId", 0);
                        if (!lstDoneReserveEntryId.Contains(reserveEntryId))
                        {
                            lstDoneReserveEntryId.Add(reserveEntryId);
                            decimal changeQty = GetPurRequisitionQtyByPurOrder(row, cascadeEntryData);
                            if (changeQty != 0)
                            {
                                decimal reqBaseQty = reqRow.GetDynamicValue<decimal>("BaseQty", 0);
                                decimal newQty = 0;
                                if (changeQty >= 0)
                                {
                                    newQty = reqBaseQty + changeQty;
                                }
                                else if (baseFinishQty > reqBaseQty)
                                {
                                    newQty = Math.Abs(changeQty) > reqBaseQty ? reqBaseQty : reqBaseQty + changeQty;
                                }
                                else
                                {
                                    newQty = reqBaseQty + changeQty;
                                }
                                reqRow["BaseAdjBizQty"] = newQty;
                                lstResult.Add(reqRow);
                            }
                        }
                    }
                    else if (isManyReq && !isManyPo && ObjectUtils.IsNullOrEmpty(existAdjRow))
                    {
                        // 一张采购订单对应多张请购单时，按顺序依次分摊变化量
                        matchCount++;
                        if (matchCount == 1)
                        {
                            remainQty = GetPurRequisitionQtyByPurOrder(row, cascadeEntryData);
                        }
                        if (remainQty != 0)
                        {
                            decimal reqBaseQty = reqRow.GetDynamicValue<decimal>("BaseQty", 0);
                            decimal newQty = reqBaseQty + remainQty;
                            // Any part of a cut that the line cannot absorb is carried to the next
                            // line, e.g. change -150 over lines of 100 and 80 sets 0, carries -50,
                            // then sets 30 and stops; an increase goes wholly to the first line.
                            if (newQty <= 0)
                            {
                                remainQty = newQty;
                            }
                            reqRow["BaseAdjBizQty"] = newQty > 0 ? newQty : 0;
                            lstResult.Add(reqRow);
                            if (newQty >= 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return lstResult;
        }

        /// <summary>
        /// Sums the reserve changes of sibling purchase orders sourced from this subcontract entry;
        /// returns 0 for any other form or a non-positive entry ID.
        /// </summary>
        public decimal GetSubOrderSubjQtyByPurOrder(DynamicObject cascadeRow, DynamicObjectCollection cascadeEntryData)
        {
            decimal subjQty = 0;
            if (!cascadeRow.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("SUB_SUBREQORDER"))
            {
                return subjQty;
            }
            long entryId = cascadeRow.GetDynamicValue<long>("RelationEntryId");
            if (entryId <= 0)
            {
                return subjQty;
            }
            string parentRowId = cascadeRow.GetDynamicValue<string>("ParentRowId");
            
            object adjembQty = 0;
            foreach (DynamicObject adjEntry in cascadeEntryData)
            {
                {
                    // 同一父节点下来源于该委外订单的采购订单
                    if (adjEntry.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("PUR_PurchaseOrder") && adjEntry.GetDynamicValue<string>("ParentRowId").Equals(parentRowId) && adjEntry.GetDynamicValue<long>("SrcEntryId") == entryId)
                    {
                        // Holds the BaseQty of the last matching order seen.
                        adjembQty = adjEntry.GetDynamicValue<decimal>("BaseQty", 0);
                        decimal adjQty = adjEntry.GetDynamicValue<decimal>("BaseAdjustQty", 0) - adjEntry.GetDynamicValue<decimal>("BaseReserveQty", 0);
                        subjQty += adjQty;
                    }
                }
            }
            // When the summed change equals minus that order's quantity (the order reserve falls
            // to zero), no change is passed on, e.g. BaseQty 50, reserve 50, adjusted 0 gives -50
            // and returns 0.
            if (Convert.ToDecimal(adjembQty) == 0 - subjQty)
            {
                subjQty = 0;                                    
            }
            return subjQty;
        }


        /// <summary>
        /// Sums the reserve changes of sibling purchase orders that list this requisition entry;
        /// returns 0 for other forms or a non-positive entry ID.
        /// </summary>
        public decimal GetPurRequisitionQtyByPurOrder(DynamicObject cascadeRow, DynamicObjectCollection cascadeEntryData)
        {
            decimal purteRequisitionQty = 0;
            if (!cascadeRow.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("PUR_Requisition"))
            {
                return purteRequisitionQty;
            }
            long entryId = cascadeRow.GetDynamicValue<long>("RelationEntryId");
            if (entryId <= 0)
            {
                return purteRequisitionQty;
            }
            string parentRowId = cascadeRow.GetDynamicValue<string>("ParentRowId");
            foreach (DynamicObject adjEntry in cascadeEntryData)
            {
                {
                    // 采购申请的分录ID存在SrcPurReqEntryIds中，需要判断存在
                    if (adjEntry.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("PUR_PurchaseOrder") && adjEntry.GetDynamicValue<string>("ParentRowId").Equals(parentRowId) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(adjEntry.GetDynamicValue<string>("SrcPurReqEntryIds")))
                    {
                        // The entry ID is matched as exact text after splitting on commas, and
                        // orders adjusted to zero are skipped.
                        if (adjEntry.GetDynamicValue<string>("SrcPurReqEntryIds").Split(',').Contains(entryId.ToString()) && adjEntry.GetDynamicValue<decimal>("BaseAdjBizQty") != 0)
                        {
                            decimal adfjQty = adjEntry.GetDynamicValue<decimal>("BaseAdjustQty", 0) - adjEntry.GetDynamicValue<decimal>("BaseReserveQty", 0);
                            purteRequisitionQty += adfjQty;
                        }
                    }
                }
            }
            return purteRequisitionQty;
        }


        private void GetPoAndSubOrderDic(DynamicObjectCollection cascadeEntryData)
        {
            // Only purchase order rows with a source entry are looked up; with none, the map keeps
            // its current content.
            var lstSOID=cascadeEntryData.Where(p => p.GetDynamicValue<long>("SrcEntryId", 0) > 0&& p.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("PUR_PurchaseOrder")).Select(d => d.GetDynamicValue<long>("RelationEntryId")).ToList();
            if (ListUtils.IsEmpty(lstSOID))
            {
                return;
            }
            ReserveDataService reserve = new ReserveDataService(this._ctx);
            this.dicPOAndSubOrder = reserve.GetPoAndSubOrderDic(this._ctx, lstSOID);
        }

        private void GetPoAndPurRequisitionDic(DynamicObjectCollection cascadeEntryData)
        {
            // Only purchase order rows that list source requisition entries are looked up.
            var lstSOID = cascadeEntryData.Where(p => !string.IsNullOrWhiteSpace(p.GetDynamicValue<string>("SrcPurReqEntryIds")) && p.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("PUR_PurchaseOrder")).Select(d => d.GetDynamicValue<long>("RelationEntryId")).ToList();
            if (ListUtils.IsEmpty(lstSOID))
            {
                return;
            }
            ReserveDataService reserve = new ReserveDataService(this._ctx);
            this.dicPoAndPurRequisition = reserve.GetPoAndPurRequisitionDic(this._ctx, lstSOID);
        }

        /// <summary>
        /// 重置树形行的调整量
        /// </summary>
        /// <param name="cascadeBill"></param>
        public void CascadeReSetChildQty(DynamicObject cascadeBill)
        {
            DynamicObjectCollection treeEntryData = cascadeBill["TreeEntity"] as DynamicObjectCollection;
            foreach (DynamicObject row in treeEntryData)
            {
                // Rows below the top have their adjusted quantity and reserve reset; top rows keep
                // the user-entered quantity and only have their reserve reset.
                long level = row.GetDynamicValue<long>("Level");
                if (level > 0)
                {
                    row["BaseAdjBizQty"] = row["BaseQty"];
                    row["AdjBizQty"] = row["Qty"];
                    row["AdjustQty"] = row["ReserveQty"];
                    row["BaseAdjustQty"] = row["BaseReserveQty"];
                }
                else
                {
                    row["AdjustQty"] = row["ReserveQty"];
                    row["BaseAdjustQty"] = row["BaseReserveQty"];
                }
            }
        }

        public void CreatePPBomAdjustRowByPPBomAjustdata()
        {
            // Bill-of-materials quantities are recomputed from the adjusted MO quantities first,
            // so the rows built below carry current must quantities.
            UpdatePPbomMoQty();
            if (ListUtils.IsEmpty(this.dicAdjNewPPBomDataRow)&&ListUtils.IsEmpty(this.dicAdjPPBomDataRow))
            {
                return;
            }
            foreach (var v in dicAdjPPBomDataRow)
            {
                // Changed existing lines become AdjType "B" rows, built from their parent
                // document.
                DynamicObject row = this.CreatePPbomAdjRow(v.Value.Parent as DynamicObject, v.Value, "B");
                this.adjustDetailEntryData.Add(row);
            }
            if (!ListUtils.IsEmpty(this.dicAdjNewPPBomDataRow))
            {
                // New lines get inventory and expected-receipt quantities before their rows are
                // built.
                SetPPBomEntryWillInQty(this.dicAdjNewPPBomDataRow.Values.ToList());
                foreach (var lv in this.dicAdjNewPPBomDataRow)
                {
                    DynamicObject row = this.CreatePPbomAdjRow(lv.Value.Parent as DynamicObject, lv.Value, "A");
                    // A fresh GUID gives each new line a unique entry key, since it has no stored
                    // entry ID.
                    row["ARelationEntryId"] = Guid.NewGuid().ToString();
                    this.adjustDetailEntryData.Add(row);
                    // Every new line also gets a plan-order row cloned from its "A" row.
                    DynamicObject plan = this.CreatePlanOrderAdjRow(row, lv.Value);
                    this.adjustDetailEntryData.Add(plan);
                }

            }
        }

        public void SetPPBomEntryWillInQty(List<DynamicObject> lstPPbomAdjRow)
        {
            if (ListUtils.IsEmpty(lstPPbomAdjRow))
            {
                return;
            }
            List<long> lstMaterial = new List<long>();
            List<long> supplyOrgIds = new List<long>();
            // Builds one planning-dimension key per new line from material, aux property, BOM and
            // MTO number, and stores it in DPlanKey for GetMatchSupplyByDemandRow.
            Dictionary<DynamicObject, string> dicDemand = AppServiceContext.CommonService.GetPlanDimensionString(this._ctx, "MaterialID", "AuxPropID", "BOMID", "MTONO", lstPPbomAdjRow);
            foreach (var pair in dicDemand)
            {
                DynamicObject ppbomData = pair.Key.Parent as DynamicObject;
                pair.Key["DPlanKey"] = pair.Value;
                supplyOrgIds.Add(ppbomData.GetDynamicValue<long>("FPrdOrgId_Id"));
                lstMaterial.Add(pair.Key.GetDynamicValue<long>("MaterialID_Id"));
            }
            // Supply data is fetched for the production orgs of the parent documents, plus the
            // orgs returned by GetSupplyOrgByBizRelation.
            Dictionary<long, List<long>> dicOrg = AppServiceContext.GetService<IReserveViewService>().GetSupplyOrgByBizRelation(this._ctx, supplyOrgIds);
            List<long> lstUnitOrgId = dicOrg.Values.SelectMany(p => p).Distinct().ToList();
            IOperationResult supplyResult = AppServiceContext.GetMFGService<IMrpDSDataService>().GetSupplyData(this._ctx, lstMaterial, supplyOrgIds, lstUnitOrgId, new IxbeNo.Core.MFG.PLN.ParamOption.GetSupplyBillListOption());

            DynamicObject supplyData = (DynamicObject)supplyResult.FuncResult;
            if (supplyData == null)
            {
                return;
            }
            DynamicObjectCollection colSupply = supplyData["SupplyData"] as DynamicObjectCollection;
            if (ListUtils.IsEmpty(colSupply))
            {
                return;
            }
            AppServiceContext.DBService.LoadReferenceObject(this._ctx, colSupply.ToArray(), colSupply.DynamicCollectionItemPropertyType, false);
            // Supply rows get keys built from the same four dimensions so that they can be
            // compared with DPlanKey.
            Dictionary<DynamicObject, string> dicSupply = AppServiceContext.CommonService.GetPlanDimensionString(this._ctx, "MaterialId", "AuxPropId", "BomId", "MtoNo", colSupply.ToList());

            // 库存供给汇总为库存量，其余供给汇总为预计入库量
            foreach (DynamicObject rowPPbom in lstPPbomAdjRow)
            {
               var rowPPbom1 = rowPPbom;
               List<DynamicObject> matchSupplys0 =GetMatchSupplyByDemandRow(rowPPbom1, dicSupply);
                if(ListUtils.IsEmpty(matchSupplys0))
                {
                    continue;
                }
                // Matched inventory supply is summed into BaseInvQty and all other supply into
                // BaseWillInQty, e.g. stock 30 and 20 plus an order of 50 give 50 and 50.
                var stkPlanOrder= matchSupplys0.Where(p => p.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("STK_Inventory"));
                var supply = matchSupplys0.Except(stkPlanOrder).ToList();
                
                rowPPbom["BaseInvQty"] = stkPlanOrder.Sum(p => p.GetDynamicValue<decimal>("BaseSupplyQty", 0));
                rowPPbom["BaseWillInQty"] = supply.Sum(p => p.GetDynamicValue<decimal>("BaseSupplyQty", 0));
            }
        }

        private List<DynamicObject> GetMatchSupplyByDemandRow(DynamicObject demandRowView, Dictionary<DynamicObject,string> supplyMap)
        {
            List<DynamicObject> data = new List<DynamicObject>();
            long supplyOrgId = 0;
            string demandKey = demandRowView.GetDynamicValue<string>("DPlanKey");
            supplyOrgId= demandRowView.GetDynamicValue<long>("SupplyOrg_Id");
            // With a supply org on the demand row, only supply from that org counts; otherwise any
            // supply with the same key counts.
            if (supplyOrgId > 0)
            {
               data= supplyMap.Where(p=>p.Value== demandKey&&p.Key.GetDynamicValue<long>("SupplyOrgId_Id")== supplyOrgId).Select(p => p.Key).ToList();
            }
            else
            {
               data= supplyMap.Where(p => p.Value == demandKey ).Select(p => p.Key).ToList();

            }
            return data;
        }

        /// <summary>
        /// 按工单调整量重算调整用料清单的数量
        /// </summary>
        public void UpdatePPbomMoQty()
        {
            // Nothing to recompute without bill-of-materials adjustment documents.
            if (ListUtils.IsEmpty(dicPPbomAdjXml))
            {
                return;
            }
            // 判断是否存在工单类的调整行或用料清单调整行，没有则无需修改
            if (!dicAdjustData.Values.Any(p => dicPPbomMap.Keys.Contains(p.GetDynamicValue<string>("ARelationFormId_Id")))
                && ListUtils.IsEmpty(dicAdjNewPPBomDataRow) && ListUtils.IsEmpty(dicAdjPPBomDataRow))
            {
                return;
            }
            ICascadeAdjustService serivice = AppServiceContext.GetService<ICascadeAdjustService>();
            List<DynamicObject> data = new List<DynamicObject>();
            DcxmlSerializer serizlizer = MFGToolsUtil.GetXmlSerializer(PPBomAdjBillMeta.BusinessInfo);
            // AAdjustQty is derived here from ABaseAdjustQty, because it is what the MO lookup
            // below copies into FQty.
            this.ConvertAdjUnitQty(this.dicAdjustData.Values.ToList());
            foreach (var pair in this.dicPPbomAdjXml)
            {
                DynamicObject adjPPbomData = pair.Value;
                long _moEntryId = adjPPbomData.GetDynamicValue<long>("MOEntryID", 0);
                // An MO entry ID of 0 becomes empty so that the key matches adjustment rows of
                // order forms without entry IDs.
                string moEntryId = _moEntryId == 0 ? string.Empty : _moEntryId.ToString();
                string keyMoInt = string.Format(keyFormt, adjPPbomData.GetDynamicValue<string>("MOFormId_Id"), adjPPbomData.GetDynamicValue<string>("MoId"), moEntryId);
                DynamicObject moAdjRow = null;
                if (dicAdjustData.TryGetValue(keyMoInt, out moAdjRow))
                {
                    adjPPbomData["FQty"] = moAdjRow.GetDynamicValue<decimal>("AAdjustQty");
                }
                DynamicObjectCollection entryRows = adjPPbomData["PPBomEntry"] as DynamicObjectCollection;
                foreach(DynamicObject row in entryRows)
                {
                    // Must and standard quantities of every line are recomputed by the service
                    // from the document's updated FQty, by line index.
                    row["MustQty"] = serivice.CalNeedQty(this._ctx, adjPPbomData, entryRows.IndexOf(row));
                    row["StdQty"] = serivice.CalStdQty(this._ctx, adjPPbomData, entryRows.IndexOf(row));
                    data.Add(row);
                }
                // The updated document is written back onto the tree row as XML.
                pair.Key["PPBomAdjustObj"] = serizlizer.SerializeToString(adjPPbomData, null);
            }
            if(!ListUtils.IsEmpty(data))
            {
                // Converts the recomputed business quantities into BaseMustQty and BaseStdQty on
                // the same line objects that CreatePPbomAdjRow reads.
                this.ConvertPPBomBaseUnitQty(data);
            }
        }

        /// <summary>
        /// Returns the direct children of a row from the parent index, or an empty list when the
        /// row has none.
        /// </summary>
        public List<DynamicObject> GetNextLevelChildData(string rowId)
        {
            List<DynamicObject> result = new List<DynamicObject>();
            IGrouping<string, DynamicObject> lstChild = null;
            if (this.dicTreeDataByParentRowId.TryGetValue(rowId, out lstChild))
            {
                result = lstChild.ToList();
            }
            return result;
        }

        /// <summary>
        /// 重建调整行AdjEntryRowSeq方法
        /// </summary>
        /// <param name="cascadeAdjustBillData"></param>
        public void RebuildAdjEntrySeq(DynamicObject cascadeAdjustBillData)
        {
            DynamicObjectCollection adjEntry = cascadeAdjustBillData["AdjEntity"] as DynamicObjectCollection;
            if (ListUtils.IsEmpty(adjEntry))
            {
                return;
            }
            // Numbering restarts at 1 after the removal steps so that Seq runs without gaps.
            int newSeq = 1;
            foreach (DynamicObject row in adjEntry)
            {
                row["Seq"] = newSeq;
                newSeq++;
            }
        }

        /// <summary>
        /// 通过调整前的数据包生成调整行方法,若日期没有修改 ADate=ADsAdjDate,若修改了ADate不=ADsAdjDate
        /// </summary>
        /// <param name="cascadeRow"></param>
        /// <param name="updateType"></param>
        /// <returns></returns>
        public DynamicObject CreateOrUpdateAdjRowValue(DynamicObject cascadeRow, int updateType)
        {
            DynamicObject result = null;
            string formId = cascadeRow.GetDynamicValue<string>("RelationFormId_Id");
            // Inventory and miscellaneous forms never get adjustment rows; callers receive null.
            if (lstNotAdjFormId.Contains(formId))
            {
                return result;
            }
            // 入库类型工单的调整量大于预留量时，不生成调整行
            if (formId.EqualsIgnoreCase("PRD_MO"))
            {
                // MOs of the bill types in returnMOBillTypes get no row when their adjusted
                // reserve exceeds their reserve; the MO's bill type comes from the cached bill
                // row.
                ReserveQueryBillInfo configbillInfo = new ReserveQueryBillInfo("PRD_MO", cascadeRow.GetDynamicValue<string>("RelationInterId"), cascadeRow.GetDynamicValue<string>("RelationEntryId"), false, "");
                DynamicObject findBillRow = calDataManage.GetBillDataFromCache(configbillInfo);
                string relationBillTypeId = findBillRow.GetDynamicValue<string>("RelationBillTypeId");
                if (returnMOBillTypes.Contains(relationBillTypeId) && cascadeRow.GetDynamicValue<decimal>("BaseAdjustQty", 0) > cascadeRow.GetDynamicValue<decimal>("BaseReserveQty", 0))
                {
                    return result;
                }
            }
            string relationInterId = cascadeRow.GetDynamicValue<string>("RelationInterId");
            string relationEntryId = cascadeRow.GetDynamicValue<string>("RelationEntryId").StringNullTrim();
            string key = string.Format(keyFormt, formId, relationInterId, relationEntryId);
            // An existing row for the same line is merged instead of a second row being added.
            if (dicAdjustData.TryGetValue(key, out result))
            {
                if (updateType == 1)
                {
                    decimal cascadeBaseQty = cascadeRow.GetDynamicValue<decimal>("BaseQty", 0);
                    decimal cascadeBaseAdjBizQty = cascadeRow.GetDynamicValue<decimal>("BaseAdjBizQty", 0);
                    decimal adjBaseAdjBizQty = result.GetDynamicValue<decimal>("ABaseAdjustQty", 0);
                    // Update type 1 adds this call's change onto the merged quantity, e.g.
                    // existing 120 from base 100 plus a change of -30 gives 90; every caller here
                    // passes 1.
                    result["ABaseAdjustQty"] = adjBaseAdjBizQty + (cascadeBaseAdjBizQty - cascadeBaseQty);
                }
                else
                {
                    // 日期每次更新为所有节点中取最小值
                    DateTime cascadeDsAdjDate = cascadeRow.GetDynamicValue<DateTime>("DsAdjDate");
                    DateTime relAdjDsAdjDate = result.GetDynamicValue<DateTime>("ADsAdjDate");
                    if (cascadeDsAdjDate < relAdjDsAdjDate)
                    {
                        result["ADsAdjDate"] = cascadeDsAdjDate;
                    }
                }
            }
            else
            {
                result = this.CreateAdjRowValue(cascadeRow, updateType);
            }
            // A merged or new quantity of zero or less marks the row as AdjType "C".
            if (result.GetDynamicValue<decimal>("ABaseAdjustQty", 0) <= 0)
            {
                result["AdjType"] = "C";
            }
            dicAdjustData[key] = result;
            return result;
        }

        /// <summary>
        /// 生成调整行的方法
        /// </summary>
        /// <param name="cascadeRow"></param>
        /// <param name="updateType"></param>
        public DynamicObject CreateAdjRowValue(DynamicObject cascadeRow, int updateType)
        {
            // The new row uses AdjEntity's item type, so it can be added to that collection.
            DynamicObject adjustEntryRow = new DynamicObject(adjustDetailEntryData.DynamicCollectionItemPropertyType);
            int level = cascadeRow.GetDynamicValue<int>("Level");
            adjustEntryRow["ARelationFormId_Id"] = cascadeRow["RelationFormId_Id"];
            adjustEntryRow["ARelationInterId"] = cascadeRow["RelationInterId"];
            adjustEntryRow["ARelationEntryId"] = cascadeRow["RelationEntryId"];
            adjustEntryRow["ARelationBillNo"] = cascadeRow["RelationBillNo"];
            adjustEntryRow["ARelationEntrySeq"] = cascadeRow["RelationEntrySeq"];
            adjustEntryRow["AMaterialId_Id"] = cascadeRow["MaterialId_Id"];
            adjustEntryRow["AUnitId_Id"] = cascadeRow["UnitID_Id"];
            adjustEntryRow["ABaseUnitId_Id"] = cascadeRow["BaseUnitId_Id"];
            if (cascadeRow.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("STK_Inventory"))
            {
                // For inventory rows the original quantity is the reserve, not the row quantity.
                adjustEntryRow["AQty"] = cascadeRow["ReserveQty"];
                adjustEntryRow["ABaseQty"] = cascadeRow["BaseReserveQty"];
                // Business-unit adjusted quantity is filled later from the base value by
                // ConvertAdjUnitQty.
                adjustEntryRow["AAdjustQty"] = 0;
                adjustEntryRow["ABaseAdjustQty"] = cascadeRow.GetDynamicValue<decimal>("BaseAdjBizQty", 0);

            }
            else
            {
                adjustEntryRow["AQty"] = cascadeRow["Qty"];
                adjustEntryRow["ABaseQty"] = cascadeRow["BaseQty"];
                adjustEntryRow["AAdjustQty"] = 0;
                adjustEntryRow["ABaseAdjustQty"] = cascadeRow.GetDynamicValue<decimal>("BaseAdjBizQty", 0);
            }

            adjustEntryRow["AStockId_Id"] = cascadeRow["StockId_Id"];
            adjustEntryRow["AStockLocId_Id"] = cascadeRow["StockLocId_Id"];
            // 依赖单据调整日期为单据原有日期，调整后日期单独记录在DsAdjDate
            adjustEntryRow["ADate"] = cascadeRow["DsDate"];
            adjustEntryRow["ADsAdjDate"] = cascadeRow["DsAdjDate"];
            adjustEntryRow["APlanStartDate"] = cascadeRow["PlanStartDate"];
            adjustEntryRow["ABizOrgId_Id"] = cascadeRow["BizOrgId"];
            adjustEntryRow["CascadeRowID"] = cascadeRow["RowId"];
            adjustEntryRow["ASupplyEntityKey"] = cascadeRow["SupplyEntityKey"];
            // Unit ratio fields start at 1 for rows not derived from a bill of materials.
            adjustEntryRow["BaseNumerator"] = 1;
            adjustEntryRow["Basedenominator"] = 1;
            adjustEntryRow["AdjType"] = "B";
            adjustEntryRow["AAuxPropId_Id"] = cascadeRow["AuxPropId_Id"];// 保留辅助属性
            // 调整量变为0时调整类型为删除关系
            if (adjustEntryRow.GetDynamicValue<decimal>("ABaseQty", 0) != adjustEntryRow.GetDynamicValue<decimal>("ABaseAdjustQty", 0)
                && adjustEntryRow.GetDynamicValue<decimal>("ABaseAdjustQty", 0) == 0
                )
            {
                adjustEntryRow["AdjType"] = "C";
            }
            long reserveId = cascadeRow.GetDynamicValue<long>("ReserveId", 0);
            // When the row's reserve link is cached, DemandBillInfo shows the demand bill number
            // and entry sequence, e.g. "MO0001/2".
            ReserveLinkView linkView = calDataManage.GetReserveLinkViewFromCache(reserveId);
            if (linkView != null)
            {
                ReserveQueryBillInfo configbillInfo = new ReserveQueryBillInfo(linkView.SrcFormID_Id, linkView.SrcInterID, linkView.SrcEntryID, true, "");
                DynamicObject findBillRow = calDataManage.GetBillDataFromCache(configbillInfo);
                adjustEntryRow["DemandBillInfo"] = linkView.SrcBillNo + "/" + findBillRow.GetDynamicValue<string>("RelationEntrySeq");
            }

            return adjustEntryRow;
        }

        /// <summary>
        /// 根据用料清单调整行生成调整行
        /// </summary>
        /// <returns></returns>
        public DynamicObject CreatePPbomAdjRow(DynamicObject ppbomData, DynamicObject adjustPPBomRow, string adjType)
        {
            // Builds an adjustment row from a bill-of-materials adjustment line; the new must
            // quantity becomes the adjusted quantity, and all three dates come from NeedDate.
            DynamicObject adjustEntryRow = new DynamicObject(adjustDetailEntryData.DynamicCollectionItemPropertyType);
            adjustEntryRow["AdjType"] = adjType;
            adjustEntryRow["ARelationFormId_Id"] = adjustPPBomRow["FPPBomType_Id"];
            adjustEntryRow["ARelationInterId"] = adjustPPBomRow["PPBomId"];
            adjustEntryRow["ARelationEntryId"] = adjustPPBomRow["PPBomEntryId"];
            adjustEntryRow["ARelationBillNo"] = adjustPPBomRow["PPBomBillno"];
            adjustEntryRow["ARelationEntrySeq"] = adjustPPBomRow["PPBomEntrySeq"];
            adjustEntryRow["AMaterialId_Id"] = adjustPPBomRow["MaterialID_Id"];
            adjustEntryRow["AUnitId_Id"] = adjustPPBomRow["UnitID_Id"];
            adjustEntryRow["ABaseUnitId_Id"] = adjustPPBomRow["BaseUnitID_Id"];
            adjustEntryRow["AAdjustQty"] = adjustPPBomRow["MustQty"];
            adjustEntryRow["ABaseAdjustQty"] = adjustPPBomRow["BaseMustQty"];
            adjustEntryRow["ADate"] = adjustPPBomRow["NeedDate"];
            adjustEntryRow["ADsAdjDate"] = adjustPPBomRow["NeedDate"];
            adjustEntryRow["APlanStartDate"] = adjustPPBomRow["NeedDate"];
            adjustEntryRow["ABizOrgId_Id"] = ppbomData["FPrdOrgId_Id"];
            adjustEntryRow["CascadeRowID"] = adjustPPBomRow["RowId"];
            adjustEntryRow["ASupplyEntityKey"] = string.Empty;
            adjustEntryRow["BaseNumerator"] = adjustPPBomRow.GetDynamicValue<decimal>("BaseNumerator", 0);
            adjustEntryRow["Basedenominator"] = adjustPPBomRow.GetDynamicValue<decimal>("BaseDenominator", 0);
            adjustEntryRow["InvQty"] = adjustPPBomRow.GetDynamicValue<decimal>("InvQty", 0);
            adjustEntryRow["BaseInvQty"] = adjustPPBomRow.GetDynamicValue<decimal>("BaseInvQty", 0);
            adjustEntryRow["WillInQty"] = adjustPPBomRow.GetDynamicValue<decimal>("WillInQty", 0);
            adjustEntryRow["BaseWillInQty"] = adjustPPBomRow.GetDynamicValue<decimal>("BaseWillInQty", 0);
            // Existing lines take their original quantities from the snapshot recorded in
            // AnalysisPPbomChangData, e.g. snapshot base 100 and new BaseMustQty 120; without a
            // snapshot both sides use the current must quantity.
            if (!adjType.EqualsIgnoreCase("A"))
            {
                Tuple<object, object> oriMustQty = null;
                if (dicPPBomOriMustQty.TryGetValue(adjustPPBomRow, out oriMustQty))
                {
                    adjustEntryRow["AQty"] = oriMustQty.Item1;
                    adjustEntryRow["ABaseQty"] = oriMustQty.Item2;
                }
                else
                {
                    adjustEntryRow["AQty"]= adjustPPBomRow["MustQty"];
                    adjustEntryRow["ABaseQty"] = adjustPPBomRow["BaseMustQty"];
                }
            }
            else
            {
                // 新增行取用料清单行的序号
                adjustEntryRow["ARelationEntrySeq"] = adjustPPBomRow["Seq"];
            }
            return adjustEntryRow;
        }

        public DynamicObject CreatePlanOrderAdjRow(DynamicObject adjPPBomRow, DynamicObject oriAdjustPPBomRow)
        {
            // Starts from a copy of the "A" row and turns it into a new plan order with a
            // generated GUID bill ID and no bill number or entry.
            DynamicObject adjustEntryRow = OrmUtils.Clone(adjPPBomRow, false,  true) as DynamicObject;
            adjustEntryRow["ARelationFormId_Id"] = "PLN_PLANORDER";
            adjustEntryRow["ARelationInterId"] = Guid.NewGuid().ToString();
            adjustEntryRow["ARelationBillNo"] = string.Empty;
            adjustEntryRow["ARelationEntryId"] = string.Empty;
            adjustEntryRow["ARelationEntrySeq"] = 0;
            // Demand info points at the bill-of-materials line, as "bill number/entry sequence".
            adjustEntryRow["PPBomDemandInfo"] = string.Format("{0}/{1}", adjPPBomRow.GetDynamicValue<string>("ARelationBillNo"), adjPPBomRow.GetDynamicValue<int>("ARelationEntrySeq", 0));
            DynamicObject materialData = oriAdjustPPBomRow["MaterialID"] as DynamicObject;
            if (materialData != null)
            {
                adjustEntryRow["ReleaseType"] = GetReleaseType(materialData);
            }
            this.lstAddNewPlanOrder.Add(materialData);
            return adjustEntryRow;
        }

        /// <summary>
        /// 获取物料的ReleaseType
        /// </summary>
        /// <param name="materialData"></param>
        /// <returns></returns>
        private string GetReleaseType(DynamicObject materialData)
        {
            string releaseType = string.Empty;
            // Reads ErpClsID from the first MaterialBase row; First() throws if that collection is
            // empty.
            DynamicObject materialBsase = (materialData["MaterialBase"] as DynamicObjectCollection).First();
            string ErpClsID = materialBsase.GetDynamicValue<string>("ErpClsID");
            int clsId = 0;
            // Text that does not parse leaves 0 and falls to the default branch.
            int.TryParse(ErpClsID, out clsId);
            switch (clsId)
            {
                // ErpClsID values 2, 5, 9, 12 and 13 map to "1", value 3 to "2", and every other
                // value to "3".
                case 2:
                case 5:
                case 9:
                case 12:
                case 13:
                    releaseType = "1";
                    break;
                case 3:
                    releaseType = "2";
                    break;
                default:
                    releaseType = "3";
                    break;
            }
            return releaseType;
        }

        /// <summary>
        /// 分析XML的变更记录，若BomQty，ScrapRate，ScrapYield，BaseFixScrapQty都没有变化，
        /// 则不抓到key和数据集
        /// </summary>
        /// <param name="adjustPPomData"></param>
        /// <returns></returns>
        public void AnalysisPPbomChangData(DynamicObject adjustPPomData)
        {
            if (adjustPPomData == null)
            {
                return;
            }
            DynamicObjectCollection entryRows = adjustPPomData["PPBomEntry"] as DynamicObjectCollection;
            foreach (DynamicObject row in entryRows)
            {
                long changeRowBillEntryId = row.GetDynamicValue<long>("PPBomEntryId");
                // Lines with an entry ID already exist in the stored bill and are compared with
                // its snapshot; lines without one are new.
                if (changeRowBillEntryId > 0)
                {
                    string changeFormId = row.GetDynamicValue<string>("FPPBomType_Id");
                    string changeBillId = row.GetDynamicValue<string>("PPBomId");
                    string key = string.Format(keyFormt, changeFormId, changeBillId, changeRowBillEntryId);
                    // The snapshot comes from the working cache, keyed by the line's form, bill
                    // and entry ID.
                    DynamicObject oldSnapDataRow = calDataManage.GetBillDataFromCache(new ReserveQueryBillInfo(changeFormId, changeBillId, changeRowBillEntryId.ToString(), true, ""));
                    // 比较用量相关字段
                    decimal oldBaseBomNumerator = oldSnapDataRow.GetDynamicValue<decimal>("BaseNumerator", 0);
                    decimal adjBaseBomNumerator = row.GetDynamicValue<decimal>("BaseNumerator", 0);

                    decimal oldBaseBomDenominator = oldSnapDataRow.GetDynamicValue<decimal>("BaseDenominator", 0);
                    decimal adjBaseBomDenominator = row.GetDynamicValue<decimal>("BaseDenominator", 0);
                    decimal oldBomScrapRate = oldSnapDataRow.GetDynamicValue<decimal>("ScrapRate", 0);
                    decimal adjBomScrapRate = row.GetDynamicValue<decimal>("ScrapRate", 0);
                    decimal oldBaseFixScrapQty = oldSnapDataRow.GetDynamicValue<decimal>("BaseFixScrapQty", 0);
                    decimal adjBaseFixScrapQty = row.GetDynamicValue<decimal>("BaseFixScrapQTY", 0);
                    // Only numerator, denominator, scrap rate and fixed scrap are compared; lines
                    // differing in none of them are not recorded.
                    if (oldBaseBomNumerator != adjBaseBomNumerator ||
                       oldBaseBomDenominator != adjBaseBomDenominator ||
                       oldBomScrapRate != adjBomScrapRate ||
                       oldBaseFixScrapQty != adjBaseFixScrapQty)
                    {
                        dicAdjPPBomDataRow[key] = row;
                        // Stores the snapshot's quantities, used later as the row's original
                        // quantities.
                        dicPPBomOriMustQty[row] = new Tuple<object, object>(oldSnapDataRow.GetDynamicValue<decimal>("Qty", 0), oldSnapDataRow.GetDynamicValue<decimal>("BaseQty", 0));
                        List<ReserveLinkView> lstReserveLink = null;
                        // Reserve links hanging off this line take the new usage values, so that
                        // later link calculations use them; fixed scrap is replaced only on links
                        // that already have some.
                        if (this.calDataManage.LinkCacheMange.ReserveLinkDemandGroups.TryGetValue(key, out lstReserveLink))
                        {
                            foreach (ReserveLinkView rl in lstReserveLink)
                            {
                                rl.BaseNumerator = adjBaseBomNumerator;
                                rl.BaseDenominator = adjBaseBomDenominator;
                                rl.ScrapRate = adjBomScrapRate;
                                if (rl.BaseFixScrapQty > 0 && oldBaseFixScrapQty != adjBaseFixScrapQty)
                                {
                                    rl.BaseFixScrapQty = adjBaseFixScrapQty;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // New lines have no entry ID, so their RowId fills the third key slot.
                    string key = string.Format(keyFormt, row.GetDynamicValue<string>("FPPBomType_Id"), row.GetDynamicValue<string>("PPBomId"), row.GetDynamicValue<string>("RowId"));
                    dicAdjNewPPBomDataRow[key] = row;
                }
            }
        }

        public void ConvertCascateUnitQty(List<DynamicObject> lstCascadeData)
        {
            if (ListUtils.IsEmpty(lstCascadeData))
            {
                return;
            }
            // Only rows whose reserve or quantity changed are converted.
            List<DynamicObject> lstAdjQty = lstCascadeData.Where(p => p.GetDynamicValue<decimal>("BaseAdjustQty", 0) != p.GetDynamicValue<decimal>("BaseReserveQty", 0)
                                                    || p.GetDynamicValue<decimal>("BaseAdjBizQty", 0) != p.GetDynamicValue<decimal>("BaseQty", 0)).ToList();
            if (ListUtils.IsEmpty(lstAdjQty))
            {
                return;
            }
            Dictionary<string,List<DynamicObject>> dicCascadeData= new Dictionary<string, List<DynamicObject>>();
            Dictionary<string, UnitConvert> dicUnit = this.GetTreeUnitRate(_ctx, lstAdjQty, ref dicCascadeData);
            foreach (KeyValuePair<string,List<DynamicObject>> pair in dicCascadeData)
            {
                foreach (DynamicObject row in pair.Value)
                {
                    // Throws if the service returned no rate for a key.
                    UnitConvert utConvert = dicUnit[pair.Key];
                    // Each base-unit result is converted into its business-unit field using the
                    // rate for the row's master material, base unit and unit.
                    row["AdjustQty"] = utConvert.ConvertQty(row.GetDynamicValue<decimal>("BaseAdjustQty"), "");
                    row["AdjBizQty"] = utConvert.ConvertQty(row.GetDynamicValue<decimal>("BaseAdjBizQty"), "");
                    row["NewYieldQty"] = utConvert.ConvertQty(row.GetDynamicValue<decimal>("NewBaseYieldQty"), "");
                }
            }
        }

        /// <summary>
        /// 获取调整行的单位转换因子
        /// </summary>
        public Dictionary<string, UnitConvert> GetAdjUnitRate(Context ctx, List<DynamicObject> lstAdjData,ref Dictionary<string,List<DynamicObject>> dicAdjData)
        {
            // Groups adjustment rows by "master material_base unit_unit" and fetches one
            // conversion rate per distinct key.
            Dictionary<string, UnitConvert> dicUnitRate = new Dictionary<string, UnitConvert>();
            if (ListUtils.IsEmpty(lstAdjData))
            {
                return dicUnitRate;
            }
            string mskey = "{0}_{1}_{2}";
            List<string> lstMskey = new List<string>();
            // Loads the referenced objects so that AMaterialId is available; the first row's type
            // is used for every row.
            AppServiceContext.DBService.LoadReferenceObject(ctx, lstAdjData.ToArray(), lstAdjData.FirstOrDefault().DynamicObjectType, true);
            foreach (DynamicObject row in lstAdjData)
            {
                DynamicObject material = row.GetDynamicValue<DynamicObject>("AMaterialId");
                long msterID = material.GetDynamicValue<long>("msterID");
                string key = string.Format(mskey, msterID, row.GetDynamicValue<long>("ABaseUnitId_Id"), row.GetDynamicValue<long>("AUnitId_Id"));
                List<DynamicObject> ll = new List<DynamicObject>();
                if (!lstMskey.Contains(key))
                {
                    lstMskey.Add(key);
                }
                if (dicAdjData.TryGetValue(key, out ll))
                {
                    ll.Add(row);
                }
                else
                {
                    ll = new List<DynamicObject>();
                    ll.Add(row);
                    dicAdjData.Add(key, ll);
                }
            }
            // Rates are fetched in a single call for all collected keys.
            dicUnitRate = AppServiceContext.CommonService.GetUnitConvertRates(ctx, lstMskey);
            return dicUnitRate;
        }

        /// <summary>
        /// 获取用料清单调整行的单位转换因子
        /// </summary>
        public Dictionary<string, UnitConvert> GetAdjPPBomUnitRate(Context ctx, List<DynamicObject> lstAdjData, ref Dictionary<string, List<DynamicObject>> dicAdjPPBomData)
        {
            // Same grouping for bill-of-materials lines, but the key lists the business unit
            // before the base unit, the reverse of the other two builders; ConvertPPBomBaseUnitQty
            // uses these rates.
            Dictionary<string, UnitConvert> dicUnitRate = new Dictionary<string, UnitConvert>();
            if (ListUtils.IsEmpty(lstAdjData))
            {
                return dicUnitRate;
            }
            string mskey = "{0}_{1}_{2}";
            List<string> lstMskey = new List<string>();
            AppServiceContext.DBService.LoadReferenceObject(ctx, lstAdjData.ToArray(), lstAdjData.FirstOrDefault().DynamicObjectType, true);
            foreach (DynamicObject row in lstAdjData )
            {
                DynamicObject material = row.GetDynamicValue<DynamicObject>("MaterialID");
                long msterID = material.GetDynamicValue<long>("msterID");
                // Uses the line's own MaterialID, UnitID and BaseUnitID field names.
                string key = string.Format(mskey, msterID, row.GetDynamicValue<long>("UnitID_Id"), row.GetDynamicValue<long>("BaseUnitID_Id"));
                List<DynamicObject> ll = new List<DynamicObject>();
                if (!lstMskey.Contains(key))
                {
                    lstMskey.Add(key);
                }
                
                if (dicAdjPPBomData.TryGetValue(key, out ll))
                {
                    ll.Add(row);
                }
                else
                {
                    ll = new List<DynamicObject>();
                    ll.Add(row);
                    dicAdjPPBomData.Add(key, ll);
                }
            }
            dicUnitRate = AppServiceContext.CommonService.GetUnitConvertRates(ctx, lstMskey);
            return dicUnitRate;
        }

        /// <summary>
        /// 将用料清单调整行的数量换算为基本单位数量
        /// </summary>
        /// <param name="lstPPBomAdjData"></param>
        public void ConvertPPBomBaseUnitQty(List<DynamicObject> lstPPBomAdjData)
        {
            if (ListUtils.IsEmpty(lstPPBomAdjData))
            {
                return;
            }
            Dictionary<string, List<DynamicObject>> dicAdjPPBomData = new Dictionary<string, List<DynamicObject>>();
            Dictionary<string, UnitConvert> dicUnit = this.GetAdjPPBomUnitRate(_ctx, lstPPBomAdjData, ref dicAdjPPBomData);
            foreach (KeyValuePair<string, List<DynamicObject>> pair in dicAdjPPBomData)
            {
                foreach (DynamicObject row in pair.Value)
                {
                    UnitConvert utConvert = dicUnit[pair.Key];
                    // The business standard and must quantities on each line become BaseStdQty and
                    // BaseMustQty.
                    row["BaseStdQty"] = utConvert.ConvertQty(row.GetDynamicValue<decimal>("StdQty"), "");
                    row["BaseMustQty"] = utConvert.ConvertQty(row.GetDynamicValue<decimal>("MustQty"), "");
                }
            }
        }

        public void ConvertAdjUnitQty(List<DynamicObject> lstAdjData)
        {
            if (ListUtils.IsEmpty(lstAdjData))
            {
                return;
            }
            Dictionary<string, List<DynamicObject>> dicAdjData = new Dictionary<string, List<DynamicObject>>();
            Dictionary<string, UnitConvert> dicUnit = this.GetAdjUnitRate(_ctx, lstAdjData, ref dicAdjData);
            foreach (KeyValuePair<string, List<DynamicObject>> pair in dicAdjData)
            {
                foreach (DynamicObject row in pair.Value)
                {
                    UnitConvert utConvert = dicUnit[pair.Key];
                    // Base-unit adjusted, ratio, inventory and expected-receipt values are
                    // converted into their business-unit fields.
                    row["AAdjustQty"] = utConvert.ConvertQty(row.GetDynamicValue<decimal>("ABaseAdjustQty"), "");
                    row["Numerator"] = utConvert.ConvertQty(row.GetDynamicValue<decimal>("BaseNumerator"), "");
                    row["Denominator"] = utConvert.ConvertQty(row.GetDynamicValue<decimal>("Basedenominator"), "");
                    row["InvQty"] = utConvert.ConvertQty(row.GetDynamicValue<decimal>("BaseInvQty"), "");
                    row["WillInQty"] = utConvert.ConvertQty(row.GetDynamicValue<decimal>("BaseWillInQty"), "");
                }
            }
        }

        /// <summary>
        /// 获取树形数据的单位转换因子
        /// </summary>
        public Dictionary<string, UnitConvert> GetTreeUnitRate(Context ctx, List<DynamicObject> lstCascadeData, ref Dictionary<string, List<DynamicObject>> dicCascadeData)
        {
            // Same grouping for tree rows; no reference objects are loaded here, so the MaterialId
            // objects must already be present on the rows.
            Dictionary<string, UnitConvert> dicUnitRate = new Dictionary<string, UnitConvert>();
            if (ListUtils.IsEmpty(lstCascadeData))
            {
                return dicUnitRate;
            }
            string mskey = "{0}_{1}_{2}";
            List<string> lstMskey = new List<string>();
            foreach (DynamicObject row in lstCascadeData)
            {
               
                DynamicObject material = row.GetDynamicValue<DynamicObject>("MaterialId");
                long msterID = material.GetDynamicValue<long>("msterID");
                string key = string.Format(mskey, msterID, row.GetDynamicValue<long>("BaseUnitId_Id"), row.GetDynamicValue<long>("UnitID_Id"));
                List<DynamicObject> ll = new List<DynamicObject>();
                if (!lstMskey.Contains(key))
                {
                    lstMskey.Add(key);
                }
                if (dicCascadeData.TryGetValue(key, out ll))
                {
                    ll.Add(row);
                }
                else
                {
                    ll = new List<DynamicObject>();
                    ll.Add(row);
                    dicCascadeData.Add(key, ll);
                }
            }
            dicUnitRate = AppServiceContext.CommonService.GetUnitConvertRates(ctx, lstMskey);
            return dicUnitRate;
        }

        /// <summary>
        /// 提前按顶层节点分组记录各层的可调标识
        /// </summary>
        /// <param name="entrys"></param>
        private void EntryGroup(DynamicObjectCollection entrys)
        {
            if (ListUtils.IsEmpty(entrys))
            {
                return;
            }
            // Children indexed by parent RowId, used to walk each top row's subtree.
            Dictionary<string, List<DynamicObject>> dicParentGroup = entrys.Where(i => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(i.GetDynamicValue<string>("ParentRowId")))
                                                                                .GroupBy(i => i.GetDynamicValue<string>("ParentRowId"))
                                                                                .ToDictionary(i => i.Key, v => v.ToList());
            foreach (DynamicObject row in entrys)
            {
                string parentRowId = row.GetDynamicValue<string>("ParentRowId");
                if(string.IsNullOrWhiteSpace(parentRowId))
                {
                    string rowRowId = row.GetDynamicValue<string>("RowId");
                    bool rowTopIsAdjust = row.GetDynamicValue<bool>("Adjust", false);
                    int count = 0;
                    // Each root starts with its own flag, a second-level flag of false and a
                    // counter of 0.
                    this.GroupEntrySelect(rowRowId, rowRowId, dicParentGroup, rowTopIsAdjust, false, ref count);
                }   
            }
        }

        /// <summary>
        /// 按上下游顺序递归记录顶层、次顶层及当前节点的可调标识
        /// </summary>
        /// <param name="rowId"></param>
        /// <param name="dicParentGroup"></param>
        private void GroupEntrySelect(string rowId ,string topRowId,Dictionary<string ,List<DynamicObject>> dicParentGroup, bool topIsAdjust,bool nextTopIsAdjust,ref int i)
        {
            // The counter is shared by reference across the whole walk of one root, so at most 30
            // calls are made per root and any further subtrees are left out.
            if (i >= 30)
            {
                return;
            }
            i++;
            // 增加关系ID作为区分
            string keyBase = "{0}||{1}||{2}";

            List<DynamicObject> childRows = new List<DynamicObject>();
            if (dicParentGroup.TryGetValue(rowId, out childRows))
            {
                foreach (DynamicObject row in childRows)
                {
                    string childRowId = row.GetDynamicValue<string>("RowId");
                    string parentRowId = row.GetDynamicValue<string>("ParentRowId");
                    bool isAdjust = row.GetDynamicValue<bool>("Adjust", false);
                    // A child of the root sets the second-level flag that is passed down its own
                    // subtree, e.g. root adjustable, child not, grandchild adjustable gives (true,
                    // false, true, key) for the grandchild.
                    if (parentRowId == topRowId)
                    {
                        nextTopIsAdjust = isAdjust;
                    }
                    string rkey= string.Format(keyBase, row.GetDynamicValue<string>("RelationFormId_Id"), row.GetDynamicValue<string>("RelationInterId"), row.GetDynamicValue<string>("RelationEntryId"));
                    // Tuples for a root are appended in visiting order, depth first.
                    if (this.dicTopNextTopRowIdAdjust.ContainsKey(topRowId))
                    {
                        this.dicTopNextTopRowIdAdjust[topRowId].Add(new Tuple<bool,bool, bool ,string>(topIsAdjust, nextTopIsAdjust, isAdjust, rkey.Trim()));
                    }
                    else
                    {
                        this.dicTopNextTopRowIdAdjust[topRowId] = new List<Tuple<bool,bool,bool, string>>{ new Tuple<bool, bool, bool, string>(topIsAdjust,nextTopIsAdjust, isAdjust, rkey.Trim()) };
                    }
                    // Recursion carries the root's flag and the current second-level flag down to
                    // deeper rows.
                    GroupEntrySelect(childRowId, topRowId, dicParentGroup, topIsAdjust, nextTopIsAdjust, ref i);
                }
            }
        }
    }
}
