/*
 * Queries for VMI purchasing: BOM headers, purchasable materials, safe stock, VMI receipts and
 * purchase orders matched by organization, supplier, material and auxiliary property, order
 * entries linked to receipts, lots reached from orders, and price lists. It also batch-sets
 * consumed flags. Key lists arrive as dictionaries with purchaseorgId, supplierId, materialId,
 * auxpropId and sometimes lotId. These become a DataTable for BatchSqlParam or rows in a session
 * temp table. Receipt lookups map material and supplier through their master ids to the purchase
 * organization's copies, so purchase-organization keys also match receipts recorded with another
 * organization's copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Kingdee.BOS;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS.App;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.BusinessFlow.ServiceArgs;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Contracts;


namespace IxbeNo.SCM.App.Core
{
    public partial class PurchaseService : IPurchaseService
    {
        /// <summary>
        /// Loads BOM header fields for the given ids, sent once each through fn_StrSplit. A null
        /// list throws ArgumentNullException at Distinct.
        /// </summary>
        public DynamicObjectCollection GetBOMSummaryData(Context ctx, List<long> lstIds)
        {
            string sql = string.Format(@"SELECT T1.FID,   
                                     T1.FUSEORGID,                              
                                     T1.FMATERIALID,
                                     T1.FUNITID,
                                     T1.FBASEUNITID,
                                     T1.FAUXPROPID,
                                     T1.FNUMBER
                            FROM T_ENG_BOM T1
                             INNER JOIN (select /*+ cardinality(tmp {0})*/fid from  TABLE(fn_StrSplit(@FID,',',1)) tmp )T2 ON T2.FID = T1.FID ", lstIds.Distinct().Count());
            SqlParam paramId = new SqlParam("@FID", KDDbType.udt_inttable, lstIds.Distinct().ToArray());
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, paramId);
        }
        /// <summary>
        /// Returns the distinct materials among lstMaterialids whose material row has document
        /// status 'C', forbid status 'A' and purchase flag '1'. A non-empty filter is added as "and
        /// " + filter.
        /// </summary>
        public List<long> GetIsPurchase(Context ctx, List<long> lstMaterialids, string filter = "")
        {
            // {0} is the optional filter and {1} the distinct id count used in the cardinality
            // hint.
            string sql = string.Format(@"SELECT DISTINCT T1.FMATERIALID
                            FROM t_BD_MaterialBase T1
                            INNER JOIN t_BD_Material t2 ON T1.fmaterialid=T2.fmaterialid 
                            INNER JOIN (select /*+ cardinality(tmp {1})*/fid from TABLE(fn_StrSplit(@FID,',',1)) tmp )T3 ON T3.FID = T1.FMATERIALID
                            WHERE T2.FDOCUMENTSTATUS='C' AND T2.FFORBIDSTATUS='A' AND T1.FISPURCHASE='1' {0}", string.IsNullOrEmpty(filter) ? "" : "and " + filter, lstMaterialids.Distinct().Count());
            List<SqlParam> listSqlParam = new List<SqlParam>();
            listSqlParam.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstMaterialids.Distinct().ToArray()));
            List<long> datas = new List<long>();
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, listSqlParam))
            {
                while (reader.Read())
                {
                    datas.Add(Convert.ToInt64(reader["FMATERIALID"]));
                }
            }
            return datas;
        }
        /// <summary>
        /// 取指定物料的安全库存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstEntryids"></param>
        /// <param name="stockId"></param>
        /// <returns></returns>
        public Dictionary<long, decimal> GetSafeStock(Context ctx, List<long> lstEntryids, long stockId)
        {
            // A null safe stock is returned as 0. The ids are material ids, and stockId is
            // compared with the material's using organization.
            string sql = string.Format(@"SELECT T1.FMATERIALID,
                                   CASE WHEN T2.FSAFESTOCK is NULL THEN 0 ELSE T2.FSAFESTOCK END as FSAFESTOCK
                            FROM T_BD_MATERIAL T1
                            INNER JOIN T_BD_MATERIALSTOCK T2 ON T2.FMATERIALID = T1.FMATERIALID
                            INNER JOIN (select /*+ cardinality(tmp {0})*/fid from TABLE(fn_StrSplit(@FID,',',1))tmp ) T3 ON T3.FID = T1.FMATERIALID 
                            WHERE FUSEORGID = @StockId ", lstEntryids.Distinct().Count());
            List<SqlParam> listSqlParam = new List<SqlParam>();
            listSqlParam.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstEntryids.Distinct().ToArray()));
            listSqlParam.Add(new SqlParam("@StockId", KDDbType.Int64, stockId));
            Dictionary<long, decimal> datas = new Dictionary<long, decimal>();
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, listSqlParam))
            {
                while (reader.Read())
                {
                    long fmaterialid = Convert.ToInt64(reader["FMATERIALID"]);
                    // If a material returns several stock rows, only the first is kept.
                    if (!datas.ContainsKey(fmaterialid))
                    {
                        datas.Add(fmaterialid, Convert.ToDecimal(reader["FSAFESTOCK"]));
                    }
                }
            }
            return datas;
        }
        /// <summary>
        /// 直接从入库表取数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sqlArgs"></param>
        /// <param name="whereFilter"></param>
        /// <param name="isMapLot"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetInstockCollection(Context ctx, List<Dictionary<string, long>> sqlArgs, string whereFilter, bool isMapLot)
        {
            // Returns VMI purchase receipt entries matching each key row. The lot is matched too
            // when isMapLot is true. Every dictionary must hold the keys read below, and lotId as
            // well when isMapLot is true.
            if (sqlArgs == null || sqlArgs.Count == 0)
            {
                return null;
            }
            DynamicObjectCollection result = null;
            DataTable dt = new DataTable();
            // Values are written by position, so the column order here must match dr[0]..dr[4] and
            // the names used in the where expressions.
            dt.Columns.Add("FPURCHASEORGID");
            dt.Columns.Add("FSUPPLIERID");
            dt.Columns.Add("FMATERIALID");
            dt.Columns.Add("FAUXPROPID");
            if (isMapLot)
            {
                dt.Columns.Add("FLOTID");
            }

            foreach (var item in sqlArgs)
            {
                DataRow dr = dt.NewRow();
                dr[0] = item["purchaseorgId"];
                dr[1] = item["supplierId"];
                dr[2] = item["materialId"];
                dr[3] = item["auxpropId"];
                if (isMapLot)
                {
                    dr[4] = item["lotId"];
                }

                dt.Rows.Add(dr);
            }

            BatchSqlParam batch = new BatchSqlParam("t_stk_instockentry", dt, "");
            batch.TableAliases = "b";
            // Each key is compared on a different alias. The purchase organization uses receipt
            // header a, the material uses mb, the auxiliary property uses entry b, and the
            // supplier uses sb.
            batch.AddWhereExpression("FPURCHASEORGID", KDDbType.Int64, "FPURCHASEORGID", "a");
            batch.AddWhereExpression("FMATERIALID", KDDbType.Int64, "FMATERIALID", "mb");
            batch.AddWhereExpression("FAUXPROPID", KDDbType.Int64, "FAUXPROPID", "b");
            batch.AddWhereExpression("FSUPPLIERID", KDDbType.Int64, "FSUPPLIERID", "sb");
            if (isMapLot)
            {
                batch.AddWhereExpression("FLOTID", KDDbType.Int64, "FLOT", "b");
            }

            batch.AddJoinExpression(" left join t_stk_instock a on a.fid = b.fid left join t_stk_instockentry_f c on b.fentryid = c.fentryid left join t_stk_instockFIN d on a.fid = d.fid left join t_stk_instockentry_i e on b.fentryid = e.fentryid ");
            batch.AddJoinExpression(" left join t_bd_material ma on ma.FMATERIALID = b.FMATERIALID  ");
            // mb and sb are the same master material and supplier as on the receipt, taken from
            // the receipt's purchase organization. This lets purchase-organization keys match
            // receipts recorded with another organization's copies.
            batch.AddJoinExpression(" left join t_bd_material mb on mb.fmasterid = ma.fmasterid and a.FPURCHASEORGID=mb.fuseorgid ");
            batch.AddJoinExpression(" left join t_bd_supplier sa on sa.FSUPPLIERID = a.FSUPPLIERID  ");
            batch.AddJoinExpression(" left join t_bd_supplier sb on sb.fmasterid = sa.fmasterid and a.FPURCHASEORGID=sb.fuseorgid ");


            // Returns mb.FMATERIALID and sb.FSUPPLIERID, so ids are in purchase-organization
            // terms. FREALQTY is returned as FQTY so rows have the same shape as the order
            // queries.
            var fields = @" a.fbillno,a.fid, a.FDATE,b.FEntryID,b.FSeq,a.FPURCHASEORGID,mb.FMATERIALID,b.FAUXPROPID,sb.FSUPPLIERID,d.FSETTLECURRID,c.FPRICE,c.FDISCOUNTRATE,c.Ftaxrate,c.FTAXPRICE,
                b.FUNITID,b.FREALQTY as FQTY,c.FPRICEUNITID, c.FPRICEUNITQTY,c.FPRICEBASEQTY, b.FBASEUNITID, b.FBASEUNITQTY,e.FBASECONSUMESUMQTY,e.FCONSUMESUMQTY,d.FISINCLUDEDTAX,d.FISPRICEEXCLUDETAX,b.FLOT  ";

            // whereFilter is appended right after the fixed conditions, so it must begin with "
            // and " or be empty.
            result = DBUtils.ExecuteDynamicObject(ctx, batch, fields, @" FBUSINESSTYPE = 'VMICG' and a.FDOCUMENTSTATUS = 'C' " + whereFilter);


            return result;
        }
        /// <summary>
        /// Returns VMI purchase order entries matching the keys. Quantities are restated as
        /// stock-in amounts rather than ordered amounts.
        /// </summary>
        public DynamicObjectCollection GetPurOrderDyObjectCollection(Context ctx, List<Dictionary<string, long>> sqlArgs)
        {
            if (sqlArgs == null || sqlArgs.Count == 0)
            {
                return null;
            }
            DynamicObjectCollection result = null;
            DataTable dt = new DataTable();
            dt.Columns.Add("FPURCHASEORGID");
            dt.Columns.Add("FSUPPLIERID");
            dt.Columns.Add("FMATERIALID");
            dt.Columns.Add("FAUXPROPID");

            foreach (var item in sqlArgs)
            {
                DataRow dr = dt.NewRow();
                dr[0] = item["purchaseorgId"];
                dr[1] = item["supplierId"];
                dr[2] = item["materialId"];
                dr[3] = item["auxpropId"];

                dt.Rows.Add(dr);
            }


            BatchSqlParam batch = new BatchSqlParam("t_PUR_POOrderEntry", dt, "");
            batch.TableAliases = "b";
            batch.AddWhereExpression("FPURCHASEORGID", KDDbType.Int64, "FPURCHASEORGID", "a");
            batch.AddWhereExpression("FMATERIALID", KDDbType.Int64, "FMATERIALID", "b");
            batch.AddWhereExpression("FAUXPROPID", KDDbType.Int64, "FAUXPROPID", "b");
            batch.AddWhereExpression("FSUPPLIERID", KDDbType.Int64, "FSUPPLIERID", "a");

            batch.AddJoinExpression(" left join t_PUR_POOrder a on a.fid = b.fid left join t_Pur_Poorderentry_f c on b.fentryid = c.fentryid left join T_PUR_POORDERFIN d on a.fid = d.fid ");
            batch.AddJoinExpression(" left join t_PUR_POOrderEntry_r r on r.fentryid = b.fentryid ");

            // The price quantity is scaled by the stock-in share. With order qty 10, price-unit
            // qty 20 and stock-in 4, FPRICEUNITQTY is 4*20/10 = 8. A zero order quantity divides
            // by 1. FLOT is always 0.
            var fields = @" a.fbillno,a.fid, a.FDATE,b.FEntryID,b.FSeq,a.FPURCHASEORGID,b.FMATERIALID,b.FAUXPROPID,a.FSUPPLIERID,d.FSETTLECURRID,c.FPRICE,c.FDISCOUNTRATE,c.Ftaxrate,c.FTAXPRICE,
                b.FUNITID,r.FSTOCKINQTY FQTY,c.FPRICEUNITID, (r.FSTOCKINQTY*c.FPRICEUNITQTY/(case when b.FQTY = 0 then 1 else b.FQTY end)) FPRICEUNITQTY,
(r.FSTOCKBASESTOCKINQTY*c.FPRICEBASEQTY/(case when b.FBASEUNITQTY = 0 then 1 else b.FBASEUNITQTY end)) FPRICEBASEQTY, b.FBASEUNITID, r.FSTOCKBASESTOCKINQTY FBASEUNITQTY,b.FBASECONSUMESUMQTY,b.FCONSUMESUMQTY,d.FISINCLUDEDTAX,d.FISPRICEEXCLUDETAX,0 as FLOT ";

            // Keeps only entries whose base price quantity is greater than the consumed base sum,
            // meaning some quantity is left to consume.
            result = DBUtils.ExecuteDynamicObject(ctx, batch, fields, @" FBUSINESSTYPE = 'VMICG' and a.FDOCUMENTSTATUS = 'C' and c.FPRICEBASEQTY>b.FBASECONSUMESUMQTY ");

            return result;
        }
        /// <summary>
        /// Same query as the overload above, but the caller's whereFilter (starting with " and ")
        /// replaces the remaining-quantity condition.
        /// </summary>
        public DynamicObjectCollection GetPurOrderDyObjectCollection(Context ctx, List<Dictionary<string, long>> sqlArgs,string whereFilter)
        {
            if (sqlArgs == null || sqlArgs.Count == 0)
            {
                return null;
            }
            DynamicObjectCollection result = null;
            DataTable dt = new DataTable();
            dt.Columns.Add("FPURCHASEORGID");
            dt.Columns.Add("FSUPPLIERID");
            dt.Columns.Add("FMATERIALID");
            dt.Columns.Add("FAUXPROPID");

            foreach (var item in sqlArgs)
            {
                DataRow dr = dt.NewRow();
                dr[0] = item["purchaseorgId"];
                dr[1] = item["supplierId"];
                dr[2] = item["materialId"];
                dr[3] = item["auxpropId"];

                dt.Rows.Add(dr);
            }


            BatchSqlParam batch = new BatchSqlParam("t_PUR_POOrderEntry", dt, "");
            batch.TableAliases = "b";
            batch.AddWhereExpression("FPURCHASEORGID", KDDbType.Int64, "FPURCHASEORGID", "a");
            batch.AddWhereExpression("FMATERIALID", KDDbType.Int64, "FMATERIALID", "b");
            batch.AddWhereExpression("FAUXPROPID", KDDbType.Int64, "FAUXPROPID", "b");
            batch.AddWhereExpression("FSUPPLIERID", KDDbType.Int64, "FSUPPLIERID", "a");

            batch.AddJoinExpression(" left join t_PUR_POOrder a on a.fid = b.fid left join t_Pur_Poorderentry_f c on b.fentryid = c.fentryid left join T_PUR_POORDERFIN d on a.fid = d.fid ");
            batch.AddJoinExpression(" left join t_PUR_POOrderEntry_r r on r.fentryid = b.fentryid ");

            var fields = @" a.fbillno,a.fid, a.FDATE,b.FEntryID,b.FSeq,a.FPURCHASEORGID,b.FMATERIALID,b.FAUXPROPID,a.FSUPPLIERID,d.FSETTLECURRID,c.FPRICE,c.FDISCOUNTRATE,c.Ftaxrate,c.FTAXPRICE,
    b.FUNITID,r.FSTOCKINQTY FQTY,c.FPRICEUNITID, (r.FSTOCKINQTY*c.FPRICEUNITQTY/(case when b.FQTY = 0 then 1 else b.FQTY end)) FPRICEUNITQTY,
(r.FSTOCKBASESTOCKINQTY*c.FPRICEBASEQTY/(case when b.FBASEUNITQTY = 0 then 1 else b.FBASEUNITQTY end)) FPRICEBASEQTY, b.FBASEUNITID, r.FSTOCKBASESTOCKINQTY FBASEUNITQTY,b.FBASECONSUMESUMQTY,b.FCONSUMESUMQTY,d.FISINCLUDEDTAX,d.FISPRICEEXCLUDETAX,0 as FLOT";

            result = DBUtils.ExecuteDynamicObject(ctx, batch, fields, @" FBUSINESSTYPE = 'VMICG' and a.FDOCUMENTSTATUS = 'C' " + whereFilter);

            return result;
        }
        /// <summary>
        /// First finds VMI receipt entries for the keys (lotId required) and loads their flow
        /// links. It then returns the order entries that are a source in the same flow instance as
        /// one of those receipt entries. If no receipt is found it returns null.
        /// </summary>
        public DynamicObjectCollection GetPurOrderListWithInstockEntrys(Context ctx, List<Dictionary<string, long>> sqlArgs, string whereFilter)
        {
            var _instockEntrys = GetVMIInStockEntrys(ctx, sqlArgs);
            if (_instockEntrys == null || _instockEntrys.Count == 0)
            {
                return null;
            }
            List<long> _instockIds = _instockEntrys.Select(p => Convert.ToInt64(p["FENTRYID"])).ToList();

            DynamicObjectCollection result = null;
            using (SessionScope session = new SessionScope())
            {
                ReadInstDatasWithHisArgs _args = new ReadInstDatasWithHisArgs("STK_InStock", "FInStockEntry", _instockIds.ToArray());
                IBusinessFlowDataService _bizService = ServiceHelper.GetService<IBusinessFlowDataService>();
               
                ReadInstDatasWithHisResult loose = _bizService.LoadInstDatasWithHis(ctx, _args);
                
                StringBuilder strWhere = new StringBuilder();
                // Unlike the stock-in overloads, this uses the order's own FQTY and price
                // quantities without scaling.
                strWhere.AppendLine("select distinct a.fbillno,a.fid, a.FDATE,b.FEntryID,b.FSeq,a.FPURCHASEORGID,b.FMATERIALID,b.FAUXPROPID,a.FSUPPLIERID,d.FSETTLECURRID,c.FPRICE,c.FDISCOUNTRATE,c.Ftaxrate,c.FTAXPRICE");
                strWhere.AppendLine(" ,b.FUNITID,b.FQTY,c.FPRICEUNITID, c.FPRICEUNITQTY,c.FPRICEBASEQTY, b.FBASEUNITID, b.FBASEUNITQTY,b.FBASECONSUMESUMQTY,b.FCONSUMESUMQTY,d.FISINCLUDEDTAX,d.FISPRICEEXCLUDETAX,0 as FLOT  ");
                strWhere.AppendLine(" FROM t_PUR_POOrderEntry b ");
                strWhere.AppendLine(" INNER join t_PUR_POOrder a on a.fid = b.fid");
                strWhere.AppendLine(" INNER join t_Pur_Poorderentry_f c on b.fentryid = c.fentryid ");
                strWhere.AppendLine(" INNER join T_PUR_POORDERFIN d on a.fid = d.fid ");
                // T1 is the link row whose source is the order entry. T2 is a row in the same
                // instance whose target is a receipt entry.
                strWhere.AppendLine(string.Format(" INNER JOIN {0} T1 ON T1.FSID=b.FENTRYID AND T1.FSTABLENAME = 't_PUR_POOrderEntry' ", loose.TmpTableEntry));
                strWhere.AppendLine(string.Format(" INNER JOIN {0} T2 ON T2.FINSTANCEID=T1.FINSTANCEID AND T2.FTTABLENAME='T_STK_INSTOCKENTRY' ", loose.TmpTableEntry));
                strWhere.AppendLine(" where a.FBUSINESSTYPE = 'VMICG' and a.FDOCUMENTSTATUS = 'C' ");

                // whereFilter goes right after the fixed WHERE line and must begin with "and" or
                // be empty.
                strWhere.AppendLine(whereFilter);
                result =  DBUtils.ExecuteDynamicObject(ctx, strWhere.ToString());

                DBUtils.DropSessionTemplateTable(ctx, loose.TmpTableMasterIds);
                DBUtils.DropSessionTemplateTable(ctx, loose.TmpTableInst);
                DBUtils.DropSessionTemplateTable(ctx, loose.TmpTableEntry);
                DBUtils.DropSessionTemplateTable(ctx, loose.TmpTableAmount);
            }
            return result;
        }
        /// <summary>
        /// Same master-id mapping as GetInstockCollection, with the lot always matched. Returns
        /// only the distinct receipt entry ids.
        /// </summary>
        private DynamicObjectCollection GetVMIInStockEntrys(Context ctx, List<Dictionary<string, long>> sqlArgs)
        {
            if (sqlArgs == null || sqlArgs.Count == 0)
            {
                return null;
            }
            DynamicObjectCollection result = null;
            DataTable dt = new DataTable();
            dt.Columns.Add("FPURCHASEORGID");
            dt.Columns.Add("FSUPPLIERID");
            dt.Columns.Add("FMATERIALID");
            dt.Columns.Add("FAUXPROPID");
            dt.Columns.Add("FLOTID");

            foreach (var item in sqlArgs)
            {
                DataRow dr = dt.NewRow();
                dr[0] = item["purchaseorgId"];
                dr[1] = item["supplierId"];
                dr[2] = item["materialId"];
                dr[3] = item["auxpropId"];
                dr[4] = item["lotId"];

                dt.Rows.Add(dr);
            }

            BatchSqlParam batch = new BatchSqlParam("T_STK_INSTOCKENTRY", dt, "");
            batch.TableAliases = "b";
            batch.AddWhereExpression("FPURCHASEORGID", KDDbType.Int64, "FPURCHASEORGID", "a");
            batch.AddWhereExpression("FMATERIALID", KDDbType.Int64, "FMATERIALID", "mb");
            batch.AddWhereExpression("FAUXPROPID", KDDbType.Int64, "FAUXPROPID", "b");
            batch.AddWhereExpression("FSUPPLIERID", KDDbType.Int64, "FSUPPLIERID", "sb");
            batch.AddWhereExpression("FLOTID", KDDbType.Int64, "FLOT", "b");

            batch.AddJoinExpression(" left join t_STK_InStock a on a.fid = b.fid ");
            batch.AddJoinExpression(" left join t_bd_material ma on ma.FMATERIALID = b.FMATERIALID  ");
            batch.AddJoinExpression(" left join t_bd_material mb on mb.fmasterid = ma.fmasterid and a.FPURCHASEORGID=mb.fuseorgid ");
            batch.AddJoinExpression(" left join t_bd_supplier sa on sa.FSUPPLIERID = a.FSUPPLIERID  ");
            batch.AddJoinExpression(" left join t_bd_supplier sb on sb.fmasterid = sa.fmasterid and a.FPURCHASEORGID=sb.fuseorgid ");

            result = DBUtils.ExecuteDynamicObject(ctx, batch, @" distinct b.fentryid ", @" a.FBUSINESSTYPE = 'VMICG' and a.FDOCUMENTSTATUS = 'C' ");
            return result;
        }

        /// <summary>
        /// For each order entry, loads its flow links and returns distinct (order entry, lot) pairs
        /// from the receipt entries it reached. An entry with several lots gives several rows.
        /// </summary>
        public DynamicObjectCollection GetReferLotWithOrderEntrys(Context ctx, long[] orderEntrys)
        {
            if (orderEntrys == null || orderEntrys.Length==0)
            {
                return null;
            }
            DynamicObjectCollection result = null;
            using (SessionScope session = new SessionScope())
            {
                ReadInstDatasWithHisArgs _args = new ReadInstDatasWithHisArgs("PUR_PurchaseOrder", "FPOOrderEntry", orderEntrys);
                IBusinessFlowDataService _bizService = ServiceHelper.GetService<IBusinessFlowDataService>();

                ReadInstDatasWithHisResult loose = _bizService.LoadInstDatasWithHis(ctx, _args);

                StringBuilder strWhere = new StringBuilder();
                strWhere.AppendLine("select distinct b.FEntryID,T3.FLOT  ");
                strWhere.AppendLine(" FROM t_PUR_POOrderEntry b ");
                strWhere.AppendLine(string.Format(" INNER JOIN {0} T1 ON T1.FSID=b.FENTRYID AND T1.FSTABLENAME = 't_PUR_POOrderEntry' ", loose.TmpTableEntry));
                strWhere.AppendLine(string.Format(" INNER JOIN {0} T2 ON T2.FINSTANCEID=T1.FINSTANCEID AND T2.FTTABLENAME='T_STK_INSTOCKENTRY' ", loose.TmpTableEntry));
                strWhere.AppendLine(" INNER JOIN T_STK_INSTOCKENTRY T3 ON T3.FENTRYID=T2.FTID ");
               
                result = DBUtils.ExecuteDynamicObject(ctx, strWhere.ToString());

                DBUtils.DropSessionTemplateTable(ctx, loose.TmpTableMasterIds);
                DBUtils.DropSessionTemplateTable(ctx, loose.TmpTableInst);
                DBUtils.DropSessionTemplateTable(ctx, loose.TmpTableEntry);
                DBUtils.DropSessionTemplateTable(ctx, loose.TmpTableAmount);
            }
            return result;
        }
        /// <summary>
        /// 查询采购价目表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sqlArgs"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetPriceList(Context ctx, List<Dictionary<string, long>> sqlArgs)
        {
            // Null or empty keys return null without creating the temp table.
            if(sqlArgs==null || sqlArgs.Count==0)
            {
                return null;
            }
            using (var session = new SessionScope())
            {
                // Stages the four key columns so the price list query can join on them.
                var sessionT = DBUtils.CreateSessionTemplateTable(ctx, "TM_PUR_VMIRPRICE", @"(
                               FPURCHASEORGID       int                  not null default 0,
                               FSUPPLIERID          int                  not null default 0,
                               FMATERIALID          int                  not null default 0,
                               FAUXPROPID           int                  not null default 0
                            )");
                string sqlInserT = "insert into " + sessionT + " (FPURCHASEORGID,FSUPPLIERID,FMATERIALID,FAUXPROPID) values (@FPURCHASEORGID,@FSUPPLIERID,@FMATERIALID,@FAUXPROPID);";
                var batch = new List<SqlObject>();
                foreach (var item in sqlArgs)
                {
                    var sqlParams = new List<SqlParam>()
                {
                   new SqlParam("@FPURCHASEORGID", DbType.Int64, item["purchaseorgId"]),
                   new SqlParam("@FSUPPLIERID", DbType.Int64, item["supplierId"]),
                   new SqlParam("@FMATERIALID", DbType.Int64, item["materialId"]),
                   new SqlParam("@FAUXPROPID", DbType.Int64, item["auxpropId"]),
                };
                    var sqlObject = new SqlObject(sqlInserT, sqlParams);
                    batch.Add(sqlObject);
                }
                DBUtils.ExecuteBatch(ctx, batch);

                // The row count feeds the cardinality hint.
                long countT = DBUtils.ExecuteScalar<long>(ctx, string.Format("SELECT COUNT(1) FROM {0}", sessionT),0);
                // Matches price list headers by creating organization and supplier, and entries by
                // material. Only documents with status 'C', forbid status 'A' and price type '4'
                // are kept.
                string strWhere = "select /*+ cardinality(tm {0})*/ a.FID,a.FCREATEORGID,a.FSUPPLIERID,b.FMATERIALID,b.FAUXPROPID  from  t_PUR_PriceList a left join t_PUR_PriceListEntry  b on a.FID=b.FID\r\n    inner join {1} tm on a.FCREATEORGID = tm.FPURCHASEORGID and b.FMATERIALID = tm.FMATERIALID and a.FSUPPLIERID = tm.FSUPPLIERID\r\n    where FDOCUMENTSTATUS = 'C' and FFORBIDSTATUS = 'A' and FFORBIDSTATUS = 'A' and FPRICETYPE = '4'  ";
                // Here {0} is the count and {1} the table name, the reverse of
                // GetMaterialMastIdList.
                strWhere = string.Format(strWhere, countT,sessionT);
                var result = DBUtils.ExecuteDynamicObject(ctx, strWhere);
                // The temp table is dropped before returning, while the session is still open.
                DBUtils.DropSessionTemplateTable(ctx, sessionT);
                return result;

            }
        }
        /// <summary>
        /// 更新子表的消耗标识
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="args"></param>
        public void UpdateConsumeBill(Context ctx, List<Dictionary<string, object>> args)
        {
            // Each dictionary supplies its own TableName, IsConsumeSumField and EntryIdField, so
            // one batch can flag entries in different tables. Only SrcEntryId is a parameter.
            // Table and field names go into the text as given.
            string sqlTemplate = " update {0} set {1}='1' where {2}=@EntryId; ";

            var batch = new List<SqlObject>();
            foreach (var item in args)
            {
                string sqlUpdate = string.Format(sqlTemplate, item["TableName"], item["IsConsumeSumField"], item["EntryIdField"]);
          
                var sqlParams = new SqlParam("@EntryId", DbType.Int64, item["SrcEntryId"]);
                var sqlObject = new SqlObject(sqlUpdate, sqlParams);
                batch.Add(sqlObject);
            }
            // All statements run in one ExecuteBatch call.
            DBUtils.ExecuteBatch(ctx, batch);
        }

    }
}
