/*
 * Builds the list filter for picking sales order rows ("SAL_SaleOrder") in a cascade adjustment,
 * using the demand organization and customer on the current view's data object. It requires the
 * MRP terminate, MRP close, close and MRP freeze statuses all to be 'A', then adds optional
 * organization and customer conditions. Entry ids from GetExistsEntryId and FIDs from
 * GetNetWorkCtrlrecords are excluded, inline below 50 ids and through table-valued parameters at
 * 50 or more. Those parameters are set on the ListShowParameter that GetListShowParameter returns.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.CascadeAdjust
{
    /// <summary>
    /// 联动调整 - 销售订单选单插件
    /// </summary>
    internal class SelSoByCascade : AbstractCascadeSelBillBase
    {
        #region 构造函数
        public SelSoByCascade(IDynamicFormView view)
            : base(view, "SAL_SaleOrder")
        {
        }
        #endregion
        /// <summary>
        /// 获取动态表单的过滤
        /// </summary>
        /// <returns></returns>
        protected override ListShowParameter OnPrepareDynamicFormParameter()
        {
            string filter = " 1=1 ";
            filter += " AND FMRPTerminateStatus='A' AND FMRPCloseStatus='A' AND FCloseStatus='A' AND FMRPFreezeStatus='A'  ";

            #region 需求组织
            // An id of 0, returned when the field is empty, skips the FSaleOrgId condition.
            long demandOrgId = _view.Model.DataObject.GetDynamicValue<long>("DemandOrgId_Id", 0);

            if (demandOrgId > 0)
            {
                filter += string.Format(" AND {0} ={1} ", "FSaleOrgId", demandOrgId);
            }
            #endregion

            #region 需求客户
            // The customer is read from the "FCustId_Id" key; 0 adds no FCustId condition.
            long custId = _view.Model.DataObject.GetDynamicValue<long>("FCustId_Id", 0);
            if (custId > 0)
            {
                filter += string.Format(" AND {0} ={1} ", "FCustId", custId);
            }
            #endregion

            List<long> hasEntryIds = GetExistsEntryId("SAL_SaleOrder");
            List<SqlParam> arg = new List<SqlParam>();
            //使用嵌套查询
            if (hasEntryIds.Count > 0)
            {
                // Entry ids are matched against the sales order entry alias FSaleOrderEntry; for
                // ids 3 and 8 this appends " AND FSaleOrderEntry_FEntryId NOT IN (3,8) ".
                if (hasEntryIds.Count < 50)
                {
                    filter += string.Format(" AND {0}_FEntryId NOT IN ({1}) ", "FSaleOrderEntry", string.Join(",", hasEntryIds));
                }
                else
                {
                    // The subquery's parameter name "@HasEntryIds" must match the SqlParam added
                    // next, or the statement has nothing to bind.
                    filter += string.Format(" AND NOT EXISTS(SELECT 1 FROM {0} M WHERE {1}_FEntryId = M.FID) ", hasEntryIds.Distinct().Count().GetSqlWithCardinality("@HasEntryIds", 1, true), "FSaleOrderEntry");
                    arg.Add(new SqlParam("@HasEntryIds", Kingdee.BOS.KDDbType.udt_inttable, hasEntryIds.Distinct().ToArray()));
                }
            }

            List<string> ids = GetNetWorkCtrlrecords();
            //使用嵌套查询
            if (ids.Count > 0)
            {
                // The threshold counts ids before duplicates are removed, so 50 entries with fewer
                // distinct values still use the table parameter.
                if (ids.Count < 50)
                {
                    filter += string.Format(" AND FID NOT IN ({0}) ", string.Join(",", ids));
                }
                else
                {
                    filter += string.Format(" AND FID NOT IN (SELECT M.FID FROM {0} M) ", ids.Distinct().Count().GetSqlWithCardinality("@NetWorkIds", 1, true));
                    arg.Add(new SqlParam("@NetWorkIds", Kingdee.BOS.KDDbType.udt_inttable, ids.Distinct().ToArray()));
                }
            }
            ListShowParameter listShowParameter = GetListShowParameter("SAL_SaleOrder", filter);
            if (!ListUtils.IsEmpty(arg))
            {
                // Assigning the list replaces whatever SqlParams the list parameter already held
                // with only the parameters built here.
                listShowParameter.SqlParams = arg;
            }
            return listShowParameter;
        }
    }
}
