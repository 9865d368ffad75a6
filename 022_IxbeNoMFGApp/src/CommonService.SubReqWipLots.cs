/*
 * Builds the data that manufacturing and subcontracting forms ask this shared service for. One
 * private method rebuilds the open work-in-process material lots for subcontract requisition
 * entries: it reads pick, feed and return lines dated before a cutoff, maps each line into a
 * lot-query row, counts returns as negative, and keeps only groups with a positive net quantity.
 * Unit conversion rates are fetched in one batch request built from keys of the form
 * material_sourceUnit_destUnit. Base-data references are read from metadata tables filtered
 * against the database column catalog. A per-form switch counts open documents that use a
 * material, to decide whether a warning is needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using IxbeNo.MFG.Contracts;
using IxbeNo.Core.MFG.Common;
using System.Text.RegularExpressions;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Base.Object;
using Kingdee.BOS.Core.Metadata.PreInsertData.DataType;
using Kingdee.BOS.Util;
using System.Data;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.App
{
    /// <summary>
    /// 通用服务
    /// </summary>
    public partial class CommonService : ICommonService
    {
        /// <summary>
        /// 获取工序转入生成的备料类型在制品批次号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orderEntryIds"></param>
        /// <param name="transOutDate"></param>
        /// <returns></returns>
        private List<DynamicObject> GetSubReqWIPMtrlLots(Context ctx, List<long> orderEntryIds, DateTime transOutDate)
        {
            // Collects mapped rows from all three source documents before any netting, so one
            // pick, feed or return line yields exactly one entry here.
            List<DynamicObject> lstMtrlLot = new List<DynamicObject>();
            // One field-link map per source document (pick, feed, return) copies a source line
            // into the lot-query entity shape, so all three can later be grouped together.
            DynamicObject outMapObject = MFGBillFieldLinkUtil.LoadDataMapObject(ctx, "MFG_BILLFIELDLINK", "SUB_Pick2WIPLotQuery");
            DynamicObject inMapObject = MFGBillFieldLinkUtil.LoadDataMapObject(ctx, "MFG_BILLFIELDLINK", "SUB_Feed2WIPLotQuery");
            DynamicObject retMapObjectQuery = MFGBillFieldLinkUtil.LoadDataMapObject(ctx, "MFG_BILLFIELDLINK", "SUB_Ret2WIPLotQuery");
            List<FieldMapHandle> outMapHandle = MFGBillFieldLinkUtil.GetFieldMappingHandle(ctx, outMapObject);
            List<FieldMapHandle> inMapHandle = MFGBillFieldLinkUtil.GetFieldMappingHandle(ctx, inMapObject);
            List<FieldMapHandle> retMapHandle = MFGBillFieldLinkUtil.GetFieldMappingHandle(ctx, retMapObjectQuery);
            // The FMtrlEntity type of the lot query is the target type of every mapped row and is
            // also used to load reference objects at the end.
            var wipBusinssInfo = (AppServiceContext.MetadataService.Load(ctx, "MFG_WIPMtrlLotQuery", true) as FormMetadata).BusinessInfo;
            var pickBusinssInfo = (AppServiceContext.MetadataService.Load(ctx, "SUB_PickMtrl", true) as FormMetadata).BusinessInfo;
            var feedBusinssInfo = (AppServiceContext.MetadataService.Load(ctx, "SUB_FEEDMTRL", true) as FormMetadata).BusinessInfo;
            var retBusinssInfo = (AppServiceContext.MetadataService.Load(ctx, "SUB_RETURNMTRL", true) as FormMetadata).BusinessInfo;
            // Appended to each of the three header joins, so only documents dated strictly before
            // transOutDate count; the date is written as an ODBC timestamp literal.
            string strCondition = "AND T2.FDATE<{ts '" + transOutDate.ToString("yyyy-MM-dd HH:mm:ss") + "'}";

            // A single table-valued parameter holding the distinct requisition entry ids is reused
            // by all three queries, which match it against FSUBREQENTRYID.
            var idparam = new SqlParam("@moids", KDDbType.udt_inttable,
              orderEntryIds.Distinct().Select(x => { return (object)x; }).ToArray());
            // Pick lines qualify only when their header has document status 'C', cancel status 'A'
            // and a date before the cutoff.
            string sql = string.Format(" SELECT FENTRYID FROM T_SUB_PICKMTRLDATA T0 " +
                " INNER JOIN T_SUB_PICKMTRL T2 ON T2.FID=T0.FID AND  T2.FDOCUMENTSTATUS='C' AND T2.FCANCELSTATUS='A' {0}" +
                " INNER JOIN table(fn_StrSplit(@moids,',',1)) T1 ON T0.FSUBREQENTRYID = T1.FID ", strCondition);

            // Each result row holds FENTRYID in column 0; those ids are then used to load the full
            // entry objects.
            var entryIds = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql, new[] { idparam });

            // Loads the FEntity entries by id so that field mapping works on complete objects
            // rather than on raw query columns.
            var pickMtrlEnt = AppServiceContext.ViewService.Load(ctx,
                entryIds.Select(x => { return (object)x[0]; }).ToArray(),
                pickBusinssInfo.GetEntity("FEntity").DynamicObjectType).ToArray();
            foreach (DynamicObject dy in pickMtrlEnt)
            {
                // A fresh lot-query row is created for each source line and filled only by the
                // pick mapping.
                DynamicObject tmpObject = new DynamicObject(wipBusinssInfo.GetEntity("FMtrlEntity").DynamicObjectType);
                MFGBillFieldLinkUtil.DoFieldMapping(outMapHandle, tmpObject, dy);
                lstMtrlLot.Add(tmpObject);
            }

            // Feed lines use the same status, cancel and date filters as pick lines.
            sql = string.Format(" SELECT FENTRYID FROM T_SUB_FEEDMTRLENTRY T0 " +
                " INNER JOIN T_SUB_FEEDMTRL T2 ON T2.FID=T0.FID AND  T2.FDOCUMENTSTATUS='C' AND T2.FCANCELSTATUS='A' {0}" +
                " INNER JOIN table(fn_StrSplit(@moids,',',1)) T1 ON T0.FSUBREQENTRYID = T1.FID ", strCondition);

            // Reuses the same entry-id parameter; the previous pick result is replaced.
            entryIds = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql, new[] { idparam });

            var feedMaterEntity = AppServiceContext.ViewService.Load(ctx,
                entryIds.Select(x => { return (object)x[0]; }).ToArray(),
                feedBusinssInfo.GetEntity("FEntity").DynamicObjectType).ToArray();
            foreach (DynamicObject dy in feedMaterEntity)
            {
                DynamicObject tmpObject = new DynamicObject(wipBusinssInfo.GetEntity("FMtrlEntity").DynamicObjectType);
                // Feed lines are mapped with their own handle and, like pick lines, keep their
                // quantity positive.
                MFGBillFieldLinkUtil.DoFieldMapping(inMapHandle, tmpObject, dy);
                lstMtrlLot.Add(tmpObject);
            }
            //退料
            sql = string.Format(" SELECT FENTRYID FROM T_SUB_RETURNMTRLENTRY_A T0 " +
                " INNER JOIN T_SUB_RETURNMTRL T2 ON T2.FID=T0.FID AND  T2.FDOCUMENTSTATUS='C' AND T2.FCANCELSTATUS='A' {0}" +
                " INNER JOIN table(fn_StrSplit(@moids,',',1)) T1 ON T0.FSUBREQENTRYID = T1.FID ", strCondition);

            // Return lines come from the _A entry table and are joined to their header with the
            // same filters.
            entryIds = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql, new[] { idparam });

            var retMtrlEntity = AppServiceContext.ViewService.Load(ctx, entryIds.Select(x => { return (object)x[0]; }).ToArray(),
                retBusinssInfo.GetEntity("FEntity").DynamicObjectType).ToArray();
            foreach (DynamicObject dy in retMtrlEntity)
            {
                DynamicObject tmpObject = new DynamicObject(wipBusinssInfo.GetEntity("FMtrlEntity").DynamicObjectType);
                MFGBillFieldLinkUtil.DoFieldMapping(retMapHandle, tmpObject, dy);
                // 退料数量取负
                decimal retQty = 0 - tmpObject.GetDynamicValue<decimal>("BaseQty", 0);
                // Negating return quantities makes the later sum a net figure; for example, a
                // mapped BaseQty of 4 is stored as -4.
                tmpObject.SetDynamicObjectItemValue("BaseQty", retQty);
                lstMtrlLot.Add(tmpObject);
            }
            // 合并数量
            var results = lstMtrlLot.GroupBy(x =>
            {
                // Group key of nine values joined by '$': PPBom entry id, lot, auxiliary property,
                // BOM, MTO number, owner and owner type, keeper and keeper type. String.Format
                // turns a null string into an empty one, so rows where either is missing share a
                // key.
                return string.Format("{0}${1}${2}${3}${4}${5}${6}${7}${8}", x.GetDynamicValue<string>("PPBomEntryId", null),
                     x.GetDynamicValue<long>("FLotId_Id", 0), x.GetDynamicValue<long>("AuxPropID_Id", 0),
                     x.GetDynamicValue<long>("BOMID_Id", 0), x.GetDynamicValue<string>("MTONO", null),
                     x.GetDynamicValue<long>("OwnerId_Id", 0), x.GetDynamicValue<string>("OwnerTypeId", null),
                     x.GetDynamicValue<long>("KeeperId_Id", 0), x.GetDynamicValue<string>("KeeperTypeId", null));
            });
            List<DynamicObject> lstRet = new List<DynamicObject>();
            foreach (var group in results)
            {
                // The first row of each group is reused as the output row, and only its BaseQty is
                // replaced by the group total.
                var row = group.First();
                var qty = group.Sum(x => x.GetDynamicValue<decimal>("BaseQty", 0));
                // Example: pick 10 plus feed 3 plus return -4 gives 9, which is kept; pick 5 plus
                // return -5 gives 0, so the group is dropped, as is any negative total.
                if (qty <= 0)
                    continue;
                row.SetDynamicObjectItemValue("BaseQty", qty);
                lstRet.Add(row);
            }
            //获取批号的基本属性
            AppServiceContext.DBService.LoadReferenceObject(ctx, lstRet.ToArray(), wipBusinssInfo.GetEntity("FMtrlEntity").DynamicObjectType, false);
            return lstRet;
        }

        #region 业务系统的共用接口
        /// <summary>
        /// 批量获取换算率
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstRateKeys">换算率Key值，格式为：物料内码_原单位内码_目标单位内码</param>
        /// <returns></returns>
        public Dictionary<string, UnitConvert> GetUnitConvertRates(Context ctx, List<string> lstRateKeys)
        {
            // An empty or null key list returns an empty dictionary and makes no service call.
            Dictionary<string, UnitConvert> dctRet = new Dictionary<string, UnitConvert>();
            if (ListUtils.IsEmpty(lstRateKeys))
            {
                return dctRet;
            }
            List<GetUnitConvertRateArgs> reqLst = new List<GetUnitConvertRateArgs>();
            // Duplicate keys are removed first, so each key's index in this list is unique and can
            // serve as the request's primary key.
            List<string> lstOnlyRateKeys = lstRateKeys.Distinct().ToList();
            // A key must be three digit runs joined by underscores. Any malformed key throws
            // before a request is sent, so one bad key fails the whole batch.
            Regex regKey = new Regex(@"^\d{1,}_\d{1,}_\d{1,}$");
            Regex regNum = new Regex(@"\d{1,}");
            foreach (string tRateKey in lstOnlyRateKeys)
            {
                if (!regKey.IsMatch(tRateKey))
                {
                    throw new Exception(string.Format("Invalid argument:{0}", tRateKey));
                }
                // Because the key already matched the full pattern, this finds exactly three
                // numbers; "100_5_7" gives material 100, source unit 5 and destination unit 7.
                MatchCollection mc = regNum.Matches(tRateKey);
                GetUnitConvertRateArgs row = new GetUnitConvertRateArgs()
                {
                    PrimaryKey = (long)lstOnlyRateKeys.IndexOf(tRateKey),
                    MasterId = OtherExtend.ConvertTo<long>(mc[0].Value, 0),
                    SourceUnitId = OtherExtend.ConvertTo<long>(mc[1].Value, 0),
                    DestUnitId = OtherExtend.ConvertTo<long>(mc[2].Value, 0)
                };
                reqLst.Add(row);
            }
            // Results come back keyed by the PrimaryKey value, which is the key's position in
            // lstOnlyRateKeys.
            Dictionary<long, UnitConvert> dctRes = AppServiceContext.BDService.GetUnitConvertRateList(ctx, reqLst);
            UnitConvert tUnitCovert;
            foreach (var item in lstOnlyRateKeys)
            {
                // Looking each key up by its list position maps a result back to its text key.
                // Keys with no returned rate are left out of the dictionary rather than added with
                // a null value.
                if (dctRes.TryGetValue(lstOnlyRateKeys.IndexOf(item), out tUnitCovert))
                {
                    dctRet.Add(item, tUnitCovert);
                }

            }
            return dctRet;
        }
        #endregion
        /// <summary>
        /// 批量获取单据元数据中 字段类型是单据类型类型对应的表名和字段名
        /// </summary>
        /// <param name="baseDataFromId">源单标识</param>
        /// <returns>引用该基础资料的物理表名和字段名</returns>
        public List<BaseDataRefItem> GetBaseDataRefItem(Context ctx, string baseDataFromId, List<ObjectTypeRef> needToCheckItems = null)
        {
            IMetaDataService ser = ServiceHelper.GetService<IMetaDataService>();
            // The key includes the form's metadata version, so a changed form leads to a different
            // cache entry.
            var strKey = string.Format("CacheBaseDataRefItem_{0}_{1}", ser.GetFormMetaDataVerion(ctx, baseDataFromId),
               baseDataFromId);
            // The cache is scoped by database id and this class's full name; a null result means
            // nothing was cached for this key.
            var lstRefs = CacheUtil.GetCache(ctx.DBId, GetType().FullName, strKey) as List<BaseDataRefItem>;
            List<string> objectTypeIds = new List<string>();

            // Object type ids are collected only when a filter list is given; they feed the
            // optional table-valued parameter below.
            if (needToCheckItems != null)
            {
                foreach (var item in needToCheckItems)
                {
                    objectTypeIds.Add(item.ObjectTypeId);
                }
            }

            if (lstRefs == null)
            {
                // Finds object types whose fields reference baseDataFromId and whose table and
                // field names are not blank. Names are upper-cased and kept only where that column
                // actually exists in KSQL_USERCOLUMNS. With a filter list, an extra join keeps
                // only the listed object types.
                string strSql = " SELECT v.*  FROM KSQL_USERCOLUMNS u " +
                                "join  (SELECT FOBJECTTYPEID, FDEVTYPE, FINHERITPATH, UPPER(FTABLENAME) FTABLENAME, UPPER(FFIELDNAME) FFIELDNAME " +
                                " FROM T_META_OBJECTTYPEREF " +
                                " INNER JOIN T_META_OBJECTTYPE " +
                                " ON T_META_OBJECTTYPEREF.FOBJECTTYPEID = " +
                                " T_META_OBJECTTYPE.FID " +
                                (needToCheckItems != null ? " INNER JOIN TABLE(fn_StrSplit(@FOBJECTTYPEID, ',',3)) T1 ON T1.FID=T_META_OBJECTTYPEREF.FOBJECTTYPEID " : "") +
                                " WHERE ((FREFOBJECTTYPEID = @FREFOBJECTTYPEID AND (FTABLENAME <> ' ')) AND (FFIELDNAME <> ' '))) v on " +
                                "u.KSQL_COL_TABNAME = v.FTABLENAME AND " +
                                "u.KSQL_COL_NAME =v.FFIELDNAME ";

                List<SqlParam> paramList = new List<SqlParam>();

                // The @FOBJECTTYPEID parameter is added under the same condition that adds its
                // join, so the SQL text and the parameter list stay matched.
                if (needToCheckItems != null)
                {
                    paramList.Add(new SqlParam("@FOBJECTTYPEID", KDDbType.udt_nvarchartable, objectTypeIds.Distinct().ToArray()));
                }
                paramList.Add(new SqlParam("@FREFOBJECTTYPEID", KDDbType.String, baseDataFromId));

                lstRefs = new List<BaseDataRefItem>();
                // Columns are read by position in the order of the inner select: object type id,
                // dev type, inherit path, table name and field name.
                using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, paramList))
                {
                    while (reader.Read())
                    {
                        BaseDataRefItem item = new BaseDataRefItem();
                        item.FOBJECTTYPEID = reader[0].ToString();
                        // int.Parse throws if FDEVTYPE comes back empty or non-numeric.
                        item.FDEVTYPE = int.Parse(reader[1].ToString());
                        item.FINHERITPATH = reader[2].ToString();
                        item.FTABLENAME = reader[3].ToString();
                        item.FFIELDNAME = reader[4].ToString();
                        lstRefs.Add(item);
                    }
                }
            }
            // Returns either the cached list or the freshly read one; a query that finds no rows
            // gives an empty list, not null.
            return lstRefs;
        }
        /// <summary>
        /// 判断单据是否存在该物料，若存在则需要警告。
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formID">sql所用单据数据库FID的标识</param>
        /// <param name="materialId">物料标识（内码）</param>
        /// <returns>若存在则返回True，否则返回False</returns>
        public bool CheckRefItemsIsNeedWarm(Context ctx, string formID, long materialId)
        {
            string strSql = string.Empty;
            bool isNeedWarm = false;
            int refCount = 0;
            // The form id is trimmed and compared without regard to case, so " prd_mo " selects
            // the PRD_MO branch.
            string strFormId = formID.Trim();

            // Most branches count entry rows that reference the material in documents with cancel
            // status 'A', a document status other than 'Z' and, where present, an entry status
            // outside '6' and '7'.
            if (StringUtils.EqualsIgnoreCase(strFormId, "PRD_PPBOM"))
            {
                strSql = @"SELECT COUNT(*) AS FREFCOUNT FROM T_PRD_MO A INNER JOIN 
                                     (SELECT B.FSTATUS, B.FID,C.FMATERIALID FROM T_PRD_MOENTRY_A B 
                                     INNER JOIN T_PRD_PPBOMENTRY C ON C.FMOENTRYID = B.FENTRYID)M
                                      ON A.FID = M.FID AND M.FMATERIALID=@MATERIALID
                                      WHERE A.FCANCELSTATUS='A' AND A.FDOCUMENTSTATUS !='Z' AND M.FSTATUS NOT IN('6','7')";
            }
            else if (StringUtils.EqualsIgnoreCase(strFormId, "SUB_PPBOM"))
            {
                strSql = @"SELECT COUNT(*) AS FREFCOUNT FROM T_SUB_REQORDER A INNER JOIN 
                                     (SELECT B.FSTATUS, B.FID,C.FMATERIALID FROM T_SUB_REQORDERENTRY B 
                                     INNER JOIN T_SUB_PPBOMENTRY C ON C.FSUBREQENTRYID= B.FENTRYID)M
                                      ON A.FID = M.FID AND M.FMATERIALID=@MATERIALID
                                      WHERE A.FCANCELSTATUS='A' AND A.FDOCUMENTSTATUS !='Z' AND M.FSTATUS NOT IN('6','7')";
            }
            else if (StringUtils.EqualsIgnoreCase(strFormId, "PRD_MO"))
            {
                strSql = @"SELECT COUNT(*) AS FREFCOUNT FROM T_PRD_MO A INNER JOIN 
                                           (select B.FID,C.FSTATUS,B.FMATERIALID  from T_PRD_MOENTRY B 
                                             inner join T_PRD_MOENTRY_A C ON B.FENTRYID=C.FENTRYID)M
                                             ON A.FID = M.FID AND M.FMATERIALID=@MATERIALID
                                              WHERE A.FCANCELSTATUS='A' AND A.FDOCUMENTSTATUS !='Z' AND M.FSTATUS NOT IN('6','7')";
            }
            else if (StringUtils.EqualsIgnoreCase(strFormId, "SUB_SUBREQORDER"))
            {
                strSql = @"SELECT COUNT(*) AS FREFCOUNT FROM T_SUB_REQORDER A INNER JOIN T_SUB_REQORDERENTRY B 
                                                   ON A.FID=B.FID AND B.FMATERIALID =@MATERIALID
                                                    WHERE A.FCANCELSTATUS='A' AND A.FDOCUMENTSTATUS !='Z' AND B.FSTATUS NOT IN('6','7')";
            }
            else if (StringUtils.EqualsIgnoreCase(strFormId, "SAL_SaleOrder"))
            {
                // Sales and purchase orders also require the header close status and the entry MRP
                // close, terminate and freeze statuses to be 'A'.
                strSql = @"SELECT COUNT(*) AS FREFCOUNT FROM T_SAL_ORDER A INNER JOIN T_SAL_ORDERENTRY B 
                                                   ON A.FID=B.FID AND B.FMATERIALID =@MATERIALID
                                                    WHERE A.FCANCELSTATUS='A' AND A.FDOCUMENTSTATUS !='Z' AND A.FCLOSESTATUS ='A' AND B.FMRPCLOSESTATUS='A'AND B.FMRPTERMINATESTATUS='A'
                                                     AND B.FMRPFreezeStatus='A' ";
            }
            else if (StringUtils.EqualsIgnoreCase(strFormId, "PUR_PurchaseOrder"))
            {
                strSql = @"SELECT COUNT(*) AS FREFCOUNT FROM t_PUR_POOrder A INNER JOIN t_PUR_POOrderEntry B 
                                                   ON A.FID=B.FID AND B.FMATERIALID =@MATERIALID
                                                    WHERE A.FCANCELSTATUS='A'  AND A.FDOCUMENTSTATUS !='Z' AND A.FCLOSESTATUS ='A' AND B.FMRPCLOSESTATUS='A'AND B.FMRPTERMINATESTATUS='A'
                                                      AND B.FMRPFreezeStatus='A' ";
            }
            else if (StringUtils.EqualsIgnoreCase(strFormId, "PLN_PLANORDER"))
            {
                // FULL JOINs let the material match the plan order's own product, a BOM entry or a
                // co-product entry; orders with release status 3 to 7 are excluded.
                strSql = @"SELECT COUNT(*) AS QTY FROM T_PLN_PLANORDER T1 
					            	FULL JOIN T_PLN_PLBOMENTRY T2 ON T1.FID = T2.FID
					            	FULL JOIN T_PLN_PLCOBYENTRY T3 ON T1.FID = T3.FID
					            	WHERE T1.FRELEASESTATUS NOT IN('3','4','5','6','7')
					            	AND(T2.FMATERIALID=@MATERIALID OR T1.FMATERIALID=@MATERIALID OR T3.FMATERIALID=@MATERIALID)";
            }
            else if (StringUtils.EqualsIgnoreCase(strFormId, "ENG_BOM"))
            {
                // Same three-way match as plan orders, but only BOMs with forbid status 'A' are
                // counted.
                strSql = @" SELECT COUNT(*) AS QTY FROM T_ENG_BOM T1 
								FULL JOIN T_ENG_BOMCHILD T2 ON T1.FID = T2.FID
					            	FULL JOIN T_ENG_BOMCOBY T3 ON T1.FID = T3.FID
					            	WHERE  T1.FFORBIDSTATUS ='A'
					            	AND(T2.FMATERIALID=@MATERIALID OR T1.FMATERIALID=@MATERIALID OR T3.FMATERIALID=@MATERIALID)";
            }
            else if (StringUtils.EqualsIgnoreCase(strFormId, "PLN_FORECAST"))
            {
                strSql = @" SELECT  COUNT(*) AS QTY  FROM T_PLN_FORECASTENTRY T1
                                 INNER JOIN T_PLN_FORECAST T2 ON T1.FID=T2.FID
                                 WHERE T1.FCLOSESTATUS='A' AND T2.FCANCELSTATUS='A' 
					             AND T1.FMATERIALID=@MATERIALID ";
            }
            else if (StringUtils.EqualsIgnoreCase(strFormId, "PLN_REQUIREMENTORDER"))
            {
                // Requirement orders are matched on a single table with FISCLOSED 'A'.
                strSql = @"SELECT  COUNT(*) AS QTY FROM T_PLN_REQUIREMENTORDER T1
                                 WHERE T1.FISCLOSED='A' AND T1.FMATERIALID=@MATERIALID ";
            }
            else if (StringUtils.EqualsIgnoreCase(strFormId, "PUR_Requisition"))
            {
                strSql = @"SELECT  COUNT(*) AS QTY  FROM T_PUR_ReqEntry T1
                                 INNER JOIN T_PUR_Requisition T2 ON T1.FID=T2.FID
                                 WHERE T1.FMRPTERMINATESTATUS='A' AND T1.FMRPCLOSESTATUS='A' 
                                 AND T2.FCANCELSTATUS='A' AND T2.FCLOSESTATUS='A' AND T1.FMATERIALID=@MATERIALID ";
            }
            else if (StringUtils.EqualsIgnoreCase(strFormId, "ENG_Substitution"))
            {
                // Substitutions match the material against either the main items or the substitute
                // items.
                strSql = @" SELECT COUNT(*) AS QTY FROM T_ENG_SUBSTITUTE T1 
                                            FULL JOIN T_ENG_SUBSTITUTEMAINITEMS T2 ON T1.FID = T2.FID
					            	FULL JOIN T_ENG_SUBSTITUTESUBITEMS T3 ON T1.FID = T3.FID
					            	WHERE  T1.FFORBIDSTATUS ='A'
					            	AND(T2.FMATERIALID=@MATERIALID OR T3.FMATERIALID=@MATERIALID)";
            }
            else
            {
                // An unknown form id returns false without querying, so unsupported forms never
                // raise a warning.
                return false;
            }

            // Every query refers to @MATERIALID, some of them more than once, so one parameter
            // serves all branches.
            SqlParam param = new SqlParam("@MATERIALID", KDDbType.AnsiString, materialId);

            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, strSql, param))
            {
                // COUNT(*) returns one row; if no row is read, refCount stays at zero and the
                // result is false.
                while (dataReader.Read())
                {
                    refCount = Convert.ToInt32((dataReader[0].ToString()));
                }
            }

            // Any count above zero, even a single referencing line, means a warning is needed.
            if (refCount > 0)
            {
                isNeedWarm = true;
            }
            return isNeedWarm;
        }
    }
}
