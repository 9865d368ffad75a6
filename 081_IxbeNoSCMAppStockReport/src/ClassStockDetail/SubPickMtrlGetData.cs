/*
 * Supplies the SUB_PICKMTRL rows of the class stock detail report as two SQL statements over the
 * header T_SUB_PICKMTRL, its entries E and each entry's A rows. One is bounded by qzDateFilter for
 * the full data and one by qcDateFilter for the Qc data. Material, stock, lot, units and
 * quantities come from E, while owner and keeper come from A. The full statement keeps E's actual
 * quantities as stored, and the Qc statement negates them only when _bIsInFlag is false. Each
 * statement is added to the caller's list.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;

using System.Collections.Generic;
using System.Text;

namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    public class SubPickMtrlGetData : AbstractClassStockDetailGetData
    {
        /// <summary>
        /// The base initialisation runs before FEntryTable is set, so T_SUB_PICKMTRLDATA, the table
        /// joined as E, is the value that remains.
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            FEntryTable = "T_SUB_PICKMTRLDATA";
        }

        /// <summary>
        /// Builds the qzDateFilter statement and adds it to lstSql without running it.
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();

            // A is joined on FID and FENTRYID, so owner and keeper come from the entry's own A
            // row. Entries without an A row are dropped, and several A rows for one entry repeat
            // it. FBASEACTUALQTY 4 appears unsigned as 4 in the _sBaseQTY column, while the
            // stock-unit column is 0.
            strSql.AppendFormat(@"{0}
                             SELECT 'SUB_PICKMTRL' AS FFormId ,               --单据类型(FormId)
                                    --T.FDATE AS FBillDate ,				--单据日期
                                    E.FMATERIALID AS FMATERIALID ,		--物料ID
                                    T.FStockOrgId AS FSTOCKORGID ,		--库存组织ID
                                    A.FOWNERTYPEID AS FOWNERTYPEID ,		--货主类型ID
                                    A.FOWNERID AS FOWNERID ,				--货主ID
                                    A.FKEEPERTYPEID AS FKEEPERTYPEID ,	--保管者类别ID
                                    A.FKEEPERID AS FKEEPERID ,			--保管者ID
                                    E.FSTOCKID AS FSTOCKID ,				--仓库ID
                                    E.FSTOCKLOCID AS FSTOCKLOCID ,		--仓位
                                    E.FSTOCKSTATUSID AS FSTOCKSTATUSID ,	--库存状态
                                    E.FAUXPROPID AS FAUXPROPID ,		--辅助属性
                                    E.FLOT AS FLOTID ,						--批号
                                    E.FPRODUCEDATE AS FPRODUCTDATE ,		--生产日期
                                    E.FEXPIRYDATE AS FEXPIRYDATE ,		--有效期至
                                    E.FBOMID AS FBOMID ,					--BOMID
                                    E.FMTONO AS FMTONO ,                 --计划跟踪号
                                    E.FBASEUNITID AS FBASEUNITID ,		--基本单位ID
                                    E.FUNITID AS FUNITID ,				--库存单位
                                    E.FSECUNITID AS FSECUNITID ,			--辅助单位
                                    E.FBASEACTUALQTY AS {1} ,			--基本单位数量
                                    0 AS {2} ,				--实退数量
                                    E.FSECACTUALQTY AS {3}			--辅助单位数量
                            FROM T_SUB_PICKMTRL T
                                   INNER JOIN T_SUB_PICKMTRLDATA E ON T.FID = E.FID
                                    INNER JOIN T_SUB_PICKMTRLDATA_A A ON  E.FID=A.FID AND E.FENTRYID=A.FENTRYID ",
                      GetInsertSql(), _sBaseQTY, _sStockQTY, _sAuxQTY).AppendLine();
            // Material then stock link SQL from the base sits between the FROM clause and WHERE.
            LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            strSql.AppendLine(" WHERE  ");
            // qzDateFilter opens the WHERE clause without a connector, so it must be a complete
            // predicate.
            strSql.AppendLine(qzDateFilter);
            // Parentheses keep any OR within comFilter from loosening the date bound.
            strSql.AppendLine($" AND ({comFilter}) ");

            // The parameter list is empty since every value is already inlined in the SQL text.
            lstSql.Add(new SqlObject(strSql.ToString(), new System.Collections.Generic.List<SqlParam>()));
        }

        /// <summary>
        /// Same join and filters as GetFullSql, but with the GetInsertQcSql prefix, the fixed _qc
        /// column names and qcDateFilter.
        /// </summary>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();

            // With _bIsInFlag true, E.FBASEACTUALQTY 4 stays 4; with it false, it becomes -4.
            // E.FSECACTUALQTY follows the same rule, and FQTY_qc is always 0.
            strSql.AppendFormat(@"{0}
                             SELECT 'SUB_PICKMTRL' AS FFormId ,               --单据类型(FormId)
                                    --T.FDATE AS FBillDate ,				--单据日期
                                    E.FMATERIALID AS FMATERIALID ,		--物料ID
                                    T.FStockOrgId AS FSTOCKORGID ,		--库存组织ID
                                    A.FOWNERTYPEID AS FOWNERTYPEID ,		--货主类型ID
                                    A.FOWNERID AS FOWNERID ,				--货主ID
                                    A.FKEEPERTYPEID AS FKEEPERTYPEID ,	--保管者类别ID
                                    A.FKEEPERID AS FKEEPERID ,			--保管者ID
                                    E.FSTOCKID AS FSTOCKID ,				--仓库ID
                                    E.FSTOCKLOCID AS FSTOCKLOCID ,		--仓位
                                    E.FSTOCKSTATUSID AS FSTOCKSTATUSID ,	--库存状态
                                    E.FAUXPROPID AS FAUXPROPID ,		--辅助属性
                                    E.FLOT AS FLOTID ,						--批号
                                    E.FPRODUCEDATE AS FPRODUCTDATE ,		--生产日期
                                    E.FEXPIRYDATE AS FEXPIRYDATE ,		--有效期至
                                    E.FBOMID AS FBOMID ,					--BOMID
                                    E.FMTONO AS FMTONO ,                 --计划跟踪号
                                    E.FBASEUNITID AS FBASEUNITID ,		--基本单位ID
                                    E.FUNITID AS FUNITID ,				--库存单位
                                    E.FSECUNITID AS FSECUNITID ,			--辅助单位
                                     {1} AS FBaseQty_qc ,			--基本单位数量
                                    0 AS FQTY_qc,				--实退数量
                                    {2} AS FSECQTY_qc			--辅助单位数量
                            FROM T_SUB_PICKMTRL T
                                   INNER JOIN T_SUB_PICKMTRLDATA E ON T.FID = E.FID
                                    INNER JOIN T_SUB_PICKMTRLDATA_A A ON  E.FID=A.FID AND E.FENTRYID=A.FENTRYID ",
                    GetInsertQcSql(), _bIsInFlag ? "E.FBASEACTUALQTY" : "0-E.FBASEACTUALQTY", _bIsInFlag ? "E.FSECACTUALQTY" : "0-E.FSECACTUALQTY").AppendLine();
            LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            strSql.AppendLine(" WHERE  ");
            // Only the date filter differs from the full statement's WHERE clause; comFilter is
            // shared.
            strSql.AppendLine(qcDateFilter);
            strSql.AppendLine($" AND ({comFilter}) ");

            lstSql.Add(new SqlObject(strSql.ToString(), new System.Collections.Generic.List<SqlParam>()));
        }
    }
}
