/*
 * Demand strategy that tags rows with the balance-demand code. It reuses the detail query from
 * CalcSQLUtil and adds only a BaseQty column taken from RL.FBASEDEMANDQTY.
 */
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl
{
    /// <summary>
    /// 获取供需平衡需求原始数据的策略
    /// </summary>
    public class GetBalanceDemandDataPolicy : AbstractCalcGetDataPolicy
    {
        protected override void PrepareQueryOption(QueryOption option)
        {
            option.DynamicObjectType = MetaDataContext.PLN_MtrlDSDetailData.DynamicObjectType;
            option.DSType = EnumConst.DSType.Demand;
            option.DSDataType = EnumConst.DSDataType.Demand.Balance;
        }

        protected override void PrepareSQLStatement(QueryOption option, ref string strSql)
        {
            //基础SQL
            strSql = CalcSQLUtil.BuildGetDetailDataSQL(option);

            #region 生成各单据的查询SQL语句

            StringBuilder strSelect = new StringBuilder();

            strSelect.AppendLine("--平衡需求量");
            // Rows with DDF.FEXTENDCONTROL equal to 16384 stay in the result but carry a quantity
            // of 0, whereas the independent-demand strategy filters them out. The leading comma
            // joins this column onto the base select list.
            strSelect.AppendLine(", CASE WHEN DDF.FEXTENDCONTROL=16384 THEN 0 ELSE RL.FBASEDEMANDQTY END AS BaseQty ");

            strSql = CalcSQLUtil.AddSelectSQL(strSql, strSelect.ToString());
            #endregion
        }
    }
}
