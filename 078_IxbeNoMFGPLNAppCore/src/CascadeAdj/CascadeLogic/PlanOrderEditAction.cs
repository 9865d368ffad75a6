/*
 * Applies cascade adjustment rows to plan order bills. GetBillAdjustRow narrows the rows, after
 * the base filter, to those with no related entry id. EditBillData then walks each row: type "A"
 * rows become new plan orders built through an add-new bill view, type "C" rows are queued for
 * SetBillStatus's "HandClose", and other rows rewrite quantities (recomputing BOM entry
 * quantities) and dates (recomputing BOM demand dates). dicAddRowMapp links each adjustment row to
 * the plan order created for it and is not cleared, so CreatePlanOrder must run (through
 * EditBillData) before RecordRelation writes bill numbers and ids back and publishes the new
 * orders under "AddNewPlanOrder".
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeLogic
{
    /// <summary>
    /// 修改计划订单
    /// </summary>
    public class PlanOrderEditAction : AbstractCascadeToEdit
    {
        /// <summary>
        /// 记录单据新增行跟现有单据行的对应关系
        /// key是新增行,value是现有单据行
        /// </summary>
        Dictionary<DynamicObject, DynamicObject> dicAddRowMapp = new Dictionary<DynamicObject, DynamicObject>();

        public PlanOrderEditAction(Context ctx) : base(ctx, "PLN_PLANORDER") { }

        /// <summary>
        /// 获取需要改单的分录数据
        /// </summary>
        /// <param name="adjEntryData">调整记录单分录</param>
        /// <returns></returns>
        public override List<DynamicObject> GetBillAdjustRow(IEnumerable<DynamicObject> adjEntryData)
        {
            var returnData = new List<DynamicObject>();
            // Null or empty input returns an empty list without calling the base filter.
            if (ListUtils.IsEmpty(adjEntryData))
            {
                return returnData;

            }

            // The base filter runs first; the loop below keeps only the rows whose
            // ARelationEntryId is null, empty or whitespace.
            adjEntryData = base.GetBillAdjustRow(adjEntryData);

            foreach (var item in adjEntryData)
            {
                var adjType = item.GetDynamicValue("AdjType", "");

                var relationId = item.GetDynamicValue("ARelationEntryId", "");
                //没得关联行id,认为是新增
                if (string.IsNullOrWhiteSpace(relationId))
                {
                    returnData.Add(item);

                }
            }


            return returnData;
        }

        /// <summary>
        /// 编辑单据数据
        /// </summary>
        /// <param name="lstAjdRows">传入的数据</param>
        /// <param name="lstBillData">需要修改的单据数据</param>
        /// <returns></returns>
        public override List<KeyValuePair<object, object>> EditBillData(List<DynamicObject> lstAjdRows, List<DynamicObject> lstBillData)
        {
            var lstResult = new List<KeyValuePair<object, object>>();

            // Returns early only when both lists are empty.
            if (ListUtils.IsEmpty(lstBillData) && ListUtils.IsEmpty(lstAjdRows))
            {
                return lstResult;
            }
            // Bills are indexed by Id so that each adjustment row can find its bill through
            // ARelationInterId; ToDictionary throws if two bills share an Id.
            var dicBillData = lstBillData.ToDictionary(p => p.GetDynamicValue("Id", 0L));


            var lstAddNewEntryRow = new List<DynamicObject>(); //新增计划订单行


            foreach (var rowInfo in lstAjdRows)
            {
                //根据不同的调整操作类型进行处理
                var adjType = rowInfo.GetDynamicValue("AdjType", "");

                // "A" is matched case-insensitively, while "C" below is compared with ordinal
                // equality; "A" rows skip the description and quantity logic entirely and are
                // handled after the loop.
                if (StringUtils.EqualsIgnoreCase(adjType, "A"))
                {
                   
                    lstAddNewEntryRow.Add(rowInfo);
                    continue;

                }

                var relationInterId = rowInfo.GetDynamicValue("ARelationInterId", 0L);

                // The indexer throws KeyNotFoundException when ARelationInterId is not among the
                // passed bills.
                var planOrder = dicBillData[relationInterId];

                // Appends the localized suffix to the description text in the user's locale; this
                // runs for every non-"A" row, closing rows included, so two rows pointing at the
                // same bill append it twice.
                var description = planOrder.GetDynamicValue<LocaleValue>("Description", null)[_context.UserLocale.LCID] + ResManager.LoadKDString("级联调整", "015094000026827", SubSystemType.MFG);

                planOrder.SetDynamicObjectItemValue("Description", description);

                if (adjType == "C")
                {
                    //关闭计划订单数据
                    lstResult.Add(new KeyValuePair<object, object>(planOrder["Id"], planOrder));
                    continue;
 
                }

                var baseDsdQty = rowInfo.GetDynamicValue("ABaseQty", 0m);
                var dsdQty = rowInfo.GetDynamicValue("AAdjustQty", 0m);
                var baseDsdAdjQty = rowInfo.GetDynamicValue("ABaseAdjustQty", 0m);

              
                // The quantity is rewritten only when the adjusted quantity is positive and
                // differs from ABaseQty, e.g. ABaseQty 100, AAdjustQty 80, ABaseAdjustQty 80 sets
                // FirmQty and SugQty to 80 and both base fields to 80.
                if (dsdQty > 0 && baseDsdQty != dsdQty)
                {
                    // BaseFirmQty must be set before ResetAllPlBomEntryQty runs, because
                    // ResetPlBomQty reads it as the parent quantity.
                    planOrder["FirmQty"] = dsdQty;
                    planOrder["BaseFirmQty"] = baseDsdAdjQty;
                    planOrder["SugQty"] = dsdQty;    //计划订单数量
                    planOrder["BaseSugQty"] = baseDsdAdjQty;

                    //数量调整后要修改BOM
                    var subHead = planOrder["PLSubHead"] as DynamicObjectCollection;
                    // Only the first sub-head row is updated; a bill without sub-head rows leaves
                    // subHeadMain null.
                    var subHeadMain = subHead.FirstOrDefault();

                    // Base yield is the new base quantity times YieldRate percent, e.g. 80 * 95 /
                    // 100 = 76.
                    subHeadMain["BaseYieldQty"] = baseDsdAdjQty * subHeadMain.GetDynamicValue("YieldRate", 0m) / 100;

                    //处理计划订单BOM
                    ResetAllPlBomEntryQty(planOrder);


                }

                // 需求日期有修改这写入 走这样无需影响到编辑状态
                var dsDate = rowInfo.GetDynamicValue("ADsAdjDate", DateTime.MinValue);
                var date= rowInfo.GetDynamicValue("ADate", DateTime.MinValue);
                // This branch is independent of the quantity branch, so one row can change both
                // quantity and dates; MinValue means the date was not supplied.
                if (dsDate > DateTime.MinValue && dsDate != date)
                {
                    //受单据影响  单头 计划开始日期 计划完工日期 ，从单取出来进行调整
                    planOrder["PlanStartDate"] = rowInfo.GetDynamicValue("APlanStartDate", DateTime.MinValue);
                    planOrder["PlanFinishDate"] = dsDate;
                    planOrder["FirmStartDate"] = rowInfo.GetDynamicValue("APlanStartDate", DateTime.MinValue);
                    planOrder["FirmFinishDate"] = dsDate;
                    //需求日期处理
                    ResetPlBomDemandDate(planOrder);

                }

            }

            // New plan orders are appended to the caller's lstBillData, not to lstResult, so they
            // reach the caller through that shared list.
            if (!ListUtils.IsEmpty(lstAddNewEntryRow))
            {
                //新增计划订单
                lstBillData.AddRange(CreatePlanOrder(lstAddNewEntryRow));

            }

            return lstResult;
        }

        /// <summary>
        /// 创建计划订单单据
        /// </summary>
        /// <param name="lstAddNewEntryRow"></param>
        private List<DynamicObject> CreatePlanOrder(List<DynamicObject> lstAddNewEntryRow)
        {
            var lstResult = new List<DynamicObject>();
            if (ListUtils.IsEmpty(lstAddNewEntryRow))
            {
                return lstResult;
            }

            // PPBOM rows from AddPPBomDataRowDic are re-keyed by RowId so they can be matched to
            // adjustment rows by CascadeRowID; duplicate RowIds throw.
            var dicAddPPData = AddPPBomDataRowDic.Values.ToDictionary(p => p.GetDynamicValue("RowId", (string)null));

            // One add-new view serves every row; CreateNewData is called at the top of each
            // iteration before its fields are filled.
            var billCreateView = MFGBaseDataHelperUtil.CreateBillAddNewView(_context, this.billMetaData);

            foreach (var rowInfo in lstAddNewEntryRow)
            {
                var dsdQty = rowInfo.GetDynamicValue("AAdjustQty", 0m);
                if (dsdQty <= 0)
                {
                    // Skipped rows get no entry in dicAddRowMapp, so RecordRelation leaves their
                    // relation fields untouched.
                    continue;//数量<=0时不处理
                }

                DynamicObject ppBomRow = null;

                var dsdRowId = rowInfo.GetDynamicValue("CascadeRowID", default(string));

                // Throws when no PPBOM row carries this CascadeRowID.
                ppBomRow = dicAddPPData[dsdRowId];

                var materialInfo = rowInfo["AMaterialId"] as DynamicObject;

                // The bill type depends on the PlanningStrategy of the material's first
                // MaterialPlan row.
                var masterPlaninfo = (materialInfo["MaterialPlan"] as DynamicObjectCollection).FirstOrDefault();

                var strategy = masterPlaninfo.GetDynamicValue<string>("PlanningStrategy", null);


                billCreateView.Model.CreateNewData();

                billCreateView.Model.DataObject["FFormId"] = "PLN_PLANORDER";

                // Strategy "0" selects the first bill type id; any other value, null included,
                // selects the second.
                var billTypeId = strategy == "0" ? "4c1b07214adb4651aa2437ef48738af9" : "77ddfb5c4daa44d288b4e9efbd768e94";

                billCreateView.Model.SetValue("FBillTypeID", billTypeId);
                // Demand and supply organization both come from the same ABizOrgId.
                billCreateView.Model.SetValue("FDemandOrgId", rowInfo.GetDynamicValue("ABizOrgId_Id", 0L));

                billCreateView.Model.SetValue("FSupplyOrgId", rowInfo.GetDynamicValue("ABizOrgId_Id", 0L));
                billCreateView.Model.SetValue("FMaterialId", rowInfo.GetDynamicValue("AMaterialId_Id", 0L));

                // Aux property, unit, MTO number and owner come from the matched PPBOM row;
                // quantity and finish date come from the adjustment row.
                billCreateView.Model.SetValue("FAuxPropId", ppBomRow.GetDynamicValue("AuxPropID_Id", 0L));

                billCreateView.Model.SetValue("FUnitId", ppBomRow.GetDynamicValue("UnitID_Id", 0L));

                billCreateView.Model.SetValue("FMtoNo", ppBomRow.GetDynamicValue("MTONO", (string)null));
                billCreateView.Model.SetValue("FOwnerTypeId", ppBomRow.GetDynamicValue("OwnerTypeId", (string)null));
                billCreateView.Model.SetValue("FOwnerId", ppBomRow.GetDynamicValue("OwnerID_Id", 0L));

                billCreateView.Model.SetValue("FFirmQty", rowInfo.GetDynamicValue("AAdjustQty", 0m));
                billCreateView.Model.SetValue("FFirmFinishDate", rowInfo.GetDynamicValue("ADsAdjDate", DateTime.MinValue));

              
                // The same data object goes into both the returned list and the row-to-bill
                // mapping, so values later set on the bill are visible through the mapping.
                lstResult.Add(billCreateView.Model.DataObject);
                dicAddRowMapp.Add(rowInfo, billCreateView.Model.DataObject);
            }

            return lstResult;
        }


        /// <summary>
        /// 记录单据行和原始行的来源关系
        /// </summary>
        /// <param name="lstAjdRows">传入的数据</param>
        /// <param name="operationResult">操作结果</param>
        public override void RecordRelation(List<DynamicObject> lstAjdRows, IOperationResult operationResult)
        {
            // Relations are written back only when the operation reported no validation errors and
            // at least one plan order was created.
            if (ListUtils.IsEmpty(operationResult.ValidationErrors) 
                && !ListUtils.IsEmpty(dicAddRowMapp))
            {
                foreach (var item in dicAddRowMapp)
                {
                    // The adjustment row receives the BillNo and Id that the created plan order
                    // holds at this point.
                    item.Key["ARelationBillNo"] = item.Value["BillNo"];
                    item.Key["ARelationInterId"] = item.Value["Id"];
                }

                SetNewPlanOrderToDic();
            }
        }

        /// <summary>
        /// 设置新增订单到字典
        /// </summary>
        private void SetNewPlanOrderToDic()
        {
            if (ListUtils.IsEmpty(dicAddRowMapp))
            {
                return;
            }
            var dicData = new Dictionary<string, DynamicObject>();
            foreach (var item in dicAddRowMapp)
            {
                var key = item.Key.GetDynamicValue("CascadeRowID", (string)null);

                // Indexer assignment means a later row with the same CascadeRowID overwrites an
                // earlier one; a null CascadeRowID throws.
                dicData[key] = item.Value;
            }

            // The map is published through BizOperateOption under "AddNewPlanOrder", keyed by
            // CascadeRowID.
            BizOperateOption.SetVariableValue("AddNewPlanOrder", dicData);
        }



        /// <summary>
        /// 自定义的单据改状态方法
        /// </summary>
        /// <param name="kvp">需要关闭的单据</param>
        /// <returns></returns>
        public override IOperationResult SetBillStatus(List<KeyValuePair<object, object>> kvp)
        {
            // Sets status with the "HandClose" operation on the bills collected by EditBillData's
            // "C" branch, using a freshly created option.
            return AppServiceContext.SetStatusService.SetBillStatus(_context, this.billMetaData.BusinessInfo, kvp, null, "HandClose", OperateOption.Create());
        }


        #region 计划订单处理
        /// <summary>
        ///遍历BOM所有子项，并且重新计算父项对子项需求量
        /// </summary>
        /// <param name="billData">计划订单动态对象</param>
        public void ResetAllPlBomEntryQty(DynamicObject billData)
        {
            // Entries are grouped by child material master id, base unit id and child unit id, and
            // each group gets the unit converter looked up under that key.
            var plBomEntryData = billData["PLBOMENTRY"] as DynamicObjectCollection;

            var entryGroupRelation = new Dictionary<string, List<DynamicObject>>();

            //父项，单基关系
            var masterUnitRate = GetUnitRate(plBomEntryData.ToList(), ref entryGroupRelation);

            foreach (var unit in entryGroupRelation)
            {
                // The indexer throws if the conversion service returned no converter for a group
                // key.
                var gorupUnitData = masterUnitRate[unit.Key];
                foreach (var entryRow in unit.Value)
                {

                    ResetPlBomQty(billData, entryRow, gorupUnitData);
                }
            }
        }

        /// <summary>
        /// 重新计算物料清单母项对子项需求
        ///应发数量=子项基本用量*母项应发基本数量
        ///标准数量=子项基本用量*母项数量
        /// </summary>
        /// <param name="billData">计划订单单据数据</param>
        /// <param name="entryRowData">物料清单子项行数据</param>
        /// <param name="unitConvert">单位关系对象</param>
        public void ResetPlBomQty(DynamicObject billData, DynamicObject entryRowData, UnitConvert unitConvert)
        {
            var bill = (PlanOrderBillView)billData;

            var entryRowTag = bill.PLBOMENTRYList.IndexOf((PlanOrderBillView.PLBOMENTRY)entryRowData);

            var baseFirmQty = bill.BaseFirmQty;
            var supplyOrgId = bill.SupplyOrgId_Id;
            var entryRow = (PlanOrderBillView.PLBOMENTRY)entryRowData;
            // A zero base denominator returns before any quantity changes, since each formula
            // below divides by it.
            if (entryRow.BASEDENOMINATOR == 0)
            {
                return;
            }

            //标准基本用量 = 单位用量 * 母项基本数量 * 基本分子 / 基本分母
            if (entryRow.DosageType.Equals("1"))
            {
                // Fixed dosage ("1") ignores the parent quantity: UseRate 200, numerator 1,
                // denominator 2 gives 200 / 100 * 1 / 2 = 1; variable dosage with BaseFirmQty 80
                // gives 80 * 200 / 100 * 1 / 2 = 80.
                entryRow.BaseStdQty = (entryRow.UseRate / 100) * entryRow.BaseNumerator / entryRow.BASEDENOMINATOR;
            }

            else
            {
                entryRow.BaseStdQty = baseFirmQty * entryRow.UseRate / 100 * entryRow.BaseNumerator / entryRow.BASEDENOMINATOR;
            }

            // Base standard quantity is rounded to the base unit's precision with mode "2" before
            // conversion to the child unit.
            entryRow.BaseStdQty = UnitConvert.RoundQty(entryRow.BaseStdQty, entryRow.BaseUnitId.Precision, "2");//按单位精度舍入 

            entryRow.STDQty = unitConvert.ConvertQty(entryRow.BaseStdQty, "");

            // 子项类型为2时 - 需求量=应发数量=0
            if (entryRow.MaterialType.Equals("2"))
            {
                entryRow.BaseNeedQty = 0;
                entryRow.NeedQty = 0;
                entryRow.BaseMustQty = 0;
                entryRow.MustQty = 0;
                return;
            }

            //若使用量类型为“固定使用量，则按1计算，否则按母项基本数量计算
            var masterQty = entryRow.DosageType.Equals("1") ? 1m : baseFirmQty;
            // The loss formula comes from the supply organization's "LossFormula" engineering
            // parameter, defaulting to 1.
            var lossFormula = AppServiceContext.CommonService.GetSystemProfile<int>(_context, supplyOrgId,
                        "MFG_EngParameter", "LossFormula",
                        1);
            // Example with masterQty 80, UseRate 200, numerator 1, denominator 2, ScrapRate 5,
            // fixed scrap 0: formula 1 gives 80 * 200 * 1.05 / 200 = 84, formula 2 gives 16000 /
            // (200 * 0.95) ≈ 84.21.
            if (lossFormula == 1)
            {
                //计算公式1 = 母项数量*子项单位用量*子项基本分子*(1+损耗率/100)/(100*基本分母)+定额损耗
                entryRow.BaseNeedQty = masterQty * entryRow.UseRate * entryRow.BaseNumerator * (1 + entryRow.ScrapRate / 100) / (100 * entryRow.BASEDENOMINATOR) + entryRow.BaseFixScrapQTY;
            }

            else
            {
                //计算公式2 = 子项单位用量*子项基本分子/（100*子项基本分母*（1 - 损耗率/100)）+定额损耗
                entryRow.BaseNeedQty = masterQty * entryRow.UseRate * entryRow.BaseNumerator / (100 * entryRow.BASEDENOMINATOR * (1 - (entryRow.ScrapRate / 100))) + entryRow.BaseFixScrapQTY;
            }

            entryRow.BaseNeedQty = UnitConvert.RoundQty(entryRow.BaseNeedQty, entryRow.BaseUnitId.Precision, "2");//按单位精度舍入 
            entryRow.NeedQty = unitConvert.ConvertQty(entryRow.BaseNeedQty, "");

            //是否发损耗=是，则应发数量=需求量，否则=标准数量
            entryRow.BaseMustQty = entryRow.IsGetScrap ? entryRow.BaseNeedQty : entryRow.BaseStdQty;
            entryRow.MustQty = unitConvert.ConvertQty(entryRow.BaseMustQty, "");
        }

        /// <summary>
        /// 处理计划订单行项BOM需求日期
        /// </summary>
        /// <param name="billData"></param>
        private void ResetPlBomDemandDate(DynamicObject billData)
        {
            var bill = (PlanOrderBillView)billData;
            if (ListUtils.IsEmpty(bill.PLBOMENTRYList))
            {
                return;
            }

            // The service returns demand dates keyed by entry Seq; entries whose Seq is absent
            // keep their current DemandDate.
            var dicDemanDate = AppServiceContext.GetService<IPlanOrderService>().GetDemandData(_context, billData);

            foreach (var entryRow in bill.PLBOMENTRYList)
            {
                DateTime? dateTime = null;
                if (dicDemanDate.TryGetValue(entryRow.Seq, out dateTime))
                {
                    entryRow.DemandDate = dateTime;
                }
            }
        }





        /// <summary>
        /// 获取单位转换对象 并对传入的分录数据进行分组
        /// </summary>
        /// <param name="lstEntryData">需要查询数据的数据源表的行数据</param>
        /// <param name="dicEntryData">每一行子项数据对象</param>
        /// <returns>单位转换对象</returns>
        public Dictionary<string, UnitConvert> GetUnitRate(List<DynamicObject> lstEntryData, ref Dictionary<string, List<DynamicObject>> dicEntryData)
        {
            var result = new Dictionary<string, UnitConvert>();
            if (ListUtils.IsEmpty(lstEntryData))
            {
                return result;
            }
            // Group key is material master id, base unit id and child unit id, e.g. "1001_10_12".
            var strKey = "{0}_{1}_{2}";
            var lstGroupKey = new List<string>();

            foreach (var rowInfo in lstEntryData)
            {
                var materIdChild = rowInfo.GetDynamicValue("MaterialIdChild", (DynamicObject)null);

                var materMsterID = materIdChild.GetDynamicValue<long>("msterID", 0L);
                var baseUnitMasterID = rowInfo.GetDynamicValue<long>("BaseUnitId_Id", 0L);
                var unitIDChild = rowInfo.GetDynamicValue<long>("UnitIDChild_Id", 0L);
                var dicKey = string.Format(strKey, materMsterID, baseUnitMasterID, unitIDChild);

                var lstEntryKeyData = new List<DynamicObject>();

                // lstGroupKey collects each distinct key once, in first-seen order, for the single
                // conversion lookup below.
                if (!lstGroupKey.Contains(dicKey))
                {
                    lstGroupKey.Add(dicKey);
                }

                // dicEntryData is the caller's dictionary, filled in place with the rows of each
                // group.
                if (dicEntryData.TryGetValue(dicKey, out lstEntryKeyData))
                {
                    lstEntryKeyData.Add(rowInfo);
                }

                else
                {
                    lstEntryKeyData = new List<DynamicObject>();

                    lstEntryKeyData.Add(rowInfo);

                    dicEntryData.Add(dicKey, lstEntryKeyData);
                }
            }


            // One service call fetches converters for all distinct keys; empty input returns an
            // empty dictionary before this call.
            result = AppServiceContext.CommonService.GetUnitConvertRates(_context, lstGroupKey);


            return result;
        }
        #endregion

    }
}
