/*
 * Reads purchase price-list and discount-list entries, collects price rows for a set of materials
 * in one purchase organization, and copies a list's id onto supplier business records. The two
 * Package readers each have an overload taking a date and one that fetches the server time from
 * ITimeService and delegates. GetPurchasePriceList does all its work in one session temp table: it
 * creates the table, fills it, converts prices to base units, selects the lowest-sequence row per
 * list and material, and drops the table. The two Update methods follow the same steps: load the
 * given lists, keep the qualifying supplier/list pairs in a DataTable, find that supplier's record
 * in each organization the list is issued to, and batch-update T_BD_SUPPLIERBUSINESS. The
 * remaining queries pass id sets as one @FID parameter that fn_StrSplit expands.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.App;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.SCM.Core.PUR;
using IxbeNo.BD.Contracts;
using IxbeNo.SCM.Contracts;
using IxbeNo.Core.BD;

namespace IxbeNo.SCM.App.Core
{
    public partial class PurchaseService : IPurchaseService
    {
        #region 价目表
        /// <summary>
        /// Returns the enabled entries of one price list that are valid at dateTime. The lower
        /// bound is inclusive and the upper bound is strict: with dateTime at noon on a given day,
        /// an entry effective from that noon is kept, but an entry expiring exactly at that noon is
        /// dropped. An unknown list id gives a package with no entries.
        /// </summary>
        public PriceListPackage GetPriceListPackage(Context ctx, Int64 pristListId, DateTime dateTime)
        {
            PriceListPackage pricelistpackage = new PriceListPackage();
            // The same dateTime is bound to both date parameters. Only rows with FDISABLESTATUS
            // 'B' are read.
            string sql = @"select tr.FMaterialId,tr.FAUXPROPID,tr.FUNITID,
                                                tr.FPRICE,tr.FTAXPRICE,tr.FTAXRATE,tr.FPRICECOEFFICIENT,
                                                tr.fdownprice,tr.fupprice
                                        from t_pur_pricelistentry tr
                                        where tr.fid=@fid and @FEFFECTIVEDATE>=tr.FEFFECTIVEDATE and @FEXPIRYDATE<tr.FEXPIRYDATE
                                        and tr.FDISABLESTATUS='B' ";
            List<SqlParam> paras = new List<SqlParam>();
            paras.Add(new SqlParam("@fid", KDDbType.Int64, pristListId));
            paras.Add(new SqlParam("@FEFFECTIVEDATE", KDDbType.DateTime, dateTime));
            paras.Add(new SqlParam("@FEXPIRYDATE", KDDbType.DateTime, dateTime));
            // The using block closes the reader even if a conversion throws. A NULL in any mapped
            // column would make Convert throw, because Convert.ToInt64 and Convert.ToDecimal do
            // not accept DBNull.
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, sql, paras))
            {
                while (dr.Read())
                {
                    PriceListEntry PriceListEntry = new PriceListEntry();
                    PriceListEntry.MaterialId = Convert.ToInt64(dr["FMaterialId"]);
                    PriceListEntry.AuxProId = Convert.ToInt64(dr["FAUXPROPID"]);
                    PriceListEntry.UnitId = Convert.ToInt64(dr["FUNITID"]);
                    PriceListEntry.Price = Convert.ToDecimal(dr["FPRICE"]);
                    PriceListEntry.TaxPrice = Convert.ToDecimal(dr["FTAXPRICE"]);
                    PriceListEntry.Tax = Convert.ToDecimal(dr["FTAXRATE"]);
                    PriceListEntry.Coefficient = Convert.ToDecimal(dr["FPRICECOEFFICIENT"]);
                    PriceListEntry.UpPrice = Convert.ToDecimal(dr["fupprice"]);
                    PriceListEntry.DownPrice = Convert.ToDecimal(dr["fdownprice"]);
                    pricelistpackage.DataEntrys.Add(PriceListEntry);
                }
            }
            return pricelistpackage;
        }

        /// <summary>
        /// Uses the system time that ITimeService reports for ctx, not the local machine clock,
        /// then applies the same validity filter as the dated overload.
        /// </summary>
        public PriceListPackage GetPriceListPackage(Context ctx, Int64 pristListId)
        {
            DateTime dt = Kingdee.BOS.App.ServiceHelper.GetService<Kingdee.BOS.Contracts.ITimeService>().GetSystemDateTime(ctx);
            return GetPriceListPackage(ctx, pristListId, dt);
        }
        #endregion

        #region 折扣表
        /// <summary>
        /// Returns the enabled entries of one discount list that are valid at dateTime. Unlike the
        /// price-list reader, the expiry bound here is inclusive, so an entry expiring exactly at
        /// dateTime is still returned.
        /// </summary>
        public DiscountListPackage GetDiscountListPackage(Context ctx, Int64 discountListId, DateTime dateTime)
        {
            DiscountListPackage discountlistpackage = new DiscountListPackage();
            string sql = string.Format(@"select tr.FMaterialId,tr.FAUXPROPID,tr.FUNITID,
                                                TR.FDISCOUNTACCORDING,TR.FFROMQTY,TR.FTOQTY,TR.FCOMPUTEMODE,
                                                TR.FDISCOUNTRATE,TR.FDISCOUNT,TR.FDISCOUNTDIRECTION
                                        from T_PUR_DISCOUNTLISTENTRY tr
                                        where tr.fid=@fid and @dateTimeStr_One>=tr.FEFFECTIVEDATE and @dateTimeStr_Two<=tr.FEXPIRYDATE
                                        and tr.FDISABLESTATUS='B' ");

            // Both date parameters carry the same value. They only differ in which bound of the
            // entry's validity window they are compared against.
            List<SqlParam> paras = new List<SqlParam>();
            paras.Add(new SqlParam("@fid", KDDbType.Int64, discountListId));
            paras.Add(new SqlParam("@dateTimeStr_One", KDDbType.DateTime, dateTime));
            paras.Add(new SqlParam("@dateTimeStr_Two", KDDbType.DateTime, dateTime));
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, sql, paras))
            {
                while (dr.Read())
                {
                    DiscountListEntry discountlistentry = new DiscountListEntry();
                    discountlistentry.MaterialId = Convert.ToInt64(dr["FMaterialId"]);
                    discountlistentry.AuxProId = Convert.ToInt64(dr["FAUXPROPID"]);
                    discountlistentry.UnitId = Convert.ToInt64(dr["FUNITID"]);
                    discountlistentry.DiscountAmount = Convert.ToDecimal(dr["FDISCOUNT"]);
                    discountlistentry.DiscountRate = Convert.ToDecimal(dr["FDISCOUNTRATE"]);
                    discountlistentry.LimitFrom = Convert.ToDecimal(dr["FFROMQTY"]);
                    discountlistentry.LimitTo = Convert.ToDecimal(dr["FTOQTY"]);
                    // FDISCOUNTACCORDING 'A' maps to Account, and every other value maps to Goods.
                    // This includes NULL, because Convert.ToString turns DBNull into an empty
                    // string.
                    discountlistentry.DiscountBasis = Convert.ToString(dr["FDISCOUNTACCORDING"]) == "A" ? DiscountBasis.Account : DiscountBasis.Goods;
                    // FCOMPUTEMODE follows the same rule: 'A' gives ByAmount, and anything else
                    // gives ByQty.
                    discountlistentry.DiscountCountType = Convert.ToString(dr["FCOMPUTEMODE"]) == "A" ? DiscountCountType.ByAmount : DiscountCountType.ByQty;
                    // Every value other than "1", not only "2", gives NegativeRate.
                    discountlistentry.DiscountDirection = Convert.ToString(dr["FDISCOUNTDIRECTION"]) == "1" ? DiscountDirection.PositiveRate : DiscountDirection.NegativeRate;//折扣方向,（=1正向折扣率，=2反向折扣率
                    discountlistpackage.DataEntrys.Add(discountlistentry);
                }
            }
            return discountlistpackage;
        }

        /// <summary>
        /// Takes its date from ITimeService for ctx, in the same way as the price-list overload.
        /// </summary>
        public DiscountListPackage GetDiscountListPackage(Context ctx, Int64 discountListId)
        {
            DateTime dt = Kingdee.BOS.App.ServiceHelper.GetService<Kingdee.BOS.Contracts.ITimeService>().GetSystemDateTime(ctx);
            return GetDiscountListPackage(ctx, discountListId, dt);
        }

        #endregion

        #region 获取价目表服务
        /// <summary>
        /// For each requested material, returns price rows from lists that purchaseOrgId created or
        /// that were issued to it. Quantities and prices are restated in the material's base unit,
        /// and only the lowest-FSEQ row per list and material is kept. An empty material list
        /// matches nothing, so the result is empty.
        /// </summary>
        public DynamicObjectCollection GetPurchasePriceList(Context ctx, List<long> lstMaterialIds, long purchaseOrgId)
        {
            // The session temp table is created and dropped inside this scope.
            using (new SessionScope())
            {
                // Column definition for the session temp table. FGUID is the row key used by the
                // index and by the unit-conversion update. FBASEQTY, FBASEPRICE and FPURCHASEPRICE
                // are inserted as 0 and filled later.
                string strSQL = @" ( FGUID   VARCHAR (36),
                                FSUPPLIERID   INT ,                   
                                FMATERIALID  INT,
                                FUNITID INT ,          
                                FPURCHASEUNITID INT ,		    
                                FBASEUNITID INT ,		    
                                FBASEQTY  DECIMAL(23,10),	    
                                FTOQTY DECIMAL(23,10),   
                                FPRICE DECIMAL(23,10),	            
                                FBASEPRICE DECIMAL(23,10),    
                                FPURCHASEPRICE DECIMAL(23,10),
                                FEFFECTIVEDATE DATETIME NULL ,  
                                FEXPIRYDATE DATETIME NULL , 
                                FPURURNOM DECIMAL(23,10) ,   
                                FPURURNUM DECIMAL(23,10) ,
                                FID INT, 
                                FNUMBER NVARCHAR(60),
                                FCREATEDATE DATETIME,   
                                FSEQ INT     
                            )";

                // Returns the real temp table name, which every later statement formats in place
                // of the template name.
                string strSQLTemplate = DBUtils.CreateSessionTemplateTable(ctx, "TM_PUR_GETPURPRICELIST", strSQL);
                // The first branch takes entries of lists created by the organization and matches
                // each entry's material id directly. The second branch takes lists issued to the
                // organization. It maps each entry's material through FMASTERID to the material
                // record used in the issuing organization, and maps the supplier the same way.
                // When no supplier exists in that organization, the LEFT JOIN and ISNULL give 0.
                // Both branches keep only rows matching the same status values. The material count
                // only feeds the cardinality hints.
                strSQL = string.Format(@"INSERT INTO {0}
                                    SELECT NEWID() AS FGUID,
                                       T1.FSUPPLIERID,
                                       T0.FMATERIALID,
                                       T0.FUNITID,
                                       T3.FPURCHASEUNITID,
                                       T2.FBASEUNITID ,
                                       0 AS FBASEQTY,
                                       T0.FTOQTY,
                                       T0.FPRICE, 
                                       0 AS FBASEPRICE,
                                       0 AS FPURCHASEPRICE,
                                       T0.FEFFECTIVEDATE ,
                                       T0.FEXPIRYDATE,
                                       T3.FPURURNOM,
                                       T3.FPURURNUM,
                                       T1.FID,
                                       T1.FNUMBER,
                                       T1.FCREATEDATE,
                                       T0.FSEQ
                                       FROM T_PUR_PRICELISTENTRY T0
                                       INNER JOIN T_PUR_PRICELIST T1 ON T0.FID=T1.FID
                                       INNER JOIN t_BD_MaterialBase T2 ON T2.FMATERIALID=T0.FMATERIALID
                                       INNER JOIN T_BD_MATERIALPURCHASE T3 ON T3.FMATERIALID=T0.FMATERIALID
                                       INNER JOIN  (select /*+ cardinality(tmp {2})*/fid from TABLE(fn_StrSplit(@FID, ',', 1)) tmp ) T4 ON T0.FMATERIALID = T4.FID
                                       WHERE FCreateOrgId = {1} 
                                         AND T1.FDOCUMENTSTATUS='C' AND T1.FFORBIDSTATUS='A' AND T0.FDISABLESTATUS='B' 
                                       UNION ALL
                                       SELECT NEWID() AS FGUID,
                                       FSUPPLIERID = ISNULL(T5.FSUPPLIERID,0),
                                       TT1.FMATERIALID,
                                       T0.FUNITID,
                                       T3.FPURCHASEUNITID,
                                       T2.FBASEUNITID ,
                                       0 AS FBASEQTY,
                                       T0.FTOQTY,
                                       T0.FPRICE, 
                                       0 AS FBASEPRICE,
                                       0 AS FPURCHASEPRICE,
                                       T0.FEFFECTIVEDATE ,
                                       T0.FEXPIRYDATE,
                                       T3.FPURURNOM,
                                       T3.FPURURNUM,
                                       T1.FID,
                                       T1.FNUMBER,
                                       T1.FCREATEDATE,
                                       T0.FSEQ
                                       FROM T_PUR_PRICELIST_ISSUE TT0
                                       INNER JOIN T_PUR_PRICELIST T1 ON T1.FID = TT0.FID
                                       INNER JOIN T_PUR_PRICELISTENTRY T0 ON T0.FID = T1.FID
                                       INNER JOIN T_BD_MATERIAL TT1 ON TT1.FMASTERID = T0.FMATERIALID AND TT1.FUSEORGID = TT0.FISSUEORGID
                                       INNER JOIN t_BD_MaterialBase T2 ON T2.FMATERIALID = TT1.FMATERIALID
                                       INNER JOIN T_BD_MATERIALPURCHASE T3 ON T3.FMATERIALID = TT1.FMATERIALID
                                       INNER JOIN  (select /*+ cardinality(tmp1 {2})*/fid from TABLE(fn_StrSplit(@FID, ',', 1)) tmp1 ) T4 ON TT1.FMATERIALID = T4.FID
                                       Left JOIN T_BD_SUPPLIER T5 ON T5.FMASTERID = T1.FSUPPLIERID AND T5.FUSEORGID = TT0.FISSUEORGID
                                       WHERE TT0.FISSUEORGID = {1} 
                                         AND T1.FDOCUMENTSTATUS='C' AND T1.FFORBIDSTATUS='A' AND T0.FDISABLESTATUS='B' 
                                          ",
                                          strSQLTemplate, purchaseOrgId, lstMaterialIds.Count);
                // One parameter serves both fn_StrSplit calls, because both branches name @FID.
                SqlParam param = new SqlParam("@FID", DbType.String, lstMaterialIds.ToArray());
                DBUtils.Execute(ctx, strSQL, param);


                // 2、获取特定物料数据表的行数
                long num_lstMaterial = DBUtils.ExecuteScalar<long>(ctx, string.Format("SELECT COUNT(1) FROM {0}", strSQLTemplate), 0);

                // 3、创建临时表的索引
                string strIdx = Guid.NewGuid().ToString().Replace("-", "");
                // The GUID without dashes has 32 hex characters. Keeping 25 and adding the prefix
                // "IDX_" gives a 29-character index name that is new on each call.
                strIdx = string.Format("IDX_{0}", strIdx.Substring(0, 25));
                // The index is on FGUID because the correlated subquery in the following UPDATE
                // matches rows on that column.
                strSQL = string.Format("CREATE INDEX {0} ON {1} ({2})", strIdx, strSQLTemplate, "FGUID");
                DBUtils.CreateSessionTemplateTableIndex(ctx, strSQL);

                // 4、对每个物料的价目数据，按照价目表单位与基本单位的换算关系计算基本单位数量和单价
                IUnitConvertService unitConvertService = ServiceHelper.GetService<IUnitConvertService>();
                // Divides the to-quantity by, and multiplies the price by, the unit conversion rate to
                // give base-unit values. A rate of 0 yields 0 instead of a division error. Example:
                // FTOQTY 100 and FPRICE 12 with RATE 4 give FBASEQTY 25 and FBASEPRICE 48.
                strSQL = @"UPDATE {0} AS IT SET(FBASEQTY,FBASEPRICE)=(SELECT (CASE WHEN IT1.RATE=0 THEN 0 ELSE IT.FTOQTY/IT1.RATE END),(CASE WHEN IT1.RATE=0 THEN 0 ELSE IT.FPRICE*IT1.RATE END) FROM ({1}) AS IT1 WHERE IT.FGuid=IT1.FGuid)";
                // Whatever SQL GetUnitConvertSql returns has to expose FGuid and RATE columns,
                // since the UPDATE reads IT1.FGuid and IT1.RATE. It is built over this same temp
                // table, with FBASEUNITID as the source unit and FUNITID as the target unit per
                // material.
                strSQL = string.Format(strSQL, strSQLTemplate, unitConvertService.GetUnitConvertSql(new IxbeNo.Core.BD.UnitConvertParam(true)
                {
                    TableName = strSQLTemplate,
                    TableNameAlias = "T1",
                    SrcUnitFieldName = "FBASEUNITID",
                    DstUntiFieldName = "FUNITID",
                    MaterialFieldName = "FMATERIALID",
                    TablePrimaryKey = "FGuid"
                }));

                // This must run before the final SELECT, which reads FBASEQTY and FBASEPRICE.
                DBUtils.Execute(ctx, strSQL);

                // 5、取每个价目表中每种物料序号最小的价目数据
                strSQL = string.Format(@"SELECT /*+ cardinality(T1 {1})*/ T1.FID,
                                                            T1.FNUMBER,
                                                            T1.FSUPPLIERID,
                                                            T1.FCREATEDATE, 
                                                            T1.FSEQ, 
                                                            T1.FMATERIALID,
                                                            T1.FUNITID,
                                                            T1.FPURCHASEUNITID,
                                                            T1.FBASEUNITID,
                                                            T1.FTOQTY,
                                                            T1.FBASEQTY,
                                                            T1.FPRICE,
                                                            T1.FBASEPRICE,
                                                            T1.FBASEPRICE AS FPURCHASEPRICE,
                                                            T1.FEFFECTIVEDATE,
                                                            T1.FEXPIRYDATE,
                                                            T1.FPURURNOM,
                                                            T1.FPURURNUM 
                                                            FROM {0} T1 
                                                            INNER JOIN (SELECT /*+ cardinality(a {1})*/ a.FID,a.FMATERIALID,MIN(a.FSEQ) AS FSEQ 
                                                                        FROM {0} a GROUP BY a.FID,a.FMATERIALID) T2 ON T2.FID = T1.FID AND T2.FMATERIALID = T1.FMATERIALID
                                                                                                            AND T2.FSEQ = T1.FSEQ ", strSQLTemplate, num_lstMaterial);

                // The inner query finds MIN(FSEQ) for each (FID, FMATERIALID), and the join keeps
                // the rows at that sequence. For example, list 10 with material 5 at FSEQ 3 and 7
                // returns only the FSEQ 3 row. If several rows share the minimum, all of them are
                // returned. FPURCHASEPRICE in the output is a copy of FBASEPRICE, and the stored 0
                // column is not read.
                DynamicObjectCollection dy = DBUtils.ExecuteDynamicObject(ctx, strSQL);
                // The result is already in memory, so the temp table can be dropped before
                // returning.
                DBUtils.DropSessionTemplateTable(ctx, strSQLTemplate);

                return dy;
            }
        }

        /// <summary>
        /// 获取钻过的价目表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="purchaseOrgId">采购组织</param>
        /// <param name="lstMaterialIds">物料ID集合</param>
        /// <param name="lstCurrencyId">币别id</param>
        /// <returns></returns>
        public DynamicObjectCollection GetPriceCategoryList(Context ctx, long purchaseOrgId, List<long> lstMaterialIds, List<long> lstCurrencyId)
        {
            // Finds price-list entries for the given materials, taking the material through
            // FMMASTERID to T_BD_MATERIAL. Lists must match the status filters, have a non-zero
            // supplier, use one of the given currencies, and be either created by or issued to
            // purchaseOrgId. The condition T4.FUSEORGID = purchaseOrgId drops rows whose supplier
            // has no record in that organization, even though T4 is left-joined. Currency ids are
            // written into the SQL text as a comma list, while material ids go through the
            // parameter.
            string strSQL = string.Format(@"SELECT T1.FID,T1.FSUPPLIERID AS FSUPPLIERID,T1.FCURRENCYID AS FCURRENCYID,T0.FUNITID AS FUNITID,T0.FTOQTY AS FTOQTY,T0.FPRICE AS FPRICE,T0.FTAXRATE AS FTAXRATE,T0.FTAXPRICE AS FTAXPRICE 
                           FROM T_PUR_PRICELISTENTRY T0  
                           LEFT JOIN T_BD_MATERIAL TT1 ON T0.FMMASTERID = TT1.FMASTERID 
                           INNER JOIN T_PUR_PRICELIST T1 ON  (T0.FID = T1.FID )  
                           INNER JOIN (select /*+ cardinality(tmp {2})*/fid from TABLE(fn_StrSplit(@FID, ',', 1)) tmp)T2 ON TT1.FMATERIALID = T2.FID
                           LEFT JOIN T_PUR_PRICELIST_ISSUE T3 ON (T0.FID = T3.FID)
                           LEFT JOIN T_BD_SUPPLIER T4 ON T1.FSUPPLIERMASTERID = T4.FMASTERID
                           WHERE T1.FDOCUMENTSTATUS = 'C'  AND T1.FFORBIDSTATUS = 'A' AND (T1.FCREATEORGID = {0} OR T3.FISSUEORGID = {0}) 
                           AND T1.FSUPPLIERID != 0 AND T1.FCurrencyId IN ({1}) AND T4.FUSEORGID = {0}", purchaseOrgId, string.Join(",", lstCurrencyId), lstMaterialIds.Count());

            // Material ids are sent as an integer table parameter, which fn_StrSplit expands in
            // the query.
            SqlParam param = new SqlParam("@FID", KDDbType.udt_inttable, lstMaterialIds.ToArray());
            return DBUtils.ExecuteDynamicObject(ctx, strSQL, null, null, CommandType.Text, param);
        }

        /// <summary>
        /// 更新供应商价目表，默认价目表ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstFids"></param>
        /// <returns></returns>
        public bool UpdateSupplierPricelist(Context ctx, string[] lstFids)
        {
            bool blnSuccess = true;
            Int64 iSupplierid = 0;
            Int64 iFid = 0;

            #region 1.获取数据
            // Duplicate ids are removed, so ids "5", "5", "7" become [5, 7]. A non-numeric string
            // throws FormatException, and a null string converts to 0. A 0 id is later excluded by
            // the iFid > 0 check.
            Int64[] iFids = lstFids.Select(p => Convert.ToInt64(p)).Distinct().ToArray();

            // Loads the supplier and default-price-list flag for each requested list. The distinct
            // id count is used only as a cardinality hint.
            string strSQL = string.Format(@" SELECT TP.FID,TP.FSUPPLIERID,TP.FDEFPRICELISTID  FROM T_PUR_PRICELIST TP inner join (select /*+ cardinality(tmp {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1)) tmp ) b on TP.FID=b.fid   ", iFids.Length);
            var paramSt = new SqlParam("@FID", KDDbType.udt_inttable, iFids);
            var rdrST = DBUtils.ExecuteDynamicObject(ctx, strSQL, null, null, CommandType.Text, paramSt);

            //定义临时内存表

            DataTable tmpTable = new DataTable();
            // The two columns are filled by position: supplier first, then list id. The batch
            // where-expressions below refer to them by these names.
            tmpTable.Columns.Add("Fsupplierid");
            tmpTable.Columns.Add("Fid");

            foreach (var item in rdrST)
            {
                if (item != null)
                {
                    iSupplierid = Convert.ToInt64(item["FSUPPLIERID"]);
                    iFid = Convert.ToInt64(item["FID"]);
                    // A list is kept only when its id and supplier are positive and
                    // FDEFPRICELISTID equals 1. Lists that fail this check leave suppliers
                    // untouched.
                    if (iFid > 0 && iSupplierid > 0 && Convert.ToInt64(item["FDEFPRICELISTID"]) == 1)
                    {
                        DataRow dr = tmpTable.NewRow();
                        dr[0] = iSupplierid;
                        dr[1] = iFid;
                        tmpTable.Rows.Add(dr);
                    }
                }
            }

            #endregion
            {
                #region 2.找出事务组织供应商
                // Each tmpTable row binds its supplier to TS2 and its list id to TIS. The join
                // then pairs TS1, meaning every supplier record that shares TS2's master id, with
                // the issue rows of that list whose issue organization is TS1's use organization.
                // The result is the supplier record in each organization the list is issued to.
                BatchSqlParam batchSQL = new Kingdee.BOS.BatchSqlParam("t_bd_supplier", tmpTable, "");
                batchSQL.TableAliases = "TS1";
                batchSQL.AddWhereExpression("Fsupplierid", KDDbType.Int64, "Fsupplierid", "TS2");
                batchSQL.AddWhereExpression("Fid", KDDbType.Int64, "Fid", "TIS");
                batchSQL
                    .AddJoinExpression(@" inner join  t_bd_supplier TS2  on TS1.Fmasterid=TS2.Fmasterid inner join t_pur_pricelist_issue   TIS  ON TIS.Fissueorgid=TS1.Fuseorgid  ");
                #endregion

                #region 批量更新供应商业务信息 设置默认结算价目表
                {
                    //定义临时内存表
                    DataTable tmpTable_Busi = new DataTable();
                    tmpTable_Busi.Columns.Add("Fsupplierid");
                    tmpTable_Busi.Columns.Add("FPRICELISTID");
                    #region 提取当前供应商
                    // When no list qualified, the lookup and the update are both skipped, and the
                    // method still returns true.
                    if (tmpTable.Rows.Count > 0)
                    {
                        // Each returned row holds one supplier record and the list id to assign to
                        // it.
                        var rdr = DBUtils.ExecuteReader(ctx, batchSQL, @" TS1.FSupplierid,TIS.Fid ");
                        // The finally block releases the reader even if reading a row throws.
                        try
                        {
                            while (rdr.Read())
                            {
                                DataRow dr = tmpTable_Busi.NewRow();
                                dr[0] = rdr["FSupplierid"];
                                dr[1] = rdr["Fid"];
                                tmpTable_Busi.Rows.Add(dr);
                            }
                        }
                        finally
                        {
                            if (rdr != null)
                            {
                                rdr.Dispose();
                            }
                        }
                        #region 批量更新执行
                        // The update runs only when at least one supplier record was found.
                        if (tmpTable_Busi.Rows.Count > 0)
                        {
                            // For each collected pair, sets FPRICELISTID on the
                            // T_BD_SUPPLIERBUSINESS row whose Fsupplierid matches.
                            BatchSqlParam batchs_Busi = new Kingdee.BOS.BatchSqlParam("T_BD_SUPPLIERBUSINESS", tmpTable_Busi, "");
                            batchs_Busi.AddSetExpression("FPRICELISTID", KDDbType.Int64, "FPRICELISTID");
                            batchs_Busi.AddWhereExpression("Fsupplierid", KDDbType.Int64, "FSupplierid");
                            Kingdee.BOS.App.Data.DBUtils.BatchUpdate(ctx, batchs_Busi);
                        }
                        #endregion
                    }
                    #endregion
                }
                #endregion
            }

            return blnSuccess;
        }

        /// <summary>
        /// 更新供应商折扣表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstFids"></param>
        /// <returns></returns>
        public bool UpdateSupplierDicountlist(Context ctx, string[] lstFids)
        {
            bool blnSuccess = true;
            Int64 iSupplierid = 0;
            Int64 iFid = 0;

            #region 1.获取数据
            // Unlike UpdateSupplierPricelist, duplicates are not removed here. Repeated ids are
            // passed on unchanged and counted in the cardinality hint.
            Int64[] iFids = lstFids.Select(p => Convert.ToInt64(p)).ToArray();

            // Loads the supplier and default-discount-list flag for each requested discount list.
            string strSQL = string.Format(@" SELECT TP.FID,TP.FSUPPLIERID,TP.FDefDiscountListId  FROM t_pur_discountlist TP inner join (select /*+ cardinality(tmp {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1)) tmp ) b on TP.FID=b.fid   ", iFids.Length);
            var paramSt = new SqlParam("@FID", KDDbType.udt_inttable, iFids);
            var rdrST = DBUtils.ExecuteDynamicObject(ctx, strSQL, null, null, CommandType.Text, paramSt);

            //定义临时内存表

            DataTable tmpTable = new DataTable();
            tmpTable.Columns.Add("Fsupplierid");
            tmpTable.Columns.Add("Fid");

            foreach (var item in rdrST)
            {
                if (item != null)
                {
                    iSupplierid = Convert.ToInt64(item["FSUPPLIERID"]);
                    iFid = Convert.ToInt64(item["FID"]);
                    // A discount list is kept only when its id and supplier are positive and
                    // FDefDiscountListId equals 1.
                    if (iFid > 0 && iSupplierid > 0 && Convert.ToInt64(item["FDefDiscountListId"]) == 1)
                    {
                        DataRow dr = tmpTable.NewRow();
                        dr[0] = iSupplierid;
                        dr[1] = iFid;
                        tmpTable.Rows.Add(dr);
                    }
                }
            }

            #endregion
            {
                #region 2.找出事务组织供应商
                // Uses the same join as the price-list version, but issue rows come from
                // t_pur_discountlist_issue. It therefore yields the supplier record in each
                // organization the discount list is issued to.
                BatchSqlParam batchSQL = new Kingdee.BOS.BatchSqlParam("t_bd_supplier", tmpTable, "");
                batchSQL.TableAliases = "TS1";
                batchSQL.AddWhereExpression("Fsupplierid", KDDbType.Int64, "Fsupplierid", "TS2");
                batchSQL.AddWhereExpression("Fid", KDDbType.Int64, "Fid", "TIS");
                batchSQL
                    .AddJoinExpression(@" inner join  t_bd_supplier TS2  on TS1.Fmasterid=TS2.Fmasterid inner join t_pur_discountlist_issue   TIS  ON TIS.Fissueorgid=TS1.Fuseorgid  ");
                #endregion

                #region 批量更新供应商业务信息 设置默认折扣表
                {
                    //定义临时内存表
                    DataTable tmpTable_Busi = new DataTable();
                    tmpTable_Busi.Columns.Add("Fsupplierid");
                    tmpTable_Busi.Columns.Add("FDISCOUNTLISTID");
                    #region 提取当前供应商
                    // When no discount list qualified, no query or update is run.
                    if (tmpTable.Rows.Count > 0)
                    {
                        // Collects supplier record and discount list id pairs from the batch join.
                        var rdr = DBUtils.ExecuteReader(ctx, batchSQL, @" TS1.FSupplierid,TIS.Fid ");
                        try
                        {
                            while (rdr.Read())
                            {
                                DataRow dr = tmpTable_Busi.NewRow();
                                dr[0] = rdr["FSupplierid"];
                                dr[1] = rdr["Fid"];
                                tmpTable_Busi.Rows.Add(dr);
                            }
                        }
                        finally
                        {
                            if (rdr != null)
                            {
                                rdr.Dispose();
                            }
                        }
                        #region 批量更新执行
                        // The update runs only when the join found at least one supplier record.
                        if (tmpTable_Busi.Rows.Count > 0)
                        {
                            // Sets FDISCOUNTLISTID on each supplier business row whose Fsupplierid
                            // matches a collected pair.
                            BatchSqlParam batchs_Busi = new Kingdee.BOS.BatchSqlParam("T_BD_SUPPLIERBUSINESS", tmpTable_Busi, "");
                            batchs_Busi.AddSetExpression("FDISCOUNTLISTID", KDDbType.Int64, "FDISCOUNTLISTID");
                            batchs_Busi.AddWhereExpression("Fsupplierid", KDDbType.Int64, "FSupplierid");
                            Kingdee.BOS.App.Data.DBUtils.BatchUpdate(ctx, batchs_Busi);
                        }
                        #endregion
                    }
                    #endregion
                }
                #endregion
            }

            return blnSuccess;
        }
        #endregion

        #region 采购汇总表-系统调用查询销售明细
        /// <summary>
        /// Returns header and entry fields for the given sales order entry ids, plus the delivery
        /// date from T_SAL_ORDERENTRY_D. An entry without a matching T_SAL_ORDERENTRY_D row is left
        /// out, because every join is an inner join.
        /// </summary>
        public DynamicObjectCollection GetSummarySalData(Context ctx, List<long> lstEntryids)
        {
            string strSQL = string.Format(@"SELECT T2.FENTRYID,
                                     T1.FBILLNO,
                                     T2.FSEQ,
                                     T1.FSALEORGID,
                                     T2.FSUPPLYORGID,
                                     T1.FCUSTID,
                                     T2.FMATERIALID,
                                     T2.FUNITID,
                                     T2.FQTY,
                                     T4.FDELIVERYDATE,
                                     T2.FBOMID,
                                     T2.FBASEUNITID,
                                     T2.FBASEUNITQTY,
                                     T2.FAUXPROPID
                            FROM T_SAL_ORDER T1
                            INNER JOIN T_SAL_ORDERENTRY T2 ON T2.FID = T1.FID
                            INNER JOIN (select /*+ cardinality(tmp {0})*/fid from TABLE(fn_StrSplit(@FID,',',1)) tmp )T3 ON T3.FID = T2.FENTRYID 
                            INNER JOIN T_SAL_ORDERENTRY_D T4 ON T4.FENTRYID = T2.FENTRYID ", lstEntryids.Distinct().Count());
            // The ids are de-duplicated for both the hint and the parameter, so a repeated entry
            // id does not repeat output rows.
            SqlParam param = new SqlParam("@FID", KDDbType.udt_inttable, lstEntryids.Distinct().ToArray());
            return DBUtils.ExecuteDynamicObject(ctx, strSQL, null, null, CommandType.Text, param);
        }
        #endregion
    }
}
