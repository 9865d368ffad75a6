/*
 * Builds the SQL for assembly documents in a stock detail report, producing two statements for
 * each period kind: one for documents whose FAffairType is 'Assembly' and one for 'Dassembly'.
 * GetFullSql and GetQcDataSql each call a private builder twice and append the results to the
 * caller's list, Assembly first. Both builders use _bIsInFlag and the affair type to decide which
 * entry table supplies alias E. They then add the shared material and stock joins, the affair type
 * condition, a date filter and the common filter. Full-period rows take their quantity column
 * names from base fields; opening-balance rows use fixed _qc columns with a sign set by
 * _bIsInFlag.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.App.Core;
using IxbeNo.Core.SCM;


namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    /// <summary>
    /// 组装单类型的数据源
    /// </summary>
    public class StkAssembledAppGetData : AbstractClassStockDetailGetData
    {
        /// <summary>
        /// Points the entry table at the product table after the base initialisation has run, so
        /// this value is the one in place when the method returns.
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            this.FEntryTable = "T_STK_ASSEMBLYPRODUCT";
        }

        #region 期间完整数据获取
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            var sSql = new StringBuilder();
            // Each SqlObject gets an empty parameter list, so every value the statement needs is
            // already written into its text.
            sSql.AppendLine(this.GetSql("Assembly"));
            lstSql.Add(new SqlObject(sSql.ToString(), new List<SqlParam>()));
            // The builder is cleared before reuse; without this the Dassembly statement would
            // begin with the whole Assembly statement.
            sSql.Clear();
            sSql.AppendLine(this.GetSql("Dassembly"));
            lstSql.Add(new SqlObject(sSql.ToString(), new List<SqlParam>()));
        }
        #endregion

        #region 期初数据获取
        /// <summary>
        /// 获取期初数据SQL
        /// </summary>
        /// <param name="lstSql"></param>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            var sSql = new StringBuilder();
            // Opening-balance statements follow the same Assembly-then-Dassembly order as
            // GetFullSql, so each list receives two entries per call.
            sSql.AppendLine(this.GetQcSql("Assembly"));
            lstSql.Add(new SqlObject(sSql.ToString(), new List<SqlParam>()));
            sSql.Clear();
            sSql.AppendLine(this.GetQcSql("Dassembly"));
            lstSql.Add(new SqlObject(sSql.ToString(), new List<SqlParam>()));
        }
        #endregion

        /// <summary>
        /// Returns one SELECT for the given affair type, placed after the text from GetInsertSql
        /// and restricted by qzDateFilter and comFilter.
        /// </summary>
        private string GetSql(string type)
        {
            StringBuilder sSql = new StringBuilder();
            string t = " T_STK_ASSEMBLYPRODUCT ";
            // Chooses which rows become alias E. With _bIsInFlag true and type Dassembly, or false
            // and type Assembly, E is a sub-item row reached through the product row F. Otherwise
            // E is the product row itself. For example, flag true with Assembly reads product
            // rows, and flag false with Assembly reads sub-item rows.
            if ((_bIsInFlag && type == "Dassembly") || (!_bIsInFlag && type == "Assembly"))
            {
                t = " T_STK_ASSEMBLYPRODUCT F ON T.FID=F.FID INNER JOIN T_STK_ASSEMBLYSUBITEM E ON F.FEntryID=E.FEntryID ";
            }
            else
            {
                t = " T_STK_ASSEMBLYPRODUCT E ON T.FID=E.FID ";
            }

            // Quantities are taken as stored with no sign change in this statement, and the column
            // named by _sStockQTY is always 0.
            sSql.AppendFormat(@"{0}
                                   SELECT 
                                    'STK_ASSEMBLEDAPP' AS FFormId,	--单据类型(FormId)
                                    --T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FSTOCKORGID,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FStockLocId,					--仓位
                                    E.FSTOCKSTATUSID,			--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT AS FLOTID,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FUNITID,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FBASEQTY AS {1},						--基本单位数量
                                    0 AS {2} ,
                                    E.FSECQTY AS {3}			--辅助单位数量			
                                    FROM T_STK_ASSEMBLY T
                                    INNER JOIN {4}  ", GetInsertSql(), _sBaseQTY, _sStockQTY, _sAuxQTY, t).AppendLine();
            // Both joins must come after the FROM and join text and before the WHERE, because the
            // WHERE clause is appended directly after them.
            base.LinkMaterialTable(sSql);
            this.LinkStockTable(sSql);
            // The condition ends with AND, so qzDateFilter has to be a bare condition with no
            // leading keyword. The parentheses around comFilter keep any OR inside it from
            // escaping into the rest of the WHERE.
            sSql.AppendLine(string.Format(" WHERE T.FAffairType = '{0}' AND ", type));
            sSql.AppendLine(qzDateFilter);
            sSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            return sSql.ToString();
        }

        /// <summary>
        /// Uses the same join choice as GetSql, but it always writes the fixed columns FBaseQty_qc,
        /// FQty_qc and FSECQty_qc and filters with qcDateFilter instead of qzDateFilter.
        /// </summary>
        private string GetQcSql(string type)
        {
            StringBuilder sSql = new StringBuilder();
            string t = " T_STK_ASSEMBLYPRODUCT ";
            if ((_bIsInFlag && type == "Dassembly") || (!_bIsInFlag && type == "Assembly"))
            {
                t = " T_STK_ASSEMBLYPRODUCT F ON T.FID=F.FID INNER JOIN T_STK_ASSEMBLYSUBITEM E ON F.FEntryID=E.FEntryID ";
            }
            else
            {
                t = " T_STK_ASSEMBLYPRODUCT E ON T.FID=E.FID ";
            }

            // Here {1} is the join text and {2} and {3} are the quantity expressions. When
            // _bIsInFlag is false they become 0-E.FBASEQTY and 0-E.FSECQTY, so a stored base
            // quantity of 5 is read as -5; when it is true, 5 stays 5.
            sSql.AppendFormat(@"{0}
                                   SELECT 
                                    'STK_ASSEMBLEDAPP' AS FFormId,	--单据类型(FormId)
                                    --T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FSTOCKORGID,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FStockLocId,					--仓位
                                    E.FSTOCKSTATUSID,			--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT AS FLOTID,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FUNITID,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    {2} AS FBaseQty_qc,						--基本单位数量
                                    0 AS FQty_qc ,
                                    {3} AS FSECQty_qc			--辅助单位数量			
                                    FROM T_STK_ASSEMBLY T
                                    INNER JOIN {1}  ", 
                                 GetInsertQcSql(), t, _bIsInFlag ? "E.FBASEQTY" : "0-E.FBASEQTY", _bIsInFlag ? "E.FSECQTY" : "0-E.FSECQTY").AppendLine();
            base.LinkMaterialTable(sSql);
            this.LinkStockTable(sSql);
            // Same layout as the full-period WHERE, with the affair type first and the date filter
            // written after the trailing AND.
            sSql.AppendLine(string.Format(" WHERE  T.FAffairType = '{0}' AND ", type));
            sSql.AppendLine(qcDateFilter);
            sSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            return sSql.ToString();
        }
    }
}
