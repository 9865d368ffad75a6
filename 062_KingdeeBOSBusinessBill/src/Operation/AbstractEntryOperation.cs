/*
 * Adds permission checking and entry-grid paging to form operations that act on one entry (grid)
 * of a bill, and supplies a column-paging operation built on them. Execute runs the permission
 * check first and only then hands control to the base operation. Any exception becomes an error
 * message and a false result. The entry key comes from the operation parameter and is shared by
 * the paging helper and SkipPageCol. GoToPage moves the grid to the page that holds the last row
 * and focuses that row.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public abstract class AbstractEntryOperation : AbstractBillOperation
    {
        /// <summary>
        /// Empty string when the operation has no parameter, so grid lookups get an empty key
        /// instead of throwing.
        /// </summary>
        protected string OperationObjectKey
        {
            get { return this.FormOperation.Parmeter == null ? "" : this.FormOperation.Parmeter.OperationObjectKey.ToString(); }
        }

        /// <summary>
        /// A failed permission check and an exception both return false, so callers cannot tell
        /// them apart from the result alone.
        /// </summary>
        public override bool Execute(InvokeFormOperation4WfParam param, CallBackWfAfterOperation callbackwf)
        {
            try
            {
                if (HasRight(param))
                {
                    return base.Execute(param, callbackwf);
                }
                return false;
            }
            catch (Exception ex)
            {
                View.ShowErrMessage(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// With no parameter the check always runs; with a parameter it runs only when
        /// IsAuthPermission is set, otherwise access is granted.
        /// </summary>
        private bool HasRight(InvokeFormOperation4WfParam param)
        {
            if (param == null)
            {
                return DoAuthPermission();
            }
            else
            {
                return (!param.IsAuthPermission) || DoAuthPermission();
            }
        }

        /// <summary>
        /// Operations with no permission item always pass. Bill views are checked against the
        /// current bill's primary key, which is an empty string for an unsaved bill. Any other view
        /// passes.
        /// </summary>
        protected virtual bool DoAuthPermission()
        {
            if (string.IsNullOrWhiteSpace(FormOperation.PermissionItemId))
            {
                return true;
            }

            if (this.View is IBillView)
            {
                string strId = "";
                if (BillView.Model.GetPKValue() != null)
                {
                    strId = BillView.Model.GetPKValue().ToString();
                }
                if (!base.FuncPermissionAuth(strId, true, "", true))
                {
                    return false;
                }
            }
            return true;
        }

        protected void GoToPage()
        {
            bool isChangePageIndex = false;
            IEntryState entryState = View.GetEntryState(OperationObjectKey);
            if (entryState != null)
            {
                DynamicObjectCollection entrydata = View.Model.GetEntityDataObject(View.BillBusinessInfo.GetEntity(OperationObjectKey));
                if (entrydata != null && entrydata.Count > 0)
                {
                    int dataCount = entrydata.Count;
                    // Only moves the page when the rows fill at least one whole page and the page
                    // size is positive, which also avoids dividing by zero.
                    if (dataCount >= entryState.PageRows && entryState.PageRows > 0)
                    {
                        int goToPageIndex = dataCount / entryState.PageRows;
                        int addPageIndex = dataCount % entryState.PageRows > 0 ? 1 : 0;
                        // Example: 25 rows with 10 per page gives 2 + 1 = 3, the last page.
                        // CurrentPageIndex is compared plus one, so it counts from zero.
                        if ((goToPageIndex + addPageIndex) != entryState.CurrentPageIndex + 1)
                        {
                            isChangePageIndex = true;
                            ((IDynamicFormViewService)View).EntryGotoPage(OperationObjectKey, goToPageIndex + addPageIndex);
                        }
                    }
                }
            }
            int row = View.Model.GetEntryRowCount(OperationObjectKey) - 1;
            var entry = View.GetControl<EntryGrid>(OperationObjectKey);
            // Clears any grid filter so the last row cannot be hidden by it.
            entry.SetFilterString("");

            // Focus is set directly after a page change; otherwise only the default focus row is
            // set.
            if (isChangePageIndex)
            {
                entry.SetFocusRowIndex(row);
            }
            else
            {
                entry.SetDefaultFocusRowIndex(row);
            }
        }
    }

    public class SkipPageCol : AbstractEntryOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new SkipPageCol();
        }

        /// <summary>
        /// Passes the parameter's ExpressValue unchanged to the grid's column pager for the
        /// configured entry.
        /// </summary>
        protected override bool ExecuteOperation()
        {
            string value = this.FormOperation.Parmeter.ExpressValue;
            View.GetControl<EntryGrid>(OperationObjectKey).DoColPagerKeyCmd(value);
            return true;
        }
    }
}
