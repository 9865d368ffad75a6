/*
 * Fills outbound-bill details into a caller's list of CostData rows, changing the objects in
 * place. Grab first runs UpdateRevit, which maps each row's form ID to an entry table name and
 * sets FIsRevit. It then runs UpdateBillSeqNo, which groups rows by form ID and queries each known
 * form's header and entry tables by FSID. That query sets bill ID, bill number, entry sequence,
 * bill date, outbound quantity and the whole-bill flag. OutBillByInitOutStock overrides both steps
 * and treats every row as an initial outbound entry, whatever its form ID.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.AR.Common.BusinessEntity;
using IxbeNo.FIN.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.AR.App.Core.ARCostFast
{
    public class OutBill
    {
        /// <summary>
        /// Lists the same six form IDs that UpdateRevit and UpdateBillSeqNo handle.
        /// </summary>
        protected const string OUTBILL_FORMIDS = "SAL_OUTSTOCK,SAL_RETURNSTOCK,SAL_INITOUTSTOCK,STK_TRANSFERIN,STK_TRANSFEROUT,SUB_EXCONSUME";
        protected Context Ctx { get; set; }
        protected List<CostData> OutBillData { get; set; }

        /// <summary>
        /// Keeps the caller's list reference, so every later update shows on the caller's CostData
        /// objects.
        /// </summary>
        public OutBill(Context ctx, List<CostData> lstOutBillData)
        {
            this.Ctx = ctx;
            this.OutBillData = lstOutBillData;
        }

        /// <summary>
        /// 更新出库单单据值、出库单行业务日期、更新出库单数量
        /// </summary>
        public virtual void Grab()
        {
            // Both steps write fields on the same OutBillData rows.
            this.UpdateRevit();//更新出库单单据值
            this.UpdateBillSeqNo();//更新出库单行业务日期、更新出库单数量
        }
        /// <summary>
        /// 更新出库单单据值
        /// </summary>
        protected virtual void UpdateRevit()
        {
            string strTableName = "";
            string strFormid;
            foreach (CostData cd in this.OutBillData)
            {
                // Form IDs are upper-cased, so a lower-case "sal_returnstock" still maps to
                // T_SAL_RETURNSTOCKENTRY.
                strFormid = cd.FFormID.ToUpperInvariant();
                strTableName = cd.FSTABLENAME;
                // The checks do not overlap, so at most one sets the name. A form ID outside the
                // six keeps its existing FSTABLENAME and FIsRevit, because strTableName starts as
                // that name.
                if (strFormid.Equals("SAL_OUTSTOCK"))
                {
                    strTableName = "T_SAL_OUTSTOCKENTRY";
                    cd.FIsRevit = true;
                }
                if (strFormid.Equals("SAL_RETURNSTOCK"))
                {
                    strTableName = "T_SAL_RETURNSTOCKENTRY";
                    cd.FIsRevit = true;
                }
                if (strFormid.Equals("SAL_INITOUTSTOCK"))
                {
                    strTableName = "T_SAL_INITOUTSTOCKENTRY";
                    cd.FIsRevit = true;
                }
                if (strFormid.Equals("STK_TRANSFERIN"))
                {
                    strTableName = "T_STK_STKTRANSFERINENTRY";
                    cd.FIsRevit = true;
                }
                if (strFormid.Equals("STK_TRANSFEROUT"))
                {
                    strTableName = "T_STK_STKTRANSFEROUTENTRY";
                    cd.FIsRevit = true;
                }
                if (strFormid.Equals("SUB_EXCONSUME"))
                {
                    strTableName = "T_SUB_EXCONSUMEENTRY";
                    cd.FIsRevit = true;
                }
                cd.FSTABLENAME = strTableName;
            }
        }
        /// <summary>
        ///     更新出库单行业务日期
        /// </summary>
        protected virtual void UpdateBillSeqNo()
        {
            // Grouping uses the raw FFormID, so IDs that differ only in case form separate groups
            // and separate queries, though both match the same case below.
            var dct = this.OutBillData.GroupBy(x => x.FFormID).ToDictionary(p => p.Key, x => x.ToList());
            string strMainTable = "";
            string strSubTable = "";
            List<long> lstID;
            StringBuilder sbSql;
            List<SqlParam> listPara;
            DynamicObjectCollection dyCol;
            Dictionary<long, List<CostData>> dct1;
            List<CostData> lstItems;
            foreach (KeyValuePair<string, List<CostData>> KeyValue in dct)
            {
                strMainTable = "";
                strSubTable = "";
                switch (KeyValue.Key.ToUpperInvariant())
                {
                    case "SAL_OUTSTOCK":
                        strMainTable = "T_SAL_OUTSTOCK";
                        strSubTable = "T_SAL_OUTSTOCKENTRY";
                        break;
                    case "SAL_RETURNSTOCK":
                        strMainTable = "T_SAL_RETURNSTOCK";
                        strSubTable = "T_SAL_RETURNSTOCKENTRY";
                        break;
                    case "SAL_INITOUTSTOCK":
                        strMainTable = "T_SAL_INITOUTSTOCK";
                        strSubTable = "T_SAL_INITOUTSTOCKENTRY";
                        break;
                    case "STK_TRANSFERIN":
                        strMainTable = "T_STK_STKTRANSFERIN";
                        strSubTable = "T_STK_STKTRANSFERINENTRY";
                        break;
                    case "STK_TRANSFEROUT":
                        strMainTable = "T_STK_STKTRANSFEROUT";
                        strSubTable = "T_STK_STKTRANSFEROUTENTRY";
                        break;
                    case "SUB_EXCONSUME":
                        strMainTable = "T_SUB_EXCONSUME";
                        strSubTable = "T_SUB_EXCONSUMEENTRY";
                        break;
                }
                // Groups whose form ID matches no case are skipped, and their rows keep their
                // existing values.
                if (strMainTable.Length > 0 && strSubTable.Length > 0)
                {
                    // Several CostData rows can share one FSID, so IDs are de-duplicated before
                    // they go into the table parameter.
                    lstID = KeyValue.Value.Select(p => p.FSID).Distinct().ToList();
                    sbSql = new StringBuilder();
                    sbSql.AppendFormat("select a2.FEntryID as FSID,a1.FID,a1.FBILLNO,a2.FSEQ,a1.FDATE ");
                    // The three sales forms read FPRICEBASEQTY from the _F extension table joined
                    // as a3 below. The transfer and consumption forms take a base quantity from
                    // the entry itself, so they need no a3 join.
                    switch (KeyValue.Key.ToUpperInvariant())
                    {
                        case "SAL_OUTSTOCK":
                            sbSql.AppendFormat(",a3.FPRICEBASEQTY ");
                            break;
                        case "SAL_RETURNSTOCK":
                            sbSql.AppendFormat(",a3.FPRICEBASEQTY ");
                            break;
                        case "SAL_INITOUTSTOCK":
                            sbSql.AppendFormat(",a3.FPRICEBASEQTY ");
                            break;
                        case "STK_TRANSFERIN":
                            sbSql.AppendFormat(",a2.FBASEQTY as FPRICEBASEQTY "); //普通调入单没有关联单价列，直接取基本数量
                            break;
                        case "STK_TRANSFEROUT":
                            sbSql.AppendFormat(",a2.FBASEQTY as FPRICEBASEQTY "); //普通调出单没有关联单价列，直接取基本数量
                            break;
                        case "SUB_EXCONSUME":
                            sbSql.AppendFormat(",a2.FBASEUNITQTY as FPRICEBASEQTY "); //委外消料单基本单位实物数量
                            break;
                    }
                    sbSql.AppendFormat("from {0} a1 ", strMainTable);
                    sbSql.AppendFormat("inner join {0} a2 on a2.FID=a1.FID ", strSubTable);
                    sbSql.AppendFormat("inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid on a2.FEntryID=tid.FID ", lstID.Count);
                    switch (KeyValue.Key.ToUpperInvariant())
                    {
                        case "SAL_OUTSTOCK":
                            sbSql.AppendFormat("inner join T_SAL_OUTSTOCKENTRY_F a3 on a3.FID=a2.FID and a3.FEntryID=a2.FEntryID ");
                            break;
                        case "SAL_RETURNSTOCK":
                            sbSql.AppendFormat("inner join T_SAL_RETURNSTOCKENTRY_F a3 on a3.FID=a2.FID and a3.FEntryID=a2.FEntryID ");
                            break;
                        case "SAL_INITOUTSTOCK":
                            sbSql.AppendFormat("inner join T_SAL_INITOUTSTOCKENTRY_F a3 on a3.FID=a2.FID and a3.FEntryID=a2.FEntryID ");
                            break;
                    }
                    listPara = new List<SqlParam>();
                    listPara.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstID.ToArray()));
                    dyCol = DBUtils.ExecuteDynamicObject(this.Ctx, sbSql.ToString(), null, null, CommandType.Text, listPara.ToArray());
                    if (dyCol != null && dyCol.Count > 0)
                    {
                        // Grouping by FSID lets one query row fill every CostData row that points
                        // at that entry.
                        dct1 = KeyValue.Value.GroupBy(x => x.FSID).ToDictionary(x => x.Key, y => y.ToList());
                        foreach (DynamicObject dy in dyCol)
                        {
                            if (dct1.ContainsKey(Convert.ToInt64(dy["FSID"])))
                            {
                                lstItems = dct1[Convert.ToInt64(dy["FSID"])];
                                foreach (CostData p in lstItems)
                                {
                                    p.FOutBillId = Convert.ToInt64(dy["FID"]);
                                    p.FOutBillNo = Convert.ToString(dy["FBILLNO"]);
                                    p.FSSEQ = Convert.ToInt64(dy["FSEQ"]);
                                    p.FSrcBillDate = Convert.ToDateTime(dy["FDATE"]);
                                    // A zero FPRICEBASEQTY leaves the earlier FOutBASICUNITQTY in
                                    // place. The whole-bill flag is still computed from it.
                                    if (Convert.ToDecimal(dy["FPRICEBASEQTY"]) != 0)
                                    {
                                        p.FOutBASICUNITQTY = Convert.ToDecimal(dy["FPRICEBASEQTY"]);
                                    }
                                    // Compares magnitudes only. For example, outbound 10 against
                                    // business -10 gives true, while 10 against -4 gives false.
                                    p.FIsWholeBill = Math.Abs(p.FOutBASICUNITQTY) == Math.Abs(p.FBASICUNITQTY) ? true : false;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles rows that all come from initial outbound bills: FFormID is ignored and every row is
    /// mapped to the initial outbound entry table.
    /// </summary>
    public class OutBillByInitOutStock : OutBill
    {
        public OutBillByInitOutStock(Context ctx, List<CostData> lstOutBillData) : base(ctx, lstOutBillData)
        {
        }


        protected override void UpdateRevit()
        {
            foreach (CostData cd in this.OutBillData)
            {
                cd.FIsRevit = true;
                cd.FSTABLENAME = "T_SAL_INITOUTSTOCKENTRY";
            }
        }
        protected override void UpdateBillSeqNo()
        {
            // One query covers all rows, with each distinct FSID sent once through the table
            // parameter.
            List<long> lstID = this.OutBillData.Select(p => p.FSID).Distinct().ToList();
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("select a2.FEntryID as FSID,a1.FID,a1.FBILLNO,a2.FSEQ,a1.FDATE,a3.FPRICEBASEQTY from T_SAL_INITOUTSTOCK a1 ");
            sbSql.AppendFormat("inner join T_SAL_INITOUTSTOCKENTRY a2 on a2.FID=a1.FID ");
            sbSql.AppendFormat("inner join T_SAL_INITOUTSTOCKENTRY_F a3 on a3.FID=a2.FID and a3.FEntryID=a2.FEntryID ");
            sbSql.AppendFormat("inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid on a2.FEntryID=tid.FID ", lstID.Count);
            List<SqlParam> listPara = new List<SqlParam>();
            listPara.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstID.ToArray()));
            DynamicObjectCollection dyCol = DBUtils.ExecuteDynamicObject(this.Ctx, sbSql.ToString(), null, null, CommandType.Text, listPara.ToArray());
            if (dyCol != null && dyCol.Count > 0)
            {
                Dictionary<long, List<CostData>> dct = this.OutBillData.GroupBy(x => x.FSID).ToDictionary(g => g.Key, x => x.ToList());
                List<CostData> lstItems;
                foreach (DynamicObject dy in dyCol)
                {
                    if (dct.ContainsKey(Convert.ToInt64(dy["FSID"])))
                    {
                        lstItems = dct[Convert.ToInt64(dy["FSID"])];
                        foreach (CostData p in lstItems)
                        {
                            p.FOutBillId = Convert.ToInt64(dy["FID"]);
                            p.FOutBillNo = Convert.ToString(dy["FBILLNO"]);
                            p.FSSEQ = Convert.ToInt64(dy["FSEQ"]);
                            p.FSrcBillDate = Convert.ToDateTime(dy["FDATE"]);
                            // Unlike the base class, this always overwrites the outbound quantity,
                            // even with zero. A zero therefore yields FIsWholeBill true only when
                            // FBASICUNITQTY is also zero.
                            p.FOutBASICUNITQTY = Convert.ToDecimal(dy["FPRICEBASEQTY"]); //期初出库单取基本单位实物数量
                            p.FIsWholeBill = Math.Abs(p.FOutBASICUNITQTY) == Math.Abs(p.FBASICUNITQTY) ? true : false;
                        }
                    }
                }
            }
        }
    }
}
