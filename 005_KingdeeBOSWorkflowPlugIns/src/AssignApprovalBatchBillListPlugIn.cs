/*
 * Customizes a list view: on initialization it replaces the model's parameter data with an
 * OrmUtils.Clone result and sets FListFirstInNoQuery and FIsShowFilter to false. When the list
 * prepares its filter, it takes the filter from the parameter the list was opened with.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 申请中的流程批量审批-列表视图处理插件
    /// </summary>
    [HotUpdate]
    public class AssignApprovalBatchBillListPlugIn : AbstractListPlugIn
    {
        public override void OnInitialize(InitializeEventArgs e)
        {
            this.Model.ParameterData = OrmUtils.Clone(this.Model.ParameterData, false, true) as DynamicObject;
            this.Model.ParameterData["FListFirstInNoQuery"] = false;
            this.Model.ParameterData["FIsShowFilter"] = false;
        }

        public override void PrepareFilterParameter(FilterArgs e)
        {
            // The base call runs first, so a non-blank opener filter string overwrites its result,
            // while a blank or whitespace one keeps it.
            base.PrepareFilterParameter(e);
            var _view = this.View.OpenParameter as ListOpenParameter;
            // 反签后需要获得反签的单据才能做其他处理
            if(_view != null && !string.IsNullOrWhiteSpace(_view.FilterParameter.FilterString))
            {
                e.FilterString= _view.FilterParameter.FilterString;
            }
            // Unlike the filter string, the custom filter is copied whether or not it is set.
            e.CustomFilter = _view.FilterParameter.CustomFilter;
            
        }
    }
}
