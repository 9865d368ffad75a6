/*
 * Carries the settings a list form is opened with: filter objects, organization isolation and
 * use-organization ids, display switches, the list type, and extra join tables and SQL parameters.
 * The constructor sets defaults. SetDynamicFormOpenParams then overwrites most of them from the
 * open request's JSON object, after the base class has read its own part. Filter input can come as
 * a ready object, as an object built from a type name, or as a plain filter string, and it is
 * combined into TransListFilterParameter and the listfilterparameter custom parameter. The
 * ListType predicates read the stored list type.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.List
{
    /// <summary>
    /// 表示打开列表的参数
    /// </summary>
    [Serializable]
    public class ListOpenParameter : DynamicFormOpenParameter, IFilterOpenParamter
    {
        /// <summary>
        /// 传递的列表过滤参数
        /// </summary>
        public IRegularFilterParameter TransListFilterParameter { get; set; }

        #region Construction
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="formID">表单标识</param>
        /// <param name="layoutID">窗口样式标识</param>
        public ListOpenParameter(string formID, string layoutID)
            : base(formID, layoutID)
        {
            // These defaults hold only until SetDynamicFormOpenParams runs; ListType and
            // Maintainable are not set here, so they start as 0 and false.
            this.IsShowFilter = true;
            this.IsShowQuickFilter = true;
            this.IsIsolationOrg = true;
            this.MutilListUseOrgId = string.Empty;
            this.AllowMergeBillHeader = true;
            this.FilterObjectId = string.Empty;
            // The lists start empty so callers can add to them directly; SetDynamicFormOpenParams
            // may replace them later.
            this.ExtJoinTables = new List<ExtJoinTableDescription>();
            this.SqlParams = new List<SqlParam>();
            this.IsUseDefaultScheme = false;
        }
        #endregion

        #region IFilterParameter Members

        /// <summary>
        /// 列表查询过滤参数
        /// </summary>
        public FilterParameter FilterParameter { get; set; }

        /// <summary>
        /// 是否开启组织隔离
        /// </summary>
        public bool IsIsolationOrg { get; set; }

        /// <summary>
        /// 以创建F7列表方式打开的列表界面
        /// </summary>
        public bool IsLookUp { get; set; }

        /// <summary>
        /// 使用组织
        /// </summary>
        public long UseOrgId { get; set; }

        /// <summary>
        /// 多(使用)组织
        /// </summary>
        public string MutilListUseOrgId { get; set; }

        /// <summary>
        /// 禁止校验组织权限
        /// </summary>
        public bool ForbidCheckOrgsPermission { get; set; }

        /// <summary>
        /// 查询基础关键字
        /// </summary>
        public string SearchKeyword { get; set; }

        /// <summary>
        /// 是否只查询100行
        /// </summary>
        public int SingleForQuery { get; set; }

        /// <summary>
        /// 组织隔离字段Key
        /// </summary>
        public string IsolationOrgFieldKey { get; set; }

        /// <summary>
        /// 列表表单元数据
        /// </summary>
        public FormMetadata ListFormMetaData { get; set; }

        /// <summary>
        /// 是否显示审核过的单据
        /// </summary>
        public bool IsShowApproved { get; set; }

        /// <summary>
        /// 是否显示已禁用的
        /// </summary>
        public bool IsShowUsed { get; set; }

        /// <summary>
        /// 是否显示过滤方案
        /// </summary>
        public bool IsShowFilter { get; set; }

        /// <summary>
        /// 不展现过滤方案界面和快速过滤用的交互按钮
        /// </summary>
        public bool DoNotShowFilter { get; set; }

        /// <summary>
        /// 是否使用默认方案
        /// </summary>
        public bool IsUseDefaultScheme { get; set; }

        /// <summary>
        /// 隐藏列表功能菜单
        /// </summary>
        public bool HideListMenu { get; set; }

        /// <summary>
        ///给报表过滤界面提供一个对象Id
        /// </summary>
        public string FilterObjectId { get; set; }

        /// <summary>
        /// 给报表过滤界面提供一个报表过滤方案Id
        /// </summary>
        public string FilterSchemeId { get; set; }

        /// <summary>
        /// 是否启用快速过滤
        /// </summary>
        public bool IsShowQuickFilter { get; set; }

        /// <summary>
        /// 列表类型
        /// </summary>
        public int ListType { get; set; }

        /// <summary>
        /// 是否允许合单
        /// </summary>
        public bool AllowMergeBillHeader { get; set; }

        /// <summary>
        /// 扩展关联表
        /// </summary>
        public List<ExtJoinTableDescription> ExtJoinTables { get; set; }

        /// <summary>
        /// 查询参数
        /// </summary>
        public List<SqlParam> SqlParams { get; set; }

        /// <summary>
        /// 列表是否可维护，默认为可维护
        /// </summary>
        public bool Maintainable { get; set; }
        #endregion

        /// <summary>
        /// 设置Form传递的参数
        /// </summary>
        /// <param name="paramObject"></param>
        /// <param name="formMetadata"></param>
        public override void SetDynamicFormOpenParams(JSONObject paramObject, FormMetadata formMetadata)
        {
            // Runs first so the assignments below override what the base read; SubSystemId, which
            // is not declared in this class, is reassigned from the FormConst.SubSystemId key.
            base.SetDynamicFormOpenParams(paramObject, formMetadata);

            IsLookUp = this.GetBoolParameter(paramObject, "isLookup");
            IsShowApproved = this.GetBoolParameter(paramObject, "isShowApproved");
            IsShowUsed = this.GetBoolParameter(paramObject, "isShowUsed");
            SubSystemId = paramObject.GetString(FormConst.SubSystemId);
            SearchKeyword = paramObject.GetString("searchKeyword");
            IsShowFilter = this.GetBoolParameter(paramObject, "isShowFilter");
            DoNotShowFilter = this.GetBoolParameter(paramObject, "doNotShowFilter");
            IsUseDefaultScheme = this.GetBoolParameter(paramObject, "isUseDefaultScheme");
            IsShowQuickFilter = this.GetBoolParameter(paramObject, "isShowQuickFilter");
            HideListMenu = this.GetBoolParameter(paramObject, "hideListMenu");
            // isIsolationOrg, and maintainable further down, fall back to true when the key is
            // absent.
            IsIsolationOrg = paramObject.GetValue("isIsolationOrg", true);
            ListType = paramObject.GetInt("listType");
            // Taken as it is when the stored value already implements IRegularFilterParameter;
            // otherwise null for now.
            TransListFilterParameter = paramObject.Get("listfilterparameter") as IRegularFilterParameter;
            FilterObjectId = paramObject.GetString("filterObjectId");
            FilterSchemeId = paramObject.GetString("filterschemeid");
            Maintainable = paramObject.GetValue("maintainable", true);

            // When a type name is given, GetObjectParameter builds the filter from
            // listfilterparameter. A non-null result becomes the custom parameter, and the result
            // is either merged into the filter taken above or, when there was none, assigned in
            // its place.
            string filterParameterType = paramObject.GetString("listfilterparametertype");
            if (!string.IsNullOrEmpty(filterParameterType))
            {
                var filter = GetObjectParameter<IRegularFilterParameter>(paramObject, "listfilterparameter", filterParameterType);
                if (filter != null)
                {
                    SetCustomParameter("listfilterparameter", filter);
                }

                if (this.TransListFilterParameter != null)
                {
                    TransListFilterParameter.MergeFilter(filter);
                }
                else
                {
                    TransListFilterParameter = filter;
                }
            }
            // A client filter string is used only when no listfilterparameter custom parameter
            // exists yet, and then it is wrapped in a new ListRegularFilterParameter;
            // TransListFilterParameter is not changed by this step.
            var filterString = paramObject.GetString("listfilterstringfromclient");
            if (!string.IsNullOrEmpty(filterString))
            {
                var filter = GetCustomParameter("listfilterparameter") as IRegularFilterParameter;
                if (filter == null)
                {
                    filter = new ListRegularFilterParameter();
                    filter.Filter = filterString;
                    SetCustomParameter("listfilterparameter", filter);
                }
            }

            // The value is parsed through ToString, so "100" gives 100 and non-numeric text throws
            // FormatException.
            object o = paramObject.Get("useorgid");
            if (o != null)
            {
                this.UseOrgId = long.Parse(o.ToString());
            }

            // BDUSEORGID applies only when useorgid left UseOrgId at 0 and ISBD converts to true;
            // e.g. no useorgid, ISBD true and BDUSEORGID "5" give 5, while a given useorgid of 7
            // keeps 7.
            var fk = paramObject.Get("BDUSEORGID");
            var isbd = paramObject.Get("ISBD");
            if (fk != null && this.UseOrgId == 0 && isbd != null && Convert.ToBoolean(isbd))
            {
                this.UseOrgId = long.Parse(fk.ToString());
            }

            MutilListUseOrgId = paramObject.GetString("mutilorgids");
            ForbidCheckOrgsPermission = paramObject.GetBool("ForbidCheckOrgsPermission");
            SingleForQuery = paramObject.GetInt("SingleForQuery");
            // extJoinTables and sqlParams replace the lists only when present; a present value
            // that is not a List of the expected type leaves the property null because of the as
            // cast.
            object o2 = paramObject.Get("extJoinTables");
            if (o2 != null)
            {
                this.ExtJoinTables = o2 as List<ExtJoinTableDescription>;
            }

            object o3 = paramObject.Get("sqlParams");
            if (o3 != null)
            {
                this.SqlParams = o3 as List<SqlParam>;
            }
        }

        /// <summary>
        /// 通用业务应用列表
        /// </summary>
        public bool isCommonList(int listType)
        {
            // Tests the argument, not ListType; otherwise the same check as IsCommonList.
            return 1 == listType;
        }

        /// <summary>
        /// 通用业务列表
        /// </summary>
        public bool IsCommonList()
        {
            // Values 1 to 4 map to common, base-data, bill-query and track lists; any other value,
            // including the 0 a new instance starts with, matches none of these.
            return 1 == this.ListType;
        }
        
        /// <summary>
        /// 基础资料列表
        /// </summary>
        public bool IsBaseList()
        {
            return 2 == this.ListType;
        }

        /// <summary>
        /// 单据查询列表
        /// </summary>
        public bool IsSelBillList()
        {
            return 3 == this.ListType;
        }

        /// <summary>
        /// 追查单据
        /// </summary>
        public bool IsTrackBillList()
        {
            return 4 == this.ListType;
        }
    }

}
