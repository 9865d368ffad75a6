/*
 * Drives a form for editing reservations between demand rows and supply rows. OnInitialize reads
 * the open option from the parent session, loads the operated bill rows and their existing reserve
 * links, and sets the PPBOM flag. OnLoad builds a tree of demand nodes and loads a shared pool of
 * reservable supplies, then shows the first node. Each node's edited demand rows, with their
 * supply rows, are kept in reserveViewDataSet under the node's row id. Allocation edits move
 * quantity between a supply row and its pooled entry. Saving validates the node data through a
 * service before reserve links are written and logged.
 */
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper.PLN;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.DependencyRules;
using System.Data;
using IxbeNo.Core.MFG.PLN.PLNStruct;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveEditView;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.MFG.PLN.ParamOption;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EntityHelper.DLinq;
using Kingdee.BOS.Resource;
using IxbeNo.MFG.ServiceHelper;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 预留编辑界面插件
    /// </summary>
    public class ReserveEditplugIn : AbstractMFGDynamicFormPlugIn
    {
        /// <summary>
        /// All state is prepared in OnInitialize and OnLoad, so the constructor does nothing.
        /// </summary>
        public ReserveEditplugIn()
        {

        }

        #region 属性


        /// <summary>
        /// 需求实体
        /// </summary>
        public Entity GetDemandEntity
        {
            get
            {
                // Resolved once through the form's business info by key and kept in demandEntity.
                // Later reads return the cached entity.
                if (demandEntity == null)
                {
                    demandEntity = this.View.BusinessInfo.GetEntity("FTopEntity");
                }
                return demandEntity;
            }
        }
        /// <summary>
        /// 供应实体
        /// </summary>
        public Entity GetSupplyEntity
        {
            get
            {
                // Looked up lazily by key, like the demand entity, and reused afterwards.
                if (supplyEntity == null)
                {
                    supplyEntity = this.View.BusinessInfo.GetEntity("FBottomSubEntity");
                }
                return supplyEntity;
            }
        }
        /// <summary>
        /// 树形结构实体
        /// </summary>
        public Entity GetBomTreeEntity
        {
            get
            {
                // The tree entity is resolved once. FillTreeByPPBom and FillTreeByBom clear and
                // refill its data collection in place.
                if (bomEntry == null)
                {
                    bomEntry = this.View.BusinessInfo.GetEntity("FBomEntity");
                }
                return bomEntry;
            }
        }
        /// <summary>
        /// 界面开关
        /// </summary>
        private ReserveViewOpenOption reserveOption;
        /// <summary>
        /// 需求实体对应对象
        /// </summary>
        private Entity demandEntity = null;
        /// <summary>
        /// 供应实体对应对象
        /// </summary>
        private Entity supplyEntity = null;

        /// <summary>
        /// 树形结构实体
        /// </summary>
        private Entity bomEntry = null;
        /// <summary>
        /// 上次点击树结构的节点
        /// </summary>
        private string lastBomTreeRowId = string.Empty;
        /// <summary>
        /// 缓存组织和物料
        /// </summary>
        private List<long> lstDemandOrg = new List<long>();
        /// <summary>
        /// Holds distinct material ids taken from the operated bill rows by GetMaterialAndOrg, with
        /// 0 for rows without a material. Together with lstDemandOrg it forms the filter that
        /// OnLoad passes to GetSupplyBills.
        /// </summary>
        private List<long> lstMaterial = new List<long>();
        /// <summary>
        /// 需求组织和供应组织映射关系
        /// </summary>
        private Dictionary<long, List<long>> demandSupplyMapDic = new Dictionary<long, List<long>>();
        /// <summary>
        /// 可预留的计划内单据
        /// </summary>
        private List<BottomSubEntity> WillInBillDataCache = new List<BottomSubEntity>();
        /// <summary>
        /// 可预留的计划内单据
        /// </summary>
        private Dictionary<string, BottomSubEntity> dictWillInBillDataCache = new Dictionary<string, BottomSubEntity>();
        /// <summary>
        /// 联查数据
        /// </summary>
        private List<ReserveLinkView> reserveLinkCache = new List<ReserveLinkView>();
        /// <summary>
        /// 树每个节点的界面数据
        /// </summary>
        private Dictionary<string, DynamicObject> reserveViewDataSet = new Dictionary<string, DynamicObject>();
        /// <summary>
        /// 预留单据数据缓存
        /// </summary>
        private Dictionary<string, DynamicObject> billDataCache = new Dictionary<string, DynamicObject>();
        /// <summary>
        /// 供应单据数据缓存
        /// </summary>
        private Dictionary<string, DynamicObject> supplyBillDataCache = new Dictionary<string, DynamicObject>();
        /// <summary>
        /// 供应库存组织缓存 
        /// </summary>
        private Dictionary<string, KeyValuePair<long, long>> supplyStockOrgCache = new Dictionary<string, KeyValuePair<long, long>>();
        /// <summary>
        /// 缓存系统时间
        /// </summary>
        private DateTime sysDatime = DateTime.Now;
        /// <summary>
        /// 是否Ppbom树
        /// </summary>
        private bool IsPPbom = false;
        /// <summary>
        /// 当前点击了确认
        /// </summary>
        private bool isClickOk = false;
        /// <summary>
        /// 包含的ppBomFormId
        /// </summary>
        private Dictionary<string, string> ppbomFormIds = new Dictionary<string, string>();
        /// <summary>
        /// 需求单据来源单据
        /// </summary>
        private List<string> LstDemandBillFormId = new List<string>();

        /// <summary>
        /// 预留请求过来的数据
        /// </summary>
        private List<DynamicObject> OPerationData = new List<DynamicObject>();
        #endregion

        #region 需求树节点相关

        /// <summary>
        /// 需求树节点切换
        /// </summary>
        /// <param name="currentRowIndex"></param>
        private void BomTreeClickRowChange(int currentRowIndex)
        {
            // The tree rows are read from the model on each click. An empty tree, for example when
            // no operated bill row could be read, leaves the form as it is.
            var treeData = View.Model.GetEntityDataObject(GetBomTreeEntity);
            if (ListUtils.IsEmpty(treeData))
            {
                return;
            }
            // currentRowIndex is used without a range check, so callers must pass an existing row.
            // OnLoad passes 0 only after the tree has been filled.
            DynamicObject treeRow = treeData[currentRowIndex];
            string rowId = DataEntityExtend.GetDynamicObjectItemValue(treeRow, "BRowId", string.Empty);
            // A switch counts only when a node was visited before and that node belongs to another
            // demand group (see IsAnotherTree). The group of the previous node, not the clicked
            // one, is collected so its edits can be saved or discarded.
            if (IsAnotherTree(lastBomTreeRowId, rowId))
            {
                var bomTree = bomTreeInSameDemand(lastBomTreeRowId);
                // The new node's demand rows are loaded inside the callback, after the chosen save
                // or cleanup of the old group has run.
                this.View.ShowWarnningMessage(ResManager.LoadKDString("切换到新的需求树，是否保存原需求的预留结果?", "015098000003288", SubSystemType.PLN), ResManager.LoadKDString("预留修改", "015098000003391", SubSystemType.PLN), MessageBoxOptions.YesNo, messageResult =>
                {
                    if (messageResult == MessageBoxResult.Yes)
                    {
                        //操作日志记录
                        WriteOperationLog();
                        // Sends only the old group's nodes that have cached view data. On success
                        // the reserve links are fetched again and every cached node view is
                        // dropped. Each node is then rebuilt from the new links when it is next
                        // shown.
                        bool success = SaveViewData(bomTree);
                        //保存成功之后清空不在的缓存
                        if (success)
                        {
                            reserveLinkCache = GetReserveLink(reserveOption.OperationBillInfo);
                            reserveViewDataSet.Clear();
                        }
                    }
                    else
                    {
                        // Declining puts the quantities the ticked supplies took from the
                        // shared pool back into it before the nodes' rows are cleared.
                        CleanViewData(bomTree);
                    }
                    // Runs for either answer. If the save failed, SaveViewData has already
                    // redisplayed the focused tree row, and this call then shows the clicked row.
                    SetDemandEntryDataByTreeRow(currentRowIndex);
                });
            }
            else
            {
                this.SetDemandEntryDataByTreeRow(currentRowIndex);
            }
            // Recorded so the next click is compared against this row. The row's view data is
            // cached under the same id by SetDemandEntryDataByTreeRow.
            lastBomTreeRowId = rowId;
        }

        /// <summary>
        /// 是否切换需求树
        /// </summary>
        /// <param name="oldRowId"></param>
        /// <param name="newRowId"></param>
        /// <returns></returns>
        private bool IsAnotherTree(string oldRowId, string newRowId)
        {
            bool ret = false;
            // With no previous row, as on the first call after load, nothing is compared and false
            // is returned.
            if (string.IsNullOrWhiteSpace(oldRowId))
            {
                return ret;
            }
            var treeData = View.Model.GetEntityDataObject(GetBomTreeEntity);
            DynamicObject preRow = treeData.Where(p => DataEntityExtend.GetDynamicObjectItemValue<string>(p, "BRowId", "") == oldRowId).FirstOrDefault();
            DynamicObject currentRow = treeData.Where(p => DataEntityExtend.GetDynamicObjectItemValue<string>(p, "BRowId", "") == newRowId).FirstOrDefault();
            // In the PPBOM tree a level-0 row is its own group key and a child row uses its
            // parent's row id. Moving between a parent and its children, or between siblings,
            // therefore stays in one tree. Example: parent P with children C1 and C2; P to C1
            // compares P with P and gives false, while C1 to a child of Q compares P with Q and
            // gives true.
            if (IsPPbom)
            {
                string preParentRowId = string.Empty;
                string currentParentRowId = string.Empty;
                int preLevel = DataEntityExtend.GetDynamicObjectItemValue<int>(preRow, "BBomLevel", 0);
                int currentLevel = DataEntityExtend.GetDynamicObjectItemValue<int>(currentRow, "BBomLevel", 0);
                if (preLevel == 0)
                {
                    preParentRowId = DataEntityExtend.GetDynamicObjectItemValue<string>(preRow, "BRowId", string.Empty);
                }
                else
                {
                    preParentRowId = DataEntityExtend.GetDynamicObjectItemValue<string>(preRow, "BParentRowId", string.Empty);
                }
                if (currentLevel == 0)
                {
                    currentParentRowId = DataEntityExtend.GetDynamicObjectItemValue<string>(currentRow, "BRowId", string.Empty);
                }
                else
                {
                    currentParentRowId = DataEntityExtend.GetDynamicObjectItemValue<string>(currentRow, "BParentRowId", string.Empty);
                }
                if (!preParentRowId.Equals(currentParentRowId))
                {
                    ret = true;
                }
            }
            else
            {
                // For other bills the group is the source bill triple of form id, inner id and
                // entry id. The two rows' triples are compared, and a difference makes it another
                // tree.
                OriBillInfo preBill = new OriBillInfo(DataEntityExtend.GetDynamicObjectItemValue<string>(preRow, "SrcFormId_Id", ""), DataEntityExtend.GetDynamicObjectItemValue<string>(preRow, "SrcInterId", ""), DataEntityExtend.GetDynamicObjectItemValue<string>(preRow, "SrcEntryId", ""));
                OriBillInfo currentBill = new OriBillInfo(DataEntityExtend.GetDynamicObjectItemValue<string>(currentRow, "SrcFormId_Id", ""), DataEntityExtend.GetDynamicObjectItemValue<string>(currentRow, "SrcInterId", ""), DataEntityExtend.GetDynamicObjectItemValue<string>(currentRow, "SrcEntryId", ""));
                if (preBill != currentBill)
                {
                    ret = true;
                }
            }
            return ret;


        }


        /// <summary>
        /// 同一需求树
        /// </summary>
        /// <returns></returns>
        private List<DynamicObject> bomTreeInSameDemand(string rowId)
        {
            List<DynamicObject> ret = new List<DynamicObject>();
            string parentRowId = string.Empty;
            var treeData = View.Model.GetEntityDataObject(GetBomTreeEntity);
            DynamicObject currentRow = treeData.Where(p => DataEntityExtend.GetDynamicObjectItemValue<string>(p, "BRowId", "") == rowId).FirstOrDefault(); ;
            int currentLevel = DataEntityExtend.GetDynamicObjectItemValue<int>(currentRow, "BBomLevel", 0);
            // The group key is found as in IsAnotherTree, but only child rows (level not 0) with
            // that parent are returned. The level-0 order row has no view data from
            // CreateDemandData, so there is nothing of it to save or clean.
            if (IsPPbom)
            {
                if (currentLevel == 0)
                {
                    parentRowId = DataEntityExtend.GetDynamicObjectItemValue<string>(currentRow, "BRowId", string.Empty);
                }
                else
                {
                    parentRowId = DataEntityExtend.GetDynamicObjectItemValue<string>(currentRow, "BParentRowId", string.Empty);
                }
                ret = treeData.Where(p => DataEntityExtend.GetDynamicObjectItemValue<int>(p, "BBomLevel", 0) != 0
                && DataEntityExtend.GetDynamicObjectItemValue<string>(p, "BParentRowId", string.Empty) == parentRowId).ToList();
            }
            else
            {
                // Returns every tree row whose source form, inner and entry ids equal those of the
                // given row, including that row itself.
                OriBillInfo srcBillInfo = new OriBillInfo(DataEntityExtend.GetDynamicObjectItemValue<string>(currentRow, "SrcFormId_Id", ""), DataEntityExtend.GetDynamicObjectItemValue<string>(currentRow, "SrcInterId", ""), DataEntityExtend.GetDynamicObjectItemValue<string>(currentRow, "SrcEntryId", ""));
                ret = treeData.Where(p => DataEntityExtend.GetDynamicObjectItemValue<string>(p, "SrcFormId_Id", "") == srcBillInfo.FormID
                && DataEntityExtend.GetDynamicObjectItemValue<string>(p, "SrcInterId", "") == srcBillInfo.InterID
                && DataEntityExtend.GetDynamicObjectItemValue<string>(p, "SrcEntryId", "") == srcBillInfo.EntryID).ToList(); ;
            }
            return ret;
        }

        /// <summary>
        /// 根据当前行生成需求数据
        /// </summary>
        /// <param name="treeRowIndex"></param>
        private void SetDemandEntryDataByTreeRow(int treeRowIndex)
        {
            // isShowLess stays false for a node shown for the first time. For a node edited
            // before, it is restored from that node's saved view data.
            bool isShowLess = false;
            var treeData = View.Model.GetEntityDataObject(GetBomTreeEntity);
            DynamicObject treeRow = treeData[treeRowIndex];
            string rowId = DataEntityExtend.GetDynamicObjectItemValue<string>(treeRow, "BRowId", string.Empty);
            DynamicObject nodeData = GetViewDataFromDic(rowId);
            var demandEntityData = View.Model.GetEntityDataObject(GetDemandEntity);
            // Reached when the node has no cache entry. This happens after a save cleared
            // reserveViewDataSet, or when CreateDemandData returned null while the tree was being
            // filled. The demand grid is cleared even when nothing is built, so such a node shows
            // an empty grid.
            if (nodeData == null)
            {
                //新的界面数据对象，推式或者新节点。通过联查生成
                DynamicObject viewRowData = CreateDemandData(treeRow);
                demandEntityData.Clear();
                if (viewRowData != null)
                {
                    var entryData = viewRowData["TopEntity"] as DynamicObjectCollection;
                    foreach (DynamicObject DNewRow in entryData)
                    {
                        demandEntityData.Add(DNewRow);
                    }
                    // Copies the rows now in the demand grid into the node's entry under rowId,
                    // creating the entry if needed.
                    SetViewDataToDic(rowId);
                }
            }
            else
            {
                //编辑过界面
                isShowLess = DataEntityExtend.GetDynamicObjectItemValue<bool>(nodeData, "FChkShowLessLink", false);
                // For an edited node, the saved rows are put back into the grid as they are,
                // keeping their supply rows, ticks and allocations.
                DynamicObjectCollection entryData = nodeData["TopEntity"] as DynamicObjectCollection;
                demandEntityData.Clear();
                foreach (DynamicObject row in entryData)
                {
                    demandEntityData.Add(row);
                }
            }
            // Supply rows are built only for demand rows that have none yet. Rows restored from
            // the cache only get their offered quantity recomputed from the pool.
            SetSupplyByDemandRow(demandEntityData, isShowLess);
            if (demandEntityData.Count > 0)
            {
                // Focus moves to the first demand row, so the supply rows shown below belong to
                // that row.
                View.SetEntityFocusRow("FTopEntity", 0);
            }
            // The head checkbox is written directly into the data object and then refreshed, so it
            // shows the node's stored mode.
            this.View.Model.DataObject["FChkShowLessLink"] = isShowLess;
            this.View.UpdateView("FChkShowLessLink");
            View.UpdateView("FTopEntity");
            View.UpdateView("FBottomSubEntity");
        }


        /// <summary>
        /// 生成单行供应数据
        /// </summary>
        /// <param name="demandEntryData"></param>
        private void SetSupplyByDemandRow(IEnumerable<DynamicObject> demandEntryData, bool isShowLess)
        {
            foreach (var demandData in demandEntryData)
            {
                TopEntity demandDataView = new TopEntity(demandData);
                // The reserved quantity is recomputed first from the ticked supply rows already
                // present. A new row without supplies gets 0.
                UpdateReserveQty(demandDataView);
                //编辑过界面，底部有供应行
                if (!ListUtils.IsEmpty(demandDataView.BottomSubEntityList))
                {
                    // Rows that already hold supplies are not rebuilt, which keeps the user's
                    // ticks and allocations. Only their offered quantity is refreshed from the
                    // pool.
                    ReloadOriSupplyQty(demandDataView.BottomSubEntityList.ToList(), isShowLess);
                    continue;
                }
                //根据需求关系取供应列表
                List<BottomSubEntity> supplyDataView = GetMatchSupplyByDemandRow(demandDataView);
                if (ListUtils.IsEmpty(supplyDataView))
                {
                    continue;
                }
                var SupplyEntityData = demandDataView.BottomSubEntityList.DataEntities;
                //设置明确预留关系
                foreach (var supplyViewData in supplyDataView)
                {
                    //预留关系有可能被该供应单其他关系预留
                    var newSupplyRow = Kingdee.BOS.Orm.OrmUtils.Clone(supplyViewData.DataEntity,false,true) as DynamicObject;
                    // In the default mode the quantity held by other reservations (LessReserveQty)
                    // is subtracted. Example: pool 100 and LessReserveQty 30 give 70 before this
                    // demand's own links are added back.
                    if (!isShowLess)
                    {
                        newSupplyRow["BaseSupplyQty"] = supplyViewData.BaseSupplyQty - supplyViewData.LessReserveQty;
                    }
                    // Quantities already linked to this demand's reserve entry are added back and
                    // the row is ticked, so a supply fully held by this demand still shows.
                    // Example: pool left 0 and link 20 give an offer of 20, an allocation of 20
                    // and a tick.
                    SetSupplyByLinks(demandDataView, new BottomSubEntity(newSupplyRow));
                    // A supply with nothing to offer, even after the links were added back, is not
                    // shown.
                    if (DataEntityExtend.GetDynamicObjectItemValue<decimal>(newSupplyRow, "BaseSupplyQty", 0M) <= 0)
                    {
                        continue;
                    }
                    SupplyEntityData.Add(newSupplyRow);
                }
            }
        }

        /// <summary>
        /// 根据明确预留关系显示供应行
        /// </summary>
        /// <param name="demandDataView"></param>
        /// <param name="supplyRow"></param>
        private void SetSupplyByLinks(TopEntity demandDataView, BottomSubEntity supplyRow)
        {
            // The demand row's link is found by comparing ReserveId with the link Id as text,
            // ignoring case. With no link the supply row stays unticked and unchanged.
            var demandLink = reserveLinkCache.Where(p => StringUtils.EqualsIgnoreCase(p.Id.ToString(), demandDataView.ReserveId)).FirstOrDefault();
            if (demandLink == null)
            {
                return;
            }
            // Every link entry for the same supply form, inner id and entry id counts. Example:
            // entries of 10 and 15 add 25 to each of the offered, actual and original quantities.
            var supplyLinks = demandLink.EntityList.Where(p => p.SupplyFormID_Id == supplyRow.SupplyFormID_Id && p.SupplyInterID == supplyRow.SupplyInterID && p.SupplyEntryID == supplyRow.SupplyEntryId).ToList();
            foreach (var supplyLink in supplyLinks)
            {
                supplyRow.BaseSupplyQty = supplyRow.BaseSupplyQty + supplyLink.BaseSupplyQty;
                supplyRow.BaseActSupplyQty = supplyRow.BaseActSupplyQty + supplyLink.BaseSupplyQty;
                supplyRow.BaseOriSupplyQty = supplyRow.BaseOriSupplyQty + supplyLink.BaseSupplyQty;
                // ReserveEntryId collects the ids of the matched link entries, separated by
                // commas, for example "101,102".
                if (!string.IsNullOrWhiteSpace(supplyRow.ReserveEntryId))
                {
                    supplyRow.ReserveEntryId = supplyRow.ReserveEntryId + "," + supplyLink.Id.ToString();
                }
                else
                {
                    supplyRow.ReserveEntryId = supplyLink.Id.ToString();
                }
            }
            // A row ends up ticked exactly when ReserveEntryId is non-blank after the loop, that
            // is, when at least one link entry matched.
            if (!string.IsNullOrWhiteSpace(supplyRow.ReserveEntryId))
            {
                supplyRow.choose = true;
            }
        }
        /// <summary>
        /// 界面编辑过要重新算供应数量
        /// </summary>
        /// <param name="lstSupplyRow"></param>
        private void ReloadOriSupplyQty(List<BottomSubEntity> lstSupplyRow, bool isShowLess)
        {
            BottomSubEntity newSupplyRow;
            string key;
            foreach (var supplyRow in lstSupplyRow)
            {
                // The pool key uses '|' separators, the same format as dictWillInBillDataCache and
                // UpdateOriSupplyRowQty. supplyStockOrgCache uses '#' and FixWillInBillCache uses
                // '_', so these keys cannot be swapped.
                key = string.Format("{0}|{1}|{2}", supplyRow.SupplyFormID_Id, supplyRow.SupplyInterID, supplyRow.SupplyEntryId);
                if (dictWillInBillDataCache.TryGetValue(key, out newSupplyRow))
                {
                    if (!isShowLess)
                    {
                        // The offer is what the pool still has after other reservations, plus what
                        // this row already holds. Example: pool 40, LessReserveQty 10 and a row
                        // holding 15 give 45.
                        supplyRow.BaseSupplyQty = newSupplyRow.BaseSupplyQty - newSupplyRow.LessReserveQty + supplyRow.BaseActSupplyQty;
                    }
                    // Negative results are clamped to 0. Supplies missing from the pool keep the
                    // quantity they had.
                    if (supplyRow.BaseSupplyQty <= 0)
                    {
                        supplyRow.BaseSupplyQty = 0;
                    }
                }
            }

        }


        #endregion

        #region 保存相关
        /// <summary>
        /// 保存界面数据
        /// </summary>
        /// <param name="bomTreeData"></param>
        private bool SaveViewData(List<DynamicObject> bomTreeData)
        {
            List<DynamicObject> lstViewData = new List<DynamicObject>();
            // Only nodes with cached view data are sent. A node that was never built, such as a
            // level-0 PPBOM row, is skipped.
            bomTreeData.ForEach(p =>
            {
                string rowId = DataEntityExtend.GetDynamicObjectItemValue<string>(p, "BRowId", "");
                DynamicObject nodeData = GetViewDataFromDic(rowId);
                if (nodeData != null)
                {
                    lstViewData.Add(nodeData);
                }
            });
            // The service validates the whole set before anything is written. The link edit and
            // the change log run only when the service reports success.
            var ret = ReserveViewServiceHelper.ReserveEditDataValidation(View.Context, lstViewData);
            if (ret.IsSuccess)
            {
                ReserveLinkServiceHelper.ReserveLinkEditByReserveEditView(View.Context, lstViewData, OperateOption.Create());
                //写日志
                WriteReserveLinkEditLog(lstViewData);
            }
            else
            {
                // On failure every error message is shown in a single message box.
                ShowValidationMessage(ret.ValidationErrors);
                //刷新界面可预留供应单
                if (ret.FuncResult != null)
                {
                    reserveLinkCache = GetReserveLink(reserveOption.OperationBillInfo);
                    FixWillInBillCache(ConvertWillInBillToSupplyRows(ret.FuncResult as DynamicObject));
                    //提示用户有预留修改失败，清除缓存，清除缓存的界面数据,
                    ResetSetViewData(bomTreeData);
                }
                // On failure the focused tree row is redisplayed, so the grid reflects the
                // reloaded or reset data.
                int entryRowIndex = View.Model.GetEntryCurrentRowIndex(GetBomTreeEntity.Key);
                SetDemandEntryDataByTreeRow(entryRowIndex);
            }
            // The result decides whether the caller clears its caches (node switch) or closes the
            // form (OK button).
            return ret.IsSuccess;
        }

        /// <summary>
        /// 写修改日志
        /// </summary>
        /// <param name="lstViewData"></param>
        private void WriteReserveLinkEditLog(List<DynamicObject> lstViewData)
        {
            //拼装日志：
            string logStr = string.Empty;
            // The header line uses the bill number of the first demand row of the first node. Nodes
            // without demand rows are left out of the log.
            lstViewData = lstViewData.Where(p => p["TopEntity"] is DynamicObjectCollection rows && rows.Count > 0).ToList();
            // Nothing is written when no node has demand rows. Only the first demand row of each
            // node is read for the log text.
            if (lstViewData.Count() > 0)
            {
                var demandData = lstViewData[0]["TopEntity"] as DynamicObjectCollection;
                DynamicObject firstRow = demandData[0];
                logStr = string.Format(ResManager.LoadKDString("单据号/分录为{0}的单据手工修改预留成功！具体为：", "015098000018284", SubSystemType.PLN), DataEntityExtend.GetDynamicValue<string>(firstRow, "DemandBillNO"));
                foreach (var viewData in lstViewData)
                {
                    var demandRow = viewData["TopEntity"] as DynamicObjectCollection;
                    var materialObj = DataEntityExtend.GetDynamicValue<DynamicObject>(demandRow[0], "MaterialID");
                    //预留数量
                    var cbaReservedQty = DataEntityExtend.GetDynamicValue<decimal>(demandRow[0], "BaseReservedQty");
                    // A demand row with nothing reserved adds no text for its material or
                    // supplies.
                    if(cbaReservedQty >0 )
                    {
                        logStr = logStr + string.Format(ResManager.LoadKDString("物料{0}，物料编码{1}，预留数量{2}，对应供应为：", "015098000018389", SubSystemType.PLN), materialObj["Name"], materialObj["Number"], cbaReservedQty);
                        //供应行信息
                        var supplyEntityData = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(demandRow[0], "BottomSubEntity");
                        foreach (var row in supplyEntityData)
                        {
                            //暂估供应没有保存企业预留明细
                            if (DataEntityExtend.GetDynamicValue<decimal>(row, "BaseActSupplyQty") > 0)
                            {
                                string supplyBillNO = DataEntityExtend.GetDynamicValue<string>(row, "SupplyBillNO");
                                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(supplyBillNO))
                                {
                                    logStr = logStr + string.Format(ResManager.LoadKDString("单据号/分录为{0}的供应单据，预留数量为{1}；", "015098000018388", SubSystemType.PLN), DataEntityExtend.GetDynamicValue<string>(row, "SupplyBillNO"), DataEntityExtend.GetDynamicValue<decimal>(row, "BaseActSupplyQty"));
                                }
                                else
                                {
                                    logStr = logStr + string.Format(ResManager.LoadKDString("即时库存的供应，预留数量为{0}；", "015098000018569", SubSystemType.PLN), DataEntityExtend.GetDynamicValue<decimal>(row, "BaseActSupplyQty"));
                                }
                            }
                        }
                    }
                }
                //写修改日志
                Kingdee.BOS.Core.Metadata.FormMetadata formMetadata = (FormMetadata)Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.Load(Context, "PLN_REVERSEVIEW");
                Kingdee.BOS.Core.Log.LogObject objLog = new Kingdee.BOS.Core.Log.LogObject()
                {
                    pkValue = "",
                    Description = logStr,
                    OperateName = ResManager.LoadKDString("手工修改预留", "015098000018286", SubSystemType.PLN),
                    ObjectTypeId = formMetadata.BusinessInfo.GetForm().Id,
                    SubSystemId = formMetadata.BusinessInfo.GetForm().SubsysId,
                    Environment = Kingdee.BOS.Core.Log.OperatingEnvironment.EditWeb
                };
                Kingdee.BOS.ServiceHelper.LogServiceHelper.WriteLog(Context, objLog);
            }
        }
        /// <summary>
        /// 清除界面数据
        /// </summary>
        /// <param name="bomTreeData"></param>
        private void CleanViewData(List<DynamicObject> bomTreeData)
        {
            string rowId;
            DynamicObject nodeData;
            foreach (var row in bomTreeData)
            {
                rowId = DataEntityExtend.GetDynamicObjectItemValue<string>(row, "BRowId", "");
                // Nodes never built have no cache entry and are passed over.
                nodeData = GetViewDataFromDic(rowId);
                if (nodeData != null)
                {
                    ReserveEditView demandDataView = new ReserveEditView(nodeData);
                    foreach (TopEntity demandRowView in demandDataView.TopEntityList)
                    {
                        //恢复单据的供应数量
                        var supplyRows = demandRowView.BottomSubEntityList.Where(p => p.choose).ToList();
                        foreach (BottomSubEntity supplyRow in supplyRows)
                        {
                            supplyRow.choose = false;
                            UpdateOriSupplyRowQty(supplyRow, supplyRow.BaseActSupplyQty - supplyRow.BaseOriSupplyQty, true);
                        }
                        // The node keeps its demand rows, but without supplies. On the next visit
                        // SetSupplyByDemandRow finds the supply list empty and rebuilds it from
                        // the pool and the links.
                        demandRowView.BottomSubEntityList.Clear();
                        demandRowView.BaseReservedQty = 0;
                    }
                }
            }
        }
        #endregion

        #region 获取基础资料

        /// <summary>
        /// 获取供应单据
        /// </summary>
        /// <param name="lstMaterialId"></param>
        /// <param name="lstDemandOrgId"></param>
        /// <param name="lstSupplyOrgId"></param>
        /// <returns></returns>
        private List<BottomSubEntity> GetSupplyBills(List<long> lstMaterialId, List<long> lstDemandOrgId, List<long> lstSupplyOrgId)
        {
            List<BottomSubEntity> retSupplyDataView = new List<BottomSubEntity>();
            // If any filter list is empty, an empty pool is returned, for example when
            // demandSupplyMapDic maps no demand org to a supply org.
            if (ListUtils.IsEmpty(lstMaterialId) || ListUtils.IsEmpty(lstDemandOrgId) || ListUtils.IsEmpty(lstSupplyOrgId))
            {
                return retSupplyDataView;
            }
            var ret = PLNCommonServiceHelper.GetSupplyData(Context, lstMaterialId, lstDemandOrgId, lstSupplyOrgId, new GetSupplyBillListOption());
            // FuncResult is read as one calculation bill object. A null result gives an empty
            // list.
            retSupplyDataView = ConvertWillInBillToSupplyRows(ret.FuncResult as DynamicObject);
            List<DynamicObject> lstObj = retSupplyDataView.Select(P => P.DataEntity).ToList();
            if (!ListUtils.IsEmpty(lstObj))
            {
                //批量加载关联属性
                Kingdee.BOS.ServiceHelper.DBServiceHelper.LoadReferenceObject(this.View.Context, lstObj.ToArray(), GetSupplyEntity.DynamicObjectType);
                //批量填充包含计划维度的字符串
                Dictionary<DynamicObject, string> supplyPlanKeyDict = MFGServiceHelper.GetPlanDimensionString(this.View.Context, "SupplyMaterialID", "SupplyAuxproID", "SupplyBomID", "SupplyMtoNO", lstObj);

                // SupplyPlanKey is built from the material, aux property, BOM and MTO fields.
                // GetMatchSupplyByDemandRow compares it with each demand row's DemandPlanKey.
                foreach (var kv in supplyPlanKeyDict)
                {
                    kv.Key["SupplyPlanKey"] = kv.Value;
                }
            }
            return retSupplyDataView;
        }

        /// <summary>
        /// Turns the supply section of one calculation result into supply rows with nothing
        /// allocated. It then appends linked supplies missing from the result and sorts the rows by
        /// form id, then supply date.
        /// </summary>
        private List<BottomSubEntity> ConvertWillInBillToSupplyRows(DynamicObject mrpCalBill)
        {
            List<BottomSubEntity> ret = new List<BottomSubEntity>();
            if (mrpCalBill == null)
            {
                return ret;
            }
            MrpCalcBillView bill = new MrpCalcBillView(mrpCalBill);
            //需求关系暂时不用处理：获取的不需要过滤
            List<MrpCalcBillView.SupplyData> supplyRows = bill.SupplyDataList.Select(c => c).ToList();
            foreach (var item in supplyRows)
            {
                var supplyRowView = CreateSupplyDataRow(item);
                supplyRowView.BaseSupplyQty = item.BaseSupplyQty;
                // A pool row starts with nothing allocated. Allocations live only on the clones
                // placed under each demand row.
                supplyRowView.BaseActSupplyQty = 0;
                supplyRowView.BaseOriSupplyQty = 0;
                // The total is the result's total quantity minus Qty. Example: a total of 500 with
                // Qty 100 gives 400.
                supplyRowView.BaseSupplyTotalQty = item.BaseTotalQty - item.Qty;//供应单据的总供应量
                ret.Add(supplyRowView);
            }
            // Supplies that have reserve links but are absent from the result are appended, so
            // existing reservations can still be displayed.
            GetLinkSupplyBillWithOutWillIn(ret);
            ret.Sort("SortSupplyFormId ASC,SupplyDate ASC");
            return ret;
        }
        /// <summary>
        /// 更新预留供应单
        /// </summary>
        /// <param name="lstNewWillInBill"></param>
        public void FixWillInBillCache(List<BottomSubEntity> lstNewWillInBill)
        {
            if (ListUtils.IsEmpty(lstNewWillInBill))
            {
                return;
            }
            List<BottomSubEntity> tempWillInDelCache = new List<BottomSubEntity>();
            //需要更新的供应单key集合
            List<string> keyList = lstNewWillInBill.Select(p => string.Format("{0}_{1}_{2}", p.SupplyFormID_Id, p.SupplyInterID, p.SupplyEntryId)).ToList();
            string willInItemKey;
            foreach (BottomSubEntity willInItem in WillInBillDataCache)
            {
                willInItemKey = string.Format("{0}_{1}_{2}", willInItem.SupplyFormID_Id, willInItem.SupplyInterID, willInItem.SupplyEntryId);
                if (keyList.Contains(willInItemKey))
                {
                    tempWillInDelCache.Add(willInItem);
                }
            }
            //移除原供应单
            foreach (BottomSubEntity willInItem in tempWillInDelCache)
            {
                WillInBillDataCache.Remove(willInItem);
            }
            //添加最新的供应单
            foreach (BottomSubEntity willInItem in lstNewWillInBill)
            {
                WillInBillDataCache.Add(willInItem);
            }
            //重新排序
            WillInBillDataCache.Sort("SortSupplyFormId ASC,SupplyDate ASC");
            SetWillInBillDataCache(WillInBillDataCache);
        }
        #region 纠偏处理
        /// <summary>
        /// 按纠偏处理获取未生成供需关系的供应单据，已经在存在的供应单据上记录了预留关系，则不需要记录
        /// </summary>
        /// <param name="allWillInBills"></param>
        private void GetLinkSupplyBillWithOutWillIn(List<BottomSubEntity> allWillInBills)
        {
            // Flattens every entry of every cached reserve link. Each entry gives one supply
            // identity that carries its entity key.
            var lstReserveLinkEntry = reserveLinkCache.SelectMany(p => p.EntityList, (p, c) => c).ToList();
            List<OriBillInfo> lstWillInSupplyInfo = lstReserveLinkEntry.Select(c => new OriBillInfo(c.SupplyFormID_Id, c.SupplyInterID, c.SupplyEntryID, c.SupplyEntityKey)).ToList();
            List<OriBillInfo> allWillInInfo = allWillInBills.Select(P => new OriBillInfo(P.SupplyFormID_Id, P.SupplyInterID, P.SupplyEntryId)).ToList();
            // Linked supplies already present in the fetched list are found by the form, inner and
            // entry triple and removed. What remains are supplies that are linked but not offered.
            var joinResult = lstWillInSupplyInfo.Join(allWillInInfo, p => new { p.FormID, p.InterID, p.EntryID }, c => new { c.FormID, c.InterID, c.EntryID }, (p, c) => p).Distinct().ToList();
            //可预留供应单据中移除已经包含的预留关系
            lstWillInSupplyInfo = lstWillInSupplyInfo.Except(joinResult).ToList();

            // When every linked supply is already in the list, nothing more is loaded.
            if (ListUtils.IsEmpty(lstWillInSupplyInfo))
            {
                return;
            }

            TimeServiceHelper.GetSystemDateTime(this.View.Context);
            //获取供应单据对应主记录
            GetSupplyBillInfoByMrpMapInfo(lstWillInSupplyInfo);

            //按照对应的供需关系对需要预留的单据进行分组求和
            IEnumerable <BillInfoToOtherPopertyStruct> QtyGrouped =
                lstReserveLinkEntry.GroupBy(p => new BillInfoStruct { SrcFormID_Id= p.SupplyFormID_Id, SrcInterID = p.SupplyInterID, SrcEntryId = p.SupplyEntryID }
                ).Select(g
                    => new BillInfoToOtherPopertyStruct()
                    {
                        billInfoStruct = g.Key,
                        billInfoStructQty = g.Sum(a => a.BaseSupplyQty)
                    });
            Dictionary<BillInfoStruct, BillInfoToOtherPopertyStruct> dictBillOtherProperty = QtyGrouped.ToDictionary(k => k.billInfoStruct);
            foreach (var itemBillInfo in lstWillInSupplyInfo)
            {
                DynamicObject supplyBillData = null;
                supplyBillDataCache.TryGetValue(itemBillInfo.GetPkKey(), out supplyBillData);
                // Supplies whose bill row could not be read are left out.
                if (supplyBillData == null)
                {
                    continue;
                }
                Decimal entryReservedQty = 0M;
                if(dictBillOtherProperty.TryGetValue(new BillInfoStruct()
                {
                    SrcFormID_Id = itemBillInfo.FormID,
                    SrcInterID = itemBillInfo.InterID,
                    SrcEntryId = itemBillInfo.EntryID
                }, out var listSameBill))
                {
                    entryReservedQty = listSameBill.billInfoStructQty;//此处进行供应单供应行总和
                }
                var supplyEntityData = new DynamicObject(GetSupplyEntity.DynamicObjectType);
                var supplyRowView = new BottomSubEntity(supplyEntityData);
                supplyRowView.SupplyOrgID_Id = DataEntityExtend.GetDynamicObjectItemValue<long>(supplyBillData, "SupplyOrgId_Id", 0);
                supplyRowView.SupplyFormID_Id = OtherExtend.StringNullTrim(DataEntityExtend.GetDynamicObjectItemValue(supplyBillData, "RelationFormId_Id", ""));
                supplyRowView.SupplyInterID = OtherExtend.StringNullTrim(DataEntityExtend.GetDynamicObjectItemValue(supplyBillData, "RelationInterId", ""));
                supplyRowView.SupplyEntryId = OtherExtend.StringNullTrim(DataEntityExtend.GetDynamicObjectItemValue(supplyBillData, "RelationEntryId", ""));
                supplyRowView.SupplyBillNO = DataEntityExtend.GetDynamicObjectItemValue<string>(supplyBillData, "RelationBillNo", "");
                supplyRowView.SupplySeqNO = DataEntityExtend.GetDynamicObjectItemValue<long>(supplyBillData, "RelationEntrySeq", 0);
                supplyRowView.SupplyMaterialID_Id = DataEntityExtend.GetDynamicObjectItemValue<long>(supplyBillData, "MaterialId_Id", 0);
                supplyRowView.BaseSupplyUnitID_Id = DataEntityExtend.GetDynamicObjectItemValue<long>(supplyBillData, "BaseUnitID_Id", 0);
                supplyRowView.BaseSupplyQty = DataEntityExtend.GetDynamicObjectItemValue<decimal>(supplyBillData, "BaseSupplyQty", 0);
                supplyRowView.BaseActSupplyQty = 0;
                supplyRowView.BaseOriSupplyQty = 0;
                supplyRowView.SupplyDate = (DateTime?)supplyBillData["SupplyDate"];
                supplyRowView.SupplyStockID_Id = DataEntityExtend.GetDynamicObjectItemValue<long>(supplyBillData, "StockId_Id", 0);
                supplyRowView.SupplyStockLocID_Id = DataEntityExtend.GetDynamicObjectItemValue<long>(supplyBillData, "StockLocId", 0);
                supplyRowView.SupplyBomID_Id = DataEntityExtend.GetDynamicObjectItemValue<long>(supplyBillData, "BomId_Id", 0);
                supplyRowView.SupplyLot_Id = DataEntityExtend.GetDynamicObjectItemValue<long>(supplyBillData, "Lot_Id", 0);
                supplyRowView.SupplyLot_Text = DataEntityExtend.GetDynamicObjectItemValue<string>(supplyBillData, "Lot_Text", "");
                supplyRowView.SupplyAuxproID_Id = DataEntityExtend.GetDynamicObjectItemValue<long>(supplyBillData, "AuxPropId_Id", 0);
                supplyRowView.LessReserveQty = 0M;
                supplyRowView.BaseSupplyTotalQty = 0;
                supplyRowView.SupplyMtoNO = DataEntityExtend.GetDynamicObjectItemValue<string>(supplyBillData, "MtoNo", "");
                supplyRowView.ReserveEntryId = "";
                supplyRowView.SortSupplyFormId = supplyRowView.SupplyFormID_Id;
                if (!string.IsNullOrWhiteSpace(supplyRowView.SupplyBillNO) && supplyRowView.SupplySeqNO > 0)
                {
                    supplyRowView.SupplyBillNO = supplyRowView.SupplyBillNO + "/" + supplyRowView.SupplySeqNO.ToString();
                }
                if (StringUtils.EqualsIgnoreCase(supplyRowView.SupplyFormID_Id,"STK_Inventory"))
                {
                    //即时库存，供应日期需要赋当前时间
                    supplyRowView.SupplyDate = sysDatime;
                }
                // The offer is the bill's supply quantity minus everything already linked, clamped
                // at 0. Example: 80 with 50 linked gives 30, and 80 with 90 linked gives 0.
                // SetSupplyByLinks later adds back the share linked to the shown demand.
                supplyRowView.BaseSupplyQty = supplyRowView.BaseSupplyQty - entryReservedQty;
                if (supplyRowView.BaseSupplyQty <= 0)
                {
                    supplyRowView.BaseSupplyQty = 0;
                }
                //缓存库存组织和供应组织
                string key = string.Format("{0}#{1}#{2}", supplyRowView.SupplyFormID_Id, supplyRowView.SupplyInterID, supplyRowView.SupplyEntryId);
                // The in-stock org and supply org are stored under a '#' key for the organization
                // match in GetMatchSupplyByDemandRow.
                supplyStockOrgCache[key] = new KeyValuePair<long, long>(DataEntityExtend.GetDynamicObjectItemValue(supplyBillData, "InStockOrgId", 0L), DataEntityExtend.GetDynamicValue(supplyBillData, "SupplyOrgId_Id", 0L));
                //最终放入供应缓存
                allWillInBills.Add(supplyRowView);
            }
        }
        #endregion
        /// <summary>
        /// Builds one supply row with nothing allocated from a calculation supply entry. It also
        /// records the entry's in-stock and supply org pair under a '#' key for organization
        /// matching.
        /// </summary>
        private BottomSubEntity CreateSupplyDataRow(MrpCalcBillView.SupplyData supplyDataView)
        {
            var supplyEntityData = new DynamicObject(GetSupplyEntity.DynamicObjectType);
            var supplyRowView = new BottomSubEntity(supplyEntityData);
            // The row's org is the in-stock org when positive, otherwise the supply org. Example:
            // 0 and 7 give 7.
            supplyRowView.SupplyOrgID_Id = supplyDataView.InStockOrgId > 0 ? supplyDataView.InStockOrgId : supplyDataView.SupplyOrgId_Id;
            supplyRowView.SupplyFormID_Id = OtherExtend.StringNullTrim(supplyDataView.RelationFormId_Id);
            supplyRowView.SupplyInterID = OtherExtend.StringNullTrim(supplyDataView.RelationInterId);
            supplyRowView.SupplyEntryId = OtherExtend.StringNullTrim(supplyDataView.RelationEntryId);
            string key = string.Format("{0}#{1}#{2}", supplyRowView.SupplyFormID_Id, supplyRowView.SupplyInterID, supplyRowView.SupplyEntryId);
            supplyStockOrgCache[key] = new KeyValuePair<long, long>(supplyDataView.InStockOrgId, supplyDataView.SupplyOrgId_Id);
            supplyRowView.SupplyBillNO = supplyDataView.RelationBillNo;
            supplyRowView.SupplySeqNO = supplyDataView.RelationEntrySeq;
            supplyRowView.SupplyMaterialID_Id = supplyDataView.MaterialId_Id;
            supplyRowView.BaseSupplyUnitID_Id = supplyDataView.BaseUnitID_Id;
            supplyRowView.BaseSupplyQty = supplyDataView.BaseSupplyQty;
            supplyRowView.BaseActSupplyQty = 0;
            supplyRowView.BaseOriSupplyQty = 0;
            supplyRowView.SupplyDate = supplyDataView.SupplyDate;
            supplyRowView.SupplyStockID_Id = supplyDataView.StockId_Id;
            supplyRowView.SupplyStockLocID_Id = supplyDataView.StockLocId_Id;
            supplyRowView.SupplyBomID_Id = supplyDataView.BomId_Id;
            supplyRowView.SupplyLot_Id = supplyDataView.Lot_Id;
            supplyRowView.SupplyLot_Text = supplyDataView.Lot_Text;
            supplyRowView.SupplyAuxproID_Id = supplyDataView.AuxPropId_Id;
            supplyRowView.LessReserveQty = 0M;
            supplyRowView.BaseSupplyTotalQty = 0;
            supplyRowView.SupplyMtoNO = supplyDataView.MtoNo;
            supplyRowView.ReserveEntryId = "";
            supplyRowView.SortSupplyFormId = supplyRowView.SupplyFormID_Id;
            // The bill number is shown as number/sequence when both are present. Example: a bill
            // with sequence 3 gets "/3" appended.
            if (!string.IsNullOrWhiteSpace(supplyRowView.SupplyBillNO) && supplyRowView.SupplySeqNO > 0)
            {
                supplyRowView.SupplyBillNO = supplyRowView.SupplyBillNO + "/" + supplyRowView.SupplySeqNO.ToString();
            }
            if (StringUtils.EqualsIgnoreCase(supplyRowView.SupplyFormID_Id, "STK_Inventory"))
            {
                //即时库存，供应日期需要赋当前时间
                supplyRowView.SupplyDate = sysDatime;
            }
            return supplyRowView;
        }

        /// <summary>
        /// 获取联查的预留数据
        /// </summary>
        /// <param name="lstDemandInfo"></param>
        /// <returns></returns>
        private List<ReserveLinkView> GetReserveLink(List<OriBillInfo> lstDemandInfo)
        {
            List<ReserveLinkView> ret = new List<ReserveLinkView>();
            //更新需求对应的供应单据缓存
            DynamicObject[] dataObjects = ReserveLinkServiceHelper.GetAllRelationLink(this.View.Context, lstDemandInfo);
            foreach (DynamicObject item in dataObjects)
            {
                ret.Add(new ReserveLinkView(item));
            }
            return ret;
        }

        #endregion

        #region 获取树形结构的数据

        /// <summary>
        /// 根据操作单据层级结构形成树
        /// </summary>
        private void FillTreeFactoryMethod()
        {
            // Nothing is built without operated bills. The PPBOM flag set in InitViewData selects
            // the builder.
            if (reserveOption.OperationBillInfo.Count <= 0)
            {
                return;
            }
            if (IsPPbom)
            {
                FillTreeByPPBom(reserveOption.OperationBillInfo);
            }
            else
            {
                FillTreeByBom(this.OPerationData);
            }
            this.View.UpdateView("FBomEntity");
        }

        /// <summary>
        /// 根据PPBom形成树结构
        /// </summary>
        private void FillTreeByPPBom(List<OriBillInfo> lstPPbom)
        {
            string formId = reserveOption.OperationBillBusinessInfo.GetForm().Id;
            var bomTreeData = this.Model.GetEntityDataObject(GetBomTreeEntity);
            bomTreeData.Clear();
            DynamicObject[] entityData;
            // When the operated form is itself an order form in ppbomFormIds, each operated row
            // becomes a level-0 node. Its PPBOM entries from GetPPBomData become level-1 children.
            if (ppbomFormIds.Keys.Contains(formId))
            {
                //生产订单，针对生产订单的行构建树
                entityData = GetPPBomData(formId, reserveOption.OperationBillInfo);
                GetMaterialAndOrg(entityData);
                foreach (DynamicObject data in this.OPerationData)
                {
                    CreateTreeDataByParentRow(bomTreeData, data, entityData);
                }

            }
            else
            {
                string formKey = string.Empty;
                if (StringUtils.EqualsIgnoreCase(formId, "PRD_PPBOM"))
                {
                    formKey = "FTreeEntity";
                }
                else
                {
                    formKey = "FTreeEntity";
                }
                // Otherwise the operated rows are PPBOM entries. Their distinct parent order
                // entries are read into billDataCache and become the level-0 nodes, and the PPBOM
                // entries under those parents are loaded as children.
                var lstParentBillInfo = OPerationData.Select(p => new OriBillInfo(DataEntityExtend.GetDynamicObjectItemValue<string>(p, "ParentFormId_Id", ""), DataEntityExtend.GetDynamicObjectItemValue<string>(p, "ParentInterId", ""), DataEntityExtend.GetDynamicObjectItemValue<string>(p, "ParentEntryId", ""))).ToList();
                lstParentBillInfo = lstParentBillInfo.Distinct(new OriBillCompare()).ToList();
                GetBillInfoByMrpMapInfo(lstParentBillInfo, formKey);
                entityData = GetPPBomData(formId, lstParentBillInfo);
                GetMaterialAndOrg(entityData);
                List<DynamicObject> lstMoData = new List<DynamicObject>();
                lstParentBillInfo.ForEach(p =>
                {
                    if (billDataCache.Keys.Contains(p.GetPkKey()))
                    {
                        lstMoData.Add(billDataCache[p.GetPkKey()]);
                    }
                });
                foreach (DynamicObject data in lstMoData)
                {
                    CreateTreeDataByParentRow(bomTreeData, data, entityData);
                }
            }
            //批量加载关联属性
            Kingdee.BOS.ServiceHelper.DBServiceHelper.LoadReferenceObject(this.View.Context, bomTreeData.ToArray(), this.GetBomTreeEntity.DynamicObjectType);
            string materialType;
            int bBomLevel;
            DynamicObject realMaterial;
            string materialName;
            string srcFormId;
            string srcInterid;
            string srcEntryid;
            OriBillInfo oriBill;
            DynamicObject oriBillData;
            string billNo;
            string seq;
            foreach (var row in bomTreeData)
            {
                realMaterial = DataEntityExtend.GetDynamicObjectItemValue<DynamicObject>(row, "BMaterialId", null);
                // materialType is read from BRowId, so view data is cached under the node's row
                // id, as in FillTreeByBom.
                materialType = DataEntityExtend.GetDynamicObjectItemValue<string>(row, "BRowId", "");
                bBomLevel = DataEntityExtend.GetDynamicObjectItemValue<int>(row, "BBomLevel", 0);
                // View data for every node is built up front. For level-0 PPBOM rows
                // CreateDemandData returns null, and BuildNoteData stores nothing for them.
                var demandData = CreateDemandData(row);
                //创建对应的需求界面数据
                BuildNoteData(materialType, demandData);
                if (realMaterial != null)
                {
                    materialName = string.Empty;
                    materialName = (realMaterial["Name"]).ToString();
                    // Only top-level nodes get the bill number and sequence appended to the
                    // material name, for example "Name(B001/1)".
                    if (bBomLevel == 0)
                    {
                        srcFormId = DataEntityExtend.GetDynamicObjectItemValue<string>(row, "SrcFormId_Id", "");
                        srcInterid = DataEntityExtend.GetDynamicObjectItemValue<string>(row, "SrcInterId", "");
                        srcEntryid = DataEntityExtend.GetDynamicObjectItemValue<string>(row, "SrcEntryId", "");
                        oriBill = new OriBillInfo(srcFormId, srcInterid, srcEntryid);
                        oriBillData = GetBillDataFromCache(oriBill);
                        billNo = DataEntityExtend.GetDynamicObjectItemValue<string>(oriBillData, "RelationBillNo", "");
                        seq = DataEntityExtend.GetDynamicObjectItemValue<string>(oriBillData, "RelationEntrySeq", "");
                        if (!string.IsNullOrWhiteSpace(billNo))
                        {
                            materialName = materialName + "(" + billNo + "/" + seq + ")";
                        }
                    }
                    row["BShowText"] = materialName;
                }
            }
        }

        /// <summary>
        /// 根据BOM形成树形结构
        /// </summary>
        private void FillTreeByBom(List<DynamicObject> lstBillInfo)
        {
            if (ListUtils.IsEmpty(lstBillInfo)) { return; }
            //单据是BOM即物料清单
            //计划订单，采购申请，采购订单，即时库存，预售出库单，没有选出BOM上
            var bomTreeData = this.Model.GetEntityDataObject(GetBomTreeEntity);
            bomTreeData.Clear();
            // Takes the material list, the demand org list and the demand-to-supply org map from
            // the operated rows.
            GetMaterialAndOrg(lstBillInfo);
            //直接下推出来的没有BOM结构，第一层和传出来的单据是一样的
            foreach (DynamicObject bill in lstBillInfo)
            {
                //一个联查行形成一个节点行
                string nodeRowId = SequentialGuid.NewGuid().ToString();
                // Every node is level 0 with no parent, so for this tree IsAnotherTree compares
                // source bill triples.
                DynamicObject rowData = this.CreateTreeRow(bill, nodeRowId, "", 0);
                bomTreeData.Add(rowData);
            }
            //批量加载关联属性
            Kingdee.BOS.ServiceHelper.DBServiceHelper.LoadReferenceObject(this.View.Context, bomTreeData.ToArray(), this.GetBomTreeEntity.DynamicObjectType);
            DynamicObject materialData;
            string materialName;
            int bBomLevel;
            string rowId;
            DynamicObject demandData;
            string srcFormId;
            string srcInterid;
            string srcEntryid;
            OriBillInfo srcBill;
            DynamicObject srcBillData;
            string srcBillNo;
            string srcSeq;
            foreach (var row in bomTreeData)
            {
                materialData = DataEntityExtend.GetDynamicObjectItemValue<DynamicObject>(row, "BMaterialId", null);
                rowId = DataEntityExtend.GetDynamicObjectItemValue<string>(row, "BRowId", "");
                bBomLevel = DataEntityExtend.GetDynamicObjectItemValue<int>(row, "BBomLevel", 0);
                // As in FillTreeByPPBom, each node's view data is built right away. There is no
                // level-0 exception here, so every row with matching reserve links gets data.
                demandData = CreateDemandData(row);
                //创建对应的需求界面数据
                BuildNoteData(rowId, demandData);
                if (materialData != null)
                {
                    materialName = string.Empty;
                    materialName = (materialData["Name"]).ToString();
                    //只有第一层的单据加上单据号
                    if (bBomLevel == 0)
                    {
                        srcFormId = DataEntityExtend.GetDynamicObjectItemValue<string>(row, "SrcFormId_Id", "");
                        srcInterid = DataEntityExtend.GetDynamicObjectItemValue<string>(row, "SrcInterId", "");
                        srcEntryid = DataEntityExtend.GetDynamicObjectItemValue<string>(row, "SrcEntryId", "");
                        srcBill = new OriBillInfo(srcFormId, srcInterid, srcEntryid);
                        srcBillData = GetBillDataFromCache(srcBill);
                        srcBillNo = DataEntityExtend.GetDynamicObjectItemValue<string>(srcBillData, "RelationBillNo", "");
                        srcSeq = DataEntityExtend.GetDynamicObjectItemValue<string>(srcBillData, "RelationEntrySeq", "");
                        if (!string.IsNullOrWhiteSpace(srcBillNo))
                        {
                            materialName = materialName + "(" + srcBillNo + "/" + srcSeq + ")";
                        }
                    }
                    row["BShowText"] = materialName;
                }
            }
        }

        /// <summary>
        /// 创建树形结构的数据
        /// </summary>
        /// <param name="bomTreeData"></param>
        /// <param name="parentData"></param>
        /// <param name="childData"></param>
        private void CreateTreeDataByParentRow(DynamicObjectCollection bomTreeData, DynamicObject parentData, IEnumerable<DynamicObject> childData)
        {
            // Children are the entries whose parent form, inner and entry ids equal the parent's
            // relation ids, excluding ReserveType "2". A missing ReserveType defaults to "2" and
            // is excluded as well.
            var childRow = childData.Where(p => DataEntityExtend.GetDynamicObjectItemValue<string>(p, "ParentFormId_Id", "") == DataEntityExtend.GetDynamicObjectItemValue<string>(parentData, "RelationFormId_Id", "")
            && DataEntityExtend.GetDynamicObjectItemValue<string>(p, "ParentInterId", "") == DataEntityExtend.GetDynamicObjectItemValue<string>(parentData, "RelationInterId", "")
            && DataEntityExtend.GetDynamicObjectItemValue<string>(p, "ParentEntryId", "") == DataEntityExtend.GetDynamicObjectItemValue<string>(parentData, "RelationEntryId", "")
            && DataEntityExtend.GetDynamicObjectItemValue<string>(p, "ReserveType", "2") != "2").ToList();
            // The parent is added at level 0 with a new sequential GUID, and each child at level 1
            // pointing to that id. The parent is added even when it has no children.
            string parentRowId = SequentialGuid.NewGuid().ToString();
            DynamicObject parentRow = CreateTreeRow(parentData, parentRowId, "", 0);
            bomTreeData.Add(parentRow);
            foreach (DynamicObject data in childRow)
            {
                string childRowId = SequentialGuid.NewGuid().ToString();
                DynamicObject childRowObj = CreateTreeRow(data, childRowId, parentRowId, 1);
                bomTreeData.Add(childRowObj);
            }
        }

        /// <summary>
        /// 创建树的一行
        /// </summary>
        /// <param name="rowID"></param>
        /// <returns></returns>
        private DynamicObject CreateTreeRow(DynamicObject bomChildRow, string rowId, string parentRowId, int level = 0)
        {
            //TreeBomId_Id,BRowId,BParentRowId,BMaterialId_Id,SrcFormId_Id,SrcIntrerId,SrcEntryId,ReplaceGroup,MulReplace,SubRowId
            var ret = new DynamicObject(this.GetBomTreeEntity.DynamicObjectType);
            ret["BParentRowId"] = parentRowId;
            ret["BRowId"] = rowId;
            ret["TreeBomId_Id"] = DataEntityExtend.GetDynamicObjectItemValue(bomChildRow, "BomId_Id", 0L);
            ret["BMaterialId_Id"] = DataEntityExtend.GetDynamicObjectItemValue(bomChildRow, "MaterialId_Id", 0L);
            ret["BBomLevel"] = level;
            ret["SrcFormId_Id"] = DataEntityExtend.GetDynamicObjectItemValue<string>(bomChildRow, "RelationFormId_Id", "");
            // Inner and entry ids are read as longs and stored as text. An entry id of 0 is stored
            // as empty text.
            ret["SrcInterId"] = DataEntityExtend.GetDynamicObjectItemValue(bomChildRow, "RelationInterId", 0L).ToString();
            ret["SrcEntryId"] = DataEntityExtend.GetDynamicObjectItemValue(bomChildRow, "RelationEntryId", 0L).ToString();
            if (ret["SrcEntryId"].ToString() == "0")
            {
                ret["SrcEntryId"] = "";
            }
            ret["MaterialType"] = DataEntityExtend.GetDynamicObjectItemValue<string>(bomChildRow, "MaterialType", "1");
            ret["ReplaceGroup"] = DataEntityExtend.GetDynamicObjectItemValue(bomChildRow, "ReplaceGroup", 0L);
            ret["MulReplace"] = false;
            // SubRowId copies the node's own row id, and MulReplace is always false for these
            // rows.
            ret["SubRowId"] = ret["BRowId"];
            // The node's org is the source row's supply org, or 0 when absent.
            ret["BOrgId_Id"] = DataEntityExtend.GetDynamicObjectItemValue(bomChildRow, "SupplyOrgId_Id", 0L);
            return ret;
        }
        /// <summary>
        /// 构建编辑界面的数据
        /// </summary>
        /// <param name="noteId"></param>
        /// <param name="demandData"></param>
        private void BuildNoteData(string noteId, DynamicObject demandData)
        {
            // A null demand object leaves any existing entry for the node in place. Otherwise the
            // node's entry is replaced.
            if (demandData == null)
            {
                return;
            }
            //更新界面数据集合
            this.reserveViewDataSet[noteId] = demandData;
        }
        #endregion

        #region 对缓存进行存取
        /// <summary>
        /// 获取指定节点行的编辑数据
        /// </summary>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        private DynamicObject GetViewDataFromDic(string nodeId)
        {
            DynamicObject ret = null;
            // A missing node id gives null, which SetDemandEntryDataByTreeRow treats as a node not
            // yet built.
            if (reserveViewDataSet.Keys.Contains(nodeId))
            {
                ret = reserveViewDataSet[nodeId];
            }
            return ret;
        }

        /// <summary>
        /// 将当前界面数据保存到缓存中
        /// </summary>
        /// <param name="nodeId"></param>
        private void SetViewDataToDic(string nodeId)
        {
            // Blank ids are ignored, so nothing is cached before a node has been shown.
            if (string.IsNullOrWhiteSpace(nodeId))
            {
                return;
            }
            DynamicObject nodeData = null;
            reserveViewDataSet.TryGetValue(nodeId, out nodeData);
            if (nodeData == null)
            {
                // A node without an entry gets a new object of the form's type, whose TopEntity
                // collection is filled below.
                nodeData = new DynamicObject(View.BusinessInfo.GetDynamicObjectType());
            }
            var entryData = nodeData["TopEntity"] as DynamicObjectCollection;
            // The entry's previous rows are dropped and the grid's current demand rows added, so
            // the entry mirrors what the user sees.
            entryData.Clear();
            var lstNewData = this.View.Model.GetEntityDataObject(GetDemandEntity).ToList();
            lstNewData.ForEach(p => entryData.Add(p));
            reserveViewDataSet[nodeId] = nodeData;
        }
        #endregion

        #region 生成需求数据
        /// <summary>
        /// 生成需求数据
        /// </summary>
        /// <param name="treeRowData"></param>
        private DynamicObject CreateDemandData(DynamicObject treeRowData)
        {
            ReserveEditView tempateData = null;
            BomEntity bomTreeRow = new BomEntity(treeRowData);
            OriBillInfo drepresentativeBill = new OriBillInfo(bomTreeRow.SrcFormId_Id, bomTreeRow.SrcInterId, bomTreeRow.SrcEntryId);
            //获取树对应的预留关系
            var matchReserveLink = GetMatchReserveLink(drepresentativeBill);
            if (ListUtils.IsEmpty(matchReserveLink))
            {
                return null;
            }
            if (IsPPbom)
            {
                // In a PPBOM tree only child nodes get demand rows, built from the PPBOM entry's
                // bill data. The top order node returns null and cannot be edited.
                if (bomTreeRow.BBomLevel != 0)
                {
                    //MO/PPBom
                    //Demand针对生产订单，SupplyId是BOM，单行生成
                    var poData = GetBillDataFromCache(drepresentativeBill);
                    tempateData = GetDemandTemplateData(poData, matchReserveLink, bomTreeRow);
                }
                else
                {
                    //不给界面展示关系。树的第一行不可再次预留不可编辑
                    return null;
                }
            }
            else
            {
                //针对非MO的其他单据
                var listBillInfo = GetBillDataFromCache(drepresentativeBill);
                tempateData = GetDemandTemplateData(listBillInfo, matchReserveLink, bomTreeRow);
            }
            //批量填充包含计划维度的字符串
            Dictionary<DynamicObject, string> demaidPlanKeyDict = MFGServiceHelper.GetPlanDimensionString(this.View.Context, "MaterialID", "AuxPropID", "BomId", "MtoNO", tempateData.TopEntityList.Select(p => p.DataEntity).ToList());
            foreach (var kv in demaidPlanKeyDict)
            {
                kv.Key["DemandPlanKey"] = kv.Value;
            }
            return tempateData.DataEntity;
        }

        /// <summary>
        /// 获取需求数据体
        /// </summary>
        /// <param name="listDemandData"></param>
        /// <param name="listSupplyData"></param>
        /// <param name="filterBomTreeRow"></param>
        /// <returns></returns>
        protected ReserveEditView GetDemandTemplateData(DynamicObject demandData, List<ReserveLinkView> links, BomEntity bomTreeRow)
        {
            var entityDataObj = new DynamicObject(this.View.BillBusinessInfo.GetDynamicObjectType());
            ReserveEditView entityTemplateData = new ReserveEditView(entityDataObj);
            // One demand row is created per reserve link, so a bill entry with three links gives
            // three rows that share the same source bill data.
            foreach (ReserveLinkView link in links)
            {
                var demandData_temp = new DynamicObject(GetDemandEntity.DynamicObjectType);
                TopEntity demandView = new TopEntity(demandData_temp);
                demandView.ParentFormId_Id = "";
                demandView.ParentInterId = "";
                demandView.ParentEntryId = "";
                demandView.ParentBillNo = "";
                SetDemandFieldInfo(demandView, demandData, link);
                // The bill number becomes number/sequence when both are set.
                if (!string.IsNullOrWhiteSpace(demandView.DemandBillNO) && demandView.DemandSeqNO > 0)
                {
                    demandView.DemandBillNO = demandView.DemandBillNO + "/" + demandView.DemandSeqNO.ToString();
                }
                entityTemplateData.TopEntityList.Add(demandView);
            }
            //获取物料和物料基础资料
            Kingdee.BOS.ServiceHelper.DBServiceHelper.LoadReferenceObject(this.Context, entityTemplateData.TopEntityList.Select(p => p.DataEntity).ToArray(), this.GetDemandEntity.DynamicObjectType);
            return entityTemplateData;
        }

        /// <summary>
        /// 设置那些固定字段的信息
        /// </summary>
        /// <param name="demandIniData"></param>
        /// <param name="iniData"></param>
        private void SetDemandFieldInfo(TopEntity demandView, DynamicObject sourceRowData, ReserveLinkView link)
        {
            // Ids, dates, quantities and BOM factors come from the link. Bill number, sequence,
            // MTO number, BOM, aux property and supply org come from the source bill row.
            demandView.DemandFormID_Id = link.DemandFormID_Id;
            demandView.DemandInterID = link.DemandInterID;
            demandView.DemandEntryID = link.DemandEntryID;
            demandView.DemandBillNO = DataEntityExtend.GetDynamicObjectItemValue<string>(sourceRowData, "RelationBillNo", "");
            demandView.DemandSeqNO = DataEntityExtend.GetDynamicObjectItemValue<long>(sourceRowData, "RelationEntrySeq", 0);
            demandView.SrcDemandFormId_Id = link.SrcFormID_Id;
            demandView.SrcDemandInterId = link.SrcInterID;
            demandView.SrcDemandEntryId = link.SrcEntryID;
            demandView.SrcDemandBillNo = link.DemandBillNO;
            demandView.ParentFormId_Id = link.ParentFormID_Id;
            demandView.ParentInterId = link.ParentInterID;
            demandView.ParentEntryId = link.ParentEntryID;
            demandView.ParentBillNo = link.ParentBillNO;
            demandView.DemandOrgID_Id = link.DemandOrgID_Id;
            demandView.DemandDate = link.DemandDate;
            demandView.MaterialID_Id = link.Material_Id;
            demandView.MtoNO = DataEntityExtend.GetDynamicObjectItemValue<string>(sourceRowData, "MtoNo", "");
            demandView.BomId_Id = DataEntityExtend.GetDynamicObjectItemValue<long>(sourceRowData, "BomId_Id", 0);
            demandView.AuxPropID_Id = DataEntityExtend.GetDynamicObjectItemValue<long>(sourceRowData, "AuxPropId_Id", 0);
            demandView.BaseUnitID_Id = link.BaseDemandUnitId_Id;
            demandView.BaseQty = link.BaseDemandQty;
            // The reserved quantity starts at 0. It is recomputed from ticked supplies in
            // SetSupplyByDemandRow.
            demandView.BaseReservedQty = 0M;
            demandView.BomEntryId = link.BomEntryId;
            demandView.BaseNumerator = link.BaseNumerator;
            demandView.BaseDenominator = link.BaseDenominator;
            demandView.SupplyRate = link.SupRate;
            demandView.BaseFixScrapQty = link.BaseFixScrapQty;
            demandView.DosageType = link.DosageType;
            demandView.ScrapRate = link.ScrapRate;
            // ReserveId is the link id as text. SetSupplyByLinks uses it to find this link again.
            demandView.ReserveId = link.Id.ToString();
            demandView.DSupplyOrgId = DataEntityExtend.GetDynamicObjectItemValue<long>(sourceRowData, "SupplyOrgId_Id", 0);
        }

        #endregion



        /// <summary>
        /// 根据界面需求行数据匹配出对应供应行数据
        /// </summary>
        /// <param name="demandRowView"></param>
        /// <returns></returns>
        private List<BottomSubEntity> GetMatchSupplyByDemandRow(TopEntity demandRowView)
        {
            List<BottomSubEntity> ret = new List<BottomSubEntity>();
            //获取和需求组织相同的库存组织
            long demandStockOrgId = 0L;
            long demandOrgId = 0L;
            // The demand bill's stock org and demand org are read from billDataCache, which loads
            // the bill on a miss. Without a demand form id both stay 0.
            if (!string.IsNullOrWhiteSpace(demandRowView.DemandFormID_Id))
            {
                OriBillInfo orgBill = new OriBillInfo(demandRowView.DemandFormID_Id, demandRowView.DemandInterID, demandRowView.DemandEntryID);
                var billData = GetBillDataFromCache(orgBill);
                demandStockOrgId = DataEntityExtend.GetDynamicValue<long>(billData, "InstockOrgId_Id", 0);
                demandOrgId = DataEntityExtend.GetDynamicValue<long>(billData, "DemandOrgId_Id", 0);
            }
            // There are four cases, depending on which of the demand's supply org and stock org
            // are known. Each case first requires SupplyPlanKey to equal DemandPlanKey. The org
            // test uses the supply's cached in-stock org (Key of the '#' entry), and in the first
            // three cases supplies with no cache entry are left out.
            if (demandRowView.DSupplyOrgId > 0 && demandStockOrgId > 0)
            {
                foreach (var willInItem in WillInBillDataCache)
                {
                    if (willInItem.SupplyPlanKey != demandRowView.DemandPlanKey)
                    {
                        continue;
                    }
                    string key = string.Format("{0}#{1}#{2}", willInItem.SupplyFormID_Id, willInItem.SupplyInterID, willInItem.SupplyEntryId);
                    KeyValuePair<long, long> KVDic = new KeyValuePair<long, long>();
                    if (supplyStockOrgCache.TryGetValue(key, out KVDic))
                    {
                        // With both known, the supply's stock org must equal the demand's stock
                        // org, demand org or supply org. Example: demand stock 5, demand org 6 and
                        // supply org 7; a supply stocked in 6 matches, while one stocked in 8 does
                        // not.
                        if (KVDic.Key == demandStockOrgId || KVDic.Key == demandOrgId || KVDic.Key == demandRowView.DSupplyOrgId)
                        {
                            ret.Add(willInItem);
                        }
                    }
                }
            }
            else if (demandRowView.DSupplyOrgId == 0 && demandStockOrgId > 0)
            {
                foreach (var willInItem in WillInBillDataCache)
                {
                    if (willInItem.SupplyPlanKey != demandRowView.DemandPlanKey)
                    {
                        continue;
                    }
                    string key = string.Format("{0}#{1}#{2}", willInItem.SupplyFormID_Id, willInItem.SupplyInterID, willInItem.SupplyEntryId);
                    KeyValuePair<long, long> KVDic = new KeyValuePair<long, long>();
                    if (supplyStockOrgCache.TryGetValue(key, out KVDic))
                    {
                        // With only the stock org known, a supply whose in-stock org equals its
                        // own supply org is also accepted.
                        if (KVDic.Key == demandStockOrgId || KVDic.Key == demandOrgId || KVDic.Key == KVDic.Value)
                        {
                            ret.Add(willInItem);
                        }
                    }
                }
            }
            else if (demandRowView.DSupplyOrgId > 0 && demandStockOrgId == 0)
            {
                foreach (var willInItem in WillInBillDataCache)
                {
                    if (willInItem.SupplyPlanKey != demandRowView.DemandPlanKey)
                    {
                        continue;
                    }
                    string key = string.Format("{0}#{1}#{2}", willInItem.SupplyFormID_Id, willInItem.SupplyInterID, willInItem.SupplyEntryId);
                    KeyValuePair<long, long> KVDic = new KeyValuePair<long, long>();
                    if (supplyStockOrgCache.TryGetValue(key, out KVDic))
                    {
                        // With only the supply org known, the stock org must equal the demand org
                        // or the demand's supply org.
                        if (KVDic.Key == demandOrgId || KVDic.Key == demandRowView.DSupplyOrgId)
                        {
                            ret.Add(willInItem);
                        }
                    }
                }
            }
            else
            {
                //需求关系或需求行组织没取到
                ret = WillInBillDataCache.Where(p => p.SupplyPlanKey == demandRowView.DemandPlanKey).ToList();
            }
            return ret;
        }

        /// <summary>
        /// 创建供应行时计算供应单剩余了多少可用于预留
        /// </summary>
        /// <param name="supplyRow"></param>
        private void UpdateOriSupplyRowQty(BottomSubEntity supplyRow, decimal subQty, bool add)
        {
            // Adjusts the pool entry for the same supply identity, which ReloadOriSupplyQty reads
            // when it recomputes offers. Supplies missing from the pool are ignored.
            string key = string.Format("{0}|{1}|{2}", supplyRow.SupplyFormID_Id, supplyRow.SupplyInterID, supplyRow.SupplyEntryId);
            BottomSubEntity bottomSource;
            if (!dictWillInBillDataCache.TryGetValue(key, out bottomSource))
            {
                return;
            }
            // add gives quantity back to the pool, otherwise quantity is taken. Example: pool 50,
            // take 20 leaves 30, and returning 5 makes 35.
            if (add)
            {
                bottomSource.BaseSupplyQty = bottomSource.BaseSupplyQty + subQty;
            }
            else
            {
                bottomSource.BaseSupplyQty = bottomSource.BaseSupplyQty - subQty;
            }
        }

        /// <summary>
        /// 更新预留数量
        /// </summary>
        /// <param name="demandRow"></param>
        /// <param name="baseQty"></param>
        private void UpdateReserveQty(TopEntity demandDataView)
        {
            // The reserved quantity is the sum of allocations over ticked rows only. An unticked
            // row with an allocation does not count, and no ticked rows give 0.
            var lstChooseSupplyRows = demandDataView.BottomSubEntityList.Where(p => p.choose).ToList();
            if (lstChooseSupplyRows != null)
            {
                demandDataView.BaseReservedQty = lstChooseSupplyRows.Sum(p => p.BaseActSupplyQty);
            }
        }

        /// <summary>
        /// 更新预留数量界面
        /// </summary>
        protected void UpdateQtyView()
        {
            // Refreshes only the quantity cells, row by row, in the demand and supply grids.
            int nDmdRowCount = this.View.Model.GetEntryRowCount(this.GetDemandEntity.Key);
            int nSplyRowCount = this.View.Model.GetEntryRowCount(this.GetSupplyEntity.Key);
            for (int i = 0; i < nDmdRowCount; i++)
            {
                this.View.UpdateView("FBaseQty", i);
                this.View.UpdateView("FBASERESERVEDQTY", i);
            }
            for (int i = 0; i < nSplyRowCount; i++)
            {
                this.View.UpdateView("FBaseSupplyQty", i);
                this.View.UpdateView("FBASEACTSUPPLYQTY", i);
            }
        }

        /// <summary>
        /// 修改分配量时校验是否超出供应量或需求量
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        private bool IsCancelUpateSupplyQty(int rowIndex, object newValue)
        {
            // Returning true cancels the edit. The check runs before the value is stored, so
            // BaseActSupplyQty still holds the old allocation.
            decimal newQty = Convert.ToDecimal(newValue);
            var supplyEntityData = this.View.Model.GetEntityDataObject(GetSupplyEntity);
            DynamicObject supplyData = supplyEntityData[rowIndex];
            BottomSubEntity supplyRow = new BottomSubEntity(supplyData);
            //超出供应数量
            if (supplyRow.BaseSupplyQty < newQty)
            {
                return true;
            }
            decimal oldQty = supplyRow.BaseActSupplyQty;
            // Lowering the allocation is always accepted, and the difference goes back to the
            // pool. Example: 30 lowered to 20 returns 10.
            if (newQty <= oldQty)
            {
                //减少分配量，归还供应单
                decimal backQty = oldQty - newQty;
                UpdateOriSupplyRowQty(supplyRow, backQty, true);
                return false;
            }
            // For an increase, the ticked rows' allocations plus the added amount must not exceed
            // the demand quantity. Example: demand 100, ticked rows holding 70, and one row raised
            // from 10 to 45 adds 35 for 105, so the edit is cancelled.
            decimal addQty = newQty - oldQty;
            decimal totalQty = supplyEntityData.Where(p => DataEntityExtend.GetDynamicObjectItemValue<bool>(p, "choose", false)).ToList()
                .Sum(p => DataEntityExtend.GetDynamicObjectItemValue<decimal>(p, "BaseActSupplyQty", 0M)) + addQty;
            DynamicObject demandData = supplyData.Parent as DynamicObject;
            decimal demandQty = DataEntityExtend.GetDynamicObjectItemValue<decimal>(demandData, "BaseQty", 0M);
            //超出需求数量
            if (demandQty < totalQty)
            {
                return true;
            }
            // An accepted increase is taken from the pool.
            UpdateOriSupplyRowQty(supplyRow, addQty, false);
            return false;
        }

        #region Ppbom

        /// <summary>
        /// Queries PPBOM entries whose parent order entry id is in the given list and caches each
        /// row in billDataCache by its relation key. It returns the rows, or null when the query
        /// returns no collection.
        /// </summary>
        private DynamicObject[] GetPPBomData(string billFormId, List<OriBillInfo> lstParentBillInfo)
        {
            DynamicObject[] dataObjects = null;
            string parentKey = string.Empty;
            BusinessInfo busInfo = null;
            List<string> bizQuery = new List<string>();
            string propEntity = string.Empty;
            string propSrcEntity = string.Empty;
            string materialType = string.Empty;
            // A production order reads PRD_PPBOM, and any other form reads SUB_PPBOM. Both use the
            // FEntity entity and add MaterialType to the mapped fields.
            if (StringUtils.EqualsIgnoreCase(billFormId, "PRD_MO"))
            {
                materialType = "FMaterialType" + string.Format(" as {0}", "MaterialType");
                //生产订单下面挂的是PPBOM
                propSrcEntity = "PRD_PPBOM";
                busInfo = ((FormMetadata)Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.Load(this.Context, "PRD_PPBOM")).BusinessInfo;
                propEntity = "FEntity";
            }
            else
            {
                materialType = "FMaterialType" + string.Format(" as {0}", "MaterialType");
                //手工领料下推出来的PPBom,包括自制和委外
                propSrcEntity = "SUB_PPBOM";
                busInfo = ((FormMetadata)Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.Load(this.Context, "SUB_PPBOM")).BusinessInfo;
                propEntity = "FEntity";
            }
            bizQuery = ReserveLinkServiceHelper.GetBillMapFieldByFormId(this.Context, propSrcEntity, true, propEntity).ToList();
            bizQuery.Add(materialType);
            //物料类型区分日期
            QueryBuilderParemeter qoPara = new QueryBuilderParemeter() { BusinessInfo = busInfo, SelectItems = SelectorItemInfo.CreateItems(bizQuery.ToArray()) };
            // The parent entry ids are joined through a split of a parameter, matched against
            // FMOEntryID for production orders and FSubReqEntryId otherwise.
            ExtJoinTableDescription joinItem = new ExtJoinTableDescription() { TableName = "table(fn_StrSplit(@spPKValue,',',1))", TableNameAs = "sp", FieldName = "FId", ScourceKey = StringUtils.EqualsIgnoreCase(billFormId, "PRD_MO") ? "FMOEntryID" : "FSubReqEntryId" };
            qoPara.ExtJoinTables.Add(joinItem);
            // Distinct entry ids are passed as one integer-table parameter.
            qoPara.SqlParams.Add(new SqlParam("@spPKValue", KDDbType.udt_inttable, lstParentBillInfo.Select(p => p.EntryID).Distinct().ToArray()));
            var queryObject = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetQueryObject(this.Context, qoPara);
            DynamicObjectCollection dyObjCollect = Kingdee.BOS.ServiceHelper.DBServiceHelper.ExecuteDynamicObject(this.View.Context, queryObject.ToSqlQueryString(), null, null, System.Data.CommandType.Text, qoPara.SqlParams.ToArray());
            if (dyObjCollect != null)
            {
                dataObjects = dyObjCollect.ToArray();
                OriBillInfo oriBill;
                string key;
                foreach (DynamicObject item in dataObjects)
                {
                    oriBill = new OriBillInfo(DataEntityExtend.GetDynamicObjectItemValue<string>(item, "RelationFormId_Id", ""), DataEntityExtend.GetDynamicObjectItemValue<string>(item, "RelationInterId", ""), DataEntityExtend.GetDynamicObjectItemValue<string>(item, "RelationEntryId", ""));
                    key = oriBill.GetPkKey();
                    billDataCache[key] = item;
                }
            }
            return dataObjects;
        }
        /// <summary>
        /// 获取物料和供应组织
        /// </summary>
        /// <param name="lstData"></param>
        private void GetMaterialAndOrg(IEnumerable<DynamicObject> lstData)
        {
            // Each call replaces both lists and the org map. Rows without a value contribute 0.
            lstMaterial = lstData.Select(p => DataEntityExtend.GetDynamicObjectItemValue<long>(p, "MaterialId_Id", 0)).Distinct().ToList();
            lstDemandOrg = lstData.Select(p => DataEntityExtend.GetDynamicObjectItemValue<long>(p, "DemandOrgId_Id", 0)).Distinct().ToList();
            // OnLoad flattens the map's values into the supply org filter for GetSupplyBills.
            demandSupplyMapDic = ReserveViewServiceHelper.GetSupplyOrgByBizRelation(this.View.Context, lstDemandOrg);
        }

        /// <summary>
        /// 获取需求单据对应的预留关系
        /// </summary>
        /// <param name="demandInfo"></param>
        /// <returns></returns>
        private List<ReserveLinkView> GetMatchReserveLink(OriBillInfo demandInfo)
        {
            List<ReserveLinkView> ret = new List<ReserveLinkView>();
            // Links are matched on demand form, inner and entry id. No match gives an empty list.
            ret = reserveLinkCache.Where(p => p.DemandFormID_Id == demandInfo.FormID && p.DemandInterID == demandInfo.InterID && p.DemandEntryID == demandInfo.EntryID).ToList();
            return ret;
        }

        #endregion

        #region 提示信息
        /// <summary>
        /// 错误信息和警告信息的格式为:物料|||需求行描述，因为API不会返回所有信息
        /// </summary>
        /// <param name="errInfo"></param>
        public void ShowValidationMessage(List<ValidationErrorInfo> errInfo)
        {
            // An empty list shows nothing. Otherwise each message gets its own line in one error
            // box.
            if (ListUtils.IsEmpty(errInfo))
            {
                return;
            }
            StringBuilder sb = new StringBuilder();
            foreach (var item in errInfo)
            {
                sb.AppendLine(item.Message);
            }
            this.View.ShowErrMessage(sb.ToString(), ResManager.LoadKDString("预留修改", "015098000003391", SubSystemType.PLN));
        }

        #endregion

        #region 提示消息获取

        private void ResetSetViewData(List<DynamicObject> bomTreeData)
        {
            //重新获取单据
            billDataCache.Clear();
            //清空所有树节点缓存界面数据的预留结果
            foreach (var nodeData in reserveViewDataSet.Values)
            {
                // Every cached node, not only the saved group, loses its supply rows and reserved
                // quantity. Clearing billDataCache makes later lookups query the bill rows again.
                ReserveEditView demandDataView = new ReserveEditView(nodeData);
                foreach (TopEntity demandRowView in demandDataView.TopEntityList)
                {
                    //恢复预留数量
                    demandRowView.BaseReservedQty = 0M;
                    //清空供应行数据
                    demandRowView.BottomSubEntityList.Clear();
                }
            }
        }
        /// <summary>
        /// 写操作日志
        /// </summary>
        private void WriteOperationLog()
        {
            OperateResultCollection msg = new OperateResultCollection();
            var entityData = this.View.Model.GetEntityDataObject(GetDemandEntity);
            // With an empty demand grid nothing is logged. Otherwise one message naming the first
            // demand row's bill number is written under the operated bill's form and subsystem.
            if (ListUtils.IsEmpty(entityData))
            {
                return;
            }
            DynamicObject row0 = entityData[0];
            string demandBillNo = DataEntityExtend.GetDynamicValue<string>(row0, "DemandBillNO");
            OperateResult operateResult = new OperateResult
            {
                Message = string.Format(ResManager.LoadKDString("单据{0}进行预留修改", "015098000012910", SubSystemType.PLN), demandBillNo)
            };
            msg.Add(operateResult);
            MFGCommonUtil.WriteSystemOperateLog(this.View.Context, reserveOption.OperationBillBusinessInfo.GetForm().SubsysId, reserveOption.OperationBillBusinessInfo.GetForm().Id, ResManager.LoadKDString("预留修改", "015098000003391", SubSystemType.PLN), msg);
        }
        #endregion

        #region 重写方法

        public override void OnInitialize(InitializeEventArgs e)
        {
            // The value-change rules are registered first. Unticking FChoose runs ResetSupplyQty,
            // changing FBASEACTSUPPLYQTY runs SetReserveQty, and toggling FChkShowLessLink runs
            // ShowLessLinkChange.
            base.OnInitialize(e);
            //注册行更新事件监听
            View.RuleContainer.AddPluginRule("FBottomSubEntity", RaiseEventType.ValueChanged, ResetSupplyQty, new string[] { "FChoose" });
            //注册行更新事件监听
            View.RuleContainer.AddPluginRule("FBottomSubEntity", RaiseEventType.ValueChanged, SetReserveQty, new string[] { "FBASEACTSUPPLYQTY" });
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.ValueChanged, ShowLessLinkChange, new string[] { "FChkShowLessLink" });
            // The open option must be read before InitViewData, which reads its bill list, link
            // list and form info.
            GetReserveOption();
            this.InitViewData();
        }
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            //有可能是打开界面时，参数已经被清空了
            if (ListUtils.IsEmpty(OPerationData))
            {
                return;
            }
            //填充树：一总物料行当作一级节点加入
            FillTreeFactoryMethod();
            //默认加载同供需关系的单据
            List<long> demandOrg = new List<long>();
            // The supply orgs mapped from all demand orgs are merged into one list, possibly with
            // repeats, and used as the supply org filter.
            foreach (var item in demandSupplyMapDic)
            {
                demandOrg.AddRange(item.Value);
            }
            // The pool is filled before the first node is shown, because showing a node matches
            // its demand rows against the pool.
            this.SetWillInBillDataCache(GetSupplyBills(this.lstMaterial, this.lstDemandOrg, demandOrg));
            // Shows the first tree row. No earlier row id exists yet, so no save prompt appears.
            this.BomTreeClickRowChange(0);
        }

        /// <summary>
        /// Replaces the pool list and rebuilds the '|' keyed lookup. When two entries share a key,
        /// only the first is kept in the lookup, though both stay in the list.
        /// </summary>
        public void SetWillInBillDataCache(List<BottomSubEntity> lstWillInBillDataCache)
        {
            WillInBillDataCache = lstWillInBillDataCache;
            dictWillInBillDataCache = WillInBillDataCache.GroupBy(p => string.Format("{0}|{1}|{2}", p.SupplyFormID_Id, p.SupplyInterID, p.SupplyEntryId)).ToDictionary(d => d.Key, v => v.First());
        }

        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            base.EntityRowClick(e);
            // A tree click switches nodes, which may first ask whether to save the previous group.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FBomEntity"))
            {
                this.BomTreeClickRowChange(e.Row);
            }
            // A demand row click builds supplies for that row if it has none, always in the
            // default mode and not the show-less mode.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FTopEntity"))
            {
                var entityData = this.View.Model.GetEntityDataObject(GetDemandEntity);
                if (e.Row >= 0 && entityData.Count > e.Row)
                {
                    var selectData = entityData[e.Row];
                    SetSupplyByDemandRow(new List<DynamicObject>() { selectData }, false);
                    View.UpdateView("FTopEntity", e.Row);
                }
            }
        }

        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            // Only edits to the actual allocation are checked. A cancelled edit leaves the pool
            // unchanged, since both refusals return before any pool update.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FBASEACTSUPPLYQTY"))
            {
                e.Cancel = IsCancelUpateSupplyQty(e.Row, e.Value);
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbOK":
                    //互斥操作。防止用户重复点击
                    if (!isClickOk)
                    {
                        isClickOk = true;
                        //操作日志记录
                        WriteOperationLog();
                        //将当前界面数据保存到缓存中
                        if (!string.IsNullOrWhiteSpace(this.lastBomTreeRowId))
                        {
                            // The demand grid of the node last shown is copied into its cache
                            // entry first, so edits on the current node are saved too.
                            SetViewDataToDic(this.lastBomTreeRowId);
                        }
                        //保存界面数据
                        var treeData = View.Model.GetEntityDataObject(GetBomTreeEntity).ToList();
                        bool isSuccess = SaveViewData(treeData);
                        //刷新数据
                        if (isSuccess)
                        {
                            //界面关闭清除关集合闭
                            this.View.Close();
                        }
                        //将互斥操作处理掉
                        isClickOk = false;
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region 界面事件

        /// <summary>
        /// 取消勾选时恢复供应数量
        /// </summary>
        /// <param name="dyObj"></param>
        /// <param name="obj"></param>
        private void ResetSupplyQty(DynamicObject dyObj, object obj)
        {
            // Runs after FChoose changes. A row with no allocation needs no work.
            decimal preSupplyQty = DataEntityExtend.GetDynamicObjectItemValue<decimal>(dyObj, "BaseActSupplyQty", 0);
            if (preSupplyQty <= 0)
            {
                return;
            }
            var supplyRow = new BottomSubEntity(dyObj);
            // Only unticking is handled: the allocation is zeroed, given back to the pool, and the
            // parent demand's reserved quantity is recomputed. Example: unticking a row holding 25
            // returns 25. Ticking changes nothing until an allocation is entered.
            if (!DataEntityExtend.GetDynamicObjectItemValue<bool>(dyObj, "choose", false))
            {
                //供应数量恢复
                decimal subQty = DataEntityExtend.GetDynamicObjectItemValue<decimal>(dyObj, "BaseActSupplyQty", 0); ;
                dyObj["BaseActSupplyQty"] = 0;
                UpdateOriSupplyRowQty(supplyRow, subQty, true);
                UpdateReserveQty(new TopEntity(dyObj.Parent as DynamicObject));
                UpdateQtyView();
            }
        }

        private void SetReserveQty(DynamicObject dyObj, object obj)
        {
            // Recomputes the parent demand's reserved quantity after an accepted allocation
            // change. BeforeUpdateValue has already adjusted the pool.
            var supplyRow = new BottomSubEntity(dyObj);
            var demandIniData = dyObj.Parent as DynamicObject;
            UpdateReserveQty(new TopEntity(demandIniData));
            UpdateQtyView();
        }

        private void ShowLessLinkChange(DynamicObject dyObj, object obj)
        {
            //同步修改储存在界面数据中“是否显示变化过的预留数量”的值
            bool isShowLess = MFGBillUtil.GetValue<bool>(this.Model, "FChkShowLessLink");
            bool isReserveChange = false;
            DynamicObjectCollection entityData = this.View.Model.GetEntityDataObject(GetDemandEntity);
            foreach (DynamicObject dyObjRow in entityData)
            {
                TopEntity demandIniData = new TopEntity(dyObjRow);
                // The returned candidates are the pool entries themselves, so quantity changes
                // below act on the pool.
                List<BottomSubEntity> lstSupplyRow = GetMatchSupplyByDemandRow(demandIniData);
                if (isShowLess)
                {
                    //清单明细预留量（勾选前模式）
                    foreach (BottomSubEntity item in demandIniData.BottomSubEntityList)
                    {
                        var willInBill = lstSupplyRow.Where(p => p.SupplyFormID_Id == item.SupplyFormID_Id && p.SupplyInterID == item.SupplyInterID && p.SupplyEntryId == item.SupplyEntryId).FirstOrDefault();
                        item.BaseSupplyQty += willInBill.LessReserveQty;
                        lstSupplyRow.Remove(willInBill);
                    }
                    foreach (var willInItem in lstSupplyRow)
                    {
                        var dynamicObj = Kingdee.BOS.Orm.OrmUtils.Clone(willInItem.DataEntity,false,true) as DynamicObject;
                        if (willInItem.BaseSupplyQty > 0)
                        {
                            demandIniData.BottomSubEntityList.DataEntities.Add(dynamicObj);
                        }
                        // isReserveChange is set for every remaining candidate, even one skipped
                        // for zero quantity, which leads to a full redraw of the demand grid.
                        isReserveChange = true;
                    }
                }
                else
                {
                    List<DynamicObject> lstRemoveRow = new List<DynamicObject>();
                    //明细预留量（勾选后模式）
                    foreach (BottomSubEntity item in demandIniData.BottomSubEntityList)
                    {
                        var bottomSub = lstSupplyRow.Where(p => p.SupplyFormID_Id == item.SupplyFormID_Id && p.SupplyInterID == item.SupplyInterID && p.SupplyEntryId == item.SupplyEntryId).FirstOrDefault();
                        // In the default mode each row's offer drops by LessReserveQty, and an
                        // allocation above the new offer is cut down with the excess returned to
                        // the pool. Example: offer 50, LessReserveQty 20 and allocation 40 give
                        // offer 30, allocation 30 and 10 back to the pool.
                        var entrySupplyQty = item.BaseSupplyQty - bottomSub.LessReserveQty;
                        if (item.BaseActSupplyQty > entrySupplyQty)
                        {
                            //可分配量
                            decimal subQty = item.BaseActSupplyQty - entrySupplyQty;
                            bottomSub.BaseSupplyQty += subQty;
                            item.BaseActSupplyQty -= subQty;
                        }
                        item.BaseSupplyQty = entrySupplyQty;
                        // Rows left with nothing to offer are collected and removed after the
                        // loop, since removing while enumerating the collection would break the
                        // foreach.
                        if (item.BaseSupplyQty == 0)
                        {
                            //待删除已预留供应值为0
                            lstRemoveRow.Add(item.DataEntity);
                        }
                    }
                    //移除
                    foreach (var item in lstRemoveRow)
                    {
                        demandIniData.BottomSubEntityList.DataEntities.Remove(item);
                        isReserveChange = true;
                    }
                    //刷新当前需求行的预留数量
                    UpdateReserveQty(demandIniData);
                }

            }
            //通知视图进行更新
            if (isReserveChange)
            {
                this.View.UpdateView("FTopEntity");
            }
            else
            {
                UpdateQtyView();
            }

        }
        #endregion


        #region 工具方法

        protected void GetReserveOption()
        {
            // The option comes from the parent form's session under FormInputParam. A missing
            // option shows an error and closes the form.
            reserveOption = MFGBillUtil.GetParentFormSession<object>(this.View, "FormInputParam") as ReserveViewOpenOption;
            if (reserveOption == null)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("预留操作参数为NULL，请检查预留配置是否正确!", "015098000002949", SubSystemType.PLN), ResManager.LoadKDString("预留界面", "015098000002950", SubSystemType.PLN));
                this.View.Close();
                return;
            }
        }
        /// <summary>
        /// 初始化日期界面和操作界面菜单缓存
        /// </summary>
        private void InitViewData()
        {
            // Without operated bills nothing is loaded, and OnLoad later returns early on the
            // empty OPerationData.
            if (ListUtils.IsEmpty(reserveOption.OperationBillInfo))
            {
                return;
            }
            // Each order form maps to its PPBOM form. The tree uses the PPBOM layout when the
            // operated form is on either side of this map.
            ppbomFormIds["PRD_MO"] = "PRD_PPBOM";
            ppbomFormIds["SUB_SUBREQORDER"] = "SUB_PPBOM";
            // Demand form ids must be loaded before bill rows are read, because
            // GetBillInfoByMrpMapInfo checks them to pick demand or supply field maps.
            GetDemandFormId();
            this.OPerationData = this.GetBillDataByBillInfo(reserveOption.OperationBillInfo, reserveOption.OperationEntryKey);
            // Reserve links are loaded before OnLoad builds the tree, since CreateDemandData reads
            // only this cache.
            reserveLinkCache = GetReserveLink(reserveOption.OperationBillInfo);
            string formId = reserveOption.OperationBillBusinessInfo.GetForm().Id;
            if (ppbomFormIds.Keys.Contains(formId) || ppbomFormIds.Values.Contains(formId))
            {
                IsPPbom = true;
            }
            // Server time replaces the local DateTime.Now default. It becomes the supply date of
            // on-hand inventory rows, which are built later in OnLoad.
            sysDatime = TimeServiceHelper.GetSystemDateTime(this.View.Context);
        }

        private void GetDemandFormId()
        {
            // Loaded once; later calls keep the list. The ids come from the DstFormId of the
            // FDemandEntity rows that LoadMrpDataMode returns.
            if (!ListUtils.IsEmpty(LstDemandBillFormId))
            {
                return;
            }
            LstDemandBillFormId = MFGCommonUtil.LoadMrpDataMode(this.View.Context, new List<string> { "FDstFormId" }, new List<string> { "FDemandEntity" }).Select(p => DataEntityExtend.GetDynamicObjectItemValue<string>(p, "DstFormId_Id", "")).ToList();
        }

        /// <summary>
        /// 获取当前界面单据
        /// </summary>
        /// <param name="oprationBillInfo"></param>
        /// <returns></returns>
        protected List<DynamicObject> GetBillDataByBillInfo(List<OriBillInfo> oprationBillInfo, string controlEntityKey)
        {
            List<DynamicObject> ret = new List<DynamicObject>();
            //读取单据数据并缓存
            GetBillInfoByMrpMapInfo(oprationBillInfo, controlEntityKey);
            //取结果集数据
            foreach (OriBillInfo item in oprationBillInfo)
            {
                DynamicObject billData = GetBillDataFromCache(item);
                if (billData != null)
                {
                    PreprocessDataObject(billData, item);
                    ret.Add(billData);
                }
            }
            return ret;
        }

        /// <summary>
        /// 预留操作单据的预处理
        /// </summary>
        /// <param name="billData"></param>
        protected void PreprocessDataObject(DynamicObject billData, OriBillInfo billInfo)
        {
            if (billData == null)
            {
                return;
            }
            // Only sales orders are changed. A missing supply org is taken from the owner org when
            // the owner type is BD_OwnerOrg, then from the stock org, then from the demand org.
            // Example: supply 0, another owner type and stock 12 give 12; if all are 0 the field
            // is written as 0.
            var formId = billData["RelationFormId_Id"].ToString();
            //销售订单取销售组织
            switch (formId)
            {
                case "SAL_SaleOrder":
                    {
                        var supplyOrg = Convert.ToInt64(billData["SupplyOrgId_Id"]);
                        //获取销售组织
                        string ownType = billData["OwnerTypeId"].ToString();
                        var ownOrg = Convert.ToInt64(billData["OwnerId_Id"]);
                        var stockOrg = Convert.ToInt64(billData["InstockOrgId_Id"]);
                        var demandOrg = Convert.ToInt64(billData["DemandOrgId_Id"]);
                        if (supplyOrg <= 0)
                        {
                            if (ownType == "BD_OwnerOrg" && ownOrg > 0)
                            {
                                supplyOrg = ownOrg;
                            }
                            else if (stockOrg > 0)
                            {
                                supplyOrg = stockOrg;
                            }
                            else if (demandOrg > 0)
                            {
                                supplyOrg = demandOrg;
                            }
                            billData["SupplyOrgId_Id"] = supplyOrg;
                        }
                    }
                    break;
            }
            // The cache entry is overwritten only when its key already exists. Called from
            // GetBillDataByBillInfo, billData came from this cache, so the same object is stored
            // back.
            if (billDataCache.ContainsKey(billInfo.GetPkKey()))
            {
                billDataCache[billInfo.GetPkKey()] = billData;
            }
        }

        /// <summary>
        /// 根据名称映射关系查询单据信息，并放在缓存里面,此处没有使用预留元数据因为不是所有单据都有预留元数据
        /// </summary>
        /// <param name="billPkInfo"></param>
        protected void GetBillInfoByMrpMapInfo(IEnumerable<OriBillInfo> billPkInfo, string controlEntity = "")
        {
            DynamicObject retSource = null;
            // Only bills without a cache key are queried. A key stored with a null value counts as
            // cached, so a bill that was not found is not queried again.
            List<OriBillInfo> lstBillPkInfo = billPkInfo.Where(p => !billDataCache.Keys.Contains(p.GetPkKey())).ToList();
            if (ListUtils.IsEmpty(lstBillPkInfo))
            {
                return;
            }
            // One service call is made per form id. Whether the form is a demand form selects the
            // field map passed to the service.
            var groupByFormId = lstBillPkInfo.GroupBy(p => p.FormID);
            bool isDemand;
            List<string> listProp;
            List<DynamicObject> dynamicObjects;
            string key2;
            foreach (var lstBillInfo in groupByFormId)
            {
                isDemand = LstDemandBillFormId.Contains(lstBillInfo.Key);
                listProp = GetBillQueryMapFields(lstBillInfo.Key, isDemand, controlEntity).ToList();
                dynamicObjects = ReserveLinkServiceHelper.GetBillInfoWithMrpMapBill(this.View.Context, lstBillInfo.Key, lstBillInfo.ToList(), isDemand, controlEntity, listProp);
                foreach (var singleInfo in lstBillInfo)
                {
                    key2 = singleInfo.GetPkKey();
                    if (isDemand)
                    {
                        // Results are matched back by inner and entry id compared as text. A bill
                        // with no match is cached as null.
                        retSource = dynamicObjects.Where(p => DataEntityExtend.GetDynamicObjectItemValue<string>(p, "RelationInterId", "") == singleInfo.InterID && DataEntityExtend.GetDynamicObjectItemValue<string>(p, "RelationEntryId", "") == singleInfo.EntryID).FirstOrDefault();
                    }
                    else
                    {
                        retSource = dynamicObjects.Where(p => DataEntityExtend.GetDynamicObjectItemValue<string>(p, "RelationInterId", "") == singleInfo.InterID && DataEntityExtend.GetDynamicObjectItemValue<string>(p, "RelationEntryId", "") == singleInfo.EntryID).FirstOrDefault();
                    }
                    billDataCache[key2] = retSource;
                }
            }
        }

        /// <summary>
        /// 根据供应的信息关系查询的预留信息
        /// </summary>
        /// <param name="billPkInfo"></param>
        protected void GetSupplyBillInfoByMrpMapInfo(IEnumerable<OriBillInfo> billPkInfo)
        {
            DynamicObject retSource = null;
            //先从缓存中查询
            List<OriBillInfo> lstBillPkInfo = billPkInfo.Where(p => !supplyBillDataCache.Keys.Contains(p.GetPkKey())).ToList();
            if (ListUtils.IsEmpty(lstBillPkInfo))
            {
                return;
            }
            //按单据类型和实体分组查询
            var groupByFormId = lstBillPkInfo.GroupBy(p => new { p.FormID, p.Entrykey });
            string key2;
            foreach (var lstBillInfo in groupByFormId)
            {
                //列表属性到名称映射关系赋值构成 qoPara
                List<string> listProp = GetBillQueryMapFields(lstBillInfo.Key.FormID, false, lstBillInfo.Key.Entrykey).ToList();
                var dynamicObjects = ReserveLinkServiceHelper.GetBillInfoWithMrpMapBill(this.View.Context, lstBillInfo.Key.FormID, lstBillInfo.ToList(), false, lstBillInfo.Key.Entrykey, listProp);
                foreach (var singleInfo in lstBillInfo)
                {
                    key2 = singleInfo.GetPkKey();
                    retSource = dynamicObjects.Where(p => OtherExtend.StringNullTrim(DataEntityExtend.GetDynamicObjectItemValue<string>(p, "RelationInterId", "")) == singleInfo.InterID && OtherExtend.StringNullTrim(DataEntityExtend.GetDynamicObjectItemValue<string>(p, "RelationEntryId", "")) == singleInfo.EntryID).FirstOrDefault();
                    supplyBillDataCache[key2] = retSource;
                }
            }
        }


        private List<string> GetBillQueryMapFields(string formId, bool isDemand, string strCondition = "")
        {
            List<string> lstProp = new List<string>();
            // An empty mapping returns an empty list, so the production order status fields are
            // not added either.
            var mapProp = ReserveLinkServiceHelper.GetBillMapFieldByFormId(this.View.Context, formId, isDemand, strCondition);
            if (ListUtils.IsEmpty(mapProp))
            {
                return lstProp;
            }
            lstProp = mapProp.ToList();
            // Production orders also select document status, requirement type and status under
            // aliases.
            if (StringUtils.EqualsIgnoreCase(formId, "PRD_MO"))
            {
                //生产订单如有单据状态，需求类型，下达状态均需要进行相关判断
                lstProp.Add(string.Format("{0}  as {1}", "FDocumentStatus", "DocumentStatus"));
                lstProp.Add(string.Format("{0} AS {1}", "FReqType", "ReqType"));
                lstProp.Add(string.Format("{0} AS {1}", "FStatus", "Status"));
            }
            return lstProp;
        }

        protected DynamicObject GetBillDataFromCache(OriBillInfo billInfo, bool isDemand = true)
        {
            DynamicObject retSource = null;
            // On a miss the bill is queried with no entity key and looked up again. A bill the
            // service does not return stays null, and later misses for it run no query because its
            // key is already cached.
            billDataCache.TryGetValue(billInfo.GetPkKey(), out retSource);
            if (retSource == null)
            {
                GetBillInfoByMrpMapInfo(new List<OriBillInfo>() { billInfo }, "");
                billDataCache.TryGetValue(billInfo.GetPkKey(), out retSource);
            }
            return retSource;
        }

        #endregion
    }
}
