/*
 * Splits a component line's reservation demand across supply rows in four ways. FirstStep moves
 * free supply into in-range reservations that share its match key. TwoStep hands free supply to
 * CreateReserveData, and TreeStep takes quantity from other reservations through ChangeReserveData
 * and CreateReserveDataByReserve. In those three steps, each amount is charged against the
 * out-of-range reservation. FourStep tops up reservations from supply rows with matching keys,
 * without an out-of-range reservation. The steps share the ref counters baseMustQty and
 * nSupplyQty, the BaseAllocateQty written onto supply rows, and the NRESERVETYPE "3" mark that
 * TreeStep checks.
 */
#region

using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EntityHelper;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    ///     生产订单创建预留
    /// </summary>
    public partial class MoReserve : AbstractDynamicFormPlugIn
    {
        /// <summary>
        ///     Allocates free supply whose match key has a reservation in range,
        ///     adds the allocated quantity to that reservation and deducts it from the out-of-range reservation.
        /// </summary>
        /// <param name="ppbomEntryData"></param>
        /// <param name="rangeFreeSupplyDatas"></param>
        /// <param name="outRangePReserveData"></param>
        /// <param name="baseMustQty"></param>
        /// <param name="nSupplyQty"></param>
        /// <param name="dicrangePReserveDatas"></param>
        /// <param name="changeReserveDatas"></param>
        private void FirstStep(DynamicObject ppbomEntryData, IEnumerable<DynamicObject> rangeFreeSupplyDatas,
            DynamicObject outRangePReserveData, ref decimal baseMustQty, ref decimal nSupplyQty,
            Dictionary<string, IGrouping<string, DynamicObject>> dicrangePReserveDatas, List<DynamicObject> changeReserveDatas)
        {
            // Supply rows are used in list order. Each pass offers the smaller of nSupplyQty and
            // baseMustQty. Example: nSupplyQty 10, baseMustQty 8, row A free 5 and row B free 4. A
            // gives 5, leaving 5 and 3. B then gives 3, leaving the out-of-range reservation at 2
            // with baseMustQty 0, and the loop stops.
            foreach (var item in rangeFreeSupplyDatas)
            {
                // Free quantity is the supply minus what is already allocated and minus what other
                // reservations hold. For example, 20 - 8 - 7 = 5.
                var supplyCanQty = item.GetDynamicValue("BaseSupplyQty", 0m)
                                   - item.GetDynamicValue("BaseAllocateQty", 0m) -
                                   item.GetDynamicValue("LessReserveQty", 0m);
                var baseAllocateQty = item.GetDynamicValue("BaseAllocateQty", 0m);
                var matchKey = item.GetDynamicValue<string>("SupplyMatchKey");

                // A row is used only if it has free quantity and an in-range reservation group
                // under its SupplyMatchKey, because that group receives the allocated amount.
                if (supplyCanQty <= 0 || !dicrangePReserveDatas.TryGetValue(matchKey, out var availableReserveDatas))
                {
                    // 若可分配的量不够使用，则跳过当前循环，进行下一轮遍历
                    continue;
                }

                //可分配数量
                var allocateQty = nSupplyQty > baseMustQty ? baseMustQty : nSupplyQty;
                // The row can cover the whole remaining amount, so it is committed and the loop
                // ends. If either counter is already zero, allocateQty is zero, and this branch
                // runs with zero on the first eligible row.
                if (allocateQty <= supplyCanQty)
                {
                    item.SetDynamicObjectItemValue("BaseAllocateQty", baseAllocateQty + allocateQty);
                    //当前需要反写的数量小于等于总预留数量，则将当前行预留数设置为0
                    if (nSupplyQty > allocateQty)
                    {
                        // The out-of-range reservation keeps only what is still unmet. ChangeType
                        // is "3" while some remains and "4" when it drops to zero.
                        outRangePReserveData.SetDynamicObjectItemValue("NBASERSUPPLYQTY", nSupplyQty - allocateQty);
                        outRangePReserveData.SetDynamicObjectItemValue("NRESERVETYPE", "3");
                        //3:标识已分配
                        outRangePReserveData.SetDynamicObjectItemValue("ChangeType", "3");
                    }
                    else
                    {
                        outRangePReserveData.SetDynamicObjectItemValue("NBASERSUPPLYQTY", 0);
                        outRangePReserveData.SetDynamicObjectItemValue("NRESERVETYPE", "3");
                        outRangePReserveData.SetDynamicObjectItemValue("ChangeType", "4");
                    }


                    //抵减预留单中的数量
                    var reserveNoAllocateQty =
                        availableReserveDatas.FirstOrDefault().GetDynamicValue("NBASERSUPPLYQTY", 0m);
                    // Only the first reservation in the matched group is increased. Its
                    // NRESERVETYPE of "3" also makes TreeStep pass over it later.
                    availableReserveDatas.FirstOrDefault()
                        .SetDynamicObjectItemValue("NBASERSUPPLYQTY", reserveNoAllocateQty + allocateQty);
                    availableReserveDatas.FirstOrDefault().SetDynamicObjectItemValue("NRESERVETYPE", "3");
                    availableReserveDatas.FirstOrDefault().SetDynamicObjectItemValue("ChangeType", "3");
                    // BaseChangeQty is read back before adding, so it adds up every amount charged
                    // to this reservation across passes and steps.
                    var baseChangeQty = outRangePReserveData.GetDynamicValue("BaseChangeQty", 0m);
                    outRangePReserveData.SetDynamicObjectItemValue("BaseChangeQty", baseChangeQty + allocateQty);

                    // Removing and then adding keeps the out-of-range reservation in the list only
                    // once and moves it to the end.
                    if (changeReserveDatas.Contains(outRangePReserveData))
                    {
                        changeReserveDatas.Remove(outRangePReserveData);
                    }

                    changeReserveDatas.Add(outRangePReserveData);

                    // Both counters drop by the same amount, so the smaller one reaches zero. The
                    // caller sees the new values through ref.
                    nSupplyQty = nSupplyQty - allocateQty;
                    baseMustQty = baseMustQty - allocateQty;
                    break;
                }

                // The row cannot cover the rest, so all of its free quantity is taken and the loop
                // goes on. The remainder nSupplyQty - supplyCanQty stays positive here, because
                // supplyCanQty is less than allocateQty, which is at most nSupplyQty.
                item.SetDynamicObjectItemValue("BaseAllocateQty", baseAllocateQty + supplyCanQty);
                outRangePReserveData.SetDynamicObjectItemValue("NBASERSUPPLYQTY", nSupplyQty - supplyCanQty);
                outRangePReserveData.SetDynamicObjectItemValue("NRESERVETYPE", "3");
                outRangePReserveData.SetDynamicObjectItemValue("ChangeType", "3");
                //抵减预留单中的数量
                var reserveAllocateQty = availableReserveDatas.FirstOrDefault().GetDynamicValue("NBASERSUPPLYQTY", 0m);
                availableReserveDatas.FirstOrDefault()
                    .SetDynamicObjectItemValue("NBASERSUPPLYQTY", reserveAllocateQty + supplyCanQty);
                availableReserveDatas.FirstOrDefault().SetDynamicObjectItemValue("NRESERVETYPE", "3");
                availableReserveDatas.FirstOrDefault().SetDynamicObjectItemValue("ChangeType", "3");

                var reserveChangeQty = outRangePReserveData.GetDynamicValue("BaseChangeQty", 0m);
                outRangePReserveData.SetDynamicObjectItemValue("BaseChangeQty", reserveChangeQty + supplyCanQty);
                if (changeReserveDatas.Contains(outRangePReserveData))
                {
                    changeReserveDatas.Remove(outRangePReserveData);
                }

                changeReserveDatas.Add(outRangePReserveData);

                // There is no break here, because some demand is still unmet.
                nSupplyQty = nSupplyQty - supplyCanQty;
                baseMustQty = baseMustQty - supplyCanQty;
            }
        }

        /// <summary>
        /// Allocates free supply to the out-of-range reservation and creates new reservation data
        /// for the allocated quantity.
        /// </summary>
        /// <param name="ppbomEntryData"></param>
        /// <param name="supplyDatas"></param>
        /// <param name="outRangePReserveData"></param>
        /// <param name="baseMustQty"></param>
        /// <param name="nSupplyQty"></param>
        /// <param name="changeReserveDatas"></param>
        private void TwoStep(DynamicObject ppbomEntryData, IEnumerable<DynamicObject> supplyDatas,
            DynamicObject outRangePReserveData, ref decimal baseMustQty, ref decimal nSupplyQty, List<DynamicObject> changeReserveDatas)
        {
            // The out-of-range reservation's ReserveId is read once and passed to every
            // CreateReserveData call in this loop.
            var reserveId = outRangePReserveData.GetDynamicValue<long>("ReserveId");
            // This step allocates like FirstStep, but any row with free quantity qualifies,
            // whatever its match key. Instead of topping up an existing reservation, each
            // allocated part goes to CreateReserveData with type "2".
            foreach (var item in supplyDatas)
            {
                var supplyCanQty = item.GetDynamicValue("BaseSupplyQty", 0m)
                                   - item.GetDynamicValue("BaseAllocateQty", 0m) -
                                   item.GetDynamicValue("LessReserveQty", 0m);
                var baseAllocateQty = item.GetDynamicValue("BaseAllocateQty", 0m);

                // Rows whose supply is already used up, by allocations or other reservations, are
                // skipped.
                if (supplyCanQty <= 0)
                {
                    continue;
                }

                var allocateQty = nSupplyQty > baseMustQty ? baseMustQty : nSupplyQty;
                //可分配数量
                if (allocateQty <= supplyCanQty)
                {
                    // Remaining demand fits in this row. The row's allocation grows by that
                    // amount, and the loop ends after the reservation call.
                    item.SetDynamicObjectItemValue("BaseAllocateQty", baseAllocateQty + allocateQty);
                    //当前需要反写的数量小于等于总预留数量，则将当前行预留数设置为0
                    if (nSupplyQty > allocateQty)
                    {
                        outRangePReserveData.SetDynamicObjectItemValue("NBASERSUPPLYQTY", nSupplyQty - allocateQty);
                        outRangePReserveData.SetDynamicObjectItemValue("NRESERVETYPE", "3");
                        //3:标识已分配
                        outRangePReserveData.SetDynamicObjectItemValue("ChangeType", "3");
                    }
                    else
                    {
                        outRangePReserveData.SetDynamicObjectItemValue("NBASERSUPPLYQTY", 0);
                        outRangePReserveData.SetDynamicObjectItemValue("NRESERVETYPE", "3");
                        outRangePReserveData.SetDynamicObjectItemValue("ChangeType", "4");
                    }

                    var baseChangeQty = outRangePReserveData.GetDynamicValue("BaseChangeQty", 0m);
                    outRangePReserveData.SetDynamicObjectItemValue("BaseChangeQty", baseChangeQty + allocateQty);
                    // The reservation is removed and added back so that it appears only once in
                    // changeReserveDatas.
                    if (changeReserveDatas.Contains(outRangePReserveData))
                    {
                        changeReserveDatas.Remove(outRangePReserveData);
                    }

                    changeReserveDatas.Add(outRangePReserveData);

                    // CreateReserveData is called once per row used. With nSupplyQty 6,
                    // baseMustQty 6 and rows free 4 and 10, the calls receive 4 and then 2.
                    CreateReserveData(ppbomEntryData, item, allocateQty, reserveId, "2");
                    baseMustQty = baseMustQty - allocateQty;
                    nSupplyQty = nSupplyQty - allocateQty;
                    break;
                }

                //当前需要反写的数量大于等于总预留数量,则将当前行修改预留数设置为总共需反写的数量，继续遍历剩余行
                item.SetDynamicObjectItemValue("BaseAllocateQty", baseAllocateQty + supplyCanQty);
                // The remainder stays positive on this path, so ChangeType is always "3" here and
                // never "4".
                outRangePReserveData.SetDynamicObjectItemValue("NBASERSUPPLYQTY", nSupplyQty - supplyCanQty);
                outRangePReserveData.SetDynamicObjectItemValue("NRESERVETYPE", "3");
                outRangePReserveData.SetDynamicObjectItemValue("ChangeType", "3");

                var reserveChangeQty = outRangePReserveData.GetDynamicValue("BaseChangeQty", 0m);
                outRangePReserveData.SetDynamicObjectItemValue("BaseChangeQty", reserveChangeQty + supplyCanQty);
                if (changeReserveDatas.Contains(outRangePReserveData))
                {
                    changeReserveDatas.Remove(outRangePReserveData);
                }

                changeReserveDatas.Add(outRangePReserveData);

                // The partial amount taken from this row also goes into its own CreateReserveData
                // call before the next row is tried.
                CreateReserveData(ppbomEntryData, item, supplyCanQty, reserveId, "2");
                nSupplyQty = nSupplyQty - supplyCanQty;
                baseMustQty = baseMustQty - supplyCanQty;
            }
        }

        /// <summary>
        /// Roll provision。
        /// </summary>
        /// <param name="ppbomEntryData"></param>
        /// <param name="weekSupplyDatas"></param>
        /// <param name="outRangePReserveData"></param>
        /// <param name="baseMustQty"></param>
        /// <param name="nSupplyQty"></param>
        /// <param name="dicMatchKeyReserveDatas"></param>
        private void TreeStep(DynamicObject ppbomEntryData, IEnumerable<DynamicObject> weekSupplyDatas,
            DynamicObject outRangePReserveData,
            ref decimal baseMustQty, ref decimal nSupplyQty,
            Dictionary<string, IGrouping<string, DynamicObject>> dicMatchKeyReserveDatas)
        {
            // Every reservation created in this step is linked to this ReserveId.
            var reserveId = outRangePReserveData.GetDynamicValue<long>("ReserveId");

            // 遍历供应源进行抵减
            foreach (var item in weekSupplyDatas)
            {
                // Each inner pass lowers both counters by the smaller of the two. So after the
                // inner loop breaks, one counter is zero and this check ends the outer loop.
                if (nSupplyQty <= 0 || baseMustQty <= 0)
                {
                    break;
                }

                // Unlike the other steps, LessReserveQty is not subtracted, so quantity held by
                // other reservations counts as available. This step then takes that quantity over.
                var supplyCanQty = item.GetDynamicValue("BaseSupplyQty", 0m) -
                                   item.GetDynamicValue("BaseAllocateQty", 0m);
                if (supplyCanQty <= 0)
                {
                    continue;
                }

                var baseAllocateQty = item.GetDynamicValue("BaseAllocateQty", 0m);
                var lessReserveQty = item.GetDynamicValue("LessReserveQty", 0m);
                var matchKey = item.GetDynamicValue<string>("SupplyMatchKey");

                // Supply rows without reservations under their match key are passed over.
                if (dicMatchKeyReserveDatas.TryGetValue(matchKey, out var availableReserveDatas))
                {
                    // 遍历预留数据进行抵减
                    foreach (var reserveData in availableReserveDatas)
                    {
                        //如果当前循环预留为本次回写的预留，则跳过当前本次循环
                        var nreservetype = reserveData.GetDynamicValue<string>("NRESERVETYPE");
                        // Reservations already marked "3" are skipped. This includes the
                        // out-of-range reservation and rows topped up by FirstStep or FourStep.
                        // Reservations reduced here are not marked "3".
                        if (nreservetype == "3") continue;

                        // NBASERSUPPLYQTY is how much the reservation still holds, which is the
                        // most that can be taken from it.
                        var reservenBaseSupplyQty = reserveData.GetDynamicValue("NBASERSUPPLYQTY", 0m);
                        // 计算调整量
                        var nAllocateQty = nSupplyQty > baseMustQty ? baseMustQty : nSupplyQty;
                        // The reservation can cover the rest of the demand. It is reduced, the
                        // amount is transferred, and the scan over this row's reservations stops.
                        if (nAllocateQty <= reservenBaseSupplyQty)
                        {
                            // 调整供应源数据
                            item.SetDynamicObjectItemValue("BaseAllocateQty", baseAllocateQty + nAllocateQty);
                            // The hold on the supply row shrinks by the amount taken and is
                            // floored at zero. For example, a hold of 3 with 5 taken becomes 0.
                            item.SetDynamicObjectItemValue("LessReserveQty",
                                lessReserveQty - nAllocateQty > 0 ? lessReserveQty - nAllocateQty : 0);

                            // 调整预留数据
                            reserveData.SetDynamicObjectItemValue("NBASERSUPPLYQTY",
                                reservenBaseSupplyQty - nAllocateQty);
                            reserveData.SetDynamicObjectItemValue("ChangeType", "3");

                            // The out-of-range reservation is left at the unmet remainder, with
                            // ChangeType "4" once nothing remains.
                            if (nSupplyQty > nAllocateQty)
                            {
                                outRangePReserveData.SetDynamicObjectItemValue("NBASERSUPPLYQTY",
                                    nSupplyQty - nAllocateQty);
                                outRangePReserveData.SetDynamicObjectItemValue("NRESERVETYPE", "3");
                                //3:标识已分配
                                outRangePReserveData.SetDynamicObjectItemValue("ChangeType", "3");
                            }
                            else
                            {
                                outRangePReserveData.SetDynamicObjectItemValue("NBASERSUPPLYQTY", 0);
                                outRangePReserveData.SetDynamicObjectItemValue("NRESERVETYPE", "3");
                                outRangePReserveData.SetDynamicObjectItemValue("ChangeType", "4");
                            }

                            // 创建新预留数据
                            ChangeReserveData(ppbomEntryData, reserveData, outRangePReserveData, nAllocateQty, "2");
                            // ChangeReserveData and CreateReserveDataByReserve both get the
                            // reserved row and the amount moved. The new reservation carries
                            // ReserveId and type "2".
                            CreateReserveDataByReserve(ppbomEntryData, reserveData, nAllocateQty, reserveId, "2");

                            // 跳出循环
                            baseMustQty = baseMustQty - nAllocateQty;
                            nSupplyQty = nSupplyQty - nAllocateQty;
                            break;
                        }

                        // 调整供应源数据
                        baseAllocateQty += reservenBaseSupplyQty;
                        // The reservation holds less than the remaining demand, so all of it is
                        // taken. Example: nSupplyQty 6, baseMustQty 6, and reservations holding 4
                        // and 5. The first is drained to 0 with ChangeType "4", leaving 2 and 2.
                        // The second drops to 3, and the out-of-range reservation ends at 0.
                        item.SetDynamicObjectItemValue("BaseAllocateQty", baseAllocateQty);
                        // baseAllocateQty and lessReserveQty are updated after each write. If more
                        // than one reservation is drained for the same supply line, each write
                        // adds to the previous write.
                        lessReserveQty = lessReserveQty - reservenBaseSupplyQty > 0 ? lessReserveQty - reservenBaseSupplyQty : 0;
                        // The running hold is written back after each drain, so draining several
                        // reservations for one row reduces it step by step.
                        item.SetDynamicObjectItemValue("LessReserveQty", lessReserveQty);
                        // 调整预留数据
                        reserveData.SetDynamicObjectItemValue("NBASERSUPPLYQTY", 0);
                        // A reservation with nothing left still comes through here, with a zero
                        // amount.
                        reserveData.SetDynamicObjectItemValue("ChangeType", "4");

                        // The remainder is positive, because this path runs only when the
                        // reservation held less than the amount requested.
                        outRangePReserveData.SetDynamicObjectItemValue("NBASERSUPPLYQTY",
                            nSupplyQty - reservenBaseSupplyQty);
                        outRangePReserveData.SetDynamicObjectItemValue("NRESERVETYPE", "3");
                        //3:标识已分配
                        outRangePReserveData.SetDynamicObjectItemValue("ChangeType", "3");

                        // 创建新预留数据
                        ChangeReserveData(ppbomEntryData, reserveData, outRangePReserveData, reservenBaseSupplyQty,
                            "2");
                        // The drained quantity is recorded through the same two calls as the
                        // partial case, this time with the reservation's full amount.
                        CreateReserveDataByReserve(ppbomEntryData, reserveData, reservenBaseSupplyQty, reserveId, "2");

                        // The loop goes on to the next reservation under the same match key.
                        nSupplyQty = nSupplyQty - reservenBaseSupplyQty;
                        baseMustQty = baseMustQty - reservenBaseSupplyQty;
                    }
                }
            }
        }


        /// <summary>
        /// 根据匹配关系Key查找目标单据
        /// </summary>
        /// <param name="ppbomEntryData">当前行</param>
        /// <param name="supplyDatas">供应源</param>
        /// <param name="baseMustQty">目标单位数量</param>
        /// <param name="igPPBOMReserveDatas"></param>
        void FourStep(DynamicObject ppbomEntryData, IEnumerable<DynamicObject> supplyDatas,
            IEnumerable<DynamicObject> weekSupplyDatas, ref decimal baseMustQty, IGrouping<string, DynamicObject> igPPBOMReserveDatas)
        {
            // Reservations are grouped by RSupplyMatchKey. GroupBy produces no empty groups, so
            // FirstOrDefault below always returns a reservation.
            var dicMatchKeyReserveDatas = igPPBOMReserveDatas
                .GroupBy(g => g.GetDynamicValue<string>("RSupplyMatchKey")).ToDictionary(d => d.Key);

            List<string> rangePReserveMatchKeys = new List<string>();

            // The key list comes from the same rows as the dictionary. So every supply row that
            // passes the filter below finds its group in TryGetValue.
            rangePReserveMatchKeys = igPPBOMReserveDatas.Select(s => s.GetDynamicValue<string>("RSupplyMatchKey")).ToList();

            //找出与当前预留匹配规则一致的供应源数据
            var nowSupplyData = supplyDatas.Where(w =>
                rangePReserveMatchKeys.Contains(w.GetDynamicValue<string>("SupplyMatchKey")));
            // Only baseMustQty is tracked here. No out-of-range reservation is reduced and nothing
            // is collected for change; free supply goes straight into the first reservation of the
            // matching group.
            foreach (var item in nowSupplyData)
            {
                // Free quantity is computed as in FirstStep, so quantity held by other
                // reservations is left alone.
                var supplyCanQty = item.GetDynamicValue("BaseSupplyQty", 0m) -
                                   item.GetDynamicValue("BaseAllocateQty", 0m) -
                                   item.GetDynamicValue("LessReserveQty", 0m);

                var baseAllocateQty = item.GetDynamicValue("BaseAllocateQty", 0m);
                var matchKey = item.GetDynamicValue<string>("SupplyMatchKey");

                // Rows with nothing free are skipped without touching any reservation.
                if (supplyCanQty <= 0)
                {
                    continue;
                }

                //如果供应源可分配数据大于预留数量，则直接将预留数量跟供应源数量抵减
                if (dicMatchKeyReserveDatas.TryGetValue(matchKey, out var availableReserveDatas))
                {
                    // Demand fits in this row. With baseMustQty 5 and 8 free, the row's allocation
                    // and the reservation each grow by 5, baseMustQty becomes 0, and the loop
                    // stops. If baseMustQty is already zero, the first eligible row takes this
                    // branch with zero.
                    if (baseMustQty <= supplyCanQty)
                    {
                        item.SetDynamicObjectItemValue("BaseAllocateQty", baseAllocateQty + baseMustQty);
                        //抵减预留单中的数量
                        var reservebaseSupplyQty =
                            availableReserveDatas.FirstOrDefault().GetDynamicValue("NBASERSUPPLYQTY", 0m);
                        availableReserveDatas.FirstOrDefault()
                            .SetDynamicObjectItemValue("NBASERSUPPLYQTY", reservebaseSupplyQty + baseMustQty);
                        // Marking the reservation "3" makes TreeStep pass over it later.
                        availableReserveDatas.FirstOrDefault().SetDynamicObjectItemValue("NRESERVETYPE", "3");
                        availableReserveDatas.FirstOrDefault().SetDynamicObjectItemValue("ChangeType", "3");
                        baseMustQty = 0;
                        break;
                    }
                    else
                    {
                        // The row cannot cover the demand, so all of its free quantity is taken.
                        // With baseMustQty 12 and 8 free, 4 remains for the next matching row.
                        item.SetDynamicObjectItemValue("BaseAllocateQty", baseAllocateQty + supplyCanQty);
                        //抵减预留单中的数量
                        var reserveAllocateQty =
                            availableReserveDatas.FirstOrDefault().GetDynamicValue("NBASERSUPPLYQTY", 0m);
                        availableReserveDatas.FirstOrDefault()
                            .SetDynamicObjectItemValue("NBASERSUPPLYQTY", reserveAllocateQty + supplyCanQty);
                        availableReserveDatas.FirstOrDefault().SetDynamicObjectItemValue("NRESERVETYPE", "3");
                        availableReserveDatas.FirstOrDefault().SetDynamicObjectItemValue("ChangeType", "3");
                        baseMustQty = baseMustQty - supplyCanQty;
                        continue;
                    }
                }
            }
        }
    }
}
