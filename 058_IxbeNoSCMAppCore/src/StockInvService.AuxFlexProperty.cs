/*
 * Checks whether inventory rows exist that match lines of T_STK_MISDELIVERY documents and whose
 * quantities round to zero or disagree between base and secondary units. Both public methods build
 * the same COUNT query over T_STK_INVENTORY, joined to material, unit and delivery tables. Each
 * appends an optional filter from the caller and returns true when the count is above zero. They
 * differ only in their conditions: IsExistsAuditData requires FDOCUMENTSTATUS 'B' and a nonzero
 * base quantity, while IsExistsDeleData requires a status other than 'B'. A private nested class
 * holds three strings for an auxiliary flexible property.
 */
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.ListFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.SCM;
using static IxbeNo.Core.SCM.Common;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 库存单据Service
    /// </summary>
    public partial class StockInvService : IStockInvService
    {
        /// <summary>
        /// 判断校验失败的单据是否满足条件的数据
        /// </summary>
        public bool IsExistsAuditData(Context ctx, string sFilterSql)
        {
            // Stays false unless the count query finds at least one row.
            bool checkResult = false;
            StringBuilder sbSql = new StringBuilder();
            // A delivery entry must match the stock row on every listed dimension: units, aux
            // property, status, lot, BOM, MTO and project numbers, owner, keeper, stock and
            // location. The dates compare NULL-safely, since plain = fails when both sides are
            // NULL. The material is matched by master id, either in the stock org or in any use
            // org when a BD_MATERIAL row with FSTRATEGYTYPE 1 exists. {0} is the user's LCID. {1}
            // adds the filter with " AND ", so sFilterSql must be a bare predicate over these
            // aliases, and null or empty adds nothing.
            sbSql.AppendFormat(@" 
	                                SELECT  COUNT(1)
	                                 FROM
	                                T_STK_INVENTORY T
                                            INNER JOIN T_BD_MATERIAL BM on (BM.FMASTERID = T.FMATERIALID  AND (BM.FUSEORGID = T.FSTOCKORGID 
									                                    OR EXISTS ( 	SELECT 1 FROM T_META_BASEDATATYPE BT 
											                                WHERE (BT.FBASEDATATYPEID = 'BD_MATERIAL' AND BT.FSTRATEGYTYPE = 1)
												                                ) ) )
                                            LEFT JOIN T_BD_MATERIAL_L BM_L on BM.FMATERIALID = BM_L.FMATERIALID AND BM_L.FLOCALEID = {0}
                                            INNER JOIN T_BD_MATERIALSTOCK T1 on BM.FMATERIALID = T1.FMATERIALID
                                            LEFT JOIN T_BD_MATERIALGROUP BMG on BM.FMATERIALGROUP = BMG.FID
                                            LEFT JOIN T_BD_MATERIALGROUP_L BMG_L on BMG_L.FID = BMG.FID
                                            INNER JOIN T_BD_MATERIALBASE BMB on BM.FMATERIALID = BMB.FMATERIALID
                                            LEFT JOIN T_BD_MATERIALCATEGORY BMC on BMB.FCATEGORYID = BMC.FCATEGORYID 
                                            INNER JOIN T_BD_UNIT TUS ON T1.FSTOREUNITID=TUS.FUNITID 
	                                INNER JOIN T_STK_MISDELIVERYENTRY b
		                                ON BM.FMATERIALID = b.FMATERIALID 
                                            AND T.FBaseUnitid =b.FBASEUNITID  
                                            AND T.FStockUnitId = b.FUNITID  
                                            AND T.FSecUnitId =b.FSecUNITID
                                            AND T.FAuxPropId = b.FAUXPROPID
                                            AND T.FSTOCKSTATUSID = b.FSTOCKSTATUSID
                                            AND T.FLOT = b.FLOT
                                            AND T.FBOMID = b.FBOMID
                                            AND T.FMTONO = b.FMTONO
                                            AND T.FPROJECTNO = b.FPROJECTNO
                                            AND T.FOwnerTypeId =b.FOWNERTYPEID
                                            AND T.FOwnerId =b.FOwnerId
                                            AND T.FKeeperTypeId =b.FKeeperTypeId
                                            AND T.FKeeperId =b.FKeeperId
                                            AND T.FStockId = b.FSTOCKID
                                            AND T.FStockLocId = b.FSTOCKLOCID
                                            AND (   (T.FPRODUCEDATE = b.FPRODUCEDATE)
                                                             OR (T.FPRODUCEDATE IS NULL AND b.FPRODUCEDATE IS NULL))
                                                        AND (   (T.FEXPIRYDATE = b.FEXPIRYDATE)
                                                             OR (T.FEXPIRYDATE IS NULL AND b.FEXPIRYDATE IS NULL))
	                                INNER JOIN T_STK_MISDELIVERY c
		                                ON b.FID = c.FID  
                                        AND T.FSTOCKORGID = c.FSTOCKORGID
	                                WHERE c.FBizType = '4' AND C.FCANCELSTATUS = 'A' AND c.FDOCUMENTSTATUS = 'B' AND b.FSTOCKFLAG = '0' AND T.FBaseQty <> 0 
                                        AND (    (T.FBaseQty <> 0  AND TO_DECIMAL(ROUND(CASE WHEN T1.FSTOREURNUM=0 OR T1.FSTOREURNOM=0 THEN T.FBaseQty ELSE T.FBaseQty*(T1.FSTOREURNOM/T1.FSTOREURNUM) END, ISNULL(TUS.FPRECISION,0)),23,10) = 0)
                                              OR (ISNULL(T.FSecUnitId,0) <>0 AND T.FBaseQty <> 0 AND T.FSecQty = 0) 
                                              OR (ISNULL(T.FSecUnitId,0) <>0 AND T.FBaseQty = 0 AND T.FSecQty <> 0) 
                                            ) {1} ", ctx.UserLocale.LCID,string.IsNullOrEmpty(sFilterSql) ? "":" AND " + sFilterSql);
            // The joins can repeat a stock row, so the count itself is not meaningful; only
            // whether it is above zero is used.
            if (DBUtils.ExecuteScalar<int>(ctx, sbSql.ToString(), 0) > 0)
            {
                checkResult = true;
            }
            return checkResult;
        }

        /// <summary>
        /// 判断删除时的单据是否满足条件的数据
        /// </summary>
        public bool IsExistsDeleData(Context ctx, string sFilterSql)
        {
            bool checkResult = false;
            StringBuilder sbSql = new StringBuilder();
            // Same query as IsExistsAuditData, except that the status test is FDOCUMENTSTATUS <>
            // 'B', there is no separate nonzero base-quantity test, and BMG_L is also filtered by
            // locale. The quantity rule: with FBaseQty 0.004, FSTOREURNOM and FSTOREURNUM both 1,
            // and unit precision 2, ROUND gives 0, so the row counts. If either factor is 0, the
            // base quantity is rounded without conversion. The other two branches count rows that
            // have a secondary unit where exactly one of the base and secondary quantities is
            // zero.
            sbSql.AppendFormat(@" 
	                                SELECT  COUNT(1)
	                                 FROM
	                                T_STK_INVENTORY T
                                            INNER JOIN T_BD_MATERIAL BM  on (BM.FMASTERID = T.FMATERIALID  AND (BM.FUSEORGID = T.FSTOCKORGID 
									                                    OR EXISTS ( 	SELECT 1 FROM T_META_BASEDATATYPE BT 
											                                WHERE (BT.FBASEDATATYPEID = 'BD_MATERIAL' AND BT.FSTRATEGYTYPE = 1)
												                                ) ) )
                                            LEFT JOIN T_BD_MATERIAL_L BM_L on BM.FMATERIALID = BM_L.FMATERIALID AND BM_L.FLOCALEID = {0}
                                            INNER JOIN T_BD_MATERIALSTOCK T1 on BM.FMATERIALID = T1.FMATERIALID 
                                            LEFT JOIN T_BD_MATERIALGROUP BMG on BM.FMATERIALGROUP = BMG.FID
                                            LEFT JOIN T_BD_MATERIALGROUP_L BMG_L on BMG_L.FID = BMG.FID  AND BMG_L.FLOCALEID = {0}
                                            INNER JOIN T_BD_MATERIALBASE BMB on BM.FMATERIALID = BMB.FMATERIALID
                                            LEFT JOIN T_BD_MATERIALCATEGORY BMC on BMB.FCATEGORYID = BMC.FCATEGORYID
                                            INNER JOIN T_BD_UNIT TUS ON T1.FSTOREUNITID=TUS.FUNITID  
	                                INNER JOIN T_STK_MISDELIVERYENTRY b
		                                ON BM.FMATERIALID = b.FMATERIALID 
                                            AND T.FBaseUnitid =b.FBASEUNITID  
                                            AND T.FStockUnitId = b.FUNITID  
                                            AND T.FSecUnitId =b.FSecUNITID
                                            AND T.FAuxPropId = b.FAUXPROPID
                                            AND T.FSTOCKSTATUSID = b.FSTOCKSTATUSID
                                            AND T.FLOT = b.FLOT
                                            AND T.FBOMID = b.FBOMID
                                            AND T.FMTONO = b.FMTONO
                                            AND T.FPROJECTNO = b.FPROJECTNO
                                            AND T.FOwnerTypeId =b.FOWNERTYPEID
                                            AND T.FOwnerId =b.FOwnerId
                                            AND T.FKeeperTypeId =b.FKeeperTypeId
                                            AND T.FKeeperId =b.FKeeperId
                                            AND T.FStockId = b.FSTOCKID
                                            AND T.FStockLocId = b.FSTOCKLOCID
                                            AND (   (T.FPRODUCEDATE = b.FPRODUCEDATE)
                                                             OR (T.FPRODUCEDATE IS NULL AND b.FPRODUCEDATE IS NULL))
                                                        AND (   (T.FEXPIRYDATE = b.FEXPIRYDATE)
                                                             OR (T.FEXPIRYDATE IS NULL AND b.FEXPIRYDATE IS NULL))
	                                INNER JOIN T_STK_MISDELIVERY c
		                                ON b.FID = c.FID  
                                        AND T.FSTOCKORGID = c.FSTOCKORGID 
	                                WHERE c.FBizType = '4' AND C.FCANCELSTATUS = 'A' AND c.FDOCUMENTSTATUS <> 'B' AND b.FSTOCKFLAG = '0' 
                                        AND (    (T.FBaseQty <> 0  AND TO_DECIMAL(ROUND(CASE WHEN T1.FSTOREURNUM=0 OR T1.FSTOREURNOM=0 THEN T.FBaseQty ELSE T.FBaseQty*(T1.FSTOREURNOM/T1.FSTOREURNUM) END, ISNULL(TUS.FPRECISION,0)),23,10) = 0)
                                              OR (ISNULL(T.FSecUnitId,0) <>0 AND T.FBaseQty <> 0 AND T.FSecQty = 0) 
                                              OR (ISNULL(T.FSecUnitId,0) <>0 AND T.FBaseQty = 0 AND T.FSecQty <> 0) 
                                            ) {1} ", ctx.UserLocale.LCID, string.IsNullOrEmpty(sFilterSql) ? "" : " AND " + sFilterSql);

            // Returns true as soon as one matching row exists; the count is not returned to the
            // caller.
            if (DBUtils.ExecuteScalar<int>(ctx, sbSql.ToString(), 0) > 0)
            {
                checkResult = true;
            }
            return checkResult;
        }
        #region AuxFlexProperty
        /// <summary>
        /// A plain holder for three strings, Id, FieldName and FieldKey. It has no logic and is
        /// visible only inside StockInvService.
        /// </summary>
        private class AuxFlexProperty
        {
            public string Id;
            public string FieldName;
            public string FieldKey;
        }
        #endregion
    }
}
