/*
 * Hosts a chosen bill form inside a panel of a workflow test form, so a user can fill in or pick a
 * bill and run a workflow test against it. The test arguments are read once during layout setup.
 * After data binding, a new bill is opened in the panel under a page id kept in a field, and the
 * test button finds the bill view again through that id. Picking an existing bill closes the
 * embedded view, switches to a fresh page id and reopens the bill in edit mode. A toolbar button
 * toggles the panel between a normal and a maximized size, and changing the originator refreshes
 * its post list.
 */
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.ServiceHelper;
using System;
using System.ComponentModel;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Workflow.Models.ServiceArgs;

namespace Kingdee.BOS.Workflow.PlugIns.WFTest
{
    /// <summary>
    /// The test run, the originator checks and the post list are all delegated to
    /// TestBillInputHelper; this class only manages the embedded bill view and the panel layout.
    /// </summary>
    [Description("工作流测试，单据录入插件"), HotUpdate]
    public class TestBillInputEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 承载单据界面的面板主键
        /// </summary>
        private const string KEY_PanelBill = "FPanelBill";
        /// <summary>
        /// 单据选择控件面板主键
        /// </summary>
        private const string KEY_PanelTop = "FPanelTop";
        /// <summary>
        /// 测试按钮主键
        /// </summary>
        private const string BTN_TEST = "tbTest";
        /// <summary>
        /// 单据界面大小切换按钮
        /// </summary>
        private const string Const_tbResize = "tbBillResize";
        /// <summary>
        /// 选择单据按钮
        /// </summary>
        private const string Const_tbSelectBill = "tbSelectBill";
        /// <summary>
        /// Holds the same key as KEY_PanelBill; ResizeFPanelBill uses it to check that the layout
        /// contains the bill panel.
        /// </summary>
        private const string Const_FPanelBill = "FPanelBill";
        /// <summary>
        /// Page id of the embedded bill view. ShowBillForm opens the bill under it and WFTest looks
        /// the view up by it, so it is replaced whenever that view is closed.
        /// </summary>
        private string _billFormPageId = Guid.NewGuid().ToString();
        /// <summary>
        /// 测试参数
        /// </summary>
        private WorkFlowTestArgs _testParamObj;
        /// <summary>
        /// Tells ResizeFPanelBill which layout to apply on its next call: false applies the normal
        /// size and true the maximized one. It flips only after a call runs to its end.
        /// </summary>
        private bool _isBillMax;

        /// <summary>
        /// Loads the test arguments before any other handler reads them, then applies the initial
        /// normal panel size, which also gives the resize button its maximize caption.
        /// </summary>
        public override void OnSetLayoutInfo(SetLayoutInfoArgs e)
        {
            _testParamObj = TestBillInputHelper.LoadParamObject(View);
            ResizeFPanelBill();
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Without test arguments no bill is opened and only the error is shown.
            if (_testParamObj == null)
            {
                View.ShowErrMessage(_noParamError);
                return;
            }
            //单据状态暂定为新增
            ShowBillForm();
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Keys are compared without case; any other toolbar key gets only the base handling.
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, Const_tbResize))
            {
                ResizeFPanelBill();
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, Const_tbSelectBill))
            {
                SeleteBill();
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, BTN_TEST))
            {
                TestBillInputHelper.WFTest(View, _testParamObj, _billFormPageId);
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            // Only a change of the originator field rebuilds the post combo, which also resets the
            // selected post to the first one found.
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
            // Without a form id there is nothing to list or open, so the current bill is not
            // closed either.
            if (string.IsNullOrWhiteSpace(_testParamObj.FormId))
            {
                return;
            }
            IDynamicFormView billView = View.GetView(_billFormPageId);
            if (billView != null)
            {
                // The model is marked unchanged before closing, so the current bill's edits do not
                // count as pending changes; the close is then sent through this view.
                billView.Model.DataChanged = false;
                billView.Close();
                View.SendDynamicFormAction(billView);
                // A fresh page id keeps the next ShowBillForm from reusing the id of the closed
                // view.
                _billFormPageId = Guid.NewGuid().ToString();
            }
            ListShowParameter listParameter = new ListShowParameter();
            listParameter.FormId = _testParamObj.FormId;
            listParameter.IsShowQuickFilter = true;
            // Opens the bill list as a single-select lookup with the quick filter shown.
            listParameter.IsLookUp = true;
            listParameter.MultiSelect = false;
            // The callback runs whatever the lookup returns. A cancelled lookup or an empty
            // selection leaves strData null, so a blank new bill replaces the closed one; one
            // selected row opens that bill by its primary key.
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
            // An empty key means a new bill, and any other key opens that record in edit mode; for
            // example, a pkValue of "1001" gives EDIT with PKey "1001".
            if (string.IsNullOrEmpty(pkValue))
            {
                show.Status = OperationStatus.ADDNEW;
            }
            else
            {
                show.Status = OperationStatus.EDIT;
            }

            show.FormId = _testParamObj.FormId;
            // The bill is embedded in the FPanelBill panel rather than opened in its own window.
            show.OpenStyle.ShowType = ShowType.InContainer;
            show.OpenStyle.TagetKey = KEY_PanelBill;
            show.CustomParams.Add("ControlType", "0");
            show.CustomParams.Add("workflowHandled", "1");
            show.CustomParams.Add("orgId", Context.CurrentOrganizationInfo.ID.ToString());
            if (!string.IsNullOrEmpty(pkValue))
            {
                show.PKey = pkValue;
            }
            // Fluid settings are attached only when SetFluidSettingsEnable returns a record;
            // otherwise the bill keeps its default.
            DynamicObject bos_FluidSettings = SetFluidSettingsEnable();
            if (bos_FluidSettings != null)
            {
                show.FluidSettings = bos_FluidSettings;
            }

            View.ShowForm(show);
        }

        /// <summary>
        /// 对流式布局的设置进行处理，主要是不缓存数据
        /// </summary>
        /// <returns></returns>
        private DynamicObject SetFluidSettingsEnable()
        {
            // Only mobile clients get fluid settings; every other client type gets null.
            if (Context.ClientType != ClientType.Mobils)
            {
                return null;
            }
            FluidSetingFormData fluidSetingFormData = new FluidSetingFormData()
            {
                FormId = _testParamObj.FormId,
                FormLayoutId = "",
                FormListId = "",
                BizType = FormConst.FORMTYPE_BILL
            };
            FluidSettingArgs arg = fluidSetingFormData.GetArgument();
            // Asks only for an existing settings record; an empty id means none applies, and null
            // is returned.
            arg.ApplyTo = FluidSettingApplyTo.IfExsit;
            string fluidSettingId = BusinessDataServiceHelper.GetFluidSettingsId(Context, arg);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fluidSettingId))
            {
                return null;
            }
            // The settings record is loaded through the fluid settings form metadata; without that
            // metadata nothing can be loaded.
            FormMetadata formMetadata = FormMetaDataCache.GetCachedFormMetaData(Context, FormConst.BOS_FLUIDFORMSETTINGS_ID);
            if (formMetadata == null)
            {
                return null;
            }
            try
            {
                DynamicObject obj = BusinessDataServiceHelper.LoadSingle(Context, fluidSettingId, formMetadata.BusinessInfo, null);
                // The loaded record is returned with Enable set to false, and ShowBillForm passes
                // this disabled copy to the bill.
                obj["Enable"] = false;
                return obj;
            }
            catch (Exception ex)
            {
                // A load failure is logged and turns into null, so the bill still opens without
                // fluid settings.
                Log.LoggerWithContext.Error(Context, "AssignmentDeal", "获取流式布局失败！", ex);
            }
            return null;
        }

        /// <summary>
        /// 切换界面大小
        /// </summary>
        private void ResizeFPanelBill()
        {
            // Each missing piece (bill panel in the layout, client area size, top panel
            // appearance) ends the call before _isBillMax flips, so the next call retries the same
            // layout.
            if (!View.LayoutInfo.ContainsKey(Const_FPanelBill))
            {
                return;
            }
            var clientInfo = Context.ClientInfo;
            if (clientInfo == null || clientInfo.AvailableAreaSize == null)
            {
                return;
            }
            var panelTopLayout = View.LayoutInfo.GetAppearance(KEY_PanelTop);
            if (panelTopLayout == null)
            {
                return;
            }

            Panel panelTop = View.GetControl<Panel>(KEY_PanelTop);
            panelTop.Visible = !_isBillMax;
            // Margins depend on the client: WinForm uses 60 and 140, and other clients use 70 and
            // 50. The top panel height is added only in normal size. For example, on WinForm with
            // a 1200 by 800 area and a 100-high top panel, normal size gives 1140 by 560 and
            // maximized gives 1140 by 660.
            int leftMargin = Context.ClientType == ClientType.WinForm ? 60 : 70;
            int bottomMargin = (_isBillMax ? 0 : (int)panelTopLayout.Height) + (Context.ClientType == ClientType.WinForm ? 140 : 50);
            Panel panelBill = View.GetControl<Panel>(KEY_PanelBill);
            panelBill.SetWidth(clientInfo.AvailableAreaSize.Width - leftMargin);
            panelBill.SetHeight(clientInfo.AvailableAreaSize.Height - bottomMargin);
            var barButton = View.GetBarItem("", Const_tbResize);
            if (barButton != null)
            {
                // The caption names what the next click will do: after a normal layout it offers
                // maximizing, and after a maximized one it offers restoring.
                barButton.Text = _isBillMax ? ResManager.LoadKDString("界面还原", "002523030033657", SubSystemType.BOS) : ResManager.LoadKDString("单据最大化", "002523030033433", SubSystemType.BOS);
            }
            // Flipped last, so the value describes the layout the next call applies.
            _isBillMax = !_isBillMax;
        }
        #endregion

        /// <summary>
        /// Shown by AfterBindData when the parent supplied no test arguments.
        /// </summary>
        private string _noParamError = ResManager.LoadKDString("请向父界面的Session['TestParamObject']中，存放本界面需要的WorkFlowTestArgs对象!", "002406030017977", SubSystemType.BOS);
    }
}
