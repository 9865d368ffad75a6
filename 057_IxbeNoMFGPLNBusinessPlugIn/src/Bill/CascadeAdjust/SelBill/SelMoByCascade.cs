/*
 * Builds the list filter for picking manufacturing order rows ("PRD_MO") in a cascade adjustment,
 * reading the demand organization and department from the current view's data object. The filter
 * string grows in a fixed order: cancel and status conditions, optional organization and workshop
 * conditions, then exclusions of entry ids from GetExistsEntryId and of FIDs from
 * GetNetWorkCtrlrecords. Long exclusion lists go in as table parameters instead of inline text,
 * and these are added to the SqlParams of the ListShowParameter from GetListShowParameter.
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

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.CascadeAdjust.SelBill
{
    public class SelMoByCascade : AbstractCascadeSelBillBase
    {
        #region 构造函数
        public SelMoByCascade(IDynamicFormView view)
            : base(view, "PRD_MO")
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
             // A result of 0, the default when the field is empty, adds no organization condition,
             // so orders of every production organization pass.
             long demandOrgId = _view.Model.DataObject.GetDynamicValue<long>("DemandOrgId_Id", 0);
            
            if (demandOrgId > 0)
            {
                filter += string.Format(" AND {0} ={1} ", "FPrdOrgId", demandOrgId);
            }
            #endregion

            #region 需求部门
            long prdDeptId = _view.Model.DataObject.GetDynamicValue<long>("PrdDeptId_Id", 0);
            if (prdDeptId > 0)
            {
                filter += string.Format(" AND {0} ={1} ", "FWorkShopID", prdDeptId);
            }
            #endregion

            List<long> hasEntryIds = GetExistsEntryId("PRD_MO");
            List<SqlParam> arg = new List<SqlParam>();
            //使用嵌套查询
            if (hasEntryIds.Count > 0)
            {
                // Fewer than 50 ids are written inline; for ids 5, 7 and 9 this appends " AND
                // FTreeEntity_FEntryId NOT IN (5,7,9) ". The count is taken before duplicates are
                // removed, so 60 ids with 30 distinct values still take the table-parameter path.
                if (hasEntryIds.Count < 50)
                {
                    filter += string.Format(" AND {0}_FEntryId NOT IN ({1}) ", "FTreeEntity", string.Join(",", hasEntryIds));
                }
                else
                {
                    // The SQL reads the table-valued parameter named "@HasEntryIds", so the
                    // SqlParam added next must use exactly that name.
                    filter += string.Format(" AND NOT EXISTS(SELECT 1 FROM {0} M WHERE {1}_FEntryId = M.FID) ", hasEntryIds.Distinct().Count().GetSqlWithCardinality("@HasEntryIds", 1, true), "FTreeEntity");
                    arg.Add(new SqlParam("@HasEntryIds", Kingdee.BOS.KDDbType.udt_inttable, hasEntryIds.Distinct().ToArray()));
                }
            }

            List<string> ids = GetNetWorkCtrlrecords();
            //使用嵌套查询
            if (ids.Count > 0)
            {
                if (ids.Count < 50)
                {
                    // The string ids are joined without quotes, so each one goes into the SQL text
                    // as it is.
                    filter += string.Format(" AND FID NOT IN ({0}) ", string.Join(",", ids));
                }
                else
                {
                    filter += string.Format(" AND FID NOT IN (SELECT M.FID FROM {0} M) ", ids.Distinct().Count().GetSqlWithCardinality("@NetWorkIds", 1, true));
                    arg.Add(new SqlParam("@NetWorkIds", Kingdee.BOS.KDDbType.udt_inttable, ids.Distinct().ToArray()));
                }
            }
            ListShowParameter listShowParameter = GetListShowParameter("PRD_MO", filter);
            // Parameters are only appended when a table path was taken; the inline paths need
            // none.
            if (!ListUtils.IsEmpty(arg))
            {
                //合并Sql参数,执行过滤
                listShowParameter.SqlParams.AddRange(arg);
            }
            return listShowParameter;
        }
    }
}
