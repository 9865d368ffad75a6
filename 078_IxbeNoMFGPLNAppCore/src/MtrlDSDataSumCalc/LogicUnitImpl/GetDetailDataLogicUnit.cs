/*
 * A calculation logic unit that, once its step has finished, creates lookup indexes on the detail,
 * summary and auxiliary property temporary tables. It also reports those same three tables to the
 * base class as the tables to optimise. Each table's name in the index statements is built from a
 * fixed prefix plus that table's DynamicTableIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcContext;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DynamicMetaData;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.LogicUnitImpl
{
    public class GetDetailDataLogicUnit : AbstractCalcLogicUnit
    {
        /// <summary>
        /// Runs once the step is done, so the indexes are built after the rows are in place instead
        /// of being maintained during the inserts.
        /// </summary>
        public override void AfterDo()
        {
            List<string> lstSqls = new List<string>();
            // The index name and the table name share the same suffix. For example, with
            // DynamicTableIndex 3 this produces IDX_PLN_MDSDD_DEID3 on T_PLN_MTRLDSDETAILDATA3,
            // which keeps index names distinct for each table instance.
            lstSqls.Add(string.Format("CREATE INDEX IDX_PLN_MDSDD_DEID{0} ON T_PLN_MTRLDSDETAILDATA{0}(FMRPDEMANDENTRYID);", MetaDataContext.PLN_MtrlDSDetailData.DynamicTableIndex));
            lstSqls.Add(string.Format("CREATE INDEX IDX_PLN_MDSDD_SEID{0} ON T_PLN_MTRLDSDETAILDATA{0}(FMRPSUPPLYENTRYID);", MetaDataContext.PLN_MtrlDSDetailData.DynamicTableIndex));
            lstSqls.Add(string.Format("CREATE INDEX IDX_PLN_MDSDD_MMBA{0} ON T_PLN_MTRLDSDETAILDATA{0}(FMATERIALMASTERID);", MetaDataContext.PLN_MtrlDSDetailData.DynamicTableIndex));
            lstSqls.Add(string.Format("CREATE INDEX IDX_PLN_MDSSD_MMBA{0} ON T_PLN_MTRLDSSUMMARYDATA{0}(FMATERIALMASTERID);", MetaDataContext.PLN_MtrlDSSummaryData.DynamicTableIndex));
            lstSqls.Add(string.Format("CREATE INDEX IDX_PLN_MDSAPD_MA{0} ON T_PLN_MTRLDSAUXPROPDATA{0}(FMATERIALID, FAUXPROPID);", MetaDataContext.PLN_MtrlDSAuxPropData.DynamicTableIndex));
            // Passing lstSqls.Count as the batch size sends all five statements in a single batch.
            AppServiceContext.DbUtils.ExecuteBatch(Context, lstSqls, lstSqls.Count);
            // The indexes are created before the base class's AfterDo runs.
            base.AfterDo();
        }
        
        /// <summary>
        /// 获取需要优化的表名
        /// </summary>
        protected override HashSet<string> GetOptimizationTableNames()
        {
            // All three temporary tables are returned, which matches the tables indexed in
            // AfterDo.
            var tables = new HashSet<string>
            {
                MetaDataContext.PLN_MtrlDSDetailData.T_PLN_MTRLDSDETAILDATA,
                MetaDataContext.PLN_MtrlDSSummaryData.T_PLN_MTRLDSSUMMARYDATA,
                MetaDataContext.PLN_MtrlDSAuxPropData.T_PLN_MTRLDSAUXPROPDATA
            };

            return tables;
        }
    }
}
