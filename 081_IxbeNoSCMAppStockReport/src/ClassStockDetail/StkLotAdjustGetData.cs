/*
 * Builds the full-period and opening-balance SELECTs that feed lot adjustment entry rows into the
 * class stock detail report. Unlike the sales getters, it joins only the header and entry tables.
 * Instead of row-type and finance filters, it keeps entry rows whose FCONVERTTYPE matches the
 * letter GetFCONVERTTYPE picks from _bIsInFlag. Each builder appends the base's material and stock
 * joins, then the WHERE, date and common filters, and adds one SqlObject to the caller's list. The
 * full query keeps stored signs; in the opening query _bIsInFlag also sets the sign.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    // <summary>
    /// 批号调整取数
    /// </summary>
    public class StkLotAdjustGetData : AbstractClassStockDetailGetData
    {
        /// <summary>
        /// 初始化所需字段
        /// </summary>
        public override void InitialFullField()
        {
            // The base initialisation runs first so the assignment below is the value left in
            // FEntryTable.
            base.InitialFullField();

            // This names the table joined as E in both queries.
            this.FEntryTable = "T_STK_LOTADJUSTENTRY";
        }

        /// <summary>
        /// 获取全量库存取值Sql
        /// </summary>
        /// <param name="lstSql"></param>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            // One statement per call is appended to the caller's list.
            StringBuilder strSql = new StringBuilder();
            
            // The base quantity comes from FBASEQTY and the auxiliary quantity from FSECQTY, both
            // with their stored sign, so an entry of 4 base units contributes 4. The middle
            // quantity is always 0. Which entries appear at all is decided by the conversion-type
            // filter below, not by the sign. The column order matches the sales and status
            // conversion getters, and {0} is the base insert prefix.
            strSql.AppendFormat(@"{0}
                                   SELECT  'STK_LOTADJUST' AS FFormId ,	--单据类型(FormId)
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
                                            E.FLOT AS FLOTID ,							--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                       --计划跟踪号
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID ,
                                            E.FSECUNITID AS FSECUNITID ,		--辅助单位
                                            E.FBASEQTY AS  {1},						--基本单位数量
                                            0 AS {2},
                                            E.FSECQTY AS {3} 		--辅助单位数量
                                    FROM    T_STK_LOTADJUST T
                                            INNER JOIN T_STK_LOTADJUSTENTRY E ON T.FID = E.FID 
                                             ", GetInsertSql(),
                                                     _sBaseQTY, _sStockQTY, _sAuxQTY)
                                                  .AppendLine();
            // These calls come after the single entry join and before WHERE, so any text they add
            // stays in the FROM clause.
            LinkMaterialTable(strSql);

            LinkStockTable(strSql);

            // The letter from GetFCONVERTTYPE is quoted into the SQL. With _bIsInFlag set only 'B'
            // rows are read, and with it clear only 'A' rows, so a single call never mixes the two
            // kinds. The trailing AND needs a non-empty qzDateFilter.
            strSql.AppendLine(string.Format(" WHERE  E.FCONVERTTYPE='{0}'  AND ", GetFCONVERTTYPE()));
            strSql.AppendLine(qzDateFilter);
            // The parentheses keep any OR in the common filter grouped under the preceding ANDs.
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));

            // The conversion letter and filters are all inlined, so no parameters are bound.
            lstSql.Add(new SqlObject(strSql.ToString(), new List<Kingdee.BOS.SqlParam>()));
        }

        /// <summary>
        /// Maps _bIsInFlag to the conversion type both queries filter on: true gives "B" and false
        /// gives "A". Both branches assign, so the initial value is never returned.
        /// </summary>
        private string GetFCONVERTTYPE()
        {
            string sType = string.Empty;

            if (_bIsInFlag)
            {
                sType = "B";
            }
            else
            {
                sType = "A";
            }

            return sType;
        }

        /// <summary>
        /// 获取期初库存取值Sql
        /// </summary>
        /// <param name="lstSql"></param>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            // Same construction as GetFullSql, but with the opening insert prefix, the opening
            // date filter and _qc aliases.
            StringBuilder strSql = new StringBuilder();
            
            // Both the row filter and the sign depend on _bIsInFlag. When it is set, 'B' rows of 4
            // base units give 4. When it is clear, 'A' rows of 4 give -4 through 0-E.FBASEQTY.
            // FSECQTY follows the same sign rule, and FQTY_qc is always 0.
            strSql.AppendFormat(@"{0}
                                   SELECT  'STK_LOTADJUST' AS FFormId ,	--单据类型(FormId)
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
                                            E.FLOT AS FLOTID ,							--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                       --计划跟踪号
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID ,
                                            E.FSECUNITID AS FSECUNITID ,		--辅助单位
                                            {1} AS  FBASEQTY_qc,						--基本单位数量
                                            0 AS FQTY_qc,
                                            {2} AS FSECQTY_qc 		--辅助单位数量
                                    FROM    T_STK_LOTADJUST T
                                            INNER JOIN T_STK_LOTADJUSTENTRY E ON T.FID = E.FID 
                                             ", GetInsertQcSql(), _bIsInFlag ? "E.FBASEQTY" : "0-E.FBASEQTY", _bIsInFlag ? "E.FSECQTY" : "0-E.FSECQTY")
                                                  .AppendLine();
            LinkMaterialTable(strSql);

            LinkStockTable(strSql);

            // This uses the same conversion letter as the full query, so the full and opening
            // results always cover the same kind of entry row.
            strSql.AppendLine(string.Format(" WHERE E.FCONVERTTYPE='{0}'  AND ", GetFCONVERTTYPE()));
            strSql.AppendLine(qcDateFilter);
            // qcDateFilter completes the trailing AND above, and the common filter is grouped in
            // parentheses.
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));

            // One opening statement is appended per call, with an empty parameter list.
            lstSql.Add(new SqlObject(strSql.ToString(), new List<Kingdee.BOS.SqlParam>()));
        }
    }
}
