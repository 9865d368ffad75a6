/*
 * Builds SQL for stock conversion documents from T_STK_StockConvert headers joined to their entry
 * rows, keeping only entries whose FCONVERTTYPE matches a code chosen by _bIsInFlag. GetFullSql
 * and GetQcDataSql each add one statement to the caller's list, placed after the base class's
 * insert text. Both call GetFCONVERTTYPE, append the shared material and stock joins, and filter
 * by a date filter and the common filter. Full-period rows keep stored quantities under base-field
 * column names. Opening-balance rows write fixed _qc columns and negate quantities when _bIsInFlag
 * is false.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.App.Core;

namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    /// <summary>
    /// 库存转换单类型的数据源
    /// </summary>
    public class StkStockConvertGetData : AbstractClassStockDetailGetData
    {
        /// <summary>
        /// Sets the conversion entry table after the base initialisation, so this name is the one
        /// left in place when the method returns.
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            this.FEntryTable = "T_STK_StockConvertEntry";
        }

        /// <summary>
        /// Adds one statement with an empty parameter list; the convert-type code and filters are
        /// written straight into the text.
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder sSql = new StringBuilder();
            // Quantities keep their stored sign. Direction is handled by the convert-type filter
            // rather than by negation, and the _sStockQTY column is always 0.
            sSql.AppendFormat(@"{0}
                                   SELECT  'STK_STOCKCONVERT' AS FFormId ,	--单据类型(FormId)
                                            --E.FBUSINESSDATE AS FBillDate ,			--单据体入库日期
                                            E.FMATERIALID ,					--物料ID
                                            T.FStockOrgId ,					--库存组织ID
                                            E.FOWNERTYPEID ,					--货主类型ID
                                            E.FOWNERID ,						--货主ID
                                            E.FKEEPERTYPEID ,				--保管者类别ID
                                            E.FKEEPERID ,					--保管者ID
                                            E.FSTOCKID ,					--仓库ID
                                            E.FSTOCKLOCID ,				--仓位
                                            E.FSTOCKSTATUSID ,				--库存状态
                                            E.FAUXPROPID ,					--辅助属性
                                            E.FLOT  AS FLOTID,							--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                      --计划跟踪号
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID ,
                                            E.FSECUNITID AS FSECUNITID ,		--辅助单位
                                            E.FBASEQTY AS {1},						--基本单位数量
                                            0 AS {2},
                                            E.FSECQTY AS {3} 		--辅助单位数量
                                    FROM    T_STK_StockConvert T
                                            INNER JOIN T_STK_StockConvertEntry E ON T.FID = E.FID ",
                                            GetInsertSql(), _sBaseQTY, _sStockQTY, _sAuxQTY).AppendLine();
            // The joins must be appended before the WHERE text, which follows immediately after
            // them.
            base.LinkMaterialTable(sSql);
            this.LinkStockTable(sSql);
            // Only entries whose FCONVERTTYPE equals the code from GetFCONVERTTYPE are read. The
            // trailing AND means qzDateFilter must be a bare condition.
            sSql.AppendLine(string.Format(" WHERE E.FCONVERTTYPE='{0}'  AND ", GetFCONVERTTYPE()));
            sSql.AppendLine(qzDateFilter);
            // Wrapping comFilter in parentheses keeps any OR inside it from overriding the
            // convert-type and date conditions.
            sSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            lstSql.Add(new SqlObject(sSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// Adds one opening-balance statement that uses the same convert-type choice as GetFullSql,
        /// with qcDateFilter in place of qzDateFilter.
        /// </summary>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder sSql = new StringBuilder();
            // Both the sign and the convert-type filter depend on _bIsInFlag. When it is false,
            // rows of type A are read and a stored base quantity of 4 becomes -4 in FBASEQTY_qc.
            // When it is true, rows of type B are read and 4 stays 4.
            sSql.AppendFormat(@"{0}
                                   SELECT  'STK_STOCKCONVERT' AS FFormId ,	--单据类型(FormId)
                                            --E.FBUSINESSDATE AS FBillDate ,			--单据体入库日期
                                            E.FMATERIALID ,					--物料ID
                                            T.FStockOrgId ,					--库存组织ID
                                            E.FOWNERTYPEID ,					--货主类型ID
                                            E.FOWNERID ,						--货主ID
                                            E.FKEEPERTYPEID ,				--保管者类别ID
                                            E.FKEEPERID ,					--保管者ID
                                            E.FSTOCKID ,					--仓库ID
                                            E.FSTOCKLOCID ,				--仓位
                                            E.FSTOCKSTATUSID ,				--库存状态
                                            E.FAUXPROPID ,					--辅助属性
                                            E.FLOT  AS FLOTID,							--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                      --计划跟踪号
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID ,
                                            E.FSECUNITID AS FSECUNITID ,		--辅助单位
                                            {1} AS FBASEQTY_qc,						--基本单位数量
                                            0 AS FQTY_qc,
                                            {2} AS FSECQTY_qc 		--辅助单位数量
                                    FROM    T_STK_StockConvert T
                                            INNER JOIN T_STK_StockConvertEntry E ON T.FID = E.FID ",
                                            GetInsertQcSql(), _bIsInFlag ? "E.FBASEQTY" : "0-E.FBASEQTY",
                                            _bIsInFlag ? "E.FSECQTY" : "0-E.FSECQTY").AppendLine();
            // The joins follow the same order as in GetFullSql so the appended WHERE clause comes
            // after them.
            base.LinkMaterialTable(sSql);
            this.LinkStockTable(sSql);
            sSql.AppendLine(string.Format(" WHERE E.FCONVERTTYPE='{0}'  AND ", GetFCONVERTTYPE()));
            sSql.AppendLine(qcDateFilter);
            // The common filter is appended last and in parentheses, matching the full-period
            // statement.
            sSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            lstSql.Add(new SqlObject(sSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// Maps the direction flag to the convert-type code used by both statements: "B" when
        /// _bIsInFlag is true and "A" otherwise. The result is never empty.
        /// </summary>
        private string GetFCONVERTTYPE()
        {
            string s = string.Empty;
            if (_bIsInFlag)
            {
                s = "B";
            }
            else
            {
                s = "A";
            }
            return s;
        }
    }
}
