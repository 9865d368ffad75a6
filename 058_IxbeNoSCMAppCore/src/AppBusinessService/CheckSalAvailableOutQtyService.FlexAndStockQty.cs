/*
 * Finds where a sales order's requested quantities exceed available stock and prepares the
 * inventory figures that check relies on. GetInvStock sums sellable inventory for each request
 * row. GetInventoryAvaBaseQty copies those sums into the reused DataTable field, and
 * InsertStockQty bulk-loads them into the first self-managed temp table, creating that table only
 * on the first call. MergeStockQtyWithSalQty merges a table of that layout into the caller's temp
 * table as stock plus own lock quantity. GetErrorMsgDyObjs reads back the short rows with names,
 * units and dimensions, while GetAuxpropId and GetStockLocId resolve flex ids through caller-owned
 * caches keyed by FlexValToString.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.Args;
using IxbeNo.SCM.Common.BusinessEntity;
using IxbeNo.SCM.Common.BusinessEntity.STK;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.SCM.App.Core.AppBusinessService
{
    /// <summary>
    /// 检查销售订单可出数量服务插件
    /// </summary>
    public partial class CheckSalAvailableOutQtyService : AbstractAppBusinessService
    {
        /// <summary>
        /// 检查销售订单发货通知单锁库数量不足报错处理
        /// </summary>
        private DynamicObjectCollection GetErrorMsgDyObjs(string tmpTableName)
        {
            //关联BD_FLEXSITEMDETAILV 辅助属性基础数据获取表单元数据
            var metaDataService = ServiceFactory.GetService<IMetaDataService>(Context);
            // Metadata for BD_FLEXSITEMDETAILV supplies the object type used to load each row's
            // FAUXPROPID in GetAuxPropExtValues; loading it once here avoids a metadata load per
            // row.
            FormMetadata auxFormMetadata = metaDataService.Load(uContex, "BD_FLEXSITEMDETAILV", true) as FormMetadata;
            var vSer = ServiceFactory.GetService<IViewService>(Context);
            // Type 0 returns flex-value keys that are used below as column names of
            // T_BAS_FLEXVALUESDETAIL (alias FVD), each paired with its localized name as the
            // display label.
            Dictionary<string, string> auxPropValues = GetFlexValues(uContex);
            // 仓位维度关联语句
            StringBuilder auxPropValuesSql = new StringBuilder();
            // Each entry becomes one SQL expression; they are concatenated with || to form the
            // FSTOCKLOCNAME column.
            List<string> auxProprColumns = new List<string>();

            #region 获取辅助属性维度
            // Type 1 reads T_BD_FLEXAUXPROPERTY; these keys, minus their first character, name the
            // properties read from each loaded auxiliary-property object, and the dictionary below
            // caches those objects by id across all result rows.
            Dictionary<string, string> stockLocValues = GetFlexValues(uContex, type: 1);
            //批量加载辅助属性时的内存缓存变量
            Dictionary<long, DynamicObject> stockLocDatas = new Dictionary<long, DynamicObject>();
            #endregion

            #region 集团+隔离的组织关联语句
            // Default conditions tie material, BOM and warehouse rows to each temp-table row's
            // stock organization; GetBaseDataShareString may rewrite all three through ref, and
            // the material and BOM variants are spliced into the query as {5} and {1}.
            string Grouplimit_join_TM_Sql = " AND TE.FSTOCKORGID = TM.FUSEORGID";  //物料是取主表，没有GroupId生成
            string Grouplimit_join_TB_Sql = " AND TE.FSTOCKORGID = TB.FUSEORGID";  //BOM取主表，没有GroupId生成
            string Grouplimit_join_TSK_Sql = " AND TE.FSTOCKORGID = TSK.FUSEORGID"; //仓库是基础资料，有GroupId生成
            CommonService.GetBaseDataShareString(uContex, ref Grouplimit_join_TM_Sql, ref Grouplimit_join_TB_Sql, ref Grouplimit_join_TSK_Sql);
            #endregion

            // For each key K a left join V{K} on FVD.K picks the localized entry name, so one
            // stock location detail row can yield one name per dimension.
            foreach (string auxItem in auxPropValues.Keys)
            {
                auxPropValuesSql.AppendLine().AppendFormat(@"
                                                            LEFT JOIN T_BAS_FLEXVALUESENTRY_L AS V{0} 
                                                            ON FVD.{0}=V{0}.FENTRYID AND V{0}.FLOCALEID = @LocaleId", auxItem);
                // Produces "Label:Name;" when the dimension has a value and an empty string
                // otherwise; for example label L with name N gives "L:N;".
                auxProprColumns.Add(string.Format(@"(CASE WHEN V{1}.FNAME IS NOT NULL THEN '{0}:'|| CONVERT(NVARCHAR(100),V{1}.FNAME)||';' ELSE '' END)", auxPropValues[auxItem], auxItem));
            }

            // With no dimensions the literal '' keeps FSTOCKLOCNAME a valid empty column instead
            // of a blank expression.
            string auxPropJoinSql = auxProprColumns.Count == 0 ? "''" : string.Join("||", auxProprColumns);

            // Localized owner-type captions fill the CASE placeholders {6} to {9}; any owner type
            // other than the three listed falls to the last caption.
            string s_Org= ResManager.LoadKDString("组织", "004001000035601", SubSystemType.SCM);
            string s_Supplier= ResManager.LoadKDString("供应商", "004001030001612", SubSystemType.SCM);
            string s_Customer= ResManager.LoadKDString("客户", "004001030001615", SubSystemType.SCM);
            string s_name= ResManager.LoadKDString("其他", "004001000035602", SubSystemType.SCM);

            // Keeps only rows where available minus awaiting base quantity is below the requested
            // base quantity, e.g. available 10 and awaiting 3 against 8 is kept because 7 < 8.
            // Base figures are converted as base × FSTOREURNOM / FSTOREURNUM and rounded to the
            // unit precision, e.g. 24 × 1 / 12 = 2; a null or zero FSTOREURNUM leaves the base
            // figure. Materials with FERPCLSID '6' fail the inner join and drop out. FAUXPROP
            // starts empty and is filled after the query.
            string sql = string.Format(@"
SELECT 
TE.FID FBILLNO,
TE.FBILLSEQ FBILLSEQ,
TE.FLOCKQTY FLOCKQTY,
CASE WHEN TB.FNUMBER IS NULL THEN N'' ELSE TB.FNUMBER END  FBOMNUMBER,
TE.FAUXPROPID FAUXPROPID,
N'' FAUXPROP,
TE.FMTONO FMTONO,
case TE.FOWNERTYPEID
when 'BD_OwnerOrg'  then N'{6}'
when 'BD_Supplier' then N'{7}' 
when 'BD_Customer' then N'{8}'
else N'{9}' end FOWNERTYPEID,
 VO_L.FNAME  FOwnerName,

CASE WHEN TSSL.FNAME IS NULL THEN N'' ELSE TSSL.FNAME END  FSTOCKSTATUS,
CASE WHEN TL.FNUMBER IS NULL THEN N'' ELSE TL.FNUMBER END FLOTNUMBER,
CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TO_CHAR(TL.FPRODUCEDATE,'yyyy-MM-dd') ELSE TO_CHAR(TE.FPRODUCEDATE,'yyyy-MM-dd') END  FPRODUCEDATE,
CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TO_CHAR(TL.FEXPIRYDATE,'yyyy-MM-dd')  ELSE TO_CHAR(TE.FEXPIRYDATE,'yyyy-MM-dd') END  FEXPIRYDATE,
CASE WHEN TSK.FNUMBER IS NULL THEN N'' ELSE TSK.FNUMBER END  FSTOCKNUMBER,
CASE WHEN TSL.FNAME IS NULL THEN N'' ELSE TSL.FNAME END FSTOCKNAME,
TSK.FSTOCKID FSTOCKID,
TSK.FALLOWMINUSQTY FALLOWMINUSQTY,
ORGL.FNAME FSTOCKORGNAME,
CASE WHEN TUL1.FNAME IS NULL THEN N'' ELSE TUL1.FNAME END  FStockUnitName,
TM.FNUMBER  FMATERIALNUMBER,
TML.FNAME  FMATERIALNAME,
TML.FSPECIFICATION FMATERIALMODEL,
TUS.FPRECISION  FUnitPrecision,
TUS.FROUNDTYPE  FROUNDTYPE,
TE.FSTOCKLOCID,  --仓位
{4} AS FSTOCKLOCNAME,
ROUND(case when TMS.FSTOREURNUM is null OR TMS.FSTOREURNUM = 0 THEN TE.FBASEQTY ELSE  TE.FBASEQTY*TMS.FSTOREURNOM/TMS.FSTOREURNUM end , TO_INTEGER(ISNULL(TUS.FPRECISION,0))) FBILLQTY,
ROUND(CASE WHEN TMS.FSTOREURNUM IS NULL OR TMS.FSTOREURNUM = 0 THEN TE.FBASEAWAITQTY ELSE TE.FBASEAWAITQTY*ISNULL(TMS.FSTOREURNOM,1) / TMS.FSTOREURNUM END, TO_INTEGER(ISNULL(TUS.FPRECISION,0))) FAwaitQty,
ROUND(CASE WHEN TMS.FSTOREURNUM IS NULL OR TMS.FSTOREURNUM = 0 THEN TE.FBASEAVAILABLEQTY ELSE TE.FBASEAVAILABLEQTY*ISNULL(TMS.FSTOREURNOM,1)/TMS.FSTOREURNUM END, TO_INTEGER(ISNULL(TUS.FPRECISION,0))) FSTOCKQTY
FROM 
{0} TE
INNER JOIN T_BD_MATERIAL TM ON TE.FMATERIALID = TM.FMASTERID {5} --共享型物料不进行组织隔离
INNER JOIN T_BD_MATERIALBASE TMB ON TE.FMATERIALID = TMB.FMATERIALID AND TMB.FERPCLSID<>'6' --服务类物料没有库存不做检查
LEFT JOIN T_BD_MATERIAL_L TML ON TM.FMATERIALID=TML.FMATERIALID AND TML.FLOCALEID=@FLOCALEID
INNER JOIN T_BD_MATERIALSTOCK TMS ON TE.FMATERIALID = TMS.FMATERIALID 
INNER JOIN T_BD_UNIT TUS ON TMS.FSTOREUNITID = TUS.FUNITID
LEFT JOIN T_BD_UNIT_L TUL1 ON TMS.FSTOREUNITID = TUL1.FUNITID AND TUL1.FLOCALEID = @FLOCALEID
LEFT JOIN T_ORG_ORGANIZATIONS_L ORGL ON TE.FSTOCKORGID=ORGL.FORGID AND ORGL.FLOCALEID=@FLOCALEID
LEFT JOIN T_BD_STOCK TSK ON TE.FSTOCKID = TSK.FSTOCKID
LEFT JOIN T_BD_STOCK_L TSL ON TE.FSTOCKID = TSL.FSTOCKID AND TSL.FLOCALEID = @FLOCALEID
LEFT JOIN T_BD_STOCKSTATUS_L TSSL ON TE.FSTOCKSTATUSID = TSSL.FSTOCKSTATUSID AND TSSL.FLOCALEID = @FLOCALEID
LEFT JOIN T_BD_LOTMASTER TL ON TE.FLOT = TL.FLOTID
--处理BOM编号的
LEFT JOIN T_ENG_BOM TB ON TE.FBOMID = TB.FMASTERID {1}
--仓位
LEFT JOIN T_BAS_FLEXVALUESDETAIL FVD ON TE.FSTOCKLOCID=FVD.FID
{2}
--货主
{3}
WHERE TE.FBASEAVAILABLEQTY - TE.FBASEAWAITQTY < TE.FBASEQTY
            ", tmpTableName, Grouplimit_join_TB_Sql, auxPropValuesSql, CommonService.GetMultiItemJoinSql(uContex, "TE", "V_ITEMCLASS_OWNER", "VO", "FOWNERTYPEID", "FOWNERID", "FSTOCKORGID", "LEFT", true), 
 auxPropJoinSql, Grouplimit_join_TM_Sql, s_Org ,s_Supplier, s_Customer, s_name);
            // The dimension joins reference @LocaleId while the rest of the query uses @FLOCALEID;
            // renaming lets the single parameter below bind both.
            if (sql.Contains("@LocaleId"))
            {
                sql = sql.Replace("@LocaleId", "@FLOCALEID");
            }
            List<SqlParam> paramsList = new List<SqlParam>();
            paramsList.Add(new SqlParam("@FLOCALEID", KDDbType.Int32, uContex.UserLocale.LCID));
            // Runs with the user's locale, so each _L join returns names in that language; rows
            // lacking a localized record get null names from the left joins.
            DynamicObjectCollection details = DBUtils.ExecuteDynamicObject(uContex, sql, null, null, CommandType.Text, paramsList.ToArray());

            #region 处理辅助属性
            // Rows with no auxiliary property keep the empty FAUXPROP from the query; the rest get
            // their values joined with ";" (e.g. "A:x;B:y"). stockLocDatas persists across
            // iterations, so a repeated id is loaded only once.
            long auxPropId = 0;
            string strAuxProp = string.Empty;
            foreach (DynamicObject dy in details)
            {
                auxPropId = dy["FAUXPROPID"] == null ? 0 : Convert.ToInt64(dy["FAUXPROPID"]);
                if (auxPropId == 0) continue;
                List<String> lstAuxValue =  GetAuxPropExtValues(uContex, auxFormMetadata, vSer, stockLocValues, stockLocDatas, auxPropId);
                strAuxProp = string.Join(";", lstAuxValue.ToArray());
                dy["FAUXPROP"] = strAuxProp;
            }
            #endregion

            return details;
        }

        /// <summary>
        /// 获取辅助属性扩展数据
        /// </summary>
        private static List<string> GetAuxPropExtValues(Context ctx, FormMetadata flexMetadata, IViewService iserver,  Dictionary<string, string> auxPropValues, Dictionary<long, DynamicObject> auxPropDatas, long axupropID)
        {
            // When the id is not positive or no property keys exist, the list holds one empty
            // string, so the caller's join yields an empty text.
            List<String> lstStr = new List<string>();
            if (axupropID > 0 && auxPropValues.Count > 0)
            {
                DynamicObject auxPropData = null;
                // The cache is owned by the caller; a miss loads the object through the view
                // service and stores it under its id for later rows.
                auxPropDatas.TryGetValue(axupropID, out auxPropData);
                if (auxPropData == null)
                {
                    auxPropData = iserver.LoadSingle(ctx, axupropID, flexMetadata.BusinessInfo.GetDynamicObjectType());
                    auxPropDatas[axupropID] = auxPropData;
                }
                string auxPropItem;
                foreach (string s in auxPropValues.Keys)
                {
                    // Keys carry a leading character that the object's property names lack, so it
                    // is dropped before lookup; a key "FX" is looked up as "X".
                    auxPropItem = s.Substring(1, s.Length - 1);
                    if (auxPropData.DynamicObjectType.Properties.ContainsKey(auxPropItem) && auxPropData[auxPropItem] != null)
                    {
                        // Referenced data shows its Name when its type has one and FDataValue
                        // otherwise; booleans show the localized yes/no text; other values appear
                        // only when non-blank. Each entry is "Label:Value", the label being the
                        // dictionary value.
                        if (auxPropData[auxPropItem] is DynamicObject)
                        {
                            if (((DynamicObject)auxPropData[auxPropItem]).DynamicObjectType.Properties.ContainsKey("Name"))
                                lstStr.Add(auxPropValues[s] + ":" + ((DynamicObject)auxPropData[auxPropItem])["Name"].ToString());
                            else
                                lstStr.Add(auxPropValues[s] + ":" + ((DynamicObject)auxPropData[auxPropItem])["FDataValue"].ToString());
                        }
                        else if (auxPropData[auxPropItem] is bool)
                        {
                            lstStr.Add(auxPropValues[s] + ":" + (Convert.ToBoolean(auxPropData[auxPropItem]) ? ResManager.LoadKDString("是", "004001030001708", SubSystemType.SCM) : ResManager.LoadKDString("否", "004001030001711", SubSystemType.SCM)));
                        }
                        else if (!string.IsNullOrWhiteSpace(auxPropData[auxPropItem].ToString()))
                        {
                            lstStr.Add(auxPropValues[s] + ":" + auxPropData[auxPropItem].ToString());
                        }
                    }
                }
            }
            else
            {
                lstStr.Add(@"");
            }

            return lstStr;
        }

        /// <summary>
        /// 获取单据或分录指定的辅助属性
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>辅助属性</returns>
        public static Dictionary<string, string> GetFlexValues(Context ctx, int type = 0)
        {
            // Only records with FDOCUMENTSTATUS 'C' and a non-blank FFLEXNUMBER are read; type 0
            // uses the T_BAS_FLEXVALUES tables and any other type the T_BD_FLEXAUXPROPERTY tables.
            // The locale id is formatted into the text, and a missing localized row gives an empty
            // label.
            Dictionary<string, string> result = new Dictionary<string, string>();
            // 获取绑定表单的单据辅助属性
            string sql = type == 0 ? string.Format(@"  SELECT FFLEXNUMBER AS FKey,LFL.FNAME AS FlexValue
                                FROM T_BAS_FLEXVALUES LF
                                LEFT JOIN T_BAS_FLEXVALUES_L LFL ON LF.FID=LFL.FID 
                                AND LFL.FLOCALEID = {0}
                                WHERE FDOCUMENTSTATUS = 'C' AND FFLEXNUMBER <> ' ' ", ctx.UserLocale.LCID) : string.Format(@"  SELECT FFLEXNUMBER AS FKey,LFL.FNAME AS FlexValue
                                FROM T_BD_FLEXAUXPROPERTY LF
                                LEFT JOIN T_BD_FLEXAUXPROPERTY_L LFL ON LF.FID=LFL.FID 
                                AND LFL.FLOCALEID = {0}
                                WHERE FDOCUMENTSTATUS = 'C' AND FFLEXNUMBER <> ' ' ", ctx.UserLocale.LCID);

            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql))
            {
                while (reader.Read())
                {
                    // Dictionary.Add throws if two rows share the same FFLEXNUMBER.
                    result.Add(reader["FKey"].ToString(), reader["FlexValue"].ToString());
                }

                reader.Close();
            }

            return result;
        }

        private long GetAuxpropId(Context ctx, DynamicObject dyMaterial,
                                DynamicObject dyAuxpropId, Dictionary<string, long> auxProps)
        {
            // 0 means no auxiliary property: returned when the material or value is missing, or
            // when no MaterialAuxPty entry has IsEnable1 set.
            long fauxpropId = 0;

            #region 判断是否开起辅助属性
            if (dyMaterial == null
                || dyAuxpropId == null) return fauxpropId;
            DynamicObjectCollection dyAuxPropEntry = dyMaterial["MaterialAuxPty"] as DynamicObjectCollection;

            if (dyAuxPropEntry == null || dyAuxPropEntry.Count(p => Convert.ToBoolean(p["IsEnable1"])) <= 0)
            {
                return fauxpropId;
            }

            #endregion

            #region 获取辅助属性Id,不存在则新建
            // The key is the form id plus the non-blank values, so rows with equal value sets
            // reuse one entry in auxProps.
            string key = FlexValToString("BD_FLEXSITEMDETAILV", dyAuxpropId);
            long auxPropId = 0;
            // A blank value set skips the service and returns 0; a cache hit returns the stored
            // id, which may be -1.
            if (!IsBlankFlexItem(dyAuxpropId)
                && !auxProps.TryGetValue(key, out auxPropId))
            {
                IFlexService service = ServiceHelper.GetService<IFlexService>();
                auxPropId = service.GetFlexDataId(ctx, dyAuxpropId, "BD_FLEXSITEMDETAILV");
                auxPropId = auxPropId == 0 ? -1 : auxPropId;  //新建失败的辅助属性赋值-1，作用于后续取辅助属辅助属性Id时使用，防止出现多次新建
                auxProps[key] = auxPropId;
            }
            #endregion
            // Callers see 0 for a blank value or disabled material, -1 for a value set whose
            // service id came back as 0, or the real id.
            fauxpropId = auxPropId;
            return fauxpropId;
        }

        /// <summary>
        /// 获取仓位Id,不存在则新建
        /// </summary>
        private long GetStockLocId(Context ctx, DynamicObject dyStock,
                                DynamicObject dyStockLoc, Dictionary<string, long> stockLocs)
        {
            // Mirrors GetAuxpropId for stock locations: 0 is returned unless the warehouse exists,
            // exposes an IsOpenLocation property set to true, and a location value is given.
            long stocklocId = 0;

            #region 判断仓库是否启用仓位
            if (dyStock == null
                || dyStockLoc == null
                || !dyStock.DynamicObjectType.Properties.Contains("IsOpenLocation")
                || !Convert.ToBoolean(dyStock["IsOpenLocation"]))
            {
                return stocklocId;
            }
                
            #endregion

            #region 获取仓位Id,不存在则新建
            string key = FlexValToString("BD_FLEXVALUESDETAIL", dyStockLoc);
            long stockId = 0;
            // Blank locations return 0 without a service call; known keys return the cached id, -1
            // included, so the service is consulted at most once per distinct key within one
            // cache.
            if (!IsBlankFlexItem(dyStockLoc)
                && !stockLocs.TryGetValue(key, out stockId))
            {
                IFlexService service = ServiceHelper.GetService<IFlexService>();
                stockId = service.GetFlexDataId(ctx, dyStockLoc, "BD_FLEXVALUESDETAIL");
                stockId = stockId == 0 ? -1 : stockId;  //新建失败的仓位赋值-1，作用于后续取仓位Id时使用，防止出现多次新建
                stockLocs[key] = stockId;
            }
            #endregion
            stocklocId = stockId;
            return stocklocId;
        }
        /// <summary>
        /// 辅助属性或仓位延长属性是否为空
        /// </summary>
        private static bool IsBlankFlexItem(DynamicObject dyFlexItem)
        {
            // Starts as blank and turns false at the first non-Id property holding a non-blank
            // string, a referenced object with a non-blank Id, or an Int32/Int64 above 0;
            // properties of other types, and zero or negative numbers, never make the item
            // non-blank.
            bool result = true;
            //无辅助属性取值时返回true
            if (dyFlexItem == null)
            {
                return result;
            }

            var dynType = dyFlexItem.DynamicObjectType;

            foreach (var prop in dynType.Properties)
            {
                if (prop.Name == "Id")
                {
                    continue;
                }
                string val = "";
                var v = prop.GetValue(dyFlexItem);
                if (prop.PropertyType == typeof(String))
                {
                    val = v == null ? "" : v.ToString().Trim();
                    if (!String.IsNullOrWhiteSpace(val))
                    {
                        result = false;
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }
                else if (prop.PropertyType == typeof(DynamicObject))
                {
                    // A referenced object counts by its Id; a null reference counts as blank.
                    val = v == null ? "" : ((DynamicObject)v)["Id"].ToString().Trim();
                    if (!String.IsNullOrWhiteSpace(val))
                    {
                        result = false;
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }
                else if (prop.PropertyType == typeof(Int32) || prop.PropertyType == typeof(Int64))
                {
                    var intValue = (v == null) ? 0 : Convert.ToInt64(v);
                    if (intValue > 0)
                    {
                        result = false;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 获取辅助属性或仓位延长属性分录的减少属性比较Key
        /// </summary>
        private static string FlexValToString(string formId, DynamicObject obj)
        {
            // Builds "formId||v1||v2" from the non-Id properties in declaration order, e.g.
            // "BD_FLEXVALUESDETAIL||100||A"; referenced objects contribute their primary key, and
            // blank values are left out without a placeholder.
            StringBuilder strFlex = new StringBuilder();
            strFlex.Append(formId);
            var dynType = obj.DynamicObjectType;
            foreach (var prop in dynType.Properties)
            {
                if (prop.Name == "Id")
                {
                    continue;
                }
                string val = "";
                if (prop.GetValue(obj) is DynamicObject)
                {
                    var propObjValue = OrmUtils.GetPrimaryKeyValue((DynamicObject)prop.GetValue(obj), true);
                    val = (propObjValue == null) ? "" : Convert.ToString(propObjValue);
                }
                else
                {
                    val = obj[prop.Name] == null ? "" : Convert.ToString(obj[prop.Name]);
                }
                if (!String.IsNullOrWhiteSpace(val))
                {
                    strFlex.Append("||").Append(val);
                }
            }
            return strFlex.ToString();
        }

        private static DynamicObjectCollection GetLockDetails(Context ctx, long lockEntryId)
        {
            // Lists, for one sales order entry, the inventory rows reserved for it through reserve
            // links (demand form SAL_SaleOrder, supply form STK_Inventory), with locked base and
            // secondary quantities and the inventory dimensions; the lot number comes from the lot
            // master of the inventory's stock organization. The id is formatted into the SQL text.
            string sqlCmd = string.Format(@"
SELECT TPRL.FDEMANDENTRYID AS FSOEntryId,TPRLE.FENTRYID AS FLOCKENTRYID, TSI.FLOT, TBLM.FNUMBER AS FLOT_TEXT, TSI.FSTOCKID,TSI.FSTOCKLOCID,TSI.FOWNERTYPEID,TSI.FOWNERID,TSI.FKEEPERTYPEID,TSI.FKEEPERID,
  TSI.FSTOCKSTATUSID,TSI.FAUXPROPID,TSI.FSTOCKUNITID AS FUNITID,TSI.FBASEUNITID,TPRLE.FBASEQTY AS FBASELOCKQTY,TSI.FPRODUCEDATE,TSI.FEXPIRYDATE,
  TSI.FBOMID,TSI.FMTONO,TSI.FPROJECTNO,TSI.FSECUNITID, TPRLE.FSECQTY AS FSECLOCKQTY
  FROM T_PLN_RESERVELINKENTRY TPRLE
INNER JOIN T_PLN_RESERVELINK TPRL ON TPRL.FID= TPRLE.FID AND TPRL.FDEMANDFORMID = 'SAL_SaleOrder'
INNER JOIN T_STK_INVENTORY TSI ON TPRLE.FSUPPLYINTERID = TSI.FID AND TPRLE.FSUPPLYFORMID = 'STK_Inventory'
LEFT JOIN T_BD_LOTMASTER TBLM ON TBLM.FUSEORGID = TSI.FSTOCKORGID AND TBLM.FLOTID = TSI.FLOT
WHERE TPRL.FDEMANDENTRYID='{0}'", lockEntryId);
            return DBUtils.ExecuteDynamicObject(ctx, sqlCmd);
        }

        /// <summary>
        /// 获取现存量
        /// 并插入临时表
        /// </summary>
        /// <param name="dictionarySeqAndParam">查询现存量的条件 key根据现存量SQL返回的Row,value 就是现存量的条件</param>
        /// <param name="lstFromSOEIds">明细行的上游关联的订单明细ID，但是分到两个临时表中的数据需要去掉。筛选条件为 只要分到了 1 临时表ID 就去掉 临时表2 的重复 SelfSOEntryId</param>
        private void GetInventoryAvaBaseQty(Dictionary<int, GetInvStockDetailArg> dictionarySeqAndParam, List<long> lstFromSOEIds , DynamicObjectCollection lockItems)
        {
            // All detail arguments go into one call, so inventory is read in a single batch for
            // every row.
            GetInvStockArgs getInvArgs = new GetInvStockArgs();
            getInvArgs.StockDetailArg = dictionarySeqAndParam.Values.ToList();
            var listInvResult = GetInvStock(uContex, getInvArgs, lstFromSOEIds);
            var stockQtyByMetTable = listInvResult;
            #region 插入临时表
            // The DataTable field is reused across calls; clearing it keeps earlier rows from
            // being inserted again.
            if (t_tmpTable != null)
            {
                t_tmpTable.Rows.Clear();
            }
            else
            {
                // 调用存储过程的输入DataTable
                t_tmpTable = new DataTable("StockQtyTable");
                t_tmpTable.Columns.Add("FMASTERID", typeof(Int64));
                t_tmpTable.Columns.Add("FROWNO", typeof(Int64));
                t_tmpTable.Columns.Add("FSTOCKBASEQTY", typeof(decimal));
            }

            // One row per result, keyed by material master id and request row number, holding the
            // summed sellable base quantity (0 when nothing matched).
            foreach (GetInvStockResult stockResult in stockQtyByMetTable)
            {
                DataRow row = t_tmpTable.NewRow();
                row["FMASTERID"] = stockResult.MaterialId;
                row["FROWNO"] = stockResult.Row;
                row["FSTOCKBASEQTY"] = stockResult.StockBaseUnitQty;
                t_tmpTable.Rows.Add(row);
            }
            InsertStockQty(t_tmpTable);
            #endregion
        }

        /// <summary>
        /// 把物料表的行和数量放在一个临时表中
        /// </summary>
        /// <param name="t_tmpTableName"></param>
        private void MergeStockQtyWithSalQty(string t_tmpTableName, string tmpTableName)
        {
            // 更新数据，关联条件为：FMATERIALID=物料ID,FROWNO=分录行号
            string endSemicolon = uContex.DatabaseType == DatabaseType.Oracle ? ";" : "";
            // For each temp-table row with matching material and row number, available base
            // quantity becomes stock plus that row's own lock quantity, e.g. 5 in stock and 3
            // locked gives 8; unmatched rows keep their value. Oracle gets a trailing semicolon on
            // the MERGE, other databases none.
            string mergeSql = $@"/*dialect*/
MERGE INTO {tmpTableName} TP
USING (SELECT T.FMASTERID     FMATERIALID,
              T.FROWNO        FROWNO,
              T.FSTOCKBASEQTY FSTOCKQTY
         FROM {t_tmpTableName} T) T
ON (T.FMATERIALID = TP.FMATERIALID AND T.FROWNO = TP.FROWNO)
WHEN MATCHED THEN
  UPDATE SET TP.FBASEAVAILABLEQTY = T.FSTOCKQTY + TP.FLOCKQTY {endSemicolon} --加上自身锁库数量
                                        ";
            DBUtils.Execute(uContex, mergeSql);
        }

        private void InsertStockQty(DataTable innerTable)
        {
            // Writes always go to the first self-managed temp table name.
            string t_tmpTableName = selfTempTableNameList[0];
            //创建临时表语句: id--mmatleid  qty--MMAT.fstockqty
            string createStockQtySql = string.Format(@"create table {0}(FMASTERID bigint default 0,FROWNO INT,FSTOCKBASEQTY decimal(23,10) default 0)", t_tmpTableName);
            //插入临时表语句
            string insertStockQtySql = string.Format("insert into {0}(FMASTERID,FROWNO,FSTOCKBASEQTY) values(@fmasterid,@FROWNO,@stockqty)", t_tmpTableName);
            innerTable.TableName = t_tmpTableName;
            // tableRefCount counts calls: the first call passes the create statement so the table
            // is built while inserting, and later calls only bulk insert into the existing table.
            if (tableRefCount < 1)
            {
                DBUtils.BulkInserts(uContex, insertStockQtySql, createStockQtySql, innerTable);
            }
            else
            {
                DBUtils.BulkInserts(uContex, innerTable);
            }
            tableRefCount++;
        }

        /// <summary>
        /// 获取FMaterialId->现存量QTY
        /// </summary>
        public static List<GetInvStockResult> GetInvStock(Context ctx, GetInvStockArgs getInvArgs, List<long> lstFromSOEIds)
        {
            List<GetInvStockResult> listInvResult = new List<GetInvStockResult>();
            //获取物料库存
            List<STK_Inventory> stkInvDatas = GetInventoryByBulkTable(ctx, GetMaterialIdList(getInvArgs));
            // 可销售的库存状态
            string sql = "SELECT FSTOCKSTATUSID FROM T_BD_STOCKSTATUS WHERE FNOTSALE='0'";
            // Status ids with FNOTSALE '0' form the filter passed to GetInvDataByCondition for
            // each request row.
            List<long> lstSalStockStatus = new List<long>();
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql))
            {
                while (reader.Read())
                {
                    lstSalStockStatus.Add(Convert.ToInt64(reader["FSTOCKSTATUSID"]));
                }
                reader.Close();
            }
            GetInvStockResult stockResult;
            foreach (GetInvStockDetailArg getDetail in getInvArgs.StockDetailArg)
            {
                // Each argument yields exactly one result carrying its Row, so results line up
                // with requests even when nothing is in stock.
                stockResult = new GetInvStockResult { Row=getDetail.Row};
                var stkInfoCommParam = GetInvDataByCondition(stkInvDatas, getDetail, lstSalStockStatus.ToList());
                // An empty or missing match gives zero stock, and UnitId and BaseUnitId stay unset
                // on that path.
                if (ObjectUtils.IsNullOrEmpty(stkInfoCommParam) || stkInfoCommParam.Count() == 0)
                {
                    //库存没有此物料
                    stockResult.MaterialId = getDetail.MaterialMasterId;
                    stockResult.StockQty = 0;
                    stockResult.StockBaseUnitQty = 0;
                }
                else
                {
                    //关联此库存的所有单据的数量
                    decimal sumStockBaseUnitQty = stkInfoCommParam.Sum(t => t.BaseQty);
                    // Matching inventory records are summed in base units, e.g. 4 and 6 give 10;
                    // StockQty is not set on this path.
                    stockResult.StockBaseUnitQty = sumStockBaseUnitQty;
                    stockResult.MaterialId = getDetail.MaterialMasterId;
                    stockResult.BaseUnitId = getDetail.BaseUnitId;
                    stockResult.UnitId = getDetail.UnitId;
                }
                listInvResult.Add(stockResult);
            }

            return listInvResult;
        }

    }
}
