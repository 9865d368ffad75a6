/*
 * Drives the filter page for the mobile workflow lists. It restores the previous filter state,
 * lets the user pick types, a keyword and a Day, Week or Month period, and returns the edited
 * FilterData to the parent. OnInitialize fills _filterData and the list form id.
 * AfterCreateNewData then loads the FObjectType choices and paints the saved selections. The click
 * handlers and DataChanged mutate _filterData in place. The FFilter button wraps that same object
 * in a FormResult and closes. _selectedDate tracks which period button is highlighted, so a second
 * tap on the same button clears it.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 工作流待办列表界面筛选插件
    /// </summary>
    [Description("工作流待办列表界面插件")]
    public class XListFilterEdit : AbstractMobilePlugin
    {
        private FilterData _filterData = new FilterData();
        private string _listFormId = string.Empty;
        private string _selectedDate = string.Empty;

        public override void OnInitialize(InitializeEventArgs e)
        {
            // _filterData is passed by ref, so the helper can replace the default instance created
            // at field initialization with one built from the initialize arguments.
            MobileHelper.GetFilterParameter(ref _filterData, e);
            if (e.Paramter.GetCustomParameter("ListFormId") != null)
            {
                _listFormId = e.Paramter.GetCustomParameter("ListFormId").ToString();
            }
            this.View.SetActivePageClassName("kd-mob-xwf-listfilter");
            this.View.SetControlCustomProperty("FFOOTER", "className", "kd-mob-xwf-bottom-menu-wrap");
        }
        /// <summary>
        /// These hold the JSON rows most recently fetched for the combo. In this code they are only
        /// written, when the options are bound.
        /// </summary>
        JSONArray _listObjectType;
        JSONArray _listprocdef;

        public override void AfterCreateNewData(EventArgs e)
        {
            // The running and completed lists offer process definitions, using status "1" and "2"
            // respectively, and relabel the type title. Any other list form id offers document
            // types instead.
            if (StringUtils.EqualsIgnoreCase(_listFormId, "MOB_WFRunningList"))
            {
                GetControl("FTypeTitle").SetCustomPropertyValue("value", Kingdee.BOS.Resource.ResManager.LoadKDString("流程", "002406000004232", SubSystemType.BOS, new object[0]));
                BindProcdefID("1");
            }
            else if (StringUtils.EqualsIgnoreCase(_listFormId, "MOB_WFCompletedList"))
            {
                GetControl("FTypeTitle").SetCustomPropertyValue("value", Kingdee.BOS.Resource.ResManager.LoadKDString("流程", "002406000004232", SubSystemType.BOS, new object[0]));
                BindProcdefID("2");

            }
            else
            {
                BindObjectType();
            }

            // This runs after the combo is bound, so that painting the saved keyword and period
            // happens once the options exist.
            SetFormValue();
        }
        private void SetFormValue()
        {
            if (!string.IsNullOrWhiteSpace(_filterData.Keyword))
            {
                this.Model.SetValue("FKeyword", _filterData.Keyword);
            }
            // Every period button is reset first. A TimeType outside Day, Week and Month, such as
            // All, leaves none of them highlighted. Highlighting a button also records it in
            // _selectedDate.
            ClearTimeSelect();
            switch (_filterData.TimeType)
            {
                case enumTimetype.Day:
                    SetButtonSelected("FDay", true);
                    break;
                case enumTimetype.Week:
                    SetButtonSelected("FWeek", true);
                    break;
                case enumTimetype.Month:
                    SetButtonSelected("FMonth", true);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 绑定类型
        /// </summary>
        private void BindObjectType()
        {
            ComboFieldEditor cbEntityType = View.GetControl<ComboFieldEditor>("FObjectType");
            List<EnumItem> items = new List<EnumItem>();
            _listObjectType = ServiceHelper.MobileServiceHelper.GetObjectTypeByUser(Context, (long)Context.UserId, _listFormId);
            // Each row becomes one option whose id and value are DocTypeID. The caption shows the
            // count, so DocTypeName "Expense" with DocCount 3 displays "Expense(3)".
            foreach (JSONObject doc in _listObjectType)
            {
                EnumItem abItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
                abItem.EnumId = doc["DocTypeID"].ToString();
                abItem.Value = doc["DocTypeID"].ToString();
                string caption = string.Format("{0}({1})", doc["DocTypeName"], doc["DocCount"]);
                abItem.Caption = new LocaleValue(caption);
                items.Add(abItem);
            }

            cbEntityType.SetComboItems(items);
            // The previously chosen types are joined with commas to restore the multi-select
            // value, so ["A","B"] becomes "A,B". The options are set before this value is written.
            this.Model.SetValue("FObjectType", string.Join(",", _filterData.BillTypeList));
        }
        /// <summary>
        /// Mirrors BindObjectType but uses FId, FName and count from the process definition rows.
        /// The status argument is passed straight to the service.
        /// </summary>
        private void BindProcdefID(string status = "1")
        {
            ComboFieldEditor cbEntityType = View.GetControl<ComboFieldEditor>("FObjectType");
            List<EnumItem> items = new List<EnumItem>();
            _listprocdef = ServiceHelper.MobileServiceHelper.GetProcdefNameByUser(Context, (long)Context.UserId, status);
            foreach (JSONObject doc in _listprocdef)
            {
                EnumItem abItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
                abItem.EnumId = doc["FId"].ToString();
                abItem.Value = doc["FId"].ToString();
                string caption = string.Format("{0}({1})", doc["FName"], doc["count"]);
                abItem.Caption = new LocaleValue(caption);
                items.Add(abItem);
            }

            cbEntityType.SetComboItems(items);
            this.Model.SetValue("FObjectType", string.Join(",", _filterData.BillTypeList));
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Key, "FFilter"))
            {
                if (this.Model.GetValue("FKeyword") != null)
                {
                    // If the keyword field is null, the keyword already held in _filterData is
                    // kept and returned unchanged.
                    _filterData.Keyword = this.Model.GetValue("FKeyword").ToString();
                }
                // The parent receives the same FilterData instance that this form has been
                // mutating.
                FormResult result = new FormResult(_filterData);
                View.ReturnToParentWindow(result);
                View.Close();
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FDay"))
            {
                SetSelectedDate(enumTimetype.Day, "FDay");
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FWeek"))
            {
                SetSelectedDate(enumTimetype.Week, "FWeek");
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FMonth"))
            {
                SetSelectedDate(enumTimetype.Month, "FMonth");
            }
        }
        private void SetSelectedDate(enumTimetype timetype, string key)
        {
            // This acts as a toggle. Tapping the highlighted button again deselects it and resets
            // TimeType to All. Tapping a different button switches to it. For example, with FDay
            // active, tapping FWeek sets Week and highlights only FWeek, and tapping FWeek again
            // leaves no period selected.
            bool selected = !StringUtils.EqualsIgnoreCase(_selectedDate, key);
            if (!selected)
            {
                _selectedDate = string.Empty;
                _filterData.TimeType = enumTimetype.All;
            }
            else
            {
                _filterData.TimeType = timetype;
            }
            // All buttons are cleared before the chosen one is repainted. Clearing does not touch
            // _selectedDate, and the repaint with selected true stores the key again.
            ClearTimeSelect();
            SetButtonSelected(key, selected);
        }
        private void ClearTimeSelect()
        {
            SetButtonSelected("FDay", false);
            SetButtonSelected("FWeek", false);
            SetButtonSelected("FMonth", false);
        }
        /// <summary>
        /// The colours are "R,G,B" strings. A selected button gets a blue border and text on white,
        /// and an unselected one is grey on grey.
        /// </summary>
        private void SetButtonSelected(string key, bool selected)
        {
            if (selected)
            {
                _selectedDate = key;
                GetControl(key).SetCustomPropertyValue("borderColor", "69,152,240");
                GetControl(key).SetCustomPropertyValue("backcolor", "255,255,255");
                GetControl(key).SetCustomPropertyValue("forecolor", "69,152,240");
            }
            else
            {
                GetControl(key).SetCustomPropertyValue("borderColor", "245,245,245");
                GetControl(key).SetCustomPropertyValue("backcolor", "245,245,245");
                GetControl(key).SetCustomPropertyValue("forecolor", "102,102,102");
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FObjectType"))
            {
                // A non-empty value replaces BillTypeList with a new list split on commas. An
                // empty value clears the existing list in place.
                string objTypes = this.Model.GetValue("FObjectType").ToString();
                if (!StringUtils.IsEmpty(objTypes))
                {
                    List<string> objTypeList = new List<string>(objTypes.Split(','));
                    _filterData.BillTypeList = objTypeList;
                }
                else
                {
                    _filterData.BillTypeList.Clear();
                }
            }
        }

        public override void LabelClick(LabelClickEventArgs e)
        {
            switch (e.Key.ToUpper())
            {
                case "FCLEARDATA":
                    {
                        _selectedDate = string.Empty;
                        _filterData.TimeType = enumTimetype.All;
                        ClearTimeSelect();
                        break;
                    }
                case "FCLEARSELECT":
                    {
                        // Clearing the list and then writing its comma-joined form stores an empty
                        // string in FObjectType, so the combo shows no selection.
                        _filterData.BillTypeList.Clear();
                        this.Model.SetValue("FObjectType", string.Join(",", _filterData.BillTypeList));
                        break;
                    }
                default:
                    break;
            }
            // The base handler runs after the local handling for every label key, including keys
            // not matched here.
            base.LabelClick(e);
        }
    }
}
