/*
 * Supply strategy that tags rows with the plan-order distribution code. It starts from the
 * CalcSQLUtil detail query, adds RLE.FBASEQTY as the quantity, and keeps only SD rows with data
 * source 'P'.
 */
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl
{
    /// <summary>
    /// 获取计划订单分配原始数据的策略
    /// </summary>
    public class GetPlanOrderDistrDataPolicy : AbstractCalcGetDataPolicy
    {
        /// <summary>
        /// 填充查询参数
        /// </summary>
        /// <param name="option">查询参数</param>
        protected override void PrepareQueryOption(QueryOption option)
        {
            option.DynamicObjectType = MetaDataContext.PLN_MtrlDSDetailData.DynamicObjectType;
            option.DSType = EnumConst.DSType.Supply;
            option.DSDataType = EnumConst.DSDataType.PlanOrder.Distribute;
        }

        /// <summary>
        /// 生成各单据的查询SQL语句
        /// </summary>
        /// <param name="option">查询参数</param>
        /// <param name="strSql">SQL语句</param>
        protected override void PrepareSQLStatement(QueryOption option, ref string strSql)
        {
            //基础SQL
            strSql = CalcSQLUtil.BuildGetDetailDataSQL(option);

            #region 生成各单据的查询SQL语句

            #region SELECT SQL
            StringBuilder strSelect = new StringBuilder();
            //计划订单分配量
            strSelect.AppendLine("--计划订单分配量");
            // The quantity comes from RLE rather than from the supply table. The leading comma
            // joins it to the base select list.
            strSelect.Append(",RLE.FBASEQTY AS BaseQty");

            strSql = CalcSQLUtil.AddSelectSQL(strSql, strSelect.ToString());
            #endregion

            #region Where
            StringBuilder strWhere = new StringBuilder();
            //WHERE SD.FDATASOURCE='P'
            strWhere.Append("AND SD.FDATASOURCE = 'P'");

            // There is no GROUP BY here, so every row the base query returns for data source 'P'
            // becomes a separate detail row with its own RLE.FBASEQTY.
            strSql = CalcSQLUtil.AddWhereSQL(strSql, strWhere.ToString());
            #endregion

            #endregion
        }
    }
}
