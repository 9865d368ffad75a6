/*
 * Reads purchase requisition entries and related organization, supplier and permission data from
 * the database through Kingdee BOS DBUtils calls scoped by the caller's Context, and writes
 * publish flags, quote request ids and imported organization mappings back. The entry-reading
 * methods run one joined query per call and turn each row into a data entry object.
 * Per-organization permissions are looked up through ValidatePermisssion with a cache that lasts
 * only for that call, and results are keyed by entry id so the first row for an id wins.
 * GetAliPriceInfo and GetAliPriceUpdateInfo first collect linked purchase orders through
 * GetRelatedOrders and then attach them to each entry. The update methods fill a two-column
 * DataTable and hand it to BatchUpdate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Kingdee.BOS;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.ALI;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Newtonsoft.Json;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// Has no fields, so each method depends only on its arguments and the Context, and one
    /// instance can serve any number of calls.
    /// </summary>
    public class AliService : IAliService
    {
        #region enrtyID转数据包

        /// <summary>
        /// 根据单据体主键获取相关信息，返回发布数据包
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryIds"></param>
        /// <returns></returns>
        public AliPostDataPackage ConvertEntryIdsToPostData(Context ctx, IEnumerable<string> entryIds)
        {
            // Each name column takes the row for the user's locale and falls back to the locale
            // 2052 row when that translation is missing. The fn_StrSplit table join limits rows to
            // the requested entry ids. Sorting by bill number descending, then entry sequence,
            // decides which row is read first for an entry.
            string strSql = @"select
                           tr.FMATERIALID,
                           (case when ML.FNAME is null then MLC.FNAME else ML.FNAME end) as FMaterialName,
                           (case when ML.FSPECIFICATION is null then MLC.FSPECIFICATION else ML.FSPECIFICATION end) as FSPECIFICATION,
                           m.fnumber as FMaterialNumber,
                           TR.FAuxpropId,
                           TR.FUnitId,
                           (case when UL.FNAME is null then ULC.FNAME else UL.FNAME end) as FUnitName,
                           U.fprecision,
                           TR.FApproveQty,TR.FARRIVALDATE,ts.FPURCHASEORGID,
                           ts.FPURCHASERID,
                           (case when bul.FNAME is null then bulC.FNAME else bul.FNAME end) as FPURCHASERNAME,
                           tp.FTEL,tp.FMOBILE,
                           t.fid,t.fbillno,
                           tr.fentryid,tr.fseq,t.FCANCELSTATUS,
                           t.fdocumentstatus,t.FCLOSESTATUS,TR.FMRPCLOSESTATUS,TR.FMRPTerminateStatus,tr.Fquerypriceid
                    from t_pur_reqentry tr 
                    inner join t_pur_requisition t on t.fid=tr.fid 
                    inner join t_pur_reqentry_S TS ON TS.FENTRYID=TR.FENTRYID
                    inner join T_BD_MATERIAL m on m.FMATERIALID=tr.FMATERIALID
                    left JOIN T_BD_MATERIAL_L ML ON ML.FMATERIALID=tr.FMATERIALID AND ML.FLOCALEID=@LocaleId1
                    left JOIN T_BD_MATERIAL_L MLC ON MLC.FMATERIALID=tr.FMATERIALID AND MLC.FLOCALEID=2052
                    left JOIN T_BD_UNIT_L UL ON UL.FUNITID=TR.FUnitId AND UL.FLOCALEID=@LocaleId2
                    left JOIN T_BD_UNIT_L ULC ON ULC.FUNITID=TR.FUnitId AND ULC.FLOCALEID=2052
                    inner join T_BD_UNIT U on u.funitid=TR.FUnitId
                    left  join V_BD_BUYER_l bul on bul.FID=ts.FPURCHASERID AND bul.FLOCALEID=@LocaleId3
                    left  join V_BD_BUYER_l bulC on bulC.FID=ts.FPURCHASERID AND bulC.FLOCALEID=2052
                    left  join V_BD_BUYER vb on vb.FID=ts.FPURCHASERID
                    left join t_bd_staff TSta on vb.FSTAFFID=TSta.fstaffid
                    left JOIN T_BD_PERSON tp ON TSta.FPERSONID=TP.FPERSONID

                    inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on tr.fentryid=b.fid 
                    order by t.fbillno desc,tr.fseq asc
                    ";
            // The string ids are converted to long before any query runs, so a non-numeric id
            // makes Convert.ToInt64 throw here. Duplicate ids are kept as given.
            long[] entryList = new long[entryIds.Count()];
            int s = 0;
            foreach (string entryId in entryIds)
            {
                entryList[s] = Convert.ToInt64(entryId);
                s++;
            }
            // The same user LCID is bound three times because each locale join uses its own named
            // parameter, while @FID carries the id array as an integer table type.
            List<SqlParam> parameters = new List<SqlParam>(){
                new SqlParam("@LocaleId1", KDDbType.Int16, ctx.UserLocale.LCID),
                new SqlParam("@LocaleId2", KDDbType.Int16, ctx.UserLocale.LCID),
                new SqlParam("@LocaleId3", KDDbType.Int16, ctx.UserLocale.LCID),
                new SqlParam("@FID", KDDbType.udt_inttable,entryList)
            };
            AliPostDataPackage dataPack = new AliPostDataPackage();
            using (IDataReader reder = DBUtils.ExecuteReader(ctx, strSql, parameters))
            {
                // Scoped to this call, so the permission query runs once per distinct purchase
                // org. For example, 50 entries spread over 2 orgs cause 2 checks, not 50.
                Dictionary<long, bool> permissionCache = new Dictionary<long, bool>();
                while (reder.Read())
                {
                    AliPostDataEntry data = new AliPostDataEntry();
                    data.MaterialId = Convert.ToInt64(reder["FMATERIALID"]);
                    data.MaterialNumber = Convert.ToString(reder["FMaterialNumber"]);//FMaterialNumber
                    data.MaterialName = Convert.ToString(reder["FMaterialName"]);//材料名
                    data.MaterialSpec = Convert.ToString(reder["FSPECIFICATION"]);//规格
                    data.UnitId = Convert.ToInt64(reder["FUNITID"]);//单位
                    data.UnitName = Convert.ToString(reder["FUnitName"]);
                    data.Precision = Convert.ToInt32(reder["fprecision"]);//数量精度
                    data.Qty = Convert.ToDecimal(reder["FApproveQty"]);//数量
                    data.ArrivalDate = Convert.ToDateTime(reder["FARRIVALDATE"]);//需求时间
                    data.ContactId = Convert.ToInt64(reder["FPURCHASERID"]);//采购员
                    data.ContactName = Convert.ToString(reder["FPURCHASERNAME"]);//采购员
                    // Convert.ToString turns DBNull into an empty string, so a null or empty desk
                    // phone falls back to the mobile number, which may itself be empty.
                    if (Convert.ToString(reder["FTEL"]).Length > 0)
                    {
                        data.ContactPhone = Convert.ToString(reder["FTEL"]);//采购员电话
                    }
                    else { data.ContactPhone = Convert.ToString(reder["FMOBILE"]); }

                    // The publisher is the current session user, not the purchaser on the
                    // requisition.
                    data.PublishUserId = ctx.UserId;
                    data.PublishUserName = ctx.UserName;


                    data.EntryId = Convert.ToInt64(reder["fentryid"]);//单据体ID
                    data.Seq = Convert.ToInt32(reder["fseq"]);
                    data.SourceBillNumber = Convert.ToString(reder["fbillno"]);//单据编号
                    long orgId = Convert.ToInt64(reder["FPURCHASEORGID"]);//发布者组织
                    data.PurchaseOrgId = orgId;
                    //如果缓存里边没有对应的权限缓存，则查询数据库，查询结果放到权限缓存里边
                    if (!permissionCache.ContainsKey(orgId))
                    {
                        // The result is stored both on this entry and in the cache, so later rows
                        // of the same org reuse it without another query.
                        bool hasPermission = ValidatePermisssion(ctx, ctx.UserId, orgId, "PUR_Requisition", "005056941b47a15711e3b0c60a1841e8");
                        data.HasPermission = hasPermission;
                        permissionCache.Add(orgId, hasPermission);
                    }//如果有，则直接使用缓存
                    else
                    {
                        data.HasPermission = permissionCache[orgId];
                    }

                    // Raw status codes go through the AliConst converters, so the entry holds
                    // converted values rather than the column values.
                    data.CloseStatus = AliConst.ConvertToAorBStatus(reder["FCLOSESTATUS"]);
                    data.CancelStatus = AliConst.ConvertToAorBStatus(reder["FCANCELSTATUS"]);
                    data.DocumentStatus = AliConst.ConvertToDocumentStatus(reder["fdocumentstatus"]);
                    data.EntryCloseStatus = AliConst.ConvertToAorBStatus(reder["FMRPCLOSESTATUS"]);
                    data.EntryTerminateStatus = AliConst.ConvertToAorBStatus(reder["FMRPTerminateStatus"]);
                    // TryParse sets QueryPriceBillId to 0 when the column is null or not numeric,
                    // so a missing link reads as 0 instead of throwing.
                    Int64.TryParse(Convert.ToString(reder["Fquerypriceid"]), out data.QueryPriceBillId);


                    //过滤掉已经存入的数据
                    if (!dataPack.DataEntrys.ContainsKey(data.EntryId))
                    {
                        dataPack.DataEntrys.Add(data.EntryId, data);
                    }

                }

            }
            return dataPack;

        }

        /// <summary>
        /// 更新单据体发布标记
        ///
        /// 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryIds"></param>
        /// <param name="isPublish">true 已发布，false 未发布</param>
        /// <returns></returns>
        public int UpdatePurReqEntryPublishField(Context ctx, IEnumerable<long> entryIds, bool isPublish)
        {
            // Null or empty input returns 0 without touching the database. Count() enumerates the
            // sequence once here and the loop below enumerates it again.
            if (entryIds == null || entryIds.Count() == 0)
            {
                return 0;
            }
            // The flag column stores B for published and A for unpublished, so passing true writes
            // B to every listed entry.
            string hasPublish = isPublish ? "B" : "A";
            //批量更新SQL
            DataTable dt = new DataTable();
            dt.Columns.Add("f1");
            dt.Columns.Add("f2");

            DataRow dr = null;
            foreach (long item in entryIds)
            {
                dr = dt.NewRow();
                dr[0] = hasPublish;
                dr[1] = item;
                dt.Rows.Add(dr);
            }
            // For each DataTable row, BatchUpdate sets FHASPUBLISH from column f1 on the
            // t_pur_reqentry row whose fentryid equals f2. The count returned is whatever
            // BatchUpdate reports.
            BatchSqlParam bsp = new BatchSqlParam("t_pur_reqentry", dt, "");
            bsp.AddSetExpression("f1", KDDbType.String, "FHASPUBLISH");
            bsp.AddWhereExpression("f2", KDDbType.Int64, "fentryid", "");
            return DBUtils.BatchUpdate(ctx, bsp, "");
        }

        /// <summary>
        /// 更新单据体N:N查询报价单号
        /// 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billDatas">key:PurReqEntryId,Value:AliQueryPriceBillId</param>
        /// <returns></returns>
        public void UpdateQueryPriceBillId(Context ctx, Dictionary<long, long> billDatas)
        {
            // Null or empty input writes nothing.
            if (billDatas == null || billDatas.Count() == 0)
            {
                return;
            }

            DataTable dt = new DataTable();
            dt.Columns.Add("f1");
            dt.Columns.Add("f2");

            DataRow dr = null;
            foreach (KeyValuePair<long, long> item in billDatas)
            {
                dr = dt.NewRow();
                // The value goes into the SET column and the key into the WHERE column. For
                // example, the pair {1001: 77} sets fquerypriceid to 77 on entry 1001.
                dr[0] = item.Value;
                dr[1] = item.Key;
                dt.Rows.Add(dr);
            }
            BatchSqlParam bsp = new BatchSqlParam("t_pur_reqentry", dt, "");
            bsp.AddSetExpression("f1", KDDbType.Int64, "fquerypriceid");
            bsp.AddWhereExpression("f2", KDDbType.Int64, "fentryid", "");
            // The number of updated rows is not returned to the caller.
            DBUtils.BatchUpdate(ctx, bsp, "");

        }
        #endregion

        #region 支持自动录入供应商的组织信息

        /// <summary>
        /// 获取满足条件的组织ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public AliOrgDataPackage GetCanImportOrgData(Context ctx)
        {
            // Selects orgs that the user belongs to, whose function list contains 102, and where
            // one of the user's roles has the given permission item with status '0' on
            // Ali_ImportOrg. The left join to t_bd_aliorg sets FHasImport to 1 for orgs already
            // imported and carries their platform org id.
            string strSql = @" select distinct t.forgid,
                            (case when tl.fname is null then tlc.fname else tl.fname end) as fname,
                            t.fnumber,tali.fplatformorgid,
                            (case when tali.forgid is null then 0 else 1 end) as FHasImport 
                            from T_SEC_USER tu
                            inner join T_SEC_USERORG tuo on tuo.fuserid=tu.fuserid
                            inner join T_SEC_USERROLEMAP tur on tur.fentityid=tuo.fentityid
                            inner join T_SEC_FUNCPERMISSION tfc on tfc.froleid=tur.froleid
                            inner join T_SEC_FUNCPERMISSIONENTRY tfce on tfce.fitemid=tfc.fitemid
                            inner join t_org_organizations t on t.forgid=tuo.forgid
                            left join t_org_organizations_l tl on t.forgid=tl.forgid and tl.flocaleid=@LocaleId1
                            left join t_org_organizations_l tlc on t.forgid=tlc.forgid and tlc.flocaleid=2052  
                            left join t_bd_aliorg tali on tali.forgid= t.forgid
                            where t.forgfunctions like '%102%' and tfce.fpermissionstatus='0'  
                            and tfce.fpermissionitemid ='6e44119a58cb4a8e86f6c385e14a17ad' 
                            and tu.fuserid =@userid and tfc.fobjecttypeid='Ali_ImportOrg' ";
            List<SqlParam> parameters = new List<SqlParam>()
            {
                new SqlParam("@LocaleId1", KDDbType.Int16, ctx.UserLocale.LCID),
                new SqlParam("@userid", KDDbType.Int64, ctx.UserId)
            };
            AliOrgDataPackage orgPackage = new AliOrgDataPackage();
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, parameters))
            {
                // Loaded once before the loop, so each row is checked against a list instead of a
                // query. It uses a different permission item from the SQL filter, so a returned
                // org can still get HasImportPermission false.
                List<long> hasImportPermissionIds = GetHasPermissionOrgsByUserId(ctx, ctx.UserId, "Ali_ImportOrg", "005056941b47b63511e3cc5bc716968b");
                while (reader.Read())
                {
                    AliOrgDataEntry entry = new AliOrgDataEntry();
                    entry.Id = Convert.ToInt64(reader["forgid"]);
                    entry.Name = Convert.ToString(reader["fname"]);
                    entry.Number = Convert.ToString(reader["fnumber"]);
                    // Convert.ToString turns the null of an org not yet imported into an empty
                    // string.
                    entry.PlatformOrgId = Convert.ToString(reader["fplatformorgid"]);
                    entry.HasImport = (Convert.ToInt32(reader["FHasImport"]) == 1 ? true : false);
                    if (hasImportPermissionIds.Contains(entry.Id))
                    {
                        entry.HasImportPermission = true;
                    }
                    else
                    {
                        entry.HasImportPermission = false;
                    }
                    // distinct works on whole rows, so an org with several t_bd_aliorg rows can
                    // come back more than once; only the first is kept.
                    if (!orgPackage.DataEntrys.ContainsKey(entry.Id))
                    {
                        orgPackage.DataEntrys.Add(entry.Id, entry);
                    }

                }
            }

            return orgPackage;
        }

        /// <summary>
        /// 保存导入组织数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dic"></param>
        /// <returns></returns>
        public void InsertOrgData(Context ctx, Dictionary<long, string> dic)
        {
            // Null or empty input inserts nothing. Each key is an org id and each value its
            // platform org id, and every row is stamped with the current user id.
            if (dic != null && dic.Count > 0)
            {
                long userId = ctx.UserId;

                DataTable dt = new DataTable("t_bd_aliorg");
                dt.Columns.Add(new DataColumn("FORGID", typeof(long)));
                dt.Columns.Add(new DataColumn("FUSERID", typeof(long)));
                dt.Columns.Add(new DataColumn("FPLATFORMORGID", typeof(string)));
                DataRow dr;
                foreach (KeyValuePair<long, string> item in dic)
                {
                    dr = dt.NewRow();
                    dr["FORGID"] = item.Key;
                    dr["FUSERID"] = userId;
                    dr["FPLATFORMORGID"] = item.Value;
                    dt.Rows.Add(dr);
                }
                // The DataTable column names match the @ parameter names. Nothing here checks for
                // a row that already exists for the same org.
                string strSql = "insert into t_bd_aliorg (FORGID,FUSERID,FPLATFORMORGID) values (@FORGID,@FUSERID,@FPLATFORMORGID)";
                DBUtils.BulkInserts(ctx, strSql, "", dt);


            }
        }
        #endregion

        #region 询价单推拉数据

        /// <summary>
        /// 获取询价的明细信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryIds">单据体ID</param>
        /// <returns>询价的明细数据</returns>
        public AliPriceDataPackage GetAliPriceInfo(Context ctx, IEnumerable<string> entryIds)
        {
            AliPriceDataPackage dataPack = new AliPriceDataPackage();
            //FPLANCONFIRM: 是否计划确认 为了保证可以报价，只有确认的请购单才会有报价
            string strSql = @"select tr.fentryid,tr.Fquerypriceid,TR.FMATERIALID,tr.FPLANCONFIRM,
                            ts.FREQUIREORGID,ts.FRECEIVEORGID,t.FCURRENCYID,ts.FPURCHASEORGID,
                            t.fbillno,t.fid as fBillId,tj.FORDERQTY,tj.FORDERJOINQTY,t.FBillTypeId
                            from t_pur_reqentry tr 
                            inner join t_pur_requisition t on tr.fid=t.fid
                            inner join t_pur_reqentry_s ts on tr.fentryid=ts.fentryid
                            inner join t_pur_reqentry_r tj on tr.fentryid=tj.fentryid
                            inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on tr.fentryid=b.fid ";
            // The ids are passed as given, with no numeric conversion.
            string[] selectEntryIds = entryIds.ToArray();

            SqlParam param = new SqlParam("@FID", DbType.String, selectEntryIds);
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, param, System.Data.CommandType.Text))
            {
                // Two caches, one for the requisition permission and one for purchase order
                // generation. Each is filled the first time an org is seen in this call.
                Dictionary<long, bool> aliValidatePermissionCache = new Dictionary<long, bool>();
                Dictionary<long, bool> aliOrderValidatePermissionCache = new Dictionary<long, bool>();
                //相关采购订单缓存
                Dictionary<long, List<string>> relatedBillNos = new Dictionary<long, List<string>>();
                Dictionary<long, List<long>> relatedBillIds = new Dictionary<long, List<long>>();
                // Linked purchase orders for all requested entries are loaded in one query before
                // the rows are read, while the outer reader is still open.
                GetRelatedOrders(ctx, entryIds, ref relatedBillNos, ref relatedBillIds);
                while (reader.Read())
                {
                    AliPriceDataEntry data = new AliPriceDataEntry();
                    long entryId = Convert.ToInt64(reader["fentryid"]);
                    data.PurReqEntryId = entryId;

                    // Convert.ToInt64 is called directly here, so a null Fquerypriceid throws
                    // instead of reading as 0.
                    data.QueryPriceBillId = Convert.ToInt64(reader["Fquerypriceid"]);
                    data.MaterialId = Convert.ToInt64(reader["FMATERIALID"]);
                    data.CurrencyId = Convert.ToInt64(reader["FCURRENCYID"]);
                    data.ReceiveOrgId = Convert.ToInt64(reader["FRECEIVEORGID"]);
                    data.RequireOrgId = Convert.ToInt64(reader["FREQUIREORGID"]);
                    // Convert.ToChar throws unless the column holds exactly one character.
                    data.PlanConfirm = Convert.ToChar(reader["FPLANCONFIRM"]);
                    data.PurReqBillId = Convert.ToInt64(reader["fBillId"]);
                    data.PurReqBillNo = Convert.ToString(reader["fbillno"]);
                    // If these columns are decimal, Convert.ToInt64 rounds to the nearest whole
                    // number with ties to even. For example, 2.5 becomes 2 and 3.5 becomes 4.
                    data.OrderQty = Convert.ToInt64(reader["FORDERQTY"]);
                    data.OrderJoinQty = Convert.ToInt64(reader["FORDERJOINQTY"]);
                    data.BillTypeId = Convert.ToString(reader["FBillTypeId"]);//请购单单据类型

                    long orgId = Convert.ToInt64(reader["FPURCHASEORGID"]);
                    data.PurchaseOrgId = orgId;
                    //如果缓存里边没有对应的权限缓存，则查询数据库，查询结果放到权限缓存里边
                    if (!aliValidatePermissionCache.ContainsKey(orgId))
                    {
                        bool hasPermission = ValidatePermisssion(ctx, ctx.UserId, orgId, "PUR_Requisition", "005056941b479be511e3b3c72de73ec9");
                        data.HasPermission = hasPermission;
                        aliValidatePermissionCache.Add(orgId, hasPermission);
                    }//如果有，则直接使用缓存
                    else
                    {
                        data.HasPermission = aliValidatePermissionCache[orgId];
                    }
                    //采购订单的权限
                    if (!aliOrderValidatePermissionCache.ContainsKey(orgId))
                    {
                        // Order generation permission is checked on the purchase order object for
                        // the same purchase org.
                        bool hasPermission = ValidatePermisssion(ctx, ctx.UserId, orgId, "PUR_PurchaseOrder", "fce8b1aca2144beeb3c6655eaf78bc34");
                        data.HasGenerateOrderPermission = hasPermission;
                        aliOrderValidatePermissionCache.Add(orgId, hasPermission);
                    }//如果有，则直接使用缓存
                    else
                    {
                        data.HasGenerateOrderPermission = aliOrderValidatePermissionCache[orgId];
                    }
                    //相关订单
                    if (relatedBillNos.ContainsKey(entryId))
                    {
                        data.PurchaseOrderBillNos = relatedBillNos[entryId];
                        data.PurchaseOrderIds = relatedBillIds[entryId];
                    }

                    if (!dataPack.DataEntrys.ContainsKey(entryId))
                    {
                        dataPack.DataEntrys.Add(entryId, data);
                    }
                }
            }
            return dataPack;
        }
        /// <summary>
        /// Maps each requisition entry id to the purchase orders built from it, using link rows
        /// whose source table is T_PUR_ReqEntry. Because entry id, bill number and bill id are
        /// selected as distinct, an order with several lines from one entry is listed once. Both
        /// dictionaries are filled in step, so position i in the number list matches position i in
        /// the id list.
        /// </summary>
        private void GetRelatedOrders(Context ctx, IEnumerable<string> entryIds, ref Dictionary<long, List<string>> relatedBillNos, ref Dictionary<long, List<long>> relatedBillIds)
        {
            string strSql = @"SELECT distinct TI.FSID,TP.FBILLNO,tp.fid 
                            FROM t_pur_poorderentry_lk TI
                            INNER JOIN T_PUR_POORDERENTRY TR ON TR.FENTRYID=TI.FENTRYID
                            INNER JOIN T_PUR_POORDER TP  ON TP.FID= TR.FID
                            inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on TI.FSID=b.fid 
                            where TI.FSTABLENAME='T_PUR_ReqEntry' ";
            string[] selectEntryIds = entryIds.ToArray();

            SqlParam param = new SqlParam("@FID", DbType.String, selectEntryIds);
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, param, System.Data.CommandType.Text))
            {
                while (reader.Read())
                {
                    long entryId = Convert.ToInt64(reader["FSID"]);
                    string billNo = Convert.ToString(reader["FBILLNO"]);
                    long billId = Convert.ToInt64(reader["fid"]);
                    AddDicListItem<long, string>(relatedBillNos, entryId, billNo);
                    AddDicListItem<long, long>(relatedBillIds, entryId, billId);
                }
            }
        }

        /// <summary>
        /// Appends the value to the list under the key and creates the list on first use. Duplicate
        /// values are kept.
        /// </summary>
        private void AddDicListItem<TKey, TValue>(Dictionary<TKey, List<TValue>> dic, TKey key, TValue value)
        {
            if (!dic.ContainsKey(key))
            {
                List<TValue> list = new List<TValue>();
                list.Add(value);
                dic.Add(key, list);
            }
            else
            {
                dic[key].Add(value);
            }
        }
        /// <summary>
        /// 获取询价明细中需要修改的信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryIds">单据体id</param>
        /// <returns>询价的修改数据包</returns>
        public AliPriceUpdateDataPackage GetAliPriceUpdateInfo(Context ctx, IEnumerable<string> entryIds)
        {
            AliPriceUpdateDataPackage dataPack = new AliPriceUpdateDataPackage();
            // Reads only the joined order quantity and the linked orders, for entry fields that
            // can change after the first pull.
            string strSql = @"select tr.fentryid,tj.FORDERJOINQTY
                            from t_pur_reqentry tr 
                            inner join t_pur_reqentry_r tj on tr.fentryid=tj.fentryid
                            inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on tr.fentryid=b.fid ";
            string[] selectEntryIds = entryIds.ToArray();

            SqlParam param = new SqlParam("@FID", DbType.String, selectEntryIds);
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, param, System.Data.CommandType.Text))
            {
                Dictionary<long, List<string>> relatedBillNos = new Dictionary<long, List<string>>();
                Dictionary<long, List<long>> relatedBillIds = new Dictionary<long, List<long>>();
                GetRelatedOrders(ctx, entryIds, ref relatedBillNos, ref relatedBillIds);
                while (reader.Read())
                {
                    AliPriceUpdataDataEntry data = new AliPriceUpdataDataEntry();
                    long entryId = Convert.ToInt64(reader["fentryid"]);
                    data.PurReqEntryId = entryId;
                    // If the column is decimal, this rounds the same way as in GetAliPriceInfo.
                    data.OrderJoinQty = Convert.ToInt64(reader["FORDERJOINQTY"]);

                    if (relatedBillNos.ContainsKey(entryId))
                    {
                        data.PurchaseOrderBillNos = relatedBillNos[entryId];
                        data.PurchaseOrderIds = relatedBillIds[entryId];
                    }

                    // Repeated input ids produce repeated rows; only the first row per entry is
                    // kept.
                    if (!dataPack.DataEntrys.ContainsKey(entryId))
                    {
                        dataPack.DataEntrys.Add(entryId, data);
                    }
                }
            }
            return dataPack;
        }

        /// <summary>
        /// 获取已经存在的供应商信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="supplierNameAndOrgIdPair">供应商和组织的KEY</param>
        /// <returns>可以使用的供应商的ID</returns>
        public Dictionary<string, long> GetExistSuppliersInfo(Context ctx, List<string> supplierNameAndOrgIdPair)
        {
            Dictionary<string, long> result = new Dictionary<string, long>();
            // Each item must be "supplierName,orgId". Only the first two comma-separated parts are
            // used, so an item without a comma throws, and a name that contains a comma is split
            // at it.
            if (supplierNameAndOrgIdPair != null && supplierNameAndOrgIdPair.Count > 0)
            {

                DataTable dt = new DataTable();
                dt.Columns.Add("f1");
                dt.Columns.Add("f2");
                foreach (string pair in supplierNameAndOrgIdPair)
                {
                    var temp = pair.Split(',');
                    string supplierName = temp[0];
                    string org = temp[1];
                    DataRow dr = dt.NewRow();
                    dr[0] = supplierName;
                    dr[1] = org;
                    dt.Rows.Add(dr);
                }
                // For each DataTable row, the batch query matches t_bd_supplier_l.fname to f1 and
                // t_bd_supplier.fuseorgid to f2, joining the two tables on supplier id. Only
                // suppliers with document status C are returned.
                BatchSqlParam bsp = new BatchSqlParam("t_bd_supplier_l", dt, "");
                bsp.TableAliases = "t1";
                bsp.AddWhereExpression("f1", KDDbType.String, "fname", "t1");
                bsp.AddWhereExpression("f2", KDDbType.Int64, "fuseorgid", "t2");
                bsp.AddJoinExpression(@"inner join t_bd_supplier t2 on t1.fsupplierid = t2.fsupplierid");

                // The selected columns are read by position below: index 0 is the name and index 1
                // is the supplier id.
                using (IDataReader reader = DBUtils.ExecuteReader(ctx, bsp, "t1.fname,t1.fsupplierid", " t2.fdocumentstatus='C' "))
                {
                    while (reader.Read())
                    {
                        string supplierName = Convert.ToString(reader[0]);
                        // The result is keyed by name only. If the same name exists in two
                        // requested orgs, the first id returned wins and the org is not part of
                        // the key.
                        if (!result.ContainsKey(supplierName))
                        {
                            result.Add(supplierName, Convert.ToInt64(reader[1]));
                        }
                    }
                }
            }
            return result;
        }
        #endregion

        #region 权限以及其他查询
        //是否有采购特性
        public bool HasPurchaseFun(Context ctx, long orgId)
        {
            string strSql = "select forgfunctions from t_org_organizations where forgid=@orgId";
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@orgId", KDDbType.Int64, orgId));
            string funs = DBUtils.ExecuteScalar<string>(ctx, strSql, string.Empty, parameters.ToArray());
            // ExecuteScalar returns the empty-string default when the org row is missing, which
            // gives false. The check is a plain substring test on the stored function list.
            if (funs != null && funs.Length > 0 && funs.Contains("102"))
            {
                return true;
            }
            return false;
        }
        //校验用户对特定组织有没有特定的类型权限
        public bool ValidatePermisssion(Context ctx, long userId, long orgId, string objectTypeId, string permissionItemId)
        {
            // Counts the role permission entries that link this user and org to the permission
            // item on the object type with status '0'. Any count above zero means the permission
            // is granted, and a user with no row for the org gets 0 and therefore false.
            string strSql = @"select   count(1)
                            from T_SEC_USERORG tuo
                            inner join T_SEC_USERROLEMAP tur on tur.fentityid=tuo.fentityid
                            inner join T_SEC_FUNCPERMISSION tfc on tfc.froleid=tur.froleid
                            inner join T_SEC_FUNCPERMISSIONENTRY tfce on tfce.fitemid=tfc.fitemid
                            where tfce.fpermissionstatus='0' 
                            and tuo.fuserid =@userId
                            and tuo.forgid =@orgId
                            and tfce.fpermissionitemid =@permissionItemId
                            and tfc.fobjecttypeid=@objectTypeId";
            List<SqlParam> parameters = new List<SqlParam>(){
                new SqlParam("@userId", KDDbType.Int64, userId),
                new SqlParam("@orgId", KDDbType.Int64, orgId),
                new SqlParam("@permissionItemId", KDDbType.String, permissionItemId),
                new SqlParam("@objectTypeId", KDDbType.String, objectTypeId)
            };

            // 0 is the default when the scalar comes back empty, which gives false.
            int countResult = DBUtils.ExecuteScalar<int>(ctx, strSql, 0, parameters.ToArray());
            if (countResult > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取当前用户有指定权限的组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="objectTypeId"></param>
        /// <param name="permissionItemId"></param>
        /// <returns></returns>
        public List<long> GetHasPermissionOrgsByUserId(Context ctx, long userId, string objectTypeId, string permissionItemId)
        {
            // Uses the same joins as ValidatePermisssion but without the org filter, and distinct
            // returns each org id once.
            string strSql = @"select distinct tuo.forgid
                            from T_SEC_USERORG tuo
                            inner join T_SEC_USERROLEMAP tur on tur.fentityid=tuo.fentityid
                            inner join T_SEC_FUNCPERMISSION tfc on tfc.froleid=tur.froleid
                            inner join T_SEC_FUNCPERMISSIONENTRY tfce on tfce.fitemid=tfc.fitemid
                            where tfce.fpermissionstatus='0' 
                            and tuo.fuserid =@userId
                            and tfce.fpermissionitemid =@permissionItemId
                            and tfc.fobjecttypeid=@objectTypeId";
            List<long> result = new List<long>();

            List<SqlParam> parameters = new List<SqlParam>(){
                new SqlParam("@userId", KDDbType.Int64, userId),
                new SqlParam("@permissionItemId", KDDbType.String, permissionItemId),
                new SqlParam("@objectTypeId", KDDbType.String, objectTypeId)
            };
            IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, parameters);
            // The using block disposes the reader even if a conversion inside the loop throws.
            using (reader)
            {
                while (reader.Read())
                {
                    result.Add(Convert.ToInt64(reader["forgid"]));
                }
            }
            return result;
        }
        public string GetPurchasePlatformOrgId(Context ctx, long cloudOrgId)
        {
            // Reads the platform org id saved by InsertOrgData and returns an empty string when
            // the org has no row. If several rows exist, the scalar takes the first.
            string strSql = "select t.fplatformorgid from t_bd_aliorg t where t.forgid=@orgId";
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@orgId", KDDbType.Int64, cloudOrgId));
            return DBUtils.ExecuteScalar<string>(ctx, strSql, string.Empty, parameters.ToArray());
        }

        public Dictionary<long, string> GetOrgNames(Context ctx, List<long> ids)
        {
            Dictionary<long, string> orgNames = new Dictionary<long, string>();
            if (ids != null && ids.Count > 0)
            {
                // Only the user's locale is queried, with no locale 2052 fallback, so an org
                // without a name in that locale is left out of the result.
                string strSql = @"select distinct tm.forgid,tm.fname from t_org_organizations_l tm 
                             inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on tm.forgid=b.fid 
                             where tm.flocaleid=@localeId";
                List<SqlParam> parameters = new List<SqlParam>();
                // Unlike the price queries, the ids here are bound as an integer table type.
                parameters.Add(new SqlParam("@FID", KDDbType.udt_inttable, ids.ToArray()));
                parameters.Add(new SqlParam("@localeId", KDDbType.Int32, ctx.UserLocale.LCID));
                using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, parameters))
                {
                    while (reader.Read())
                    {
                        long orgId = Convert.ToInt64(reader["forgid"]);
                        if (!orgNames.ContainsKey(orgId))
                        {
                            orgNames.Add(orgId, Convert.ToString(reader["fname"]));
                        }
                    }
                }
            }
            return orgNames;
        }
        #endregion
    }
}
