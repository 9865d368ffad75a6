/*
 * Builds the head rows and detail rows of the PLN_OrderDSState form from reservation data that has
 * already been grouped into the ODSSOption lookups, then sorts the head rows and stores them as
 * the unit's result. Do runs the base step first and then BuildODSSEntitys. A reservation group
 * becomes one head row only when its demand key matches an order group. The head row takes values
 * from the order row and the reservation row, and each detail row takes values from a reservation
 * row and, when one is found, its supply bill row. Every lookup between groups uses a key of the
 * form form id|inter id|entry id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.OrderDSState.LogicUnit
{
    /// <summary>
    /// 组织数据
    /// </summary>
    public class BuildDataLogicUnit : AbstractLogicUnit
    {
        /// <summary>
        /// 执行组织数据
        /// </summary>
        public override void Do()
        {
            // BuildODSSEntitys reads the RLDataGroups, OrderDataGroups, SupplyBillDataGroups,
            // SrcDemandDataGroups and ParentDemandDataGroups lookups of ODSSOption, so they must
            // be filled before it runs.
            base.Do();

            BuildODSSEntitys();
        }

        /// <summary>
        /// 构建头列表数据
        /// </summary>
        private void BuildODSSEntitys()
        {
            // The metadata is loaded without a version check; FEntity gives the object type for
            // head rows and FDetail gives the type for detail rows.
            FormMetadata formMeta = AppMetadataContext.LoadWithNoVerCheck(this.Context, "PLN_OrderDSState");
            Entity odssEntity = formMeta.BusinessInfo.GetEntity("FEntity");
            Entity odssDetailEntity = formMeta.BusinessInfo.GetEntity("FDetail");

            List<DynamicObject> odssHeadDatas = new List<DynamicObject>();

            // 数据来源于预留数据组织
            foreach (KeyValuePair<string, IGrouping<string, DynamicObject>> rlDataGroup in this.ODSSOption.RLDataGroups)
            {
                // 处理预留数据，求出需求数量
                decimal needQty = rlDataGroup.Value.GroupBy(g => g.GetDynamicValue<string>("ReserveLinkId")).Sum(s => s.First().GetDynamicValue<decimal>("NeedQty"));

                // NeedQty is counted once per ReserveLinkId from that link's first row: rows with
                // links A, A and B and NeedQty 10, 10 and 5 give 10 + 5 = 15, not 25. The group's
                // first row stands for the whole group; it receives the sum and later supplies the
                // demand keys and the head row's E-field values.
                DynamicObject rlDataObject = rlDataGroup.Value.First();
                rlDataObject.SetDynamicObjectItemValue("NeedQty", needQty);

                // 找到条码相关数据
                string demandEntryId = rlDataObject.GetDynamicValue<string>("DemandEntryId");
                // A blank DemandEntryId becomes "0", so the key still has three parts when it is
                // looked up in OrderDataGroups.
                if (demandEntryId.IsNullOrEmptyOrWhiteSpace())
                {
                    demandEntryId = "0";
                }
                string demandRowKey = string.Format("{0}|{1}|{2}",
                    rlDataObject.GetDynamicValue<string>("DemandFormId"),
                    rlDataObject.GetDynamicValue<string>("DemandInterId"),
                    demandEntryId);
                IGrouping<string, DynamicObject> odDataGroup;
                // A reservation group with no matching order group produces no head row and is
                // skipped without notice.
                if (this.ODSSOption.OrderDataGroups.TryGetValue(demandRowKey, out odDataGroup))
                {
                    // 单据体明细的当前单据源单
                    string currFormSrcRowKey = string.Format("{0}|{1}|{2}",
                        rlDataObject.GetDynamicValue<string>("FPARENTFORMID"),
                        rlDataObject.GetDynamicValue<string>("FPARENTINTERID"),
                        rlDataObject.GetDynamicValue<string>("FPARENTENTRYID"));

                    // 主源
                    string srcDemandRowKey = string.Format("{0}|{1}|{2}",
                        rlDataObject.GetDynamicValue<string>("FSRCFORMID"),
                        rlDataObject.GetDynamicValue<string>("FSRCINTERID"),
                        rlDataObject.GetDynamicValue<string>("FSRCENTRYID"));

                    DynamicObject odssData = new DynamicObject(odssEntity.DynamicObjectType);

                    #region 填充头数据来源于订单
                    // The head row starts from the first order row of the matched group; the other
                    // order rows in that group are not read.
                    DynamicObject odFirstDataObject = odDataGroup.First();
                    odssData.CopyPropertyValues(odFirstDataObject, DataUtils.GetDFieldValueCallback);
                    #endregion

                    #region 处理明细
                    // sumSupplyQty adds up ReserveQty over every kept detail row, and
                    // supplyFormQtys holds the same amounts split by supply bill type, keyed as
                    // the type id followed by _Qty.
                    decimal sumSupplyQty = 0M;
                    // 明细按BOS类型分组统计
                    Dictionary<string, decimal> supplyFormQtys = new Dictionary<string, decimal>();
                    DynamicObjectCollection odssDetailCol = odssData.GetDynamicValue<DynamicObjectCollection>("Detail");
                    // 处理预留数据明细
                    foreach (DynamicObject rlDataObjectDetail in rlDataGroup.Value)
                    {
                        // 除去下推单据
                        long reserveLinkEntryId = rlDataObjectDetail.GetDynamicValue<long>("ReserveLinkEntryId");
                        // A row with ReserveLinkEntryId of 0 or less adds no quantity and creates
                        // no detail row.
                        if (reserveLinkEntryId <= 0)
                        {
                            continue;
                        }
                        // 求出二级统计数量
                        string extFieldName = string.Format("{0}_Qty",
                            rlDataObjectDetail.GetDynamicValue<string>("DObjectTypeId_Id"));
                        decimal reserveQty = rlDataObjectDetail.GetDynamicValue<decimal>("ReserveQty");
                        sumSupplyQty += reserveQty;
                        // Example: rows of type A with 3 and 4 and a row of type B with 2 give
                        // A_Qty 7 and B_Qty 2, and later SumSupply_Qty 9.
                        if (supplyFormQtys.Keys.Contains(extFieldName))
                        {
                            supplyFormQtys[extFieldName] += reserveQty;
                        }
                        else
                        {
                            supplyFormQtys.Add(extFieldName, reserveQty);
                        }

                        // 供应源单DSC动态对象
                        DynamicObject odssDetailData = new DynamicObject(odssDetailEntity.DynamicObjectType);
                        // The supply bill copy runs after this one, so where both copies set a
                        // field, the supply bill value is the one left on the detail row.
                        odssDetailData.CopyPropertyValues(rlDataObjectDetail, DataUtils.GetDFieldValueCallback);
                        // 供应单据源单
                        string supplyBillRowKey = string.Format("{0}|{1}|{2}", 
                            rlDataObjectDetail.GetDynamicValue<string>("DObjectTypeId_Id"),
                            rlDataObjectDetail.GetDynamicValue<string>("DBillId"),
                            rlDataObjectDetail.GetDynamicValue<string>("DBillEId"));
                        IGrouping<string, DynamicObject> supplyDataGroup;
                        // The key is supply bill type|bill id|entry id; when nothing matches, the
                        // detail row keeps only the values copied from the reservation row.
                        if (this.ODSSOption.SupplyBillDataGroups.TryGetValue(supplyBillRowKey, out supplyDataGroup))
                        {
                            DynamicObject supplyData = supplyDataGroup.First();
                            odssDetailData.CopyPropertyValues(supplyData, DataUtils.GetDFieldValueCallback);
                        }

                        // 主源
                        string srcRowKey = string.Format("{0}|{1}|{2}",
                            rlDataObjectDetail.GetDynamicValue<string>("FSRCFORMID"),
                            rlDataObjectDetail.GetDynamicValue<string>("FSRCINTERID"),
                            rlDataObjectDetail.GetDynamicValue<string>("FSRCENTRYID"));
                        IGrouping<string, DynamicObject> srcDataGroup;
                        // The detail row's source bill number and sequence come from the first
                        // matching source demand row; when nothing matches, they are not set here.
                        if (this.ODSSOption.SrcDemandDataGroups.TryGetValue(srcRowKey, out srcDataGroup))
                        {
                            DynamicObject srcData = srcDataGroup.First();
                            odssDetailData.SetDynamicObjectItemValue("DSrcBillNo", srcData.GetDynamicValue<string>("FSRCBILLNO"));
                            odssDetailData.SetDynamicObjectItemValue("DSrcSeq", srcData.GetDynamicValue<string>("FSRCSEQ"));
                        }

                        odssDetailCol.Add(odssDetailData);
                    }
                    // The grand total is added after the loop, so it is always present, with value
                    // 0 when no detail row was kept.
                    supplyFormQtys.Add("SumSupply_Qty", sumSupplyQty);
                    #endregion

                    // 设置各类型数量
                    OperateOption option = OperateOption.Create();
                    // The per-type totals and the grand total are passed to the copy below only
                    // through this option variable; this copy from the reservation row runs after
                    // the copy from the order row.
                    option.SetVariableValue("SupplyFormQtys", supplyFormQtys);
                    odssData.CopyPropertyValues(rlDataObject, DataUtils.GetEFieldValueCallback, option);

                    // 设置主键
                    odssData.SetDynamicObjectItemValue("ROWID", Guid.NewGuid().ToString());
                    // Each head row gets a fresh GUID as ROWID and is marked as expanded.
                    odssData.SetDynamicObjectItemValue("ROWEXPANDTYPE", (int)ExpandedState.EXPANDTYPEEXPAND);

                    // 设置上层父项和主源单
                    IGrouping<string, DynamicObject> pdDataGroup;
                    // The parent bill number and sequence come from the group keyed by the
                    // reservation row's FPARENT fields. The source bill number and sequence come
                    // from its FSRC key, checked against the same SrcDemandDataGroups lookup that
                    // the detail rows use.
                    if (this.ODSSOption.ParentDemandDataGroups.TryGetValue(currFormSrcRowKey, out pdDataGroup))
                    {
                        DynamicObject pdData = pdDataGroup.First();
                        odssData.SetDynamicObjectItemValue("EParentBillNo", pdData.GetDynamicValue<string>("FPARENTBILLNO"));
                        odssData.SetDynamicObjectItemValue("EParentSeq", pdData.GetDynamicValue<string>("FPARENTSEQ"));
                    }
                    IGrouping<string, DynamicObject> srcDemandDataGroup;
                    if (this.ODSSOption.SrcDemandDataGroups.TryGetValue(srcDemandRowKey, out srcDemandDataGroup))
                    {
                        DynamicObject srcDemandData = srcDemandDataGroup.First();
                        odssData.SetDynamicObjectItemValue("ESrcBillNo", srcDemandData.GetDynamicValue<string>("FSRCBILLNO"));
                        odssData.SetDynamicObjectItemValue("ESrcSeq", srcDemandData.GetDynamicValue<string>("FSRCSEQ"));
                    }

                    odssHeadDatas.Add(odssData);
                }
            }

            // 排序
            List<DynamicObject> odssHeadSorteds = new List<DynamicObject>();
            {
                // 按主项分组
                List<IGrouping<string, DynamicObject>> odssGroups = odssHeadDatas.GroupBy(g => g.GetDynamicValue<string>("ObjectTypeId_Id")).ToList();
                // GroupBy keeps groups in the order in which their first member appears, so
                // ObjectTypeId_Id groups stay in the order the heads were built; only the rows
                // inside each group are reordered.
                foreach (IGrouping<string, DynamicObject> odssGroup in odssGroups)
                {
                    odssHeadSorteds.AddRange(odssGroup.OrderBy(o =>
                    {
                        // 按BillSeq排序
                        string fid = o.GetDynamicValue<string>("BillSeq");
                        // The sort key is BillNo, an underscore and BillSeq padded to six digits.
                        // For bill X, seq 3 gives X_000003 and sorts before seq 12, which gives
                        // X_000012. A blank or non-numeric BillSeq counts as 0.
                        int fld = 0;
                        if (!fid.IsNullOrEmptyOrWhiteSpace())
                        {
                            int.TryParse(fid, out fld);
                        }
                        return string.Format("{0}_{1}", o.GetDynamicValue<string>("BillNo"), fld.ToString("000000"));
                    }));
                }

                // The sorted head rows, each carrying its filled Detail collection, become the
                // unit's output in FuncResult.
                this.ODSSOption.Result.FuncResult = odssHeadSorteds;
            }
        }
    }
}
