/*
 * Builds the SQL that reads substitution-processed demand rows for one compute run into the
 * detail-data dynamic type. PrepareQueryOption fixes the target type and the demand/substituted
 * classification. PrepareSQLStatement first checks the substitution suggestion table for type '1'
 * rows. Only if one exists does it call BuildSubSugTbl, which sums type '3' demand per form, bill
 * and replace group into a temporary table and stores that table's name in
 * option.T_PLN_MTRLSUBSUGRPT. The main query then joins key type '1' rows to that aggregate to
 * derive their base quantity, and AfterGetDate drops the table named in that field, if any, once
 * the data has been read.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using System.Transactions;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl
{
    /// <summary>
    /// 获取替代处理后需求数据-策略实现类
    /// </summary>
    public class GetSubedDemandDataPolicy : AbstractCalcGetDataPolicy
    {
        #region 构造函数

        public GetSubedDemandDataPolicy()
        {

        }

        #endregion

        #region 重写实现的方法

        /// <summary>
        /// 设置查询参数，用于查询需求数据表
        /// </summary>
        /// <param name="option"></param>
        protected override void PrepareQueryOption(QueryOption option)
        {
            option.DynamicObjectType = MetaDataContext.PLN_MtrlDSDetailData.DynamicObjectType;
            option.DSType = DSType.Demand;//需求类型
            option.DSDataType = DSDataType.Demand.Substitutived;//需求类型-分类-替代处理后的需求数据
        }

        /// <summary>
        /// 准备执行sql，用于查询需求数据-替代处理后的需求
        /// </summary>
        /// <param name="option">参数</param>
        /// <param name="strSql">输出结果</param>
        protected override void PrepareSQLStatement(QueryOption option, ref string strSql)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            string sql = "SELECT TOP 1 1 FROM T_PLN_MTRLSUBSUGRPT WHERE FCOMPUTEID=@ComputeId AND FMATERIALTYPE='1'";
            SqlParam p1 = new SqlParam("@ComputeId", KDDbType.AnsiString, option.ComputeId);
            // TOP 1 1 makes the probe return 1 when at least one type '1' row exists for this
            // ComputeId; any other result leaves the statement empty.
            int res = AppServiceContext.DBService.ExecuteScalar<int>(this.Context, sql, 0, p1);
            if (res == 1)
            {
                // Must run before the AppendFormat below: it replaces option.T_PLN_MTRLSUBSUGRPT
                // with the temporary table name, which the format call reads as argument {5}.
                this.BuildSubSugTbl(option);
                // DISTINCT collapses rows the joins repeat. BaseQty scales the group's aggregated
                // quantity by numerator over denominator, with a zero denominator treated as 1;
                // e.g. an aggregate of 4, numerator 3 and denominator 2 gives 6. Rows match on
                // form, bill ID and replace group, and only key rows (FISKEY '1') of material type
                // '1' take part.
                sqlBuilder.AppendFormat(@" 
SELECT DISTINCT 
'{0}' AS DSType, 
'{1}' AS DataType, 
0 AS ReserveLinkId, 
0 AS ReserveEntryId, 
TM1.ComputeId AS ComputeId, 
TM1.MrpDemandEntryId AS MrpDemandEntryId, 
0 AS SaleOrderId, 
CONVERT(DECIMAL(23,10), (CONVERT(DECIMAL(23,10), TM2.FBASEQTY*TM1.FBASENUMERATOR)/CASE WHEN TM1.FBASEDENOMINATOR=0 THEN 1 ELSE TM1.FBASEDENOMINATOR END)) AS BaseQty 
FROM (
	SELECT T1.FFORMID, T1.FID, T1.FENTRYID, T1.FREPLACEGROUP, TDDF.FBASEDENOMINATOR, TDDF.FBASENUMERATOR, TDD.FENTRYID AS MrpDemandEntryId, TDD.FID AS ComputeId   
	FROM T_PLN_MTRLSUBSUGRPT T1 
    INNER JOIN {2} TDD ON T1.FFORMID=TDD.FRELATIONFORMID AND CONVERT(VARCHAR(36), T1.FID)=TDD.FRELATIONINTERID AND CONVERT(VARCHAR(36), T1.FENTRYID)=TDD.FRELATIONENTRYID 
    INNER JOIN {3} TDDF ON TDDF.FENTRYID=TDD.FENTRYID 
    WHERE T1.FCOMPUTEID='{4}' AND T1.FMATERIALTYPE='1' AND T1.FISKEY='1' 
) TM1 
INNER JOIN ( 
	SELECT TSS.FFORMID, TSS.FID, TSS.FREPLACEGROUP, TSS.FBASEQTY FROM {5} TSS 
) TM2 ON TM2.FFORMID=TM1.FFORMID AND TM2.FID=TM1.FID AND TM2.FREPLACEGROUP=TM1.FREPLACEGROUP 
",
                    DSType.Demand,
                    option.DSDataType,
                    option.T_MRP_DEMANDDATA, option.T_MRP_DEMANDDATA_F,
                    option.ComputeId,
                    option.T_PLN_MTRLSUBSUGRPT).AppendLine();
            }
            // Empty when the probe found nothing, so the caller gets an empty statement rather
            // than a query.
            strSql = sqlBuilder.ToString();
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 全量取数完成后的回调方法，释放不需要使用的资源
        /// </summary>
        protected override void AfterGetDate(QueryOption option)
        {
            base.AfterGetDate(option);
            // Nothing to drop when no temporary table name was recorded on the option.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(option.T_PLN_MTRLSUBSUGRPT))
            {
                return;
            }
            List<string> lst = new List<string>()
            {
                option.T_PLN_MTRLSUBSUGRPT
            };
            // Truncates and drops the aggregate table so it does not outlive this read.
            AppServiceContext.DbUtils.TruncateAndDropTmpTbl(this.Context, lst);
        }

        /// <summary>
        /// 针对关联数量创建临时表，以提升性能
        /// </summary>
        private void BuildSubSugTbl(QueryOption option)
        {
            // Runs the statistics SQL generated for the source suggestion table before the
            // aggregate query scans it.
            HashSet<string> tempTablesOptimizationTables = new HashSet<string> { "T_PLN_MTRLSUBSUGRPT" };
            DbOptimization optimization = AppServiceContext.DBService.GetTableOptimizationSql(this.Context,
                tempTablesOptimizationTables, true, true, false);

            AppServiceContext.DBService.ExecuteBatch(this.Context, optimization.StatisticsSql);
            // create temp table
            string subsugTmpTbl = AppServiceContext.DBService.CreateTemporaryTableName(this.Context);
            // Converts each key type '3' row's demand quantity by denominator over numerator, with
            // a zero numerator treated as 1, then sums per form, bill ID and replace group; e.g.
            // demand 10, denominator 2, numerator 5 gives 4. The inner DISTINCT keeps a row
            // repeated by the joins from being summed twice, and FID is stored as VARCHAR(36), the
            // form the join compares it in.
            string strSql = string.Format(@" 
SELECT T1.FFORMID, T1.FID, T1.FREPLACEGROUP, SUM(T1.FDEMANDQTY) AS FBASEQTY 
INTO {0} 
FROM ( 
    SELECT DISTINCT T1.FFORMID, CONVERT(VARCHAR(36), T1.FID) AS FID, T1.FENTRYID, T1.FREPLACEGROUP, 
    CONVERT(DECIMAL(23,10), (CONVERT(DECIMAL(23,10), T1.FDEMANDQTY*TDDF.FBASEDENOMINATOR)/CASE WHEN TDDF.FBASENUMERATOR=0 THEN 1 ELSE TDDF.FBASENUMERATOR END)) AS FDEMANDQTY 
    FROM T_PLN_MTRLSUBSUGRPT T1 
    INNER JOIN {2} TDD ON T1.FFORMID=TDD.FRELATIONFORMID AND CONVERT(VARCHAR(36), T1.FID)=TDD.FRELATIONINTERID AND CONVERT(VARCHAR(36), T1.FENTRYID)=TDD.FRELATIONENTRYID 
    INNER JOIN {3} TDDF ON TDDF.FENTRYID=TDD.FENTRYID 
    WHERE T1.FCOMPUTEID='{1}' AND T1.FMATERIALTYPE='3' AND FISKEY='1' 
) T1 GROUP BY T1.FFORMID, T1.FID, T1.FREPLACEGROUP 
", subsugTmpTbl, option.ComputeId, option.T_MRP_DEMANDDATA, option.T_MRP_DEMANDDATA_F);
            // The SELECT INTO runs in its own new transaction and is committed before the main
            // query reads the table.
            using (KDTransactionScope KDScope = new KDTransactionScope(TransactionScopeOption.RequiresNew))
            {
                AppServiceContext.DbUtils.Execute(this.Context, strSql);
                KDScope.Complete();
            }
            // From here on this option field names the aggregate, not the base table; AfterGetDate
            // relies on that to drop it.
            option.T_PLN_MTRLSUBSUGRPT = subsugTmpTbl;
            tempTablesOptimizationTables = new HashSet<string> { subsugTmpTbl };
            optimization = AppServiceContext.DBService.GetTableOptimizationSql(this.Context,
                tempTablesOptimizationTables, true, true, false);

            // Statistics are refreshed on the newly filled temporary table as well.
            AppServiceContext.DBService.ExecuteBatch(this.Context, optimization.StatisticsSql);
        }

        #endregion

    }
}
