/*
 * Loads supply and demand bill data for reservation links through batched SQL, and fills
 * reservation link heads and entries from requirement-order rows. Each query method binds its id
 * list as one udt_inttable parameter, joins on the table text from GetSqlWithCardinality, and
 * returns an empty result on empty input without querying. GetRoBillInfo selects the columns that
 * CreateLinkHeadByRo and SetLinkEntryByRo later read. GetReserveBillSupplyQty groups supply bills
 * by form ID and picks one of two SQL builders, which return complementary quantities per entry.
 * The other lookups map purchase-order entries to SUB_SUBREQORDER or PUR_Requisition entries
 * through link tables.
 */
using Kingdee.BOS;
using Kingdee.BOS.AppServer;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.Reserve
{
    public partial class ReserveDataService : AppServerObject
    {

        /// <summary>
        /// Returns the T_PRD_MOENTRY rows (FID, FENTRYID, FBASEUNITQTY, FYIELDRATE) behind the
        /// links whose parent form is PRD_MO, keeping only entries whose T_PRD_MOENTRY_A.FREQTYPE
        /// is '2'. Links with any other parent form are ignored.
        /// </summary>
        public List<DynamicObject> GetIndependentDemand(IEnumerable<ReserveLinkView> links)
        {
            List<DynamicObject> list = new List<DynamicObject>();
            // Collects the parent entry ids of PRD_MO links only; the form ID match ignores case.
            // Duplicates are kept here and removed when the parameter is built.
            List<string> first3 = links
                .Where(p => ((StringUtils.EqualsIgnoreCase(p.ParentFormID_Id, "PRD_MO"))))
                .Select(p => p.ParentEntryID).ToList<string>();
            // With no PRD_MO link there is nothing to join, so the empty list is returned before
            // any SQL runs.
            if (ListUtils.IsEmpty(first3))
            {
                return list;
            }
            // The cardinality is the distinct id count, the same set bound to @EntryIds below, so
            // the size given for the join source matches the rows it holds.
            string entryIdsTable = StringUtils.GetSqlWithCardinality(first3.Distinct().Count<string>(), "@EntryIds", 1, true);
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.AppendLine("select a.FID,a.FENTRYID,a.FBASEUNITQTY,a.FYIELDRATE");
            sqlBuilder.AppendLine("from T_PRD_MOENTRY a");
            sqlBuilder.AppendLine("Inner join T_PRD_MOENTRY_A b");
            sqlBuilder.AppendLine("on a.FEntryId=b.FEntryId");
            // The join on the id table narrows the entries to the requested ones. An id with no
            // matching entry, or whose FREQTYPE differs, simply yields no row.
            sqlBuilder.AppendFormat(" inner join {0} sp ", entryIdsTable);
            sqlBuilder.AppendLine(" on sp.FID=a.FEntryId");
            sqlBuilder.AppendLine("where b.FREQTYPE='2'");

            SqlParam[] parameters = new SqlParam[] { new SqlParam("@EntryIds", KDDbType.udt_inttable, first3.Distinct().ToArray()) };
            DynamicObjectCollection source = AppServiceContext.DBService.ExecuteDynamicObject(this.Context, sqlBuilder.ToString(), null, null, CommandType.Text, parameters);

            list = source.ToList();
            return list;
        }

        /// <summary>
        /// Returns requirement-order rows keyed by FID. Each row carries every column that
        /// CreateLinkHeadByRo and SetLinkEntryByRo read, so rows passed to those methods should
        /// come from here.
        /// </summary>
        public Dictionary<long, DynamicObject> GetRoBillInfo(List<long> roIds)
        {
            Dictionary<long, DynamicObject> dictionary = new Dictionary<long, DynamicObject>();
            if (ListUtils.IsEmpty<long>((IEnumerable<long>)roIds))
                return dictionary;
            string s = StringUtils.GetSqlWithCardinality(Enumerable.Count<long>(Enumerable.Distinct<long>((IEnumerable<long>)roIds)), "@FID", 1, true);
            string sqlField = " select a.FID,a.FBILLNO,a.FMATERIALID,a.FBASEUNITID,a.FDEMANDORGID,a.FSUPPLYORGID,a.FDemandDate,a.FFirmFinishDate,a.FAUXPROPID,a.FREMAINBASEQTY";
            // The columns after FREMAINBASEQTY carry no alias, which works because the joined id
            // table exposes only FID, and that column is named with the alias.
            sqlField += string.Format(",FRESERVETYPE,FPRIORITY,FMTONO,FBOMID from T_PLN_REQUIREMENTORDER a INNER JOIN {0} t ON a.FID = t.FID", (object)s);
            DynamicObjectCollection dynamicObjectCollection = AppServiceContext.DbUtils.ExecuteDynamicObject(this.Context, sqlField, new SqlParam("@FID", KDDbType.udt_inttable, (object)Enumerable.ToArray<long>(Enumerable.Distinct<long>((IEnumerable<long>)roIds))));
            if (!ListUtils.IsEmpty<DynamicObject>((IEnumerable<DynamicObject>)dynamicObjectCollection))
            {
                
                // Indexed assignment instead of Add means a repeated FID overwrites the earlier
                // row rather than throwing.
                foreach (DynamicObject dynamicObject in (Collection<DynamicObject>)dynamicObjectCollection)
                    dictionary[Convert.ToInt64(dynamicObject["FID"])] = dynamicObject;
            }
            return dictionary;
        }
        /// <summary>
        /// Same lookup as GetSubOrderAndPoLinkDicWithQty, with each ReleaseRowInfo cast to
        /// OriBillInfo so callers that need no quantity get the narrower type. Keys and the
        /// isSubOrderEntryId meaning are unchanged.
        /// </summary>
        public Dictionary<long, OriBillInfo> GetSubOrderAndPoLinkDic(Context ctx, List<long> lstSubOrderEntryId, bool isSubOrderEntryId)
        {
            Dictionary<long, OriBillInfo> dictionary = new Dictionary<long, OriBillInfo>();
            if (ListUtils.IsEmpty<long>((IEnumerable<long>)lstSubOrderEntryId))
                return dictionary;
            Dictionary<long, ReleaseRowInfo> subOrderAndPoLinkDicWithQty = this.GetSubOrderAndPoLinkDicWithQty(ctx, lstSubOrderEntryId, isSubOrderEntryId);
            if (!ListUtils.IsEmpty<KeyValuePair<long, ReleaseRowInfo>>((IEnumerable<KeyValuePair<long, ReleaseRowInfo>>)subOrderAndPoLinkDicWithQty))
            {
                foreach (KeyValuePair<long, ReleaseRowInfo> keyValuePair in subOrderAndPoLinkDicWithQty)
                    dictionary[keyValuePair.Key] = (OriBillInfo)keyValuePair.Value;
            }
            return dictionary;
        }

        /// <summary>
        /// Maps a SUB_SUBREQORDER entry id (the link's FSID) to the purchase-order entry created
        /// from it, together with the linked base quantity.
        /// </summary>
        public Dictionary<long, ReleaseRowInfo> GetSubOrderAndPoLinkDicWithQty(Context ctx, List<long> lstSubOrderEntryId, bool isSubOrderEntryId)
        {
            Dictionary<long, ReleaseRowInfo> dictionary = new Dictionary<long, ReleaseRowInfo>();
            if (ListUtils.IsEmpty<long>((IEnumerable<long>)lstSubOrderEntryId))
                return dictionary;
            // Deduplicates in place so the cardinality and the bound array hold the same ids.
            lstSubOrderEntryId = Enumerable.ToList<long>(Enumerable.Distinct<long>((IEnumerable<long>)lstSubOrderEntryId));
            StringBuilder stringBuilder = new StringBuilder();
            List<SqlParam> list = new List<SqlParam>()
            {
              new SqlParam("@FID", KDDbType.udt_inttable, (object) lstSubOrderEntryId.ToArray())
            };
            string str = StringUtils.GetSqlWithCardinality(Enumerable.Count<long>((IEnumerable<long>)lstSubOrderEntryId), "@FID", 1, true);
            // Only link rows whose source table is T_SUB_REQORDERENTRY are read, so purchase-order
            // entries linked from other sources never appear.
            stringBuilder.AppendLine(" select a.fid,a.fentryid,LK.FSID,LK.FBASEUNITQTY from t_PUR_POOrderEntry a inner join t_PUR_POOrderEntry_lk LK on a.fentryid=LK.fentryid and LK.FSTABLENAME='T_SUB_REQORDERENTRY' ");
            // The flag only chooses the filter column: true treats the input ids as sub-order
            // entry ids (LK.FSID), false as purchase-order entry ids (LK.FENTRYID). The key is
            // always FSID either way.
            if (isSubOrderEntryId)
                stringBuilder.AppendFormat(" INNER JOIN {0} T ON LK.FSID=T.FID   ", (object)str);
            else
                stringBuilder.AppendFormat(" INNER JOIN {0} T ON LK.FENTRYID=T.FID   ", (object)str);
            IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(ctx, stringBuilder.ToString(), list);
            try
            {
                while (dataReader.Read())
                {
                    // Columns are read by position: 0 is a.fid, 1 is a.fentryid, 2 is LK.FSID, 3
                    // is LK.FBASEUNITQTY.
                    long key = Convert.ToInt64(dataReader[2]);
                    decimal baseQty = Convert.ToDecimal(dataReader[3]);
                    ReleaseRowInfo releaseRowInfo = new ReleaseRowInfo("PUR_PurchaseOrder", Convert.ToString(dataReader[0]), Convert.ToString(dataReader[1]))
                    {
                        BaseQty = baseQty
                    };
                    // When one sub-order entry is linked to several purchase-order entries, the
                    // row read last wins. For example, FSID 7 linked to PO entries 101 (qty 5) and
                    // 102 (qty 3) keeps only whichever of the two the reader returns last.
                    dictionary[key] = releaseRowInfo;
                }
            }
            finally
            {
                // The finally block disposes the reader even if a conversion throws while reading,
                // so the connection behind it is released.
                if (dataReader != null)
                    dataReader.Dispose();
            }
            return dictionary;
        }

        /// <summary>
        /// Maps a purchase-order entry id to the SUB_SUBREQORDER entry that points at it through
        /// FPURORDERENTRYID in t_sub_reqorderentry_a. When several sub-order entries point at the
        /// same PO entry, the one read last is kept.
        /// </summary>
        public Dictionary<long, OriBillInfo> GetPoAndSubOrderDic(Context ctx, List<long> lstPoEntryId)
        {
            Dictionary<long, OriBillInfo> dictionary = new Dictionary<long, OriBillInfo>();
            if (ListUtils.IsEmpty<long>((IEnumerable<long>)lstPoEntryId))
                return dictionary;
            lstPoEntryId = Enumerable.ToList<long>(Enumerable.Distinct<long>((IEnumerable<long>)lstPoEntryId));
            StringBuilder stringBuilder = new StringBuilder();
            List<SqlParam> list = new List<SqlParam>()
            {
              new SqlParam("@FID", KDDbType.udt_inttable, (object) lstPoEntryId.ToArray())
            };
            string str = StringUtils.GetSqlWithCardinality(Enumerable.Count<long>((IEnumerable<long>)lstPoEntryId), "@FID", 1, true);
            stringBuilder.AppendLine(" select a.FPURORDERENTRYID,a.fid,a.fentryid  from t_sub_reqorderentry_a  a ");
            stringBuilder.AppendFormat(" INNER JOIN {0} T ON a.FPURORDERENTRYID=T.FID   ", (object)str);
            IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(ctx, stringBuilder.ToString(), list);
            try
            {
                while (dataReader.Read())
                {
                    // Column 0 is FPURORDERENTRYID, the key; columns 1 and 2 are the sub-order's
                    // FID and FENTRYID.
                    long key = Convert.ToInt64(dataReader[0]);
                    OriBillInfo oriBillInfo = new OriBillInfo("SUB_SUBREQORDER", Convert.ToString(dataReader[1]), Convert.ToString(dataReader[2]));
                    dictionary[key] = oriBillInfo;
                }
            }
            finally
            {
                if (dataReader != null)
                    dataReader.Dispose();
            }
            return dictionary;
        }

        /// <summary>
        /// Maps each purchase-order entry id to every PUR_Requisition entry linked as its source in
        /// T_PUR_POORDERENTRY_LK. Unlike the other lookups, a key keeps all matches as a list.
        /// </summary>
        public Dictionary<long, List<OriBillInfo>> GetPoAndPurRequisitionDic(Context ctx, List<long> lstPoEntryIds)
        {
            Dictionary<long, List<OriBillInfo>> dictionary = new Dictionary<long, List<OriBillInfo>>();
            if (ListUtils.IsEmpty<long>((IEnumerable<long>)lstPoEntryIds))
                return dictionary;

            lstPoEntryIds = Enumerable.ToList<long>(Enumerable.Distinct<long>((IEnumerable<long>)lstPoEntryIds));
            // The parameter name is lowercase @fid here; it has to match the SqlParam name on the
            // next line.
            string s1 = string.Format("select t1.FENTRYID AS POENTRYID,t1.FSBILLID AS PURREQID,t1.FSID AS PURREQENTRYID from T_PUR_POORDERENTRY_LK t1\r\ninner join {0} tm on tm.fid=t1.fentryid\r\nwhere t1.FSTABLENAME='T_PUR_ReqEntry'", (object)StringUtils.GetSqlWithCardinality(Enumerable.Count<long>((IEnumerable<long>)lstPoEntryIds), "@fid", 1, true));
            DynamicObjectCollection dynamicObjectCollection = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, s1, new SqlParam("@fid", KDDbType.udt_inttable, (object)lstPoEntryIds.ToArray()));
            if (ListUtils.IsEmpty<DynamicObject>((IEnumerable<DynamicObject>)dynamicObjectCollection))
                return dictionary;
            // Rows are grouped by POENTRYID, a missing value falling back to 0. Each group becomes
            // a list of OriBillInfo(PUR_Requisition, PURREQID, PURREQENTRYID), with repeats
            // removed by OriBillInfo's own equality. For example, two link rows for PO entry 50,
            // both from requisition 9 entry 90, and one from entry 91, give key 50 with entries 90
            // and 91 if equality compares these values.
            return Enumerable.ToDictionary<IGrouping<long, DynamicObject>, long, List<OriBillInfo>>(Enumerable.GroupBy<DynamicObject, long>((IEnumerable<DynamicObject>)dynamicObjectCollection, (Func<DynamicObject, long>)(i => DataEntityExtend.GetDynamicValue<long>(i, "POENTRYID", 0L))), (Func<IGrouping<long, DynamicObject>, long>)(i => i.Key), (Func<IGrouping<long, DynamicObject>, List<OriBillInfo>>)(v => Enumerable.ToList<OriBillInfo>(Enumerable.Distinct<OriBillInfo>(Enumerable.Select<DynamicObject, OriBillInfo>((IEnumerable<DynamicObject>)v, (Func<DynamicObject, OriBillInfo>)(k => new OriBillInfo("PUR_Requisition", DataEntityExtend.GetDynamicValue<string>(k, "PURREQID", (string)null), DataEntityExtend.GetDynamicValue<string>(k, "PURREQENTRYID", (string)null))))))));
        }

        /// <summary>
        /// Returns a base quantity per supply bill entry, keyed "FormID||FID||FENTRYID". When
        /// isCanOrNotSupplyQty is true the quantity is what the entry can still supply; when false
        /// it is what has already been fulfilled. For each form the two values add up to the
        /// entry's total quantity.
        /// </summary>
        public Dictionary<string, decimal> GetReserveBillSupplyQty(List<OriBillInfo> lstSupplyBillInfo, bool isCanOrNotSupplyQty)
        {
            Dictionary<string, decimal> dictionary = new Dictionary<string, decimal>();
            if (ListUtils.IsEmpty(lstSupplyBillInfo))
                return dictionary;
            List<string> source = new List<string>()
            {
              "PRD_MO",
              "SUB_SUBREQORDER",
              "PUR_PurchaseOrder",
              "PUR_Requisition"
            };
            Func<OriBillInfo, bool> predicate = (Func<OriBillInfo, bool>)(p => source.Contains(p.FormID));
            // If no bill belongs to one of the four handled forms, the method returns before any
            // query is run.
            if (!Enumerable.Any<OriBillInfo>((IEnumerable<OriBillInfo>)lstSupplyBillInfo, predicate))
                return dictionary;
            foreach (IGrouping<string, OriBillInfo> grouping in Enumerable.GroupBy<OriBillInfo, string>((IEnumerable<OriBillInfo>)lstSupplyBillInfo, (Func<OriBillInfo, string>)(p => p.FormID)))
            {
                // EntryID is converted to long, so a non-numeric value throws a FormatException
                // and stops the whole call.
                List<long> groupEntryIds = Enumerable.ToList<long>(Enumerable.Distinct<long>(Enumerable.Select<OriBillInfo, long>((IEnumerable<OriBillInfo>)grouping, (Func<OriBillInfo, long>)(p => Convert.ToInt64(p.EntryID)))));
                if (!ListUtils.IsEmpty<long>((IEnumerable<long>)groupEntryIds))
                {
                    QueryBuilderParemeter builderParamter = new QueryBuilderParemeter();
                    builderParamter.FormId = grouping.Key;
                    string sqlWithCardinality = StringUtils.GetSqlWithCardinality(groupEntryIds.Count, "@FID", 1, true);
                    List<SqlParam> sqlParamList = new List<SqlParam>();
                    sqlParamList.Add(new SqlParam("@FID", KDDbType.udt_inttable, groupEntryIds.ToArray()));
                    string reserveBillSupplyQtySql = string.Empty;
                    if (isCanOrNotSupplyQty)
                        reserveBillSupplyQtySql = this.GetReserveBillCanSupplyQtySql(grouping.Key, sqlWithCardinality);
                    else
                        reserveBillSupplyQtySql = this.GetReserveBillNotSupplyQtySql(grouping.Key, sqlWithCardinality);
                    IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(this.Context, reserveBillSupplyQtySql, sqlParamList);
                    try
                    {
                        while (dataReader.Read())
                        {
                            long billId = Convert.ToInt64(dataReader["FID"]);
                            long billEntryId = Convert.ToInt64(dataReader["FENTRYID"]);
                            decimal baseSupplyQty = Convert.ToDecimal(dataReader["FBASESUPPLYQTY"]);
                            // The key uses FID and FENTRYID from the result row, not the caller's
                            // OriBillInfo. For example, form PUR_PurchaseOrder, FID 100 and entry
                            // 101 give "PUR_PurchaseOrder||100||101".
                            string key = string.Format("{0}||{1}||{2}", grouping.Key, billId, billEntryId);
                            dictionary[key] = baseSupplyQty;
                        }
                    }
                    finally
                    {
                        if (dataReader != null)
                            dataReader.Dispose();
                    }
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Builds, per form, the SQL for the quantity an entry can still supply: its total minus
        /// what has already been fulfilled. The form ID match ignores case, and each branch joins
        /// the id table on FENTRYID.
        /// </summary>
        private string GetReserveBillCanSupplyQtySql(string formId, string entryIdTableName)
        {
            StringBuilder stringBuilder = new StringBuilder();
            if (StringUtils.EqualsIgnoreCase(formId, "PRD_MO"))
            {
                // For PRD_MO the result is the base yield quantity minus the qualified, failed and
                // scrapped stock-in quantities, plus the FBASERESTKQTY quantity, minus the
                // FBASESTOCKINREMADEQTY quantity. For example, yield 100, qualified 60, failed 5,
                // scrap 5, restocked 10 and remade 0 give 100-60-5-5+10-0 = 40.
                stringBuilder.AppendLine(" SELECT A.FID,A.FENTRYID,A.FBASEYIELDQTY-C.FSTOCKINQUAQTY-C.FSTOCKINFAILQTY-C.FBASESTOCKINSCRAPQTY+B.FBASERESTKQTY-B.FBASESTOCKINREMADEQTY AS FBASESUPPLYQTY\r\n                                       FROM T_PRD_MOENTRY A INNER JOIN T_PRD_MOENTRY_Q B ON A.FENTRYID=B.FENTRYID INNER JOIN T_PRD_MOENTRY_A C ON A.FENTRYID=C.FENTRYID ");
                stringBuilder.AppendFormat(" INNER JOIN {0} D ON A.FENTRYID=D.FID ", (object)entryIdTableName);
            }
            if (StringUtils.EqualsIgnoreCase(formId, "SUB_SUBREQORDER"))
            {
                // For SUB_SUBREQORDER the result is FBaseYieldQty minus FBasePurSelQty.
                stringBuilder.AppendLine(" SELECT  A.FID,A.FENTRYID,A.FBaseYieldQty-B.FBasePurSelQty AS FBASESUPPLYQTY FROM T_SUB_REQORDERENTRY A INNER JOIN T_SUB_REQORDERENTRY_A B ON  A.FENTRYID=B.FENTRYID ");
                stringBuilder.AppendFormat(" INNER JOIN {0} D ON A.FENTRYID=D.FID ", (object)entryIdTableName);
            }
            if (StringUtils.EqualsIgnoreCase(formId, "PUR_Requisition"))
            {
                // For PUR_Requisition the result is FREQSTOCKBASEQTY minus FORDERSTOCKJNBASEQTY.
                stringBuilder.AppendLine(" SELECT  A.FID,A.FENTRYID, A.FREQSTOCKBASEQTY - B.FORDERSTOCKJNBASEQTY AS FBASESUPPLYQTY FROM T_PUR_REQENTRY A INNER JOIN T_PUR_REQENTRY_R B ON A.FENTRYID=B.FENTRYID ");
                stringBuilder.AppendFormat(" INNER JOIN {0} D ON A.FENTRYID=D.FID ", (object)entryIdTableName);
            }
            if (StringUtils.EqualsIgnoreCase(formId, "PUR_PurchaseOrder"))
            {
                // For PUR_PurchaseOrder the result is FStockBaseQty minus FSTOCKBASESTOCKINQTY and
                // FBASECHECKCUTPAYQTY.
                stringBuilder.AppendLine(" SELECT A.FID,A.FENTRYID,A.FStockBaseQty - B.FSTOCKBASESTOCKINQTY-B.FBASECHECKCUTPAYQTY AS FBASESUPPLYQTY  FROM T_PUR_POORDERENTRY A INNER JOIN T_PUR_POORDERENTRY_R B ON A.FENTRYID=B.FENTRYID ");
                stringBuilder.AppendFormat(" INNER JOIN {0} D ON A.FENTRYID=D.FID ", (object)entryIdTableName);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Mirror of GetReserveBillCanSupplyQtySql that returns the fulfilled part. Each expression
        /// here is exactly what the other builder subtracts from the total, so a change to one
        /// formula needs the matching change in the other.
        /// </summary>
        private string GetReserveBillNotSupplyQtySql(string formId, string entryIdTableName)
        {
            StringBuilder stringBuilder = new StringBuilder();
            if (StringUtils.EqualsIgnoreCase(formId, "PRD_MO"))
            {
                // With the numbers used for the can-supply PRD_MO case, this gives 60+5+5-10+0 =
                // 60, and 60 + 40 equals the yield of 100.
                stringBuilder.AppendLine(" SELECT A.FID,A.FENTRYID,C.FSTOCKINQUAQTY+C.FSTOCKINFAILQTY+C.FBASESTOCKINSCRAPQTY-B.FBASERESTKQTY+B.FBASESTOCKINREMADEQTY AS FBASESUPPLYQTY\r\n                                       FROM T_PRD_MOENTRY A INNER JOIN T_PRD_MOENTRY_Q B ON A.FENTRYID=B.FENTRYID INNER JOIN T_PRD_MOENTRY_A C ON A.FENTRYID=C.FENTRYID ");
                stringBuilder.AppendFormat(" INNER JOIN {0} D ON A.FENTRYID=D.FID ", (object)entryIdTableName);
            }
            if (StringUtils.EqualsIgnoreCase(formId, "SUB_SUBREQORDER"))
            {
                stringBuilder.AppendLine(" SELECT  A.FID,A.FENTRYID,B.FBasePurSelQty AS FBASESUPPLYQTY FROM T_SUB_REQORDERENTRY A INNER JOIN T_SUB_REQORDERENTRY_A B  ON A.FENTRYID=B.FENTRYID ");
                stringBuilder.AppendFormat(" INNER JOIN {0} D ON A.FENTRYID=D.FID ", (object)entryIdTableName);
            }
            if (StringUtils.EqualsIgnoreCase(formId, "PUR_Requisition"))
            {
                stringBuilder.AppendLine(" SELECT  A.FID,A.FENTRYID,B.FORDERSTOCKJNBASEQTY AS FBASESUPPLYQTY FROM T_PUR_REQENTRY A INNER JOIN T_PUR_REQENTRY_R B ON A.FENTRYID=B.FENTRYID ");
                stringBuilder.AppendFormat(" INNER JOIN {0} D ON A.FENTRYID=D.FID ", (object)entryIdTableName);
            }
            if (StringUtils.EqualsIgnoreCase(formId, "PUR_PurchaseOrder"))
            {
                stringBuilder.AppendLine(" SELECT A.FID,A.FENTRYID, B.FSTOCKBASESTOCKINQTY+B.FBASECHECKCUTPAYQTY AS FBASESUPPLYQTY  FROM T_PUR_POORDERENTRY A INNER JOIN T_PUR_POORDERENTRY_R B ON A.FENTRYID=B.FENTRYID ");
                stringBuilder.AppendFormat(" INNER JOIN {0} D ON A.FENTRYID=D.FID ", (object)entryIdTableName);
            }
            return stringBuilder.ToString();
        }


        /// <summary>
        /// Creates a reservation link head whose demand side is a requirement order, taken from one
        /// GetRoBillInfo row. A null column makes ToString throw, and a DBNull column makes Convert
        /// throw, so the row must hold every column read here.
        /// </summary>
        public ReserveLinkView CreateLinkHeadByRo(DynamicObject roData, DynamicObjectType linkType)
        {
            // DemandEntryID is left empty because the requirement-order row is identified by FID
            // alone. The demand org is taken from FSUPPLYORGID, not FDEMANDORGID. Unit ratio 1/1,
            // zero scrap and SupRate 100 mean the demand quantity is FREMAINBASEQTY with no
            // conversion or loss.
            var linkData = new ReserveLinkView(new DynamicObject(linkType))
            {
                DemandFormID_Id = "PLN_REQUIREMENTORDER",
                DemandInterID = roData["FID"].ToString(),
                DemandEntryID = "",
                DemandBillNO = roData["FBILLNO"].ToString(),
                DemandOrgID_Id = Convert.ToInt64(roData["FSUPPLYORGID"]),       //同步到预留记录
                BaseDemandUnitId_Id = Convert.ToInt64(roData["FBASEUNITID"]),
                BaseDemandQty = Convert.ToDecimal(roData["FREMAINBASEQTY"]),
                DemandDate = Convert.ToDateTime(roData["FDemandDate"]),
                BaseDenominator = 1,
                BaseNumerator = 1,
                BaseFixScrapQty = 0,
                Material_Id = Convert.ToInt64(roData["FMATERIALID"]),
                ReserveType = roData["FRESERVETYPE"].ToString(),
                Priority = Convert.ToInt64(roData["FPRIORITY"]),
                ScrapRate = 0,
                SupRate = 100
            };
            return linkData;
        }



        // 设置新建预留记录的供应(需求)对象属性值
        public void SetLinkEntryByRo(ReserveLinkView.Entity linkEntry, DynamicObject roData)
        {
            // Supply fields mirror the head built by CreateLinkHeadByRo: the same form ID, FID as
            // inter ID, an empty entry ID and the remaining base quantity, so both sides of a link
            // made from one requirement order agree.
            linkEntry.SupplyFormID_Id = "PLN_REQUIREMENTORDER";
            linkEntry.SupplyInterID = roData["FID"].ToString();
            linkEntry.SupplyEntryID = "";
            linkEntry.SupplyBillNO = roData["FBILLNO"].ToString();
            linkEntry.SupplyMaterialID_Id = Convert.ToInt64(roData["FMATERIALID"]);
            linkEntry.BaseSupplyUnitID_Id = Convert.ToInt64(roData["FBASEUNITID"]);
            linkEntry.SupplyOrgId_Id = Convert.ToInt64(roData["FSUPPLYORGID"]);     //同步到预留记录的供应组织
            linkEntry.BaseSupplyQty = Convert.ToDecimal(roData["FREMAINBASEQTY"]);
            linkEntry.SupplyAuxpropID_Id = Convert.ToInt64(roData["FAUXPROPID"]);
            linkEntry.SupplyBomID_Id = Convert.ToInt64(roData["FBOMID"]);
            linkEntry.SupplyDate = Convert.ToDateTime(roData["FFirmFinishDate"]);     //供应日期使用计划确认日期
            linkEntry.SupplyMtoNO = roData["FMTONO"].ToString();
            // The priority is looked up by form ID through GetSupplyPriority and cast to long for
            // the entry field.
            linkEntry.SupplyPriority = (long)GetSupplyPriority("PLN_REQUIREMENTORDER");
            // The yield rate is fixed at 100 instead of being read from the row.
            linkEntry.YieldRate = 100;
        }
    }
}
