/*
 * Drives the filter screen for batch editing requirement orders (PLN_REQUIREMENTORDER). On
 * initialize it caches the field keys that must always show as list columns. Before the filter
 * metadata is bound, it takes the order's bill-head fields, turns their query select fields into
 * column and sort entries, and pushes them into the common filter model. It narrows
 * demand-organization lookups, whether picked from a list or typed by number, to organizations the
 * user has permission for. It also checks the date range on OK and ticks FChkScheme when the
 * clicked scheme is the user's next-entry scheme. The filter-model service is assigned in
 * FireBeforeBindFilterMetadata, and the column and sort builders rely on it.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.CommonFilter.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 组织间需求单，批量维护（过滤界面）的过滤界面
    /// </summary>
    [Description("组织间需求单批量维护过滤界面插件")]
    public class RoBatchEditFilterPlugIn : AbstractCommonFilterPlugIn
    {
        /// <summary>
        /// 列过滤集合
        /// </summary>
        private List<ColumnField> lstColumnField = new List<ColumnField>();
        /// <summary>
        /// 排序过滤集合
        /// </summary>
        private List<SortField> lstSortField = new List<SortField>();

        /// <summary>
        /// 缓存列过滤数据
        /// </summary>
        private List<string> fieldkeys = new List<string>();

        /// <summary>
        /// 获取过滤界面传递的对象
        /// </summary>
        private ICommonFilterModelService commonFilterModelService
        {
            get;
            set;
        }

        /// <summary>
        /// fieldkeys has to be filled here, before metadata binding, because AddColumnField reads
        /// it to force those columns visible.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            this.fieldkeys = GetNeedShowListField();
        }

        #region 事件
        /// <summary>
        /// 过滤界面树状图点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);

            // The scheme ID is looked up by the batch-edit form key, so the flag reflects the
            // user's stored choice for this screen only.
            string schemeId = UserParamterServiceHelper.GetNextEntrySchemeId(this.Context, "PLN_BATCHROEDIT");
            // The match ignores case. A blank stored scheme always clears the flag.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(schemeId) && StringUtils.EqualsIgnoreCase(schemeId, e.NodeId))
            {
                this.View.Model.SetValue("FChkScheme", true);
            }
            else
            {
                this.View.Model.SetValue("FChkScheme", false);
            }
        }

        /// <summary>
        /// 绑定过滤界面元数据前，动态构建过滤界面底层元数据对象
        /// </summary>
        /// <param name="e"></param>
        public override void FireBeforeBindFilterMetadata(EventArgs e)
        {
            base.FireBeforeBindFilterMetadata(e);

            // The column and sort lists come from the requirement order's metadata, not from this
            // filter form's own metadata.
            FormMetadata roFormMeta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PLN_REQUIREMENTORDER", true);
            // This must be assigned before InitColumnField, because AddColumnField and
            // AddSortField add each field to this service.
            this.commonFilterModelService = this.CommonFilterModel as ICommonFilterModelService;
            List<Field> billHeadFields = new List<Field>();
            // Only FBILLHEAD fields are taken, so entry-level fields never become columns or sort
            // options.
            roFormMeta.BusinessInfo.GetEntity("FBILLHEAD").Fields.ForEach(it => { billHeadFields.Add(it); });
            // Restricting the business info to those keys means the query select fields cover only
            // the head fields, plus any extra select entries the query builds for them.
            List<SelectField> selectFields = roFormMeta.BusinessInfo.GetSubBusinessInfo(AddFieldsToList(billHeadFields)).GetQueryInfo().SelectFields;

            InitColumnField(roFormMeta, selectFields);
            // The accumulated lists are also set as a whole, after each field was already added
            // one by one during InitColumnField.
            this.commonFilterModelService.SortObject.SortFields = this.lstSortField;
            this.commonFilterModelService.ColumnObject.SetFieldList(this.lstColumnField);
        }

        /// <summary>
        /// 按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);

            if (StringUtils.EqualsIgnoreCase(e.Key, "FBtnOK"))
            {
                // A missing start date defaults to DateTime.MinValue and a missing end date to
                // DateTime.MaxValue, so an open bound never fails the check below.
                DateTime startTime = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FStartDate", -1, DateTime.MinValue, null);
                DateTime endTime = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FEndDate", -1, DateTime.MaxValue, null);

                // Equal start and end dates are accepted; only a start after the end is rejected.
                if (startTime > endTime)
                {
                    // Cancelling stops the OK action, and the error is shown instead.
                    e.Cancel = true;
                    this.View.ShowErrMessage(ResManager.LoadKDString("需求日期范围结束日期必须大于等于开始日期。", "015098000002948", SubSystemType.MFG));
                }
            }
        }

        /// <summary>
        /// 在F7弹出前做出相应的过滤
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            // Computed once and shared by both organization fields.
            bool enableOrgQuery = MFGServiceHelper.IsEnabledForbidOrgQuery(this.Context);
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FDemandOrgId"))
            {
                string orgFilter = GetMulOrgIdFilterString();
                // An existing filter is kept and joined with AND; otherwise the organization
                // filter stands alone. For example, "X" becomes "X AND FOrgID in (1,2)", relying
                // on the leading space in orgFilter.
                e.ListFilterParameter.Filter = string.IsNullOrWhiteSpace(e.ListFilterParameter.Filter) ? orgFilter : e.ListFilterParameter.Filter + " AND" + orgFilter;

                //需求组织一直可以跨组织查询
                if (enableOrgQuery)
                {
                    e.IsShowUsed = false;
                }
            }

            // The supply organization gets no permission filter, only the same IsShowUsed change.
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FSupplyOrgId"))
            {
                if (enableOrgQuery)
                {
                    e.IsShowUsed = false;
                }
            }
        }

        /// <summary>
        /// 方法解决编码已修改要以编码的值为准没有生效问题
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);

            // The same permission filter applies when a demand organization is entered by its
            // number, so typed codes are limited just like F7 picks.
            if (StringUtils.EqualsIgnoreCase(e.BaseDataField.Key, "FDemandOrgId"))
            {
                string orgFilter = this.GetMulOrgIdFilterString();
                e.Filter = string.IsNullOrWhiteSpace(e.Filter) ? orgFilter : e.Filter + " AND" + orgFilter;
            }
        }
        #endregion

        /// <summary>
        /// 获取用户组织范围内的查询过滤条件
        /// </summary>
        /// <returns></returns>
        private string GetMulOrgIdFilterString()
        {
            Context ctx = this.Context;
            BusinessObject businessObject = new BusinessObject();
            businessObject.Id = "PLN_REQUIREMENTORDER";
            // Asks for the organizations the user may access for the requirement order business
            // object, using the given permission identifier.
            List<long> orgIdLogList = PermissionServiceHelper.GetPermissionOrg(ctx, businessObject, "f323992d896745fbaab4a2717c79ce2e");

            string filter = string.Empty;
            if (!ListUtils.IsEmpty(orgIdLogList))
            {
                // For example, IDs 100 and 101 give " FOrgID in (100,101)". The leading space is
                // needed because callers append this straight after " AND".
                filter = string.Format(" FOrgID in ({0})", string.Join(",", orgIdLogList));
            }
            else
            {
                //没有有权限的组织，用一个永远为False的条件拒绝这个请求
                filter = " 1 = 0";
            }
            return filter;
        }

        #region 列过滤
        /// <summary>
        /// 初始化要过滤的列
        /// </summary>
        /// <param name="roFormMeta"></param>
        /// <param name="selectFields"></param>
        private void InitColumnField(FormMetadata roFormMeta, List<SelectField> selectFields)
        {
            // The flex-form metadata dictionary lives for one call, so each related flex form is
            // loaded at most once across all select fields.
            LayoutInfo layoutInfo = roFormMeta.GetLayoutInfo();
            Dictionary<string, FormMetadata> dctFlexFormMetadata = new Dictionary<string, FormMetadata>();
            foreach (SelectField selectField in selectFields)
            {
                string key = selectField.RealKey;
                Field field = roFormMeta.BusinessInfo.GetField(key);
                FieldAppearance fieldAppearance = layoutInfo.GetFieldAppearance(key);
                // Fields with no layout appearance, or marked as shown nowhere, are skipped
                // entirely.
                if (null != fieldAppearance && selectField.Visible != Enu_SelectFieldVisble.SFV_None)
                {
                    //栏目名列，在扩充最终层，右连接会有两条数据，导致出现重复的栏目名栏目内容，需要进行去重
                    if (key == "FAuxPropId" && selectField.Key != key)
                    {
                        continue;
                    }

                    FieldAppearance flexFieldApperance = GetFlexPropAppearance(selectField, fieldAppearance, ref dctFlexFormMetadata);
                    // Sort entries are offered for fields that are none of base property, base
                    // data or multi-language text. FMaterialId is offered whatever its type, since
                    // the OR binds after the three ANDs.
                    if (!(field is BasePropertyField) && !(field is BaseDataField) && !(field is MultiLangTextField) || StringUtils.EqualsIgnoreCase(field.Key, "FMaterialId"))
                    {
                        AddSortField(selectField, fieldAppearance, flexFieldApperance);
                    }

                    // Every field that reaches this point is offered as a column; AddColumnField
                    // then applies the list-visibility checks.
                    AddColumnField(selectField, fieldAppearance, flexFieldApperance);
                }
            }
        }

        /// <summary>
        /// 基于原列表字段appearance，找到辅助属性相应的列表显示appearance
        /// </summary>
        /// <param name="selectField"></param>
        /// <param name="relateFlexField"></param>
        /// <param name="dctFlexFormMetadata"></param>
        /// <returns></returns>
        private FieldAppearance GetFlexPropAppearance(SelectField selectField, FieldAppearance relateFlexField, ref Dictionary<string, FormMetadata> dctFlexFormMetadata)
        {
            FieldAppearance flexPropAppearance = null;

            // Takes a segment of the dotted select key. When there is none, the field is not a
            // flex sub-property and null is returned.
            string flexPropKey = StringUtils.GetString(selectField.Key, 2, ".");
            if (string.IsNullOrWhiteSpace(flexPropKey))
            {
                return flexPropAppearance;
            }

            // Only related flex group fields with a related flex business info can supply a
            // sub-property appearance; every other case returns null.
            if (!(relateFlexField is RelatedFlexGroupFieldAppearance))
            {
                return flexPropAppearance;
            }

            if (null == ((RelatedFlexGroupField)relateFlexField.Field).RelateFlexBusinessInfo)
            {
                return flexPropAppearance;
            }

            //单据标识
            string masterId = ((RelatedFlexGroupField)relateFlexField.Field).RelateFlexBusinessInfo.GetForm().Id;

            FormMetadata flexFormMetaData = null;
            // The dictionary is passed by ref and checked first. Only metadata that was actually
            // found is cached, so a missing form is looked up again next time.
            dctFlexFormMetadata.TryGetValue(masterId, out flexFormMetaData);
            if (null == flexFormMetaData)
            {
                flexFormMetaData = FormMetaDataCache.GetCachedFormMetaData(this.Context, masterId);
                if (null != flexFormMetaData)
                {
                    dctFlexFormMetadata.Add(masterId, flexFormMetaData);
                }
            }

            if (null != flexFormMetaData)
            {
                //辅助属性取第1个布局中的字段外观
                var propFieldApp = flexFormMetaData.LayoutInfos[0].GetFieldAppearance(flexPropKey);
                if (null != propFieldApp)
                {
                    flexPropAppearance = propFieldApp;
                }
            }

            return flexPropAppearance;
        }

        /// <summary>
        /// 添加列对象
        /// </summary>
        /// <param name="selectField"></param>
        /// <param name="fieldAppearance"></param>
        /// <param name="refFieldAppearance"></param>
        private void AddColumnField(SelectField selectField, FieldAppearance fieldAppearance, FieldAppearance refFieldAppearance = null)
        {
            FieldAppearance fap = fieldAppearance;
            // A field shows if it is in the forced list (specification, BOM, MTO number,
            // description) or is visible by default. For example, FMtoNo stays visible even when
            // its appearance is hidden by default.
            bool isVisible = fieldkeys.Contains(fap.Field.Key) || fap.IsDefaultVisible();
            if (null != refFieldAppearance)
            {
                fap = refFieldAppearance;
                // For a flex sub-property, the sub-property must also be visible by default, so a
                // hidden sub-property hides the column even if the parent is forced.
                isVisible = isVisible && fap.IsDefaultVisible();
            }

            // The column is added only when the effective appearance is list-visible and the
            // select field carries the ShowList flag. Both conditions are checked as bits because
            // Visible is a flag set.
            if (IsListVisible(fap) && (selectField.Visible & Enu_SelectFieldVisble.SFV_ShowList) == Enu_SelectFieldVisble.SFV_ShowList)
            {
                ColumnField columnField = new ColumnField();
                columnField.Caption = selectField.Caption;
                columnField.Key = selectField.Key;
                columnField.FieldName = selectField.FieldName;
                // The entity, column order and hyperlink come from the parent field's appearance,
                // while width and lock state come from the effective appearance.
                columnField.EntityKey = fieldAppearance.EntityKey;
                columnField.Visible = isVisible;
                columnField.DefaultVisible = isVisible;
                columnField.ColIndex = fieldAppearance.Field.ListTabIndex;
                columnField.CoreField = selectField.CoreField;
                columnField.IsHyperlink = fieldAppearance.IsHyperlink;
                columnField.ColWidth = (int)fap.ListDefaultWidth;
                columnField.DefaultColWidth = (int)fap.ListDefaultWidth;
                columnField.IsFilterShowHideLock = fap.IsFilterShowHideLock();
                lstColumnField.Add(columnField);
                // The column goes both into the local list, which is later set as a whole, and
                // into the filter model service.
                this.commonFilterModelService.ColumnObject.AddField(columnField);
            }
        }
        #endregion 列过滤

        #region 帮助方法
        private List<string> GetNeedShowListField()
        {
            List<string> listFieldKeys = new List<string>()
            {
                "FSpecification",           //规格型号
                "FBomId",                   //物料清单
                "FMtoNo",                   //计划跟踪号
                "FDescription"              //物料描述
            };

            return listFieldKeys;
        }

        /// <summary>
        /// Collects the field keys in their original order; duplicates are kept.
        /// </summary>
        private List<string> AddFieldsToList(List<Field> billHeadFields)
        {
            List<string> keys = new List<string>();
            foreach (var field in billHeadFields)
            {
                keys.Add(field.Key);
            }
            return keys;
        }


        /// <summary>
        /// 添加排序对象
        /// </summary>
        /// <param name="selectField"></param>
        /// <param name="fieldAppearance"></param>
        /// <param name="refFieldAppearance"></param>
        private void AddSortField(SelectField selectField, FieldAppearance fieldAppearance, FieldAppearance refFieldAppearance = null)
        {
            // A flex sub-property appearance, when present, decides sortability in place of the
            // parent's.
            FieldAppearance fap = fieldAppearance;
            if (null != refFieldAppearance)
            {
                fap = refFieldAppearance;
            }

            //辅助属性的组合类型，忽略~
            if (fap is CombinedFieldAppearance)
            {
                return;
            }

            // Sorting is offered only when the appearance allows it and the select field carries
            // the ShowOrderBy flag. Sequence and entity come from the parent appearance.
            if (fap.IsSortVisible() && (selectField.Visible & Enu_SelectFieldVisble.SFV_ShowOrderBy) == Enu_SelectFieldVisble.SFV_ShowOrderBy)
            {
                SortField sortField = new SortField();
                sortField.Caption = selectField.Caption;
                sortField.Key = selectField.Key;
                sortField.FieldName = selectField.FieldName;
                sortField.EntityKey = fieldAppearance.EntityKey;
                sortField.Seq = fieldAppearance.Field.ListTabIndex;
                lstSortField.Add(sortField);
                this.commonFilterModelService.SortObject.AddField(sortField);
            }
        }

        /// <summary>
        /// 列表的显示控制
        /// </summary>
        /// <param name="ap"></param>
        /// <returns></returns>
        private bool IsListVisible(FieldAppearance ap)
        {
            // Returns exactly what the appearance's IsListVisible reports.
            if (ap.IsListVisible())
            {
                return true;
            }

            return false;
        }
        #endregion 帮助方法
    }
}
