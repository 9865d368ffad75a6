/*
 * Extends a base-data list with extra query filters, toolbar rules and row highlighting.
 * PrepareFilterParameter turns the list's open parameters (show approved, show usable, search
 * keyword) into query conditions joined with AND. The keyword goes through the quick-filter
 * service when the form allows it; otherwise it becomes a LIKE condition. AfterBindData sets
 * toolbar visibility and loads the primary keys of the "Data_Collection" session dictionary into
 * lstSelPKValue. OnFormatRowConditions then reads that list to colour the matching rows, so
 * highlighting depends on AfterBindData having run first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.ListFilter;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Business.Bill.PlugIn.BusinessFrameWork
{
    public class BaseDataList : AbstractListPlugIn
    {
        #region Properties
        private ListSelectedRowCollection _selectRows = new ListSelectedRowCollection();

        private Dictionary<string, ListSelectedRow> _dctSelectedRows = new Dictionary<string, ListSelectedRow>();

        /// <summary>
        /// 管理当前界面选择行情况
        /// </summary>
        private Dictionary<string, ListSelectedRow> _dicSelRow = new Dictionary<string, ListSelectedRow>();

        /// <summary>
        /// 是否隐藏数据收集
        /// </summary>
        private bool isHide = false;

        /// <summary>
        /// Primary keys of the collected rows, as strings. It stays null until AfterBindData sets
        /// it, and while null no row formatting is added.
        /// </summary>
        private List<string> lstSelPKValue;

        /// <summary>
        /// Toolbar keys of the split-button and plain-button forms of "add to data collection";
        /// AfterBarItemClick checks both of them.
        /// </summary>
        private string strSplBtn = "tbSplitButton_AddToDataCollection";
        private string strBtn = "tbButton_AddToDataCollection";

        /// <summary>
        /// 数据收集的颜色
        /// </summary>
        private string color = "#FFF6D1";
        #endregion

        #region Plugin
        /// <summary>
        /// 引发插件初始化事件
        /// </summary>
        /// <param name="e">初始化插件使用的参数</param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            // Any non-null value of the custom parameter hides the data collection, even a value
            // such as "false", because only its presence is tested.
            isHide = !(this.View.OpenParameter.GetCustomParameter("IsHideDataCollection") == null);
        }

        private bool? _isListOpenBillStatus = null;
        /// <summary>
        /// Read once from the open parameter and cached in the nullable field. Convert.ToBoolean
        /// turns a missing (null) parameter into false.
        /// </summary>
        private bool IsListOpenBillStatus
        {
            get
            {
                if (!_isListOpenBillStatus.HasValue)
                {
                    object customParam = this.View.OpenParameter.GetCustomParameter("BOS_IsListOpenBillStatus");

                    _isListOpenBillStatus = Convert.ToBoolean(customParam);
                    return _isListOpenBillStatus.Value;
                }
                else
                    return _isListOpenBillStatus.Value;
            }
        }

        private bool? _isEnableBillStatus = null;
        /// <summary>
        /// Cached the same way as IsListOpenBillStatus; a missing parameter reads as false.
        /// </summary>
        private bool IsEnableBillStatus
        {
            get
            {
                if (!_isEnableBillStatus.HasValue)
                {
                    object customParam = this.View.OpenParameter.GetCustomParameter("BOS_IsEnableBillStatus");

                    _isEnableBillStatus = Convert.ToBoolean(customParam);
                    return _isEnableBillStatus.Value;
                }
                else
                    return _isEnableBillStatus.Value;
            }
        }


        /// <summary>
        /// 处理查询条件
        /// </summary>
        /// <param name="e">列表设置过滤条件参数</param>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            // Collects the extra conditions, which AddFilter joins with " AND ". They are appended
            // to the query only if at least one was added.
            StringBuilder sbFilter = new StringBuilder();

            if (this.View.OpenParameter is ListOpenParameter)
            {
                ListOpenParameter param = this.View.OpenParameter as ListOpenParameter;

                string sAD = " AND ";

                List<Field> listField = this.View.BillBusinessInfo.GetFieldList();

                // Upper-cased names of header-level fields only; fields on entry entities are left
                // out, so the status checks below apply to header columns.
                List<string> listFieldName = listField.Where(f => !(f.Entity is EntryEntity) && f.FieldName != null).Select(f => f.FieldName.ToUpper()).ToList();


                //显示已审核
                if (param.IsShowApproved)
                {
                    string strDocStatus = this.View.BillBusinessInfo.GetForm().DocumentStatusFieldKey;

                    // The comparison ignores case because listFieldName holds upper-cased names
                    // and the status key may not.
                    if (listFieldName.Contains(strDocStatus, StringComparer.OrdinalIgnoreCase))
                    {
                        AddFilter(sbFilter, sAD, strDocStatus + "='C' ");
                    }
                }

                //显示已禁用
                if (param.IsShowUsed && listFieldName.Contains("FFORBIDSTATUS"))//状态   显示可用
                {
                    AddFilter(sbFilter, sAD, " FFORBIDSTATUS='A' ");
                }

                //搜索关键字
                if (!ObjectUtils.IsNullOrEmpty(param.SearchKeyword) && param.SearchKeyword != "%%")
                {
                    string strSearchKeyWord = param.SearchKeyword;

                    Form form = this.View.BillBusinessInfo.GetForm();

                    // True when the form has a name key but no number key. The name field then
                    // takes the place of the number field as the main search field, and the
                    // separate name row below is skipped.
                    bool bParam = StringUtils.IsEmpty(form.NumberFieldKey) && !StringUtils.IsEmpty(form.NameFieldKey);
                    IListFilterModelService filterService = this.View.GetService<IListFilterModelService>();

                    //元数据中名称的Field
                    Field fieldNum = bParam ? this.View.BillBusinessInfo.GetField(form.NameFieldKey) : this.View.BillBusinessInfo.GetField(form.NumberFieldKey);

                    //快速过滤中名称/编码的FilterField
                    FilterField filterFieldNum = null;

                    if (fieldNum != null)
                    {
                        filterFieldNum = filterService.FilterObject.GetFilterField(fieldNum.Key);
                    }

                    bool bUseQuickFilter = false;

                    // Quick-filter path: used only when the primary field has a quick-filter field
                    // and the list shows the quick filter. Otherwise bUseQuickFilter stays false
                    // and the LIKE fallback runs.
                    if (!StringUtils.IsEmpty(form.NumberFieldKey) || !StringUtils.IsEmpty(form.NameFieldKey))//快速过滤有名称/编码，使用快速过滤(列表字段中使用名称/编码)
                    {
                        if (filterFieldNum != null && param.IsShowQuickFilter)
                        {
                            //构建新的QuickFilter
                            FilterRow fr = new FilterRow();
                            {
                                fr.FilterField = filterFieldNum;
                                fr.LeftBracket = string.Empty;

                                //快速过滤使用包含
                                fr.CompareType = filterFieldNum.CompareType.FirstOrDefault(o => StringUtils.EqualsIgnoreCase(o.Id, "17"));

                                if (fr.CompareType == null)
                                {
                                    //默认比较类型
                                    fr.CompareType = filterService.FilterObject.FilterMetaData.GetCompareTypesByID(filterFieldNum.DefaultCompareID);
                                }

                                fr.Value = strSearchKeyWord;
                                fr.RightBracket = string.Empty;
                            }

                            List<QKFField> listQKField = this.View.BillBusinessInfo.GetForm().ListQKFFields;

                            List<string> strLstQKField = new List<string>();
                            if (listQKField != null && listQKField.Count > 0)
                            {
                                strLstQKField = listQKField.Cast<QKFField>().Select(field => field.Key.ToLower()).ToList();
                            }

                            // Drops quick-filter rows whose fields are not configured in
                            // ListQKFFields. With no configured fields the list is empty, so every
                            // existing row is removed.
                            filterService.QuickFilterObject.FilterRows.RemoveAll(x => !strLstQKField.Contains(x.FilterField.Key.ToLower()));

                            foreach (var item in filterService.QuickFilterObject.FilterRows)
                            {
                                // Blanks the remaining rows so only the rows inserted below carry
                                // the keyword.
                                item.Value = string.Empty;
                            }

                            if (!StringUtils.IsEmpty(strSearchKeyWord))
                            {
                                // Any earlier row for the same field is removed before insertion
                                // at index 0, so the field appears once.
                                filterService.QuickFilterObject.FilterRows.RemoveAll(y => StringUtils.EqualsIgnoreCase(y.FilterField.Key, fr.FilterField.Key));
                                filterService.QuickFilterObject.AddFilterRow(0, fr);
                            }

                            //名称也加入快速过滤，与编码以“或”拼接
                            bool bHasNameField = false;
                            FilterRow fr2 = null;
                            if (!bParam)
                            {
                                FilterField filterFieldName = null;
                                Field fieldName = this.View.BillBusinessInfo.GetField(form.NameFieldKey);

                                if (fieldName != null)
                                {
                                    filterFieldName = filterService.FilterObject.GetFilterField(fieldName.Key);
                                }

                                if (filterFieldName != null)
                                {
                                    bHasNameField = true;
                                    //构建新的QuickFilter
                                    fr2 = new FilterRow();
                                    {
                                        fr2.FilterField = filterFieldName;
                                        fr2.LeftBracket = string.Empty;

                                        //快速过滤使用包含
                                        fr2.CompareType = filterFieldName.CompareType.FirstOrDefault(o => StringUtils.EqualsIgnoreCase(o.Id, "17"));

                                        if (fr2.CompareType == null)
                                        {
                                            //默认比较类型
                                            fr2.CompareType = filterService.FilterObject.FilterMetaData.GetCompareTypesByID(filterFieldName.DefaultCompareID);
                                        }

                                        fr2.Value = strSearchKeyWord;
                                        fr2.RightBracket = string.Empty;
                                    }
                                    // Same replace-then-insert step as for the number row; fr2
                                    // ends up first and fr second.
                                    filterService.QuickFilterObject.FilterRows.RemoveAll(y => StringUtils.EqualsIgnoreCase(y.FilterField.Key, fr2.FilterField.Key));
                                    filterService.QuickFilterObject.AddFilterRow(0, fr2);
                                }
                            }
                            // The quick filter string is captured first; when a name row exists the
                            // code and name conditions are built separately and joined with OR so
                            // the keyword matches either field.
                            string strFilter = ((IListModel)this.View.Model).FilterParameter.QuickFilterString = filterService.GetQuickFilterString();
                            // Example with rows [fr2, fr]: removing fr2 yields the number
                            // condition N. Removing fr and re-adding fr2 yields the name condition
                            // M. The stored string becomes "(N) OR (M)", or just M when N is
                            // blank.
                            if (bHasNameField)
                            {
                                filterService.QuickFilterObject.FilterRows.Remove(fr2);
                                string strNumFilter = filterService.GetQuickFilterString();
                                filterService.QuickFilterObject.FilterRows.Remove(fr);
                                filterService.QuickFilterObject.AddFilterRow(0, fr2);
                                string strNameFilter = filterService.GetQuickFilterString();
                                ((IListModel)this.View.Model).FilterParameter.QuickFilterString = string.IsNullOrWhiteSpace(strNumFilter) ? strNameFilter : string.Format("({0}) OR ({1})", strNumFilter, strNameFilter);
                            }
                            // The conditions now live in QuickFilterString, so the rows are
                            // cleared from the quick-filter object.
                            filterService.QuickFilterObject.FilterRows.Clear();
                            bUseQuickFilter = true;
                        }
                    }

                    //过滤条件中使用编码
                    if (!bUseQuickFilter && !StringUtils.IsEmpty(strSearchKeyWord))
                    {
                        // Doubles single quotes so the keyword stays inside the SQL string
                        // literal, e.g. it's becomes it''s.
                        string strSafeKeyWord = strSearchKeyWord.Replace("'", "''");
                        if (!StringUtils.IsEmpty(form.NumberFieldKey))
                        {
                            // Number column first; the name column is searched only when the form
                            // has no number key.
                            AddFilter(sbFilter, sAD, string.Format(" {0} Like '%{1}%'", form.NumberFieldKey, strSafeKeyWord));
                        }
                        else if (!StringUtils.IsEmpty(form.NameFieldKey))
                        {
                            AddFilter(sbFilter, sAD, string.Format(" {0} Like '%{1}%'", form.NameFieldKey, strSafeKeyWord));
                        }
                    }
                    // Clearing the keyword on the open parameter stops later calls of this method
                    // from applying it again.
                    param.SearchKeyword = string.Empty;

                }
            }

            if (sbFilter.Length > 0)
            {
                e.AppendQueryFilter(sbFilter.ToString());
            }
        }

        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);

            // 点击‘添加到数据收集’按钮后，刷新列表
            if (object.Equals(e.BarItemKey, strSplBtn) || object.Equals(e.BarItemKey, strBtn))
            {
                // Reloads the list so rows are formatted again against the session collection.
                ListView.Refresh();
            }

            // 点击“我的批改历史记录”按钮后，打开“批量修改日志”对象列表
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbBatchEditLog"))
            {
                ListShowParameter listShowParameter = new ListShowParameter();
                // The batch-edit log list opens modally. Its modifier filter is passed as a custom
                // parameter holding the current user's Id as a string.
                listShowParameter.Caption = ResManager.LoadKDString("我的批改历史记录", "002014000004598", SubSystemType.BOS);// 标题：我的批改历史记录
                listShowParameter.FormId = "BAS_BatchEditResult";// 对象类型：批量修改日志
                listShowParameter.OpenStyle.ShowType = ShowType.Modal;// 打开方式：模式打开对话框
                listShowParameter.CustomParams.Add("BatchEditResultModifierId", Context.UserId.ToString());// 过滤条件：修改人Id（当前操作员Id）
                this.View.ShowForm(listShowParameter);
            }
        }

        /// <summary>
        /// 绑定数据完成后,需要处理已选行效果
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // Runs before the hide check, so lookup-based button visibility is set in every case.
            VisibleBtnOnF7Condition();
            // 隐藏数据收集
            if (isHide)
            {
                // When the collection is hidden, only the split button is hidden. The early return
                // leaves lstSelPKValue null, so no rows are highlighted, and it also skips the
                // batch-edit-log and view-button steps below.
                View.GetBarItem("", strSplBtn).Visible = false;
                return;
            }
            else
            {
                #region 已选行处理
                if (ListView.Session.ContainsKey("Data_Collection"))
                {
                    // The session entry is cast with "as" to a dictionary of selected rows; its
                    // values' primary keys are turned into strings for OnFormatRowConditions.
                    _dicSelRow = ListView.Session["Data_Collection"] as Dictionary<string, ListSelectedRow>;

                    lstSelPKValue = _dicSelRow.Values.ToList().Select(n => { return n.PrimaryKeyValue.ToString(); }).ToList();
                }
                else
                {
                    // An empty list, unlike null, still lets OnFormatRowConditions add an
                    // uncoloured condition to each row.
                    lstSelPKValue = new List<string>();
                }
                #endregion
            }

            //批量修改可以用才可用
            this.View.GetBarItem("", "tbBatchEditLog").Visible = this.View.GetBarItem("", "tbBulkEdit").Visible;

            #region 业务对象查看/关闭启用时可打开“查看”
            // The view button is only ever switched on here, never off. That happens when the
            // enable flag is set and either the list-open flag or the configuration setting is
            // true.
            if (IsEnableBillStatus)
            {
                if (IsListOpenBillStatus || KDConfiguration.Current.IsOpenBillByViewOperation)
                {
                    this.View.GetBarItem("", "tbView").Visible = true;
                }
            }
            #endregion
        }

        /// <summary>
        /// 给列表控件中某一行的背景色进行设置。
        /// </summary>
        /// <param name="args">格式化行参数</param>
        public override void OnFormatRowConditions(ListFormatConditionArgs args)
        {
            base.OnFormatRowConditions(args);

            if (lstSelPKValue != null)
            {
                // A row-level condition is added for every row once lstSelPKValue exists; only
                // rows whose key is in the collection get the background colour.
                FormatCondition condition = new FormatCondition();
                condition.ApplayRow = true;

                // The row's primary-key value is converted to a string so it compares with the
                // strings stored in lstSelPKValue.
                string PkFieldName = ((IListModelService)Model).PkFieldName;
                if (lstSelPKValue.Contains(Convert.ToString(args.DataRow[PkFieldName])))
                {
                    condition.BackColor = color;
                }

                args.FormatConditions.Add(condition);
            }
        }
        #endregion

        #region 方法
        private static void AddFilter(StringBuilder sbFilter, string and, string sFilter)
        {
            // Writes the separator only when the builder already has text. For example, "A" then
            // "B" gives "A AND B", with no leading AND.
            if (sbFilter.ToString().Length > 0)
                sbFilter.Append(and);
            sbFilter.Append(sFilter);
        }
        #endregion

        private void VisibleBtnOnF7Condition()
        {
            // Lookup mode means the list was opened to pick data for another form.
            bool isLookUp = this.ListView.OpenParameter.IsLookUp;
            ListOpenParameter openParam = null;
            object multiSelect = null;
            // 返回上一步按钮
            BarItemControl backRowBarItem = this.ListView.GetMainBarItem("tbReturn");

            // 添加到已选项按钮
            BarItemControl addToSelectedRowBarItem = this.ListView.GetMainBarItem("tbSplitButton_AddToDataCollection");

            //当前的OpenParam如果是以列表方式打开
            if (this.View.OpenParameter is ListOpenParameter)
            {
                openParam = this.ListView.OpenParameter;
                // The multiSelect parameter is read only when the open parameter is a
                // ListOpenParameter; otherwise it stays null.
                multiSelect = openParam.GetCustomParameter("multiSelect");
            }

            if (isLookUp && backRowBarItem != null)
            {
                // 可以返回上一步
                backRowBarItem.Visible = true;
            }
            // The add-to-collection button shows only in lookup mode with no multiSelect
            // parameter. In all other cases it is hidden, provided the button exists.
            if (isLookUp && addToSelectedRowBarItem != null && multiSelect == null)
            {
                // 可以添加到已选项
                addToSelectedRowBarItem.Visible = true;
            }
            else if (addToSelectedRowBarItem != null)
            {
                // 不能添加到已选项
                addToSelectedRowBarItem.Visible = false;
            }
        }
    }
}
