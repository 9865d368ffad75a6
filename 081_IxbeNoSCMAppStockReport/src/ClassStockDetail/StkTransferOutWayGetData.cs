/*
 * Builds the SQL that reads transfer-out bills for the report, split by the header flag
 * FVESTONWAY. Bills flagged 'A' are read on the outgoing side (source material, stock org, source
 * warehouse, lot) and bills flagged 'B' on the receiving side (destination material, stock-in org,
 * destination warehouse, destination lot). GetFullSql and GetQcDataSql each queue one 'A'
 * statement and then one 'B' statement, each prefixed by GetInsertSql or GetInsertQcSql text. All
 * four skip bills whose FISGENFORIOS is '1', and the 'B' ones rewrite the inherited filter strings
 * by text replacement before appending them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    /// <summary>
    /// 分步式调出单据体数据获取器
    /// </summary>
    public class StkTransferOutWayGetData : AbstractClassStockDetailGetData
    {
        /// <summary>
        /// Runs the base initialisation first and then sets the entry table, so this assignment is
        /// the value left in FEntryTable even if the base call also sets it.
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            FEntryTable = "T_STK_TRANSFEROUTDATA";
        }

        /// <summary>
        /// Queues two statements, outgoing side ('A') first and receiving side ('B') second; each
        /// is plain SQL text with an empty parameter list, because every filter value is already
        /// inlined in the text.
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            lstSql.Add(new SqlObject(GetVADateSql(), new List<SqlParam>()));
            lstSql.Add(new SqlObject(GetVBDateSql(), new List<SqlParam>()));
        }
        /// <summary>
        /// Opening-balance counterpart of GetFullSql: it uses the same 'A' then 'B' order but the
        /// opening date filter and the fixed _qc column names.
        /// </summary>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            lstSql.Add(new SqlObject(GetVAQcDateSql(), new List<SqlParam>()));
            lstSql.Add(new SqlObject(GetVBQcDateSql(), new List<SqlParam>()));
        }
        /// <summary>
        /// Builds the period statement for 'A' bills, taking material, stock org, warehouse,
        /// location, lot, dates, BOM and tracking number from the source-side columns of the entry.
        /// </summary>
        private string GetVADateSql()
        {
            // 取普通单据
            StringBuilder sb = new StringBuilder();
            // {0} is the insert prefix and {1} to {3} are the base, stock and auxiliary quantity
            // column names from the base class; the stock-unit quantity is always written as 0,
            // and base and auxiliary quantities are copied without a sign change.
            sb.AppendFormat(@"{0}
                                    SELECT  'STK_TRANSFEROUT' AS FFormId ,	--单据类型(FormId)
                                            --T.FDATE AS FBillDate ,			--单据日期
                                            E.FMATERIALID AS FMATERIALID,					--物料ID
                                            T.FSTOCKORGID  AS FSTOCKORGID,					--库存组织ID
                                            E.FOwnerTypeID  AS FOWNERTYPEID ,					--货主类型ID
                                            E.FOwnerID  AS FKEEPERTYPEID,						--货主ID
                                            E.FKeeperTypeID ,				--保管者类别ID
                                            E.FKeeperID  AS FKEEPERID  ,					--保管者ID
                                            E.FSrcStockID  AS FSTOCKID ,					--仓库ID
                                            E.FSrcStockLocID AS FStockLocId ,				--仓位
                                            E.FDESTSTOCKSTATUSID   AS FSTOCKSTATUSID ,				--库存状态
                                            E.FAUXPROPID ,					--辅助属性
                                            E.FLOT AS FLOTID,							--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                 --计划跟踪号 
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID AS FUNITID,				--库存单位
                                            E.FSECUNITID AS FSECUNITID,			--辅助单位
                                            E.FBASEQTY  AS {1},			--基本单位数量
                                            0 AS {2},					--库存单位数量
                                            E.FSECQTY AS {3}		--辅助单位数量
                                    FROM    T_STK_STKTRANSFEROUT T
                                            INNER JOIN T_STK_STKTRANSFEROUTENTRY E ON T.FID = E.FID
                                    ", GetInsertSql(), _sBaseQTY, _sStockQTY, _sAuxQTY).AppendLine();
            // The material join is added only when FilterIncludeMaterial reports true, so any
            // material condition in comFilter that relies on alias TM is matched by this join;
            // here it is keyed on the source material.
            if (FilterIncludeMaterial())
            {
                sb.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON E.FMATERIALID=TM.FMATERIALID ");
            }
            // Same rule for the warehouse table under alias TBS, keyed on the source warehouse so
            // warehouse conditions apply to where goods leave.
            if (FilterIncludeStock())
            {
                sb.AppendLine(" INNER JOIN T_BD_STOCK TBS ON E.FSRCSTOCKID=TBS.FSTOCKID ");
            }
            // The WHERE clause ends with a trailing AND so that qzDateFilter can follow directly;
            // comFilter is wrapped in parentheses so any OR inside it cannot escape the AND chain.
            sb.AppendLine(" WHERE T.FVESTONWAY='A'  AND T.FISGENFORIOS <> '1' AND ")
                .AppendLine(this.qzDateFilter)
                .AppendLine($" AND ({this.comFilter}) ");
            return sb.ToString();
        }
        /// <summary>
        /// Builds the period statement for 'B' bills from the destination-side columns and the
        /// stock-in organisation, so the goods are counted where they arrive.
        /// </summary>
        private string GetVBDateSql()
        {
            // 取普通单据
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(@"{0}
                                    SELECT  'STK_TRANSFEROUT' AS FFormId ,	--单据类型(FormId)
                                            --T.FDATE AS FBillDate ,			--单据日期
                                            E.FDESTMATERIALID AS FMATERIALID,					--物料ID
                                            T.FSTOCKINORGID AS FSTOCKORGID,					--库存组织ID
                                            E.FOwnerTypeInID  AS FOWNERTYPEID ,					--货主类型ID
                                            E.FOwnerInID AS FOWNERID ,						--货主ID
                                            E.FKeeperTypeInID  AS FKEEPERTYPEID ,				--保管者类别ID
                                            E.FKeeperInID AS FKEEPERID  ,					--保管者ID
                                            E.FDestStockID AS FSTOCKID ,					--仓库ID
                                            E.FDestStockLocID AS FStockLocId ,				--仓位
                                            E.FDestStockStatusID  AS FSTOCKSTATUSID ,				--库存状态 
                                            E.FAUXPROPID ,					--辅助属性
                                            E.FDESTLOT AS FLOTID,							--批号
                                            E.FDESTPRODUCEDATE ,					--生产日期
                                            E.FDESTEXPIRYDATE ,					--有效期至
                                            E.FDESTBOMID ,						--BOMID
                                            E.FDESTMTONO AS FMTONO ,                 --计划跟踪号
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID AS FUNITID,				--库存单位
                                            E.FSECUNITID AS FSECUNITID,			--辅助单位
                                            E.FBASEQTY  AS {1},			--基本单位数量
                                            0 AS {2},					--库存单位数量
                                            E.FSECQTY AS {3}		--辅助单位数量
                                    FROM    T_STK_STKTRANSFEROUT T
                                            INNER JOIN T_STK_STKTRANSFEROUTENTRY E ON T.FID = E.FID
                                    ", GetInsertSql(), _sBaseQTY, _sStockQTY, _sAuxQTY).AppendLine();
            // Material join keyed on the destination material, matching the material column this
            // statement selects.
            if (FilterIncludeMaterial())
            {
                sb.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON E.FDESTMATERIALID=TM.FMATERIALID ");
            }
            // Warehouse join keyed on the destination warehouse, so TBS conditions in comFilter
            // are tested against the receiving warehouse.
            if (FilterIncludeStock())
            {
                sb.AppendLine(" INNER JOIN T_BD_STOCK TBS ON E.FDestStockID=TBS.FSTOCKID ");
            }
            // Filters written against the stock org column are pointed at the stock-in org: every
            // occurrence of the text in FFullStockOrgId becomes T.FSTOCKINORGID, and in comFilter
            // every occurrence of FLotNo becomes E.FDESTLOT_TEXT. The replacement is plain text,
            // so it also hits any longer name that contains that text.
            sb.AppendLine(" WHERE T.FVESTONWAY='B'  AND T.FISGENFORIOS <> '1' AND ")
                .AppendLine(this.qzDateFilter.Replace(FFullStockOrgId, FInStockOrgId))
                .AppendLine($" AND ({this.comFilter.Replace(FFullStockOrgId, FInStockOrgId).Replace(FLotNo, FDestLOT_TEXT)}) ");
            return sb.ToString();
        }
        /// <summary>
        /// Opening-balance version of the 'B' statement: same columns, joins and text rewrites as
        /// GetVBDateSql, but driven by qcDateFilter.
        /// </summary>
        private string GetVBQcDateSql()
        {
            // 取期初单据
            StringBuilder sb = new StringBuilder();
            // Quantities go into the literal columns FBASEQTY_qc, FQTY_qc and FSECQTY_qc instead
            // of the base-class names, and are copied unsigned; unlike some other readers, no
            // _bIsInFlag test changes their sign here.
            sb.AppendFormat(@"{0}
                                    SELECT  'STK_TRANSFEROUT' AS FFormId ,	--单据类型(FormId)
                                            --T.FDATE AS FBillDate ,			--单据日期
                                            E.FDESTMATERIALID AS FMATERIALID,					--物料ID
                                            T.FSTOCKINORGID AS FSTOCKORGID,					--库存组织ID
                                            E.FOwnerTypeInID  AS FOWNERTYPEID ,					--货主类型ID
                                            E.FOwnerInID AS FOWNERID ,						--货主ID
                                            E.FKeeperTypeInID  AS FKEEPERTYPEID ,				--保管者类别ID
                                            E.FKeeperInID AS FKEEPERID  ,					--保管者ID
                                            E.FDestStockID AS FSTOCKID ,					--仓库ID
                                            E.FDestStockLocID AS FStockLocId ,				--仓位
                                            E.FDestStockStatusID  AS FSTOCKSTATUSID ,				--库存状态 
                                            E.FAUXPROPID ,					--辅助属性
                                            E.FDESTLOT AS FLOTID,							--批号
                                            E.FDESTPRODUCEDATE ,					--生产日期
                                            E.FDESTEXPIRYDATE ,					--有效期至
                                            E.FDESTBOMID ,						--BOMID
                                            E.FDESTMTONO AS FMTONO ,                 --计划跟踪号
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID AS FUNITID,				--库存单位
                                            E.FSECUNITID AS FSECUNITID,			--辅助单位
                                            E.FBASEQTY  AS {1},			--基本单位数量
                                            0 AS {2},					--库存单位数量
                                            E.FSECQTY AS {3}		--辅助单位数量
                                    FROM    T_STK_STKTRANSFEROUT T
                                            INNER JOIN T_STK_STKTRANSFEROUTENTRY E ON T.FID = E.FID
                                    ", GetInsertQcSql(), "FBASEQTY_qc", "FQTY_qc", "FSECQTY_qc").AppendLine();
            if (FilterIncludeMaterial())
            {
                sb.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON E.FDESTMATERIALID=TM.FMATERIALID ");
            }
            if (FilterIncludeStock())
            {
                sb.AppendLine(" INNER JOIN T_BD_STOCK TBS ON E.FDestStockID=TBS.FSTOCKID ");
            }
            // Both qcDateFilter and comFilter are rewritten as in GetVBDateSql, so the opening
            // rows are filtered by the stock-in org and the destination lot.
            sb.AppendLine(" WHERE T.FVESTONWAY='B'  AND T.FISGENFORIOS <> '1' AND ")
                .AppendLine(this.qcDateFilter.Replace(FFullStockOrgId, FInStockOrgId))
                .AppendLine($" AND ({this.comFilter.Replace(FFullStockOrgId, FInStockOrgId).Replace(FLotNo, FDestLOT_TEXT)}) ");
            return sb.ToString();
        }
        /// <summary>
        /// Opening-balance version of the 'A' statement: source-side columns and unrewritten
        /// filters, but qcDateFilter and the _qc quantity columns.
        /// </summary>
        private string GetVAQcDateSql()
        {
            // 取期初单据
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(@"{0}
                                    SELECT  'STK_TRANSFEROUT' AS FFormId ,	--单据类型(FormId)
                                            --T.FDATE AS FBillDate ,			--单据日期
                                            E.FMATERIALID AS FMATERIALID,					--物料ID
                                            T.FSTOCKORGID  AS FSTOCKORGID,					--库存组织ID
                                            E.FOwnerTypeID  AS FOWNERTYPEID ,					--货主类型ID
                                            E.FOwnerID  AS FKEEPERTYPEID,						--货主ID
                                            E.FKeeperTypeID ,				--保管者类别ID
                                            E.FKeeperID  AS FKEEPERID  ,					--保管者ID
                                            E.FSrcStockID  AS FSTOCKID ,					--仓库ID
                                            E.FSrcStockLocID AS FStockLocId ,				--仓位
                                            E.FDESTSTOCKSTATUSID   AS FSTOCKSTATUSID ,				--库存状态
                                            E.FAUXPROPID ,					--辅助属性
                                            E.FLOT AS FLOTID,							--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                 --计划跟踪号 
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID AS FUNITID,				--库存单位
                                            E.FSECUNITID AS FSECUNITID,			--辅助单位
                                            E.FBASEQTY  AS {1},			--基本单位数量
                                            0 AS {2},					--库存单位数量
                                            E.FSECQTY AS {3}		--辅助单位数量
                                    FROM    T_STK_STKTRANSFEROUT T
                                            INNER JOIN T_STK_STKTRANSFEROUTENTRY E ON T.FID = E.FID
                                    ", GetInsertQcSql(), "FBASEQTY_qc", "FQTY_qc", "FSECQTY_qc").AppendLine();
            // Material and warehouse joins follow the source side here, the same keys as
            // GetVADateSql.
            if (FilterIncludeMaterial())
            {
                sb.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON E.FMATERIALID=TM.FMATERIALID ");
            }
            if (FilterIncludeStock())
            {
                sb.AppendLine(" INNER JOIN T_BD_STOCK TBS ON E.FSRCSTOCKID=TBS.FSTOCKID ");
            }
            // Unlike the 'B' side, the filters are appended as they stand, because this statement
            // already selects T.FSTOCKORGID and the source lot.
            sb.AppendLine(" WHERE T.FVESTONWAY='A'  AND T.FISGENFORIOS <> '1' AND ")
                .AppendLine(this.qcDateFilter)
                .AppendLine($" AND ({this.comFilter}) ");
            return sb.ToString();
        }

        /// <summary>
        /// Text that replaces FFullStockOrgId in the 'B' filters, so stock-org conditions test the
        /// receiving organisation.
        /// </summary>
        private string FInStockOrgId = "T.FSTOCKINORGID";
        /// <summary>
        /// Text that replaces FLotNo in the 'B' general filter, so lot conditions compare against
        /// the destination lot text.
        /// </summary>
        private string FDestLOT_TEXT = "E.FDESTLOT_TEXT";
    }
}
