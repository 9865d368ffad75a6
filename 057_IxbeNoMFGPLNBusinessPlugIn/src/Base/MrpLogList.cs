/*
 * Manages the filtering of the run log list. On initialize it keeps two values from the open
 * parameters: a saved filter object and a master-data filter string. PrepareFilterParameter joins
 * that string into the list's own filter string. When the list filter button is clicked, both
 * values and a from-list flag are passed to the separate filter form that is opened. OnInitialize
 * must run before the other handlers for the stored values to be set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;

using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using Kingdee.BOS.Util;
using IxbeNo.MFG.ServiceHelper;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Base
{
    [Description("运算日志列表插件")]
    public class MrpLogList : AbstractMFGListPlugIn
    {
        /// <summary>
        /// 保存的MRP过滤条件
        /// </summary>
        protected DynamicObject MrpLogFilterData { get; set; }

        /// <summary>
        /// 主数据过滤条件
        /// </summary>
        private string MasterDataFilter { get; set; }

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // The saved filter comes from the model's complex open parameter, and it is kept only
            // if it is a DynamicObject; otherwise MrpLogFilterData stays null.
            object mrpLogFilterDataObj = this.View.Model.OpenParameter.GetCustomParameter("MFG_PLN_MrpLogFilterData");
            if (mrpLogFilterDataObj != null && mrpLogFilterDataObj is DynamicObject)
            {
                this.MrpLogFilterData = mrpLogFilterDataObj as DynamicObject;
            }

            object objPageParam;
            Dictionary<string, object> pageParams = this.View.OpenParameter.GetCustomParameters();
            // The IsEmpty check comes before TryGetValue; if the key is absent, MasterDataFilter
            // stays null and no extra filter is applied later.
            if (!pageParams.IsEmpty() && pageParams.TryGetValue("BD_MasterDataFilter", out objPageParam))
            {
                MasterDataFilter = Convert.ToString(objPageParam);
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbListFilter":
                    ShowFilter();
                    break;
            }
        }

        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            // A null, empty or whitespace master-data filter leaves e.FilterString unchanged;
            // otherwise it is joined onto whatever filter the base plug-in produced.
            if (!MasterDataFilter.IsNullOrEmptyOrWhiteSpace())
            {
                e.FilterString = StringUtils.JoinFilterString(e.FilterString, MasterDataFilter);
            }
        }

        private void ShowFilter()
        {
            DynamicFormShowParameter parameter = new DynamicFormShowParameter();
            parameter.FormId = "PLN_MRPLOGFilter";
            // A new sequential GUID is used as the page id, so each click opens a separate filter
            // page whose parent is this list.
            parameter.PageId = SequentialGuid.NewGuid().ToString();
            parameter.ParentPageId = this.View.PageId;
            // 设置从运算日志列表界面打开标识
            parameter.CustomParams.Add("MFG_PLN_FromMrpLogList", "True");
            // The held filter object, which may be null, goes through CustomComplexParams, while
            // the master-data filter string goes through the plain CustomParams.
            parameter.CustomComplexParams.Add("MFG_PLN_MrpLogFilterData", MrpLogFilterData);
            parameter.CustomParams.Add("BD_MasterDataFilter", this.MasterDataFilter);
            this.View.ShowForm(parameter);
        }
    }
}
