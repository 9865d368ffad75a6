/*
 * Drives the mobile filter form for workflow lists. It takes the caller's filter and list form id
 * at initialize, builds a selectable list of bill types or process definitions, lets the user pick
 * a time range and an entry, and hands the edited FilterData back to the parent. OnInitialize must
 * run before AfterCreateNewData, because the list form id decides which source is bound and
 * BillType decides which row is preselected. The bound JSON array is kept in a field so
 * EntityRowDoubleClick can map a tapped row back to its id. Clicking FFilter returns the same
 * FilterData instance, with every field not touched here unchanged.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.PlugIn.ControlModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 移动端工作流待办列表筛选条件表单插件
    /// </summary>
    [Description("工作流待办列表界面插件")]
    public class ListFilterEdit : AbstractMobilePlugin
    {
        #region Declarations
        /// <summary>
        /// 筛选数据
        /// </summary>
        FilterData _filterData = new FilterData();
        /// <summary>
        /// 列表ID
        /// </summary>
        string _listFormId = string.Empty;
        /// <summary>
        /// 单据类型列表
        /// </summary>
        JSONArray _listObjectType;
        /// <summary>
        /// 流程类型
        /// </summary>
        JSONArray _listprocdef;
        #endregion

        #region OnInitialize
        //初始化，接收参数
        public override void OnInitialize(InitializeEventArgs e)
        {
            //获取传入的筛选参数
            Kingdee.BOS.Workflow.PlugIns.Mobile.MobileHelper.GetFilterParameter(ref this._filterData, e);
            // If this parameter is absent the id stays empty, which sends AfterCreateNewData to
            // the bill type branch.
            if (e.Paramter.GetCustomParameter("ListFormId") != null)
            {
                _listFormId = e.Paramter.GetCustomParameter("ListFormId").ToString();
            }
        }
        #endregion

        #region AfterCreateNewData

        public override void AfterCreateNewData(EventArgs e)
        {
            // Case-insensitive match on the id received in OnInitialize. Either workflow list id
            // binds process definitions under a localized title, and any other id binds bill
            // types.
            if (StringUtils.EqualsIgnoreCase(_listFormId, "MOB_WFRunningList"))
            {  //移动待办中已办中设置流程单据
                this.View.GetControl("FTypeTitle").SetCustomPropertyValue("value", ResManager.LoadKDString("流程", "002406000004232", SubSystemType.MPS));
                this.BindProcdefID("1");
            }
            //已办列表
            else if (StringUtils.EqualsIgnoreCase(_listFormId, "MOB_WFCompletedList"))
            {   //移动已办中显示流程单据
                this.View.GetControl("FTypeTitle").SetCustomPropertyValue("value", ResManager.LoadKDString("流程", "002406000004232", SubSystemType.MPS));
                // Same as the running list branch, except that the status passed to the service is
                // "2" rather than "1".
                this.BindProcdefID("2");
            }
            else
            {
                this.BindObjectType();
            }
            //取默认值与赋值
            this.SetFormValue();
        }

        #endregion

        #region 外部传入参数赋值
        /// <summary>
        /// 将参数中传入的值赋予界面控件的值
        /// </summary>
        private void SetFormValue()
        {
            //关键字
            if (!string.IsNullOrWhiteSpace(this._filterData.Keyword))
            {
                // A blank keyword leaves FKeyword at its default instead of writing an empty
                // value.
                this.Model.SetValue("FKeyword", this._filterData.Keyword);
            }
            //时间
            this.ClearTimeSelect();
            // After the clear, at most one button is highlighted; a TimeType outside these four
            // cases leaves all four unhighlighted.
            switch (this._filterData.TimeType)
            {
                case enumTimetype.All:
                    this.SetButtonSelected("FAll", true); break;
                case enumTimetype.Day:
                    this.SetButtonSelected("FDay", true); break;
                case enumTimetype.Week:
                    this.SetButtonSelected("FWeek", true); break;
                case enumTimetype.Month:
                    this.SetButtonSelected("FMonth", true); break;
            }
        }
        #endregion

        #region BindObjectType,绑定单据类型
        /// <summary>
        /// 绑定单据类型
        /// </summary>
        private void BindObjectType()
        {            
            // Defaults to the All row at index 0, which is kept when no item matches the incoming
            // BillType. If several items match, the last one wins.
            int initSelectRow = 0;
            //第一个固定为“全部”选项
            this.Model.CreateNewEntryRow("FObjectType");
            // Writing to row index 0 assumes the entry starts empty, so the All row is the first
            // row created.
            this.Model.SetValue("FDocTypeName", ResManager.LoadKDString("全部", "002406030017356", SubSystemType.MPS), 0);
            _listObjectType = MobileServiceHelper.GetObjectTypeByUser(this.Context, this.Context.UserId, this._listFormId);
            foreach (JSONObject item in this._listObjectType)
            {
                // The current count is the index that the next CreateNewEntryRow will occupy. For
                // example, with only the All row present, the first item goes to index 1.
                int newRowIndex = this.Model.GetEntryRowCount("FObjectType");
                this.Model.CreateNewEntryRow("FObjectType");
                //单据类型，单据名称(单据数量)
                string text = string.Format("{0}({1})", item["DocTypeName"], item["DocCount"]);
                // The label is the name followed by the count in brackets, e.g. DocTypeName
                // "Expense" with DocCount 3 gives "Expense(3)".
                this.Model.SetValue("FDocTypeName", text, newRowIndex);
                //初始化选中
                string docTypeID = item["DocTypeID"].ToString();
                if (StringUtils.EqualsIgnoreCase(docTypeID, this._filterData.BillType))
                {
                    initSelectRow = newRowIndex;
                }
            }
            // Selection uses the zero-based entry index, so the All row is 0 and array element k
            // sits at k+1.
            this.View.GetControl<MobileListViewControl>("FObjectType").SetSelectRows(new int[] { initSelectRow });
        }
        /// <summary>
        /// 绑定流程类型
        /// </summary>
        private void BindProcdefID(string status = "1")
        {
            // Mirrors BindObjectType but reads FName, count and FId, and matches FId against
            // BillType. For the two workflow lists, BillType therefore carries a process id.
            int initSelectRow = 0;
            //第一个固定为“全部”选项
            this.Model.CreateNewEntryRow("FObjectType");
            this.Model.SetValue("FDocTypeName", ResManager.LoadKDString("全部", "002406030017356", SubSystemType.MPS), 0);
            // Stored in a field because EntityRowDoubleClick indexes into it later.
            _listprocdef = MobileServiceHelper.GetProcdefNameByUser(this.Context, this.Context.UserId, status);
            foreach (JSONObject item in this._listprocdef)
            {
                int newRowIndex = this.Model.GetEntryRowCount("FObjectType");
                this.Model.CreateNewEntryRow("FObjectType");
                //流程名称(数量)
                string text = string.Format("{0}({1})", item["FName"], item["count"]);
                this.Model.SetValue("FDocTypeName", text, newRowIndex);
                //初始化选中
                string docTypeID = item["FId"].ToString();
                if (StringUtils.EqualsIgnoreCase(docTypeID, this._filterData.BillType))
                {
                    initSelectRow = newRowIndex;
                }
            }
            this.View.GetControl<MobileListViewControl>("FObjectType").SetSelectRows(new int[] { initSelectRow });
        }
        #endregion

        //按钮点击，筛选、选择日期、
        public override void AfterButtonClick(AfterButtonClickEventArgs e)
        {
            //筛选按钮
            if (StringUtils.EqualsIgnoreCase(e.Key, "FFilter"))
            {
                //处理关键字
                if (this.Model.GetValue("FKeyword") != null)
                {
                    // If FKeyword is null, the keyword received at initialize is kept.
                    this._filterData.Keyword = this.Model.GetValue("FKeyword").ToString();
                }
                //设置返回参数
                FormResult result = new FormResult(this._filterData);
                //关闭界面（因为是单据类型列表快捷菜单，需要先关闭界面再返回值，列表才能接收到返回值）
                this.View.ReturnToParentWindow(result);
                this.View.Close();
                return;
            }
            //全部
            if (StringUtils.EqualsIgnoreCase(e.Key, "FAll"))
            {
                // Each time button records the choice in _filterData, clears all four buttons and
                // highlights itself. The return stops the later key checks.
                this._filterData.TimeType = enumTimetype.All;
                this.ClearTimeSelect();
                this.SetButtonSelected("FAll", true);
                return;
            }
            //日
            if (StringUtils.EqualsIgnoreCase(e.Key, "FDay"))
            {
                this._filterData.TimeType = enumTimetype.Day;
                this.ClearTimeSelect();
                this.SetButtonSelected("FDay", true);
                return;
            }
            //周
            if (StringUtils.EqualsIgnoreCase(e.Key, "FWeek"))
            {
                this._filterData.TimeType = enumTimetype.Week;
                this.ClearTimeSelect();
                this.SetButtonSelected("FWeek", true);
                return;
            }
            //月
            if (StringUtils.EqualsIgnoreCase(e.Key, "FMonth"))
            {
                this._filterData.TimeType = enumTimetype.Month;
                this.ClearTimeSelect();
                this.SetButtonSelected("FMonth", true);
                return;
            }
        }
        /// <summary>
        /// 清除时间选择状态
        /// </summary>
        private void ClearTimeSelect()
        {
            SetButtonSelected("FAll", false);
            SetButtonSelected("FDay", false);
            SetButtonSelected("FWeek", false);
            SetButtonSelected("FMonth", false);
        }
        /// <summary>
        /// 设置按钮选择状态
        /// </summary>
        /// <param name="key"></param>
        /// <param name="selected"></param>
        private void SetButtonSelected(string key, bool selected)
        {
            // The border is reset on every call so that selected and unselected buttons share the
            // same outline; colours are passed as "R,G,B" strings.
            this.View.GetControl(key).SetCustomPropertyValue("borderwidth", 1);
            this.View.GetControl(key).SetCustomPropertyValue("bordercolor", "224,224,224");
            if (selected)
            {
                // Selected buttons get a coloured fill with white text and unselected ones a white
                // fill with black text. ClearTimeSelect relies on the unselected style to reset
                // all four.
                this.View.GetControl(key).SetCustomPropertyValue("backcolor", "115,208,241");
                this.View.GetControl(key).SetCustomPropertyValue("forecolor", "255,255,255");
            }
            else
            {
                this.View.GetControl(key).SetCustomPropertyValue("backcolor", "255,255,255");
                this.View.GetControl(key).SetCustomPropertyValue("forecolor", "0,0,0");
            }
        }

        #region 列表绑定事件
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            // e.Row is treated as one-based here: row 1 is the All row, and row n from 2 up maps
            // to array element n-2. For example, e.Row 3 picks element 1, the second item. Row
            // values below 1 change nothing.
            if (e.Row > 1)
            {
                
                var jsonObject = new JSONObject();
                // The array read here must be the one bound in AfterCreateNewData, so this test
                // repeats the same list form id check.
                if (StringUtils.EqualsIgnoreCase(_listFormId, "MOB_WFRunningList") || StringUtils.EqualsIgnoreCase(_listFormId, "MOB_WFCompletedList"))
                {
                    jsonObject = this._listprocdef[e.Row - 2] as JSONObject;
                    this._filterData.BillType = jsonObject["FId"].ToString();   //流程id
                }
                else
                {
                    jsonObject = this._listObjectType[e.Row - 2] as JSONObject;
                    this._filterData.BillType = jsonObject["DocTypeID"].ToString();     //单据类型
                }
            }
            else if (e.Row == 1)
            {
                // Choosing All clears BillType back to the constructor's empty value.
                this._filterData.BillType = "";
            }                 
        }
        #endregion
    }
}
