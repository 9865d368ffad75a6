/*
 * Runs the view operation for a bill, either from a list or from a bill that is already open.
 * DoAuthPermission finds the record key and checks the detail-data rule against it before it falls
 * back to the base permission check. From a list, ExecuteOperation builds a read-only
 * BillShowParameter, picking the form, key and layout from open parameters, the selected or linked
 * row, and tree-group state. It then opens that form and refreshes the list when the child form
 * asks for it. From a bill view it switches the open bill into view status and redraws it. Both
 * paths write an operation log with the record key.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// Holds no fields, and GetNewInstance creates a fresh object, so nothing carries over from one
    /// run of the operation to the next.
    /// </summary>
    public class View : AbstractDynamicFormOperationExt
    {
        public override IFormOperation GetNewInstance()
        {
            return new View();
        }

        protected override bool DoAuthPermission(IOperationResult result)
        {
            #region 检查明细详情权限
            string dataPK = string.Empty;
            // The record key comes from the list's "ListOpenPK" parameter, else the selected row,
            // or from the bill model;
            // when neither yields a key, the detail-data check is skipped and only the base
            // permission check applies.
            if (View is IListView)
            {
                dataPK = ObjectUtils.GetString(View.OpenParameter.GetCustomParameter("ListOpenPK"));
                if (string.IsNullOrEmpty(dataPK) && ListView.CurrentSelectedRowInfo != null)
                {
                    dataPK = ListView.CurrentSelectedRowInfo.PrimaryKeyValue;
                }
            }
            else if (View is IBillView)
            {
                dataPK = ObjectUtils.GetString(this.BillView.Model.GetPKValue());
            }
            if (!string.IsNullOrWhiteSpace(dataPK))
            {
                // The rule check gets a one-element list holding the resolved key. A failed check
                // stops the operation here with a message, before the base permission check runs.
                if (!GetAuthDetailDataRulePassed(new List<string> { dataPK }))
                {
                    string tooltipInfo = ResManager.LoadKDString("单据内容存在无权限明细数据，不允许查看，请从列表查看。", "002012030037495", SubSystemType.BOS, new object[0]);
                    View.ShowMessage(tooltipInfo);
                    return false;
                }
            }
            #endregion
            return base.DoAuthPermission(result);
        }
        protected override IOperationResult ExecuteOperation()
        {
            if (View is IListView)
            {
                #region 通过列表操作执行

                // Built in view status and given this list's page as parent, so the bill opens
                // read-only as a child of the list page.
                BillShowParameter param = new BillShowParameter();
                Form info = null;
                bool isMobileList = false;
                // A mobile list takes its form from BusinessInfo, while a desktop list takes it
                // from BillBusinessInfo. The flag also blocks the row-level form override further
                // down.
                if (View is IMobileListView)
                {
                    isMobileList = true;
                    info = ((IMobileListView)View).BusinessInfo.GetForm();
                }
                else
                {
                    info = ((IListView)View).BillBusinessInfo.GetForm();
                }
                param.FormId = info.Id;
                param.ParentPageId = this.View.PageId;
                param.Status = OperationStatus.VIEW;

                // Passed on to the child form as a string, only when the list was opened with this
                // parameter.
                object isSameModifyMakerView = View.OpenParameter.GetCustomParameter("IsSameModifyMakerView", true);
                if (isSameModifyMakerView != null)
                {
                    param.CustomParams["IsSameModifyMakerView"] = isSameModifyMakerView.ToString();
                }

                //设置状态
                SetFormOpenStyle(param);

                //首先判断列表界面是否传入单据主键
                object pkvaule = View.OpenParameter.GetCustomParameter("ListOpenPK", true);
                string dataPK = "";
                // A ListOpenPK given by the caller wins over the selected row. With neither, the
                // method returns null without opening a form or writing a log.
                if (ObjectUtils.IsNullOrEmpty(pkvaule))
                {
                    if (ListView.CurrentSelectedRowInfo == null)
                    {
                        return null;
                    }
                    dataPK = ListView.CurrentSelectedRowInfo.PrimaryKeyValue;
                }
                else
                {
                    dataPK = pkvaule.ToString();
                }
                if (string.IsNullOrEmpty(dataPK))
                {
                    return null;
                }
                param.PKey = dataPK;
                //如果指定了打开的布局,则使用它
                string layoutId = ObjectUtils.Object2String(View.OpenParameter.LayoutId);
                // An explicit layout on the list's open parameter is used as-is. Otherwise the
                // custom ListOpenFormId/ListOpenLayoutId values are tried first, then the selected
                // row's FormID/LayoutID.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(layoutId))
                {
                    param.LayoutId = layoutId;
                }
                else
                {
                    //尝试使用分录行的格式ID
                    string formId = View.OpenParameter.GetCustomParameter("ListOpenFormId", true) as string;
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(formId) && ListView.CurrentSelectedRowInfo != null)
                    {
                        formId = ListView.CurrentSelectedRowInfo.FormID;
                    }
                    layoutId = View.OpenParameter.GetCustomParameter("ListOpenLayoutId", true) as string;
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(layoutId) && ListView.CurrentSelectedRowInfo != null)
                    {
                        layoutId = ListView.CurrentSelectedRowInfo.LayoutID;
                    }

                    // The row's form id replaces the bill form only for non-mobile lists. When
                    // that happens the layout is set too, even if the layout it found is empty.
                    if (!string.IsNullOrEmpty(formId) && !isMobileList)
                    {
                        param.FormId = formId;
                        param.LayoutId = layoutId;
                    }
                }
                // Either of these custom parameters can override the layout chosen above. The
                // row's layout comes from the hyperlink row first, then the selected row.
                object billTypeID = View.OpenParameter.GetCustomParameter("BillTypeID");
                object layoutIdCustom = View.OpenParameter.GetCustomParameter("LayoutId");
                if (!ObjectUtils.IsNullOrEmpty(billTypeID))
                {
                    string dataBillTypeID = string.Empty;
                    // 列表按超链接查看详情  ListView.CurrentLinkRow
                    // 列表右键菜单查看详情  ListView.CurrentSelectedRowInfo
                    if (ListView.CurrentLinkRow != null)
                    {
                        dataBillTypeID = ListView.CurrentLinkRow.BillTypeID;
                        layoutId = ListView.CurrentLinkRow.LayoutID;
                    }
                    else if (ListView.CurrentSelectedRowInfo != null)
                    {
                        dataBillTypeID = ListView.CurrentSelectedRowInfo.BillTypeID;
                        layoutId = ListView.CurrentSelectedRowInfo.LayoutID;
                    }
                    // Example: BillTypeID "A", row bill type "A" and LayoutId "L1" gives L1. Row
                    // bill type "A" with no LayoutId, or row bill type "B", gives the row's own
                    // layout.
                    if (dataBillTypeID == billTypeID.ToString() && layoutIdCustom != null)
                    {
                        param.LayoutId = layoutIdCustom.ToString();
                    }
                    else if (dataBillTypeID == billTypeID.ToString() && layoutIdCustom == null)
                    {
                        param.LayoutId = layoutId;
                    }
                    else if (dataBillTypeID != billTypeID.ToString())
                    {
                        param.LayoutId = layoutId;
                    }
                }
                else if (layoutIdCustom != null)
                {
                    param.LayoutId = layoutIdCustom.ToString();
                }

                //如果是联动树列表 组织列表 的详情
                if (base.ListView is ITreeListView)
                {
                    ITreeListModel model = (ITreeListModel)this.ListView.Model;
                    if (!string.IsNullOrEmpty(model.CurrGroupId))
                    {
                        param.GroupId = model.CurrGroupId;
                        param.ParentId = model.CurrGroupParentId;
                    }
                }

                // The list refreshes only when the child returns a JSONObject whose "refresh"
                // value parses as true and the list parameters don't forbid refreshing. A missing
                // or unparseable value leaves isRefresh false.
                View.ShowForm(param, (result) =>
                {
                    object returnData = result.ReturnData;
                    if (returnData is Kingdee.BOS.JSON.JSONObject)
                    {
                        Kingdee.BOS.JSON.JSONObject r2 = returnData as Kingdee.BOS.JSON.JSONObject;
                        object refresh = r2.Get("refresh");
                        bool isRefresh = false;
                        if (refresh != null)
                        {
                            bool.TryParse(refresh.ToString(), out isRefresh);
                        }
                        if (isRefresh && !ParameterUtils.GetForbidOpRefleshData(base.ListView))
                        {
                            base.ListView.Refresh();
                        }
                    }
                });
                // The log is written as soon as ShowForm has been called, whatever the child form
                // later returns.
                WriteLog(FormOperation.OperationName, param.PKey);
                #endregion
            }
            else
            {
                #region 单据界面操作执行
                // Status has to be set before UpdateView so the redraw shows the bill in view
                // mode. No new form is opened on this path.
                this.BillView.OpenParameter.Status = OperationStatus.VIEW;

                this.BillView.UpdateView();
                var pkvaule = BillView.Model.GetPKValue();
                // A null key is logged as an empty string.
                WriteLog(FormOperation.OperationName, pkvaule == null ? "" : pkvaule.ToString());
                #endregion
            }
            // Both paths return null rather than an operation result.
            return null;
        }
    }// end class
}
