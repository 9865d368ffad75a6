/*
 * Limits the bill type lookup on an approval opinion form to the bill types of the business object
 * already chosen in FObjectTypeId. When no object is chosen, it shows a warning and cancels the
 * lookup.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Workflow.PlugIns
{
    [Description("工作流审批意见插件")]
    public class ApprovalOpinionInfoEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// 引用的单据ID 字段标识
        /// </summary>
        private const string KEY_FBILLTYPE = "FBillType";

        /// <summary>
        /// 对象类型
        /// </summary>
        private const string KEY_FOBJECTTYPEID = "FObjectTypeId";

        /// <summary>
        /// 在系统F7点击前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // Only the FBillType lookup is handled here; every other field goes straight to the
            // base class.
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, KEY_FBILLTYPE))
            {
                object _FBILLFORMID = this.View.Model.GetValue(KEY_FOBJECTTYPEID);

                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(_FBILLFORMID))
                {
                    this.View.ShowWarnningMessage(
                        ResManager.LoadKDString("请先选择单据", "00215573030031834", SubSystemType.WF));
                    // Cancelling keeps the lookup list from opening until a business object is
                    // chosen.
                    e.Cancel = true;
                    return;
                }

                // 若单据不为空,去查看对应的单据类型
                if ((!ObjectUtils.IsNullOrEmptyOrWhiteSpace(_FBILLFORMID))
                    && (_FBILLFORMID is DynamicObject))
                {
                    // The filter is a SQL-style condition on FBillFormID. Single quotes in the
                    // object's Id are doubled so the value stays inside the quoted literal, so an
                    // Id of a'b becomes 'a''b'.
                    ListRegularFilterParameter oListRegularFilterParameter
                        = e.ListFilterParameter as ListRegularFilterParameter;

                    // 去KEY_FOBJECTTYPEID(业务对象单据标识)值当条件
                    oListRegularFilterParameter.Filter = string.Format(
                        " FBillFormID = '{0}'"
                        , ObjectUtils.Object2String((_FBILLFORMID as DynamicObject)["Id"]).Replace("'", "''"));
                }
            }
            // The base class runs after the filter is set, and for every field.
            base.BeforeF7Select(e);
        }
    }
}
