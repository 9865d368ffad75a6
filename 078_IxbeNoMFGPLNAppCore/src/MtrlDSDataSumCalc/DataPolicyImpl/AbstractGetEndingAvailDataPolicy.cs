/*
 * Base for the ending-available supply strategies. PrepareQueryOption sets the detail object type
 * and the Supply direction, then asks the subclass for its data type code. PrepareSQLStatement
 * builds one SELECT over the MRP supply table, alias SD, keeping rows with a positive supply
 * quantity, and lets the subclass append further conditions. Because the data type code is written
 * into the SQL as a literal, the option must be prepared before the statement is built. A subclass
 * supplies just two things: the code and its extra WHERE lines.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl
{
    /// <summary>
    /// 获取供需期末可用原始数据的策略抽象类
    /// </summary>
    public abstract class AbstractGetEndingAvailDataPolicy : AbstractCalcGetDataPolicy
    {
        /// <summary>
        /// 根据需求来源类型填充查询参数中的供需数据类型
        /// </summary>
        /// <param name="option">查询参数</param>
        protected abstract void FillDSDataType(QueryOption option);

        /// <summary>
        /// 根据不同供应来源类型，修订限制条件
        /// </summary>
        /// <param name="sbWhere">限制条件SQL构造器</param>
        protected abstract void UpdateWhere(StringBuilder sbWhere);

        #region protected methods

        /// <summary>
        /// 填充查询参数
        /// </summary>
        /// <param name="option">查询参数类</param>
        protected override void PrepareQueryOption(QueryOption option)
        {
            option.DynamicObjectType = MetaDataContext.PLN_MtrlDSDetailData.DynamicObjectType;
            option.DSType = EnumConst.DSType.Supply;
            // The subclass sets DSDataType here. PrepareSQLStatement later embeds that value as
            // the DataType literal of every returned row, so it has to be set at this point.
            this.FillDSDataType(option);
        }

        /// <summary>
        /// 生成各单据的查询SQL语句
        /// </summary>
        /// <param name="option">查询参数</param>
        /// <param name="strSql">SQL语句</param>
        protected override void PrepareSQLStatement(QueryOption option, ref string strSql)
        {
            StringBuilder strAllSql = new StringBuilder();
            StringBuilder strSelect = new StringBuilder();
            StringBuilder strFrom = new StringBuilder();
            StringBuilder strWhere = new StringBuilder();

            #region 生成各单据的查询SQL语句

            strSelect.AppendLine("--供需类型");
            strSelect.AppendFormat("'{0}' AS DSType,", EnumConst.DSType.Supply).AppendLine();

            strSelect.AppendLine("--供需数据类型");
            strSelect.AppendFormat("'{0}' AS DataType,", option.DSDataType).AppendLine();

            strSelect.AppendLine("--预留关系内码");
            // Rows come straight from the supply table with no reservation join. Because of that,
            // the reservation link, reservation entry and sale order ids are fixed at 0.
            strSelect.AppendLine("0 AS ReserveLinkId,");

            strSelect.AppendLine("--预留关系分录内码");
            strSelect.AppendLine("0 AS ReserveEntryId,");

            strSelect.AppendLine("--MRP运算标识");
            strSelect.AppendLine("SD.FCOMPUTEID AS ComputeId,");

            strSelect.AppendLine("--MRP供应分录内码");
            strSelect.AppendLine("SD.FENTRYID AS MrpSupplyEntryId,");

            strSelect.AppendLine("--销售订单内码");
            strSelect.AppendLine("0 AS SaleOrderId,");

            strSelect.AppendLine("--期末可用量");
            // This is the last column, so it has no trailing comma. A column added after it needs
            // a comma in front of it.
            strSelect.AppendLine("SD.FBASESUPPLYQTY AS BaseQty");

            //FROM T_MRP_SUPPLYDATA SD
            strFrom.AppendFormat(" {0} SD", option.T_MRP_SUPPLYDATA).AppendLine();

            //WHERE SD.FBASESUPPLYQTY>0
            strWhere.AppendLine(" SD.FBASESUPPLYQTY > 0");
            // The subclass lines follow the base condition directly, so each must begin with AND.
            // For example, the result can read WHERE SD.FBASESUPPLYQTY > 0 AND SD.FDATASOURCE =
            // 'R' AND SD.FBASETOTALQTY > SD.FBASESUPPLYQTY.
            UpdateWhere(strWhere);

            #endregion

            #region 拼接查询语句

            strAllSql.AppendLine("SELECT");
            strAllSql.Append(strSelect.ToString());
            strAllSql.AppendLine("FROM");
            strAllSql.Append(strFrom.ToString());
            strAllSql.AppendLine("WHERE");
            strAllSql.Append(strWhere.ToString());

            // The finished statement goes back to the caller through the ref parameter.
            strSql = strAllSql.ToString();

            #endregion

        }

        #endregion
    }
}
