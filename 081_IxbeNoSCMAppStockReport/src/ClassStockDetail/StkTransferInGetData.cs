/*
 * Builds the SQL that copies transfer-in bill entries (the T_STK_STKTRANSFERIN header joined to
 * its entries) into the report's full-data and opening-balance temporary tables. GetFullSql and
 * GetQcDataSql each pick one transfer direction from the inherited _bIsInFlag, pass it to a
 * private builder and append a single parameterless SqlObject to the caller's list. The builders
 * read the destination side of each entry: destination warehouse, location, stock status and lot.
 * They write 0 as the stock-unit quantity and set the sign of the base and auxiliary quantities
 * from the direction. Everything the builders read is inherited: the insert prefixes, the target
 * quantity column names, the date filters, comFilter and FEntryTable.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;

namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    /// <summary>
    /// Supplies the inbound side of a transfer to the class stock detail report, with quantities
    /// counted at the receiving warehouse.
    /// </summary>
    public class StkTransferInGetData : AbstractClassStockDetailGetData
    {
        /// <summary>调出方库存组织</summary>
        private string FOutStockOrgId = "T.FSTOCKOUTORGID";
        //调入批号文本字段
        private string FDestLOT_TEXT = "E.FDESTLOT_TEXT";

        /// <summary>
        /// 初始化全量数据字段清单（用于生成临时表）
        /// </summary>
        public override void InitialFullField()
        {
            // Runs the base setup first and only then assigns FEntryTable, so this table name
            // replaces any value the base set.
            base.InitialFullField();

            FEntryTable = "T_STK_TRANSFERINDATA";
        }
        /// <summary>获取生成全量数据临时表的SQL</summary>
        /// <param name="lstSql">SQL集合</param>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            #region 构建求全量SQL
            StringBuilder sbSql = new StringBuilder();
            // _bIsInFlag picks the direction. True reads GENERAL rows with positive quantities;
            // false reads RETURN rows, whose quantities GetSql negates.
            if (_bIsInFlag)
            {
                sbSql.AppendLine(GetSql("GENERAL"));
            }
            else
            {
                sbSql.AppendLine(GetSql("RETURN"));
            }
            // Each call adds exactly one SqlObject. Its parameter list is empty because every
            // value is already written into the SQL text.
            lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();
            #endregion
        }
        /// <summary>获取生成期初数据临时表的SQL</summary>
        /// <param name="lstSql">SQL集合</param>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            #region 构建求全量SQL
            StringBuilder sbSql = new StringBuilder();
            // Both branches end with positive opening quantities. True passes GENERAL, where
            // GetQcSql keeps E.FBASEQTY as it is. False passes RETURN, where GetQcSql chooses the
            // plain E.FBASEQTY because the flag is false.
            if (_bIsInFlag)
            {
                sbSql.AppendLine(GetQcSql("GENERAL"));
            }
            else
            {
                sbSql.AppendLine(GetQcSql("RETURN"));
            }

            lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();
            #endregion
        }

        /// <summary>转换成全量表SQL</summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string GetSql(string type)
        {
            #region 构建求全量SQL
            // Assembles the full-data statement in order: the base insert prefix, the select list
            // over header T and entry E, the optional joins, then the WHERE clause. The type
            // argument is written into FTRANSFERDIRECT and also sets the quantity signs.
            StringBuilder sbSql = new StringBuilder();
            //源单-基本单位数量
            string sqlBaseQty = " E.FBASEQTY ";
            // The stock-unit quantity column is always the literal 0. Only the base and auxiliary
            // quantities carry values.
            string materialDestQty = " 0";
            string sqlAuxQty = " E.FSECQTY ";

            // For RETURN both quantities are subtracted from zero. An entry with FBASEQTY 5 and
            // FSECQTY 2 is written as -5 and -2.
            if (type == "RETURN")
            {
                sqlBaseQty = " (0-E.FBASEQTY) ";
                materialDestQty = " 0";
                sqlAuxQty = " (0-E.FSECQTY) ";
            }


            // Placeholder {0} is the base insert prefix, {1} to {3} are the target column names
            // held by the base, and {4} to {6} are the quantity expressions chosen above. The
            // warehouse, location, status and lot columns come from the entry's destination
            // fields.
            sbSql.AppendFormat(@"{0}
                                    SELECT  'STK_TRANSFERIN' AS FFormId ,	--单据类型(FormId)
                                            --T.FDATE AS FBillDate ,			--单据日期
                                            E.FMATERIALID AS FMATERIALID ,					--物料ID
                                            T.FStockOrgId AS FStockOrgId,					--库存组织ID
                                            E.FOWNERTYPEID  AS FOWNERTYPEID,					--货主类型ID
                                            E.FOWNERID AS FOWNERID,						--货主ID
                                            E.FKEEPERTYPEID AS FKEEPERTYPEID ,				--保管者类别ID
                                            E.FKEEPERID  AS FKEEPERID ,					--保管者ID
                                            E.FDESTSTOCKID  AS FSTOCKID,					--仓库ID
                                            E.FDESTSTOCKLOCID  AS FStockLocId ,				--仓位
                                            E.FDESTSTOCKSTATUSID AS FSTOCKSTATUSID,				--库存状态 
                                            E.FAUXPROPID ,					--辅助属性
                                            E.FDESTLOT AS FLOTID ,							--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                 --计划跟踪号 
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID AS FUNITID,				--库存单位
                                            E.FSECUNITID AS FSECUNITID,			--辅助单位
                                            {4} AS {1},			--基本单位数量
                                            {5} AS {2},					--库存单位数量
                                            {6} AS {3}			--辅助单位数量
                                    FROM    T_STK_STKTRANSFERIN T
                                            INNER JOIN T_STK_STKTRANSFERINENTRY E ON T.FID = E.FID
                                    ", this.GetInsertSql(), this._sBaseQTY, this._sStockQTY, this._sAuxQTY, sqlBaseQty, materialDestQty, sqlAuxQty).AppendLine();

            // Joins the material table under alias TM only when the base reports that the filter
            // needs it.
            if (FilterIncludeMaterial())
            {
                sbSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON E.FMATERIALID=TM.FMATERIALID ");
            }

            // Joins the warehouse table under alias TBS only when the base reports that the filter
            // needs it. The join key is the destination warehouse, matching the FSTOCKID column
            // written above.
            if (FilterIncludeStock())
            {
                sbSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON E.FDESTSTOCKID=TBS.FSTOCKID ");
            }

            // The clause ends with AND, so qzDateFilter must be a complete condition. comFilter
            // must also be a non-empty condition, because it is wrapped in AND (...).
            sbSql.AppendLine(string.Format(" WHERE  FOBJECTTYPEID = 'STK_TRANSFERIN' AND T.FISGENFORIOS <> '1' AND  FTRANSFERDIRECT='{0}' AND ", type));
            sbSql.AppendLine(this.qzDateFilter);
            // Replaces every occurrence of the inherited lot reference FLotNo in comFilter with
            // E.FDESTLOT_TEXT, so a lot condition is tested against the entry's destination lot
            // text.
            sbSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter.Replace(FLotNo, FDestLOT_TEXT)));
            #endregion

            return sbSql.ToString();
        }

        /// <summary>转换成期初表SQL</summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string GetQcSql(string type)
        {
            #region 构建全量SQL
            // Builds the opening-balance statement with the same select list and joins as GetSql.
            // It differs in three ways: it uses the base's opening insert prefix, writes to
            // FBASEQTY_qc, FQTY_qc and FSECQTY_qc, and filters with qcDateFilter.
            StringBuilder sbSql = new StringBuilder();
            //取期初数据使用，基本单位数量
            string sqlBaseQty = _bIsInFlag ? " E.FBASEQTY " : "0-E.FBASEQTY";
            string materialDestQty = " 0";
            string sqlAuxQty = _bIsInFlag ? " E.FSECQTY " : "0-E.FSECQTY";

            // The sign depends on both type and _bIsInFlag. GENERAL is positive when the flag is
            // true and negative when it is false; RETURN reverses both cases. For example, RETURN
            // with the flag false turns 5 into 5.
            if (type == "RETURN")
            {
                sqlBaseQty = _bIsInFlag ? " (0-E.FBASEQTY) " : "E.FBASEQTY";
                materialDestQty = " 0";
                sqlAuxQty = _bIsInFlag ? " (0-E.FSECQTY) " : "E.FSECQTY";
            }

            sbSql.AppendFormat(@"{0}
                                    SELECT  'STK_TRANSFERIN' AS FFormId ,	--单据类型(FormId)
                                            --T.FDATE AS FBillDate ,			--单据日期
                                            E.FMATERIALID AS FMATERIALID ,					--物料ID
                                            T.FStockOrgId AS FStockOrgId,					--库存组织ID
                                            E.FOWNERTYPEID  AS FOWNERTYPEID,					--货主类型ID
                                            E.FOWNERID AS FOWNERID,						--货主ID
                                            E.FKEEPERTYPEID AS FKEEPERTYPEID ,				--保管者类别ID
                                            E.FKEEPERID  AS FKEEPERID ,					--保管者ID
                                            E.FDESTSTOCKID  AS FSTOCKID,					--仓库ID
                                            E.FDESTSTOCKLOCID  AS FStockLocId ,				--仓位
                                            E.FDESTSTOCKSTATUSID AS FSTOCKSTATUSID,				--库存状态 
                                            E.FAUXPROPID ,					--辅助属性
                                            E.FDESTLOT AS FLOTID ,							--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                 --计划跟踪号 
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID AS FUNITID,				--库存单位
                                            E.FSECUNITID AS FSECUNITID,			--辅助单位
                                            {1} AS FBASEQTY_qc,			--基本单位数量
                                            {2} AS FQTY_qc,					--库存单位数量
                                            {3} AS FSECQTY_qc			--辅助单位数量
                                    FROM    T_STK_STKTRANSFERIN T
                                            INNER JOIN T_STK_STKTRANSFERINENTRY E ON T.FID = E.FID
                                    ", this.GetInsertQcSql(), sqlBaseQty, materialDestQty, sqlAuxQty).AppendLine();

            if (FilterIncludeMaterial())
            {
                sbSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON E.FMATERIALID=TM.FMATERIALID ");
            }

            if (FilterIncludeStock())
            {
                sbSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON E.FDESTSTOCKID=TBS.FSTOCKID ");
            }

            sbSql.AppendLine(string.Format(" WHERE  FOBJECTTYPEID = 'STK_TRANSFERIN'  AND T.FISGENFORIOS <> '1' AND  FTRANSFERDIRECT='{0}' AND ", type));
            // Opening rows use the inherited qcDateFilter, and the WHERE text must again be a
            // complete condition after the trailing AND.
            sbSql.AppendLine(this.qcDateFilter);
            sbSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter.Replace(FLotNo, FDestLOT_TEXT)));
            #endregion

            return sbSql.ToString();
        }

        /// <summary>判断是否为转入</summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private bool isTransFerIn(string type)
        {
            bool blnResult = false;
            // Returns true for GENERAL while _bIsInFlag is set and for RETURN while it is not;
            // every other combination, including any other string, gives false.
            if ((_bIsInFlag && type == "GENERAL") ||
                (!_bIsInFlag && type == "RETURN"))
            {
                blnResult = true;
            }

            return blnResult;
        }
    }
}
