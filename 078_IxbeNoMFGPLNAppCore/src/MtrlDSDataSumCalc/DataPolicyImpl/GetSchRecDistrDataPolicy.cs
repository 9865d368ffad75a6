/*
 * Returns per-reservation quantities allocated from scheduled receipt supply, that is, rows with
 * source 'O'. The generic detail query from CalcSQLUtil is used ungrouped, with RLE.FBASEQTY as
 * BaseQty, so each joined reservation entry gives its own row.
 */
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl
{
    /// <summary>
    /// 取预计入库分配量
    /// </summary>
    public class GetSchRecDistrDataPolicy : AbstractCalcGetDataPolicy
    {
        protected override void PrepareQueryOption(QueryOption option)
        {
            option.DynamicObjectType = MetaDataContext.PLN_MtrlDSDetailData.DynamicObjectType;
            option.DSType = DSType.Supply;
            option.DSDataType = DSDataType.ScheduledReceipt.Distribute;
        }


        protected override void PrepareSQLStatement(QueryOption option, ref string strSql)
        {
            //构建主查询语句
            strSql = CalcSQLUtil.BuildGetDetailDataSQL(option);

            //添加数量等动态列的取值
            StringBuilder strSelectSQL = new StringBuilder();
            strSelectSQL.AppendLine("--预计入库分配量");
            strSelectSQL.Append(",RLE.FBASEQTY AS BaseQty");
            strSql = CalcSQLUtil.AddSelectSQL(strSql, strSelectSQL.ToString());

            //添加动态Where过滤条件
            StringBuilder strWhereSQL = new StringBuilder();
            // The demand-form pair is bracketed so it acts as one condition, and rows with a blank
            // or null demand form id are left out.
            strWhereSQL.AppendLine("AND SD.FDATASOURCE = 'O'");
            strWhereSQL.AppendLine("AND (RL.FDEMANDFORMID <> ' '");
            strWhereSQL.Append("AND RL.FDEMANDFORMID IS NOT NULL)");
            strSql = CalcSQLUtil.AddWhereSQL(strSql, strWhereSQL.ToString());
        }
    }
}
