/*
 * Builds the two tree lists of a reserve-link query form: the demand-source tree (FTreeFromEntry)
 * and the demand-destination tree (FTreeToEntry). CreateFromEntryData and CreateToEntryData each
 * start from one bill line and may swap it for a related bill. Each adds a root row at level "0"
 * and then follows reserve links to add child rows; on the source side, CreateFromTree recurses
 * and gives children negative levels. Both finish by loading referenced objects and converting
 * base and business quantities into each row's unit, using a rate map fetched in one service call.
 * CreateToEntryData temporarily replaces the shared currentReserveLinkInfo field and its cache,
 * and restores both before returning.
 */
#region
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using TreeFromEntry = IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveLinkQueryView.TreeFromEntry;
using TreeToEntry = IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveLinkQueryView.TreeToEntry;
#endregion
namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    public partial class ReserveLinkQuery : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 创建需求来源列表数据
        /// </summary>
        /// <param name="billInfo"></param>
        /// <returns></returns>
        protected List<DynamicObject> CreateFromEntryData(ReserveQueryBillInfo billInfo, string subfix = "")
        {
            List<DynamicObject> datas = new List<DynamicObject>();
            //存在反写源单类型时，重新赋予值
            bool isReserveBillClosed = false; //获取预留关系时是否从预留关系源单取数
            // Filled by IsReturnType through its ref argument; it is used only when the first
            // branch below replaces billInfo.
            ReserveQueryBillInfo realReserveDemandBill = new ReserveQueryBillInfo();

            // A bill whose form is a ppbomFormId value, with a line id, and for which IsReturnType
            // reports false gets its own header row. The query then continues from the bill that
            // IsReturnType put into realReserveDemandBill.
            if (ppbomFormId.Values.Contains(billInfo.BillInfo.FormID) && billInfo.BillInfo.EntryID != "" && !IsReturnType(billInfo.BillInfo.FormID, billInfo, ref realReserveDemandBill))
            {
                TreeFromEntry pRow = CreateFromRow(billInfo.BillInfo, "", "0" + billInfo.BillInfo.GetPkKey() + subfix, "0");
                //源单自身头信息
                FillFromEntryProperty(billInfo, pRow, true, false);
                //添加到树结构
                datas.Add(pRow);
                //若可获取预留关系，重新赋值来源需求预留关系，查询预留关系
                billInfo = realReserveDemandBill;
            }
            else if (ppbomFormId.Values.Contains(billInfo.BillInfo.FormID) && billInfo.BillInfo.EntryID != "" && IsReturnType(billInfo.BillInfo.FormID, billInfo, ref realReserveDemandBill))
            {
                // IsReturnType returned true, so billInfo is kept and this flag later forces the
                // root row to be filled as a non-demand row when no links are found.
                isReserveBillClosed = true;
            }

            // The root row id is "0" plus the bill's key plus subfix, with an empty parent and
            // level "0". When billInfo was swapped above, the key comes from the swapped bill.
            TreeFromEntry row = CreateFromRow(billInfo.BillInfo, "", "0" + billInfo.BillInfo.GetPkKey() + subfix, "0");
            // Looks up links in which this bill is the demand side; a null or empty result leaves
            // the tree with only the root row.
            List<ReserveLinkView> links = SearchDemandLink(billInfo, null, true);
            if (ObjectUtils.IsNullOrEmpty(links) || links.Count < 1)
            {
                // Bills whose form is a ppbomFormId key are shown as non-demand rows; any other
                // form counts as demand unless the closed flag overrides it.
                bool isDemand = !ppbomFormId.Keys.Contains(billInfo.BillInfo.FormID);
                if (isReserveBillClosed)
                {
                    isDemand = false;
                }
                FillFromEntryProperty(billInfo, row, isDemand, true);
                datas.Add(row.DataEntity);
            }
            else
            {
                // With links present, the root is filled as a non-demand row whatever its form.
                FillFromEntryProperty(billInfo, row, false, true);
                // The root's base quantity is the sum of BaseSupplyQty over all link entries whose
                // supply side equals this bill. For example, entries of 40 and 60 supplied by this
                // line give 100, and entries supplied by other bills are ignored.
                row.FromBaseQty = links.SelectMany(p => p.EntityList).Where(c => new ReserveQueryBillInfo(c.SupplyFormID_Id,
                    c.SupplyInterID, c.SupplyEntryID, false, c.SupplyEntityKey).Equals(billInfo)).Sum(c => c.BaseSupplyQty);//自身非一层需求在当前一层源单表头
                datas.Add(row.DataEntity);
                // Child rows are appended to the same list after the root, and each row is added
                // before its own children, so the list stays in parent-before-child order.
                CreateFromTree(links, billInfo.BillInfo, null, row, ref datas);
            }

            //设置数量
            ConvertFromUnitQty(datas);
            return datas;
        }

        /// <summary>
        /// 设置【需求来源列表】的数量
        ///</summary>       
        /// <param name="allFromData"></param>
        public void ConvertFromUnitQty(List<DynamicObject> allFromData)
        {
            // 检查数据源是否为空
            if (ListUtils.IsEmpty(allFromData))
            {
                return;
            }
            // 加载参考对象
            Entity entity = this.View.BillBusinessInfo.GetEntity("FTreeFromEntry");
            // Loading references fills FromMaterialId as an object, so its msterID can be read
            // when each rate key is built below.
            DBServiceHelper.LoadReferenceObject(this.View.Context, allFromData.ToArray(), entity.DynamicObjectType, false);
            // 获取单位换算率
            Dictionary<string, UnitConvert> unitConvert = this.GetFromUnitRate(allFromData);
            // Must match the key format built in GetFromUnitRate. For example, material master
            // 1001, base unit 10 and unit 12 give "1001_10_12"; any other format would miss the
            // entries in the rate map.
            string mainKey = "{0}_{1}_{2}";
            // 遍历数据源
            foreach (DynamicObject data in allFromData)
            {
                // 获取物料信息
                DynamicObject material = data.GetDynamicValue<DynamicObject>("FromMaterialId", null);
                // 获取物料ID
                long masterID = material.GetDynamicValue<long>("msterID", 0L);
                // 生成唯一键
                string key = string.Format(mainKey, masterID, data.GetDynamicValue<long>("FromBaseUnit_Id", 0L), data.GetDynamicValue<long>("FFromUnit_Id", 0L));
                // 获取单位换算信息
                UnitConvert unit = unitConvert[key];
                // 转换数量
                data["FromQty"] = unit.ConvertQty(data.GetDynamicValue<decimal>("FromBaseQty", 0), "");
                // 转换业务单位数量
                data["FromBizUnitQty"] = unit.ConvertQty(data.GetDynamicValue<decimal>("FromBizQty", 0), "");
            }
        }

        /// <summary>
        /// Collects each distinct material-master/base-unit/unit combination among the source rows
        /// and fetches all their conversion rates in one MFGServiceHelper call. An empty list
        /// returns an empty map without calling the service.
        /// </summary>
        public Dictionary<string, UnitConvert> GetFromUnitRate(List<DynamicObject> allFromData)
        {
            Dictionary<string, UnitConvert> unitRate = new Dictionary<string, UnitConvert>();
            if (ListUtils.IsEmpty(allFromData)) return unitRate;

            List<string> keys = new List<string>();
            string mainKey = "{0}_{1}_{2}";

            foreach (DynamicObject data in allFromData)
            {
                string key = string.Empty;
                // 获得物料标准单位
                DynamicObject material = data.GetDynamicValue<DynamicObject>("FromMaterialId", null);
                long masterID = material.GetDynamicValue<long>("msterID", 0);
                key = string.Format(mainKey, masterID, data.GetDynamicValue<long>("FromBaseUnit_Id", 0), data.GetDynamicValue<long>("FFromUnit_Id", 0));
                // Duplicate combinations are dropped so each key is requested once.
                if (!keys.Contains(key))
                    keys.Add(key);
            }

            unitRate = MFGServiceHelper.GetUnitConvertRates(this.View.Context, keys);


            return unitRate;

        }

        /// <summary>
        /// 创建需求去向列表数据
        /// </summary>
        /// <param name="billInfo"></param>
        /// <returns></returns>
        protected List<DynamicObject> CreateToEntryData(ReserveQueryBillInfo billInfo, string subfix = "")
        {
            List<DynamicObject> datas = new List<DynamicObject>();
            // 拷贝当前去向的预留关系行
            List<ReserveLinkView> tmpCurrentReserveLinkInfo = new List<ReserveLinkView>();
            // Saved so the field can be restored at the end. Inside the purchase-order branch,
            // this variable is reassigned to the original list itself before the field is
            // replaced.
            tmpCurrentReserveLinkInfo.AddRange(currentReserveLinkInfo);

            // 如果当前去向为采购订单行
            if (billInfo.BillInfo.FormID == "PUR_PurchaseOrder")
            {
                // 查询采购订单中是否存在通过其他委外采购订单关联的情况
                DynamicObjectCollection objs = ReserveLinkServiceHelper.GetSubconByPurOrder(this.Context, billInfo.BillInfo);
                // 如果存在委外订单
                if (objs != null && objs.Count > 0)
                {
                    // 查询对应的委外订单信息
                    ReserveQueryBillInfo realBillInfo = objs.Select(c => new ReserveQueryBillInfo(Convert.ToString(c["FSRCFORMID"]),
                    Convert.ToString(c["FSRCINTERID"]), Convert.ToString(c["FSRCENTRYID"]), false, "")).FirstOrDefault();

                    // 需求实际对应的数据行
                    TreeToEntry pRow = CreteToRow(billInfo.BillInfo, "", "0" + billInfo.BillInfo.GetPkKey() + subfix, "0");
                    // The purchase-order line itself becomes a non-demand root row. The query then
                    // moves to the subcontract bill read from the first returned row's FSRCFORMID,
                    // FSRCINTERID and FSRCENTRYID.
                    FillToEntryProperty(billInfo, pRow, false, true);
                    datas.Add(pRow);

                    // 重新搜集委外信息
                    billInfo = realBillInfo;
                    // 切换预留关系为委外单与其源单
                    tmpCurrentReserveLinkInfo = currentReserveLinkInfo;
                    // The shared link list now holds the substituted bill's links, and the cache
                    // is rebuilt from it so the supply search below works on that bill.
                    currentReserveLinkInfo = GetReserveLinkByBillInfo(billInfo.BillInfo);
                    // 创建缓存
                    CreateReserveLinkCache();
                }
            }

            // 创建【需求去向列表】的一行数据
            TreeToEntry row = CreteToRow(billInfo.BillInfo, "", "0" + billInfo.BillInfo.GetPkKey() + subfix, "0");
            // Looks up links in which this bill is the supply side.
            List<ReserveLinkView> links = SearchSupplyLink(billInfo, null);
            // 如果未搜索到直接的供应关系，填充行数据，返回
            if (ObjectUtils.IsNullOrEmpty(links) || links.Count < 1)
            {
                FillToEntryProperty(billInfo, row, false, true);
                datas.Add(row.DataEntity);
            }
            else
            {
                // 如果是ppboml支持的单据：设置为固定需求行，否则为可变需求行
                if (ppbomFormId.Keys.Contains(billInfo.BillInfo.FormID) || billInfo.BillInfo.FormID == "STK_Inventory")
                {
                    // Roots whose form is a ppbomFormId key or STK_Inventory are filled with the
                    // third argument false; every other form gets true.
                    FillToEntryProperty(billInfo, row, false, true);
                }
                else
                {
                    FillToEntryProperty(billInfo, row, true, true);
                }
                // The root is added before CreateToTree appends the deeper rows.
                datas.Add(row.DataEntity);
                // 如果下一级还有预留关系，递归添加预留关系
                CreateToTree(links, billInfo, row, ref datas);
            }

            // 还原当前联查行的预留关系
            currentReserveLinkInfo = tmpCurrentReserveLinkInfo;
            // 创建缓存
            CreateReserveLinkCache();

            // 设置数量
            ConvertToUnitQty(datas);
            // By this point the shared link list and its rebuilt cache are back to their state
            // before the call, so later queries on the current line see its own links.
            return datas;
        }

        /// <summary>
        /// 设置【需求去向列表】的数量
        ///</summary>       
        /// <param name="allToData"></param>
        public void ConvertToUnitQty(List<DynamicObject> allToData)
        {
            // 检查数据源是否为空
            if (ListUtils.IsEmpty(allToData))
            {
                return;
            }
            // 加载参考对象
            Entity entity = this.View.BillBusinessInfo.GetEntity("FTreeToEntry");
            // Loading references fills ToMaterialId as an object, so its msterID can be read for
            // the rate key.
            DBServiceHelper.LoadReferenceObject(this.View.Context, allToData.ToArray(), entity.DynamicObjectType, false);
            // 获取单位换算率
            Dictionary<string, UnitConvert> unitConvert = this.GetToUnitRate(allToData);
            // Must match the key built in GetToUnitRate from ToMaterialId's msterID,
            // ToBaseUnitId_Id and ToUnitId_Id.
            string mainKey = "{0}_{1}_{2}";
            // 遍历数据源
            foreach (DynamicObject data in allToData)
            {
                // 获取物料信息
                DynamicObject material = data.GetDynamicValue<DynamicObject>("ToMaterialId", null);
                // 获取物料ID
                long masterID = material.GetDynamicValue<long>("msterID", 0L);
                // 生成唯一键
                string key = string.Format(mainKey, masterID, data.GetDynamicValue<long>("ToBaseUnitId_Id", 0L), data.GetDynamicValue<long>("ToUnitId_Id", 0L));
                // 获取单位换算信息
                UnitConvert unit = unitConvert[key];
                // 转换数量
                data["ToQty"] = unit.ConvertQty(data.GetDynamicValue<decimal>("ToBaseQty", 0), "");
                // 转换业务单位数量
                data["ToBizUnitQty"] = unit.ConvertQty(data.GetDynamicValue<decimal>("ToBizQty", 0), "");
            }
        }

        /// <summary>
        /// Works the same way as GetFromUnitRate but reads the destination-row fields,
        /// deduplicating keys before the single rate call.
        /// </summary>
        public Dictionary<string, UnitConvert> GetToUnitRate(List<DynamicObject> allFromData)
        {
            Dictionary<string, UnitConvert> unitRate = new Dictionary<string, UnitConvert>();
            if (ListUtils.IsEmpty(allFromData)) return unitRate;

            List<string> keys = new List<string>();
            string mainKey = "{0}_{1}_{2}";

            foreach (DynamicObject data in allFromData)
            {
                string key = string.Empty;
                // 获得物料标准单位
                DynamicObject material = data.GetDynamicValue<DynamicObject>("ToMaterialId", null);
                long masterID = material.GetDynamicValue<long>("msterID", 0);
                key = string.Format(mainKey, masterID, data.GetDynamicValue<long>("ToBaseUnitId_Id", 0), data.GetDynamicValue<long>("ToUnitId_Id", 0));
                if (!keys.Contains(key))
                    keys.Add(key);
            }

            unitRate = MFGServiceHelper.GetUnitConvertRates(this.View.Context, keys);


            return unitRate;

        }

        /// <summary>
        /// 创建来源树
        /// </summary>
        /// <param name="links"></param>
        /// <param name="supplyBillInfo"></param>
        /// <param name="srcDemand"></param>
        /// <param name="parentRow"></param>
        /// <param name="maxLevel"></param>
        private void CreateFromTree(List<ReserveLinkView> links, OriBillInfo supplyBillInfo, OriBillInfo srcDemand, TreeFromEntry parentRow, ref List<DynamicObject> allFromData, int maxLevel = 30)
        {
            // 如果层级大于最大层级，返回
            maxLevel--;
            // The counter is decremented before the check, so with the default of 30, rows down to
            // level "-30" are created and the 31st nested call returns at once. This also bounds
            // recursion if the links form a cycle.
            if (maxLevel < 0)
            {
                return;
            }

            // 遍历预留关系
            foreach (ReserveLinkView link in links)
            {
                // 默认呈现新行
                bool isDemand = true;

                // 拆解预留关系
                OriBillInfo demandInfo = new OriBillInfo(link.DemandFormID_Id, link.DemandInterID, link.DemandEntryID);
                // These source fields are passed as srcDemand to the next level's
                // SearchDemandLink.
                OriBillInfo srcDemandInfo = new OriBillInfo(link.SrcFormID_Id, link.SrcInterID, link.SrcEntryID);
                var entity = link.EntityList;
                // Only the part of this link supplied by the parent bill counts. For example,
                // entries supplying 30 from the parent and 20 from another bill give 30.
                decimal ReserveQty = entity.Where(c => new OriBillInfo(c.SupplyFormID_Id,
                        Convert.ToString(c.SupplyInterID), Convert.ToString(c.SupplyEntryID)).Equals(supplyBillInfo)).Sum(c => c.BaseSupplyQty);
                // 如果反向源单属于PPBOM的单据 
                if (ppbomFormId.Values.Contains(link.DemandFormID_Id))
                {
                    // 更改数据显示为源单存储
                    isDemand = false;
                    // For a demand whose form is a ppbomFormId value, the row shows the link's
                    // parent bill instead and is filled as a non-demand row. This replaced bill is
                    // also the one searched and recursed into below.
                    demandInfo = new OriBillInfo(link.ParentFormID_Id, link.ParentInterID, link.ParentEntryID);
                }
                // Inventory demands are shown as non-demand rows and end their branch, since the
                // recursion below skips STK_Inventory.
                if (link.DemandFormID_Id == "STK_Inventory")
                {
                    isDemand = false;
                }
                // 创建行数据
                TreeFromEntry row = CreateFromRow(demandInfo, parentRow.FromRowId, SequentialGuid.NewGuid().ToString(), (Convert.ToInt32(parentRow.FromLevel) - 1).ToString());
                // The row id is a new sequential GUID linked to the parent's FromRowId, and its
                // level is one below the parent's. The root "0" therefore has children at "-1",
                // whose children sit at "-2", and so on.
                ReserveQueryBillInfo reserveQueryBillInfo = new ReserveQueryBillInfo(demandInfo, isDemand, "");
                FillFromEntryProperty(reserveQueryBillInfo, row, isDemand, false);
                // Assigned after the fill, so the row keeps the link's reserved quantity rather
                // than any value the fill left.
                row.FromBaseQty = ReserveQty;
                row.FromReserveType = link.ReserveType;
                // 如果缓存无数据 并且 关系主键为0（新增或设置），不添加该行
                DynamicObject exitData = GetBillDataFromCache(reserveQueryBillInfo);
                // A row is kept when its bill is found in the cache or the link has a non-zero Id.
                // A link with Id 0 whose bill is not cached is skipped together with its whole
                // subtree.
                if (exitData != null || link.Id != 0)
                {
                    // 添加到树结构
                    allFromData.Add(row.DataEntity);
                    // 递归下一层
                    if (demandInfo.FormID != "STK_Inventory")
                    {
                        // 查询当前需求的预留关系
                        List<ReserveLinkView> links2 = SearchDemandLink(new ReserveQueryBillInfo(demandInfo, false, ""), srcDemandInfo, false);
                        // The link being processed is removed from the next level's results so it
                        // does not reappear as its own child.
                        if (!ListUtils.IsEmpty(links2) && links2.Contains(link))
                        {
                            links2.Remove(link);
                        }
                        // demandInfo becomes the supply bill for the next level, so the children's
                        // quantities are summed against it.
                        CreateFromTree(links2, demandInfo, srcDemandInfo, row, ref allFromData, maxLevel);
                    }
                }
            }
        }
    }
}
