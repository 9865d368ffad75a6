/*
 * Builds the query that returns per-reservation quantities allocated from on-hand inventory
 * supply. PrepareQueryOption marks the option as supply data of the inventory-distribute kind.
 * PrepareSQLStatement then takes the generic detail query from CalcSQLUtil and adds a BaseQty
 * column, a data-source filter and a demand-form filter.
 */
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl
{
    /// <summary>
    /// 取即时库存分配量
    /// </summary>
    public class GetInvDistrDataPolicy : AbstractCalcGetDataPolicy
    {
        protected override void PrepareQueryOption(QueryOption option)
        {
            option.DynamicObjectType = MetaDataContext.PLN_MtrlDSDetailData.DynamicObjectType;
            option.DSType = DSType.Supply;
            option.DSDataType = DSDataType.Inventory.Distribute;
        }


        protected override void PrepareSQLStatement(QueryOption option, ref string strSql)
        {
            //构建主查询语句
            strSql = CalcSQLUtil.BuildGetDetailDataSQL(option);

            //添加数量等动态列的取值
            StringBuilder strSelectSQL = new StringBuilder();
            // AppendLine ends the SQL line comment here; without the line break, the "--" comment
            // would swallow the column text appended after it.
            strSelectSQL.AppendLine("--即时库存分配量");
            strSelectSQL.Append(",RLE.FBASEQTY AS BaseQty");
            strSql = CalcSQLUtil.AddSelectSQL(strSql, strSelectSQL.ToString());

            //添加动态Where过滤条件
            StringBuilder strWhereSQL = new StringBuilder();
            // Source '6' rows are admitted alongside 'R' only when all three context flags agree:
            // MTOINVEmptyMapAny and AutoAuditMTOINVCON are true and the run is not simulated.
            if (CalcDataContext.MTOINVEmptyMapAny
                  && CalcDataContext.AutoAuditMTOINVCON
                  && !CalcDataContext.IsSimMrp)
            {
                strWhereSQL.AppendLine("AND SD.FDATASOURCE IN('R','6')"); 
            }
            else
            {
                strWhereSQL.AppendLine("AND SD.FDATASOURCE = 'R'");
            }
            // Reservation rows whose demand form id is a single blank or null are dropped, so only
            // rows with a set demand form id count.
            strWhereSQL.AppendLine("AND (RL.FDEMANDFORMID <> ' '");
            strWhereSQL.Append("AND RL.FDEMANDFORMID IS NOT NULL)");
            strSql = CalcSQLUtil.AddWhereSQL(strSql, strWhereSQL.ToString());
        }
    }
}
