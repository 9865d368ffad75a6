/*
 * Appends to the write-off query a material join and WHERE conditions on supply org, source bill
 * type, document status, firm finish date and closed state, then adjusts each loaded row. Two
 * flags shape the conditions: IsCalcUnApprove widens the status test, and IsCloseRoCalc lets rows
 * with any closed value through. PreprocessDataObject builds on that second flag. For rows whose
 * closed value is 'B', it replaces ordered and original quantities with the executed quantities
 * after the base class has done its conversion.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Linq;
using System.Reflection;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.GetBillScopePolicy.DataPolicy
{
    /// <summary>
    /// 描述： 采购申请单核销策略
    /// </summary>
    public class RODataPolicy : AbstractWriteOffDataPolicy
    {
        /// <summary>
        /// 复写父类方法，拼接sql条件
        /// </summary>
        /// <param name="queryObj">包含sql条件对象</param>
        /// <param name="queryInfo">查询条件</param>
        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            // The entity table of each field supplies the alias that qualifies its column in the
            // conditions below.
            Field firmField = this.DstFormMetadata.BusinessInfo.GetField("FFirmFinishDate");
            EntityTable firmTable = GetQueryTableInfo(queryInfo, firmField);
            Field statusField = this.DstFormMetadata.BusinessInfo.GetField("FDocumentStatus");
            EntityTable statusTable = GetQueryTableInfo(queryInfo, statusField);
            Field orgField = this.DstFormMetadata.BusinessInfo.GetField("FSupplyOrgId");
            EntityTable orgTable = GetQueryTableInfo(queryInfo, orgField);
            Field billTypeField = this.DstFormMetadata.BusinessInfo.GetField("FBillTypeID");
            EntityTable billTypeTable = GetQueryTableInfo(queryInfo, billTypeField);
            Field isClosedField = this.DstFormMetadata.BusinessInfo.GetField("FIsClosed");
            EntityTable isClosedTable = GetQueryTableInfo(queryInfo, isClosedField);
            Field materialField = this.DstFormMetadata.BusinessInfo.GetField("FSupplyMaterialId");
            EntityTable materialTable = GetQueryTableInfo(queryInfo, materialField);

            // MT is only a LEFT JOIN, but the final MT.FFORBIDSTATUS = 'A' condition also drops
            // rows with no matching material, since a missing value fails the equality.
            queryObj.SQLFrom += string.Format(" LEFT JOIN T_BD_MATERIAL MT ON MT.FMATERIALID = {0}.{1}", materialTable.TableNameAs, materialField.FieldName);
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(" AND {0}.{1} IN ({2}) ", orgTable.TableNameAs, orgField.FieldName, string.Join(",", BizOrgScope));
            sbSql.AppendFormat(" AND {0}.{1} IN ('{2}') ", billTypeTable.TableNameAs, billTypeField.FieldName, string.Join("','", SrcBillType));
            // With IsCalcUnApprove any status except 'Z' passes; otherwise only 'C' does.
            sbSql.AppendFormat((this.IsCalcUnApprove) ? " AND {0}.{1}<>'Z' " : " AND {0}.{1}='C' ", statusTable.TableNameAs, statusField.FieldName);
            // BETWEEN is inclusive at both ends, so firm finish dates equal to StartDate or
            // EndDate are kept.
            sbSql.AppendFormat(" AND ({0}.{1} BETWEEN {2} AND {3}) ", firmTable.TableNameAs, firmField.FieldName, DateTimeFormatUtils.ToKSQlFormat(this.StartDate), DateTimeFormatUtils.ToKSQlFormat(this.EndDate));
            // When IsCloseRoCalc is set, closed rows are kept here and their quantities are cut
            // down in PreprocessDataObject.
            if (!this.IsCloseRoCalc)
            {
                sbSql.AppendFormat(" AND {0}.{1} = 'A' ", isClosedTable.TableNameAs, isClosedField.FieldName);
            }
            sbSql.AppendLine(" AND MT.FFORBIDSTATUS = 'A' ");
            queryObj.SQLWhere += sbSql.ToString();
        }

        /// <summary>
        /// 开启反写关闭后，关闭状态数据获取关闭数量
        /// </summary>
        /// <param name="dataEntity"></param>
        protected override void PreprocessDataObject(DynamicObject dataEntity, ref bool bCancel)
        {
            base.PreprocessDataObject(dataEntity, ref bCancel);//转换基本单位数量

            // Runs after the base call, so its values override the base conversion. For example,
            // Qty 100 with ExecQty 60 and BaseExecQty 600 becomes Qty 60, OriginalQty 60, BaseQty
            // 600 and BaseOriginalQty 600. The closed value is compared ignoring case.
            if (this.IsCloseRoCalc && StringUtils.EqualsIgnoreCase(Convert.ToString(dataEntity["IsClosed"]), "B"))
            { 
                //取到反写数量
                decimal execQty = Convert.ToDecimal(dataEntity["ExecQty"]);
                //订货单位数量
                dataEntity["Qty"] = execQty;
                //基本单位,基本单位执行数量
                decimal baseExecQty = Convert.ToDecimal(dataEntity["BaseExecQty"]);
                dataEntity["BaseQty"] = baseExecQty;
                //原始订货单位数量 ==订货单位数量
                decimal originalQty = Convert.ToDecimal(dataEntity["ExecQty"]);
                dataEntity["OriginalQty"] = originalQty;
                //原始基本单位数量 == 基本单位数量
                decimal originalBaseQty = Convert.ToDecimal(dataEntity["BaseExecQty"]);
                dataEntity["BaseOriginalQty"] = originalBaseQty;
            }
        }
    }
}
