/*
 * Dispatches extraction work to one policy per demand document type. GetMrpSchSelData walks the
 * supplied tuples and uses each tuple's first item as the form id to pick a policy through
 * GetSchSelPolicy. It then initializes that policy with the context, the MRP data and the whole
 * tuple before executing it. Tuples are handled one at a time in list order.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.SchSelPolicy
{
    /// <summary>
    /// 需求下传提取方案服务
    /// </summary>
    public class SchSelService
    {
        /// <summary>
        /// 获取提取方案数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="mrpData">Mrp参数列表</param>
        /// <param name="option">操作属性</param>
        public void GetMrpSchSelData(Context ctx, DynamicObject mrpData, List<Tuple<string, string, string>> schSelInfos, OperateOption option = null)
        {
            if (ObjectUtils.IsNullOrEmpty(option))
            {
                option = OperateOption.Create();
            }

            // A fresh policy object is created for each tuple, so no policy state carries over
            // from one tuple to the next.
            AbstractSchSelPolicy schSelPolicy;
            foreach (var schSelInfo in schSelInfos)
            {
                // Tuples whose first or second item is null, empty or whitespace are skipped; the
                // third item is not checked here.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(schSelInfo.Item1) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(schSelInfo.Item2))
                {
                    schSelPolicy = GetSchSelPolicy(schSelInfo.Item1);
                    // Form ids that are not mapped yield null and are skipped without error.
                    if (!ObjectUtils.IsNullOrEmpty(schSelPolicy))
                    {
                        // Initialize must run before Execute, since it hands the policy the
                        // context, MRP data and tuple it works on.
                        schSelPolicy.Initialize(ctx, mrpData, schSelInfo);
                        schSelPolicy.Execute();
                    }
                }
            }
        }

        /// <summary>
        /// 获取需求下传提取方案策略
        /// </summary>
        /// <param name="demandFormId">需求单据</param>
        private AbstractSchSelPolicy GetSchSelPolicy(string demandFormId)
        {
            AbstractSchSelPolicy schSelPolicy = null;
            // This is an exact, case-sensitive match on six form ids; any other value returns
            // null.
            switch (demandFormId)
            {
                case "SAL_SaleOrder":
                    schSelPolicy = new SchSelSOData();
                    break;
                case "PLN_FORECAST":
                    schSelPolicy = new SchSelFOData();
                    break;
                case "PLN_PLANORDER":
                    schSelPolicy = new SchSelPLData();
                    break;
                case "PLN_REQUIREMENTORDER":
                    schSelPolicy = new SchSelROData();
                    break;
                case "PRD_MO":
                    schSelPolicy = new SchSelMOData();
                    break;
                case "SUB_SUBREQORDER":
                    schSelPolicy = new SchSelWOData();
                    break;
                default:
                    break;
            }

            return schSelPolicy;
        }
    }
}
