/*
 * Customizes the column show/hide panel of the filter form for allocating purchase expenses to
 * payable bills. Clicking a saved scheme stores its id and loads that scheme's column settings
 * through a FilterModel pointed at the AP_Payable form. Each column whose setting has V false is
 * collected into a dictionary. That dictionary drives the rebuild of a fixed list of thirteen
 * columns in the model's column object. The resulting JSON is pushed to the show/hide control and
 * cached, so BeforeUpdateValue can reapply it when FENTITYSELECT changes. OnInitializeService has
 * to run before a scheme is loaded, because loading needs the service provider it captures.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Model.CommonFilter;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Business.PlugIn.Filter;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    /// <summary>
    /// 采购费用分配应付单据过滤
    /// </summary>
    [Description("采购费用分配应收单据过滤")]
    public class HSPurchaseExpenseAllocateAPFilter : AbstractCostFilter
    {
        /// <summary>
        /// 保存的过滤方案
        /// </summary>
        private Dictionary<string, ColumnField> savedSchemaColumnDict;

        /// <summary>
        /// 过滤方案显隐字段的Json
        /// </summary>
        private JSONArray showHideFieldsJson;

        /// <summary>
        /// 选中的方案Id
        /// </summary>
        private string schemeId;

        /// <summary>
        /// Set in OnInitializeService and passed to FilterModel.SetContext in LoadSehemeBySchemeId;
        /// it stays null until that event has run.
        /// </summary>
        private IResourceServiceProvider serviceProvider;

        /// <summary>
        /// 切换过滤方案
        /// </summary>
        /// <param name="e"></param>
        public override void TreeNodeClick(TreeNodeArgs e)
        {
            // Stored before ControlShowHide runs because that method reads the id from this field;
            // an empty id (the default scheme) makes it do nothing.
            this.schemeId = e.NodeId;
            ControlShowHide();
        }

        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            // Reapplies the column list cached by the last AddShowHide when FENTITYSELECT is about
            // to change; the cache is still null if no non-default scheme has been applied yet.
            if (e.Key == "FENTITYSELECT")
            {
                FieldShowHide fieldShowHide = this.View.GetControl<FieldShowHide>(CommonFilterConst.ControlKey_FieldShowHide);
                fieldShowHide.SetShowHideFields(this.showHideFieldsJson);
            }
        }

        /// <summary>
        /// 获取服务参数
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitializeService(InitializeServiceEventArgs e)
        {
            base.OnInitializeService(e);
            this.serviceProvider = e.ServiceProvider;
        }

        /// <summary>
        /// 添加字段显示
        /// </summary>
        /// <param name="schemeShowHideDic">方案显隐的字段和默认关联的字段</param>
        private void AddShowHide(Dictionary<String, bool> schemeShowHideDic)
        {
            FieldShowHide fieldShowHide = this.View.GetControl<FieldShowHide>(CommonFilterConst.ControlKey_FieldShowHide);
            // Returns silently when the form has no show/hide control, leaving the model's column
            // object untouched.
            if (fieldShowHide == null)
            {
                return;
            }

            ICommonFilterModelService modelService = (ICommonFilterModelService)this.Model;
            List<ColumnField> columnFields = new List<ColumnField>();
            // Builds the thirteen fixed columns; a column listed in schemeShowHideDic is added
            // with the scheme's flag, and every other column is added visible.
            AddDecimalFields(columnFields, schemeShowHideDic);

            //先内置字段汇总对象数据清空，再添加，防止重复
            modelService.ColumnObject.ClearAll();
            //添加自定义数据类型字段
            columnFields.ForEach(columnfield =>
            {
                // FieldName mirrors Key, and EntityKey points at the show/hide control, so every
                // added column belongs to that control.
                columnfield.FieldName = columnfield.Key;
                columnfield.EntityKey = CommonFilterConst.ControlKey_FieldShowHide;
                modelService.ColumnObject.AddField(columnfield);
            });

            // Makes the active field list equal to every field just added, hidden ones included.
            modelService.ColumnObject.SetFieldList(modelService.ColumnObject.AllFieldList);
            //重新获取
            this.showHideFieldsJson = modelService.ColumnObject.GetAllFieldList(true);
            // The JSON is cached before it is applied so that BeforeUpdateValue can push the same
            // set again later.
            fieldShowHide.SetShowHideFields(this.showHideFieldsJson);
        }

        /// <summary>
        /// 添加字段
        /// </summary>
        /// <param name="columnFields"></param>
        /// <param name="schemeShowHideDic"></param>
        private void AddDecimalFields(List<ColumnField> columnFields, Dictionary<string, bool> schemeShowHideDic)
        {
            // Column order starts at 1 and follows the call order below; inserting a call shifts
            // the index of every later column.
            int columnIndex = 1;
            AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("费用项目编码", "003043000010705", SubSystemType.FIN)), "FAPExpenseId", columnIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FAPExpenseId"));
            AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("费用项目名称", "003043000010706", SubSystemType.FIN)), "FAPExpenseName", columnIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FAPExpenseName"));
            AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("应付单号", "0034861000027618", SubSystemType.FIN)), "FAPBillNo", columnIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FAPBillNo"));
            AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("应付序号", "0034861000027619", SubSystemType.FIN)), "FAPSEQ", columnIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FAPSEQ"));
            AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("金额", "003043000010698", SubSystemType.FIN)), "FAPAmount", columnIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FAPAmount"));
            AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("本次分配金额", "0034861000027620", SubSystemType.FIN)), "FAPDistributeAmt", columnIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FAPDistributeAmt"));
            AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("币别（原币）", "0034861000027621", SubSystemType.FIN)), "FAPCurrencyId", columnIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FAPCurrencyId"));
            AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("单价", "003043000010697", SubSystemType.FIN)), "FAPPrice", columnIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FAPPrice"));
            AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("业务日期", "003043000010702", SubSystemType.FIN)), "FAPBillDate", columnIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FAPBillDate"));
            AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("结算组织", "0034861000027622", SubSystemType.FIN)), "FAPSettleOrgId", columnIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FAPSettleOrgId"));
            AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("供应商", "003043000022610", SubSystemType.FIN)), "FAPSupplierId", columnIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FAPSupplierId"));
            AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("单据类型", "003043000010734", SubSystemType.FIN)), "FAPBillType", columnIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FAPBillType"));
            AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("备注", "003043000023825", SubSystemType.FIN)), "FNOTE", columnIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FNOTE"));
        }

        /// <summary>
        /// Returns false whenever the key is present, whatever bool it maps to. ControlShowHide
        /// stores only hidden fields, so a listed field gets defaultVisible false and any other
        /// field gets true. For example, with {FNOTE:false}, IsShow(..., "FNOTE") is false and
        /// IsShow(..., "FAPBillNo") is true.
        /// </summary>
        private bool IsShow(Dictionary<string, bool> schemeShowHideDic, string fieldName)
        {
            bool result = true;
            if (schemeShowHideDic.TryGetValue(fieldName, out result))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 添加自定义的字段
        /// </summary>
        /// <param name="columnFields">过滤字段，通过添加的字段可以在排序过滤里面使用</param>
        /// <param name="caption">数据标识</param>
        /// <param name="fieldName">字段名</param>
        /// <param name="colIndex">布局样式顺序</param>
        /// <param name="schemeShowHideDic">过滤方案里设定的显示隐藏列</param>
        /// <param name="defaultVisible">默认选中标识</param>
        public void AddColumnField(List<ColumnField> columnFields, LocaleValue caption, string fieldName, int colIndex, Dictionary<string, bool> schemeShowHideDic, bool defaultVisible = false)
        {
            // Width and max width are the same fixed 100 for every column.
            int colWidth = 100;
            int colMaxWidth = 100;
            // For a field listed by the scheme, the sixth constructor argument takes the stored
            // flag (false, since only hidden fields are stored); for an unlisted field it is true.
            if (schemeShowHideDic.ContainsKey(fieldName))
            {
                columnFields.Add(new ColumnField(caption, fieldName, colIndex, colWidth, colMaxWidth, schemeShowHideDic[fieldName], defaultVisible));
            }
            else
            {
                columnFields.Add(new ColumnField(caption, fieldName, colIndex, colWidth, colMaxWidth, true, defaultVisible));
            }
        }

        /// <summary>
        /// 获取过滤方案显隐字段的Json
        /// </summary>
        /// <param name="fSchemeId"></param>
        /// <returns>
        ///     "ColumnSetting": [{
        ///         "F": "FMATERIALFREEZE",//字段
        ///         "T": "物料冻结",//标题
        ///         "V": true,//是否显示
        ///         "I": 0,//序号
        ///         "W": 100,//列宽度
        ///         "MW": 150,//最小宽度
        ///         "DF": true//默认过滤字段
        ///     }, {
        ///         "F": "FMATERIALSECOND",
        ///         "T": "面料物料编码",
        ///         "V": true,
        ///         "I": 1,
        ///         "W": 100,
        ///         "MW": 150
        ///     }]
        /// }
        /// </returns>
        private JSONArray GetFilterHideShowJson(string fSchemeId)
        {
            // ColumnSetting holds the JSON array shown above; ControlShowHide reads each element's
            // F (field key) and V (visible) entries.
            SchemeEntity schemeEntity = LoadSehemeBySchemeId(fSchemeId);
            return new JSONArray(schemeEntity.ColumnSetting);
        }

        /// <summary>
        /// 过滤方案内显隐字段
        /// </summary>
        private void ControlShowHide()
        {
            //默认过滤方案时schemeId为空，不处理
            if (ObjectUtils.IsNullOrEmpty(this.schemeId))
            {
                return;
            }

            //获取子方案存在显隐插件的过滤字段显示隐藏设置
            var schemeShowHideJson = GetFilterHideShowJson(this.schemeId);
            // Stops when the scheme has no column settings, leaving the current columns unchanged.
            if (ObjectUtils.IsNullOrEmpty(schemeShowHideJson))
            {
                return;
            }
            var schemeShowHideDic = new Dictionary<string, bool>();
            // Only entries with V false are recorded, each as field key to false. Dictionary.Add
            // throws if the same F appears twice in the settings.
            foreach (Dictionary<string, object> showHideRow in schemeShowHideJson)
            {
                if (!Convert.ToBoolean(showHideRow["V"]))
                {
                    schemeShowHideDic.Add(showHideRow["F"].ToString(), false);
                }
            }
            // Always rebuilds the columns, even when no field is hidden; in that case all thirteen
            // columns come out visible.
            AddShowHide(schemeShowHideDic);
        }

        /// <summary>
        /// 加载过滤方案的内容
        /// </summary>
        /// <param name="fSchemeId"></param>
        /// <returns></returns>
        private SchemeEntity LoadSehemeBySchemeId(string fSchemeId)
        {
            FilterModel commonFilterModel = new FilterModel();
            // The model context uses this filter form's own metadata
            // (HS_PurchaseExpenseAllocateAPFilter) for its BusinessInfo; serviceProvider must
            // already be set by OnInitializeService.
            FormMetadata formMetadata = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "HS_PurchaseExpenseAllocateAPFilter", true);
            BusinessInfo businessInfo = formMetadata.BusinessInfo;
            commonFilterModel.SetContext(this.Context, businessInfo, this.serviceProvider);

            //指定加载应付单的过滤方案
            commonFilterModel.FormId = "AP_Payable";
            var schemeList = commonFilterModel.GetSchemeList();
            // With no scheme list, a new empty SchemeEntity is returned instead of null, so
            // GetFilterHideShowJson can read ColumnSetting without a null check.
            if (schemeList == null)
            {
                return new SchemeEntity();
            }

            // Loading by id fills commonFilterModel.SchemeEntity, which is returned as is.
            commonFilterModel.LoadSchemeByOpenParam(fSchemeId);

            return commonFilterModel.SchemeEntity;
        }
    }

}
