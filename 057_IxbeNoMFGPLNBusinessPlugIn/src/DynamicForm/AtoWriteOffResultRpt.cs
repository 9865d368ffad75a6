/*
 * Report form that lists ATO material write-off details for one MRP computation. Opening is
 * refused unless the multi-organization write-off system parameter is on. On the first data bind
 * it either runs straight from the user's direct-entry filter scheme or shows the filter dialog.
 * The accepted FilterParameter is kept in filterParam, and each fill reads the compute id, the
 * bill number and the materials from its CustomFilter. FillData asks the write-off service for
 * rows and replaces the WriteOffEntity collection with them.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.PreInsertData;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// ATO物料冲销明细查询插件
    /// </summary>
    [Description("ATO物料冲销明细查询插件")]
    public class AtoWriteOffResultRpt : AbstractMFGDynamicFormPlugIn
    {
        /// <summary>
        /// The last accepted filter. FillData reads its CustomFilter, so the scheme or the filter
        /// dialog has to set it first.
        /// </summary>
        protected FilterParameter filterParam = new FilterParameter();
        /// <summary>
        /// Localized label shown in the material field when no materials are chosen.
        /// </summary>
        private string nameAll = ResManager.LoadKDString("全部", "015098000018776", SubSystemType.MFG);
        /// <summary>
        /// True only until the first AfterBindData finishes, so the direct-entry scheme is used on
        /// that first bind alone.
        /// </summary>
        private bool firstLoad = true;

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            DynamicObject directInScheme = this.GetDirectInScheme();
            if (this.firstLoad && directInScheme != null)
            {
                this.filterParam.CustomFilter = directInScheme;
                this.FillData();
            }
            else
            {
                // Initialize mode: if the user leaves the filter without confirming, the report
                // closes.
                this.ShowFilter(true);
            }
            this.firstLoad = false;
        }

        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            // The profile is read as an int for organization 0 with default 0; Convert.ToBoolean
            // treats any nonzero value as enabled.
            if (!Convert.ToBoolean(MFGServiceHelper.GetSystemProfile<int>(e.Context, 0L, "MFG_PLNParam", "IsEnableMultiOrgWriteOff", 0)))
            {
                e.Cancel = true;
                e.CancelMessage = ResManager.LoadKDString("系统参数【启用多组织冲销】勾选后，才允许使用多组织预测冲销功能！", "015098000018768", SubSystemType.MFG);
                return;
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbFilter":
                    // Passing false means cancelling this filter keeps the report open with its
                    // current rows.
                    this.ShowFilter(false);
                    e.Cancel = true;
                    break;
                case "tbRefresh":
                    // Reruns the query with the filter already held.
                    this.FillData();
                    break;
                case "tbClose":
                    this.View.Close();
                    break;
                default: break;
            }
        }

        private void FillData()
        {
            string computeId = filterParam.CustomFilter.GetDynamicObjectItemValue<string>("ComputeId", null);
            string mrpBillNo = filterParam.CustomFilter.GetDynamicObjectItemValue<string>("FMrpBillNo", null);
            List<long> materialIdList = null;
            string materialNames = this.nameAll;
            DynamicObjectCollection materialRows = filterParam.CustomFilter.GetDynamicObjectItemValue<DynamicObjectCollection>("FMaterialIds", null);
            // With no material rows, materialIdList stays null and the label keeps the "all" text.
            if (!ObjectUtils.IsNullOrEmpty(materialRows) && materialRows.Count > 0)
            {
                // Ids come from each row's material msterID. Names use the user's locale and are
                // joined with ';', so materials A and B show as "A;B".
                materialIdList = (from d in materialRows
                        select Convert.ToInt64(((DynamicObject)d["FMaterialIds"])["msterID"])).ToList<long>();
                materialNames = string.Join(";", from d in materialRows
                                        select (((DynamicObject)d["FMaterialIds"])["Name"] as LocaleValue)[this.Context.UserLocale.LCID]);
            }
            this.View.GetControl("FMrpBillNo").SetValue(mrpBillNo);
            this.View.GetControl("FMaterialIds").SetValue(materialNames);
            IOperationResult atoWriteOffResutl = NewWriteOffServiceHelper.GetAtoWriteOffResutl(this.View.Context, computeId, materialIdList, OperateOption.Create());
            DynamicObjectCollection writeOffEntries = this.View.Model.DataObject["WriteOffEntity"] as DynamicObjectCollection;
            // Existing rows are cleared before adding, so a result with no FuncResult leaves the
            // grid empty.
            writeOffEntries.Clear();
            if (atoWriteOffResutl.FuncResult != null)
            {
                DynamicObjectCollection resultEntries = atoWriteOffResutl.FuncResult as DynamicObjectCollection;
                foreach (DynamicObject item in resultEntries)
                {
                    writeOffEntries.Add(item);
                }
            }
            this.View.UpdateView("FWriteOffEntity");
        }

        /// <summary>
        /// 显示过滤框
        /// </summary>
        protected virtual void ShowFilter(bool OnInitialize = false)
        {
            // When OnInitialize is true, a dialog closed without a FilterParameter also closes the
            // report.
            MFGBillUtil.ShowFilterForm(this.View, "PLN_AtoWriteOffResult", null, (FormResult filterResult) =>
            {
                if (filterResult.ReturnData is FilterParameter)
                {
                    this.filterParam = (filterResult.ReturnData as FilterParameter);
                    this.FillData();
                    return;
                }
                if (OnInitialize)
                {
                    this.View.Close();
                }
            }, "PLN_AtoWriteOffResultFilter", ShowType.Default);
        }

        /// <summary>
        /// 获取ATO物料冲销明细方案
        /// </summary>
        /// <returns>DynamicObject</returns>
        protected DynamicObject GetDirectInScheme()
        {
            DynamicObject dynamicObject = null;
            // Id of the filter scheme the user set for direct entry to this report; empty means
            // there is none.
            string nextEntrySchemeId = UserParamterServiceHelper.GetNextEntrySchemeId(base.Context, "PLN_AtoWriteOffResult");
            if (!ObjectUtils.IsNullOrEmpty(nextEntrySchemeId))
            {
                FormMetadata schemeMetaData = MetaDataServiceHelper.GetFormMetaData(base.Context, "BOS_FilterScheme");
                FormMetadata filterMetaData = MetaDataServiceHelper.GetFormMetaData(base.Context, "PLN_AtoWriteOffResultFilter");
                DynamicObject directInObj = BusinessDataServiceHelper.Load(base.Context, new object[]
                {
                    nextEntrySchemeId
                }, schemeMetaData.BusinessInfo.GetDynamicObjectType()).FirstOrDefault<DynamicObject>();
                if (directInObj != null)
                {
                    FilterScheme filterScheme = new FilterScheme(directInObj);
                    if (ObjectUtils.IsNullOrEmpty(filterScheme.Scheme))
                    {
                        return null;
                    }
                    // Decoding takes two steps: the scheme XML yields a SchemeEntity, whose
                    // CustomFilterSetting is then decoded against the filter form's metadata into
                    // the filter DynamicObject.
                    SchemeEntity schemeEntity = (SchemeEntity)new DcxmlSerializer(new PreInsertDataDcxmlBinder()).DeserializeFromString(filterScheme.Scheme, null);
                    DynamicObject customFilter = (DynamicObject)new DcxmlSerializer(new DynamicObjectDcxmlBinder(filterMetaData.BusinessInfo)
                    {
                        OnlyDbProperty = false,
                        Culture = new CultureInfo(2052)
                    }).DeserializeFromString(schemeEntity.CustomFilterSetting, null);
                    if (!ObjectUtils.IsNullOrEmpty(customFilter))
                    {
                        dynamicObject = customFilter;
                    }
                }
            }
            // Null when there is no scheme id, no loaded scheme record, an empty scheme or an
            // empty custom filter.
            return dynamicObject;
        }
    }
}
