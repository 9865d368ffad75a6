/*
 * Process context for test runs that builds the bill under test from the chosen BillData, and
 * records approval results in a list instead of passing them to the base. WFTestEngine fills
 * BillData, PreApprovalItems and ApprovalResults when it creates the context.
 */
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Elements.Wrappers;
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Workflow.Providers;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.WFTest
{
    public class WFTestProcessContext : ProcessContext
    {
        public WFTestProcessContext(ProcessWrap p, Context bosContext) : base(p, bosContext) { }

        /// <summary>
        /// 测试环境下的单据数据
        /// </summary>
        public DynamicObject BillData { get; set; }

        /// <summary>
        /// 重写父类的函数，获取正在测试的单据数据来源于前端测试选择的单据
        /// </summary>
        internal override BOSDynamicRow BOSBill
        {
            get
            {
                // The built bill is cached in _bosBill. Without BillData, the base bill is
                // returned on every access and any caching is left to the base.
                if (_bosBill == null)
                {
                    if (BillData == null)
                    {
                        return base.BOSBill;
                    }
                    else
                    {
                        _bosBill = ServiceProvider.Bill.GetBill(this.BOSContext, this.BillData, this.BusinessInfo);
                    }
                }
                return _bosBill;
            }
        }

        /// <summary>
        /// 重写TrySetValue方法，用于记录用户选择的审批结果
        /// </summary>
        public override bool TrySetValue(string key, object value)
        {
            // An ApprovalResult value is appended as text to ApprovalResults and reported as set.
            // This requires ApprovalResults to be assigned, which WFTestEngine does.
            if (StringUtils.EqualsIgnoreCase(key, "ApprovalResult"))
            {
                ApprovalResults.Add(Convert.ToString(value));
                return true;
            }
            return base.TrySetValue(key, value);
        }

        /// <summary>
        /// 获取、设置审批结果与审批项映射
        /// </summary>
        public WFTestPreApprovalItemCollection PreApprovalItems { get; set; }

        public List<string> ApprovalResults { get;set; }
    }
}
