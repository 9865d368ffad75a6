/*
 * Turns the collected demand and supply records into SplitDataEntities. A record that already has
 * a supply org passes through as the same instance. A record with no supply org is split by supply
 * ratio only when both split flags are on and its material has supply entries whose ratios add up
 * to more than zero. In every other case, a requirement-order record is cloned with its supply org
 * set to its demand org, and any other record passes through unchanged. Split clones get prorated
 * base quantities rounded to the base unit's precision, with the last clone absorbing the rounding
 * remainder.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.WriteOff;
using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Linq;


namespace IxbeNo.MFG.PLN.App.Core.WriteOff.SplitBillPolicy
{
    /// <summary>
    /// 默认需求合单拆分
    /// </summary>
    public class DefaultSplitBillAction : WriteOffLogicalUnit<WriteOffDefaultPolicyElement>
    {
        #region InputProperty

        [InputProperty]
        public WriteOffPlugInProxy EventProxy { get; set; }

        [InputProperty]
        public Context Context { get; set; }

        [InputProperty]
        public OperateOption Option { get; set; }

        [InputProperty]
        public IEnumerable<DynamicObject> CollectDataEntities { get; set; }

        /// <summary>
        /// Keyed by material id, as read at the ratio lookup. Each value holds a SUPPLYMANAGEENTRY
        /// collection whose rows carry FSUPRate and SupplyOrgId_Id.
        /// </summary>
        [InputProperty]
        public Dictionary<long, DynamicObject> DctSupplyManageData { get; set; }

        /// <summary>
        /// Keyed by base unit id. The split path reads its Precision value, and an id that is
        /// missing throws KeyNotFoundException.
        /// </summary>
        [InputProperty]
        public Dictionary<long, DynamicObject> DctUnitData { get; set; }

        #endregion

        #region OutputProperty

        [OutputProperty]
        public IEnumerable<DynamicObject> SplitDataEntities { get; set; }

        #endregion


        public override string Name
        {
            get
            {
                return "DefaultSplitBillAction";
            }
        }

        /// <summary>
        /// 按物料拆分
        /// </summary>
        public override void Do()
        {
            List<DynamicObject> list = new List<DynamicObject>();

            // Ratio splitting needs both IsSplitForecastBill and IsSplitWriteOffBill to be set; if
            // either is off, this non-split branch runs.
            if (!(Configuration.WriteOffArgs.IsSplitForecastBill && Configuration.WriteOffArgs.IsSplitWriteOffBill))
            {
                // 不分单时
                foreach (DynamicObject dataEntity in CollectDataEntities)
                {
                    // The supply org id is compared as the text "0", so only a value whose string
                    // form is exactly "0" counts as having no supply org.
                    if (!dataEntity["SupplyOrgId_Id"].ToString().Equals("0"))
                    {
                        list.Add(dataEntity);
                    }
                    else
                    {
                        // 2024-07-25 修改： 对于需求订单的逻辑是供应组织等于需求组织
                        // 改动文档： 《PLN_核销合单拆分不同供应组织_本期-详细设计说明书_V9.0 2024-07-25》
                        if (dataEntity["RelationFormId_Id"].Equals("PLN_REQUIREMENTORDER"))
                        {
                            // The clone keeps the original record intact in CollectDataEntities,
                            // while the output receives a copy with the demand org as its supply
                            // org.
                            DynamicObject newDataEntity = OrmUtils.Clone(dataEntity, false, true) as DynamicObject;
                            newDataEntity["SupplyOrgId_Id"] = newDataEntity["DemandOrgId_Id"];
                            // A fresh sequential id stops the clone from sharing its key with the
                            // record it was copied from.
                            newDataEntity["Id"] = SequentialGuid.NewGuid().ToString("N");
                            list.Add(newDataEntity);
                        }
                        else
                        {
                            list.Add(dataEntity);
                        }
                    }
                }
            }
            else
            {
                // 分单时
                foreach (DynamicObject dataEntity in CollectDataEntities)
                {
                    if (!dataEntity["SupplyOrgId_Id"].ToString().Equals("0"))
                    {
                        list.Add(dataEntity);
                    }
                    else
                    {
                        DynamicObject supplyManageData = null;
                        // TryGetValue leaves supplyManageData null when the material has no entry,
                        // which sends the record to the non-split branch.
                        DctSupplyManageData.TryGetValue(Convert.ToInt64(dataEntity["MaterialId_Id"]), out supplyManageData);
                        // A material with no supply-ratio entry, or whose ratios add up to zero,
                        // is not split and falls to the branch below.
                        if (supplyManageData != null
                            && (supplyManageData["SUPPLYMANAGEENTRY"] as DynamicObjectCollection).Sum(o => Convert.ToDecimal(o["FSUPRate"])) != 0)
                        {
                            DynamicObjectCollection dycSupplyManageEntry = supplyManageData["SUPPLYMANAGEENTRY"] as DynamicObjectCollection;

                            // The ratio total is not zero here, so the division below is safe.
                            decimal fsupRateTotal = dycSupplyManageEntry.ToList().Sum(o => Convert.ToDecimal(o["FSUPRate"]));

                            // This running total of the quantities already assigned lets the last
                            // entry take the exact remainder.
                            decimal splitBaseQty = 0;

                            for (int i = 0; i < dycSupplyManageEntry.Count; i++)
                            {
                                // 按供货比例拆分数据
                                DynamicObject newDataEntity = OrmUtils.Clone(dataEntity, false, true) as DynamicObject;
                                // Only the first clone keeps the executed quantities. Zeroing them
                                // on the others stops the executed amount from being counted once
                                // per supply org.
                                if (i > 0)
                                {
                                    newDataEntity["BaseExecQty"] = 0;
                                    newDataEntity["ExecQty"] = 0;
                                }

                                //同一个物料 在拥有多个供应商的情况下 保留位数以产品明细重的物料主单位为准

                                DynamicObject materialUnitData = DctUnitData[Convert.ToInt64(dataEntity["BaseUnitID_Id"])];
                                // The precision comes from the original record's base unit, so
                                // every clone of one material rounds the same way.
                                int firstPrecision = Convert.ToInt32(materialUnitData["Precision"]);

                                // Each share is BaseQty × rate ÷ total rate. For example, BaseQty
                                // 10, rates 1, 1 and 1 (total 3) and precision 2 give 3.33 and
                                // 3.33 here.
                                newDataEntity["BaseQty"] = MathUtil.Round(Convert.ToDecimal(dataEntity["BaseQty"]) * Convert.ToDecimal(dycSupplyManageEntry[i]["FSUPRate"]) / fsupRateTotal, firstPrecision);

                                // 最后一个需要调整下 拆分的值
                                if (i == dycSupplyManageEntry.Count - 1)
                                {
                                    // The last entry's rounded share is overwritten with the
                                    // remainder, so the clones add up exactly to the original. In
                                    // the example, 10 − 6.66 = 3.34.
                                    newDataEntity["BaseQty"] = Convert.ToDecimal(dataEntity["BaseQty"]) - splitBaseQty;
                                }

                                // 拆分的数量
                                splitBaseQty += Convert.ToDecimal(newDataEntity["BaseQty"]);

                                // 按主库存单位拆分问题（每次核销的数据都为核销剩余的需求或者供应）
                                newDataEntity["BaseWriteOffQty"] = newDataEntity["BaseQty"];

                                // Each clone takes the supply org from its ratio entry, so one
                                // record with no supply org becomes one record per entry.
                                long suppLierId = Convert.ToInt64(dycSupplyManageEntry[i]["SupplyOrgId_Id"]);
                                newDataEntity["SupplyOrgId_Id"] = suppLierId;
                                newDataEntity["Id"] = SequentialGuid.NewGuid().ToString("N");

                                // 数量为清理小数位后的基本数量
                                //(将算出的结果 同都置为物料主单位级得基本单位数量  
                                newDataEntity["Qty"] =
                                    AppServiceContext.ConvertService.GetDestUnitQtyByBaseQty(Context,
                                                                                             Convert.ToInt64(newDataEntity["MaterialId_Id"]),
                                                                                             Convert.ToInt64(newDataEntity["UnitId_Id"]),
                                                                                             Convert.ToDecimal(newDataEntity["BaseQty"]));

                                // Qty is not prorated directly. It is recomputed from the clone's
                                // rounded BaseQty into the record's own unit through the
                                // conversion service, and WriteOffQty then mirrors it, just as
                                // BaseWriteOffQty mirrors BaseQty.
                                newDataEntity["WriteOffQty"] = newDataEntity["Qty"];

                                list.Add(newDataEntity);
                            }
                        }
                        else
                        {
                            // 2024-07-25 修改： 对于需求订单的逻辑是供应组织等于需求组织
                            // 改动文档： 《PLN_核销合单拆分不同供应组织_本期-详细设计说明书_V9.0 2024-07-25》
                            if (dataEntity["RelationFormId_Id"].Equals("PLN_REQUIREMENTORDER"))
                            {
                                // Same requirement-order handling as in the non-split branch: the
                                // supply org becomes the demand org, on a clone with a new id.
                                DynamicObject newDataEntity = OrmUtils.Clone(dataEntity, false, true) as DynamicObject;
                                newDataEntity["SupplyOrgId_Id"] = newDataEntity["DemandOrgId_Id"];
                                newDataEntity["Id"] = SequentialGuid.NewGuid().ToString("N");
                                list.Add(newDataEntity);
                            }
                            else
                            {
                                // Records that are not requirement orders keep a supply org of 0
                                // and are passed through uncloned.
                                list.Add(dataEntity);
                            }
                        }
                    }
                }
            }

            // The output is a new list, but pass-through entries are the same objects as in
            // CollectDataEntities, so later changes to them reach both sequences.
            SplitDataEntities = list;
        }
    }
}
