/*
 * Wraps the current form view as the bill view or the list view it may be, gives an execution step
 * that does nothing and succeeds, and picks a permission item id from the bill's open status.
 */
using System.Collections.Generic;

using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;

namespace Kingdee.BOS.Core.Bill
{
    /// <summary>
    /// 抽象单据操作
    /// </summary>
    public abstract class AbstractBillOperation : Kingdee.BOS.Core.DynamicForm.AbstractFormOperation
    {
        /// <summary>
        /// 单据视图
        /// </summary>
        public IBillView BillView
        {
            get
            {
                // The as-cast yields null when View is not a bill view, so callers must check
                // before use.
                return View as IBillView;
            }
        }

        /// <summary>
        /// 列表视图
        /// </summary>
        public List.IListView ListView
        {
            get
            {
                // Null when View is not a list view, for the same reason as BillView.
                return View as List.IListView;
            }
        }

        /// <summary>
        /// 实现抽象方法ExecuteOperation()，作为空方法
        /// </summary>
        /// <returns></returns>
        protected override bool ExecuteOperation()
        {
            // Returns true without any work, so running this operation always reports success.
            return true;
        }

		/// <summary>
		/// 根据操作状态返回当前权限项
		/// </summary>
		/// <returns></returns>
		protected string GetPermissionItemId()
        {
            // Reads BillView, so View must be a bill view; EDIT and VIEW each map to their own
            // fixed id, and any other status gives an empty string.
            if (this.BillView.OpenParameter.Status == Core.Metadata.OperationStatus.EDIT)
            {
                return "f323992d896745fbaab4a2717c79ce2e";
            }
            else if (this.BillView.OpenParameter.Status == Core.Metadata.OperationStatus.VIEW)
            {
                return "6e44119a58cb4a8e86f6c385e14a17ad";
            }

            return "";
        }

    }
}
