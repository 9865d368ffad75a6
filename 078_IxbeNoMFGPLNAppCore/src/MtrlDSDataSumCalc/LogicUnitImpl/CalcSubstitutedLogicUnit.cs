/*
 * Sets the substituted quantity on every row of the summary table by adding the four demand
 * amounts and subtracting the three distribution amounts, in one UPDATE with no WHERE clause.
 */
using Kingdee.BOS.App.Data;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.LogicUnitImpl
{
    public class CalcSubstitutedLogicUnit : AbstractCalcLogicUnit
    {
        /// <summary>
        /// Unlike other units, Do does not call base.Do().
        /// </summary>
        public override void Do()
        {
            CalcSubstitutedQty();
        }
        /// <summary>
        /// 计算被替代量
        /// </summary>
        private void CalcSubstitutedQty()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("UPDATE");
            sb.AppendLine(MetaDataContext.PLN_MtrlDSSummaryData.T_PLN_MTRLDSSUMMARYDATA);
            sb.AppendLine("SET");
            sb.AppendLine("--被替代量=安全库存量+独立需求量+相关需求量+替代需求量-即时库存分配量-预计入库分配量-计划订单/组织间需求单分配量");
            // Example: 10+5+3+2-6-4-3 gives 7; when distributions exceed demand, the result is
            // negative.
            sb.AppendLine("FSUBSTITUTEDQTY = FSAFESTOCKQTY + FINDDEMANDQTY + FRELDEMANDQTY + FSUBDEMANDQTY - FINVDISTRQTY - FSCHRECDISTRQTY - FORDERDISTRQTY");
            DBUtils.Execute(Context, sb.ToString());
        }
    }
}
