/*
 * Acts as a warning dashboard. When new data is created, it embeds three delay forms (delivery,
 * production, purchase) into separate panels. After binding, it styles the title control if the
 * layout has one, using a different styling call for HTML clients than for other clients. It also
 * turns on tab-change events so that selecting tab FTab_P3 opens the supply-demand report in a new
 * main tab.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.H5ExpReport
{
    [Description("业务预警")]
    public class ExpReportEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 界面加载数据后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            // The styling is applied only when the layout contains FlExpReportTitle, so layouts
            // without that control are left alone.
            if (FindControl("FlExpReportTitle"))
            {
                // HTML clients get inline CSS through a client method call. Other clients get a
                // StyleKey custom property instead.
                if (View.ClientType == ClientType.Html)
                {
                    //不修改移动端标题样式
                    var titleControl = View.GetControl("FlExpReportTitle");
                    titleControl.InvokeControlMethod("setStylekey", "font-size:16px;color:#333333;line-height:21px;font-family:Microsoft YaHei");
                }
                else
                {
                    //改变工业元素标题样式
                    View.GetControl("FlExpReportTitle").SetCustomPropertyValue("StyleKey", "kd-smartcard-title");
                }
            }
            //文本转换成连接需要打开Tab页的事件
            TabControl tabProduct = this.View.GetControl<TabControl>("FTab");
            // Without this, TabItemSelectedChange would not be raised when the user switches tabs
            // on FTab.
            tabProduct.SetFireSelChanged(true);
        }

        /// <summary>
        /// 自定义增加按钮逻辑
        /// </summary>
        /// <param name="e"></param>
        public override void CreateNewData(BizDataEventArgs e)
        {
            BillShowParameter billShowParameter = new BillShowParameter();
            billShowParameter.OpenStyle.ShowType = ShowType.InContainer;
            // Each embedded form gets a fresh GUID page id, so the three pages stay separate and
            // are new on every creation.
            billShowParameter.PageId = Guid.NewGuid().ToString();
            billShowParameter.Status = OperationStatus.ADDNEW;
            billShowParameter.FormId = "PLN_H5DeliveryDelay";
            // TagetKey names the container panel that the form is drawn inside. FPanel, FPanel3
            // and FPanel4 each hold one form.
            billShowParameter.OpenStyle.TagetKey = "FPanel";
            base.View.ShowForm(billShowParameter);

            billShowParameter = new BillShowParameter();
            billShowParameter.OpenStyle.ShowType = ShowType.InContainer;
            billShowParameter.PageId = Guid.NewGuid().ToString();
            billShowParameter.Status = OperationStatus.ADDNEW;
            billShowParameter.FormId = "PLN_H5ProduceDelay";
            billShowParameter.OpenStyle.TagetKey = "FPanel3";
            base.View.ShowForm(billShowParameter);

            billShowParameter = new BillShowParameter();
            billShowParameter.OpenStyle.ShowType = ShowType.InContainer;
            billShowParameter.PageId = Guid.NewGuid().ToString();
            billShowParameter.Status = OperationStatus.ADDNEW;
            billShowParameter.FormId = "PLN_H5PurchaseDelay";
            billShowParameter.OpenStyle.TagetKey = "FPanel4";
            base.View.ShowForm(billShowParameter);
        }

        /// <summary>
        /// Layout appearance keys are matched case-insensitively; the method returns true as soon
        /// as any one matches.
        /// </summary>
        private bool FindControl(string key)
        {
            var appearances= View.LayoutInfo.Appearances.Where(x => StringUtils.EqualsIgnoreCase(x.Key, key)).FirstOrDefault();
            return appearances == null ? false : true;
        }

        /// <summary>
        /// Tab切换触发事件
        /// </summary>
        /// <param name="e"></param>
        public override void TabItemSelectedChange(TabItemSelectedChangeEventArgs e)
        {
            base.TabItemSelectedChange(e);
            // The selected tab's key is checked against FTab's own tab pages. A key not found
            // there gives null, and nothing opens.
            TabPageAppearance tabPage = ((TabControlAppearance)View.LayoutInfo.GetAppearance("FTab")).TabPages.FirstOrDefault(o => StringUtils.EqualsIgnoreCase(o.Key, e.TabKey));

            //需求开发差异度分析页面用动态表单
            if (tabPage != null && StringUtils.EqualsIgnoreCase(tabPage.Key, "FTab_P3"))
            {
                // A new main tab is opened each time FTab_P3 is selected, with this dashboard as
                // the parent page.
                var paramMutil = new DynamicFormShowParameter();
                paramMutil.FormId = "PLN_SupplyDemandStateRpt";
                paramMutil.ParentPageId = View.PageId;
                paramMutil.OpenStyle.ShowType = ShowType.MainNewTabPage;
                View.ShowForm(paramMutil);
            }
        }

    }
}
