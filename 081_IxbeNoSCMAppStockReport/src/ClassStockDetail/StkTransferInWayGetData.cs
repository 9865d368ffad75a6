/*
 * Builds the in-transit stock SQL for inbound transfer documents (T_STK_STKTRANSFERIN) in the
 * stock detail report, both for the query period and for the opening balance. Each mode emits two
 * INSERT…SELECT statements. Direction 'A' takes the sending side: source fields and
 * T.FSTOCKOUTORGID. Direction 'B' takes the document's own stock organization and destination
 * fields. Quantities add path loss to the entry quantity; period rows carry the sum and opening
 * rows carry it negated. Inherited filters are reused per direction by replacing the organization
 * or lot column name in their text.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.App.Core;
using System;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;

namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    /// <summary>
    /// 调拨中转库存取数
    /// </summary>
    public class StkTransferInWayGetData : AbstractClassStockDetailGetData
    {

        #region 变量

        #region 外调
        /// <summary>
        /// Substituted for FFullStockOrgId in direction A filters, so organization conditions test
        /// the sending organization selected by those queries.
        /// </summary>
        private string FOutStockOrgId = "T.FSTOCKOUTORGID";
        /// <summary>
        /// Substituted for FLotNo in direction B common filters, so lot number conditions test the
        /// destination lot text.
        /// </summary>
        private string FDestLOT_TEXT = "E.FDESTLOT_TEXT";
        #endregion
        #endregion

        #region 变量

        #region 来自父类的变量的重新赋值
        /// <summary>
        /// 初始化转储路线相关的字段
        /// </summary>
        public override void InitialFullField()
        {
            // The base initialization runs first so that the entry table assigned next is not
            // overwritten by it.
            base.InitialFullField();
            FEntryTable = "T_STK_TRANSFERINDATA";
        }
        #endregion
        #endregion

        #region 取数

        /// <summary>
        /// 取转储在途sql
        /// </summary>
        /// <param name="lstSql"></param>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            /* 1.外调按转入库存组织取，即取单据的转出库存组织，直接取转出记录
               2.内调按转出库存组织取，即取单据的库存组织，直接取收货方记录
             */
            lstSql.Add(new SqlObject(this.GetVADateSql(), new List<SqlParam>()));//1.转入方外调
            // Both statements are added on every call, A before B, and each inserts its own rows.
            lstSql.Add(new SqlObject(this.GetVBDateSql(), new List<SqlParam>()));//2.转出方内调
        }
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            // 1.1.转入方外调
            lstSql.Add(new SqlObject(this.GetVAQcDateSql(), new List<SqlParam>()));

            // 1.2.转出方内调
            lstSql.Add(new SqlObject(this.GetVBQcDateSql(), new List<SqlParam>()));
        }

        /// <summary>
        /// 外调单
        /// </summary>
        /// <returns></returns>
        private string GetVADateSql()
        {
            StringBuilder sbSql = new StringBuilder();
            // Direction A selects the source material, stock, location, BOM, MTO number and dates,
            // with the 'out' owner and keeper and the sending organization. Path loss is added:
            // FBASEQTY 10 with FBASEPATHLOSSQTY 2 gives 12. The stock-unit column stays 0.
            sbSql.AppendFormat(@"{0}
                                    SELECT  'STK_TRANSFERIN' AS FFormId ,	--单据类型(FormId)
                                            --T.FDATE AS FBillDate ,			--单据日期
                                            E.FSRCMATERIALID AS FMATERIALID ,					--物料ID
                                            T.FSTOCKOUTORGID AS FStockOrgId ,					--库存组织ID
                                            E.FOwnerTypeOutID  AS FOWNERTYPEID,					--货主类型ID
                                            E.FOwnerOutID AS FOWNERID,						--货主ID
                                            E.FKeeperTypeOutID  AS FKEEPERTYPEID,				--保管者类别ID
                                            E.FKeeperOutID  AS FKEEPERID,					--保管者ID
                                            E.FSrcStockID  AS FSTOCKID,					--仓库ID
                                            E.FSrcStockLocID  AS FStockLocId ,				--仓位
                                            E.FSrcStockStatusID AS FSTOCKSTATUSID,				--库存状态
                                            E.FAUXPROPID ,					--辅助属性
                                            E.FLOT AS FLOTID ,							--批号
                                            E.FSrcPRODUCEDATE ,					--生产日期
                                            E.FSrcEXPIRYDATE ,					--有效期至
                                            E.FSrcBOMID ,						--BOMID
                                            E.FSrcMTONO AS FMTONO ,                 --计划跟踪号 
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID AS FUNITID,				--库存单位
                                            E.FSECUNITID AS FSECUNITID,			--辅助单位
                                            E.FBASEQTY+TE.FBASEPATHLOSSQTY AS {1},			--基本单位数量
                                            0 AS {2},					--库存单位数量
                                            E.FSECQTY+TE.FSECPATHLOSSQTY AS {3}			--辅助单位数量
                                    FROM    T_STK_STKTRANSFERIN T
                                            INNER JOIN T_STK_STKTRANSFERINENTRY E ON T.FID = E.FID
                                            INNER JOIN T_STK_STKTRANSFERINENTRY_T TE ON E.FENTRYID=TE.FENTRYID
                                    ", this.GetInsertSql(), _sBaseQTY, _sStockQTY, _sAuxQTY).AppendLine();
            // Material and stock tables are joined, as TM and TBS, only when FilterIncludeMaterial
            // or FilterIncludeStock returns true; as inner joins they also drop entries that have
            // no row there.
            if (this.FilterIncludeMaterial())
            {
                sbSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON E.FSRCMATERIALID=TM.FMATERIALID ");
            }
            if (this.FilterIncludeStock())
            {
                sbSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON E.FSrcStockID=TBS.FSTOCKID ");
            }
            // Documents with FISGENFORIOS = '1' are excluded. This line ends in AND, so
            // qzDateFilter must be a non-empty condition without a leading AND.
            sbSql.AppendLine("  WHERE T.FVESTONWAY ='A'  AND  FOBJECTTYPEID = 'STK_TRANSFERIN'  AND T.FISGENFORIOS <> '1' AND ");
            // The organization column is rewritten to T.FSTOCKOUTORGID to match the organization
            // selected above.
            sbSql.AppendLine(qzDateFilter.Replace(FFullStockOrgId, FOutStockOrgId));
            // The common filter is wrapped in parentheses so any OR inside it stays bound by the
            // surrounding AND.
            sbSql.AppendLine(string.Format(" AND ({0}) ", comFilter.Replace(FFullStockOrgId, FOutStockOrgId)));
            return sbSql.ToString();
        }

        /// <summary>
        /// 内调单
        /// </summary>
        /// <returns></returns>
        private string GetVBDateSql()
        {
            StringBuilder sbSql = new StringBuilder();
            // Direction B selects the document's stock organization, the destination stock,
            // location and lot, and the entry's own owner, keeper, dates, BOM and MTO number;
            // stock status still comes from the source status column.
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
                                            E.FSrcStockStatusID AS FSTOCKSTATUSID,				--库存状态 
                                            E.FAUXPROPID ,					--辅助属性
                                            E.FDESTLOT AS FLOTID ,							--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                 --计划跟踪号 
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID AS FUNITID,				--库存单位
                                            E.FSECUNITID AS FSECUNITID,			--辅助单位
                                            E.FBASEQTY+TE.FBASEPATHLOSSQTY AS {1},			--基本单位数量
                                            0 AS {2},					--库存单位数量
                                            E.FSECQTY+TE.FSECPATHLOSSQTY AS {3}			--辅助单位数量
                                    FROM    T_STK_STKTRANSFERIN T
                                            INNER JOIN T_STK_STKTRANSFERINENTRY E ON T.FID = E.FID
                                            INNER JOIN T_STK_STKTRANSFERINENTRY_T TE ON E.FENTRYID=TE.FENTRYID
                                    ", this.GetInsertSql(), _sBaseQTY, _sStockQTY, _sAuxQTY).AppendLine();
            if (this.FilterIncludeMaterial())
            {
                sbSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON E.FMATERIALID=TM.FMATERIALID ");
            }
            if (this.FilterIncludeStock())
            {
                // The stock join follows the destination stock, the same column selected as
                // FSTOCKID.
                sbSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON E.FDESTSTOCKID=TBS.FSTOCKID ");
            }
            sbSql.AppendLine("  WHERE  T.FVESTONWAY ='B'  AND  FOBJECTTYPEID = 'STK_TRANSFERIN' AND T.FISGENFORIOS <> '1'  AND ");
            // No organization rewrite here: the date filter keeps the base class's column, which
            // suits the document's own stock organization selected above.
            sbSql.AppendLine(qzDateFilter);
            // Lot conditions move from FLotNo to E.FDESTLOT_TEXT, because this direction reports
            // the destination lot.
            sbSql.AppendLine(string.Format(" AND ({0}) ", comFilter.Replace(FLotNo, FDestLOT_TEXT)));
            return sbSql.ToString();
        }

        /// <summary>
        /// Opening-balance counterpart of GetVADateSql, with the same columns, joins and
        /// organization rewrite. Rows go through GetInsertQcSql into the _qc columns and are
        /// limited by qcDateFilter instead of qzDateFilter.
        /// </summary>
        private string GetVAQcDateSql()
        {
            StringBuilder sbSql = new StringBuilder();
            // Quantities are negated: FBASEQTY 10 with FBASEPATHLOSSQTY 2 gives -12 here, where
            // GetVADateSql gives +12 for the same entry.
            sbSql.AppendFormat(@"{0}
                                    SELECT  'STK_TRANSFERIN' AS FFormId ,	--单据类型(FormId)
                                            --T.FDATE AS FBillDate ,			--单据日期
                                            E.FSRCMATERIALID AS FMATERIALID ,					--物料ID
                                            T.FSTOCKOUTORGID AS FStockOrgId ,					--库存组织ID
                                            E.FOwnerTypeOutID  AS FOWNERTYPEID,					--货主类型ID
                                            E.FOwnerOutID AS FOWNERID,						--货主ID
                                            E.FKeeperTypeOutID  AS FKEEPERTYPEID,				--保管者类别ID
                                            E.FKeeperOutID  AS FKEEPERID,					--保管者ID
                                            E.FSrcStockID  AS FSTOCKID,					--仓库ID
                                            E.FSrcStockLocID  AS FStockLocId ,				--仓位
                                            E.FSrcStockStatusID AS FSTOCKSTATUSID,				--库存状态
                                            E.FAUXPROPID ,					--辅助属性
                                            E.FLOT AS FLOTID ,							--批号
                                            E.FSrcPRODUCEDATE ,					--生产日期
                                            E.FSrcEXPIRYDATE ,					--有效期至
                                            E.FSrcBOMID ,						--BOMID
                                            E.FSrcMTONO AS FMTONO ,                 --计划跟踪号 
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID AS FUNITID,				--库存单位
                                            E.FSECUNITID AS FSECUNITID,			--辅助单位
                                            0-E.FBASEQTY-TE.FBASEPATHLOSSQTY AS {1},			--基本单位数量
                                            0 AS {2},					--库存单位数量
                                            0-E.FSECQTY-TE.FSECPATHLOSSQTY AS {3}			--辅助单位数量
                                    FROM    T_STK_STKTRANSFERIN T
                                            INNER JOIN T_STK_STKTRANSFERINENTRY E ON T.FID = E.FID 
                                            INNER JOIN T_STK_STKTRANSFERINENTRY_T TE ON E.FENTRYID=TE.FENTRYID
                                    ", this.GetInsertQcSql(), "FBASEQTY_qc", "FQTY_qc", "FSECQTY_qc").AppendLine();
            if (this.FilterIncludeMaterial())
            {
                sbSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON E.FSRCMATERIALID=TM.FMATERIALID ");
            }
            if (this.FilterIncludeStock())
            {
                sbSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON E.FSrcStockID=TBS.FSTOCKID ");
            }
            sbSql.AppendLine("  WHERE T.FVESTONWAY ='A'  AND  FOBJECTTYPEID = 'STK_TRANSFERIN'  AND T.FISGENFORIOS <> '1' AND ");
            // qcDateFilter follows the trailing AND, so it must likewise be a non-empty condition
            // without a leading AND.
            sbSql.AppendLine(qcDateFilter.Replace(FFullStockOrgId, FOutStockOrgId));
            sbSql.AppendLine(string.Format(" AND ({0}) ", comFilter.Replace(FFullStockOrgId, FOutStockOrgId)));
            return sbSql.ToString();
        }

        /// <summary>
        /// Opening-balance counterpart of GetVBDateSql: destination-side fields, negated quantities
        /// in the _qc columns, and no organization rewrite.
        /// </summary>
        private string GetVBQcDateSql()
        {
            StringBuilder sbSql = new StringBuilder();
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
                                            E.FSrcStockStatusID AS FSTOCKSTATUSID,				--库存状态 
                                            E.FAUXPROPID ,					--辅助属性
                                            E.FDESTLOT AS FLOTID ,							--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                 --计划跟踪号 
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID AS FUNITID,				--库存单位
                                            E.FSECUNITID AS FSECUNITID,			--辅助单位
                                            0-E.FBASEQTY-TE.FBASEPATHLOSSQTY AS {1},			--基本单位数量
                                            0 AS {2},					--库存单位数量
                                            0-E.FSECQTY-TE.FSECPATHLOSSQTY AS {3}			--辅助单位数量
                                    FROM    T_STK_STKTRANSFERIN T
                                            INNER JOIN T_STK_STKTRANSFERINENTRY E ON T.FID = E.FID
                                            INNER JOIN T_STK_STKTRANSFERINENTRY_T TE ON E.FENTRYID=TE.FENTRYID
                                    ", this.GetInsertQcSql(), "FBASEQTY_qc", "FQTY_qc", "FSECQTY_qc").AppendLine();

            if (this.FilterIncludeMaterial())
            {
                sbSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON E.FMATERIALID=TM.FMATERIALID ");
            }
            if (this.FilterIncludeStock())
            {
                sbSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON E.FDESTSTOCKID=TBS.FSTOCKID ");
            }
            sbSql.AppendLine("  WHERE  T.FVESTONWAY ='B'  AND  FOBJECTTYPEID = 'STK_TRANSFERIN'  AND T.FISGENFORIOS <> '1'  AND ");
            // The opening date filter is used as given, matching the document's own stock
            // organization.
            sbSql.AppendLine(qcDateFilter);
            // Lot conditions are redirected to the destination lot text, as in GetVBDateSql.
            sbSql.AppendLine(string.Format(" AND ({0}) ", comFilter.Replace(FLotNo, FDestLOT_TEXT)));
            return sbSql.ToString();
        }
        #endregion
    }
}
