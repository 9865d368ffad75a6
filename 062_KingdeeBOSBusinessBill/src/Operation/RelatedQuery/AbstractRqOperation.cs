/*
 * Base class for related-query operations that may run only from a list shown as a main console
 * page. Execute checks the list's open style first, and if the check fails it shows an error and
 * returns false. If the check passes, it calls the base Execute with the same arguments.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper.RelatedQuery;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Business.Bill.Operation.RelatedQuery
{
    /// <summary>
    /// 关联查询公共操作
    /// 说明：抽取的公共类，由加载后续列表刷新后执行的操作
    /// </summary>
    public abstract class AbstractRqOperation : AbstractDynamicFormOperation
    {
        /// <summary>
        /// 执行方法：检查仅支持使用的场景（包括打开关联信息页面后，在列表点击行分录，点击刷新按钮弹出关联信息框）
        /// </summary>
        public override bool Execute(InvokeFormOperation4WfParam param, CallBackWfAfterOperation callbackwf)
        {
            if (!CheckIsListViewIsMainConsole())
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("显示关联信息不支持弹出窗口的列表中嵌套使用。", "00231853000009264", Kingdee.BOS.Resource.SubSystemType.PROD), "", MessageBoxType.Notice);
                return false;
            };
            return base.Execute(param, callbackwf);
        }

        private bool CheckIsListViewIsMainConsole()
        {
            var listView = this.View as IListView;
            if (listView == null) return false;
            // The open style comes from the custom parameter openstyle. A list without it, or any
            // view that is not a list, fails the check.
            OpenStyle OpenStyle = listView.OpenParameter.GetCustomParameter("openstyle") as OpenStyle;
            if (OpenStyle == null) return false;
            // A list opened as a main new tab page always qualifies.
            if (OpenStyle.ShowType == ShowType.MainNewTabPage)
            {
                return true;
            };
            // A list shown in a container qualifies only when its target key is FMAINTAB, compared
            // case-insensitively. Every other show type returns false.
            if (OpenStyle.ShowType == ShowType.InContainer && StringUtils.EqualsIgnoreCase(OpenStyle.TagetKey, "FMAINTAB"))
            {
                return true;
            }
            return false;
        }
    }
}
