/*
 * Adds rows to the FReserveEntity grid of the form's model, one row per call, copying demand and
 * supply fields from the dynamic objects passed in. Each method creates a row with
 * Model.CreateNewEntryRow, reads the current row index, and fetches that row's data object through
 * the class's reserveEntity entity before filling it. CreateReserveDataByReserve takes its demand
 * fields from a ppbomEntryData entry and its supply fields from a reserve row. ChangeReserveData
 * takes its demand identity from a matched reserve row and its supply fields from another reserve
 * row. Both build a supply match key that joins form id, inter id and entry id with '&'.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using System;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    public partial class MoReserve : AbstractDynamicFormPlugIn
    {

        #region 创建预留数据

        /// <summary>
        /// 通过预留信息创建单据体预留信息
        /// </summary>
        private void CreateReserveDataByReserve(DynamicObject ppbomEntryData, DynamicObject reserveData, decimal supplyQty, long reserveId, string changeType)
        {
            // The code relies on the new row becoming the current row, so the index read next
            // points at it; these three calls must stay together in this order, or the values
            // below would land on whichever row was current before.
            Model.CreateNewEntryRow("FReserveEntity");
            int idx = View.Model.GetEntryCurrentRowIndex("FReserveEntity");
            var row = View.Model.GetEntityDataObject(reserveEntity, idx);
            // 1.需求类信息 父级单据编号
            string parentBillNo = ppbomEntryData.GetDynamicValue<string>("PPrdBillNo", null);
            row.SetDynamicObjectItemValue("PARENTBILLNO", parentBillNo);

            // 需求  业务单编号
            string demandBillNo = ppbomEntryData.GetDynamicValue<string>("PBillNo", null);
            row.SetDynamicObjectItemValue("DemandBillNO", demandBillNo);

            // 需求  物料内码
            long rMtrlId_Id = ppbomEntryData.GetDynamicValue<long>("PMtrlId_Id");
            row.SetDynamicObjectItemValue("RMtrlId_Id", rMtrlId_Id);

            // 需求  物料辅助属性
            long rAuxpropID_ID = ppbomEntryData.GetDynamicValue<long>("PAuxpropId_ID");
            row.SetDynamicObjectItemValue("RAuxpropID_ID", rAuxpropID_ID);

            // 需求  计划跟踪号
            string rMTONO = ppbomEntryData.GetDynamicValue<string>("PMTONO", null);
            row.SetDynamicObjectItemValue("RMTONO", rMTONO);

            // 需求  选用BOM
            long rBomID_Id = ppbomEntryData.GetDynamicValue<long>("PBomId_Id");
            row.SetDynamicObjectItemValue("RBomID_Id", rBomID_Id);


            // 2.供应类信息  仓库
            long rStockId_Id = reserveData.GetDynamicValue<long>("RStockId_Id");
            row.SetDynamicObjectItemValue("RStockId_Id", rStockId_Id);

            // 供应  仓位
            long rStockLocId_Id = reserveData.GetDynamicValue<long>("RSTOCKLOCID_ID");
            row.SetDynamicObjectItemValue("RSTOCKLOCID_ID", rStockLocId_Id);

            // 供应  批号
            long rLot_Id = reserveData.GetDynamicValue<long>("RLot_Id");
            row.SetDynamicObjectItemValue("RLot_Id", rLot_Id);

            //供应 批号
            var rLot = reserveData.GetDynamicValue<DynamicObject>("RLot");
            row.SetDynamicObjectItemValue("RLot", rLot);

            // 供应  批号文本
            string rlotText = reserveData.GetDynamicValue<string>("RLot_Text");
            row.SetDynamicObjectItemValue("RLot_Text", rlotText);

            // 供应 项目号
            string rSupplyProjectNo = reserveData.GetDynamicValue<string>("RSUPPLYPROJECTNO");
            row.SetDynamicObjectItemValue("RSUPPLYPROJECTNO", rSupplyProjectNo);

            // 供应 组织
            long supplyOrgId = reserveData.GetDynamicValue<long>("SupplyOrgId_Id");
            row.SetDynamicObjectItemValue("SupplyOrgId_Id", supplyOrgId);

            // 供应 日期
            DateTime supplyDate = reserveData.GetDynamicValue<DateTime>("SupplyDate");
            row.SetDynamicObjectItemValue("SupplyDate", supplyDate);

            // 需求 预留类型
            string reserveType = ppbomEntryData.GetDynamicValue<string>("PReserveType", null);
            row.SetDynamicObjectItemValue("RESERVETYPE", reserveType);

            // The new reserve type starts as the fixed value "3"; the blank-changeType branch at
            // the end of the method replaces it with the source row's RESERVETYPE.
            string nReserveType = "3";
            row.SetDynamicObjectItemValue("NRESERVETYPE", nReserveType);

            // 需求  基本需求单位
            long baseDemandUnitId_Id = reserveData.GetDynamicValue<long>("BASEDEMANDUNITID_Id");
            row.SetDynamicObjectItemValue("BASEDEMANDUNITID_Id", baseDemandUnitId_Id);

            // 需求  基本需求数量
            decimal baseDemandQty = ppbomEntryData.GetDynamicValue<decimal>("BaseMustQty");
            row.SetDynamicObjectItemValue("BASEDEMANDQTY", baseDemandQty);

            // 基本已被预留量 添加预留时为0
            decimal baseReserveQty = (decimal)0;
            row.SetDynamicObjectItemValue("BASERSUPPLYQTY", baseReserveQty);

            // 基本本次预留量
            row.SetDynamicObjectItemValue("NBASERSUPPLYQTY", supplyQty);

            // 预留主表内码
            row.SetDynamicObjectItemValue("ReserveId", reserveId);
            // 预留子表内码
            long reserveEntryId = 0;
            row.SetDynamicObjectItemValue("ReserveEntryID", reserveEntryId);
            // 源单类型
            string rSupplyFormID = reserveData.GetDynamicValue<string>("RSUPPLYFORMID_Id");
            row.SetDynamicObjectItemValue("RSUPPLYFORMID_Id", rSupplyFormID);

            // 源单编号
            string rSupplyBillNo = reserveData.GetDynamicValue<string>("RSUPPLYBILLNO");
            row.SetDynamicObjectItemValue("RSUPPLYBILLNO", rSupplyBillNo);

            // 源单内码
            string rSupplyInterID = reserveData.GetDynamicValue<string>("RSUPPLYINTERID");
            row.SetDynamicObjectItemValue("RSUPPLYINTERID", rSupplyInterID);

            // 源单分录内码
            string rSupplyEntryID = reserveData.GetDynamicValue<string>("RSUPPLYENTRYID");
            row.SetDynamicObjectItemValue("RSUPPLYENTRYID", rSupplyEntryID);

            // 源单分录标识
            string rSupplyEntityKey = reserveData.GetDynamicValue<string>("RSupplyEntityKey");
            row.SetDynamicObjectItemValue("RSupplyEntityKey", rSupplyEntityKey);

            // 供应优先级
            int rSupplyPriority = reserveData.GetDynamicValue<int>("RSupplyPriority");
            row.SetDynamicObjectItemValue("RSupplyPriority", rSupplyPriority);

            // 供应得率
            decimal rYieldRate = reserveData.GetDynamicValue<decimal>("RYieldRate");
            row.SetDynamicObjectItemValue("RYieldRate", rYieldRate);


            // 需求  需求_需求单分录内码  需求单子表内码
            string demandEntryId = ppbomEntryData.GetDynamicValue<string>("PPBOMENTRYID", null);
            row.SetDynamicObjectItemValue("DemandEntryID", demandEntryId);

            // 需求类型
            string demandFormId = "PRD_PPBOM";
            row.SetDynamicObjectItemValue("DemandFormID_Id", demandFormId);

            // 需求表 单据内码
            string demandInterId = ppbomEntryData.GetDynamicValue<string>("PPBOMID", null);
            row.SetDynamicObjectItemValue("DemandInterID", demandInterId);

            // 供应类型 & 供应行号 & 供应分录序 供应匹配编码
            string rSupplyMatchKey = rSupplyFormID + "&" + rSupplyInterID + "&" + rSupplyEntryID;
            row.SetDynamicObjectItemValue("RSupplyMatchKey", rSupplyMatchKey);

            // ChangeType is stored exactly as passed, including null or whitespace, before the
            // branch below tests it.
            row.SetDynamicObjectItemValue("ChangeType", changeType);

            // 变更类型为空时，沿用原预留的预留类型和预留分录内码
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(changeType))
            {
                var reserveType2 = reserveData.GetDynamicValue<string>("RESERVETYPE");
                row.SetDynamicObjectItemValue("NRESERVETYPE", reserveType2);
                var reserveEntryID2 = reserveData.GetDynamicValue<long>("ReserveEntryID");
                row.SetDynamicObjectItemValue("ReserveEntryID", reserveEntryID2);

            }
        }

        /// <summary>
        /// 通过原预留信息和匹配键的预留信息创建新变更预留信息
        /// </summary>
        private void ChangeReserveData(DynamicObject ppbomEntryData, DynamicObject mathchKeyReserveData, DynamicObject reserveData, decimal supplyQty, string changeType)
        {
            // The row is created the same way as in CreateReserveDataByReserve: the new row must
            // be the current row when its index and data object are read.
            Model.CreateNewEntryRow("FReserveEntity");
            int idx = View.Model.GetEntryCurrentRowIndex("FReserveEntity");
            var row = View.Model.GetEntityDataObject(reserveEntity, idx);
            // 1.需求类信息 父级单据编号
            string parentBillNo = mathchKeyReserveData.GetDynamicValue<string>("PARENTBILLNO", null);
            row.SetDynamicObjectItemValue("PARENTBILLNO", parentBillNo);

            // 需求  业务单编号
            string demandBillNo = mathchKeyReserveData.GetDynamicValue<string>("DemandBillNO", null);
            row.SetDynamicObjectItemValue("DemandBillNO", demandBillNo);

            // 需求  物料内码
            long rMtrlId_Id = mathchKeyReserveData.GetDynamicValue<long>("RMtrlId_Id");
            row.SetDynamicObjectItemValue("RMtrlId_Id", rMtrlId_Id);

            // 需求  物料辅助属性
            long rAuxpropID_ID = reserveData.GetDynamicValue<long>("RAuxpropID_ID");
            row.SetDynamicObjectItemValue("RAuxpropID_ID", rAuxpropID_ID);

            // 需求  计划跟踪号
            var rMTONO = reserveData.GetDynamicValue<string>("RMTONO", null);
            row.SetDynamicObjectItemValue("RMTONO", rMTONO);

            // 需求  选用BOM
            long rBomID_Id = reserveData.GetDynamicValue<long>("RBomID_Id");
            row.SetDynamicObjectItemValue("RBomID_Id", rBomID_Id);


            // 2.供应类信息  仓库
            long rStockId_Id = reserveData.GetDynamicValue<long>("RStockId_Id");
            row.SetDynamicObjectItemValue("RStockId_Id", rStockId_Id);

            // 供应  仓位
            long rStockLocId_Id = reserveData.GetDynamicValue<long>("RSTOCKLOCID_ID");
            row.SetDynamicObjectItemValue("RSTOCKLOCID_ID", rStockLocId_Id);
            // 供应  批号
            long rLot_Id = reserveData.GetDynamicValue<long>("RLot_Id");
            row.SetDynamicObjectItemValue("RLot_Id", rLot_Id);

            //供应 批号
            var rLot = reserveData.GetDynamicValue<DynamicObject>("RLot");
            row.SetDynamicObjectItemValue("RLot", rLot);

            // 供应  批号文本
            string rlotText = reserveData.GetDynamicValue<string>("RLot_Text");
            row.SetDynamicObjectItemValue("RLot_Text", rlotText);

            // 供应 项目号
            string rSupplyProjectNo = reserveData.GetDynamicValue<string>("RSUPPLYPROJECTNO");
            row.SetDynamicObjectItemValue("RSUPPLYPROJECTNO", rSupplyProjectNo);

            // 供应 组织
            long supplyOrgId = reserveData.GetDynamicValue<long>("SupplyOrgId_Id");
            row.SetDynamicObjectItemValue("SupplyOrgId_Id", supplyOrgId);

            // 供应 日期
            DateTime supplyDate = reserveData.GetDynamicValue<DateTime>("SupplyDate");
            row.SetDynamicObjectItemValue("SupplyDate", supplyDate);

            // 需求 预留类型
            string reserveType = mathchKeyReserveData.GetDynamicValue<string>("RESERVETYPE", null);
            // RESERVETYPE and NRESERVETYPE both take the matched row's reserve type, so this path
            // has neither the fixed "3" nor a blank-changeType override.
            row.SetDynamicObjectItemValue("RESERVETYPE", reserveType);
            row.SetDynamicObjectItemValue("NRESERVETYPE", reserveType);

            // 需求  基本需求单位
            long baseDemandUnitId_Id = mathchKeyReserveData.GetDynamicValue<long>("BASEDEMANDUNITID_Id");
            row.SetDynamicObjectItemValue("BASEDEMANDUNITID_Id", baseDemandUnitId_Id);

            // 需求  基本需求数量
            decimal baseDemandQty = mathchKeyReserveData.GetDynamicValue<decimal>("BASEDEMANDQTY");
            row.SetDynamicObjectItemValue("BASEDEMANDQTY", baseDemandQty);

            // 基本已被预留量 添加预留时为0
            decimal baseReserveQty = mathchKeyReserveData.GetDynamicValue<decimal>("BASERSUPPLYQTY");
            // The new row starts with 0 as already reserved, and supplyQty becomes its this-time
            // quantity, in the same way as rows from CreateReserveDataByReserve.
            row.SetDynamicObjectItemValue("BASERSUPPLYQTY", 0);

            // 基本本次预留量
            row.SetDynamicObjectItemValue("NBASERSUPPLYQTY", supplyQty);

            // 预留主表内码
            long reserveId = mathchKeyReserveData.GetDynamicValue<long>("ReserveId");
            row.SetDynamicObjectItemValue("ReserveId", reserveId);
            // 预留子表内码
            long reserveEntryId = 0;
            row.SetDynamicObjectItemValue("ReserveEntryID", reserveEntryId);
            // 源单类型
            var rSupplyFormID = reserveData.GetDynamicValue<string>("RSUPPLYFORMID_Id");
            row.SetDynamicObjectItemValue("RSUPPLYFORMID_Id", rSupplyFormID);

            // 源单编号
            var rSupplyBillNo = reserveData.GetDynamicValue<string>("RSUPPLYBILLNO");
            row.SetDynamicObjectItemValue("RSUPPLYBILLNO", rSupplyBillNo);

            // 源单内码
            var rSupplyInterID = reserveData.GetDynamicValue<string>("RSUPPLYINTERID");
            row.SetDynamicObjectItemValue("RSUPPLYINTERID", rSupplyInterID);

            // 源单分录内码
            var rSupplyEntryID = reserveData.GetDynamicValue<string>("RSUPPLYENTRYID");
            row.SetDynamicObjectItemValue("RSUPPLYENTRYID", rSupplyEntryID);

            // 源单分录标识
            var rSupplyEntityKey = reserveData.GetDynamicValue<string>("RSupplyEntityKey");
            row.SetDynamicObjectItemValue("RSupplyEntityKey", rSupplyEntityKey);

            // 供应优先级
            int rSupplyPriority = reserveData.GetDynamicValue<int>("RSupplyPriority");
            row.SetDynamicObjectItemValue("RSupplyPriority", rSupplyPriority);

            // 供应得率
            decimal rYieldRate = reserveData.GetDynamicValue<decimal>("RYieldRate");
            row.SetDynamicObjectItemValue("RYieldRate", rYieldRate);


            // 需求  需求_需求单分录内码  需求单子表内码
            string demandEntryId = mathchKeyReserveData.GetDynamicValue<string>("DemandEntryID", null);
            row.SetDynamicObjectItemValue("DemandEntryID", demandEntryId);

            // 需求类型 单据类型标识
            string demandFormId = mathchKeyReserveData.GetDynamicValue<string>("DemandFormID_Id", null);
            row.SetDynamicObjectItemValue("DemandFormID_Id", demandFormId);

            // 需求表 单据内码
            string demandInterId = mathchKeyReserveData.GetDynamicValue<string>("DemandInterID", null);
            row.SetDynamicObjectItemValue("DemandInterID", demandInterId);

            // 供应类型 & 供应行号 & 供应分录序 供应匹配编码
            string rSupplyMatchKey = rSupplyFormID + "&" + rSupplyInterID + "&" + rSupplyEntryID;
            row.SetDynamicObjectItemValue("RSupplyMatchKey", rSupplyMatchKey);

            // ChangeType is written without any blank check, so an empty changeType changes
            // nothing else on this path.
            row.SetDynamicObjectItemValue("ChangeType", changeType);

        }



        #endregion
    }
}
