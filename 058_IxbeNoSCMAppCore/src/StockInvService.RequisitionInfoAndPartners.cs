/*
 * Builds purchase requisition data for materials that fall short of safe stock, and fills the
 * customer and supplier fields on transfer bill headers. CreateFIDTmpTable creates a session table
 * and fills it through InsertData with summed shortages from a report table, rounded up to each
 * material's minimum order and increment, then indexes it by material.
 * CreatePurchaseRequisitionInfo joins a table with those columns to material data and converts the
 * base quantity into stock, purchase and pricing units. GetAuxpropId, with IsBlankFlexItem and
 * FlexValToString, resolves one auxiliary-property id per distinct value combination and caches it
 * in a dictionary the caller passes in. GetCustAndSupplierValue picks one customer and one
 * supplier linking two organizations, and UpdateBillsUnits uses GetUpdateBillsId to select linked
 * transfer bills and writes those ids into their headers, swapping the organization roles for
 * return transfers.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.SCM.Contracts;
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.App.Data;
using System.Data;
using Kingdee.BOS.Contracts;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 安全库存预警库存服务
    /// </summary>
    public partial class StockInvService : IStockInvService
    {
        /// <summary>
        /// 根据物料中启用辅助属性标志获取辅助属性
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="flexService"></param>
        /// <param name="dyMaterial"></param>
        /// <param name="dyAuxpropId"></param>
        /// <param name="auxProps"></param>
        /// <returns></returns>
        private long GetAuxpropId(Context ctx, IFlexService flexService, DynamicObject dyMaterial, DynamicObject dyAuxpropId, Dictionary<string, long> auxProps)
        {
            // Stays 0 when the material is null, when no auxiliary-property entry is enabled, or
            // when the passed value is blank, so 0 means no auxiliary property applies.
            long auxPropId = 0;
            if (dyMaterial != null)
            {
                DynamicObjectCollection dyentries = dyMaterial["MaterialAuxPty"] as DynamicObjectCollection;
                // 启用了辅助属性
                if (dyentries != null && dyentries.Count(p => Convert.ToBoolean(p["IsEnable1"])) > 0)
                {
                    // The key is the form id followed by the filled values, so equal value
                    // combinations share one cache entry; a null value gives an empty key, but
                    // IsBlankFlexItem then returns true and the key is never used.
                    string strAux = dyAuxpropId == null ? "" : FlexValToString("BD_FLEXSITEMDETAILV", dyAuxpropId);
                    long flexId = 0;
                    // The && short-circuits: a blank item skips both the cache and the service and
                    // leaves flexId at 0, while a key already in auxProps reuses the stored id
                    // without calling the service.
                    if (!IsBlankFlexItem(dyAuxpropId) &&!auxProps.TryGetValue(strAux, out flexId)) 
                    {
                        flexId = flexService.GetFlexDataId(ctx, dyAuxpropId, "BD_FLEXSITEMDETAILV");
                        // A 0 from the service becomes -1 and is cached, so an unresolved
                        // combination is looked up only once and stays distinct from the 0 that
                        // means no auxiliary property.
                        flexId = flexId == 0 ? -1 : flexId;
                        auxProps[strAux] = flexId;
                    }
                    auxPropId = flexId;
                }
            }
            return auxPropId;
        }

        /// <summary>
        /// 判断辅助属性是否空值
        /// </summary>
        /// <param name="dyFlexItem"></param>
        /// <returns></returns>
        private static bool IsBlankFlexItem(DynamicObject dyFlexItem)
        {
            // Blank unless some property other than Id holds a value: a non-whitespace string, a
            // referenced object with a non-blank Id, or an int or long above zero. Properties of
            // any other type are ignored, and a null item counts as blank.
            var isBlank = true;
            if (dyFlexItem == null) return isBlank;
            var itemType = dyFlexItem.DynamicObjectType;
            foreach (var prop in itemType.Properties)
            {
                var itemKey = "";
                var itemVal = prop.GetValue(dyFlexItem);
                // Id is skipped, so an item that carries only its own key still counts as blank.
                if (prop.Name == "Id") continue;
                if (prop.PropertyType == typeof(string))
                {
                   itemKey = itemVal == null ? "" : itemVal.ToString().Trim();
                    if (String.IsNullOrWhiteSpace(itemKey)) continue;
                    isBlank = false;
                    break;
                }
                if (prop.PropertyType == typeof(DynamicObject))
                {
                    itemKey = itemVal == null ? "" : ((DynamicObject)itemVal)["Id"].ToString().Trim();
                    if (String.IsNullOrWhiteSpace(itemKey)) continue;
                    isBlank = false;
                    break;
                }
                if (prop.PropertyType == typeof(int) || prop.PropertyType == typeof(long))
                {
                    // Zero and negative numbers both count as unset; a value of 0 or -1 leaves the
                    // item blank.
                    long numCount = itemVal == null ? 0 : Convert.ToInt64(itemVal);
                    if (numCount > 0)
                    {
                        isBlank = false;
                        break;
                    } 
                }
            }
            return isBlank;
        }

        /// <summary>
        /// 将辅助属性组合成唯一字符组合
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static string FlexValToString(string formId, DynamicObject obj)
        {
            // Starts with formId, then appends "||" and each non-blank value in property order.
            // For example, a reference whose key is 100 followed by the text Red gives
            // formId||100||Red. Blank values are left out, so the key lists only the filled
            // values.
            StringBuilder strB = new StringBuilder();
            strB.Append(formId);

            foreach (DynamicProperty prop in obj.DynamicObjectType.Properties)
            {
                if (prop.Name != "Id")
                {
                    string val = "";
                    // A referenced object contributes its primary key rather than its text, so two
                    // loads of the same reference give the same key part.
                    if (prop.GetValue(obj) is DynamicObject)
                    {
                        var valObj = OrmUtils.GetPrimaryKeyValue(prop.GetValue(obj) as DynamicObject, true);
                        val = valObj == null ? "" : Convert.ToString(valObj);
                    }
                    else
                    {
                        // Other values use their string form; null becomes an empty string and is
                        // then dropped by the check below.
                        val = obj[prop.Name] == null ? "" : Convert.ToString(obj[prop.Name]);
                    }
                    if (!string.IsNullOrWhiteSpace(val))
                    {
                        strB.Append("||").Append(val);
                    }
                }
            }
            return strB.ToString();
        }

        /// <summary>
        /// 创建需求单数据信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmpTableName"></param>
        /// <returns></returns>
        private DynamicObjectCollection CreatePurchaseRequisitionInfo(Context ctx, string tmpTableName)
        {
            // {0} is a table with the columns CreateFIDTmpTable creates, and {1} is the user's
            // LCID for the material name. Each unit quantity is the base quantity times the Nom
            // column divided by the NUM column, with a zero divisor read as 1 and the result kept
            // at 23,10 precision. For example, 120 base units with 1 and 12 give 10 stock units.
            // Inner joins drop materials that lack stock, purchase or base data, and missing plan
            // or inventory rows give 0 lead time and auxiliary property.
            string sql = string.Format(@"
                                        SELECT
                                        TS.FSTOCKORGID AS  FAPPLICATIONORGID,
                                        TS.FSTOCKUNITID,--库存单位
                                        TS.FBASEUNITID, 
                                        TS.FErpClsID,
                                        TS.FReqBaseQty AS FBASEQTY,--基本单位数量
                                        TO_DECIMAL(TO_DECIMAL(TS.FReqBaseQty*TM.FStoreurNom, 23,10)/(case when TM.FSTOREURNUM=0 then 1 else TM.FSTOREURNUM end), 23,10) AS FSTOCKUNITQTY,--库存单位数量
                                        TO_DECIMAL(TO_DECIMAL(TS.FReqBaseQty*TP.FPururNom, 23,10)/(case when TP.FPurURNUM=0 then 1 else TP.FPurURNUM end), 23,10) AS FREQQTY,--申请数量
                                        TO_DECIMAL(TO_DECIMAL(TS.FReqBaseQty*TP.FPURPRICEURNOM, 23,10)/(case when TP.FPURPRICEURNUM=0 then 1 else TP.FPURPRICEURNUM end), 23,10) AS FPRICEUNITQTY,--计价数量
                                        TS.FSTOCKORGID AS FPURCHASEORGID,
                                        TS.FMATERIALID,
                                        TS.FSTOCKORGID AS FRECEIVEORGID,   --需求
                                        TS.FSTOCKORGID AS FREQUIREORGID,   --收料
                                        TP.FPURCHASEPRICEUNITID,   --采购计价单位，    
                                        TP.FPURCHASEUNITID AS FUNITID,   --采购单位
                                        TP.FDEFAULTVENDORID,
                                        TP.FPURCHASEORGID AS FMATPURCHASEORGID,
                                        TP.FPURCHASERID AS FMATPURCHASERID,
                                        TML.FNAME FMaterialDesc,
                                        ISNULL(TPL.FFixLeadTime,0) FFixLeadTime,
                                        ISNULL(Aux.FAuxProPID,0) FAuxProPID
                                        FROM {0} TS
                                        INNER JOIN T_BD_MATERIALSTOCK TM ON TM.FMATERIALID=TS.FMATERIALID
                                        INNER JOIN t_bd_MaterialPurchase TP ON TP.FMATERIALID=TS.FMATERIALID
                                        INNER JOIN T_BD_MATERIALBASE TB ON TB.FMATERIALID=TS.FMATERIALID
                                        INNER JOIN T_BD_MATERIAL TBM ON TBM.FMATERIALID=TS.FMATERIALID
                                        LEFT JOIN T_BD_MATERIALPLAN TPL ON TPL.FMATERIALID = TS.FMATERIALID
                                        LEFT JOIN T_BD_MATERIAL_L TML ON TML.FMATERIALID=TS.FMATERIALID AND TML.FLOCALEID={1}
                                        LEFT JOIN (SELECT FMAterialID,FSTOCKORGID,Max(FAuxProPID) FAuxProPID  FROM T_STK_INVENTORY
                                        group by FMAterialID,FSTOCKORGID) Aux on (TBM.FMASTERID = Aux.FMATERIALID 
						                                            AND (TBM.FUSEORGID = Aux.FSTOCKORGID 
                                                                    OR EXISTS ( 	SELECT 1 FROM T_META_BASEDATATYPE BT 
									                                                WHERE (BT.FBASEDATATYPEID = 'BD_MATERIAL' AND BT.FSTRATEGYTYPE = 1)
									                                               ) 
                                                                   )
                                                    ) 
                                        WHERE TM.FISENABLESAFESTOCK = '1' AND TB.FISPURCHASE = '1'   --启用安全预警且能采购
               ", tmpTableName, ctx.UserLocale.LCID);
            // In the query's Aux join, the largest FAuxProPID per material and stock organization
            // is taken from T_STK_INVENTORY. It is matched by the material master id and by the
            // material's use organization, or by any stock organization when T_META_BASEDATATYPE
            // has a BD_MATERIAL row with strategy type 1.
            return Kingdee.BOS.App.Data.DBUtils.ExecuteDynamicObject(ctx, sql);
        }

        /// <summary>
        /// 创建唯一的FID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sRptTab"></param>
        /// <returns></returns>
        private string CreateFIDTmpTable(Context ctx, string sRptTab)
        {
            // This sets the FID column default: an empty string on Oracle and a single space
            // elsewhere. InsertData always supplies NEWID(), so the default applies only to rows
            // inserted without an FID.
            String isOracle = ctx.DatabaseType == Kingdee.BOS.DatabaseType.Oracle ? "" : " ";
            String strSql = "";

            strSql = String.Format(" ( FID VARCHAR(36) NOT NULL DEFAULT('{0}'),\r\n" +
                              "FErpClsID varchar(2),\r\n" +
                              "FMATERIALID INT NOT NULL DEFAULT(0),\r\n" +
                              "FBASEQTY DECIMAL(23,10) NOT NULL DEFAULT(0),\r\n" +
                              "FBASEUNITID INT NOT NULL DEFAULT(0),\r\n" +
                              "FSTOCKORGID INT NOT NULL DEFAULT(0) ,\r\n" +
                              "FReqBaseQty DECIMAL(23,10)  NOT NULL DEFAULT(0),\r\n" +
                              "FSTOCKUNITID　INT NOT NULL DEFAULT(0))", isOracle);
            // The table must exist before InsertData fills it, and the index is built only after
            // the fill. The returned table has every column CreatePurchaseRequisitionInfo reads
            // from its table argument.
            string strTmpTabName = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_WarnSafeSERVICE", strSql);
            InsertData(ctx, strTmpTabName, sRptTab);
            String strIndexName = System.Guid.NewGuid().ToString().Replace("-", "");
            // A GUID without dashes has 32 hex characters; keeping 25 gives a 29-character name
            // that differs per call, so repeated calls in one session do not reuse an index name.
            strIndexName = String.Format("IDX_{0}", strIndexName.Substring(0, 25));
            strSql = String.Format("CREATE INDEX {0} ON {1} ({2})", strIndexName, strTmpTabName, "FMATERIALID");

            Kingdee.BOS.App.Data.DBUtils.CreateSessionTemplateTableIndex(ctx, strSql);
            return strTmpTabName;
        }
        /// <summary>
        /// 向临时表插入需求数量数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmpDbName"></param>
        /// <param name="sRptTab"></param>
        private void InsertData(Context ctx, string tmpDbName, string sRptTab)
        {
            // The inner query keeps rows that are short on quantity or rate, groups them per
            // organization, material, units and type, and sums the quantity difference, so a
            // shortage shows as a negative sum such as -130.
            String strSql = String.Format("SELECT  FMATERIALID,FErpClsID,FBASEUNITID,FSTOCKORGID,FSTOCKUNITID,TO_DECIMAL(SUM(FDiffereceBaseQty),23,10) AS FDiffereceBaseQty  FROM {0}  WHERE FDiffereceBaseQty <0 OR FDiffereceRate<0 GROUP BY FSTOCKORGID,FMATERIALID,FBASEUNITID,FSTOCKUNITID,FErpClsID"
                , sRptTab);

            // The requested base quantity rounds the shortage up to the plan's minimum order
            // quantity and increment. With a minimum of 100 and an increment of 20, a shortage of
            // 80 gives 100, and a shortage of 130 gives ceiling((130-100)/20)×20+100 = 140. With
            // no minimum and an increment of 25, a shortage of 60 gives ceiling(60/25)×25 = 75.
            // With neither set, or no plan row, the absolute shortage is used as is.
            strSql = String.Format(@"
                                        INSERT /*+ APPEND */ INTO {0} (
		                                        FID,      
                                                FErpClsID,  
		                                        FMATERIALID,
		                                        FBASEUNITID,        
		                                        FSTOCKORGID,
                                                FReqBaseQty,                    
		                                        FSTOCKUNITID    )
                                         SELECT NEWID() FID,   
                                                T1.FErpClsID,  
                                                T1.FMATERIALID,
                                                T1.FBASEUNITID,        
                                                T1.FSTOCKORGID, 
                                                 (CASE WHEN (ISNULL(TPL.FMINPOQTY,0) <> 0 AND ISNULL(TPL.FINCREASEQTY,0) <> 0 AND  ABS(T1.FDiffereceBaseQty) <= ISNULL(TPL.FMINPOQTY,0))
                                                               OR (ISNULL(TPL.FMINPOQTY,0) <> 0 AND ISNULL(TPL.FINCREASEQTY,0) = 0 AND  ABS(T1.FDiffereceBaseQty) <= ISNULL(TPL.FMINPOQTY,0))
                                                          THEN TPL.FMINPOQTY
                                                     WHEN (ISNULL(TPL.FMINPOQTY,0) <> 0 AND ISNULL(TPL.FINCREASEQTY,0) <> 0 AND ABS(T1.FDiffereceBaseQty) > ISNULL(TPL.FMINPOQTY,0))
                                                               OR (ISNULL(TPL.FMINPOQTY,0) = 0 AND ISNULL(TPL.FINCREASEQTY,0) <> 0 )
                                                          THEN CEILING(ABS(ABS(T1.FDiffereceBaseQty) - ISNULL(TPL.FMINPOQTY,0))/TPL.FINCREASEQTY)*TPL.FINCREASEQTY + ISNULL(TPL.FMINPOQTY,0)
                                                     ELSE 
                                                          ABS(T1.FDiffereceBaseQty) END)  as FReqBaseQty,                        
                                                T1.FSTOCKUNITID
                                        FROM ({1}) T1
                                        LEFT JOIN T_BD_MATERIALPLAN TPL ON TPL.FMATERIALID = T1.FMATERIALID                                 
               ", tmpDbName, strSql);
            // A single set-based insert, in which each inserted row gets a fresh NEWID() as its
            // FID.
            Kingdee.BOS.App.Data.DBUtils.Execute(ctx, strSql);
        }

        /// <summary>
        /// 检查是否有保存采购申请单的权限。
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private bool CheckPurReqAuth(Context ctx)
        {
            // The service is closed before the result is read; authResult holds the outcome on its
            // own.
            IPermissionService PermissionService = ServiceFactory.GetPermissionService(ctx);
            // Tests the function permission on business object PUR_Requisition for the given
            // permission item id; the method returns true only when that test does not pass.
            Kingdee.BOS.Core.Permission.PermissionAuthResult authResult = PermissionService.FuncPermissionAuth(ctx, new Kingdee.BOS.Core.Permission.BusinessObject { Id = "PUR_Requisition" }, "fce8b1aca2144beeb3c6655eaf78bc34");
            ServiceFactory.CloseService(PermissionService);
            if (!authResult.Passed)
            {
                // 没有保存采购申请单的权限
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取所属往来单位的值
        /// 组装字典数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ownobj">所属组织实体</param>
        /// <param name="ownInObj">所属转入组织实体</param>
        /// <returns></returns>
        public Dictionary<string, long> GetCustAndSupplierValue(Context ctx, DynamicObject ownobj, DynamicObject ownInObj)
        {
            // The share flags decide whether a use-organization condition is added. Both
            // organization ids are read from each object's Id, so neither object may be null. Each
            // dictionary key holds 0 when no matching record exists, because
            // GetTopCustOrSupplierValue defaults to 0.
            bool isCustShare = CommonService.IsBaseDataShare(ctx, "BD_Customer");
            bool isSupShare = CommonService.IsBaseDataShare(ctx, "BD_Supplier");
            Dictionary<string, long> rtnDirectory = new Dictionary<string, long>();
            long orgId = Convert.ToInt64(ownobj["Id"]);
            long orgIdIn = Convert.ToInt64(ownInObj["Id"]);
            // The customer must be used by the first organization and correspond to the second;
            // the supplier below must be used by the second and correspond to the first.
            rtnDirectory["FCUSTID"] = GetTopCustOrSupplierValue(ctx, "T_BD_CUSTOMER", "FCUSTID", GetFilterStr(orgId, orgIdIn, "T_BD_CUSTOMER", isCustShare));
            rtnDirectory["FSUPPLIERID"] = GetTopCustOrSupplierValue(ctx, "T_BD_SUPPLIER", "FSUPPLIERID", GetFilterStr(orgId, orgIdIn, "T_BD_SUPPLIER", isSupShare));
            return rtnDirectory;
        }

        /// <summary>
        /// 组装往来单位取数过滤条件
        /// </summary>
        /// <param name="orgID">转出组织</param>
        /// <param name="orgInID">转入组织</param>
        /// <param name="type">类型</param>
        /// <param name="isShare">是否共享</param>
        /// <returns>过滤条件</returns>
        private string GetFilterStr(long orgID, long orgInID, string type, bool isShare)
        {
            // For a customer with orgID 1, orgInID 2 and no sharing, the result is FUseOrgId = 1
            // AND FCorrespondOrgId = 2 AND FAPPROVEDATE IS NOT NULL AND FForbidStatus = 'A'. With
            // sharing, the FUseOrgId part and its AND are left out. Suppliers swap the two ids and
            // test FAUDITDATE instead.
            StringBuilder strInnerSql = new StringBuilder();
            switch (type.ToUpper())
            {
                case "T_BD_CUSTOMER":
                    if (!isShare)
                    {
                        strInnerSql.AppendFormat(" FUseOrgId = {0} ", orgID);
                    }
                    // The leading AND is written only when the FUseOrgId condition comes before
                    // it, so the clause reads correctly in both the shared and unshared cases.
                    strInnerSql.AppendFormat(" {0} FCorrespondOrgId = {1} ", isShare ? "" : " AND ", orgInID);
                    strInnerSql.Append(" AND FAPPROVEDATE IS NOT NULL ");//已审核
                    break;
                case "T_BD_SUPPLIER":
                    if (!isShare)
                    {
                        strInnerSql.AppendFormat(" FUseOrgId = {0} ", orgInID);
                    }
                    strInnerSql.AppendFormat(" {0} FCorrespondOrgId = {1} ", isShare ? "" : " AND ", orgID);
                    strInnerSql.Append(" AND FAUDITDATE IS NOT NULL "); //已审核
                    break;
            }
            strInnerSql.Append(" AND FForbidStatus = 'A' ");//已启用
            return strInnerSql.ToString();
        }
        /// <summary>
        /// 获取一条当前用户有权限的所属往来单位数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableName">表名</param>
        /// <param name="filedName">字段名</param>
        /// <param name="filter">过滤条件</param>
        /// <returns></returns>
        private long GetTopCustOrSupplierValue(Context ctx, string tableName, string filedName, string filter)
        {
            // Returns 0 when no row matches. TOP 1 has no ORDER BY, so when several records match,
            // the database decides which one comes back.
            long rtTopOrg = 0;
            StringBuilder strInnerSql = new StringBuilder();
            strInnerSql.AppendFormat("SELECT TOP 1 {0} ", filedName);
            strInnerSql.AppendFormat("FROM {0} ", tableName);
            strInnerSql.AppendFormat("WHERE {0} ", filter);

            rtTopOrg = Kingdee.BOS.App.Data.DBUtils.ExecuteScalar<long>(ctx, strInnerSql.ToString(), 0);

            return rtTopOrg;
        }

        /// <summary>
        /// 回写单据头往来单位字段
        /// 库存调拨单、直接调拨单、领退料申请单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lBillsId">单据集合</param>
        /// <param name="type">单据类型</param>
        public List<string> UpdateBillsUnits(Context ctx, List<string> lBillsId, string type)
        {
            StringBuilder strSql = new StringBuilder();
            string tableName = string.Empty;
            switch (type.ToUpperInvariant())
            {
                case "STK_TRANSFERDIRECT":
                    tableName = "T_STK_STKTRANSFERIN";   //直接调拨单
                    break;
                case "STK_TRANSFERIN":
                    tableName = "T_STK_STKTRANSFERIN";   //调入单
                    break;
                case "STK_TRANSFEROUT":
                    tableName = "T_STK_STKTRANSFEROUT";  //调出单
                    break;
            }

            //判断客户供应商是否共享，若共享当前业务单据体的内外部组织一致可更新成功
            bool isCustShare = CommonService.IsBaseDataShare(ctx, "BD_Customer");
            bool isSupShare = CommonService.IsBaseDataShare(ctx, "BD_Supplier");

            List<long> generalIds;
            List<long> returnIds;  //调拨类型为退货的
            // GetUpdateBillsId splits the bill numbers into header ids of general and of return
            // transfers, and returns the numbers of the bills that qualified.
            var billIdList = GetUpdateBillsId(ctx, lBillsId, tableName, isCustShare, isSupShare, out generalIds, out returnIds);

            #region 回写往来客户供应商
            // For general transfers, the customer corresponds to the owner-in organization and is
            // used by the owner-out one, and the supplier is the reverse. The ids go in as an int
            // table parameter, and their distinct count feeds the cardinality hint. A left join
            // that finds no match writes 0.
            if (generalIds != null && generalIds.Count > 0)
            {
                strSql.AppendFormat(@" 
                    MERGE INTO {0} IT 
                    USING ( 
                        SELECT a.FID, ISNULL(bc.FCUSTID,0) FCUSTID , ISNULL(bs.FSUPPLIERID,0) FSUPPLIERID  FROM {0} a
                        INNER JOIN (SELECT /*+ cardinality(b {1})*/ FID FROM TABLE(fn_StrSplit(@BillsId,',',1)) b) t ON a.FID = t.FID
                        LEFT JOIN T_BD_CUSTOMER bc ON bc.FCorrespondOrgId =a.FOwnerInID AND {2} bc.FAPPROVEDATE IS NOT NULL AND bc.FForbidStatus = 'A'
                        LEFT JOIN T_BD_SUPPLIER bs ON bs.FCorrespondOrgId =a.FOwnerOutID AND {3} bs.FAUDITDATE IS NOT NULL AND bs.FForbidStatus = 'A' 
                        WHERE  a.FOwnerTypeInID = 'BD_OwnerOrg' AND a.FOwnerTypeOutID = 'BD_OwnerOrg'
                    ) IT2
                    ON (IT.FID = IT2.FID)
                    WHEN MATCHED THEN UPDATE SET 
                    IT.FCUSTID = IT2.FCUSTID,
                    IT.FSUPPLIERID = IT2.FSUPPLIERID 
                 ", tableName
                 , generalIds.Distinct().Count(), isCustShare ? "" : "bc.FUseOrgId=a.FOwnerOutID AND", isSupShare ? "" : "bs.FUseOrgId=a.FOwnerInID AND ");
                List<SqlParam> param = new List<SqlParam>();
                param.Add(new SqlParam("@BillsId", KDDbType.udt_inttable, generalIds.Distinct().ToArray()));
                DBUtils.Execute(ctx, strSql.ToString(), param);
            }
            // Return transfers swap the organizations in both joins. The builder is cleared first
            // because it still holds the general statement.
            if (returnIds != null && returnIds.Count > 0)
            {
                strSql.Clear();
                strSql.AppendFormat(@" 
                    MERGE INTO {0} IT 
                    USING ( 
                        SELECT a.FID, ISNULL(bc.FCUSTID,0) FCUSTID , ISNULL(bs.FSUPPLIERID,0) FSUPPLIERID  FROM {0} a
                        INNER JOIN (SELECT /*+ cardinality(b {1})*/ FID FROM TABLE(fn_StrSplit(@BillsId,',',1)) b) t ON a.FID = t.FID
                        LEFT JOIN T_BD_CUSTOMER bc ON bc.FCorrespondOrgId =a.FOwnerOutID AND {2} bc.FAPPROVEDATE IS NOT NULL AND bc.FForbidStatus = 'A'
                        LEFT JOIN T_BD_SUPPLIER bs ON bs.FCorrespondOrgId =a.FOwnerInID AND {3} bs.FAUDITDATE IS NOT NULL AND bs.FForbidStatus = 'A' 
                        WHERE  a.FOwnerTypeInID = 'BD_OwnerOrg' AND a.FOwnerTypeOutID = 'BD_OwnerOrg'
                    ) IT2
                    ON (IT.FID = IT2.FID)
                    WHEN MATCHED THEN UPDATE SET 
                    IT.FCUSTID = IT2.FCUSTID,
                    IT.FSUPPLIERID = IT2.FSUPPLIERID 
                 ", tableName
                 , returnIds.Distinct().Count(), isCustShare ? "" : "bc.FUseOrgId=a.FOwnerInID AND", isSupShare ? "" : "bs.FUseOrgId=a.FOwnerOutID AND ");
                List<SqlParam> param = new List<SqlParam>();
                param.Add(new SqlParam("@BillsId", KDDbType.udt_inttable, returnIds.Distinct().ToArray()));
                DBUtils.Execute(ctx, strSql.ToString(), param);
            }
            #endregion

            // Callers get bill numbers, not header ids. Bills that failed the checks in
            // GetUpdateBillsId are neither updated nor listed.
            return billIdList;
        }

        /// <summary>
        ///  获取需要更新单据头往来单位的单据ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lBillsId">单据集合</param>
        /// <param name="type">单据表名</param>
        /// <param name="isCustShare">客户是否共享</param>
        /// <param name="isSupShare">供应商是否共享</param>
        /// <param name="generalIds">调拨类型为普通调拨</param>
        /// <param name="returnIds">调拨类型为退货调拨</param>
        /// <returns></returns>
        private List<string> GetUpdateBillsId(Context ctx, List<string> lBillsId, string type, bool isCustShare, bool isSupShare, out List<long> generalIds, out List<long> returnIds)
        {
            // All three lists start empty, so a call that finds nothing returns empty lists rather
            // than null.
            List<string> BillIdList = new List<string>();   //返回外部组织建立往来关系的单据号
            generalIds = new List<long>();
            returnIds = new List<long>();
            //获取业务单据头内外部组织已经建立往来关系的单据
            StringBuilder sbBillIdInnerSql = new StringBuilder();
            // This first half keeps GENERAL bills whose owners on both sides are organizations and
            // that have an approved, enabled customer corresponding to the owner-in organization
            // and an audited, enabled supplier corresponding to the owner-out organization.
            sbBillIdInnerSql.AppendFormat(@" SELECT DISTINCT FBILLNO,a.FID,a.FTRANSFERDIRECT FROM {0} a ", type);
            // Bill numbers are split from a string table parameter in mode 3 and compared with
            // FBILLNO; the distinct count feeds the cardinality hint.
            sbBillIdInnerSql.AppendLine().AppendFormat(@" INNER JOIN (SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@BillsId1,',',3)) b) t ON a.FBILLNO = t.FID ", lBillsId.Distinct().Count());
            sbBillIdInnerSql.AppendLine().AppendFormat(@" INNER JOIN T_BD_CUSTOMER bc ON bc.FCorrespondOrgId =a.FOwnerInID {0} ", isCustShare ? "" : " AND bc.FUseOrgId=a.FOwnerOutID ");  //已审核的客户
            sbBillIdInnerSql.AppendLine().AppendFormat(@" INNER JOIN T_BD_SUPPLIER bs ON bs.FCorrespondOrgId =a.FOwnerOutID {0} ", isSupShare ? "" : " AND bs.FUseOrgId=a.FOwnerInID  ");    //已审核的供应商
            sbBillIdInnerSql.AppendLine(@" WHERE bc.FAPPROVEDATE IS NOT NULL AND bs.FAUDITDATE IS NOT NULL ");     //已审核
            sbBillIdInnerSql.AppendLine(@" AND bc.FForbidStatus = 'A' AND bs.FForbidStatus = 'A' ");                //已启用
            sbBillIdInnerSql.AppendLine(@" AND a.FOwnerTypeInID = 'BD_OwnerOrg' AND a.FOwnerTypeOutID = 'BD_OwnerOrg' ");   //外部组织
            sbBillIdInnerSql.AppendLine(@" AND a.FTRANSFERDIRECT = 'GENERAL'");

            // The second half applies the same checks to RETURN bills, with the owner-in and
            // owner-out organizations swapped in both joins.
            sbBillIdInnerSql.AppendFormat(@"UNION ALL SELECT DISTINCT FBILLNO,a.FID,a.FTRANSFERDIRECT FROM {0} a ", type);
            sbBillIdInnerSql.AppendLine().AppendFormat(@" INNER JOIN (SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@BillsId2,',',3)) b) t ON a.FBILLNO = t.FID ", lBillsId.Distinct().Count());
            sbBillIdInnerSql.AppendLine().AppendFormat(@" INNER JOIN T_BD_CUSTOMER bc ON bc.FCorrespondOrgId =a.FOwnerOutID {0} ", isCustShare ? "" : " AND bc.FUseOrgId=a.FOwnerInID ");  //已审核的客户
            sbBillIdInnerSql.AppendLine().AppendFormat(@" INNER JOIN T_BD_SUPPLIER bs ON bs.FCorrespondOrgId =a.FOwnerInID {0} ", isSupShare ? "" : " AND bs.FUseOrgId=a.FOwnerOutID  ");    //已审核的供应商
            sbBillIdInnerSql.AppendLine(@" WHERE bc.FAPPROVEDATE IS NOT NULL AND bs.FAUDITDATE IS NOT NULL ");     //已审核
            sbBillIdInnerSql.AppendLine(@" AND bc.FForbidStatus = 'A' AND bs.FForbidStatus = 'A' ");                //已启用
            sbBillIdInnerSql.AppendLine(@" AND a.FOwnerTypeInID = 'BD_OwnerOrg' AND a.FOwnerTypeOutID = 'BD_OwnerOrg' ");   //外部组织
            sbBillIdInnerSql.AppendLine(@" AND a.FTRANSFERDIRECT = 'RETURN'");

            List<SqlParam> param = new List<SqlParam>();
            // The same list is bound twice because each half of the UNION ALL uses its own
            // parameter name.
            param.Add(new SqlParam("@BillsId1", KDDbType.udt_nvarchartable, lBillsId.Distinct().ToArray()));
            param.Add(new SqlParam("@BillsId2", KDDbType.udt_nvarchartable, lBillsId.Distinct().ToArray()));
            using (IDataReader reader = Kingdee.BOS.App.Data.DBUtils.ExecuteReader(ctx, sbBillIdInnerSql.ToString(), param))
            {
                // The columns are bill number, header id and direction. Each half uses DISTINCT
                // and the two halves need different directions, so a bill appears at most once: a
                // RETURN bill goes to returnIds and any other bill to generalIds.
                while (reader.Read())
                {
                    BillIdList.Add(reader[0].ToString());
                    if (Convert.ToString(reader[2]) == "RETURN")
                    {
                        returnIds.Add(Convert.ToInt64(reader[1]));
                    }
                    else
                    {
                        generalIds.Add(Convert.ToInt64(reader[1]));
                    }
                }
                reader.Close();
            }
            return BillIdList;
        }

    }  // calss
}//namespace
