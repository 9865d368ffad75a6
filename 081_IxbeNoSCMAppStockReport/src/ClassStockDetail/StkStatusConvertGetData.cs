/*
 * Builds the full-period and opening-balance SELECTs that feed status conversion entry rows into
 * the class stock detail report. It joins only the header and entry tables and selects entry rows
 * by FCONVERTTYPE. The letter comes from GetFCONVERTTYPE, which reads _bIsInFlag. Both builders
 * add the base's material and stock joins, then the WHERE, date and common filters, and each adds
 * one SqlObject to the caller's list. The full query keeps stored signs; the opening query also
 * takes its sign from _bIsInFlag.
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
    /// <summary>
    /// 状态转换
    /// </summary>
    public class StkStatusConvertGetData : AbstractClassStockDetailGetData
    {
        /// <summary>
        /// 初始化所需字段
        /// </summary>
        public override void InitialFullField()
        {
            // The base initialisation runs first, so the status conversion entry table set below
            // is what FEntryTable ends up holding.
            base.InitialFullField();

            // This is the table aliased E in both queries here.
            this.FEntryTable = "T_STK_StatusConvertEntry";
        }

        /// <summary>
        /// 获取全量库存取值Sql
        /// </summary>
        /// <param name="lstSql"></param>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            // Each call contributes exactly one statement to the list.
            StringBuilder strSql = new StringBuilder();
            
            // Quantities come from FBASEQTY and FSECQTY with their stored sign, so an entry of 2
            // base units contributes 2, and the middle quantity is always 0. Only rows of the
            // chosen conversion type reach the result. The column list follows the same order as
            // the sales and lot adjustment getters, and {0} is the base insert prefix.
            strSql.AppendFormat(@"{0}
                                   SELECT  'STK_STATUSCONVERT' AS FFormId ,	--单据类型(FormId)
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
                                            E.FLOT AS FLOTID,							--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                       --计划跟踪号
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID ,
                                            E.FSECUNITID AS FSECUNITID ,		--辅助单位
                                            E.FBASEQTY AS {1},						--基本单位数量
                                            0 AS {2},
                                            E.FSECQTY AS {3} 		--辅助单位数量
                                    FROM    T_STK_StatusConvert T
                                            INNER JOIN T_STK_StatusConvertEntry E ON T.FID = E.FID 
                                            ", GetInsertSql(),
                                           _sBaseQTY, _sStockQTY, _sAuxQTY)
                                              .AppendLine();
            // These calls go between the entry join and WHERE so any joins they append remain part
            // of FROM.
            LinkMaterialTable(strSql);

            LinkStockTable(strSql);

            // The quoted letter restricts rows to one conversion type: 'B' when _bIsInFlag is set
            // and 'A' when it is clear. The trailing AND needs a non-empty qzDateFilter.
            strSql.AppendLine(string.Format(" WHERE E.FCONVERTTYPE='{0}' AND ", GetFCONVERTTYPE()));
            strSql.AppendLine(qzDateFilter);
            // Parentheses keep any OR inside the common filter from loosening the conversion-type
            // and date conditions.
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));

            // All values are inlined in the text, so the parameter list is empty.
            lstSql.Add(new SqlObject(strSql.ToString(), new List<Kingdee.BOS.SqlParam>()));
        }

        /// <summary>
        /// 获取期初库存取值Sql
        /// </summary>
        /// <param name="lstSql"></param>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            // Same construction as GetFullSql, switched to the opening insert prefix, the opening
            // date filter and _qc aliases.
            StringBuilder strSql = new StringBuilder();
            
            // When _bIsInFlag is set, 'B' rows of 2 base units yield 2. When it is clear, 'A' rows
            // of 2 yield -2 through 0-E.FBASEQTY. FSECQTY follows the same rule, and FQTY_qc is
            // always 0.
            strSql.AppendFormat(@"{0}
                                   SELECT  'STK_STATUSCONVERT' AS FFormId ,	--单据类型(FormId)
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
                                            E.FLOT AS FLOTID,							--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                       --计划跟踪号
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID ,
                                            E.FSECUNITID AS FSECUNITID ,		--辅助单位
                                             {1} AS FBASEQTY_qc,						--基本单位数量
                                            0 AS FQTY_qc,
                                            {2} AS FSECQTY_qc 		--辅助单位数量
                                    FROM    T_STK_StatusConvert T
                                            INNER JOIN T_STK_StatusConvertEntry E ON T.FID = E.FID 
                                            ", GetInsertQcSql(),
                                           _bIsInFlag ? "E.FBASEQTY" : "0-E.FBASEQTY", _bIsInFlag ? "E.FSECQTY" : "0-E.FSECQTY")
                                              .AppendLine();
            LinkMaterialTable(strSql);

            LinkStockTable(strSql);

            // The conversion letter here matches the full query, so both results cover the same
            // kind of row for a given flag.
            strSql.AppendLine(string.Format(" WHERE E.FCONVERTTYPE='{0}' AND ", GetFCONVERTTYPE()));
            strSql.AppendLine(qcDateFilter);
            // qcDateFilter finishes the trailing AND, followed by the grouped common filter.
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));

            // One opening statement is appended per call, with no bound parameters.
            lstSql.Add(new SqlObject(strSql.ToString(), new List<Kingdee.BOS.SqlParam>()));
        }

        /// <summary>
        /// Maps _bIsInFlag to a conversion type: true gives "B" and false gives "A". Every path
        /// assigns before returning, so the initial value is never used.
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
    }
}
