/*
 * Builds SQL for subcontract receipts, which are inbound stock documents (T_STK_INSTOCK) with
 * FBusinessType 'WW', joined to their finance header, entries and entry finance rows. GetFullSql
 * produces the period statement and GetQcDataSql the opening-balance statement. Both select the
 * entry's dimension and unit columns, join the material and stock tables, and keep only rows with
 * FISGENFORIOS '0' whose material is an inventory item. LinkMaterialTable is overridden so TM and
 * TMB are always joined, which the WHERE clause depends on, and each statement is added to the
 * caller's list as a parameterless SqlObject.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Data;
using Kingdee.BOS;

namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail 
{
    /// <summary>
    /// 委外入库单数据
    /// </summary>
    public class SubInStockGetData : AbstractClassStockDetailGetData
    {
        /// <summary>
        /// Base setup runs first, then FEntryTable is set to this class's table name.
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            this.FEntryTable = "T_SUB_INSTOCKDATA";
        }

        /// <summary>
        /// Builds the period statement; quantities keep their stored sign because these are inbound
        /// rows.
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();

            //委外入库单
            strSql.AppendFormat(@"{0}
                                       SELECT 
                                            'SUB_INSTOCK' AS FFormId,           --单据类型(FormId)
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
                                            E.FBASEUNITQTY AS {1},			--基本单位数量
                                            0 AS {2},					--库存单位数量
                                            E.FAuxUnitQty AS {3}			--辅助单位数量
                                        FROM T_STK_INSTOCK T
                                        INNER JOIN t_STK_InStockFin S ON T.FID=S.FID
                                        INNER JOIN T_STK_INSTOCKENTRY E ON T.FID=E.FID
                                        INNER JOIN T_STK_INSTOCKENTRY_F F ON E.FENTRYID=F.FENTRYID AND F.FID=T.FID
                                        ",
                GetInsertSql()
                , this._sBaseQTY
                , this._sStockQTY
                , this._sAuxQTY
            ).AppendLine();

            // Calls this class's own override of LinkMaterialTable, so TM and TMB are always
            // present for the WHERE clause.
            LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            
            // The WHERE clause tests S, T and TMB, so the joins for S and TMB must remain; the
            // trailing AND joins onto qzDateFilter on the next line.
            strSql.AppendLine(@" WHERE S.FISGENFORIOS = '0' AND T.FBusinessType='WW' AND TMB.FISINVENTORY = '1' AND ");
            strSql.AppendLine(this.qzDateFilter);
            strSql.AppendLine(string.Format(@" AND ({0}) ", this.comFilter));

            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// Same as GetFullSql except for the GetInsertQcSql prefix, fixed _qc output names,
        /// qcDateFilter, and a sign chosen by _bIsInFlag.
        /// </summary>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();

            //委外入库单
            strSql.AppendFormat(@"{0}
                                       SELECT 
                                            'SUB_INSTOCK' AS FFormId,           --单据类型(FormId)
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
                                            {1} AS FBaseQty_qc,			--基本单位数量
                                            0 AS FQTY_qc,					--库存单位数量
                                            {2} AS FSECQTY_qc			--辅助单位数量
                                        FROM T_STK_INSTOCK T
                                        INNER JOIN t_STK_InStockFin S ON T.FID=S.FID
                                        INNER JOIN T_STK_INSTOCKENTRY E ON T.FID=E.FID
                                        INNER JOIN T_STK_INSTOCKENTRY_F F ON E.FENTRYID=F.FENTRYID AND F.FID=T.FID
                                        ",
                GetInsertQcSql()
                , _bIsInFlag ? "E.FBASEUNITQTY" : "0-E.FBASEUNITQTY"
                , _bIsInFlag ? "E.FAuxUnitQty" : "0-E.FAuxUnitQty"
            ).AppendLine();

            LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            
            strSql.AppendLine(@" WHERE S.FISGENFORIOS = '0' AND T.FBusinessType='WW' AND TMB.FISINVENTORY = '1' AND ");
            // qcDateFilter replaces qzDateFilter here and alone decides which receipts count
            // toward the opening balance.
            strSql.AppendLine(this.qcDateFilter);
            strSql.AppendLine(string.Format(@" AND ({0}) ", this.comFilter));

            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }
        /// <summary>
        /// Always joins TM on the entry's material and TMB through TM, with no condition, so the
        /// TMB.FISINVENTORY test in both statements always has its table.
        /// </summary>
        protected override void LinkMaterialTable(StringBuilder sb)
        {
            sb.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON E.FMATERIALID=TM.FMATERIALID ");
            sb.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON TM.FMATERIALID=TMB.FMATERIALID ");
        }
    }
}
