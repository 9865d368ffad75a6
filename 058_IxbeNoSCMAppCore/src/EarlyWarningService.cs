/*
 * Turns inventory early-warning messages into draft purchase requisitions. ProcessWarnMessage
 * copies each message row with a non-zero difference quantity into a session temp table. One SQL
 * query then sums the differences per stock org, material and units, joins the material stock,
 * purchase, base and plan data, and works out base, stock, purchase and pricing unit quantities
 * for the warning type. CreatePurRequisition groups the rows by application org and material ERP
 * class, builds requisitions of at most 2000 lines each and prices them in batches through the
 * purchase price service. DraftData saves them all in one draft call and returns a summary text or
 * the joined error messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Warn.Message;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Resource;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS.Core.Warn;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.PUR;
using IxbeNo.Core.SCM.Args;
using static IxbeNo.Core.SCM.Common;
using Kingdee.BOS.Core.Permission;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// The class holds no fields, so everything one call builds lives in locals and in the Context
    /// passed down to each private method.
    /// </summary>
    public class EarlyWarningService : IEarlyWarningService
    {
        /// <summary>
        /// 库存预警产生的物料信息——历史库存消息处理，按组织分组生成采购申请单
        /// </summary>
        public String ProcessWarnMessage(Context ctx
                                    , List<WarnMessageDataKeyValue> MsgDataKeyValueList
                                    , String WarnType)
        {
            // A null or empty message list returns an empty string, not the localized success
            // text, so the caller gets no document count in that case.
            if (MsgDataKeyValueList == null || MsgDataKeyValueList.Count() < 1) return "";
                        
            string sOperResult = string.Empty;
            List<string> sOPErrorList = new List<string>();
            // Stays null when the query returns no rows or no org passes the permission check,
            // which sends control to the zero-count message below.
            List<DynamicObject> lstPurRequisition = null;

            FormMetadata PurRequisitionListMeta = null;

            // WarnType picks both the quantity expressions and the enable-flag filter; only the
            // codes "1" to "4" have a case in GetDataQty, GetIsWarning and CreateFIDTmpTable.
            string sSql = GetDataQty(WarnType);     //数量
            string sSqlWhere = GetIsWarning(WarnType);   //启用类型

            DynamicObjectCollection purhaseCol = null;

            // The temp table is created, filled, queried and dropped inside this one session
            // scope, and only the resulting DynamicObjectCollection is used after the scope ends.
            using (new SessionScope())
            {
                string tmpTableName = CreateFIDTmpTable(ctx, MsgDataKeyValueList, WarnType);
                // The message count goes in as the cardinality hint of the grouped temp-table
                // select; it counts every message, including rows CreateFIDTmpTable skipped for a
                // zero difference.
                purhaseCol = CreatePurchaseRequisitionInfo(tmpTableName, sSql, sSqlWhere, ctx, MsgDataKeyValueList.Count());

                DBUtils.DropSessionTemplateTable(ctx, tmpTableName);
            }

            if (purhaseCol != null && purhaseCol.Count > 0)
            {
                // The metadata is loaded only when there are rows, and the same FormMetadata is
                // passed to both CreatePurRequisition and DraftData, so the objects built and the
                // business info used to draft them share one object type.
                PurRequisitionListMeta = GetPurRequisitionListMeta(ctx, "PUR_Requisition");

                // lstPurRequisition gets one entry per finished requisition; a single org and ERP
                // class group can yield several when it has more than 2000 lines.
                CreatePurRequisition(ctx, purhaseCol, WarnType, PurRequisitionListMeta, out lstPurRequisition);
            }

            if (lstPurRequisition != null && lstPurRequisition.Count() > 0)
            {
                // Only reached when at least one requisition was built; the text comes from
                // DraftData, either a count of drafted documents or the error messages.
                sOperResult = DraftData(ctx, lstPurRequisition, PurRequisitionListMeta);
            }
            else
            {
                // Uses the same resource string as DraftData with a count of 0, so the caller sees
                // a success text with zero documents when the query found nothing or every org was
                // skipped for lack of permission.
                sOperResult = String.Format(ResManager.LoadKDString("消息处理生成采购申请单成功，共生成{0}张暂存状态的单据", "004001030006051", SubSystemType.SCM, new object[0]), 0);
            }
            return sOperResult;
        }

        /// <summary>
        /// 库存预警产生的物料信息--历史库存数据处理  获取数量（基本单位，库存单位，申请单位，采购单位数量）
        /// </summary>
        /// <returns></returns>
        private string GetDataQty(string waranType)
        {
            string strResult = string.Empty;
            string strError = string.Empty;

            // Each case returns four select columns, ending with a comma: base quantity, stock
            // unit quantity, purchase unit quantity as FREQQTY, and pricing unit quantity. Each
            // conversion multiplies by a Nom column and divides by a Num column, and a Num of 0 is
            // replaced by 1 so the division can't fail. Example for type 1: a rounded base
            // quantity of 30 with TM.FStoreurNom 1 and TM.FSTOREURNUM 10 gives a stock unit
            // quantity of 30*1/10 = 3.
            switch (waranType)
            {
                // For safety stock the base quantity is the absolute difference after the
                // minimum-order and increment rounding in GetReqSql; the other three columns are
                // converted from that base value.
                case "1":
                    //安全库存
                    strResult = string.Format(@"{0} AS FBASEQTY,
                                        {0}*TM.FStoreurNom/(case when TM.FSTOREURNUM=0 then 1 else TM.FSTOREURNUM end)  AS FSTOCKUNITQTY,
                                        {0}*TP.FPururNom/(case when TP.FPurURNUM=0 then 1 else TP.FPurURNUM end) AS FREQQTY,
                                        {0}*TP.FPURPRICEURNOM/(case when TP.FPURPRICEURNUM=0 then 1 else TP.FPURPRICEURNUM end) AS FPRICEUNITQTY,", GetReqSql("ABS(TS.FDIFFERENTQTY)"));
                    break;

                // For the reorder point the difference is treated as a stock unit quantity: it is
                // not passed through ABS or GetReqSql, and it is turned back into base units with
                // FSTOREURNUM/FStoreurNom, the inverse of the other cases. Example: a difference
                // of 5 with FSTOREURNUM 10 and FStoreurNom 1 gives a base quantity of 50, and the
                // purchase and pricing quantities are converted from that 50.
                case "2":
                    //再订货点
                    strResult = string.Format(@" {0}*FSTOREURNUM/(case when FStoreurNom=0 then 1 else FStoreurNom end) AS FBASEQTY,
                                {0} AS FSTOCKUNITQTY,
                                {0}*FSTOREURNUM/(case when FStoreurNom=0 then 1 else FStoreurNom end)*TP.FPururNom/(case when TP.FPurURNUM=0 then 1 else TP.FPurURNUM end) AS FREQQTY,
                                {0}*FSTOREURNUM/(case when FStoreurNom=0 then 1 else FStoreurNom end)*TP.FPURPRICEURNOM/(case when TP.FPURPRICEURNUM=0 then 1 else TP.FPURPRICEURNUM end) AS FPRICEUNITQTY,", "TS.FDIFFERENTQTY");
                    break;
                // Minimum stock uses the same expressions as safety stock: the rounded absolute
                // difference is the base quantity.
                case "3":
                    //最低库存
                    strResult = string.Format(@"{0} AS FBASEQTY,
                                        {0}*TM.FStoreurNom/(case when TM.FSTOREURNUM=0 then 1 else TM.FSTOREURNUM end)  AS FSTOCKUNITQTY,
                                        {0}*TP.FPururNom/(case when TP.FPurURNUM=0 then 1 else TP.FPurURNUM end) AS FREQQTY,
                                        {0}*TP.FPURPRICEURNOM/(case when TP.FPURPRICEURNUM=0 then 1 else TP.FPURPRICEURNUM end) AS FPRICEUNITQTY,", GetReqSql("ABS(TS.FDIFFERENTQTY)"));
                    break;
                // Maximum stock also uses the safety stock expressions, so the sign of the
                // difference is dropped by ABS before rounding.
                case "4":
                    //最高库存
                    strResult = string.Format(@"{0} AS FBASEQTY,
                                        {0}*TM.FStoreurNom/(case when TM.FSTOREURNUM=0 then 1 else TM.FSTOREURNUM end)  AS FSTOCKUNITQTY,
                                        {0}*TP.FPururNom/(case when TP.FPurURNUM=0 then 1 else TP.FPurURNUM end) AS FREQQTY,
                                        {0}*TP.FPURPRICEURNOM/(case when TP.FPURPRICEURNUM=0 then 1 else TP.FPURPRICEURNUM end) AS FPRICEUNITQTY,", GetReqSql("ABS(TS.FDIFFERENTQTY)"));
                    break;
            }
            // An empty string comes back for any other code; the trailing comma of each fragment
            // is needed because CreatePurchaseRequisitionInfo places it between other select
            // columns.
            return strResult;
        }
        /// <summary>
        /// Builds a CASE expression that rounds the needed quantity to the plan's minimum order
        /// quantity and order increment. Traces with FMINPOQTY 50 and FINCREASEQTY 20: a quantity
        /// of 30 is at most 50, so 50 is ordered; 75 gives CEILING(25/20)=2, so 2*20+50 = 90. With
        /// FMINPOQTY 0 and FINCREASEQTY 20, 45 gives CEILING(45/20)*20 = 60. With FMINPOQTY 50,
        /// FINCREASEQTY 0 and a quantity of 80, the ELSE branch keeps 80, and with both 0 the
        /// quantity is kept as is.
        /// </summary>
        private string GetReqSql(string sDiffDataSql)
        {
            string strSql = string.Empty;
            // The {0} placeholder appears several times, so the whole difference expression is
            // copied inline at each use rather than being worked out once.
            strSql = string.Format(@"  (CASE WHEN (ISNULL(TPL.FMINPOQTY,0) <> 0 AND ISNULL(TPL.FINCREASEQTY,0) <> 0 AND {0} <= ISNULL(TPL.FMINPOQTY,0))
                                                               OR (ISNULL(TPL.FMINPOQTY,0) <> 0 AND ISNULL(TPL.FINCREASEQTY,0) = 0 AND {0} <= ISNULL(TPL.FMINPOQTY,0))
                                                          THEN TPL.FMINPOQTY
                                                     WHEN (ISNULL(TPL.FMINPOQTY,0) <> 0 AND ISNULL(TPL.FINCREASEQTY,0) <> 0 AND {0} > ISNULL(TPL.FMINPOQTY,0))
                                                               OR (ISNULL(TPL.FMINPOQTY,0) = 0 AND ISNULL(TPL.FINCREASEQTY,0) <> 0 )
                                                          THEN CEILING(ABS({0} - ISNULL(TPL.FMINPOQTY,0))/TPL.FINCREASEQTY)*TPL.FINCREASEQTY + ISNULL(TPL.FMINPOQTY,0)
                                                     ELSE 
                                                          {0} END ) 
                                                    ", sDiffDataSql);

            return strSql;
        }
        /// <summary>
        ///  获取控制是否启用
        /// </summary>
        private string GetIsWarning(string waranType)
        {
            string strWhere = string.Empty;

            // Maps the warning type to that type's enable flag on T_BD_MATERIALSTOCK, so only
            // materials with that control turned on are read.
            switch (waranType)
            {
                case "1":           //安全库存
                    strWhere = " where TM.FISENABLESAFESTOCK = '1' ";
                    break;
                case "2":           //再订货点
                    strWhere = " where TM.FISENABLEREORDER = '1' ";
                    break;
                case "3":           //最小库存
                    strWhere = " where TM.FISENABLEMINSTOCK = '1' ";
                    break;
                case "4":           //最大库存
                    strWhere = " where TM.FISENABLEMAXSTOCK = '1' ";
                    break;
            }

            // The purchasable condition is appended to every case, so only materials flagged for
            // purchase in T_BD_MATERIALBASE become requisition lines.
            return strWhere + " and TB.FISPURCHASE = '1' ";
        }

        /// <summary>
        /// 库存预警产生的物料信息--历史库存数据处理  获取预警物料数据（按组织分组）
        /// </summary>
        private DynamicObjectCollection CreatePurchaseRequisitionInfo(String tmpTableName, string strSql, string strSqlWhere, Context ctx, Int32 dataCount)
        {
            string strSelect = string.Format(@"SELECT /*+ cardinality(T1 {0})*/ T1.FMATERIALID,T1.FBASEUNITID,T1.FSTOCKORGID,T1.FSTOCKUNITID,SUM(T1.FDIFFERENTQTY) AS FDIFFERENTQTY  
            FROM {1} T1 GROUP BY  T1.FSTOCKORGID,T1.FMATERIALID,T1.FBASEUNITID,T1.FSTOCKUNITID ", dataCount, tmpTableName);

            // The stock org fills the application, purchase, receive and require org columns
            // alike. The INNER JOINs drop any material without stock, purchase, base, plan and
            // material rows, and the locale join gives the name in the user's language. The Aux
            // subquery takes the largest FAuxProPID per material and stock org from
            // T_STK_INVENTORY. It matches on the material master id and the use org, or on any org
            // when a BD_MATERIAL row with FSTRATEGYTYPE 1 exists. ISNULL turns a missing aux value
            // or lead time into 0.
            string strFrom = string.Format(@"
                                        SELECT
                                        TS.FSTOCKORGID AS  FAPPLICATIONORGID, 
                                        TS.FSTOCKUNITID,
                                        TS.FBASEUNITID,
                                        {0}
                                        TS.FSTOCKORGID AS FPURCHASEORGID,
                                        TS.FMATERIALID,
                                        TS.FSTOCKORGID AS FRECEIVEORGID,
                                        TS.FSTOCKORGID AS FREQUIREORGID,
                                        TP.FPURCHASEPRICEUNITID,
                                        TP.FPURCHASEUNITID AS FUNITID,   --采购单位
                                        TP.FDEFAULTVENDORID,
                                        TP.FPURCHASEORGID AS FMATPURCHASEORGID,
                                        TB.FErpClsID FErpClsID, 
                                        TML.FNAME FMaterialDesc,
                                        ISNULL(TPL.FFixLeadTime,0) FFixLeadTime,
                                        ISNULL(Aux.FAuxProPID,0) FAuxProPID
                                        FROM ( {1} ) TS
                                        INNER JOIN T_BD_MATERIALSTOCK TM ON TM.FMATERIALID=TS.FMATERIALID
                                        INNER JOIN t_bd_MaterialPurchase TP ON TP.FMATERIALID=TS.FMATERIALID
                                        INNER JOIN T_BD_MATERIALBASE TB ON TB.FMATERIALID=TS.FMATERIALID
                                        INNER JOIN T_BD_MATERIALPLAN TPL ON TPL.FMATERIALID = TS.FMATERIALID
                                        INNER JOIN T_BD_MATERIAL TBM ON TBM.FMATERIALID=TS.FMATERIALID
                                        LEFT JOIN T_BD_MATERIAL_L TML ON TML.FMATERIALID=TS.FMATERIALID AND TML.FLOCALEID={2} 
                                        LEFT JOIN (SELECT FMAterialID,FSTOCKORGID,Max(FAuxProPID) FAuxProPID  FROM T_STK_INVENTORY
                                        group by FMAterialID,FSTOCKORGID) Aux on (TBM.FMASTERID = Aux.FMATERIALID  AND (TBM.FUSEORGID = Aux.FSTOCKORGID 
					                                    OR EXISTS ( 	SELECT 1 FROM T_META_BASEDATATYPE BT 
						                                        WHERE (BT.FBASEDATATYPEID = 'BD_MATERIAL' AND BT.FSTRATEGYTYPE = 1)
						                                        ) ) ) 
                                        {3}
               ", strSql, strSelect, ctx.UserLocale.LCID, strSqlWhere);
            // Each returned row carries the org, unit and quantity columns and the material,
            // vendor and lead-time data read by CreatePurRequisition.
            return DBUtils.ExecuteDynamicObject(ctx, strFrom);
        }
        /// <summary>
        /// 创建采购申请单，并进行保存和暂存
        /// </summary>
        #region 创建采购申请单，并进行保存和暂存

        private void CreatePurRequisition(Context ctx, DynamicObjectCollection dataCollection, String warnType, FormMetadata PurRequisitionListMeta, out List<DynamicObject> lstPurRequisition)
        {
            // Groups the rows by application org, which is the stock org, so each requisition
            // belongs to one org.
            Dictionary<long, IGrouping<long, DynamicObject>> purRequisitionGrp = dataCollection.GroupBy(p => Convert.ToInt64(p["FAPPLICATIONORGID"]), p => p).ToDictionary(p => p.Key);

            lstPurRequisition = new List<DynamicObject>();
            //权限
            List<long> lstOrgId = new List<long>();
            IPermissionService service = ServiceHelper.GetService<IPermissionService>();
            BusinessObject businessObject = new BusinessObject();
            businessObject.Id = "PUR_Requisition";
            // Returns the orgs where the current user holds the given permission item on
            // PUR_Requisition; rows for any other org are skipped below.
            List<long> orgList = service.GetPermissionOrg(ctx, businessObject, "fce8b1aca2144beeb3c6655eaf78bc34");

            IOrganizationService serviceOrg = ServiceHelper.GetService<IOrganizationService>();

            List<string> strNotOrg = new List<string>();
            IDBService dbService = ServiceHelper.GetService<IDBService>();
            IFlexService flexService = ServiceHelper.GetService<IFlexService>();

            IPriceService svc = ServiceHelper.GetService<IPriceService>();
            CommonService commonService = new CommonService();

            //自定义价目信息-采购申请单
            IxbeNo.Core.SCM.PUR.PurCustomPriceCom pc = new IxbeNo.Core.SCM.PUR.PurCustomPriceCom();
            // The custom price configuration for the FApproveQty field is read once per call; when
            // it is null, every line gets the empty custom values at 466.
            IxbeNo.Core.SCM.PUR.PurCustomPriceCfg customCfg = pc.GetPurCustomPriceCfg(PurRequisitionListMeta.BusinessInfo, "FApproveQty");

            foreach (long purhase in purRequisitionGrp.Keys)
            {
                if (!orgList.Contains(purhase))
                {
                    // Orgs without permission are skipped, and their names are added to strNotOrg.
                    strNotOrg.Add(serviceOrg.ReadOrgInfoByOrgId(ctx, purhase).Name.ToString());
                    continue;
                }
                // Within one org the rows are grouped by the material's ERP class, so each
                // requisition holds a single class, and that class decides its bill type.
                Dictionary<string, IGrouping<string, DynamicObject>> purClassGrp = purRequisitionGrp[purhase].GroupBy(p => Convert.ToString(p["FErpClsID"]), p => p).ToDictionary(p => p.Key);

                // The first element of purchaseOrgList, when there is one, is the fallback
                // purchase org at 357. receiveOrgList likewise overrides the receive org at 332.
                // requireOrgList is only used to accept a material's own purchase org at 368.
                object[] purchaseOrgList = serviceOrg.GetOrgByBizRelationship(ctx, purhase, 104, true, true);
                object[] requireOrgList = serviceOrg.GetOrgByBizRelationship(ctx, purhase, 104, true, false);
                object[] receiveOrgList = serviceOrg.GetOrgByBizRelationship(ctx, purhase, 112, true, true);

                // Decides at 366 whether a material purchase org that differs from the stock org
                // must appear in requireOrgList before it is used.
                bool blIsExistBizRelationship = CommonService.IsExistBizRelationship(ctx, 104);

                foreach (string purClass in purClassGrp.Keys)
                {
                    // A new requisition per ERP class. The header fields set from here to the bill
                    // type switch are set again at 516 to 552 when a 2000-line batch rolls over,
                    // so any header change must be made in both places.
                    DynamicObject lstPurRequisitions = new DynamicObject(PurRequisitionListMeta.BusinessInfo.GetDynamicObjectType());
                    DynamicObjectCollection materialLst = lstPurRequisitions["ReqEntry"] as DynamicObjectCollection;


                    // Server time is read once per class. The full timestamp fills the header
                    // dates, and its date part is the suggested purchase date and the base for the
                    // arrival dates of every line, including lines in later rollover batches.
                    DateTime dtTime = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
                    DateTime SuggestPurDate = dtTime.Date;

                    lstPurRequisitions["DocumentStatus"] = "Z";
                    lstPurRequisitions["FFormId"] = "PUR_Requisition";
                    lstPurRequisitions["ApplicationOrgId_Id"] = purhase;
                    // When no default currency is found, the currency and exchange type keep
                    // whatever the new object holds, and 445 converts that value for pricing.
                    JSONObject currencyInfo = commonService.GetDefCurrencyAndExchangeTypeByBizOrgID(ctx, purhase);
                    if (currencyInfo != null)
                    {
                        lstPurRequisitions["CurrencyId_Id"] = Convert.ToInt64(currencyInfo["FCyForID"]);
                        lstPurRequisitions["ExchangeTypeId_Id"] = Convert.ToInt64(currencyInfo["FRateType"]);
                    }
                    lstPurRequisitions["ApplicationDate"] = dtTime;
                    lstPurRequisitions["CreateDate"] = dtTime;
                    lstPurRequisitions["ModifyDate"] = dtTime;
                    lstPurRequisitions["CreatorId_Id"] = ctx.UserId;
                    lstPurRequisitions["ModifierId_Id"] = ctx.UserId;
                    lstPurRequisitions["CloseStatus"] = "A";
                    lstPurRequisitions["CancelStatus"] = "A";
                    lstPurRequisitions["FISPRICEEXCLUDETAX"] = true;

                    //人
                    long Applicant = 0;
                    long Department = 0;
                    // The applicant and department come from the first staff record of the current
                    // user in this org; with none, both stay 0 and are written as 0.
                    DynamicObjectCollection AppStaff = commonService.GetUserStaffMsgInUseOrg(ctx, ctx.UserId, purhase);
                    if (AppStaff != null && AppStaff.Count > 0)
                    {
                        DynamicObject AppEntity = AppStaff.FirstOrDefault();
                        Applicant = Convert.ToInt64(AppEntity["FSTAFFID"]);
                        Department = Convert.ToInt64(AppEntity["FDEPTID"]);
                    }
                    lstPurRequisitions["ApplicantId_Id"] = Applicant;
                    lstPurRequisitions["ApplicationDeptId_Id"] = Department;

                    //单据类型
                    switch (purClass)
                    {
                        case "10":
                            lstPurRequisitions["BillTypeID_Id"] = "60d2460b0e5742d58432f70a06f193b6";      //资产采购
                            lstPurRequisitions["RequestType"] = "Property";
                            break;
                        case "11":
                            lstPurRequisitions["BillTypeID_Id"] = "03c6c047c65c4a17a792f85dcf3cabec";      //费用项目
                            lstPurRequisitions["RequestType"] = "Expense";
                            break;
                        default:
                            lstPurRequisitions["BillTypeID_Id"] = "93591469feb54ca2b08eb635f8b79de3";      //标准采购
                            lstPurRequisitions["RequestType"] = "Material";
                            break;
                    }
                    var purClassLst = purClassGrp[purClass];

                    // Row numbers start at 1 for each requisition and are used both as the entry
                    // Seq and as the price argument Row, so price results map back to entry index
                    // Row-1.
                    int iRow = 1;

                    // The price package holds the arguments for the current requisition only and
                    // is replaced whenever a 2000-line batch is closed.
                    PurPriceArgsPackage pricePackage = new PurPriceArgsPackage();
                    pricePackage.BusinessType = "InvalidBusinessType";
                    pricePackage.IsIgnoreBusinessType = true;
                    pricePackage.HeadPriceListId = 0;

                    //自定义价目信息-采购申请单
                    for (var purclassIndex = 0; purclassIndex < purClassLst.ToArray().Count(); purclassIndex++)
                    {
                        DynamicObject materialinfo = purClassLst.ToArray()[purclassIndex];

                        DynamicObject materialLine = new DynamicObject(materialLst.DynamicCollectionItemPropertyType);
                        materialLine["MaterialId_Id"] = Convert.ToInt64(materialinfo["FMATERIALID"]);
                        materialLine["MaterialDesc"] = Convert.ToString(materialinfo["FMaterialDesc"]);
                        materialLine["BaseUnitId_Id"] = Convert.ToInt64(materialinfo["FBASEUNITID"]);
                        materialLine["UnitID_Id"] = Convert.ToInt64(materialinfo["FUNITID"]);
                        // The requested, approved and remaining quantities all take the
                        // purchase-unit value FREQQTY, while the base fields below take FBASEQTY.
                        materialLine["ReqQty"] = Convert.ToDecimal(materialinfo["FREQQTY"]);
                        materialLine["BaseReqQty"] = Convert.ToDecimal(materialinfo["FBASEQTY"]);
                        materialLine["ApproveQty"] = Convert.ToDecimal(materialinfo["FREQQTY"]);
                        materialLine["FBaseUnitQty"] = Convert.ToDecimal(materialinfo["FBASEQTY"]);
                        materialLine["RemainQty"] = Convert.ToDecimal(materialinfo["FREQQTY"]);
                        materialLine["Seq"] = iRow;
                        // The receive org is the first org related through receiveOrgList; without
                        // one it is the stock org from the query.
                        materialLine["ReceiveOrgId_Id"] = receiveOrgList != null && receiveOrgList.Length > 0 ? Convert.ToInt64(receiveOrgList[0]) : Convert.ToInt64(materialinfo["FRECEIVEORGID"]);
                        materialLine["RequireOrgId_Id"] = Convert.ToInt64(materialinfo["FRequireOrgId"]);

                        materialLine["PriceUnitId_Id"] = Convert.ToInt64(materialinfo["FPURCHASEPRICEUNITID"]);
                        materialLine["PriceUnitQty"] = Convert.ToDecimal(materialinfo["FPRICEUNITQTY"]);
                        materialLine["PRICEBASEQTY"] = Convert.ToDecimal(materialinfo["FBASEQTY"]);
                        materialLine["LeadTime"] = Convert.ToInt64(materialinfo["FFixLeadTime"]);

                        // The arrival date is the suggested date plus the fixed lead time in days:
                        // a lead time of 7 gives a date one week after the server date, and a
                        // missing lead time gives 0 days because of the ISNULL in the query.
                        materialLine["ArrivalDate"] = SuggestPurDate.AddDays(Convert.ToInt64(materialinfo["FFixLeadTime"]));

                        materialLine["SuggestPurDate"] = SuggestPurDate;
                        materialLine["PlanConfirm"] = true;
                        materialLine["MRPTerminateStatus"] = "A";
                        materialLine["MRPCloseStatus"] = "A";
                        materialLine["HasPublish"] = "A";
                        materialLine["RowPublishStatus"] = "0";
                        // This aux property comes from the inventory subquery and is replaced at
                        // 431 when the loaded material has an aux property object.
                        materialLine["AuxpropId_Id"] = Convert.ToInt64(materialinfo["FAuxProPID"]);

                        //库存单位数量
                        materialLine["ReqStockUnitId_Id"] = Convert.ToInt64(materialinfo["FSTOCKUNITID"]);
                        materialLine["ReqStockQty"] = Convert.ToDecimal(materialinfo["FSTOCKUNITQTY"]);
                        materialLine["ReqStockBaseQty"] = Convert.ToDecimal(materialinfo["FBASEQTY"]);

                        // A material with no purchase org of its own uses the first related
                        // purchase org, or else the stock org, with no suggested supplier. A
                        // material purchase org equal to the stock org is used together with the
                        // default vendor. Otherwise the material org is used only if no business
                        // relationship exists, or if it appears in requireOrgList; failing that,
                        // the purchase org and supplier stay unset.
                        if (materialinfo["FMATPURCHASEORGID"] == null || Convert.ToInt64(materialinfo["FMATPURCHASEORGID"]) == 0)
                        {
                            materialLine["PurchaseOrgId_Id"] = purchaseOrgList != null && purchaseOrgList.Length > 0 ? Convert.ToInt64(purchaseOrgList[0]) : Convert.ToInt64(materialinfo["FPURCHASEORGID"]);
                        }
                        else
                        {
                            if (materialinfo["FPURCHASEORGID"] != null && Convert.ToInt64(materialinfo["FMATPURCHASEORGID"]) == Convert.ToInt64(materialinfo["FPURCHASEORGID"]))
                            {
                                materialLine["PurchaseOrgId_Id"] = Convert.ToInt64(materialinfo["FMATPURCHASEORGID"]);
                                materialLine["SuggestSupplierId_Id"] = Convert.ToInt64(materialinfo["FDEFAULTVENDORID"]);
                            }
                            else if (blIsExistBizRelationship)
                            {
                                // When this test fails, PurchaseOrgId_Id and SuggestSupplierId_Id
                                // are not assigned, and 444 converts whatever the new entry holds.
                                if (requireOrgList != null && requireOrgList.Length > 0
                                    && materialinfo["FMATPURCHASEORGID"] != null && Convert.ToInt64(materialinfo["FMATPURCHASEORGID"]) != 0
                                    && requireOrgList.Contains(Convert.ToInt64(materialinfo["FMATPURCHASEORGID"])))
                                {
                                    materialLine["PurchaseOrgId_Id"] = Convert.ToInt64(materialinfo["FMATPURCHASEORGID"]);
                                    materialLine["SuggestSupplierId_Id"] = Convert.ToInt64(materialinfo["FDEFAULTVENDORID"]);
                                }
                            }
                            else
                            {
                                materialLine["PurchaseOrgId_Id"] = Convert.ToInt64(materialinfo["FMATPURCHASEORGID"]);
                                materialLine["SuggestSupplierId_Id"] = Convert.ToInt64(materialinfo["FDEFAULTVENDORID"]);
                            }
                        }

                        // Loads the referenced objects of the line, so MaterialId, AuxpropId and
                        // SuggestSupplierId can be read as full DynamicObjects below.
                        dbService.LoadReferenceObject(ctx, new DynamicObject[] { materialLine }, materialLine.DynamicObjectType, false);//物料基础资料

                        DynamicObject dyMaterial = materialLine["MaterialId"] as DynamicObject;
                        DynamicObject dyAuxpropId = materialLine["AuxpropId"] as DynamicObject;
                        DynamicObject dySupplier = materialLine["SuggestSupplierId"] as DynamicObject;

                        //自定义价目对象
                        PurPriceArgs argsPackage = new PurPriceArgs();
                        // The aux property is rebuilt only when the reference load produced an aux
                        // object. Without one, the price arguments keep their default aux values.
                        if (dyAuxpropId != null)
                        {
                            // A fresh object of the same flex type is filled only with the
                            // material's default aux values, not with the inventory values.
                            DynamicObject dyAux = new DynamicObject(dyAuxpropId.DynamicObjectType);
                            List<Int64> auxLst = new List<long>();

                            if (dyMaterial != null)
                            {
                                DynamicObjectCollection materialAux = dyMaterial["MaterialAuxPty"] as DynamicObjectCollection;

                                if (materialAux != null)
                                {
                                    if (materialAux.Count(p => Convert.ToBoolean(p["IsEnable1"])) > 0)
                                    {
                                        foreach (DynamicObject materialItem in materialAux)
                                        {
                                            // Only enabled aux categories of the material are
                                            // collected; the list holds AuxPropertyId_Id values,
                                            // which are compared with FMATERIALAUXPROPERTYID at
                                            // 419.
                                            if (Convert.ToBoolean(materialItem["IsEnable1"]) && !auxLst.Contains(Convert.ToInt64(materialItem["Id"])))
                                            {
                                                auxLst.Add(Convert.ToInt64(materialItem["AuxPropertyId_Id"]));
                                            }
                                        }
                                    }
                                }
                            }

                            // Reads the default, selected and not disabled aux values of this
                            // material, one per aux property.
                            DynamicObjectCollection auxCollection = GetAuxDynamicObjectCollection(ctx, Convert.ToInt64(materialinfo["FMATERIALID"]));

                            foreach (DynamicObject auxItem in auxCollection)
                            {
                                if (auxLst.Contains(Convert.ToInt64(auxItem["FMATERIALAUXPROPERTYID"])))
                                {
                                    // The flex object's fields are named after the property id:
                                    // property 1001 is written to "F1001_Id".
                                    dyAux["F" + auxItem["FMATERIALAUXPROPERTYID"].ToString() + "_Id"] = auxItem["FAUXPTYID"];
                                }
                            }
                            // Loads the objects behind the ids just set, so FlexValToString can
                            // read their primary keys when it builds the lookup key.
                            dbService.LoadReferenceObject(ctx, new DynamicObject[] { dyAux }, dyAux.DynamicObjectType, false);//辅助属性


                            Dictionary<string, long> auxProps = new Dictionary<string, long>();
                            // auxProps is new for each line, so it only holds this one lookup and
                            // nothing is shared between lines.
                            long lAuxPropId = GetAuxpropId(ctx, flexService, dyMaterial, dyAux, auxProps);
                            //赋值
                            dyAux["Id"] = lAuxPropId;
                            materialLine["AuxpropId_Id"] = lAuxPropId;
                            materialLine["AuxpropId"] = dyAux;

                            //自定义价目对象
                            argsPackage.AuxProp = dyAux;
                            argsPackage.AuxPropId = lAuxPropId;
                        }

                        // The line is added before its price arguments, so the entry count and
                        // iRow stay in step for the Row-1 lookup of the price results.
                        materialLst.Add(materialLine);

                        //新价目表赋值给参数包
                        argsPackage.Row = iRow;
                        argsPackage.CurrentBill = "PUR_Requisition";
                        argsPackage.PurchaseOrgId = Convert.ToInt64(materialLine["PurchaseOrgId_Id"]);
                        argsPackage.CurrencyId = Convert.ToInt64(lstPurRequisitions["CurrencyId_Id"]);
                        argsPackage.MaterialId = Convert.ToInt64(materialLine["MaterialId_Id"]);
                        // The material and supplier are passed by master id, read through
                        // FormConst.MASTER_ID; a reference that did not load gives 0.
                        argsPackage.MaterialMasterId = dyMaterial == null ? 0 : Convert.ToInt64(dyMaterial[FormConst.MASTER_ID]);
                        argsPackage.Date = Convert.ToDateTime(materialLine["SuggestPurDate"]);
                        argsPackage.UnitId = Convert.ToInt64(materialLine["PriceUnitId_Id"]);
                        argsPackage.Qty = Convert.ToDecimal(materialLine["PriceUnitQty"]);
                        argsPackage.RequireOrgId = Convert.ToInt64(materialLine["RequireOrgId_Id"]);
                        argsPackage.SupplierMasterId = dySupplier == null ? 0 : Convert.ToInt64(dySupplier[FormConst.MASTER_ID]);
                        argsPackage.IsPriceExcludeTax = true;

                        // Each custom price field is read from the header and this line through
                        // the configured field names and the "FEntity" entity key.
                        if (customCfg != null)
                        {
                            argsPackage.DefBaseDataOId = pc.GetCustomGetPriceFieldValues_BaseData(lstPurRequisitions, null, materialLine, customCfg.DefBaseDataOId_Field, null, "FEntity");
                            argsPackage.DefBaseDataTId = pc.GetCustomGetPriceFieldValues_BaseData(lstPurRequisitions, null, materialLine, customCfg.DefBaseDataTId_Field, null, "FEntity");
                            argsPackage.DefAssistantOId = pc.GetCustomGetPriceFieldValues_Assistant(lstPurRequisitions, null, materialLine, customCfg.DefAssistantOId_Field, null, "FEntity");
                            argsPackage.DefAssistantTId = pc.GetCustomGetPriceFieldValues_Assistant(lstPurRequisitions, null, materialLine, customCfg.DefAssistantTId_Field, null, "FEntity");
                            argsPackage.DefTextO = pc.GetCustomGetPriceFieldValues_Text(lstPurRequisitions, null, materialLine, customCfg.DefTextO_Field, null, "FEntity");
                            argsPackage.DefTextT = pc.GetCustomGetPriceFieldValues_Text(lstPurRequisitions, null, materialLine, customCfg.DefTextT_Field, null, "FEntity");
                        }
                        else
                        {
                            argsPackage.DefBaseDataOId = 0;
                            argsPackage.DefBaseDataTId = 0;
                            argsPackage.DefAssistantOId = string.Empty;
                            argsPackage.DefAssistantTId = string.Empty;
                            argsPackage.DefTextO = string.Empty;
                            argsPackage.DefTextT = string.Empty;
                        }

                        // Each argument joins the batch of the current requisition; pricing waits
                        // until the batch is full or the class ends.
                        pricePackage.PriceArgs.Add(argsPackage);
                        iRow++;

                        // Every 2000th line of a class closes the current requisition. For
                        // example, 4500 lines give requisitions of 2000, 2000 and 500, and the
                        // last is priced after the loop. 4000 lines give two full requisitions,
                        // and the fresh object started after the second is never added, because
                        // the check after the loop finds no remainder.
                        if ((purclassIndex + 1) % 2000 == 0) //每隔2000行获取价格
                        {
                            Decimal Amt = 0.0M;
                            // One service call prices the whole batch; each result names its line
                            // through Row.
                            List<PurPriceResult> priceResult = svc.GetNewPurchasePriceFromPriceList(ctx, pricePackage);
                            if (priceResult != null && priceResult.Count > 0)
                            {
                                for (int iIndex = 0; iIndex < priceResult.Count; iIndex++)
                                {
                                    PurPriceResult priceItem = priceResult[iIndex];
                                    // Results whose Row is outside 1 to the current entry count
                                    // are ignored.
                                    if (priceItem.Row > 0 && priceItem.Row <= materialLst.Count)
                                    {
                                        DynamicObject lst = (lstPurRequisitions["ReqEntry"] as DynamicObjectCollection)[priceItem.Row - 1];
                                        lst["EvaluatePrice"] = priceItem.Price;
                                        lst["TaxPrice"] = priceItem.TaxPrice;
                                        lst["TaxRate"] = priceItem.TaxRate;
                                        lst["UpPrice"] = priceItem.UpperPrice;
                                        lst["DownPrice"] = priceItem.LowerPrice;
                                        lst["PriceListEntry_ID"] = priceItem.PriceListId;
                                        lst["PriLstEntryId"] = priceItem.PriLstEntryId;

                                        var PriceUnitQty = Convert.ToDecimal(lst["PriceUnitQty"]);
                                        // The line amount is the price times the pricing unit
                                        // quantity, and the requested amount uses the
                                        // tax-inclusive price: price 10, tax price 11.3 and
                                        // quantity 5 give 50 and 56.5.
                                        var AmtOfLine = priceItem.Price * PriceUnitQty;
                                        var TaxPriceAmt = priceItem.TaxPrice * PriceUnitQty;
                                        Amt += TaxPriceAmt;

                                        lst["Amount"] = AmtOfLine;
                                        lst["ReqAmount"] = TaxPriceAmt;
                                    }
                                }
                            }

                            // The header total is the sum of the tax-inclusive line amounts of
                            // priced lines only; lines with no price result add nothing.
                            lstPurRequisitions["TotalAmount"] = Amt;
                            lstPurRequisition.Add(lstPurRequisitions);

                            // Row numbering and the price package restart, so the next
                            // requisition's price results index into its own entries from 1.
                            iRow = 1;
                            pricePackage = new PurPriceArgsPackage();
                            pricePackage.BusinessType = "InvalidBusinessType";
                            pricePackage.IsIgnoreBusinessType = true;
                            pricePackage.HeadPriceListId = 0;
                            lstPurRequisitions = new DynamicObject(PurRequisitionListMeta.BusinessInfo.GetDynamicObjectType());
                            materialLst = lstPurRequisitions["ReqEntry"] as DynamicObjectCollection;

                            lstPurRequisitions["DocumentStatus"] = "Z";
                            lstPurRequisitions["FFormId"] = "PUR_Requisition";
                            lstPurRequisitions["ApplicationOrgId_Id"] = purhase;
                            if (currencyInfo != null)
                            {
                                lstPurRequisitions["CurrencyId_Id"] = Convert.ToInt64(currencyInfo["FCyForID"]);
                                lstPurRequisitions["ExchangeTypeId_Id"] = Convert.ToInt64(currencyInfo["FRateType"]);
                            }
                            lstPurRequisitions["ApplicationDate"] = dtTime;
                            lstPurRequisitions["CreateDate"] = dtTime;
                            lstPurRequisitions["ModifyDate"] = dtTime;
                            lstPurRequisitions["CreatorId_Id"] = ctx.UserId;
                            lstPurRequisitions["ModifierId_Id"] = ctx.UserId;
                            lstPurRequisitions["CloseStatus"] = "A";
                            lstPurRequisitions["CancelStatus"] = "A";
                            lstPurRequisitions["ApplicantId_Id"] = Applicant;
                            lstPurRequisitions["ApplicationDeptId_Id"] = Department;
                            lstPurRequisitions["FISPRICEEXCLUDETAX"] = true;

                            //单据类型
                            switch (purClass)
                            {
                                case "10":
                                    lstPurRequisitions["BillTypeID_Id"] = "60d2460b0e5742d58432f70a06f193b6";      //资产采购
                                    lstPurRequisitions["RequestType"] = "Property";
                                    break;
                                case "11":
                                    lstPurRequisitions["BillTypeID_Id"] = "03c6c047c65c4a17a792f85dcf3cabec";      //费用项目
                                    lstPurRequisitions["RequestType"] = "Expense";
                                    break;
                                default:
                                    lstPurRequisitions["BillTypeID_Id"] = "93591469feb54ca2b08eb635f8b79de3";      //标准采购
                                    lstPurRequisitions["RequestType"] = "Material";
                                    break;
                            }
                        }
                    }

                    //如果最后一行不能被2000整除，则重新获取价格
                    if (purClassLst.ToArray().Count() % 2000 != 0)
                    {
                        // Prices the last, partly filled batch of the class. It runs only when the
                        // class's line count is not a multiple of 2000, so full batches are not
                        // priced a second time.
                        Decimal Amt = 0.0M;
                        List<PurPriceResult> priceResult = svc.GetNewPurchasePriceFromPriceList(ctx, pricePackage);
                        if (priceResult != null && priceResult.Count > 0)
                        {
                            for (int iIndex = 0; iIndex < priceResult.Count; iIndex++)
                            {
                                PurPriceResult priceItem = priceResult[iIndex];

                                // The result's Row is used directly as a 1-based index into the
                                // current requisition's entries.
                                DynamicObject lst = (lstPurRequisitions["ReqEntry"] as DynamicObjectCollection)[priceItem.Row - 1];
                                lst["EvaluatePrice"] = priceItem.Price;
                                lst["TaxPrice"] = priceItem.TaxPrice;
                                lst["TaxRate"] = priceItem.TaxRate;
                                lst["UpPrice"] = priceItem.UpperPrice;
                                lst["DownPrice"] = priceItem.LowerPrice;
                                lst["PriceListEntry_ID"] = priceItem.PriceListId;
                                lst["PriLstEntryId"] = priceItem.PriLstEntryId;

                                var PriceUnitQty = Convert.ToDecimal(lst["PriceUnitQty"]);
                                var AmtOfLine = priceItem.Price * PriceUnitQty;
                                var TaxPriceAmt = priceItem.TaxPrice * PriceUnitQty;
                                Amt += TaxPriceAmt;

                                lst["Amount"] = AmtOfLine;
                                lst["ReqAmount"] = TaxPriceAmt;
                            }
                        }

                        // The requisition is added to the output only after pricing, with the same
                        // tax-inclusive total as a full batch.
                        lstPurRequisitions["TotalAmount"] = Amt;
                        lstPurRequisition.Add(lstPurRequisitions);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// 库存预警产生的物料信息--暂存
        /// </summary>
        private string DraftData(Context ctx, List<DynamicObject> lstPurRequisition, FormMetadata PurRequisitionListMeta)
        {
            // The returned text is the success message with the number of requisitions, or the
            // collected error messages.
            String opSucceeded = String.Empty;
            //调用暂存方法
            IDraftService draftService = ServiceFactory.GetService<IDraftService>(ctx);
            // All requisitions are drafted in one call. On failure the operation result's error
            // messages are returned.
            IOperationResult operationResult = draftService.Draft(ctx, PurRequisitionListMeta.BusinessInfo, lstPurRequisition.ToArray(), null, "");

            // On success the count is the number of requisition objects passed in, not the number
            // of lines.
            if (operationResult.IsSuccess)
            {
                opSucceeded = String.Format(ResManager.LoadKDString("消息处理生成采购申请单成功，共生成{0}张暂存状态的单据", "004001030006051", SubSystemType.SCM, new object[0]), lstPurRequisition.Count());
            }
            else
            {
                // Validation errors come first, then the messages of failed operate results, one
                // message per line.
                opSucceeded = string.Join(Environment.NewLine, operationResult.ValidationErrors.Select(p => p.Message)
                    .Concat(operationResult.OperateResult.Where(p => !p.SuccessStatus).Select(p => p.Message)));
            }
            return opSucceeded;
        }
        /// <summary>
        /// 创建数据临时数据表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="MsgDataKeyValueList"></param>
        /// <returns></returns>
        private string CreateFIDTmpTable(Context ctx, List<WarnMessageDataKeyValue> MsgDataKeyValueList, string warnType)
        {
            //这里创建的临时表字段最好都有一个默认值（ADO.NET不允许添加的DataColumn有NULL值）后面添加的时候会用到
            string strEmptyChar = ctx.DatabaseType == DatabaseType.Oracle ? "" : " ";

            // Columns are created in the same names as the DataTable below, for the bulk insert.
            // FQTY is the only column without NOT NULL, while its DataColumn still disallows nulls
            // and defaults to 0.
            string strColumns = string.Format(@" ( FID VARCHAR(36) NOT NULL DEFAULT('{0}'),
                              FMATERIALID INT NOT NULL DEFAULT(0),
                              FBASEQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
                              FBASEUNITID INT NOT NULL DEFAULT(0),
                              FSTOCKORGID INT NOT NULL DEFAULT(0) ,
                              FQTY DECIMAL(23,10),
                              FSTOCKUNITID　INT NOT NULL DEFAULT(0),
                              FDIFFERENTQTY DECIMAL(23,10) NOT NULL DEFAULT(0))", strEmptyChar);

            //创建表
            string sCreateNewDBTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_EARLYWARNINGSERVICE", strColumns);

            //插入数据（使用ADO批量插入）
            DataTable earlyDataTable = new DataTable(sCreateNewDBTableName);
            // Each DataColumn repeats the database column name with a default, so fields left
            // unset in a row are still written with a value.
            earlyDataTable.Columns.Add(new DataColumn() { ColumnName = "FID", DataType = typeof(String), AllowDBNull = false, DefaultValue = strEmptyChar, MaxLength = 36 });
            earlyDataTable.Columns.Add(new DataColumn() { ColumnName = "FMATERIALID", DataType = typeof(long), AllowDBNull = false, DefaultValue = 0 });
            earlyDataTable.Columns.Add(new DataColumn() { ColumnName = "FBASEQTY", DataType = typeof(decimal), AllowDBNull = false, DefaultValue = 0 });
            earlyDataTable.Columns.Add(new DataColumn() { ColumnName = "FBASEUNITID", DataType = typeof(long), AllowDBNull = false, DefaultValue = 0 });
            earlyDataTable.Columns.Add(new DataColumn() { ColumnName = "FSTOCKORGID", DataType = typeof(long), AllowDBNull = false, DefaultValue = 0 });
            earlyDataTable.Columns.Add(new DataColumn() { ColumnName = "FQTY", DataType = typeof(decimal), AllowDBNull = false, DefaultValue = 0 });
            earlyDataTable.Columns.Add(new DataColumn() { ColumnName = "FSTOCKUNITID", DataType = typeof(long), AllowDBNull = false, DefaultValue = 0 });
            earlyDataTable.Columns.Add(new DataColumn() { ColumnName = "FDIFFERENTQTY", DataType = typeof(decimal), AllowDBNull = false, DefaultValue = 0 });
            foreach (var earlyItem in MsgDataKeyValueList)
            {
                DataRow earlyRow = earlyDataTable.NewRow();
                // A row is written only when the difference field for the warning type is
                // non-zero. If a message lacks that field, getItemPatValue returns an empty
                // string, which Convert.ToDecimal rejects with a FormatException.
                decimal iQty = 0;
                //安全库存
                if (warnType == "1")
                {
                    iQty = Convert.ToDecimal(getItemPatValue("FSAVEDIFFERECEQTY", earlyItem.Items));
                }
                //再订货点
                if (warnType == "2")
                {
                    iQty = Convert.ToDecimal(getItemPatValue("FREORDERDIFFERECEQTY", earlyItem.Items));
                }
                //最低库存
                if (warnType == "3")
                {
                    iQty = Convert.ToDecimal(getItemPatValue("FMINDIFFERECEQTY", earlyItem.Items));
                }
                //最高库存
                if (warnType == "4")
                {
                    iQty = Convert.ToDecimal(getItemPatValue("FMAXDIFFERECEQTY", earlyItem.Items));
                }

                // Zero differences are dropped here, so they never reach the grouped query or the
                // cardinality count of real rows.
                if (iQty != 0)
                {
                    earlyRow["FID"] = getItemPatValue("FID", earlyItem.Items);
                    earlyRow["FMATERIALID"] = Convert.ToInt64(getItemPatValue("FmaterialId", earlyItem.Items));
                    earlyRow["FBASEQTY"] = Convert.ToDecimal(getItemPatValue("FBaseQty", earlyItem.Items));
                    earlyRow["FBASEUNITID"] = Convert.ToDecimal(getItemPatValue("FBaseUnitId", earlyItem.Items));
                    earlyRow["FSTOCKORGID"] = Convert.ToInt64(getItemPatValue("FStockOrgId", earlyItem.Items));
                    earlyRow["FQTY"] = Convert.ToDecimal(getItemPatValue("FQty", earlyItem.Items));
                    earlyRow["FSTOCKUNITID"] = Convert.ToInt64(getItemPatValue("FStockUnitId", earlyItem.Items));
                    // The stored difference is the field tested above for types 1, 3 and 4; for
                    // the reorder point the test uses FREORDERDIFFERECEQTY but FECONREORDERQTY is
                    // stored.
                    switch (warnType)
                    {
                        //安全库存
                        case "1":
                            earlyRow["FDIFFERENTQTY"] = Convert.ToDecimal(getItemPatValue("FSAVEDIFFERECEQTY", earlyItem.Items));
                            break;
                        //再订货点
                        case "2":
                            // This stored value is what GetDataQty treats as a stock-unit quantity
                            // for type "2".
                            earlyRow["FDIFFERENTQTY"] = Convert.ToDecimal(getItemPatValue("FECONREORDERQTY", earlyItem.Items));
                            break;
                        //最低库存
                        case "3":
                            earlyRow["FDIFFERENTQTY"] = Convert.ToDecimal(getItemPatValue("FMINDIFFERECEQTY", earlyItem.Items));
                            break;
                        //最高库存
                        case "4":
                            earlyRow["FDIFFERENTQTY"] = Convert.ToDecimal(getItemPatValue("FMAXDIFFERECEQTY", earlyItem.Items));
                            break;
                    }
                    earlyDataTable.Rows.Add(earlyRow);
                }
            }
            //批量将数据从earlyDataTable插入到新创建的数据表sCreateNewDBTableName中
            DBUtils.BulkInserts(ctx, earlyDataTable);
            //为了提升性能对临时数据库表添加索引

            String indexName = System.Guid.NewGuid().ToString().Replace("-", "");
            // The index name is "IDX_" plus the first 25 hex characters of a new GUID, 29
            // characters in all, so each call gets its own index name.
            indexName = string.Format("IDX_{0}", indexName.Substring(0, 25));

            string strCreateIndexSql = string.Format("CREATE INDEX {0} ON {1} ({2})", indexName, sCreateNewDBTableName, "FMATERIALID");
            // The index is on FMATERIALID, the column the grouped query passes on to its material
            // joins.
            DBUtils.CreateSessionTemplateTableIndex(ctx, strCreateIndexSql);
            return sCreateNewDBTableName;

        }

        /// <param name="key"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        private string getItemPatValue(string key, List<WarnMessageDataKeyValueItem> list)
        {
            // Field names are compared without regard to case, the first match wins, and a missing
            // field gives an empty string.
            String val;

            foreach (WarnMessageDataKeyValueItem item in list)
            {
                if (key.ToUpper() == item.FieldName.ToUpper())
                {
                    val = item.Value;
                    return val;
                }
            }
            return "";
        }

        /// <summary>
        /// 获取辅助属性 集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lMaterialID">物料ID</param>
        /// <returns></returns>
        private DynamicObjectCollection GetAuxDynamicObjectCollection(Context ctx, long lMaterialID)
        {
            // Returns one row per aux property of the material, with its default value id; the
            // material id is a long formatted into the SQL text.
            string strQuerySql = string.Format(@"
                                        SELECT a.FMATERIALAUXPROPERTYID,b.FAUXPTYID from T_BD_AuxPtyValue  a
                                        INNER JOIN T_BD_AUXPTYVALUEENTITY b on a.Fauxptyvalueid = b.Fauxptyvalueid
                                        WHERE FMATERIALID = {0} AND FISSELECT = '1' AND FISDEFAULT = '1' AND FISDISABLE = '0' ", lMaterialID);
            return DBUtils.ExecuteDynamicObject(ctx, strQuerySql);
        }

        /// <summary>
        /// 获取计价辅助属性信息 Id
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="flexService"></param>
        /// <param name="dyMaterial"></param>
        /// <param name="dyAuxpropId"></param>
        /// <param name="auxProps"></param>
        /// <returns></returns>
        private long GetAuxpropId(Context ctx, IFlexService flexService, DynamicObject dyMaterial, DynamicObject dyAuxpropId, Dictionary<string, long> auxProps)
        {
            // Returns 0 when the material is missing or has no enabled aux category. Otherwise a
            // blank flex item also gives 0, and a non-blank one is looked up in the flex service,
            // with a result of 0 stored and returned as -1. The result is cached in auxProps under
            // the key from FlexValToString.
            long lAuxPropId = 0;

            if (dyMaterial != null)
            {
                DynamicObjectCollection materialAux = dyMaterial["MaterialAuxPty"] as DynamicObjectCollection;

                if (materialAux != null)
                {
                    if (materialAux.Count(p => Convert.ToBoolean(p["IsEnable1"])) > 0)   //如果有关联辅助属性类别
                    {
                        string keystr = dyAuxpropId == null ? "" : FlexValToString("BD_FLEXSITEMDETAILV", dyAuxpropId);
                        long lFlexId = 0;
                        if (!IsBlankFlexItem(dyAuxpropId) && !auxProps.TryGetValue(keystr, out lFlexId))
                        {
                            lFlexId = flexService.GetFlexDataId(ctx, dyAuxpropId, "BD_FLEXSITEMDETAILV");
                            lFlexId = lFlexId == 0 ? -1 : lFlexId;
                            auxProps[keystr] = lFlexId;
                        }
                        lAuxPropId = lFlexId;
                    }
                }
            }
            return lAuxPropId;
        }

        //是否是空辅助内容
        private static bool IsBlankFlexItem(DynamicObject dyFlexItem)
        {
            // An item counts as blank when it is null or when every property other than Id is
            // empty; only string, DynamicObject and 32- or 64-bit integer properties are checked,
            // and any other type is ignored.
            bool isblank = true;
            if (dyFlexItem == null)
                return isblank;

            DynamicObjectType dot = dyFlexItem.DynamicObjectType;
            foreach (DynamicProperty dp in dot.Properties)
            {
                if (dp.Name == "Id")
                    continue;

                string val = "";
                Object value = dp.GetValue(dyFlexItem);
                if (dp.PropertyType == typeof(String))
                {
                    val = value == null ? "" : value.ToString().Trim();
                    if (string.IsNullOrWhiteSpace(val))
                        continue;
                    else
                    {
                        isblank = false;
                        break;
                    }
                }
                else if (dp.PropertyType == typeof(DynamicObject))
                {
                    // A referenced object counts through its Id, so a loaded reference with an
                    // empty Id is still blank.
                    val = value == null ? "" : ((DynamicObject)value)["Id"].ToString().Trim();
                    if (string.IsNullOrWhiteSpace(val))
                        continue;
                    else
                    {
                        isblank = false;
                        break;
                    }
                }
                else if (dp.PropertyType == typeof(Int32) || dp.PropertyType == typeof(Int64))
                {
                    // Only a positive integer marks the item as filled; 0 and negative values are
                    // treated as empty.
                    long lVal = value == null ? 0 : Convert.ToInt64(value);
                    if (lVal > 0)
                    {
                        isblank = false;
                        break;
                    }
                    else
                        continue;
                }
            }
            return isblank;
        }

        //辅助属性取值转为string
        private static string FlexValToString(string formId, DynamicObject obj)
        {
            // Builds the cache key as the form id followed by "||" and each non-empty property
            // value in property order, skipping Id. References contribute their primary key, so
            // ids 101 and 202 give "BD_FLEXSITEMDETAILV||101||202".
            StringBuilder sb = new StringBuilder();
            sb.Append(formId);

            foreach (DynamicProperty dp in obj.DynamicObjectType.Properties)
            {
                if (dp.Name == "Id")
                    continue;

                string val = "";
                if (dp.GetValue(obj) is DynamicObject)
                {
                    object priKey = OrmUtils.GetPrimaryKeyValue((DynamicObject)dp.GetValue(obj));
                    val = priKey == null ? "" : Convert.ToString(priKey);
                }
                else
                    val = obj[dp.Name] == null ? "" : Convert.ToString(obj[dp.Name]);

                if (!string.IsNullOrWhiteSpace(val))
                    sb.Append("||").Append(val);
            }

            return sb.ToString();
        }

        #region 采购申请单模型
        /// <summary>
        /// 获取采购申请单模型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sformid"></param>
        /// <returns></returns>
        private FormMetadata GetPurRequisitionListMeta(Context ctx, string sformid)
        {
            // Loads the form metadata for the given form id through the platform metadata service
            // and casts it to FormMetadata; ProcessWarnMessage calls it with "PUR_Requisition".
            IMetaDataService service = ServiceFactory.GetService<IMetaDataService>(ctx);
            return (FormMetadata)service.Load(ctx, sformid, true);
        }

        #endregion
    }
}
