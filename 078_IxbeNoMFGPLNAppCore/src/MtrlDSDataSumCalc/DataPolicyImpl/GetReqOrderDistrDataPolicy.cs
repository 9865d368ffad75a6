/*
 * Returns each reservation entry's quantity allocated from inter-organization requirement order
 * supply, that is, rows with source 'Q'. Unlike the total and count policies, it keeps the
 * reservation ids and adds no grouping. One row per joined reservation entry comes back, with
 * RLE.FBASEQTY as BaseQty.
 */
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl
{
    /// <summary>
    /// 取组织间需求单分配量
    /// </summary>
    public class GetReqOrderDistrDataPolicy : AbstractCalcGetDataPolicy
    {
        protected override void PrepareQueryOption(QueryOption option)
        {
            option.DynamicObjectType = MetaDataContext.PLN_MtrlDSDetailData.DynamicObjectType;
            option.DSType = DSType.Supply;
            option.DSDataType = DSDataType.RequirementOrder.Distribute;
        }


        protected override void PrepareSQLStatement(QueryOption option, ref string strSql)
        {
            //构建主查询语句
            strSql = CalcSQLUtil.BuildGetDetailDataSQL(option);

            //添加数量等动态列的取值
            StringBuilder strSelectSQL = new StringBuilder();
            // AppendLine keeps the SQL comment on its own line, so the column after it stays part
            // of the statement.
            strSelectSQL.AppendLine("--组织间需求单分配量");
            strSelectSQL.Append(",RLE.FBASEQTY AS BaseQty");
            strSql = CalcSQLUtil.AddSelectSQL(strSql, strSelectSQL.ToString());

            //添加动态Where过滤条件
            StringBuilder strWhereSQL = new StringBuilder();
            strWhereSQL.Append("AND SD.FDATASOURCE = 'Q'");
            strSql = CalcSQLUtil.AddWhereSQL(strSql, strWhereSQL.ToString());
        }
    }
}
