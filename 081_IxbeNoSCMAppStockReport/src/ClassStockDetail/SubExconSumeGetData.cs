/*
 * Builds the SQL that reads outsourcing excess-consumption bills from T_SUB_EXCONSUME and its
 * entries for the stock report. GetFullSql and GetQcDataSql each queue one statement of the same
 * shape: entry columns for material, owner, keeper, warehouse, lot, dates and units, plus base and
 * auxiliary quantities, with the stock-unit quantity fixed at 0. They differ in the insert prefix,
 * the date filter and the quantity columns; only the opening statement takes its sign from
 * _bIsInFlag. Joins to material and warehouse data come from the base class helpers
 * LinkMaterialTable and LinkStockTable.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using System.Collections.Generic;
using System.Text;

namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    /// <summary>
    /// 委外超耗单据体数据获取器
    /// </summary>
    public class SubExconSumeGetData : AbstractClassStockDetailGetData
    {
        /// <summary>
        /// The base initialisation runs before FEntryTable is set, so this entry table name is the
        /// one that stays in place.
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            FEntryTable = "T_SUB_EXCONSUMEENTRY";
        }

        /// <summary>
        /// The period statement copies the entry quantities as they are into the base-class
        /// quantity columns, and the whole filter is qzDateFilter plus the parenthesised comFilter,
        /// with no status conditions of its own.
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            // 取普通单据
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(@"{0}
                               SELECT 'SUB_EXCONSUME' AS FFormId ,               --单据类型(FormId)
                                   -- T.FDATE AS FBillDate ,				--单据日期
                                    E.FMATERIALID AS FMATERIALID ,		--物料ID
                                    T.FStockOrgId AS FSTOCKORGID ,		--库存组织ID
                                    E.FOWNERTYPEID AS FOWNERTYPEID ,		--货主类型ID
                                    E.FOWNERID AS FOWNERID ,				--货主ID
                                    E.FKEEPERTYPEID AS FKEEPERTYPEID ,	--保管者类别ID
                                    E.FKEEPERID AS FKEEPERID ,			--保管者ID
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
                                    E.FBASEUNITQTY AS {1} ,			--基本单位数量
                                    0 AS {2} ,				--实退数量
                                    E.FSECACTUALQTY AS {3}			--辅助单位数量
                            FROM T_SUB_EXCONSUME T
                            INNER JOIN T_SUB_EXCONSUMEENTRY E ON T.FID = E.FID ", GetInsertSql(), _sBaseQTY, _sStockQTY, _sAuxQTY).AppendLine();
            // The base helpers append the material and warehouse joins; they must come before
            // WHERE so that comFilter can use any aliases they add.
            LinkMaterialTable(sbSql);
            LinkStockTable(sbSql);
            sbSql.AppendLine(" WHERE ")
                .AppendLine(this.qzDateFilter)
                .AppendLine($" AND ({this.comFilter}) ");
            lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// The opening statement writes to the fixed _qc columns, and _bIsInFlag decides the sign
        /// of the base and auxiliary quantities.
        /// </summary>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            // 取期初单据
            StringBuilder sbSql = new StringBuilder();
            // When _bIsInFlag is true the quantities stay positive; otherwise they are written as
            // 0 minus the value. Example: an entry with FBASEUNITQTY 5 and FSECACTUALQTY 2 gives 5
            // and 2 when the flag is true, and -5 and -2 when it is false.
            sbSql.AppendFormat(@"{0}
                               SELECT 'SUB_EXCONSUME' AS FFormId ,               --单据类型(FormId)
                                   -- T.FDATE AS FBillDate ,				--单据日期
                                    E.FMATERIALID AS FMATERIALID ,		--物料ID
                                    T.FStockOrgId AS FSTOCKORGID ,		--库存组织ID
                                    E.FOWNERTYPEID AS FOWNERTYPEID ,		--货主类型ID
                                    E.FOWNERID AS FOWNERID ,				--货主ID
                                    E.FKEEPERTYPEID AS FKEEPERTYPEID ,	--保管者类别ID
                                    E.FKEEPERID AS FKEEPERID ,			--保管者ID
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
                                    {1} AS FBASEQTY_qc ,			--基本单位数量
                                    0 AS FQTY_qc ,				--实退数量
                                    {2} AS FSECQTY_qc			--辅助单位数量
                            FROM T_SUB_EXCONSUME T
                            INNER JOIN T_SUB_EXCONSUMEENTRY E ON T.FID = E.FID ", GetInsertQcSql(), _bIsInFlag ? "E.FBASEUNITQTY" : "0-E.FBASEUNITQTY", _bIsInFlag ? "E.FSECACTUALQTY" : "0-E.FSECACTUALQTY").AppendLine();
            LinkMaterialTable(sbSql);
            LinkStockTable(sbSql);
            // Uses qcDateFilter in place of qzDateFilter; comFilter is shared with the period
            // statement, so both queries see the same non-date conditions.
            sbSql.AppendLine(" WHERE ")
                .AppendLine(this.qcDateFilter)
                .AppendLine($" AND ({this.comFilter}) ");
            lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
        }
    }
}
