/*
 * Shows a mobile list of workflow instances that the current user started and that are still in
 * progress. On initialize it either opens a configured replacement form or styles the list and
 * reads any filter parameters it was opened with. PrepareFilterParameter turns the shared filter
 * state into SQL conditions each time the list loads. Buttons reset or replace that filter state
 * and refresh the list, or open sibling workflow lists. Double-clicking a row opens that
 * instance's detail form and refreshes the list when it closes.
 */
using System;
using System.ComponentModel;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Metadata;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.ServiceHelper;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;


namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 描述：工作流-在办
    /// </summary>
    [Description("工作流-在办列表插件")]
    public class WFRunningList: AbstractMobileListPlugin
    {
        /// <summary>
        /// 过滤参数
        /// </summary>
        protected FilterData _filterData = new FilterData();
        /// <summary>
        /// 列表fromId
        /// </summary>
        string _listFormID = string.Empty;
        /// <summary>
        /// 是否新的工作流过滤配置
        /// </summary>
        private bool _isNewMobWfVersion = true;
        /// <summary>
        /// 页面ID
        /// </summary>
        private string _formId = string.Empty;

        public override void OnInitialize(InitializeEventArgs e)
        {
            // The version flag is read first because it decides which form ID is resolved next,
            // and later which filter form and which bill-type filter shape are used.
            _isNewMobWfVersion = Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper.IsNewMobWfVersion(this.Context);
            _formId = _isNewMobWfVersion ? Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper.GetMobWfTodoListFormId(this.Context, "MOB_WFRunningList") : "MOB_WFRunningList";
            // When the resolved form is not this list, the list is hidden and the other form is
            // opened. The return skips the filter and list-ID setup below, so _listFormID stays
            // empty.
            if (!StringUtils.EqualsIgnoreCase("MOB_WFRunningList", _formId))
            {
                // 页面基础样式风格
                ClientHelper.SetPageClass(this.View, "kd-mob-xwf-list-hide");
                ShowForm();
                return;
            }
            // 页面基础样式风格
            ClientHelper.SetPageClass(this.View, "kd-mob-xwf-list-show");
            // Fills the shared filter from parameters passed when the list was opened, so a filter
            // handed in by the caller applies on the first load.
            MobileHelper.GetFilterParameter(ref _filterData, e);
            _listFormID = this.View.MobileBillBusinessInfo.GetForm().Id.ToString();

			// Sets style classes on the list's parent, the list itself and its bottom menu, each
			// addressed by control key.
			ClientHelper.SetCustomProperty(this.View, "FLIST_ulparent", "className", "kd-mob-xwf-list-wrap");
			ClientHelper.SetCustomProperty(this.View, "FLIST", "className", "kd-mob-xwf-list-wrap");
			ClientHelper.SetCustomProperty(this.View, "FLIST_bottommenu", "className", "kd-mob-xwf-bottom-menu-wrap");
        }

        /// <summary>
        /// 打开移动端
        /// </summary>
        private void ShowForm()
        {
            // Opens the replacement form as a mobile form without a parent page or custom
            // parameters.
            var ps = new MobileShowParameter()
            {
                FormId = _formId,
                OpenStyle = { ShowType = ShowType.MobileForm },
            };

            View.ShowForm(ps, (res) =>
            {
                // For the XT entry role, a client action closes the web view for this page once
                // the opened form returns.
                if (StringUtils.EqualsIgnoreCase(this.Context.EntryRole, "XT"))
                {
                    JSONObject obj = new JSONObject();
                    obj.Put("pageId", View.PageId);
                    View.AddAction("closeWebViewWithXT", obj);
                }
            });
        }

        public override void PrepareFilterParameter(FilterArgs e)
        {
            // Limits rows to instances whose originator is the current user and drops status codes
            // 1, 4 and 0. Both conditions apply on every load.
            e.AppendQueryFilter(string.Format("FORIGINATORID = {0}", this.Context.UserId));
            e.AppendQueryFilter(" (FSTATUS <> '1' AND FSTATUS <> '4' AND FSTATUS <> '0')");

            // 获取的单据类型
            string strTypeList = string.Empty;

            // 有权限类别才处理
            strTypeList = Kingdee.BOS.Workflow.ServiceHelper.MobileServiceHelper.GetBillTypeList(Context, Context.UserId, _listFormID);
			// The server's system time, not the device time, anchors the Day, Week and Month
			// ranges below.
			DateTime currentDate = TimeServiceHelper.GetSystemDateTime(this.Context);

			// The bill-type list limits rows to the process definitions returned for this user and
			// list. When it is empty or whitespace, 1=0 makes the query return no rows and no user
			// filter is applied.
			if (!String.IsNullOrWhiteSpace(strTypeList))
            {
                e.AppendQueryFilter(string.Format(" (Fprocdefid in ({0}))", strTypeList));

                // _filterData is null after the filter form returns data that is not a FilterData.
                // In that case only the base and bill-type conditions apply.
                if (_filterData != null)
                {
                    // 过滤关键字
                    if (!string.IsNullOrWhiteSpace(_filterData.Keyword))
                    {
                        // Single quotes are doubled so the keyword stays inside the SQL literal.
                        // It matches anywhere in either the number or the summary.
                        e.AppendQueryFilter(string.Format(" (FNUMBER like '%{0}%' OR FSUMMARY like '%{0}%') ", _filterData.Keyword.Replace("'", "''")));
                    }
                    // 过滤时间
                    if (!ObjectUtils.IsNullOrEmpty(_filterData.TimeType))
                    {
						// Each range is half-open: it includes the start date and excludes the
						// start of the next period.
						switch (_filterData.TimeType)
						{
							case enumTimetype.All:
								break;
							case enumTimetype.Day:
								{
									var todayDate = currentDate.ToShortDateString();
									var tomorrowDate = currentDate.AddDays(1).ToShortDateString();
									e.AppendQueryFilter(" FProcInstCreateTime >= {TS '" + todayDate + "' } AND FProcInstCreateTime < {TS '" + tomorrowDate + "' } ");
									break;
								}
							case enumTimetype.Week:
								{
									var d = currentDate;
									// DayOfWeek counts Sunday as 0, so weeks run Sunday to Sunday.
									// On a Wednesday the index is 3, so the range starts 3 days
									// back and ends 4 days ahead.
									var cuttentIndexOfWeek = Convert.ToInt32(d.DayOfWeek);
									var firstDateOfWeek = d.AddDays(-cuttentIndexOfWeek).ToShortDateString();
									var firstDateOfNextWeek = d.AddDays(7 - cuttentIndexOfWeek).ToShortDateString();
									e.AppendQueryFilter(" FProcInstCreateTime >= {TS '" + firstDateOfWeek + "' } AND FProcInstCreateTime < {TS '" + firstDateOfNextWeek + "' } ");
									break;
								}
							case enumTimetype.Month:
								// Bounds are built as yyyy-MM-01 strings. For a date in December,
								// AddMonths rolls into January of the next year, so the upper
								// bound crosses the year correctly.
								var firstDateOfMonth = currentDate.ToString("yyyy-MM") + "-01";
								var firstDateOfNextMonth = currentDate.AddMonths(1).ToString("yyyy-MM") + "-01";
								e.AppendQueryFilter(" FProcInstCreateTime >= {TS '" + firstDateOfMonth + "' } AND FProcInstCreateTime < {TS '" + firstDateOfNextMonth + "' } ");
								break;
							default:
								break;
						}
                    }
                    // 过滤界面类型
                    if (!_isNewMobWfVersion)
                    {
                        if (!string.IsNullOrWhiteSpace(_filterData.BillType))
                        {
                            // The older filter configuration carries a single process-definition
                            // ID, compared as a quoted, escaped string.
                            e.AppendQueryFilter(string.Format(" FPROCDEFID = '{0}' ", _filterData.BillType.Replace("'", "''")));
                        }
                    }
                    else
                    {
                        if (_filterData.BillTypeList != null && _filterData.BillTypeList.Count > 0)
                        {
                            // The newer configuration carries several IDs. Each is quote-escaped
                            // and joined into one IN list; a null entry is kept and joins as an
                            // empty string.
                            var filterStr = "FPROCDEFID IN ('" + string.Join("','", _filterData.BillTypeList.Select(x => x == null ? x : x.Replace("'", "''"))) + "')";
                            e.AppendQueryFilter(filterStr);
                        }
                    }
                }
            }
            else
            {
                e.AppendQueryFilter("1=0");
            }

            // 按流程实例创建时间降序排序
            e.AppendQueryOrderby(" FProcInstCreateTime Desc ");

            base.PrepareFilterParameter(e);
        }

		/// <summary>
		/// 绑定完成时触发
		/// </summary>
		public override void AfterBindData(EventArgs e)
		{
			// The light-app check with the given code runs only for the XT entry role, after data
			// has been bound.
			if (StringUtils.EqualsIgnoreCase(View.Context.EntryRole, "XT"))
			{
				LightAppVerifier.Verify(View.Context, "10037");
			}
			// Sets the list background to white, given as an RGB triple.
			View.GetControl("FList").SetCustomPropertyValue("BackColor", "255,255,255");
		}

        public override void ListRowDoubleClick(ListRowDoubleClickArgs e)
        {
            base.ListRowDoubleClick(e);

            // Only the first selected row is opened, and its primary key is used as the workflow
            // instance ID.
            if (this.View.SelectedRowsInfo != null && this.View.SelectedRowsInfo.Count > 0)
            {
                string sPKID = this.View.SelectedRowsInfo[0].PrimaryKeyValue.ToString();
                string sOtherParam = "";
                // Resolves which detail form shows this instance. The out parameter returns the
                // key that is passed to that form as PKey.
                string formIdByInstId = BillDetailUtils.GetBillDetailFormIdByInstId(this.Context, sPKID, out sOtherParam);

                #region 打开详情
                MobileShowParameter ps = new MobileShowParameter();
                ps.FormId = formIdByInstId;
                ps.ParentPageId = this.View.PageId;
                ps.PKey = sOtherParam;
                ps.Status = OperationStatus.VIEW;
                ps.SyncCallBackAction = false;
                // InstId, ListFormId and Flag tell the detail form which instance it shows and
                // that it was opened from the running list.
                ps.CustomParams.Add("InstId", sPKID);
                ps.CustomParams.Add("ListFormId", this.View.MobileBillBusinessInfo.GetForm().Id);
                ps.CustomParams.Add("Flag", "Running");
                // The list refreshes when the detail form closes, so any change made there is
                // reflected in the rows.
                View.ShowForm(ps, (res) =>
                {
                    View.Refresh();
                });
                #endregion
            }
        }

        public override void OnFormatRowConditions(ListFormatConditionArgs args)
        {
            base.OnFormatRowConditions(args);
            // The cast expects a DynamicObjectDataRow. The row's number and creation time are
            // reformatted for the two mobile list fields added below.
            DynamicObject dynamicRow = ((DynamicObjectDataRow)args.DataRow).DynamicObject;
            string sBillNo = Convert.ToString(dynamicRow["FNUMBER"]);
            // Keeps only the text before the first underscore, so ABC_2 becomes ABC. A number
            // without an underscore is kept whole.
            sBillNo = sBillNo.Split('_')[0];
            var time = Convert.ToDateTime(dynamicRow["FProcInstCreateTime"]);
            // The first 'g' pattern gives the short date and short time in the current culture.
            var sTime = time.GetDateTimeFormats('g')[0].ToString();
            args.FormatConditions.Add(new MobileFormatCondition
            {
                Key = "FMobileListFieldCode",
                Value = sBillNo,
            });
            args.FormatConditions.Add(new MobileFormatCondition
            {
                Key = "FMobileListFieldTime",
                Value = sTime,
            });
        }

        /// <summary>
        /// 点击
        /// </summary>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Key, "FAll"))
            {
                // A fresh FilterData clears the keyword, time and bill-type filters before the
                // reload.
                _filterData = new FilterData();
                View.Refresh();
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FFilter"))
            {
                var ps = new MobileShowParameter();
                ps.FormId = this._isNewMobWfVersion ? "MOB_XWFListFilter" : "MOB_WFListFilter";
                // The filter form is told it serves the running list. SetFilterParameter then
                // passes the current filter so the form opens with the present choices.
                ps.CustomParams.Add("ListFormId", "MOB_WFRunningList");
                ps.SyncCallBackAction = false;

                MobileHelper.SetFilterParameter(_filterData, ps);
                View.ShowForm(ps, new Action<FormResult>((res) =>
                {
                    // Closing without return data keeps the current filter. Otherwise the result
                    // replaces it and the list reloads with the new conditions.
                    if (res.ReturnData == null)
                        return;

                    _filterData = res.ReturnData as FilterData;
                    View.Refresh();
                }));
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FRefresh"))
            {
                View.Refresh();
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FCompleted"))
            {
                // The completed, to-do and done buttons open those sibling lists without passing
                // the current filter.
                var ps = new MobileListShowParameter();
                ps.FormId = "MOB_WFCompletedList";
                View.ShowForm(ps);
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FTODO"))
            {
                var ps = new MobileListShowParameter();
                ps.FormId = "MOB_WFTodoList";
                View.ShowForm(ps);
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FDONE"))
            {
                var ps = new MobileListShowParameter();
                ps.FormId = "MOB_WFDoneList";
                View.ShowForm(ps);
            }
        }
    }
}
