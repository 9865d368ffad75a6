/*
 * Mobile list of workflow instances the current user started that ended with status 1 or 4. On
 * opening it asks the server whether the newer mobile workflow is active; if that maps the list to
 * another form it hides itself and opens that form, otherwise it styles the page and reads the
 * incoming filter. PrepareFilterParameter turns the user's allowed process definitions and the
 * FilterData in _filterData (keyword, time range, bill types) into query conditions. The All,
 * Filter and Refresh buttons reset, replace or reuse that state and then refresh the list. Rows
 * show the number up to its first underscore and a short create time, and a double-click opens the
 * bill read-only.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Util;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Metadata;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 工作流审批已完成列表插件
    /// </summary>
    [Description("工作流-已完成列表插件")]
    public class WFCompletedList : AbstractMobileListPlugin
    {
        protected FilterData _filterData = new FilterData();
        private string _listFormID = String.Empty;
        /// <summary>
        /// Set in OnInitialize; it chooses which filter form opens and whether a single BillType or
        /// the BillTypeList is applied.
        /// </summary>
        private bool _isNewMobWfVersion = true;
        /// <summary>
        /// Form the list should really be shown as; it equals MOB_WFCompletedList unless the newer
        /// version maps it elsewhere.
        /// </summary>
        private string _formId = String.Empty;
    
        /// <summary>
        ///  打开列表时加载过滤条件参数
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            _isNewMobWfVersion = Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper.IsNewMobWfVersion(this.Context);
            _formId = _isNewMobWfVersion ? Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper.GetMobWfTodoListFormId(this.Context, "MOB_WFCompletedList") : "MOB_WFCompletedList";
            // Case-insensitive comparison; any other form id means this list is replaced by that
            // form.
            if (!StringUtils.EqualsIgnoreCase("MOB_WFCompletedList", _formId))
            {
                // The page is hidden before the replacement form opens, so only that form is seen.
                ClientHelper.SetPageClass(View, "kd-mob-xwf-list-hide");
                ShowForm();
            }
            else
            {
                ClientHelper.SetPageClass(View, "kd-mob-xwf-list-show");
                MobileHelper.GetFilterParameter(ref _filterData, e); // 获取过滤参数
                // _listFormID is set only in this branch; it scopes the process definitions
                // fetched in PrepareFilterParameter.
                _listFormID = ((Form)View.MobileBillBusinessInfo.GetForm()).Id.ToString();

                //旧协同工作流主页面样式开关
                ClientHelper.SetCustomProperty(this.View, "FLIST_ulparent", "className", "kd-mob-xwf-list-wrap");
                ClientHelper.SetCustomProperty(this.View, "FLIST", "className", "kd-mob-xwf-list-wrap");
                ClientHelper.SetCustomProperty(this.View, "FLIST_bottommenu", "className", "kd-mob-xwf-bottom-menu-wrap");
            }
        }
        //展示协同工作流表单
        private void ShowForm()
        {
            MobileShowParameter showParameter = new MobileShowParameter();
            showParameter.FormId = _formId;
            showParameter.OpenStyle.ShowType = ShowType.MobileTabContainerTopParent;
            this.View.ShowForm(showParameter, (form) =>
            {
                // Runs when the opened form returns; only for entry role XT is a
                // closeWebViewWithXT action sent with this page's id.
                if (StringUtils.EqualsIgnoreCase(this.Context.EntryRole, "XT"))
                {
                    var webviewParams = new JSONObject();
                    webviewParams.Put("pageId", View.PageId);
                    View.AddAction("closeWebViewWithXT", webviewParams);
                }
            
            });
        }
        /// <summary>
        /// 准备过滤参数（过滤信息）
        /// </summary>
        /// <param name="e"></param>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            // Always limits the list to instances the current user started, whatever filter is
            // chosen.
            e.AppendQueryFilter(String.Format("FORIGINATORID = {0}", this.Context.UserId)); // 发起人是当前用户
            e.AppendQueryFilter(" (FSTATUS = '1' OR FSTATUS = '4')"); // 审批通过 // 审批不通过
            string userBilltypeList = string.Empty;
            DateTime systemData = TimeServiceHelper.GetSystemDateTime(this.Context);
            // Process definitions the user may see for this list; the returned string goes inside
            // IN (...) unchanged.
            userBilltypeList = Kingdee.BOS.Workflow.ServiceHelper.MobileServiceHelper.GetBillTypeList(
                    Context,
                    Context.UserId,
                    _listFormID);
            // With no allowed process definitions, none of the user's filters apply and the 1=0
            // condition yields an empty list.
            if (!string.IsNullOrWhiteSpace(userBilltypeList))
            {
                e.AppendQueryFilter(string.Format(" (Fprocdefid in ({0}))", userBilltypeList)); // 业务流程类型

                if (_filterData != null)
                {
                    if (!string.IsNullOrWhiteSpace(_filterData.Keyword))
                    {
                        // Single quotes are doubled before the keyword goes into the LIKE pattern,
                        // so ab'c becomes ab''c; the keyword may match anywhere in the number or
                        // the summary.
                        e.AppendQueryFilter(string.Format(" (FNUMBER like '%{0}%' OR FSUMMARY like '%{0}%') ", _filterData.Keyword.Replace("'","''"))); // 流程关键字
                    }
                    if (!ObjectUtils.IsNullOrEmpty(_filterData.TimeType))
                    {
                        string toDate;
                        string nextDate;
                        DateTime dtNow;
                        int weekIndex;
                        string beginDate, endDate;
                        switch (_filterData.TimeType)
                        {
                            // No time limit: no condition is added.
                            case enumTimetype.All: // 不限
                                {
                                    break;
                                }
                            case enumTimetype.Day: // 今天
                                {
                                    // Today's range runs from today up to, but not including,
                                    // tomorrow.
                                    toDate = systemData.ToShortDateString();
                                    var tomorrow = DateTime.Today.AddDays(1);
                                    nextDate = tomorrow.ToShortDateString();
                                    e.AppendQueryFilter(" FCreateTime >= {TS '" + toDate + "' } AND FCreateTime < {TS '" + nextDate + "' } ");
                                    break;
                                }
                            case enumTimetype.Week: // 本周
                                {
                                    dtNow = systemData;
                                    // DayOfWeek counts Sunday as 0, so the week runs from Sunday
                                    // up to the next Sunday exclusive; on a Wednesday weekIndex is
                                    // 3, begin is three days back and end four days ahead.
                                    weekIndex = Convert.ToInt32(dtNow.DayOfWeek);
                                    beginDate = dtNow.AddDays(-weekIndex).ToShortDateString();
                                    endDate = dtNow.AddDays(7 - weekIndex).ToShortDateString();

                                    e.AppendQueryFilter(" FCreateTime >= {TS '" + beginDate + "' } AND FCreateTime < {TS '" + endDate + "' } ");
                                    break;
                                }
                            case enumTimetype.Month: // 本月
                                {
                                    var end = systemData;
                                    // The range starts at day 01 of the current month and ends,
                                    // exclusive, at day 01 of the next; AddMonths also carries
                                    // December over into January of the following year.
                                    var begin = systemData.ToString("yyyy-MM") + "-01";
                                    end = end.AddMonths(1);
                                    var last = end.ToString("yyyy-MM") + "-01";

                                    e.AppendQueryFilter(" FCreateTime >= {TS '" + begin + "' } AND FCreateTime < {TS '" + last + "' } ");
                                    break;
                                }
                        }
                    }
                    // The older version filters by one BillType and the newer by a list of them;
                    // both double single quotes in each value.
                    if (!_isNewMobWfVersion)
                    {
                        if (!string.IsNullOrWhiteSpace(_filterData.BillType))
                        {
                            e.AppendQueryFilter(string.Format(" FPROCDEFID = '{0}' ", _filterData.BillType.Replace("'", "''")));
                        }
                    }
                    else 
                    {
                        if (_filterData.BillTypeList != null && _filterData.BillTypeList.Count > 0)
                        {
                            // For a list A and B'C this builds FPROCDEFID IN ('A','B''C'); a null
                            // entry becomes ''.
                            var tempBillTypeList = "FPROCDEFID IN " + "('" + string.Join("','", _filterData.BillTypeList.Select(t => (t ?? "").Replace("'", "''"))) + "')";
                            e.AppendQueryFilter(tempBillTypeList);
                        }
                    }
                }
            }
            else
            {
                e.AppendQueryFilter("1=0"); // 不显示当前关卡下任何单据的过滤条件
            }

            // Newest submissions first.
            e.AppendQueryOrderby(" FCreateTime Desc "); // 备注：FCreateTime=申请人提交流程的时间，FAssignMobileTodoTime=关卡分派的时间

            // The base call runs after the custom conditions have been appended.
            base.PrepareFilterParameter(e);
        }

        /// <summary>
        /// 列表数据绑定后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            // Sets the list background to white.
            View.GetControl("FList").SetCustomPropertyValue("BackColor", "255,255,255");     

        }

        /// <summary>
        /// 列表行双击后
        /// </summary>
        /// <param name="e"></param>
        public override void ListRowDoubleClick(ListRowDoubleClickArgs e)
        {
            base.ListRowDoubleClick(e);

            /*
            双击打开流程正在环节
            */
            if (View.SelectedRowsInfo != null && View.SelectedRowsInfo.Count > 0)
            {
                // Only the first selected row is used; its primary key is the workflow instance
                // id.
                string instId = View.SelectedRowsInfo[0].PrimaryKeyValue.ToString(); // 工作流实例ID
                string pkValue = "";//表单数据内码
                var showParameter = new MobileShowParameter();
                // Finds the bill's form id from the instance and returns the bill's primary key
                // through pkValue.
                showParameter.FormId = BillDetailUtils.GetBillDetailFormIdByInstId(this.Context,instId,out pkValue);
                showParameter.ParentPageId = View.PageId;
                showParameter.PKey = pkValue;
                showParameter.Status = OperationStatus.VIEW;
                showParameter.SyncCallBackAction = false;
                showParameter.CustomParams.Add("InstId", instId);
                showParameter.CustomParams.Add("ListFormId", View.MobileBillBusinessInfo.GetForm().Id);
                showParameter.CustomParams.Add("Flag", "Running");

                // The list is refreshed when the opened bill closes, so status changes show up.
                View.ShowForm(showParameter, res =>
                {
                    View.Refresh();
                });
            }
        }

        /// <summary>
        /// 格式化条件
        /// </summary>
        /// <param name="args"></param>
        public override void OnFormatRowConditions(ListFormatConditionArgs args)
        {
            base.OnFormatRowConditions(args);

            var row = (DynamicObjectDataRow)args.DataRow;

            var item = row.DynamicObject; // 行数据对象

            string tempCode = item["FNUMBER"].ToString();
            // Keeps the number up to its first underscore: ABC_12 shows as ABC, and a number
            // without an underscore is kept whole.
            int separatorIndex = StringUtils.IsEmpty(tempCode) ? -1 : tempCode.IndexOf('_');
            tempCode = separatorIndex < 0 ? tempCode : tempCode.Substring(0, separatorIndex);
            DateTime tempDate = Convert.ToDateTime(item["FCREATETIME"]);
            // Pattern 'g' is the culture's short date plus short time; the first such format is
            // shown.
            string txtHosTime = tempDate.GetDateTimeFormats('g')[0].ToString();
            args.FormatConditions.Add(new MobileFormatCondition { Key = "FMobileListFieldCode", Value = tempCode });
            args.FormatConditions.Add(new MobileFormatCondition { Key = "FMobileListCreatetime", Value = txtHosTime});
        }

        /// <summary>
        /// 点击按钮之后
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Key, "FAll"))
            {
                // 清空已过滤的条件
                _filterData = new FilterData();

                View.Refresh();
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FFilter"))
            {
                var parameter = new MobileShowParameter(); // 列表页面
                parameter.FormId = _isNewMobWfVersion ? "MOB_XWFListFilter" : "MOB_WFListFilter";
                // This list's own form id is always passed, even when the newer version is active.
                parameter.CustomParams.Add("ListFormId", "MOB_WFCompletedList"); // 列表FormId
                parameter.SyncCallBackAction = false;
                // 保存已过滤的条件
                MobileHelper.SetFilterParameter(_filterData, parameter); // 设置过滤参数

                View.ShowForm(parameter, (form) =>
                {
                    // Closing the filter form without a result keeps the current filter and skips
                    // the refresh.
                    if (form.ReturnData == null)
                    {
                        return;
                    }

                    // If the returned data is not a FilterData this sets null, and
                    // PrepareFilterParameter then applies only the user, status and process
                    // conditions.
                    _filterData = form.ReturnData as FilterData;

                    // 刷新列表，重新过滤数据
                    View.Refresh();
                });
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FRefresh"))
            {
                View.Refresh();
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FRunning"))
            {
                MobileListShowParameter parameter = new MobileListShowParameter();
                parameter.FormId = "MOB_WFRunningList"; // 列表页面
                View.ShowForm(parameter);
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FTODO"))
            {
                MobileListShowParameter parameter = new MobileListShowParameter();
                parameter.FormId = "MOB_WFTodoList"; // 列表页面
                View.ShowForm(parameter);
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FDONE"))
            {
                MobileListShowParameter parameter = new MobileListShowParameter();
                parameter.FormId = "MOB_WFDoneList"; // 列表页面
                View.ShowForm(parameter);
            }
        }
    }
}
