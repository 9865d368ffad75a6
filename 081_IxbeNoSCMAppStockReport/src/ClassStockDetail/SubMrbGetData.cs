/*
 * Builds the SQL that reads outsourcing return bills for the stock report from the purchase return
 * tables T_PUR_MRB, its finance table and its entry tables, limited to business type 'WW'.
 * GetFullSql and GetQcDataSql each queue one statement with the same joins and the same WHERE
 * conditions; they differ in the insert prefix, the date filter and how quantities are signed.
 * Period quantities are always negated, while opening quantities are negated only when _bIsInFlag
 * is true. The overridden LinkMaterialTable always adds the material base join, which the WHERE
 * clause relies on through alias TMB.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using System.Collections.Generic;
using System.Text;

namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    /// <summary>
    /// 委外退料单据体数据获取器
    /// </summary>
    public class SubMrbGetData : AbstractClassStockDetailGetData
    {
        /// <summary>
        /// The base call runs first so that this FEntryTable assignment is the one left in place.
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            FEntryTable = "T_SUB_MRBDATA";
        }

        /// <summary>
        /// Period rows carry base and auxiliary quantities as 0 minus the entry value, so a return
        /// of 4 base units is written as -4. The auxiliary unit comes from FAUXUNITID and the
        /// stock-unit quantity is always 0.
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            // 取普通单据
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(@"{0}
                                    SELECT 
                                    'SUB_MRB' AS FFormId,               --单据类型(FormId)
                                    --T.FDATE AS FBillDate,				--单据日期
                                    E.FMATERIALID AS FMATERIALID,		--物料ID
                                    T.FStockOrgId AS FSTOCKORGID,		--库存组织ID
                                    E.FOWNERTYPEID AS FOWNERTYPEID,		--货主类型ID
                                    E.FOWNERID AS FOWNERID,				--货主ID
                                    E.FKEEPERTYPEID AS FKEEPERTYPEID,	--保管者类别ID
                                    E.FKEEPERID AS FKEEPERID,			--保管者ID
                                    E.FSTOCKID AS FSTOCKID,				--仓库ID
                                    E.FSTOCKLOCID AS FSTOCKLOCID,		--仓位
                                    E.FSTOCKSTATUSID AS FSTOCKSTATUSID,	--库存状态
                                    E.FAUXPROPID AS FAUXPROPID,		--辅助属性
                                    E.FLOT AS FLOTID,						--批号
                                    E.FPRODUCEDATE AS FPRODUCTDATE,		--生产日期
                                    E.FEXPIRYDATE AS FEXPIRYDATE,		--有效期至
                                    E.FBOMID AS FBOMID,					--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FBASEUNITID AS FBASEUNITID,		--基本单位ID
                                    E.FUNITID AS FUNITID,				--库存单位
                                    E.FAUXUNITID AS FSECUNITID,			--辅助单位
                                    (0-E.FBASEUNITQTY) AS {1},			--基本单位数量
                                    0 AS {2},				--实退数量
                                    (0-E.FAuxUnitQty) AS {3}			--辅助单位数量
                                    FROM T_PUR_MRB T
                                    INNER JOIN t_PUR_MRBFin S ON T.FID=S.FID
                                    INNER JOIN T_PUR_MRBENTRY E ON T.FID=E.FID
                                    INNER JOIN T_PUR_MRBENTRY_F F ON E.FENTRYID=F.FENTRYID AND F.FID=T.FID
                                    ", GetInsertSql(), _sBaseQTY, _sStockQTY, _sAuxQTY).AppendLine();
            // LinkMaterialTable is the override below and always adds TM and TMB, so the
            // TMB.FISINVENTORY test in the WHERE clause always has its alias.
            LinkMaterialTable(sbSql);
            LinkStockTable(sbSql);
            // A row is kept only if it has a warehouse (FSTOCKID > 0), its finance row has
            // FISGENFORIOS '0', and either its stock flag is '1' or it is a type 'B' return of an
            // inventory material whose stock status differs from its receive stock status.
            sbSql.AppendLine(" WHERE  E.FSTOCKID>0 AND S.FISGENFORIOS = '0' AND T.FBusinessType='WW'  AND ( E.FSTOCKFLAG = '1' OR (T.FMRTYPE = 'B' AND TMB.FISINVENTORY = '1' AND E.FStockStatusId <> E.FReceiveStockStatusId )) AND  ")
                .AppendLine(this.qzDateFilter)
                .AppendLine($" AND ({this.comFilter}) ");
            lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// The opening statement keeps the joins and conditions of GetFullSql but uses qcDateFilter
        /// and writes to the _qc columns.
        /// </summary>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            // 取期初单据
            StringBuilder sbSql = new StringBuilder();
            // The sign rule is the reverse of SubExconSumeGetData: with _bIsInFlag true the
            // quantities become 0 minus the value, and with it false they stay positive. Example:
            // FBASEUNITQTY 4 gives -4 when the flag is true and 4 when it is false.
            sbSql.AppendFormat(@"{0}
                                    SELECT 
                                    'SUB_MRB' AS FFormId,               --单据类型(FormId)
                                    --T.FDATE AS FBillDate,				--单据日期
                                    E.FMATERIALID AS FMATERIALID,		--物料ID
                                    T.FStockOrgId AS FSTOCKORGID,		--库存组织ID
                                    E.FOWNERTYPEID AS FOWNERTYPEID,		--货主类型ID
                                    E.FOWNERID AS FOWNERID,				--货主ID
                                    E.FKEEPERTYPEID AS FKEEPERTYPEID,	--保管者类别ID
                                    E.FKEEPERID AS FKEEPERID,			--保管者ID
                                    E.FSTOCKID AS FSTOCKID,				--仓库ID
                                    E.FSTOCKLOCID AS FSTOCKLOCID,		--仓位
                                    E.FSTOCKSTATUSID AS FSTOCKSTATUSID,	--库存状态
                                    E.FAUXPROPID AS FAUXPROPID,		--辅助属性
                                    E.FLOT AS FLOTID,						--批号
                                    E.FPRODUCEDATE AS FPRODUCTDATE,		--生产日期
                                    E.FEXPIRYDATE AS FEXPIRYDATE,		--有效期至
                                    E.FBOMID AS FBOMID,					--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FBASEUNITID AS FBASEUNITID,		--基本单位ID
                                    E.FUNITID AS FUNITID,				--库存单位
                                    E.FAUXUNITID AS FSECUNITID,			--辅助单位
                                    {1} AS FBaseQTY_qc,			--基本单位数量
                                    0 AS FQTY_qc,				--实退数量
                                    {2} AS FSECQTY_qc			--辅助单位数量
                                    FROM T_PUR_MRB T
                                    INNER JOIN t_PUR_MRBFin S ON T.FID=S.FID
                                    INNER JOIN T_PUR_MRBENTRY E ON T.FID=E.FID
                                    INNER JOIN T_PUR_MRBENTRY_F F ON E.FENTRYID=F.FENTRYID AND F.FID=T.FID
                                    ", GetInsertQcSql(), _bIsInFlag ? "0-E.FBASEUNITQTY" : "E.FBASEUNITQTY", _bIsInFlag ? "0-E.FAuxUnitQty" : "E.FAuxUnitQty").AppendLine();
            LinkMaterialTable(sbSql);
            LinkStockTable(sbSql);
            // Same status and inventory conditions as the period statement, so the opening and
            // period rows come from the same set of bills and differ only by date range.
            sbSql.AppendLine(" WHERE  E.FSTOCKID>0  AND S.FISGENFORIOS = '0' AND T.FBusinessType='WW'  AND ( E.FSTOCKFLAG = '1' OR (T.FMRTYPE = 'B' AND TMB.FISINVENTORY = '1' AND E.FStockStatusId <> E.FReceiveStockStatusId )) AND ")
                .AppendLine(this.qcDateFilter)
                .AppendLine($" AND ({this.comFilter}) ");
            lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// Replaces the base material join with a fixed pair that always adds T_BD_MATERIAL as TM
        /// and T_BD_MATERIALBASE as TMB, whatever the filter. The WHERE clauses in this class read
        /// TMB.FISINVENTORY and need this join.
        /// </summary>
        protected override void LinkMaterialTable(StringBuilder sb)
        {
            sb.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON E.FMATERIALID=TM.FMATERIALID ");
            sb.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON TM.FMATERIALID=TMB.FMATERIALID ");
        }
    }
}
