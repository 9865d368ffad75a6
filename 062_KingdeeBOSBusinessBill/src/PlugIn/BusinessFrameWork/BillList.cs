/*
 * List plug-in that highlights rows held in a session-level data collection and adjusts the view
 * button and F7 filters. AfterBindData reads the collection stored under the session key
 * "Data_Collection" into a key list. OnFormatRowConditions then uses that list to tint matching
 * rows, and clicking either add-to-collection button refreshes the list so both steps run again.
 * Two lazily cached flags from the open parameters decide whether the view button is shown.
 * BeforeFilterGridF7Select passes isolation organizations to the common filter and narrows
 * flex-value lookups by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS;
using Kingdee.BOS.Model.List;

namespace Kingdee.BOS.Business.Bill.PlugIn.BusinessFrameWork
{
    public class BillList : AbstractListPlugIn
    {
        /// <summary>
        /// Bar item keys of the add-to-collection buttons; a click on either one triggers a refresh
        /// in AfterBarItemClick.
        /// </summary>
        private string strSplBtn = "tbSplitButton_AddToDataCollection";
        private string strBtn = "tbButton_AddToDataCollection";
        /// <summary>
        /// Background colour applied to rows whose key is in the data collection.
        /// </summary>
        private string color = "#FFF6D1";

        private ListSelectedRowCollection _selectRows = new ListSelectedRowCollection();
        private Dictionary<string, ListSelectedRow> _dicSelRow = new Dictionary<string, ListSelectedRow>();

        /// <summary>
        /// Keys of the collected rows, rebuilt on every AfterBindData. The list is null until the
        /// first bind, and row formatting does nothing while it is null or empty.
        /// </summary>
        List<string> lstSelPKValue;

        /// <summary>
        /// Null means the flag has not been read yet; the getters below fill each one a single time
        /// from the open parameters.
        /// </summary>
        bool? _isListOpenBillStatus;
        bool? _isEnableBillStatus;


        private bool IsListOpenBillStatus
        {
            get
            {
                // Read once and cached. Convert.ToBoolean turns a missing (null) parameter into
                // false.
                if (!_isListOpenBillStatus.HasValue)
                {
                    object obj = this.View.OpenParameter.GetCustomParameter("BOS_IsListOpenBillStatus");
                    _isListOpenBillStatus = Convert.ToBoolean(obj);
                    return _isListOpenBillStatus.Value;
                }
                return _isListOpenBillStatus.Value;
            }
        }


        private bool IsEnableBillStatus
        {
            get
            {
                if (!_isEnableBillStatus.HasValue)
                {
                    object obj = this.View.OpenParameter.GetCustomParameter("BOS_IsEnableBillStatus");
                    _isEnableBillStatus = Convert.ToBoolean(obj);
                    return _isEnableBillStatus.Value;
                }
                return _isEnableBillStatus.Value;
            }
        }


        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);

            if (Object.Equals(e.BarItemKey, strSplBtn) || Object.Equals(e.BarItemKey, strBtn))
            {
                this.ListView.Refresh();
            }


        }

        // 绑定列表数据后发生
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // When the session holds a collection, its keys become the list used for highlighting.
            // Otherwise an empty list turns highlighting off.
            if (ListView.Session.ContainsKey("Data_Collection"))
            {
                _dicSelRow = ListView.Session["Data_Collection"] as Dictionary<string, ListSelectedRow>;
                lstSelPKValue = _dicSelRow.Keys.ToList<string>();
            }
            else
            {
                lstSelPKValue = new List<string>();
            }

            // The view button is made visible only when bill status is enabled and either the
            // list-open parameter or the global configuration asks for it; this code never hides
            // it.
            if (IsEnableBillStatus)
            {
                if (IsListOpenBillStatus || KDConfiguration.Current.IsOpenBillByViewOperation)
                {
                    this.View.GetBarItem("", "tbView").Visible = true;
                }
            }
        }


        //行格式化事件
        public override void OnFormatRowConditions(ListFormatConditionArgs args)
        {
            if (lstSelPKValue == null || lstSelPKValue.Count <= 0)
                return;

            ListModel listModel = this.Model as ListModel;
            if (listModel == null || args.DataRow == null || args.FormatConditions == null)
                return;

            // Builds the key in the same form the collection uses: the header key alone, or the
            // header and entry keys joined with "&". For example, 100 and 7 give "100&7".
            string pkValue = ObjectUtils.GetString(args.DataRow[listModel.PkFieldName]);
            string pkEntryField = listModel.PKEntryFieldName;
            if (!string.IsNullOrWhiteSpace(pkEntryField))
            {
                pkValue = pkValue + "&" + ObjectUtils.GetString(args.DataRow[pkEntryField]);
            }
            //判断是否在数据收集列表
            FormatCondition formatCondition = new FormatCondition() { ApplayRow = true };
            // Every row gets a whole-row condition, but only collected rows get the background
            // colour.
            if (lstSelPKValue.Contains(pkValue))
            {
                formatCondition.BackColor = color;
            }

            args.FormatConditions.Add(formatCondition);
        }

        public override void BeforeFilterGridF7Select(BeforeFilterGridF7SelectEventArgs e)
        {
            string message;
            // Nothing is changed unless the bill uses organization filtering and the filter model
            // exists.
            bool isUseOrg = this.View.Model.IsUseOrgFilter(out message, this.View.BillBusinessInfo);
            if (!isUseOrg)
            {
                return;
            }
            if (e.CommonFilterModel == null)
            {
                return;
            }
            List<long> list = e.CommonFilterModel.IsolationOrgList;

            string isolationOrgIds = string.Empty;
            // Isolation org ids are joined with commas and the trailing comma is removed, so [1,
            // 2, 3] gives "1,2,3". No ids leave an empty string.
            if (list != null && list.Count > 0)
            {
                list.ForEach(p => isolationOrgIds += p.ToString() + ",");
            }
            if (isolationOrgIds.Length > 0)
            {
                isolationOrgIds = isolationOrgIds.Substring(0, isolationOrgIds.Length - 1);
            }

            e.CommonFilterModel.MutilIsolationOrgIds = isolationOrgIds;


            IFilterLookUpField filedModel = e.CommonFilterModel.GetFilterField(e.Key) as IFilterLookUpField;

            // For lookups into BOS_FLEXVALUE_SELECT, the id is taken from the key: the part after
            // the first dot, with every "FF" removed. For example, "F1.FF100" gives 100, which is
            // ANDed onto any existing filter as FID=100. The key must contain a dot and a numeric
            // remainder, or the split or the conversion throws.
            if (filedModel != null && filedModel.LookUpField != null && filedModel.LookUpField.LookUpObject.FormId == "BOS_FLEXVALUE_SELECT")
            {
                string id = e.Key.Split('.')[1].Replace("FF", "");
                if (e.ListFilterParameter.Filter.Trim().Length > 0)
                {
                    e.ListFilterParameter.Filter += " and ";
                }
                e.ListFilterParameter.Filter += string.Format(" FID={0} ", Convert.ToInt64(id));
            }
        }

    }
}
