/*
 * Applies one filter to the entrusting-organization base data field both when picking from the F7
 * list and when a value is typed by number, so the two entry paths offer the same organizations.
 */
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Util;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.ShareCenter
{
    [Description("共享中心-业务委托，表单插件")]
    public class BusEntrustEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// 基础资料F7
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            if (e.FieldKey.EqualsIgnoreCase("FEntrustOrgId"))
            {
                // BuildEntrustOrgFilter returns an empty string, so the list is not narrowed and
                // every organization stays selectable.
                e.ListFilterParameter.Filter = BuildEntrustOrgFilter(e.Row);
            }
        }

        /// <summary>
        /// 按编码取值之前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            if (e.BaseDataFieldKey.EqualsIgnoreCase("FEntrustOrgId"))
            {
                // Keeps typed-number lookup in step with the F7 list, so changing
                // BuildEntrustOrgFilter covers both paths.
                e.Filter = BuildEntrustOrgFilter(e.Row);
            }
        }

        /// <summary>
        /// 构建委托组织过滤条件
        /// </summary>
        /// <returns></returns>
        private string BuildEntrustOrgFilter(int row)
        {
            // 可选所有组织
            return string.Empty;
        }
    }
}
