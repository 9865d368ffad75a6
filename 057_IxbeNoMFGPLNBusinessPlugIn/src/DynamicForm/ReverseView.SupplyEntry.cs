/*
 * Builds and maintains the demand and supply rows of a reserve view form, and caches the source
 * bill data those rows refer to. Bill rows are fetched by form ID through ReserveLinkServiceHelper
 * and stored in billDataCache under each row's PK key. GetBillDataFromCache reads that cache and
 * falls back to GetBillInfoByMrpMapInfo on a miss. Per-row snapshots of the top entity are kept in
 * reserveViewDataSet, keyed by note ID or BOM tree row ID. Toggling the restorable-quantity
 * checkbox rewrites supply rows, recomputes reserve totals and updates those snapshots.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TopEntity = IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveViewDataView.TopEntity;
using BottomSubEntity = IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveViewDataView.BottomSubEntity;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    public partial class ReverseView : AbstractMFGDynamicFormPlugIn
    {
        #region 私有方法

        /// <summary>
        /// Turns a BOM expansion row into a demand row that points at no source bill. Bill identity
        /// fields are cleared to empty strings and zero, and the reserved quantity starts at zero.
        /// The remaining values are copied from the row, with the given default used when a field
        /// has no value.
        /// </summary>
        private void SetDemandFieldInfoByBomExpandRow(TopEntity demandView, DynamicObject sourceRowData)
        {
            demandView.DemandFormID_Id = "";
            demandView.DemandInterID = "";
            demandView.DemandEntryID = "";
            demandView.DemandBillNO = "";
            demandView.DemandSeqNO = 0;
            demandView.DemandOrgID_Id = Convert.ToInt64(sourceRowData.GetDynamicObjectItemValue("DemandOrgId_Id", 0L));
            demandView.DemandDate = Convert.ToDateTime(sourceRowData.GetDynamicObjectItemValue("NeedDate", DateTime.Now));
            demandView.MaterialID_Id = Convert.ToInt64(sourceRowData.GetDynamicObjectItemValue("MaterialId_Id", 0L));
            demandView.MtoNO = Convert.ToString(sourceRowData.GetDynamicObjectItemValue("MtoNo", ""));
            demandView.BomId_Id = Convert.ToInt64(sourceRowData.GetDynamicObjectItemValue("BomId_Id", 0L));
            demandView.AuxPropID_Id = Convert.ToInt64(sourceRowData.GetDynamicObjectItemValue("AuxPropId_Id", 0L));
            demandView.BaseUnitID_Id = Convert.ToInt64(sourceRowData.GetDynamicObjectItemValue("BaseUnitId_Id", 0L));
            demandView.BaseQty = Convert.ToDecimal(sourceRowData.GetDynamicObjectItemValue("BaseActualQty", 0M));
            demandView.BaseReservedQty = 0M;
            demandView.BomEntryId = Convert.ToInt64(sourceRowData.GetDynamicObjectItemValue("BomEntryId", 0L));
            demandView.BaseNumerator = Convert.ToDecimal(sourceRowData.GetDynamicObjectItemValue("BaseNumerator", 0M));
            demandView.BaseDenominator = Convert.ToDecimal(sourceRowData.GetDynamicObjectItemValue("BaseActDenominator", 0M));
            // A rate of 1 or less is read as a fraction and scaled to a percentage. For example,
            // 0.5 becomes 50, and the default of 1 becomes 100. Larger values are kept as they
            // are.
            demandView.SupplyRate = Convert.ToDecimal(sourceRowData.GetDynamicObjectItemValue("SupRate", 1M));
            if (demandView.SupplyRate <= 1)
            {
                demandView.SupplyRate *= 100;
            }
            demandView.BaseFixScrapQty = Convert.ToDecimal(sourceRowData.GetDynamicObjectItemValue("BaseFixScrapQty", 0M));
            // The dosage type falls back to "2" when the source row has no value.
            demandView.DosageType = Convert.ToString(sourceRowData.GetDynamicObjectItemValue("DosageType", "2"));
            demandView.ScrapRate = Convert.ToDecimal(sourceRowData.GetDynamicObjectItemValue("ScrapRate", 0M));
            demandView.DSupplyOrgId = Convert.ToInt64(sourceRowData.GetDynamicObjectItemValue("SupplyOrgId_Id", 0L));
        }
        #endregion

        #region 方法实现(新语义服务)

        /// <summary>
        /// 获取缓存中尚没有的原始关系单据数据，并写入缓存
        /// </summary>
        protected void GetBillInfoByMrpMapInfo(IEnumerable<OriBillInfo> billPkInfo,
            string controlEntity = "")
        {
            DynamicObject billInfo = null;
            // Only the entries whose PK key is not yet in billDataCache are queried.
            var uncachedInfo = billPkInfo.Where(p => !billDataCache.Keys.Contains(p.GetPkKey())).ToList();
            // When every entry is already cached, the method returns without calling the service.
            if (uncachedInfo.IsEmpty())
            {
                return;
            }
            // 按表单标识分组取数
            var billGroups = uncachedInfo.GroupBy(p => p.FormID);
            // One service query is made per form ID, covering all uncached rows of that form.
            foreach (var items in billGroups)
            {
                // Whether the form counts as a demand bill decides both the query fields and the
                // query the service runs.
                var isDemand = LstDemandBillFormId.Contains(items.Key);
                // 取查询字段
                var mapFields = GetBillQueryMapFields(items.Key, isDemand, controlEntity).ToList();
                // 基础查询
                var queryRes = ReserveLinkServiceHelper.GetBillInfoWithMrpMapBill(
                    this.View.Context,
                    items.Key,
                    items.ToList(),
                    isDemand,
                    controlEntity,
                    mapFields);

                // 按单据体行PK更新缓存
                foreach (var item in items)
                {
                    // Each result is matched back to its request by RelationInterId and
                    // RelationEntryId.
                    var itemPkKey = item.GetPkKey();
                    if (isDemand)
                    {
                        // 联查单据PK
                        billInfo = queryRes.Where(p =>
                            p.GetDynamicObjectItemValue("RelationInterId", "") == item.InterID
                            && p.GetDynamicObjectItemValue("RelationEntryId", "") == item.EntryID)
                            .FirstOrDefault();
                    }
                    else
                    {
                        // 根据单据PK
                        billInfo = queryRes.Where(p =>
                            p.GetDynamicObjectItemValue("RelationInterId", "") == item.InterID
                            && p.GetDynamicObjectItemValue("RelationEntryId", "") == item.EntryID).FirstOrDefault();
                    }

                    // Every requested key is written, even when nothing matched and billInfo is
                    // null. A key stored as null then counts as cached and is skipped by later
                    // calls.
                    billDataCache[itemPkKey] = billInfo;
                }
            }
        }

        /// <summary>
        /// Returns the query fields the service gives for the form, or an empty list when it gives
        /// none. The condition string is passed through unchanged; GetBillInfoByMrpMapInfo passes
        /// its controlEntity here.
        /// </summary>
        private List<string> GetBillQueryMapFields(string formId, bool isDemand, string strCondition = "")
        {
            var mapFields = new List<string>();

            // 根据单据标识取查询字段
            var queryFields = ReserveLinkServiceHelper.GetBillMapFieldByFormId(this.View.Context,
                formId,
                isDemand,
                strCondition);
            if (queryFields.IsEmpty())
            {
                return mapFields;
            }

            mapFields = queryFields.ToList();

            // 生产订单：补充单据状态、需求类型、状态字段
            if (StringUtils.EqualsIgnoreCase(formId, "PRD_MO"))
            {
                // The extra production order columns are aliased so that result rows can be read
                // by the names DocumentStatus, ReqType and Status.
                mapFields.Add(String.Format("{0}  as {1}", orm_DocumentStatus, "DocumentStatus"));
                // 需求类型
                mapFields.Add(String.Format("{0} AS {1}", "FReqType", "ReqType"));
                // 状态
                mapFields.Add(String.Format("{0} AS {1}", "FStatus", "Status"));

            }
            return mapFields;
        }

        /// <summary>
        /// Wraps each relation-link object returned for the demands in a ReserveLinkView, keeping
        /// the service's order.
        /// </summary>
        private List<ReserveLinkView> GetReserveLink(List<OriBillInfo> lstDemandInfo)
        {
            var lstRes = new List<ReserveLinkView>();

            // 查询所有需求关联的预留链信息
            DynamicObject[] dyArray = ReserveLinkServiceHelper.GetAllRelationLink(this.View.Context, lstDemandInfo);
            foreach (var item in dyArray)
            {
                lstRes.Add(new ReserveLinkView(item));
            }
            return lstRes;
        }
        #endregion

        #region 方法实现(从缓存中取目标单据主Id列,以及相关属性)

        /// <summary>
        /// 从缓存中取数据，取不到则重新取一次
        /// </summary>
        protected DynamicObject GetBillDataFromCache(OriBillInfo billInfo)
        {
            // On a cache miss this method fetches just this one row and reads the cache again. If
            // the key was already stored as null, the fetch skips it as cached, so null is
            // returned.
            DynamicObject res = null;
            // 从缓存中取
            billDataCache.TryGetValue(billInfo.GetPkKey(), out res);
            if (res == null)
            {
                GetBillInfoByMrpMapInfo(new List<OriBillInfo>() { billInfo }, string.Empty);
                billDataCache.TryGetValue(billInfo.GetPkKey(), out res);
            }

            return res;
        }

        #endregion


        #region 序时簿相关方法
        /// <summary>
        /// Stores a new model object under noteId whose top entity holds only demandData, replacing
        /// any earlier entry. A null demandData leaves reserveViewDataSet unchanged.
        /// </summary>
        private void BuildNoteData(string noteId, DynamicObject demandData)
        {
            if (demandData == null)
            {
                return;
            }
            // 创建一个新的模型对象
            DynamicObject dyUserInfo = new DynamicObject(this.View.BusinessInfo.GetDynamicObjectType());
            // 对象数据初始化
            DynamicObjectCollection topEntryData = dyUserInfo["TopEntity"] as DynamicObjectCollection;
            topEntryData.Add(demandData);
            reserveViewDataSet[noteId] = dyUserInfo;
        }
        #endregion

        #region 保留量改变事件实现
        /// <summary>
        /// The changed object is a supply row, and its parent is the demand row. That demand's
        /// reserve total is recomputed before the quantity display is refreshed.
        /// </summary>
        private void SetReserveQty(DynamicObject dyObj, object obj)
        {
            // 供应行对象
            BottomSubEntity supplyRow = new BottomSubEntity(dyObj);
            DynamicObject demandRow = dyObj.Parent as DynamicObject;
            // 需求行对象
            TopEntity demandView = new TopEntity(demandRow);
            UpdateReserveQty(demandView);

            UpdateQtyView();
        }
        #endregion

        #region 仅显示可还原量事件触发
        /// <summary>
        /// Handles the restorable-quantity checkbox for every demand row. Each shown supply row is
        /// compared with the matching supply rows from GetMatchSupplyByDemandRow, and rows are
        /// added, split or removed to suit. Afterwards the snapshot of the current BOM tree row is
        /// updated and the view is refreshed.
        /// </summary>
        private void ShowLessLinkChange(DynamicObject dyObj, object obj)
        {
            // 是否显示可还原量
            bool blnShowLessLink = MFGBillUtil.GetValue<bool>(this.View.Model, "FChkShowLessLink", -1, false, null);
            // 是否需要刷新需求单据体
            bool blnReverify = false;
            // 需求单据体数据
            DynamicObjectCollection dycDemandData = this.View.Model.GetEntityDataObject(GetDemandEntity);
            foreach (var item in dycDemandData)
            {
                // 当前显示的需求行
                TopEntity demandView = new TopEntity(item);

                // 当前的供应行
                List<BottomSubEntity> lstMatchSupply
                    = GetMatchSupplyByDemandRow(demandView);

                // When checked, each shown supply row gets its restorable quantity added back.
                // Matching supply rows that are not yet shown are then appended.
                if (blnShowLessLink)
                {
                    // 供应明细/有效行体
                    foreach (var subItem in demandView.BottomSubEntityList)
                    {
                        // 匹配的供应行
                        BottomSubEntity findSub = lstMatchSupply
                            .Where(p => p.SupplyFormID_Id == subItem.SupplyFormID_Id
                                && p.SupplyInterID == subItem.SupplyInterID
                                && p.SupplyEntryId == subItem.SupplyEntryId)
                                .FirstOrDefault();
                        // Example: a reserved quantity of 30 with a restorable quantity of 20
                        // becomes 50. The match is removed so that only supply rows not already
                        // shown remain for the next loop.
                        subItem.BaseSupplyQty = subItem.BaseSupplyQty + findSub.LessReserveQty;
                        lstMatchSupply.Remove(findSub);
                    }

                    foreach (var matchSupply in lstMatchSupply)
                    {
                        // A clone of the matching row is appended only when its supply quantity is
                        // positive. Either way, the demand entry is flagged for a full refresh.
                        DynamicObject insertRow = OrmUtils.Clone(matchSupply.DataEntity, false, true) as DynamicObject;
                        if (matchSupply.BaseSupplyQty > 0)
                        {
                            demandView.BottomSubEntityList.DataEntities.Add(insertRow);
                        }
                        blnReverify = true;
                    }


                }
                else
                {
                    // When unchecked, the restorable quantity is subtracted from each row. Rows
                    // that end at zero are collected and removed after the loop, because removing
                    // them during the foreach over the same collection would break the
                    // enumeration.
                    List<DynamicObject> rowToDelete = new List<DynamicObject>();
                    // 供应明细/有效行体
                    foreach (var subItem in demandView.BottomSubEntityList)
                    {
                        // 匹配的供应行
                        BottomSubEntity matchSub = lstMatchSupply
                            .Where(p => p.SupplyFormID_Id == subItem.SupplyFormID_Id
                                && p.SupplyInterID == subItem.SupplyInterID
                                && p.SupplyEntryId == subItem.SupplyEntryId)
                                .FirstOrDefault();

                        // Example: a reserved quantity of 50 less a restorable quantity of 20
                        // gives 30. If the actual occupied quantity is 40, the excess of 10 moves
                        // to the matching supply row and the occupied quantity drops to 30.
                        var actualQty = subItem.BaseSupplyQty - matchSub.LessReserveQty;
                        // 实占量大于可还原量，需拆分
                        if (subItem.BaseActSupplyQty > actualQty)
                        {
                            var tempQty = subItem.BaseActSupplyQty - actualQty;
                            matchSub.BaseSupplyQty = matchSub.BaseSupplyQty + tempQty;
                            subItem.BaseActSupplyQty = subItem.BaseActSupplyQty - tempQty;
                        }
                        // 更新保留量 
                        subItem.BaseSupplyQty = actualQty;

                        if (subItem.BaseSupplyQty == 0)
                        {
                            rowToDelete.Add(subItem.DataEntity);
                        }
                    }
                    foreach (var emptySupplyRow in rowToDelete)
                    {
                        demandView.BottomSubEntityList.DataEntities.Remove(emptySupplyRow);
                        blnReverify = true;
                    }
                    // 更新需求行保留量 
                    UpdateReserveQty(demandView);
                }
            }

            // 产品结构树
            var dyBomTreeData = this.View.Model.GetEntityDataObject(GetBomTreeEntity);
            // With no BOM tree rows the method returns here, before any snapshot update or view
            // refresh.
            if(ListUtils.IsEmpty(dyBomTreeData))
            {
                return;
            }

            // 自动刷新可还原量
            var seq = this.View.Model.GetEntryCurrentRowIndex("FBomEntity");
            var currRow = dyBomTreeData[seq];
            var browId = currRow.GetDynamicObjectItemValue<string>("BRowId", string.Empty);
            // Only rows that already have a key in reserveViewDataSet are updated. A null value
            // under that key is replaced with a new model object.
            if (reserveViewDataSet.Keys.Contains(browId))
            {
                DynamicObject reSetData = null;
                reserveViewDataSet.TryGetValue(browId, out reSetData);
                //存储当前用户数据
                if (reSetData == null)
                {
                    // 创建一个新的模型对象
                    reSetData = new DynamicObject(this.View.BusinessInfo.GetDynamicObjectType());
                }
                // 对象数据初始化
                DynamicObjectCollection topEntryData = reSetData["TopEntity"] as DynamicObjectCollection;
                // The snapshot's top entity is cleared and refilled with the current demand rows,
                // so it matches the entry as it now stands.
                topEntryData.Clear();

                var insertList = this.View.Model.GetEntityDataObject(GetDemandEntity).ToList();
                insertList.ForEach(p => { topEntryData.Add(p); });

                if (blnShowLessLink)
                {
                    // The checkbox state is saved with the snapshot alongside its rows.
                    reSetData.SetDynamicObjectItemValue("FChkShowLessLink", true);
                }
                else
                {
                    reSetData.SetDynamicObjectItemValue("FChkShowLessLink", false);
                }
                reserveViewDataSet[browId] = reSetData;
            }

            // If rows were added or removed, the whole top entity is redrawn. Otherwise only the
            // quantity display is refreshed.
            if (blnReverify)
            {
                this.View.UpdateView("FTopEntity");
            }
            else
            {
                UpdateQtyView();
            }
        }

        #endregion

        #region 供应明细
        /// <summary>
        /// Replaces the supply entry with one row for each link entity, in link order.
        /// </summary>
        private void FillSupplyEntry(ReserveLinkView link, DynamicObjectCollection supplyEntryData)
        {
            // 需求单产出单的联查情况
            supplyEntryData.Clear();
            List<DynamicObject> lstNewRow = new List<DynamicObject>();
            // 遍历结果集
            foreach (ReserveLinkView.Entity linkEntryRow in link.EntityList)
            {
                // 加载供应行信息
                BottomSubEntity tempSupply = CreateSupplyEntryRow(linkEntryRow);
                lstNewRow.Add(tempSupply.DataEntity);
            }
            // 批量加载引用属性
            DBServiceHelper.LoadReferenceObject(this.View.Context, lstNewRow.ToArray(), this.GetSupplyEntity.DynamicObjectType, false);
            lstNewRow.ForEach(p => { supplyEntryData.Add(p); });
        }

        /// <summary>
        /// Copies the supply identity, organization, material, unit, date, stock, location, BOM,
        /// MTO, aux property and lot values from the link entity into a new supply row. No
        /// quantities are set here.
        /// </summary>
        private BottomSubEntity CreateSupplyEntryRow(ReserveLinkView.Entity linkEntryRow)
        {
            DynamicObject newEntry = new DynamicObject(this.GetSupplyEntity.DynamicObjectType);

            return new BottomSubEntity(newEntry)
            {
                SupplyOrgID_Id = linkEntryRow.SupplyOrgId_Id,
                SupplyMaterialID_Id = linkEntryRow.SupplyMaterialID_Id,
                SupplyFormID_Id = linkEntryRow.SupplyFormID_Id,
                SupplyInterID = linkEntryRow.SupplyInterID,
                SupplyEntryId = linkEntryRow.SupplyEntryID,
                SupplyBillNO = linkEntryRow.SupplyBillNO,
                BaseSupplyUnitID_Id = linkEntryRow.BaseSupplyUnitID_Id,
                SupplyDate = linkEntryRow.SupplyDate,
                SupplyStockID_Id = linkEntryRow.SupplyStockID_Id,
                SupplyStockLocID_Id = linkEntryRow.SupplyStockLocID_Id,
                SupplyBomID_Id = linkEntryRow.SupplyBomID_Id,
                SupplyMtoNO = linkEntryRow.SupplyMtoNO,
                SupplyAuxproID_Id = linkEntryRow.SupplyAuxpropID_Id,
                SupplyLot_Id = linkEntryRow.SupplyLot_Id,
                SupplyLot_Text = linkEntryRow.SupplyLot_Text
            };
        }
        #endregion
    }
}
