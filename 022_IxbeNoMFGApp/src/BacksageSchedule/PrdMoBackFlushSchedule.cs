/*
 * Finds production and subcontract documents in a recent date window and passes their lines to
 * backflush services in batches. Run reads the schedule's parameter and selects one of six
 * document kinds. It then loads the organizations configured for that kind from the production or
 * subcontract system parameters, and stops early when none are set. GetOrderAndMoDatas builds a
 * kind-specific SQL query limited to those organizations and to the window from
 * GetBackFlushDateRange. BackFlush turns each returned row into a FlushItem, drops rows whose
 * order type has backflush mode "2", and sends the rest to one of three services in a single call.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using IxbeNo.MFG.Contracts.PRD;
using IxbeNo.MFG.Contracts.SUB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.BackFlush;

namespace IxbeNo.MFG.App.BacksageSchedule
{
    /// <summary>
    /// 后台定时任务: 生产入库(材料)汇报单，生产入库(材料)退料单，工序转移单，工序汇报单，委外入库单，委外退料单的限额领料倒冲单据定时生成
    /// </summary>
    public class PrdMoBackFlushSchedule : IScheduleService
    {
        /// <summary>
        /// Keys of the six document kinds. Run matches the upper-cased schedule parameter against
        /// them, and the same values select the query in GetOrderAndMoDatas, the date column in
        /// GetBackFlushDateRange, and the FlushItem shape and target service in BackFlush. A new
        /// kind therefore needs matching cases in each of those places.
        /// </summary>
        const string prdReport = "PRDREPORT";
        const string prdReturn = "PRDRETURN";
        const string prdProcessTransfer = "PRDPROCESSTRANSFER";
        const string prdProcessReport = "PRDPROCESSREPORT";
        const string subInstock = "SUBINSTOCK";
        const string purReturn = "PURRETURN";

        /// <summary>
        /// Entry point for the scheduler. schedule.Parameters may hold a key in any letter case;
        /// for example "prdReport" becomes "PRDREPORT" and takes the first case below.
        /// </summary>
        public void Run(Context ctx, Schedule schedule)
        {
            var param = schedule.Parameters;
            // One parameter service serves every case: the four production keys read organization
            // lists from MFG_ProducutonParameter, and the two subcontract keys read them from
            // MFG_SubContractParameter.
            var paragaldeRo = ServiceFactory.GetSystemParameterService(ctx);
            DynamicObjectCollection orgFields = null;
            // Starts empty and is replaced by the query result inside the chosen case.
            List<DynamicObject> orderDatas = new List<DynamicObject>();
            // A parameter that matches no key reaches no case, so the run does nothing and reports
            // nothing.
            switch (param.ToUpperInvariant())
            {
                // Every case repeats the same three steps: read that kind's organization list,
                // query matching documents for those organizations, then backflush them. An empty
                // result at either of the first two steps ends the run with a plain break.
                case prdReport:
                    // The as cast yields null when the stored value is not a
                    // DynamicObjectCollection; the IsEmpty test that follows decides whether the
                    // run stops.
                    orgFields = paragaldeRo.GetParamter(ctx, 0, 0, "MFG_ProducutonParameter", "PrdReportOrgId") as DynamicObjectCollection;
                    if (ListUtils.IsEmpty(orgFields))
                    {
                        break;
                    }

                    orderDatas = GetOrderAndMoDatas(ctx, orgFields, prdReport);
                    if (ListUtils.IsEmpty(orderDatas))
                    {
                        break;
                    }
                    
                    // The flag "PRD" makes BackFlush resolve order types through the production
                    // order service and read MoBillTypeParaSetting.
                    this.BackFlush(ctx, orderDatas, prdReport, "PRD");
                    break;
                case prdReturn:
                    orgFields = paragaldeRo.GetParamter(ctx, 0, 0, "MFG_ProducutonParameter", "PrdReturnOrgId") as DynamicObjectCollection;
                    if (ListUtils.IsEmpty(orgFields))
                    {
                        break;
                    }

                    orderDatas = GetOrderAndMoDatas(ctx, orgFields, prdReturn);
                    if (ListUtils.IsEmpty(orderDatas))
                    {
                        break;
                    }

                    this.BackFlush(ctx, orderDatas, prdReturn, "PRD");
                    break;
                case prdProcessTransfer:
                    orgFields = paragaldeRo.GetParamter(ctx, 0, 0, "MFG_ProducutonParameter", "ProcessTransferOrgId") as DynamicObjectCollection;
                    if (ListUtils.IsEmpty(orgFields))
                    {
                        break;
                    }

                    orderDatas = GetOrderAndMoDatas(ctx, orgFields, prdProcessTransfer);
                    if (ListUtils.IsEmpty(orderDatas))
                    {
                        break;
                    }

                    this.BackFlush(ctx, orderDatas, prdProcessTransfer, "PRD");
                    break;
                case prdProcessReport:
                    orgFields = paragaldeRo.GetParamter(ctx, 0, 0, "MFG_ProducutonParameter", "ProcessReportOrgId") as DynamicObjectCollection;
                    if (ListUtils.IsEmpty(orgFields))
                    {
                        break;
                    }

                    orderDatas = GetOrderAndMoDatas(ctx, orgFields, prdProcessReport);
                    if (ListUtils.IsEmpty(orderDatas))
                    {
                        break;
                    }

                    this.BackFlush(ctx, orderDatas, prdProcessReport, "PRD");
                    break;
                case subInstock:
                    orgFields = paragaldeRo.GetParamter(ctx, 0, 0, "MFG_SubContractParameter", "SubInstockOrgId") as DynamicObjectCollection;
                    if (ListUtils.IsEmpty(orgFields))
                    {
                        break;
                    }

                    orderDatas = GetOrderAndMoDatas(ctx, orgFields, subInstock);
                    if (ListUtils.IsEmpty(orderDatas))
                    {
                        break;
                    }

                    // The flag "SUB" makes BackFlush resolve order types through the subcontract
                    // order service and read SubReqOrderParamSetting.
                    this.BackFlush(ctx, orderDatas, subInstock, "SUB");
                    break;
                case purReturn:
                    orgFields = paragaldeRo.GetParamter(ctx, 0, 0, "MFG_SubContractParameter", "PurReturnOrgId") as DynamicObjectCollection;
                    if (ListUtils.IsEmpty(orgFields))
                    {
                        break;
                    }

                    orderDatas = GetOrderAndMoDatas(ctx, orgFields, purReturn);
                    if (ListUtils.IsEmpty(orderDatas))
                    {
                        break;
                    }

                    this.BackFlush(ctx, orderDatas, purReturn, "SUB");
                    break;
            }
        }

        /// <summary>
        /// 获取订单和单据的分录Id和主表Id
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgDatas">参数的组织信息</param>
        /// <param name="param">参数名</param>
        /// <returns>订单和单据的分录Id和主表Id</returns>
        private List<DynamicObject> GetOrderAndMoDatas(Context ctx, DynamicObjectCollection orgDatas, string param)
        {
            // Column names in the returned rows differ by kind, and BackFlush reads them by those
            // names, so renaming a SELECT alias here needs the matching change there. FMOID is the
            // one column every query returns.
            var retResult = new List<DynamicObject>();
            // Stays empty if param matches no case below; Run only ever passes one of the six
            // constants.
            var backFlushOrgIds = new List<long>();
            var strSQL = new StringBuilder();
            var listParam = new List<SqlParam>();

            // Each case takes the distinct organization ids from the parameter rows' "<name>_Id"
            // property. It then formats its query with {0} replaced by the table parameter
            // expression, which the INNER JOIN aliased TM uses to keep only those organizations.
            // Every query ends inside its WHERE clause and aliases its header table as T1, and the
            // date filter appended later depends on both.
            switch (param)
            {
                case prdReport:
                    //根据该参数，获取生产类型的订单的表头、分录
                    backFlushOrgIds = orgDatas.Select(i => i.GetDynamicValue<long>("PrdReportOrgId_Id")).Distinct().ToList();
                    // Report entries are joined to their order entry (for organization and status)
                    // and, through the main order entry id, to the order's PPBOM entries with
                    // backflush type '2' and issue type '2' or '4'. In the product-type test AND
                    // binds tighter than OR, so a row passes when its type is '1', or when its
                    // type is '2' or '3' and FISBACKFLUSH is '1'. Because PPBOMEntryId is
                    // selected, one report entry can yield one row per qualifying PPBOM entry.
                    strSQL.AppendFormat(
                     @"SELECT DISTINCT T1.FID,T2.FMOID AS FMOID,T2.FENTRYID ,T6.FENTRYID AS PPBOMEntryId FROM T_PRD_MORPT T1 
                                       INNER JOIN T_PRD_MORPTENTRY T2 ON T1.FID = T2.FID 
                                       INNER JOIN T_PRD_MORPTENTRY_A T2A ON T2.FENTRYID = T2A.FENTRYID 
                                       INNER JOIN 
                                       	  (SELECT TM.FPRDORGID,TME.FENTRYID,TMEA.FSTATUS FROM T_PRD_MO TM 
                                           INNER JOIN T_PRD_MOENTRY TME ON TM.FID = TME.FID 
                                       	   INNER JOIN T_PRD_MOENTRY_A TMEA ON TME.FENTRYID=TMEA.FENTRYID ) TMO ON T2.FMOENTRYID = TMO.FENTRYID  
                                       INNER JOIN
                                       	   (SELECT T4.FENTRYID,T4.FMOENTRYID,T4.FMATERIALID,T5.FBACKFLUSHTYPE
                                       	    FROM T_PRD_PPBOM T3 
                                            INNER JOIN T_PRD_PPBOMENTRY T4 ON T3.FID = T4.FID
                                       	    INNER JOIN T_PRD_PPBOMENTRY_C T5 ON T4.FENTRYID = T5.FENTRYID
                                       	    LEFT JOIN T_BD_MATERIAL TC ON TC.FMATERIALID = T4.FMATERIALID 
                                       	    INNER JOIN T_BD_MATERIALPRODUCE SMP ON TC.FMATERIALID = SMP.FMATERIALID 
                                       	    WHERE T5.FBACKFLUSHTYPE = '2' AND (T5.FISSUETYPE = '2' OR T5.FISSUETYPE = '4') 
                                       	 ) T6 ON T2A.FMOMAINENTRYID=T6.FMOENTRYID
                                       INNER JOIN {0} TM ON TM.FID=TMO.FPRDORGID
                                       WHERE T1.FDOCUMENTSTATUS = 'C' AND (T2.FPRODUCTTYPE = '1' OR T2.FPRODUCTTYPE IN('2','3') AND T2A.FISBACKFLUSH='1') 
                                       AND TMO.FSTATUS NOT IN ('6','7')  ",
                                        StringUtils.GetSqlWithCardinality(backFlushOrgIds.Count(), "@BACKFLUSHORGIDS"));
                    break;
                case prdReturn:
                    //根据该参数，获取生产类型的订单的表头、分录
                    backFlushOrgIds = orgDatas.Select(i => i.GetDynamicValue<long>("PrdReturnOrgId_Id")).Distinct().ToList();
                    // A return entry qualifies when its source entry (T3.FSRCENTRYID) is a
                    // production instock entry that already has pick data in a pick document of
                    // status 'C'. The UNION ALL covers both routes to that pick data: issued
                    // against the instock entry itself (PRD_INSTOCK), or against the report entry
                    // the instock entry came from (PRD_MORPT). The order, its organization and the
                    // exclusion of order entry status '6' and '7' come through the return entry's
                    // FMOENTRYID.
                    strSQL.AppendFormat(
                        @"SELECT DISTINCT T9.FID AS FMOID,T1.FID ,T2.FENTRYID,T5.FPPBOMENTRYID AS PPBOMENTRYID FROM T_PRD_RESTOCK T1 
                                       INNER JOIN T_PRD_RESTOCKENTRY T2 ON T1.FID = T2.FID 
                                       INNER JOIN T_PRD_RESTOCKENTRY_A T3 ON T2.FENTRYID = T3.FENTRYID
                                       INNER JOIN T_PRD_MOENTRY T8 ON T2.FMOENTRYID = T8.FENTRYID
                                       INNER JOIN T_PRD_MOENTRY_A T10 ON T8.FENTRYID = T10.FENTRYID
                                       INNER JOIN T_PRD_MO T9 ON T9.FID = T8.FID
                                       INNER JOIN  
                                       	(SELECT T03.FPPBOMENTRYID,T01.FENTRYID AS FINSTOCKENTRYID FROM T_PRD_INSTOCKENTRY T01 
                                       	INNER JOIN T_PRD_PICKMTRLDATA_A T02 ON T01.FENTRYID = T02.FSRCBIZENTRYID AND T02.FSRCBIZBILLTYPE = 'PRD_INSTOCK'
                                       	INNER JOIN T_PRD_PICKMTRLDATA T03 ON T02.FENTRYID = T03.FENTRYID 
                                       	INNER JOIN T_PRD_PICKMTRL T04 ON T03.FID = T04.FID AND T04.FDOCUMENTSTATUS = 'C'
                                       	UNION ALL
                                       	SELECT TH4.FPPBOMENTRYID,TH1.FENTRYID AS FINSTOCKENTRYID FROM T_PRD_INSTOCKENTRY TH1 
                                       	INNER JOIN T_PRD_MORPTENTRY TH2 ON TH1.FSRCENTRYID = TH2.FENTRYID AND TH1.FSRCBILLTYPE = 'PRD_MORPT'
                                       	INNER JOIN T_PRD_PICKMTRLDATA_A TH3 ON TH2.FENTRYID = TH3.FSRCBIZENTRYID AND TH3.FSRCBIZBILLTYPE = 'PRD_MORPT'
                                       	INNER JOIN T_PRD_PICKMTRLDATA TH4 ON TH3.FENTRYID = TH4.FENTRYID 
                                       	INNER JOIN T_PRD_PICKMTRL TH5 ON TH4.FID = TH5.FID AND TH5.FDOCUMENTSTATUS = 'C' 
                                       	) T5 ON T3.FSRCENTRYID = T5.FINSTOCKENTRYID
                                       INNER JOIN {0} TM ON TM.FID=T9.FPRDORGID
                                       WHERE T1.FDOCUMENTSTATUS = 'C' AND T10.FSTATUS NOT IN ('6','7') ",
                        StringUtils.GetSqlWithCardinality(backFlushOrgIds.Count(), "@BACKFLUSHORGIDS"));
                    break;
                case prdProcessTransfer:
                    //根据该参数，获取生产类型的订单的表头、分录
                    backFlushOrgIds = orgDatas.Select(i => i.GetDynamicValue<long>("ProcessTransferOrgId_Id")).Distinct().ToList();
                    // Only the transfer header id and its order id are selected, so there is one
                    // row per distinct FID and FMOID pair and no entry id. A transfer qualifies
                    // when its out operation number and sequence match a PPBOM entry of the same
                    // order entry with backflush type '2' and issue type '2' or '4'. Its business
                    // type must also be 'N' and its transfer type 'G', 'H' or 'I'.
                    strSQL.AppendFormat(
                     @"SELECT DISTINCT T1.FMOID AS FMOID,T1.FID FROM T_SFC_OPERATIONTRANSFER T1 
                                       INNER JOIN T_PRD_MOENTRY TMOE ON T1.FMOENTRYID=TMOE.FENTRYID
                                       INNER JOIN T_SFC_OPERATIONTRANSFER_A TA ON T1.FID=TA.FID
                                       INNER JOIN T_PRD_MOENTRY_A TMOA ON TMOE.FENTRYID=TMOA.FENTRYID
                                       INNER JOIN T_PRD_MO TMO ON TMOE.FID=TMO.FID
                                       INNER JOIN
                                       	(SELECT T4.FOPERID,T4.FMOENTRYID,T5.FOPTQUEUE
                                       	 FROM  T_PRD_PPBOMENTRY T4 
                                       	 INNER JOIN T_PRD_PPBOMENTRY_C T5 ON T4.FENTRYID = T5.FENTRYID
                                       	 WHERE (T5.FISSUETYPE = '2' OR T5.FISSUETYPE = '4') AND T5.FBACKFLUSHTYPE='2' 
                                       	) T6 ON T1.FMOENTRYID = T6.FMOENTRYID AND TA.FOUTOPERNUMBER=T6.FOPERID AND TA.FOUTSEQNUMBER=T6.FOPTQUEUE
                                       INNER JOIN {0} TM ON TM.FID=TMO.FPRDORGID
                                       WHERE T1.FDOCUMENTSTATUS = 'C' AND T1.FBUSINESSTYPE='N' AND T1.FTRANSFERTYPE IN('G','H','I')
                                       AND TMOA.FSTATUS NOT IN ('6','7') ",
                        StringUtils.GetSqlWithCardinality(backFlushOrgIds.Count(), "@BACKFLUSHORGIDS"));
                    break;
                case prdProcessReport:
                    //根据该参数，获取生产类型的订单的表头、分录
                    backFlushOrgIds = orgDatas.Select(i => i.GetDynamicValue<long>("ProcessReportOrgId_Id")).Distinct().ToList();
                    // Report entries are matched to PPBOM entries on order entry, operation number
                    // and sequence. The header must have status 'C', cancel status 'A' and
                    // FISENTRUST '0'. The organization filter here uses the report header's
                    // FPRDORGID rather than the order's.
                    strSQL.AppendFormat(
                     @"SELECT DISTINCT SOTE.FID,SOTE.FENTRYID, SOTE.FMOID FROM T_SFC_OPTRPTENTRY SOTE
                                       INNER JOIN T_SFC_OPTRPT T1 ON T1.FID=SOTE.FID
                                       INNER JOIN T_SFC_OPTRPTENTRY_A SOTEA ON SOTEA.FENTRYID=SOTE.FENTRYID
                                       INNER JOIN (
                                       	SELECT PBE.FMOENTRYID,PBE.FOPERID,PBEC.FOPTQUEUE FROM T_PRD_PPBOM PB INNER JOIN T_PRD_PPBOMENTRY PBE ON PBE.FID=PB.FID
                                       	INNER JOIN T_PRD_PPBOMENTRY_C PBEC ON PBEC.FENTRYID=PBE.FENTRYID
                                       	WHERE (PBEC.FISSUETYPE = '2' OR PBEC.FISSUETYPE = '4') AND PBEC.FBACKFLUSHTYPE='2'
                                       ) TPB ON TPB.FMOENTRYID=SOTE.FMOENTRYID AND SOTE.FOPERNUMBER=TPB.FOPERID AND (SOTE.FSEQNUMBER=TPB.FOPTQUEUE OR (SOTE.FSEQNUMBER=N'0' AND TPB.FOPTQUEUE=N'0'))
                                       INNER JOIN {0} TM ON TM.FID = T1.FPRDORGID
                                       WHERE T1.FDOCUMENTSTATUS='C' AND T1.FCANCELSTATUS='A' AND T1.FISENTRUST='0' ",
                        StringUtils.GetSqlWithCardinality(backFlushOrgIds.Count(), "@BACKFLUSHORGIDS"));
                    break;
                case subInstock:
                    //根据该参数，获取委外类型的订单的表头、分录
                    backFlushOrgIds = orgDatas.Select(i => i.GetDynamicValue<long>("SubInstockOrgId_Id")).Distinct().ToList();
                    // An instock entry is traced back to a subcontract order entry through the
                    // link tables, either via a receiving entry and then a purchase order entry,
                    // or directly via a purchase order entry. In both branches the purchase order
                    // entry's own link row must point to T_SUB_REQORDERENTRY, and its FSID becomes
                    // the subcontract order entry id. That entry must have product type '1', and
                    // its subcontract PPBOM entries must have backflush type '3' and issue type
                    // '2' or '4'. The organization comes from the order's FSUBORGID.
                    strSQL.AppendFormat(
                       @"SELECT DISTINCT
                                        TSIE.FID AS InStockId,  --入库单ID
                                        TSIE.FENTRYID AS InStockEntryId,--入库单分录ID
                                        TSTLK.FPOENTRYID AS POEntryId,--采购订单分录ID
                                        TSPE.FENTRYID AS SUBPPBOMEntryId,--委外用料清单分录ID
                                        TSRE.FENTRYID AS SUBRQEntryId,--委外订单分录ID
                                        TSR.FID AS FMOID --委外订单ID
                                        FROM T_STK_INSTOCK T1 
                                        INNER JOIN T_STK_INSTOCKENTRY TSIE ON TSIE.FID=T1.FID 
                                        INNER JOIN T_BD_MATERIAL TP ON TSIE.FMATERIALID = TP.FMATERIALID 
                                        INNER JOIN T_BD_MATERIALPRODUCE TMP ON TP.FMATERIALID=TMP.FMATERIALID 
                                        --关联由委外订单到采购入库的关联关系作为子表（FSID：委外订单分录内码，FTID：采购入库单分录内码 
                                        INNER JOIN ( 
                                        	SELECT TPPELK.FSID AS FSID, TSIELK.FENTRYID AS FTID, TPPELK.FENTRYID AS FPOENTRYID 
                                        	FROM T_STK_INSTOCKENTRY_LK TSIELK 
                                        	INNER JOIN T_PUR_RECEIVEENTRY_LK TPRELK ON TPRELK.FENTRYID=TSIELK.FSID AND TSIELK.FSTABLENAME='T_PUR_ReceiveEntry' 
                                        	INNER JOIN T_PUR_POORDERENTRY_LK TPPELK ON TPPELK.FENTRYID=TPRELK.FSID AND TPRELK.FSTABLENAME='t_PUR_POOrderEntry' AND TPPELK.FSTABLENAME='T_SUB_REQORDERENTRY' 
											UNION ALL 
                                         	SELECT TPPELK.FSID AS FSID,TSIELK.FENTRYID AS FTID,TPPELK.FENTRYID AS FPOENTRYID 
                                         	FROM T_STK_INSTOCKENTRY_LK TSIELK 
                                         	INNER JOIN T_PUR_POORDERENTRY_LK TPPELK ON TPPELK.FENTRYID=TSIELK.FSID AND TSIELK.FSTABLENAME='t_PUR_POOrderEntry' AND TPPELK.FSTABLENAME='T_SUB_REQORDERENTRY' 
                                         ) TSTLK ON TSTLK.FTID=TSIE.FENTRYID 
                                        
                                         --关联委外订单信息 
                                         INNER JOIN T_SUB_REQORDERENTRY TSRE ON TSTLK.FSID=TSRE.FENTRYID AND TSRE.FPRODUCTTYPE='1' 
                                         INNER JOIN T_SUB_REQORDER TSR ON TSR.FID=TSRE.FID 
                                        
                                         --关联委外用料清单信息 
                                         INNER JOIN T_SUB_PPBOMENTRY TSPE ON TSPE.FSUBREQENTRYID=TSRE.FENTRYID 
                                         INNER JOIN T_SUB_PPBOMENTRY_C TSPEC ON TSPEC.FENTRYID=TSPE.FENTRYID AND TSPEC.FBACKFLUSHTYPE='3' AND TSPEC.FISSUETYPE IN('2','4') 
                                         INNER JOIN {0} TM ON TM.FID = TSR.FSUBORGID
                                         WHERE T1.FDOCUMENTSTATUS='C' AND T1.FCANCELSTATUS='A' ",
                        StringUtils.GetSqlWithCardinality(backFlushOrgIds.Count(), "@BACKFLUSHORGIDS"));
                    break;
                case purReturn:
                    //根据该参数，获取委外类型的订单的表头、分录
                    backFlushOrgIds = orgDatas.Select(i => i.GetDynamicValue<long>("PurReturnOrgId_Id")).Distinct().ToList();
                    // A return entry is tied to a subcontract order entry whose FPURORDERENTRYID
                    // equals the return entry's purchase order entry, counting only entries of
                    // returns with status 'C' and FMRTYPE 'B'. The order entry must have product
                    // type '1', a status other than '6' or '7', and a purchase order link row
                    // sourced from it. Its PPBOM entries need backflush type '3' and issue type
                    // '2' or '4'. DISTINCT folds the repeats the link join produces when several
                    // link rows come from one order entry.
                    strSQL.AppendFormat(
                        @"SELECT DISTINCT
                                         T1.FID --采购退料单ID
                                        ,T0.FENTRYID AS MRBENTRYID --采购退料单分录ID
                                        ,T5.FENTRYID AS SUBPPBOMENTRYID -- 委外用料清单分录ID
                                        ,T4.FSUBREQID AS FMOID -- 委外订单ID
                                        FROM T_PUR_MRB T1
                                        INNER JOIN T_PUR_MRBENTRY T0 ON T1.FID=T0.FID
                                        INNER JOIN (SELECT TSREA.FENTRYID AS FSID,TB.FENTRYID AS FTID  
                                        	FROM T_SUB_REQORDERENTRY_A TSREA
                                        	INNER JOIN T_PUR_MRBENTRY TB ON TSREA.FPURORDERENTRYID=TB.FPOORDERENTRYID 
                                        	WHERE TB.FENTRYID  IN ( SELECT TTMPM1.FENTRYID FROM T_PUR_MRBENTRY TTMPM1 INNER JOIN T_PUR_MRB TTMPU0 ON TTMPM1.FID=TTMPU0.FID  AND TTMPU0.FDOCUMENTSTATUS = 'C' AND TTMPU0.FMRTYPE='B')
                                        	) TST ON TST.FTID=T0.FENTRYID
                                        INNER JOIN (
                                        	SELECT S1.FSUBORGID,S1.FID AS FSUBREQID,S2.FENTRYID,S2.FSTATUS
                                        	FROM T_SUB_REQORDER S1 
                                        	INNER JOIN T_SUB_REQORDERENTRY S2 ON S1.FID = S2.FID 
                                        	WHERE S2.FPRODUCTTYPE = '1'
                                        	)T4 ON T4.FENTRYID = TST.FSID 
                                        INNER JOIN T_PUR_POORDERENTRY_LK T2 ON T2.FSID = T4.FENTRYID AND T2.FSTABLENAME = 'T_SUB_REQORDERENTRY'
                                        INNER JOIN (
                                        	SELECT S6.FENTRYID,S6.FSUBREQENTRYID
                                        	FROM T_SUB_PPBOM S5 
                                        	INNER JOIN T_SUB_PPBOMENTRY S6 ON S5.FID = S6.FID 
                                        	INNER JOIN T_SUB_PPBOMENTRY_C S7 ON S6.FENTRYID = S7.FENTRYID 
                                        	WHERE S7.FBACKFLUSHTYPE = '3' AND (S7.FISSUETYPE = '2' OR S7.FISSUETYPE = '4') 
                                        	) T5 ON T4.FENTRYID = T5.FSUBREQENTRYID 
                                        LEFT JOIN (
                                        	SELECT P5.FPPBOMENTRYID,S5.FSRCBIZENTRYID
                                        	FROM T_SUB_RETURNMTRL S3 
                                        	INNER JOIN T_SUB_RETURNMTRLENTRY S4 ON S3.FID = S4.FID 
                                        	INNER JOIN T_SUB_RETURNMTRLENTRY_A S5 ON S4.FENTRYID = S5.FENTRYID 
                                        	INNER JOIN T_SUB_RETURNMTRL_LK S6 ON S4.FENTRYID = S6.FENTRYID AND S6.FSTABLENAME='T_SUB_PICKMTRLDATA' 
                                        	INNER JOIN T_SUB_PICKMTRLDATA P5 ON S6.FSID = P5.FENTRYID 
                                        	WHERE S3.FDOCUMENTSTATUS <> 'Z' AND S3.FCANCELSTATUS <> 'B' 
                                        	) T6 ON T6.FSRCBIZENTRYID = T0.FENTRYID AND T6.FPPBOMENTRYID = T5.FENTRYID 
                                        LEFT JOIN T_SUB_BFCLOSERECORD TBF ON T5.FENTRYID = TBF.FSUBPPBOMENTRYID AND T0.FENTRYID = TBF.FSRCENTRYID 
                                        INNER JOIN {0} TM ON TM.FID = T4.FSUBORGID
                                        WHERE T4.FSTATUS NOT IN ('6','7') ",
                        StringUtils.GetSqlWithCardinality(backFlushOrgIds.Count(), "@BACKFLUSHORGIDS"));
                    break;
            }

            // The window is appended as an extra AND condition, relying on the query ending in a
            // WHERE clause and on T1 being the header alias. An empty string leaves the query
            // without a date limit.
            string strdtl = this.GetBackFlushDateRange(ctx, param);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(strdtl))
            {
                strSQL.AppendFormat(" AND {0}", strdtl);
            }

            // The distinct organization ids go in as one integer table parameter whose name
            // matches the placeholder. For example, with organizations 100 and 200 configured, the
            // TM join keeps only documents whose organization is 100 or 200.
            listParam.Add(new SqlParam("@BACKFLUSHORGIDS", KDDbType.udt_inttable, backFlushOrgIds.ToArray()));

            // When the query returns nothing, the empty list created at the start is returned, so
            // Run's IsEmpty check ends the case.
            var tempRestults = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, strSQL.ToString(), listParam.ToArray());
            if (!ListUtils.IsEmpty(tempRestults))
            {
                // Copies the collection's rows into a List<DynamicObject>, the type Run and
                // BackFlush work with.
                retResult = tempRestults.Select(i => i).ToList();
            }

            return retResult;
        }

        /// <summary>
        ///  获取限额领料计算区间开关的SQL语句
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="billKey">参数的标识</param>
        /// <returns>结束限额领料计算区间的SQL</returns>
        private string GetBackFlushDateRange(Context ctx, string billKey)
        {
            // Both bounds come from the application server's system date, so the window moves with
            // each run. Operation transfer headers are filtered on FBILLDATE and every other kind
            // on FDATE, so that column must exist on the T1 table of the matching query.
            DateTime sysDate = AppServiceContext.GetSysDate(ctx);
            var dts = new DateTimeFunctions(ctx, sysDate);
            if (billKey.Equals(prdProcessTransfer))
            {
                return this.ThisMonthAnalysis(ctx, "T1.FBILLDATE", "BETWEEN", dts);
            }
            else
            {
                return this.ThisMonthAnalysis(ctx, "T1.FDATE", "BETWEEN", dts);
            }
        }

        /// <summary>
        /// 获取本月初前推30天至当前系统日期的sql过滤条件
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="fieldName">字段的名(不含表名)</param>
        /// <param name="operater">操作符，包含：=, <>, <, <=, >=, >, IN, NOT IN, BETWEEN; </param>
        /// <param name="dts">时间帮助类的实例</param>
        /// <returns>返回该日期区间的Sql条件</returns>
        private string ThisMonthAnalysis(Context ctx, string fieldName, string operater, DateTimeFunctions dts)
        {
            // The lower bound is the first date of the pair from GetMonth(0), moved back 30 days;
            // the upper bound is the current system date. For example, if that first date is 1
            // March in a non-leap year, the range runs from 30 January to the run date. Both
            // bounds pass through ToSystemDate, and with BETWEEN the two-element array supplies
            // the two ends of the condition rendered by GetCompareDateTimeString.
            var qj0 = dts.GetMonth(0);

            return dts.GetCompareDateTimeString(fieldName, operater, new DateTime[] {dts.ToSystemDate(qj0.Item1.AddDays(-30)), dts.ToSystemDate(AppServiceContext.GetSysDate(ctx)) });
        }

        /// <summary>
        /// 倒冲执行操作
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orderDatas">倒冲单信息</param>
        /// <param name="param">参数类型</param>
        /// <param name="billSysFlag">单据的来源标识,委外是:SUB,生产是:PRD</param>
        private void BackFlush(Context ctx, List<DynamicObject> orderDatas, string param, string billSysFlag)
        {
            // Guards direct calls, since Run already skips empty lists.
            if(ListUtils.IsEmpty(orderDatas))
            {
                return;
            }

            // All items are collected in this one BackFlushParam and sent in a single service call
            // at the end.
            var backFlushParam = new BackFlushParam();
            // Order ids are gathered from every row, repeats included, and resolved to order types
            // in one batch call. That call goes to the production order service when the flag
            // equals "PRD" ignoring case, and to the subcontract order service for any other flag.
            var parmMoList = orderDatas.Select(s => s.GetDynamicValue<long>("FMOID")).ToList();
            var parmMoids = StringUtils.EqualsIgnoreCase(billSysFlag, "PRD") ? AppServiceContext.PRDService.MOService.GetMoTypeByMoId(ctx, parmMoList) : AppServiceContext.SUBService.SubReqOrderService.GetRoTypeByRoId(ctx, parmMoList);
            foreach (var singleData in orderDatas)
            {
                var parmMoid = string.Empty;
                // A row whose order id is missing from the returned dictionary is skipped without
                // notice.
                if(parmMoids.TryGetValue(singleData.GetDynamicObjectItemValue<long>("FMOID"), out parmMoid))
                {
                    var formId = StringUtils.EqualsIgnoreCase(billSysFlag, "PRD") ? "MoBillTypeParaSetting" : "SubReqOrderParamSetting";
                    // The order type id, a string, selects the bill type parameter record; it is
                    // loaded once per row, so rows that share a type load the same record again.
                    var billTypePara = AppServiceContext.BusinessDataService.LoadBillTypePara(ctx, formId, parmMoid);
                    var backFlushMode = billTypePara.GetDynamicValue<string>("BackFlushMode");
                    // Mode "2" on the order type removes that row from this scheduled backflush.
                    // Any other value, including null, lets the row through.
                    if (backFlushMode == "2")
                    {
                        continue;
                    }

                    switch (param)
                    {
                        // Production kinds pass 0 as the third FlushItem argument; only the two
                        // subcontract kinds fill that slot with a PPBOM entry id.
                        case prdReport:
                            // The entry id is read as long and converted to text, because
                            // FlushItem takes entry ids as a string.
                            var prdReportItem = new FlushItem(
                                singleData.GetDynamicValue<long>("FID"),
                                Convert.ToString(
                                    singleData.GetDynamicObjectItemValue<long>("FENTRYID")),
                                    0, "PRD_MORPT", parmMoid, 0);
                            // One item is added per qualifying row, so a report entry returned
                            // with several PPBOM entry ids yields several items with the same
                            // document and entry ids.
                            backFlushParam.FlushItems.Add(prdReportItem);
                            break;
                        case prdReturn:
                            var prdReturnItem = new FlushItem(
                                singleData.GetDynamicValue<long>("FID"),
                                Convert.ToString(
                                    singleData.GetDynamicObjectItemValue<long>("FENTRYID")),
                                    0, "PRD_RetStock", parmMoid, 0);
                            //设置行实体的Key,目的是设置生产(材料)退料单的单据类型
                            prdReturnItem.EntryEntityKey = "FEntity";
                            backFlushParam.FlushItems.Add(prdReturnItem);
                            break;
                        case prdProcessTransfer:
                            // The transfer query returns no entry id, so FID, read as a string,
                            // fills the entry-id slot.
                            var prdProcessTransferItem = new FlushItem(
                                singleData.GetDynamicValue<long>("FID"),
                                singleData.GetDynamicValue<string>("FID"),
                                    0, "SFC_OperationTransfer", parmMoid, 0);
                            //设置行实体的Key,目的是设置工序转移单的单据类型
                            prdProcessTransferItem.EntryEntityKey = "FEntity";
                            backFlushParam.FlushItems.Add(prdProcessTransferItem);
                            break;
                        case prdProcessReport:
                            var prdProcessReportItem = new FlushItem(
                                singleData.GetDynamicValue<long>("FID"),
                                Convert.ToString(
                                    singleData.GetDynamicObjectItemValue<long>("FENTRYID")),
                                    0, "SFC_OperationReport", parmMoid, 0);
                            //设置行实体的Key,目的是设置工序汇报单的单据类型
                            prdProcessReportItem.EntryEntityKey = "FEntity";
                            backFlushParam.FlushItems.Add(prdProcessReportItem);
                            break;
                        case subInstock:
                            // The three ids are joined with commas in a fixed order. For example,
                            // instock entry 1001, purchase order entry 2002 and subcontract order
                            // entry 3003 give "1001,2002,3003", so swapping arguments here changes
                            // what each position holds.
                            string fentryIds = string.Join(",",
                                singleData.GetDynamicValue<string>("InStockEntryId"),
                                singleData.GetDynamicValue<string>("POEntryId"),
                                singleData.GetDynamicValue<string>("SUBRQEntryId"));

                            var subInstockItem = new FlushItem(
                                singleData.GetDynamicValue<long>("InStockId"),
                                fentryIds, // 入库单分录ID, 采购订单分录ID, 委外订单分录ID
                                    singleData.GetDynamicValue<long>("SUBPPBOMENTRYID"), // 委外用料清单分录ID
                                    "STK_InStock", parmMoid, 0);
                            backFlushParam.FlushItems.Add(subInstockItem);
                            break;
                        case purReturn:
                            // This string holds the return entry id and the PPBOM entry id, for
                            // example "501,902". The PPBOM id is also passed on its own as the
                            // third argument.
                            string fentryId = string.Join(",",
                                singleData.GetDynamicValue<string>("MRBENTRYID"),
                                singleData.GetDynamicValue<string>("SUBPPBOMENTRYID"));

                            var purReturnItem = new FlushItem(
                                singleData.GetDynamicValue<long>("FID"),
                                fentryId, // MRB分录ID, 委外用料清单分录ID
                                singleData.GetDynamicValue<long>("SUBPPBOMENTRYID"), // 委外用料清单分录ID
                                    "PUR_MRB", parmMoid, 0);
                            backFlushParam.FlushItems.Add(purReturnItem);
                            break;
                    }
                }
            }

            // Nothing is sent when every row was skipped by the order type lookup or the mode
            // check.
            if (backFlushParam.FlushItems.Count > 0)
            {
                // The four production kinds share one production backflush service. Subcontract
                // instock and purchase return each use their own service, and the purchase return
                // call takes only the context and the parameter.
                if (param.Equals(prdReport) || param.Equals(prdReturn) || param.Equals(prdProcessTransfer) || param.Equals(prdProcessReport))
                {   //生产类型的：生产入库(材料)单，生产入库(材料)退料单，工序转移单，工序汇报单
                    AppServiceContext.GetService<IBackFlushService>().BackFlushMtrl(ctx, backFlushParam, null);
                }
                else if (param.Equals(subInstock))
                {
                    AppServiceContext.GetService<ISUBBackFlushService>().BackFlushMtrl(ctx, backFlushParam, null);
                }
                else if (param.Equals(purReturn))
                {
                    AppServiceContext.GetService<ISUBBFReturnMtrlService>().SUBBFReturnMtrl(ctx, backFlushParam);
                }
            }
        }
    }
}
