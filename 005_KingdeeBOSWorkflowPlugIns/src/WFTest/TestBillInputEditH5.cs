/*
 * A variant of the bill input plugin for the H5 form. It reads the workflow test arguments once
 * during layout setup, embeds the chosen bill in the FFlowLayoutBill container after data binding,
 * and hands test runs and originator post updates to TestBillInputHelper. The embedded bill is
 * tracked by a page id field. The test button uses that id to find the bill, and bill selection
 * replaces it after closing the current view. Unlike the desktop plugin, it has no resize button
 * and sets no fluid layout.
 */
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Bill;
using System;
using System.ComponentModel;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Workflow.Models.ServiceArgs;

namespace Kingdee.BOS.Workflow.PlugIns.WFTest
{
    [HotUpdate, Description("工作流测试，单据录入H5插件")]
    public class TestBillInputEditH5 : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 测试按钮主键
        /// </summary>
        private const string BTN_TEST = "tbTest";
        /// <summary>
        /// 选择单据按钮
        /// </summary>
        private const string Const_tbSelectBill = "tbSelectBill";
        /// <summary>
        /// Page id of the embedded bill. WFTest finds the bill view by it, so SeleteBill replaces
        /// it after closing that view.
        /// </summary>
        private string _billFormPageId = Guid.NewGuid().ToString();
        /// <summary>
        /// 测试参数
        /// </summary>
        private WorkFlowTestArgs _testParamObj;

        /// <summary>
        /// Only loads the test arguments; the helper removes them from the parent session, so they
        /// are read once.
        /// </summary>
        public override void OnSetLayoutInfo(SetLayoutInfoArgs e)
        {
            _testParamObj = TestBillInputHelper.LoadParamObject(View);
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Without arguments only the shared error message is shown and no bill is opened.
            if (_testParamObj == null)
            {
                View.ShowErrMessage(TestBillInputHelper.NoParamError);
                return;
            }
            this.ShowBillForm();
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Test and select keys are matched without case; other keys get only the base
            // handling.
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, BTN_TEST))
            {
                TestBillInputHelper.WFTest(View, _testParamObj, _billFormPageId);
            }
            else if(StringUtils.EqualsIgnoreCase(e.BarItemKey, Const_tbSelectBill))
            {
                this.SeleteBill();
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            // An originator change rebuilds the post combo and selects its first post.
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, TestBillInputHelper.KEY_FOriginatorId))
            {
                TestBillInputHelper.UpdateOriginatorPost(View);
            }
        }

        #region 私有方法
        /// <summary>
        /// 选择单据数据
        /// </summary>
        private void SeleteBill()
        {
            // No form id means nothing is listed and the current bill stays open.
            if (string.IsNullOrWhiteSpace(_testParamObj.FormId))
            {
                return;
            }
            IDynamicFormView billView = View.GetView(_billFormPageId);
            if (billView != null)
            {
                // The current bill is marked unchanged, closed, and the close is sent through this
                // view. A new page id is then taken so the reopened bill does not reuse the closed
                // one.
                billView.Model.DataChanged = false;
                billView.Close();
                View.SendDynamicFormAction(billView);
                _billFormPageId = Guid.NewGuid().ToString();
            }
            ListShowParameter listParameter = new ListShowParameter();
            listParameter.FormId = _testParamObj.FormId;
            listParameter.IsShowQuickFilter = true;
            listParameter.IsLookUp = true;
            listParameter.MultiSelect = false;
            // A cancelled lookup or an empty selection leaves strData null, so ShowBillForm opens
            // a new bill; one chosen row passes its primary key.
            View.ShowForm(listParameter, (result) =>
            {
                object data = result.ReturnData;
                string strData = null;
                if (data != null && data is ListSelectedRowCollection)
                {
                    ListSelectedRowCollection lscData = data as ListSelectedRowCollection;
                    if (lscData != null && lscData.Count > 0)
                    {
                        strData = lscData[0].PrimaryKeyValue;
                    }
                }
                //单据状态暂定为新增
                ShowBillForm(strData);
            });
        }

        /// <summary>
        /// 显示单据界面
        /// </summary>
        private void ShowBillForm(string pkValue = null)
        {
            if (string.IsNullOrWhiteSpace(_testParamObj.FormId))
            {
                return;
            }

            BillShowParameter show = new BillShowParameter();
            show.PageId = _billFormPageId;
            if (string.IsNullOrEmpty(pkValue))
            {
                show.Status = OperationStatus.ADDNEW;
            }
            else
            {
                show.Status = OperationStatus.EDIT;
            }

            show.Status = OperationStatus.ADDNEW;
            show.FormId = _testParamObj.FormId;
            show.OpenStyle.ShowType = ShowType.InContainer;
            // The bill is embedded in the FFlowLayoutBill container of this form.
            show.OpenStyle.TagetKey = "FFlowLayoutBill";
            show.CustomParams.Add("ControlType", "0");
            show.CustomParams.Add("workflowHandled", "1");
            show.CustomParams.Add("orgId", Context.CurrentOrganizationInfo.ID.ToString());
            // A non-empty key is passed as PKey so the chosen record is loaded.
            if (!string.IsNullOrEmpty(pkValue))
            {
                show.PKey = pkValue;
            }
            View.ShowForm(show);
        }
        #endregion
    }
}
