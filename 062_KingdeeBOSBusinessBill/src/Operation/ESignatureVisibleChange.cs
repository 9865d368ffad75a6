/*
 * Toggles an e-signature hidden flag kept in each target view's session, then refreshes that
 * view's state. For the two workflow assignment forms, the targets are all child pages of the
 * current view. For any other form, the current view alone is the target.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 控制是否显示控件的操作
    /// </summary>
    public class ESignatureVisibleChange : AbstractDynamicFormOperationExt
    {
        public override IFormOperation GetNewInstance()
        {
            return new ESignatureVisibleChange();
        }

        /// <summary>
        /// 执行操作
        /// </summary>
        /// <returns></returns>
        protected override IOperationResult ExecuteOperation()
        {
            var result = new OperationResult();
            List<IDynamicFormView> views = new List<IDynamicFormView>();
            switch (View.BusinessInfo.GetForm().Id)
            {
                case "AP_ApprovalAssignHandle"://工作流的单据指派操作
                case "WF_AssignmentApproval"://工作流的单据指派操作
                    var viewIds = View.GetChildenPageIds();
                    var childViews = viewIds.Select(pid => View.GetView(pid)).ToList();
                    views.AddRange(childViews);
                    break;
                default:
                    views.Add(View);
                    break;
            }
            views.ForEach(view =>
            {
                // A missing key counts as not hidden, so the first run stores true and each later
                // run flips it: absent, then true, then false.
                var isHidden = view.Session.ContainsKey("ESignatureHidden") && (bool)view.Session["ESignatureHidden"];
                view.Session["ESignatureHidden"] = !isHidden;
                view.UpdateViewState();
            });
            // Returns a new, empty OperationResult however many views were toggled.
            return result;
        }
    }
}
