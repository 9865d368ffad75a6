/*
 * Filters the write-off source query for sales order rows and reshapes each loaded row before
 * write-off. OnPrepareQueryObject joins the material stock table to expose a fallback unit as
 * MaterialStockUnitID_Id. It also appends conditions on sales org, bill type, document and cancel
 * status, the delivery date window, optional entry IDs and customers, plus close, freeze and
 * terminate checks whose form depends on IsCloseCalc and UnshippedQtyOnly. OnPrepareSqlParameter
 * binds the parameter arrays for ID lists over 100 that the query turned into joins. After the
 * base conversion, PreprocessDataObject recomputes ExecQty in the row's unit and copies quantities
 * to write-off quantities for forecast-sourced rows. For rows demanded before DateDay when
 * UnshippedQtyOnly is on, it reduces quantities to the unshipped remainder.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.GetBillScopePolicy.DataPolicy
{
    /// <summary>
    /// 描述： 销售订单核销策略
    /// </summary>
    public class SODataPolicy : AbstractWriteOffDataPolicy
    {
        /// <summary>
        /// MinSystemDateTime
        /// </summary>
        private DateTime minDateTime = KDTimeZone.MinSystemDateTime;

        /// <summary>
        /// 复写父类方法，拼接sql条件
        /// </summary>
        /// <param name="queryObj">包含sql条件对象</param>
        /// <param name="queryInfo">查询条件</param>
        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            // The aliases from GetQueryTableInfo qualify each column; materialTable also provides
            // the entry key used by the entry-ID filter.
            Field deliveryDateField = this.DstFormMetadata.BusinessInfo.GetField("FDeliveryDate");
            EntityTable deliveryDateTable = GetQueryTableInfo(queryInfo, deliveryDateField);
            Field statusField = this.DstFormMetadata.BusinessInfo.GetField("FDocumentStatus");
            EntityTable statusTable = GetQueryTableInfo(queryInfo, statusField);
            Field cancelStatusField = this.DstFormMetadata.BusinessInfo.GetField("FCancelStatus");
            EntityTable cancelStatusTable = GetQueryTableInfo(queryInfo, cancelStatusField);
            Field closeStatusField = this.DstFormMetadata.BusinessInfo.GetField("FCloseStatus");
            EntityTable closeStatusTable = GetQueryTableInfo(queryInfo, closeStatusField);
            Field mrpCloseStatusField = this.DstFormMetadata.BusinessInfo.GetField("FMrpCloseStatus");
            EntityTable mrpCloseStatusTable = GetQueryTableInfo(queryInfo, mrpCloseStatusField);
            Field mrpTerminateStatusField = this.DstFormMetadata.BusinessInfo.GetField("FMrpTerminateStatus");
            EntityTable mrpTerminateTable = GetQueryTableInfo(queryInfo, mrpTerminateStatusField);
            Field mrpFreezeStatusField = this.DstFormMetadata.BusinessInfo.GetField("FMrpFreezeStatus");
            EntityTable mrpFreezeTable = GetQueryTableInfo(queryInfo, mrpFreezeStatusField);
            Field orgField = this.DstFormMetadata.BusinessInfo.GetField("FSaleOrgId");
            EntityTable orgTable = GetQueryTableInfo(queryInfo, orgField);
            Field billTypeField = this.DstFormMetadata.BusinessInfo.GetField("FBillTypeID");
            EntityTable billTypeTable = GetQueryTableInfo(queryInfo, billTypeField);
            Field materialField = this.DstFormMetadata.BusinessInfo.GetField("FMaterialId");
            EntityTable materialTable = GetQueryTableInfo(queryInfo, materialField);
            Field custFiled = this.DstFormMetadata.BusinessInfo.GetField("FCustId");
            EntityTable custTable = GetQueryTableInfo(queryInfo, custFiled);

            // The stock unit column is added to both SQLSelect and SQLFields under the alias
            // MaterialStockUnitID_Id, which PreprocessDataObject reads when a row's UnitId_Id is
            // 0.
            queryObj.SQLFrom += string.Format(" LEFT JOIN T_BD_MATERIALSTOCK MSTOCK ON MSTOCK.FMATERIALID={0}.{1}", materialTable.TableNameAs, materialField.FieldName);
            queryObj.SQLSelect += " , MSTOCK.FSTOREUNITID AS  MaterialStockUnitID_Id";
            queryObj.SQLFields += $" ,MaterialStockUnitID_Id";
            //查询客户
            if (!ListUtils.IsEmpty(CustomerIds))
            {
                // CUST is joined only when customers are given; the customer conditions below
                // refer to it.
                queryObj.SQLFrom += string.Format(" LEFT JOIN T_BD_CUSTOMER CUST ON CUST.FCUSTID = {0}.{1}", custTable.TableNameAs, custFiled.FieldName);
            }

            StringBuilder sbRowFilter = new StringBuilder();
            sbRowFilter.AppendFormat(" AND {0}.{1} IN ({2}) ", orgTable.TableNameAs, orgField.FieldName, string.Join(",", BizOrgScope));
            sbRowFilter.AppendFormat(" AND {0}.{1} IN ('{2}') ", billTypeTable.TableNameAs, billTypeField.FieldName, string.Join("','", SrcBillType));
            // With IsCalcUnApprove any document status except 'Z' passes; otherwise only 'C' does.
            // The cancel status must be 'A' in every case.
            sbRowFilter.AppendFormat((this.IsCalcUnApprove) ? " AND {0}.{1}<>'Z' " : " AND {0}.{1}='C' ", statusTable.TableNameAs, statusField.FieldName);
            sbRowFilter.AppendFormat(" AND {0}.{1}='A' ", cancelStatusTable.TableNameAs, cancelStatusField.FieldName); //作废 
            // Three cases apply. Without IsCloseCalc, the close, MRP close, freeze and terminate
            // statuses must all be 'A'. With IsCloseCalc and UnshippedQtyOnly, that rule covers
            // only rows delivered before DateDay. With IsCloseCalc alone, none of these statuses
            // is checked.
            if (!this.IsCloseCalc)
            {
                sbRowFilter.AppendFormat(" AND {0}.{1}='A' ", closeStatusTable.TableNameAs, closeStatusField.FieldName); //关闭
                sbRowFilter.AppendFormat(" AND {0}.{1}='A' ", mrpCloseStatusTable.TableNameAs, mrpCloseStatusField.FieldName); //MRP关闭
                sbRowFilter.AppendFormat(" AND {0}.{1}='A' ", mrpFreezeTable.TableNameAs, mrpFreezeStatusField.FieldName); //MRP冻结
                sbRowFilter.AppendFormat(" AND {0}.{1}='A' ", mrpTerminateTable.TableNameAs, mrpTerminateStatusField.FieldName); //MRP终止
            }
            else if (this.UnshippedQtyOnly && minDateTime < DateDay)
            {
                // These five appends build one bracketed OR: (delivery before DateDay AND all four
                // statuses 'A') OR (delivery on or after DateDay). The parentheses opened here
                // close only in the last append, so the pieces must stay together. The minDateTime
                // < DateDay test skips the branch while DateDay is not later than the minimum
                // system date.
                sbRowFilter.AppendFormat(" AND (({0}.{1} < {2} ", deliveryDateTable.TableNameAs, deliveryDateField.FieldName, DateTimeFormatUtils.ToKSQlFormat(DateDay));
                sbRowFilter.AppendFormat(" AND {0}.{1}='A' ", closeStatusTable.TableNameAs, closeStatusField.FieldName); //关闭
                sbRowFilter.AppendFormat(" AND {0}.{1}='A' ", mrpCloseStatusTable.TableNameAs, mrpCloseStatusField.FieldName); //MRP关闭
                sbRowFilter.AppendFormat(" AND {0}.{1}='A' ", mrpFreezeTable.TableNameAs, mrpFreezeStatusField.FieldName); //MRP冻结
                sbRowFilter.AppendFormat(" AND {0}.{1}='A') ", mrpTerminateTable.TableNameAs, mrpTerminateStatusField.FieldName); //MRP终止
                sbRowFilter.AppendFormat(" OR ({0}.{1} >= {2})) ", deliveryDateTable.TableNameAs, deliveryDateField.FieldName, DateTimeFormatUtils.ToKSQlFormat(DateDay));
            }
            // The delivery date must fall between StartDate and EndDate, both ends inclusive.
            sbRowFilter.AppendFormat(" AND {0}.{1} >= {2}  ", deliveryDateTable.TableNameAs, deliveryDateField.FieldName, DateTimeFormatUtils.ToKSQlFormat(this.StartDate));
            sbRowFilter.AppendFormat(" AND {0}.{1} <= {2}  ", deliveryDateTable.TableNameAs, deliveryDateField.FieldName, DateTimeFormatUtils.ToKSQlFormat(this.EndDate));
            // Same count rule as the customer list: 1 ID uses '=', 2 to 100 use an IN list, and
            // over 100 use an INNER JOIN to a table built from @FENTRTYID, keyed on the material
            // entity's entry key.
            if (!ListUtils.IsEmpty(SoEntryids))
            {
                if (SoEntryids.Count() == 1)
                {
                    sbRowFilter.AppendFormat(" AND {0}.{1} = {2}  ", materialTable.TableNameAs, materialTable.EntryPkFieldName, SoEntryids.FirstOrDefault());
                }
                else if (SoEntryids.Count() > 1 && SoEntryids.Count() <= 100)
                {
                    sbRowFilter.AppendFormat(" AND {0}.{1} IN ({2})  ", materialTable.TableNameAs, materialTable.EntryPkFieldName, string.Join(",", SoEntryids));
                }
                else
                {
                    // Uses the distinct count, matching the distinct array bound in
                    // OnPrepareSqlParameter.
                    string strCompeletTable = " INNER JOIN" + StringUtils.GetSqlWithCardinality(SoEntryids.Distinct().Count(), "@FENTRTYID", 1, true) + "TE ON TE.FID = {0}.{1} ";
                    queryObj.SQLFrom += string.Format(strCompeletTable, materialTable.TableNameAs, materialTable.EntryPkFieldName);
                }
            }
            if (!ListUtils.IsEmpty(CustomerIds))
            {
                if (CustomerIds.Count() == 1)
                {
                    sbRowFilter.AppendFormat(" AND CUST.FMASTERID = {0}  ", CustomerIds.FirstOrDefault());
                }
                else if (CustomerIds.Count() > 1 && CustomerIds.Count() <= 100)
                {
                    sbRowFilter.AppendFormat(" AND CUST.FMASTERID IN ({0})  ", string.Join(",", CustomerIds));
                }
                else
                {
                    // Relies on the CUST join added above under the same non-empty check.
                    string strCompeletTable = " INNER JOIN" + StringUtils.GetSqlWithCardinality(CustomerIds.Distinct().Count(), "@FCUSID", 1, true) + "TC ON TC.FID = CUST.FMASTERID ";
                    queryObj.SQLFrom = queryObj.SQLFrom + strCompeletTable;
                }
            }
            queryObj.SQLWhere += sbRowFilter.ToString();
        }

        /// <summary>
        /// 构造Sql参数，于OnPrepareQueryObject后构造
        /// </summary>
        protected override void OnPrepareSqlParameter(ref List<SqlParam> lstParam)
        {
            // These thresholds must match the join branches in OnPrepareQueryObject, so each
            // parameter is bound exactly when its join exists.
            if (!ListUtils.IsEmpty(CustomerIds) && CustomerIds.Count > 100)
            {
                lstParam.Add(new SqlParam("@FCUSID", KDDbType.Int64, CustomerIds.Distinct().ToArray()));
            }

            if (!ListUtils.IsEmpty(SoEntryids) && SoEntryids.Count() > 100)
            {
                lstParam.Add(new SqlParam("@FENTRTYID", KDDbType.Int64, SoEntryids.Distinct().ToArray()));
            }
            base.OnPrepareSqlParameter(ref lstParam);
        }

        private long[] prdOrgIds;

        private long[] purOrgIds;

        /// <summary>
        /// 处理数据前按组织职能获取组织
        /// </summary>
        /// <param name="processObjects"></param>
        protected override void BeforeProcessDataEntities(IEnumerable<DynamicObject> processObjects)
        {
            base.BeforeProcessDataEntities(processObjects);
            this.prdOrgIds = AppServiceContext.OrganizationService.GetOrgIdsByFuncId(this.Context, ((long)BOSEnums.Enu_OrgFuncs.Enu_OrgFuncs_ManuDepartment).ToString("D"));
            this.purOrgIds = AppServiceContext.OrganizationService.GetOrgIdsByFuncId(this.Context, ((long)BOSEnums.Enu_OrgFuncs.Enu_OrgFuncs_PurDept).ToString("D"));
        }

        /// <summary>
        /// 核销前对销售订单快照数据进行处理
        /// </summary>
        /// <param name="dataEntity"></param>
        /// <param name="bCancel"></param>
        protected override void PreprocessDataObject(DynamicObject dataEntity, ref bool bCancel)
        {
            base.PreprocessDataObject(dataEntity, ref bCancel);//转换基本单位数量

            // The row's UnitId_Id is used first; when it is 0, the stock unit from
            // MaterialStockUnitID_Id takes its place.
            long unitId = Convert.ToInt64(dataEntity["UnitId_Id"]);
            if (unitId == 0)
            {
                unitId = Convert.ToInt64(dataEntity["MaterialStockUnitID_Id"]);
            }
            // When this unit differs from SaleUnitId_Id, ExecQty is recomputed from BaseExecQty in
            // that unit, replacing its loaded value. The unshipped subtraction further down uses
            // this recomputed value.
            if (unitId.CompareTo(Convert.ToInt64(dataEntity["SaleUnitId_Id"])) != 0)
            {
                // 执行数量按基本单位执行数量换算
                dataEntity["ExecQty"] = AppServiceContext.ConvertService.GetDestUnitQtyByBaseQty(this.Context, Convert.ToInt64(dataEntity["MaterialId_Id"]), unitId, Convert.ToDecimal(dataEntity["BaseExecQty"]));
            }
            #region 预测来源的销售订单，核销数量默认取订单数量
            // Runs before the unshipped reduction, so WriteOffQty keeps the full Qty. For example,
            // Qty 100 with ExecQty 30 gives WriteOffQty 100, and then Qty 70 if the reduction also
            // applies.
            if (((object)dataEntity["SourceBillType"]).ToString().Equals("PLN_FORECAST"))
            {
                dataEntity["WriteOffQty"] = dataEntity["Qty"];
                dataEntity["BaseWriteOffQty"] = dataEntity["BaseQty"];
            }
            #endregion
            // Pairs with the DateDay branch of the query: for rows demanded before DateDay, each
            // quantity loses its executed part. For example, Qty 100, ExecQty 30, BaseQty 1000 and
            // BaseExecQty 300 give Qty 70 and BaseQty 700, and OriginalQty 100 becomes 70.
            // UnshippedOnly flags the row as reduced.
            if (UnshippedQtyOnly && minDateTime < DateDay && (DateTime)dataEntity["DemandDate"] < DateDay)
            {
                decimal qty = Convert.ToDecimal(dataEntity["Qty"]) - Convert.ToDecimal(dataEntity["ExecQty"]);
                dataEntity["Qty"] = qty;
                decimal baseQty = Convert.ToDecimal(dataEntity["BaseQty"]) - Convert.ToDecimal(dataEntity["BaseExecQty"]);
                dataEntity["BaseQty"] = baseQty;
                decimal originalQty = Convert.ToDecimal(dataEntity["OriginalQty"]) - Convert.ToDecimal(dataEntity["ExecQty"]);
                dataEntity["OriginalQty"] = originalQty;
                decimal baseOriginalQty = Convert.ToDecimal(dataEntity["BaseOriginalQty"]) - Convert.ToDecimal(dataEntity["BaseExecQty"]);
                dataEntity["BaseOriginalQty"] = baseOriginalQty;
                dataEntity["UnshippedOnly"] = true;
            }
        }
    }
}
