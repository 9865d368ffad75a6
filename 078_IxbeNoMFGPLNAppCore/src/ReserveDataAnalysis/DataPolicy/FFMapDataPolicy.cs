/*
 * Builds field maps, one per document type, and appends them to two lists on the shared analysis
 * option. OnExecute first runs GetSFFMapData, which fills RDAOption.SFFMaps, and then
 * GetDFFMapData, which fills RDAOption.DFFMaps. Each DSFormFieldMap names a form, an optional
 * entry key, the field keys for bill number, sequence, header id and entry id, a quantity
 * expression and a filter, all held as SQL-like text that nothing here evaluates. Both lists must
 * already exist and Initialize must have run first, because these methods dereference RDAOption
 * and read a system parameter through Context.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.ReserveDataAnalysis.DataPolicy
{
    public class FFMapDataPolicy : AbstractDataPolicy
    {
        protected override string GetPolicyDesc()
        {
            // The text is loaded through the platform resource manager with a Chinese default, and
            // it becomes PolicyDesc when Initialize runs.
            return ResManager.LoadKDString("MRP数据模型", "0151515153517000020877",
                    SubSystemType.MFG);
        }

        public override void OnExecute()
        {
            base.OnExecute();

            // Neither builder clears its list, so each OnExecute call appends the whole set again,
            // and the SFFMaps entries go in before the DFFMaps ones.
            GetSFFMapData();

            GetDFFMapData();
        }

        #region FFMap
        private void GetSFFMapData()
        {
            DSFormFieldMap ffm = null;
            //采购订单FFMAP
            ffm = new DSFormFieldMap();
            // Every block reuses the one ffm variable, so a new DSFormFieldMap must be created
            // first; setting fields without it would change the object already added to the list.
            ffm.FormId = "PUR_PurchaseOrder";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FPOOrderEntry_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FPOOrderEntry_FEntryID";
            // For example, FStockBaseQty 100 minus FSTOCKBASESTOCKINQTY 60 minus
            // FBASECHECKCUTPAYQTY 5 gives 35.
            ffm.FBaseBusinessQty = "FStockBaseQty - FSTOCKBASESTOCKINQTY-FBASECHECKCUTPAYQTY";
            // Rows pass only when FMRPTerminateStatus, FMRPCloseStatus, FCloseStatus and
            // FMRPFreezeStatus are all 'A', the document status is A to D, and FPlanConfirm is
            // '1'.
            ffm.Filter = "FMRPTerminateStatus='A' and FMRPCloseStatus='A' and FCloseStatus='A' "
                + "and FMRPFreezeStatus ='A'  and FDocumentStatus IN ('A','B','C','D') and FPlanConfirm='1'";
            base.RDAOption.SFFMaps.Add(ffm);

            //请购单
            ffm = new DSFormFieldMap();
            ffm.FormId = "PUR_Requisition";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FEntity_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FEntity_FEntryID";
            // For example, FREQSTOCKBASEQTY 80 minus FORDERSTOCKJNBASEQTY 50 gives 30, and the
            // filter drops rows flagged FISMERGECANCEL or FIsSplitCancel.
            ffm.FBaseBusinessQty = "FREQSTOCKBASEQTY - FORDERSTOCKJNBASEQTY";
            ffm.Filter = "FMRPTerminateStatus='A' and FMRPCloseStatus='A' and FCloseStatus='A' "
                + "and FPlanConfirm='1' and FISMERGECANCEL='0' and FIsSplitCancel ='0'";
            RDAOption.SFFMaps.Add(ffm);

            //调入单FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "STK_TRANSFERIN";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FSTKTRSINENTRY_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FSTKTRSINENTRY_FEntryID";
            ffm.FBaseBusinessQty = "FBaseQty";
            // Document statuses A, B and D pass, while C and any other value are left out.
            ffm.Filter = "(FDocumentStatus='A' or FDocumentStatus='B' or FDocumentStatus='D')";
            base.RDAOption.SFFMaps.Add(ffm);

            //即时库存
            ffm = new DSFormFieldMap();
            // The inventory map sets only FID and the quantity field; its bill number, sequence
            // and entry id keys and its filter stay empty.
            ffm.FormId = "STK_Inventory";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "";
            ffm.FSeq = "";
            ffm.FID = "FID";
            ffm.FEntryId = "";
            ffm.FBaseBusinessQty = "FBaseQty";
            ffm.Filter = "";
            RDAOption.SFFMaps.Add(ffm);

            //计划订单FFMAP
            ffm = new DSFormFieldMap();
            // Three PLN_PLANORDER maps follow, told apart by TgtEntryKey. The first has it empty,
            // has no sequence or entry id keys, and reads FBaseYieldQty. The FEntity one keeps
            // only FMaterialType '2' rows and reads FBaseStdQty, and the FEntityCoby one reads
            // FCopyBaseYieldQty. Each entry map prefixes FSeq and FEntryId with its entry key, and
            // all three accept release status '0', '1' or '2'.
            ffm.FormId = "PLN_PLANORDER";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "";
            ffm.FID = "FID";
            ffm.FEntryId = "";
            ffm.FBaseBusinessQty = "FBaseYieldQty";
            ffm.Filter = "(FReleaseStatus='0' or FReleaseStatus='1' or FReleaseStatus='2')";
            base.RDAOption.SFFMaps.Add(ffm);

            //计划订单子件FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "PLN_PLANORDER";
            ffm.TgtEntryKey = "FEntity";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FEntity_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FEntity_FEntryId";
            ffm.FBaseBusinessQty = "FBaseStdQty";
            ffm.Filter = "FMaterialType='2' and (FReleaseStatus='0' or FReleaseStatus='1' or FReleaseStatus='2')";
            base.RDAOption.SFFMaps.Add(ffm);

            //计划订单FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "PLN_PLANORDER";
            ffm.TgtEntryKey = "FEntityCoby";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FEntityCoby_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FEntityCoby_FEntryId";
            ffm.FBaseBusinessQty = "FCopyBaseYieldQty";
            ffm.Filter = "(FReleaseStatus='0' or FReleaseStatus='1' or FReleaseStatus='2')";
            base.RDAOption.SFFMaps.Add(ffm);

            //其他入库单FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "STK_MISCELLANEOUS";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FEntity_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FEntity_FEntryID";
            ffm.FBaseBusinessQty = "FBaseQty";
            // Besides status A, B or D, a row must have FSTOCKDIRECT equal to 'GENERAL'.
            ffm.Filter = "(FDocumentStatus='A' or FDocumentStatus='B' or FDocumentStatus='D')  AND FSTOCKDIRECT='GENERAL'";
            base.RDAOption.SFFMaps.Add(ffm);

            //生产任务FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "PRD_MO";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FTreeEntity_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FTreeEntity_FEntryID";
            // For example, FBaseYieldQty 100, less FStockInQuaQty 70, FStockInFailQty 5 and
            // FBaseStockInScrapQty 2, plus FBaseReStkQty 3, less FBaseStockInReMadeQty 1, gives
            // 25.
            ffm.FBaseBusinessQty = "FBaseYieldQty-FStockInQuaQty-FStockInFailQty-FBaseStockInScrapQty+FBaseReStkQty-FBaseStockInReMadeQty";
            // Status codes compare as text, so among one-character codes only '2', '3' and '4'
            // pass, and FReqType must also be '1'.
            ffm.Filter = "FStatus>'1' and FStatus<'5' and FReqType='1'";
            base.RDAOption.SFFMaps.Add(ffm);

            //独立需求计划单FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "REM_IndepenReqPlan";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "";
            ffm.FID = "FID";
            ffm.FEntryId = "";
            ffm.FBaseBusinessQty = "FBaseNeedQty-FBaseArrangeFrancisQty";
            // A row passes when FSourceBillType is not 'A', or when it is 'A' and the document
            // status is 'C'; in both cases FPlanStatus must be 'A'. So a source type 'A' row at
            // status 'B' is dropped.
            ffm.Filter = "((FDocumentStatus='C' AND FSourceBillType = 'A') OR (FSourceBillType <> 'A')) AND "
                         + " FPlanStatus = 'A'";
            base.RDAOption.SFFMaps.Add(ffm);

            //流程计划单FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "REM_MixedFlowPlan";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "";
            ffm.FID = "FID";
            ffm.FEntryId = "";
            ffm.FBaseBusinessQty = "FBasePlanQuantity-FBasePassedInQuantity";
            // The same source-type rule applies as in the map above, but plan statuses A to D are
            // all accepted.
            ffm.Filter = "((FDocumentStatus='C' AND FSourceBillType= 'A') OR (FSourceBillType <> 'A')) AND "
                         + " FPlanStatus IN ( 'A','B','C','D')";
            base.RDAOption.SFFMaps.Add(ffm);

            //生产日历工序日计划单FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "REM_ProdSubDayPlan";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FEntity_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FEntity_FEntryID";
            // For example, FBasePlanQty 40 minus FBaseRushBackQty 15 gives 25.
            ffm.FBaseBusinessQty = "FBasePlanQty-FBaseRushBackQty";
            ffm.Filter = "FDemandType='B' AND FMainLineType='0'   AND FPlanStatus IN ('A','B','C','D','E') AND FValidFlag= 'B'";
            base.RDAOption.SFFMaps.Add(ffm);

            //生产领料FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "PRD_PPBOM";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FEntity_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FEntity_FEntryID";
            // Here PRD_PPBOM contributes FMaterialType '2' rows with the picked quantity net of
            // three return quantities. The same form appears in DFFMaps for material types '1' and
            // '3' with a need-based quantity, so the type code splits one bill between the two
            // lists.
            ffm.FBaseBusinessQty = "FBasePickedQty-FBaseGoodReturnQty-FBaseIncDefectReturnQty-FBasePrcDefectReturnQty";
            ffm.Filter = "FMaterialType='2'";
            base.RDAOption.SFFMaps.Add(ffm);
            //委外任务FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "SUB_SUBREQORDER";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FTreeEntity_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FTreeEntity_FEntryID";
            ffm.FBaseBusinessQty = "FBaseYieldQty-FBasePurSelQty";
            // This uses the same text comparison as PRD_MO, so FStatus '2' to '4' passes; the
            // quantity is FBaseYieldQty less FBasePurSelQty.
            ffm.Filter = "FStatus>'1' and FStatus<'5'";
            base.RDAOption.SFFMaps.Add(ffm);
            //委外领料FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "SUB_PPBOM";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FEntity_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FEntity_FEntryID";
            ffm.FBaseBusinessQty = "FBasePickedQty-FBaseGoodReturnQty-FBaseIncDefectReturnQty-FBasePrcDefectReturnQty";
            ffm.Filter = "FMaterialType='2'";
            // SUB_PPBOM uses exactly the PRD_PPBOM quantity and filter text.
            base.RDAOption.SFFMaps.Add(ffm);

            //直接调拨FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "STK_TransferDirect";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FBillEntry_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FBillEntry_FEntryID";
            ffm.FBaseBusinessQty = "FBaseQty";
            ffm.Filter = "(FDocumentStatus='A' or FDocumentStatus='B' or FDocumentStatus='D')";
            base.RDAOption.SFFMaps.Add(ffm);

            //维护预留指引单FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "PLN_REQUIREMENTORDER";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "";
            ffm.FID = "FID";
            ffm.FEntryId = "";
            // Like the inventory, first PLN_PLANORDER and two REM plan maps, this one has empty
            // FSeq and FEntryId; it reads FReMainBaseQty for rows whose FIsClosed is 'A'.
            ffm.FBaseBusinessQty = "FReMainBaseQty";
            ffm.Filter = "FIsClosed='A'";
            base.RDAOption.SFFMaps.Add(ffm);
        }

        private void GetDFFMapData()
        {
            DSFormFieldMap ffm = null;
            //安全库存单FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "BD_SAFESTOCKBILL";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "";
            ffm.FSeq = "";
            // The header id field here is FMaterialId rather than FID, and the map has no bill
            // number or sequence key and no filter.
            ffm.FID = "FMaterialId";
            ffm.FEntryId = "FEntity_FENTRYID";
            ffm.FBaseBusinessQty = "FBaseQty";
            ffm.Filter = "";
            base.RDAOption.DFFMaps.Add(ffm);
            //调出单FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "STK_TRANSFEROUT";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FSTKTRSOUTENTRY_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FSTKTRSOUTENTRY_FEntryID";
            ffm.FBaseBusinessQty = "FBaseQty";
            // Transfer-out rows pass only when FSRCBILLTYPEID is blank, a single space or
            // STK_TRANSFERAPPLY, on top of status A, B or D.
            ffm.Filter = "(FDocumentStatus='A' or FDocumentStatus='B' or FDocumentStatus='D') and (FSRCBILLTYPEID in ('',' ','STK_TRANSFERAPPLY')) ";
            base.RDAOption.DFFMaps.Add(ffm);
            //即时库存
            ffm = new DSFormFieldMap();
            // This is the same inventory setup as in SFFMaps, added to this list as a separate
            // object.
            ffm.FormId = "STK_Inventory";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "";
            ffm.FSeq = "";
            ffm.FID = "FID";
            ffm.FEntryId = "";
            ffm.FBaseBusinessQty = "FBaseQty";
            ffm.Filter = "";
            base.RDAOption.DFFMaps.Add(ffm);
            //计划订单FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "PLN_PLANORDER";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FEntity_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FEntity_FEntryId";
            ffm.FBaseBusinessQty = "FBaseNeedQty";
            // Planned order rows count FBaseNeedQty only when the material type is '1' or '3', the
            // release status is '0' to '2' and FIsMrpRun is '1'.
            ffm.Filter = "(FMATERIALTYPE='1' or FMATERIALTYPE='3') and (FReleaseStatus='0' or FReleaseStatus='1' or FReleaseStatus='2') and FIsMrpRun='1'";
            base.RDAOption.DFFMaps.Add(ffm);
            //杂发单FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "STK_MisDelivery";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FEntity_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FEntity_FEntryID";
            ffm.FBaseBusinessQty = "FBaseQty";
            ffm.Filter = "(FDocumentStatus='A' or FDocumentStatus='B' or FDocumentStatus='D') AND FSTOCKDIRECT ='GENERAL'";
            base.RDAOption.DFFMaps.Add(ffm);
            //生产补料FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "PRD_FeedMtrl";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FEntity_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FEntity_FEntryID";
            // Feed bills count FBaseActualQty for statuses A, B and D.
            ffm.FBaseBusinessQty = "FBaseActualQty";
            ffm.Filter = "(FDocumentStatus='A' or FDocumentStatus='B' or FDocumentStatus='D')";
            base.RDAOption.DFFMaps.Add(ffm);
            //生产退料单FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "PRD_ReturnMtrl";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FEntity_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FEntity_FEntryID";
            ffm.FBaseBusinessQty = "FBaseQty";
            // Only returns with FReturnType '2' count, and SUB_RETURNMTRL below uses the same
            // filter.
            ffm.Filter = "(FDocumentStatus='A' or FDocumentStatus='B' or FDocumentStatus='D') and FReturnType='2'";
            base.RDAOption.DFFMaps.Add(ffm);
            //生产领料FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "PRD_PPBOM";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FEntity_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FEntity_FEntryID";
            // For example, FBaseNeedQty 50 minus FBasePickedQty 30, plus FBaseGoodReturnQty 4 and
            // FBaseIncDefectReturnQty 2, minus FBaseReturnQty 6 gives 20.
            ffm.FBaseBusinessQty = "FBaseNeedQty-FBasePickedQty+FBaseGoodReturnQty+FBaseIncDefectReturnQty-FBaseReturnQty";
            ffm.Filter = "(FMaterialType='1' or FMaterialType='3') and FIsMrpRun='1'";
            base.RDAOption.DFFMaps.Add(ffm);
            //委外发料FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "SUB_FEEDMTRL";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FEntity_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FEntity_FEntryID";
            ffm.FBaseBusinessQty = "FBaseActualQty";
            ffm.Filter = "(FDocumentStatus='A' or FDocumentStatus='B' or FDocumentStatus='D')";
            base.RDAOption.DFFMaps.Add(ffm);
            //委外退料单FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "SUB_RETURNMTRL";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FEntity_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FEntity_FEntryID";
            ffm.FBaseBusinessQty = "FBaseQty";
            ffm.Filter = "(FDocumentStatus='A' or FDocumentStatus='B' or FDocumentStatus='D') and FReturnType='2'";
            base.RDAOption.DFFMaps.Add(ffm);
            //委外领料FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "SUB_PPBOM";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FEntity_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FEntity_FEntryID";
            // This uses the same need expression and filter as the PRD_PPBOM map above.
            ffm.FBaseBusinessQty = "FBaseNeedQty-FBasePickedQty+FBaseGoodReturnQty+FBaseIncDefectReturnQty-FBaseReturnQty";
            ffm.Filter = "(FMaterialType='1' or FMaterialType='3') and FIsMrpRun='1'";
            base.RDAOption.DFFMaps.Add(ffm);
            //销售订单FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "SAL_SaleOrder";

            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FSaleOrderEntry_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FSaleOrderEntry_FEntryID";
            // 寄售业务启用，出库基本取需求基本数量-调拨出库基本数量+调拨退货基本数量
            // 寄售业务未启用，出库基本取需求基本数量-出库基本数量+退货基本数量
            if (AppServiceContext.CommonService.GetSystemProfile<bool>(Context, 0, "MFG_PLNParam", "IsConsign", false))
            {
                // With the flag on, CONSIGNMENT rows use transfer figures: FStockBaseQty 100 minus
                // FStockBaseTransJoinQty 40 plus FTRANSRETURNBASEQTY 5 gives 65. Other rows fall
                // to the ELSE branch, which is the same formula used when the flag is off.
                ffm.FBaseBusinessQty = "case when FBusinessType='CONSIGNMENT' then FStockBaseQty-FStockBaseTransJoinQty+FTRANSRETURNBASEQTY else FStockBaseQty-FSTOCKBASESTOCKOUTQTY+FSTOCKBASEREBACKQTY end";
            }
            else
            {
                // For example, FStockBaseQty 100 minus FSTOCKBASESTOCKOUTQTY 30 plus
                // FSTOCKBASEREBACKQTY 10 gives 80.
                ffm.FBaseBusinessQty = "FStockBaseQty-FSTOCKBASESTOCKOUTQTY+FSTOCKBASEREBACKQTY";
            }
            ffm.Filter = "FMRPTerminateStatus='A' and FMRPCloseStatus='A' and FCloseStatus='A' "
                + "and FMRPFreezeStatus='A' and FMRPFreezeStatus='A'";
            base.RDAOption.DFFMaps.Add(ffm);
            //销售预测FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "PLN_FORECAST";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FEntity_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FEntity_FEntryID";
            // For example, FBaseQty 60 minus FBaseWriteOffQty 25 gives 35, and only rows with
            // FCloseStatus 'A' pass.
            ffm.FBaseBusinessQty = "FBaseQty-FBaseWriteOffQty";
            ffm.Filter = "FCloseStatus='A'";
            base.RDAOption.DFFMaps.Add(ffm);
            //预留单FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "PLN_RESERVE";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FEntity_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FEntity_FEntryID";
            ffm.FBaseBusinessQty = "FBASERESERVEQTY";
            // Reserve bills count FBASERESERVEQTY only when FRESERVESTATUS is '2'.
            ffm.Filter = "FRESERVESTATUS='2'";
            base.RDAOption.DFFMaps.Add(ffm);
            //直接调拨FFMAP
            ffm = new DSFormFieldMap();
            // STK_TransferDirect appears in both lists with the same quantity field and status
            // filter.
            ffm.FormId = "STK_TransferDirect";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FBillEntry_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FBillEntry_FEntryId";
            ffm.FBaseBusinessQty = "FBaseQty";
            ffm.Filter = "(FDocumentStatus='A' or FDocumentStatus='B' or FDocumentStatus='D')";
            base.RDAOption.DFFMaps.Add(ffm);
            // 生产用料清单
            ffm = new DSFormFieldMap();
            ffm.FormId = "REM_PPBOM";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FEntity_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FEntity_FEntryID";
            // For example, FBaseNeedQty 50 minus FBasePickedQty 30 plus FBaseGoodReturnQty 4 gives
            // 24.
            ffm.FBaseBusinessQty = "FBaseNeedQty-FBasePickedQty+FBaseGoodReturnQty";
            ffm.Filter = "FMaterialType='1' or FMaterialType='3'";
            RDAOption.DFFMaps.Add(ffm);
            //维护预留指引单FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "PLN_REQUIREMENTORDER";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "";
            ffm.FID = "FID";
            ffm.FEntryId = "";
            ffm.FBaseBusinessQty = "FReMainBaseQty";
            ffm.Filter = "FIsClosed='A'";
            base.RDAOption.DFFMaps.Add(ffm);
            //领料申请单FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "STK_OutStockApply";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FEntity_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FEntity_FEntryID";
            // For example, FBaseQty 20 minus FNormalJoinBaseQty 12 plus FReturnBaseQty 2 gives 10.
            // Only status 'C' bills whose close and end flags are all 'A' pass.
            ffm.FBaseBusinessQty = "FBaseQty-FNormalJoinBaseQty+FReturnBaseQty";
            ffm.Filter = "(FDocumentStatus='C' AND FCloseStatus='A' AND FBUSINESSCLOSED='A' AND FBusinessEnd='A')";
            base.RDAOption.DFFMaps.Add(ffm);
            //调拨申请单FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "STK_TRANSFERAPPLY";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FEntity_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FEntity_FEntryID";
            // For example, FBASEQTY 50 minus FNOTransOutReBaseQty 20, plus FRETransOutBaseQty 5
            // and FNOTransInLoBaseQty 3 gives 38.
            ffm.FBaseBusinessQty = "FBASEQTY-FNOTransOutReBaseQty+FRETransOutBaseQty+FNOTransInLoBaseQty";
            ffm.Filter = "(FDocumentStatus='C' AND FCloseStatus='A' AND FBusinessClose='A' AND FBusinessEnd='A')";
            base.RDAOption.DFFMaps.Add(ffm);
            //委外补料单FFMAP
            ffm = new DSFormFieldMap();
            ffm.FormId = "SUB_EXCONSUME";
            ffm.TgtEntryKey = "";
            ffm.FBillNo = "FBillNo";
            ffm.FSeq = "FEntity_FSeq";
            ffm.FID = "FID";
            ffm.FEntryId = "FEntity_FEntryID";
            // Consume bills read FBaseUnitQty for statuses A, B or D, and this is the last map
            // appended to DFFMaps.
            ffm.FBaseBusinessQty = "FBaseUnitQty";
            ffm.Filter = "(FDocumentStatus='A' OR FDocumentStatus='B' OR FDocumentStatus='D')";
            base.RDAOption.DFFMaps.Add(ffm);
        }
        #endregion

    }
}
