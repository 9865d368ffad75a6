/*
 * Describes how a list form is opened and turns that description into the JSON parameters sent to
 * the web client. The constructor sets defaults (list type 1, organization isolation on, quick
 * filter shown, maintainable, empty join and SQL parameter lists), and callers then adjust the
 * properties. CreateWebParams extends the base form parameters with list-specific keys. Some flags
 * are written only when true and only if the base output lacks that key, while others are written
 * on every call.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.SqlBuilder;

namespace Kingdee.BOS.Core.List
{
    [Serializable]
    public class ListShowParameter : DynamicFormShowParameter
    {
        public ListShowParameter()
        {
            // A default filter parameter object is always present, and CreateWebParams writes it
            // under listfilterparameter on every call.
            this.ListFilterParameter = new ListRegularFilterParameter();
            this.IsShowFilter = false;
            this.IsIsolationOrg = true;
            this.IsShowQuickFilter = true;
            // Default list type; the subclasses ListSelBillShowParameter and
            // ListTrackBillShowParameter overwrite it with 3 and 4.
            this.ListType = 1;
            // Empty strings rather than null. An empty FilterObjectId is not emitted, but
            // MutilListUseOrgId is emitted even when empty.
            this.MutilListUseOrgId = "";
            this.FilterObjectId = "";
            // Starting with empty lists means extJoinTables and sqlParams appear in the web
            // parameters only once entries are added.
            this.ExtJoinTables = new List<ExtJoinTableDescription>();
            this.SqlParams = new List<SqlParam>();
            this.IsParallelQeury = false;
            this.IsUseDefaultScheme = false;
            this.Maintainable = true;
        }

        /// <summary>
        /// 是否显示使用状态
        /// </summary>
        public bool IsShowUsed { get; set; }

        /// <summary>
        /// Emitted as isShowApproved only when true and not already set by the base parameters.
        /// </summary>
        public bool IsShowApproved { get; set; }

        /// <summary>
        /// 是否是带出选单据
        /// </summary>
        public bool IsLookUp { get; set; }

        /// <summary>
        /// 是否只能选择单张
        /// </summary>
        public int SingleForQuery { get; set; }

        /// <summary>
        /// 是否显示快速过滤栏，是否隐藏快速过滤栏
        /// </summary>
        public bool IsShowQuickFilter { get; set; }

        /// <summary>
        /// 强制显示过滤对话框
        /// </summary>
        public bool IsShowFilter { get; set; }

        /// <summary>
        /// 不显示过滤对话框
        /// </summary>
        public bool DoNotShowFilter { get; set; }

        /// <summary>
        /// 使用列表默认方案，不管本地是否存在其他方案
        /// </summary>
        public bool IsUseDefaultScheme { get; set; }

        /// <summary>
        /// 隐藏列表菜单
        /// </summary>
        public bool HideListMenu { get; set; }

        /// <summary>
        /// 过滤方案ID
        /// </summary>
        public string FilterSchemeId { get; set; }

        /// <summary>
        /// 过滤参数对象的Key
        /// </summary>
        public string FilterObjectId { get; set; }

        /// <summary>
        /// 列表类型
        /// 0:列表（单据）序时簿 
        /// 1:基础资料序时簿 
        /// 2:引用基础资料序时簿 
        /// 3:引用单据序时簿(选单的序时簿)
        /// </summary>
        public int ListType { get; set; }

        /// <summary>
        /// 要搜索的关键字
        /// </summary>
        public string SearchKeyword { get; set; }

        /// <summary>
        /// 是否根据当前组织隔离
        /// </summary>
        public bool IsIsolationOrg { get; set; }

        /// <summary>
        /// 使用组织Id的组织 主要用于非组织信息表取数使用 
        /// </summary>
        public long UseOrgId { get; set; }

        /// <summary>
        /// 多用组织Id列表 主要用于非组织信息表取数使用 
        /// </summary>
        public string MutilListUseOrgId { get; set; }

        /// <summary>
        /// 强制不进行组织权限控制，默认进行组织控制
        /// </summary>
        public bool ForbidCheckOrgsPermission { get; set; }

        /// <summary>
        /// 自定义存储某列作为组织隔离字段
        /// </summary>
        public string IsolationOrgFieldKey { get; set; }

        /// <summary>
        /// 子对象扩展的查询条件参数
        /// </summary>
        public IRegularFilterParameter ListFilterParameter { get; set; }

        /// <summary>
        /// 扩展join的字段信息
        /// </summary>
        public List<ExtJoinTableDescription> ExtJoinTables { get; set; }

        /// <summary>
        /// 查询传递参数
        /// </summary>
        public List<SqlParam> SqlParams { get; set; }

        /// <summary>
        /// 是否启用多线程查询
        /// </summary>
        public bool IsParallelQeury { get; set; }

        /// <summary>
        /// 是否可维护
        /// </summary>
        public bool Maintainable { get; set; }

        /// <summary>
        /// 获取WEB参数
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateWebParams()
        {
            // Starts from the base form parameters, so shared keys are kept; the form type is then
            // overwritten with list.
            JSONObject jsonObj = base.CreateWebParams();
            jsonObj.Put(FormConst.FORM_Type, "list");
            jsonObj.Put("listType", ListType);
            // For isLookup, isShowApproved, isShowUsed, isShowQuickFilter and hideListMenu, a
            // value already put by the base parameters wins. A false property neither writes nor
            // removes the key.
            if (this.IsLookUp && !jsonObj.ContainsKey("isLookup"))
            {
                jsonObj.Put("isLookup", "true");
            }
            if (this.IsShowApproved && !jsonObj.ContainsKey("isShowApproved"))
            {
                jsonObj.Put("isShowApproved", "true");
            }
            if (this.IsShowUsed && !jsonObj.ContainsKey("isShowUsed"))
            {
                jsonObj.Put("isShowUsed", "true");
            }
            // isShowFilter, doNotShowFilter and isUseDefaultScheme are written whenever true,
            // replacing any existing value, and omitted when false.
            if (this.IsShowFilter)
            {
                jsonObj.Put("isShowFilter", "true");
            }
            if (this.DoNotShowFilter)
            {
                jsonObj.Put("doNotShowFilter", "true");
            }
            if (this.IsUseDefaultScheme)
            {
                jsonObj.Put("isUseDefaultScheme", "true");
            }
            if (this.IsShowQuickFilter && !jsonObj.ContainsKey("isShowQuickFilter"))
            {
                jsonObj.Put("isShowQuickFilter", "true");
            }
            if (this.HideListMenu && !jsonObj.ContainsKey("hideListMenu"))
            {
                jsonObj.Put("hideListMenu", "true");
            }
            // The keyword, the filter object id and the filter scheme id are sent only when their
            // emptiness check says they have content, so blank values leave the keys out.
            if (!StringUtils.IsEmpty(this.SearchKeyword))
            {
                jsonObj.Put("searchKeyword", this.SearchKeyword);
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.FilterObjectId))
            {
                jsonObj.Put("filterObjectId", this.FilterObjectId);
            }
            // These organization and selection keys are written on every call regardless of value,
            // for example useorgid as 0 when no organization was set.
            jsonObj.Put("listfilterparameter", this.ListFilterParameter);
            jsonObj.Put("useorgid", this.UseOrgId);
            jsonObj.Put("isolationorgkey", this.IsolationOrgFieldKey);
            jsonObj.Put("mutilorgids", this.MutilListUseOrgId);
            jsonObj.Put("ForbidCheckOrgsPermission", this.ForbidCheckOrgsPermission);
            jsonObj.Put("isIsolationOrg", this.IsIsolationOrg);
            jsonObj.Put("SingleForQuery", this.SingleForQuery);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.FilterSchemeId))
            {
                jsonObj.Put("filterschemeid", this.FilterSchemeId);
            }
            // maintainable is always written, so a false value reaches the client explicitly.
            jsonObj.Put("maintainable", this.Maintainable);
            // Join tables and SQL parameters are added only when non-null and non-empty, so
            // setting either property to null does not fail here.
            if (this.ExtJoinTables != null && this.ExtJoinTables.Count > 0)
            {
                jsonObj.Put("extJoinTables", this.ExtJoinTables);
            }
            if (this.SqlParams != null && this.SqlParams.Count > 0)
            {
                jsonObj.Put("sqlParams", this.SqlParams);
            }
            return jsonObj;
        }
    }
}
