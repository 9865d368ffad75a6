/*
 * Builds the list filter for picking subcontract request order rows ("SUB_SUBREQORDER") in a
 * cascade adjustment, using the demand organization and supplier on the current view's data
 * object. Cancel and status conditions come first, then optional organization and supplier
 * conditions, then exclusions of entry ids from GetExistsEntryId and of FIDs from
 * GetNetWorkCtrlrecords. An exclusion list of 50 or more ids becomes a table-valued SQL parameter,
 * which is added to the SqlParams of the ListShowParameter built by GetListShowParameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.CascadeAdjust.SelBill
{
    public class SelSubReqOrderByCascade: AbstractCascadeSelBillBase
    {
        #region 构造函数
        public SelSubReqOrderByCascade(IDynamicFormView view)
            : base(view, "SUB_SUBREQORDER")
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
            filter += " AND FCANCELSTATUS='A' ";
            //状态 大于下达 并且 小于 关闭
            filter += string.Format(" AND {0} > '{1}' AND {0} <={2} ", "FStatus", 1, 4);

            #region 需求组织
            // Zero, the default for an empty field, skips the FSubOrgId condition, so every
            // subcontract organization is listed.
            long demandOrgId = _view.Model.DataObject.GetDynamicValue<long>("DemandOrgId_Id", 0);

            if (demandOrgId > 0)
            {
                filter += string.Format(" AND {0} ={1} ", "FSubOrgId", demandOrgId);
            }
            #endregion
            #region 供应商
            // Likewise a supplier id of 0 adds no FSupplierId condition.
            long supplierId = _view.Model.DataObject.GetDynamicValue<long>("SupplierId_Id", 0);
            if (supplierId > 0)
            {
                filter += string.Format(" AND {0} ={1} ", "FSupplierId", supplierId);
            }

            #endregion
            List<long> hasEntryIds = GetExistsEntryId("SUB_SUBREQORDER");
            List<SqlParam> arg = new List<SqlParam>();
            //使用嵌套查询
            if (hasEntryIds.Count > 0)
            {
                // Below 50 ids the values go inline, e.g. ids 11 and 12 give " AND
                // FTreeEntity_FEntryId NOT IN (11,12) "; from 50 on, the NOT EXISTS subquery reads
                // "@HasEntryIds", whose SqlParam is added under that same name.
                if (hasEntryIds.Count < 50)
                {
                    filter += string.Format(" AND {0}_FEntryId NOT IN ({1}) ", "FTreeEntity", string.Join(",", hasEntryIds));
                }
                else
                {
                    filter += string.Format(" AND NOT EXISTS(SELECT 1 FROM {0} M WHERE {1}_FEntryId = M.FID) ", hasEntryIds.Distinct().Count().GetSqlWithCardinality("@HasEntryIds", 1, true), "FTreeEntity");
                    arg.Add(new SqlParam("@HasEntryIds", Kingdee.BOS.KDDbType.udt_inttable, hasEntryIds.Distinct().ToArray()));
                }
            }

            List<string> ids = GetNetWorkCtrlrecords();
            //使用嵌套查询
            if (ids.Count > 0)
            {
                // Counting before Distinct means duplicates still count toward the threshold of
                // 50.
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
            ListShowParameter listShowParameter = GetListShowParameter("SUB_SUBREQORDER", filter);
            // arg stays empty when both lists are short or empty, so the list's existing
            // parameters are left untouched.
            if (!ListUtils.IsEmpty(arg))
            {
                //合并Sql参数,执行过滤
                listShowParameter.SqlParams.AddRange(arg);
            }
            return listShowParameter;
        }
    }
}
