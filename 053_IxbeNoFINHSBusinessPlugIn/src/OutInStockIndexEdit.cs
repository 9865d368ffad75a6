/*
 * Edits a summary-accounting setup bill whose entry rows each name a source form in FBillFromId
 * and hold field keys of that form. When one of five field-key columns changes, DataChanged
 * resolves the key against the source form's metadata and writes the matching table names, entry
 * primary-key names and sequence or link keys into companion columns of the same row. F7 on most
 * other fields opens a field picker for the row's source form, while the two filter columns open
 * the platform list-filter dialog and store the combined filter text. Every metadata lookup goes
 * through GetBillFormMetadata, which caches FormMetadata per source form Id in _dictFromMetadata
 * until the New button replaces the cache.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.ListFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// HS供应链汇总核算编辑界面插件
    /// </summary>
    [Description("HS供应链汇总核算编辑界面插件"), HotUpdate]
    public class OutInStockIndexEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// 单据类型缓存元数据信息
        /// </summary>
        Dictionary<string, FormMetadata> _dictFromMetadata = new Dictionary<string, FormMetadata>();
        #region 重写相应事件

        /// <summary>
        /// Routes F7 by field key: two update-field keys get no custom handling, the two
        /// filter-text keys open the filter dialog, and every other key opens the field picker for
        /// the row's source form.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            switch (e.FieldKey)
            {
                // The event is not cancelled here, so whatever F7 behaviour the platform already
                // defines for these fields still takes place.
                case "FUpdateOtherField":
                case "FAcctgUpdateField":
                    return;
                case "FFilterText":
                case "FAcctgFiterText":
                    GetFiterText(e.FieldKey, e.Row);
                    return;
                // The fallback covers every unlisted F7 key, so a new F7 column on this entry will
                // open the field picker unless it gets its own case above.
                default:
                    QuotePropertyField(e.FieldKey, e.Row);
                    return;
            }
        }

        /// <summary>
        /// Handles only two toolbar buttons; all other button keys fall through with no action.
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            DynamicFormShowParameter showParameter;
            switch (e.BarItemKey)
            {
                case "tbNew":
                    // Replacing the cache on New makes the next bill fetch its source-form
                    // metadata again instead of reusing entries cached for the previous bill.
                    _dictFromMetadata = new Dictionary<string, FormMetadata>();
                    return;
                case "tbValuationConfig":
                    //调用计价方案界面
                    showParameter = new DynamicFormShowParameter();
                    // The valuation-scheme form is opened without a callback, so nothing it
                    // returns is written back into this bill.
                    showParameter.FormId = "HS_AcctgPlugIn";
                    showParameter.OpenStyle.ShowType = ShowType.Default;
                    this.View.ShowForm(showParameter);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Each field-key column has its own handler, and each handler fills companion columns only
        /// on the row that changed. A change to any other field does nothing.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            switch (e.Field.Key)
            {
                case "FLocalCurrField":
                    GetLocalCurrTable(e.Field.Key, e.Row);
                    return;
                case "FMaterialField":
                    GetMaterialTable(e.Field.Key, e.Row);
                    return;
                case "FAmountField":
                    GetAmountTable(e.Field.Key, e.Row);
                    return;
                case "FExpenseAmountField":
                    GetExpenseTable(e.Field.Key, e.Row);
                    return;
                case "FBillDateField":
                    SetBillIdKey(e.Field.Key, e.Row);
                    return;
                default:
                    return;
            }
        }

        public override void BeforeSave(BeforeSaveEventArgs e)
        {
            var customVal= this.View.Model.GetPKValue();
            if (customVal != null)
                customVal.Equals("1");
        }

        #endregion


        /// <summary>
        /// 获取关键字段对应的单据体
        /// </summary>
        /// <param name="strFieldkey"></param>
        /// <param name="iRow"></param>
        private void GetExpenseTable(string strFieldkey, int iRow)
        {
            // With no source form on the row the lookup returns null and the companion columns are
            // left as they were.
            FormMetadata billFromMetadata = GetBillFormMetadata(iRow);
            if (billFromMetadata != null)
            {
                object oFieldKey = this.View.Model.GetValue(strFieldkey, iRow);
                if (oFieldKey != null && oFieldKey.ToString() != "")
                {
                    // The entered text is used as a field key of the source form, and the owning
                    // entity of that field supplies the entry primary-key name.
                    Field fMaterial = billFromMetadata.BusinessInfo.GetField(oFieldKey.ToString());
                    Entity eMaterial = billFromMetadata.BusinessInfo.GetEntity(fMaterial.EntityKey);
                    string strMaterialTable = fMaterial.TableName;
                    //费用核算表
                    this.View.Model.SetValue("FExpenseInTable", strMaterialTable, iRow);
                    //单据单据体主键
                    this.View.Model.SetValue("FDetailsKey", eMaterial.EntryPkFieldName, iRow);
                    // Example: entity key FEntity with primary-key name FEntryID gives
                    // FEntity_FEntryID, the entity-prefixed name of the entry key.
                    this.View.Model.SetValue("FDetailsQuryKey", string.Format("{0}_{1}", eMaterial.Key, eMaterial.EntryPkFieldName), iRow);
                }
            }
        }

        /// <summary>
        /// 打开过滤条件设置界面并回填过滤条件
        /// </summary>
        /// <param name="strFieldkey"></param>
        /// <param name="iRow"></param>
        private void GetFiterText(string strFieldkey, int iRow)
        {
            // Opens the list-filter dialog for the row's source form and, on return, writes the
            // resulting condition into the same filter column that raised the F7.
            FormMetadata billFromMetadata = GetBillFormMetadata(iRow);
            if (billFromMetadata != null)
            {
                BusinessInfo currentBillMetadata = billFromMetadata.BusinessInfo;
                //HS.汇总核算.单据字段设置.过滤条件设置对话框
                var showParameter = new ListFilterShowParameter();
                // A source form with no filter object of its own falls back to the generic
                // organisation-isolation filter form.
                var formId = currentBillMetadata.GetForm().FilterObject;
                if (string.IsNullOrWhiteSpace(formId))
                {
                    formId = "BOS_OrgIsolationFilter";
                }
                showParameter.BillFormId = currentBillMetadata.GetForm().Id;
                showParameter.FormId = formId;
                showParameter.ParentPageId = this.View.PageId;
                DynamicObject editRow = this.View.Model.GetValue("FBillFromId", iRow) as DynamicObject;
                if (editRow == null)
                    return;
                // The page id joins the parent page id with the source form Id, so each source
                // form gets its own filter page id under this bill.
                showParameter.PageId = this.View.PageId + Convert.ToString(editRow["Id"]);
                showParameter.OpenStyle.ShowType = ShowType.Default;
                this.View.ShowForm(showParameter, delegate(FormResult result)
                {
                    // Any return that is not a FilterParameter, such as a dialog closed without
                    // confirming, leaves the field unchanged.
                    if (result.ReturnData is FilterParameter)
                    {
                        var filterParam = result.ReturnData as FilterParameter;
                        var filterCond = "";
                        // Example: filter "A" with status filter "B" gives "(A) and (B)". Status
                        // filter alone gives "B", and neither gives an empty string that clears
                        // the field.
                        if (string.IsNullOrWhiteSpace(filterParam.FilterString))
                        {
                            if (!string.IsNullOrWhiteSpace(filterParam.StatusFilterString))
                                filterCond = filterParam.StatusFilterString;
                        }
                        else
                        {
                            filterCond = filterParam.FilterString;
                            if (!string.IsNullOrWhiteSpace(filterParam.StatusFilterString))
                            {
                                filterCond = string.Format("({0}) and ({1})", filterCond, filterParam.StatusFilterString);
                            }
                        }
                        // The callback keeps the captured field key and row, so the result goes
                        // back to the cell that opened the dialog even if focus has moved.
                        this.View.Model.SetValue(strFieldkey, filterCond, iRow);
                    }
                }
                );
            }
        }

        /// <summary>
        /// 打开引用界面
        /// </summary>
        /// <param name="strFieldkey"></param>
        /// <param name="iRow"></param>
        private void QuotePropertyField(string strFieldkey, int iRow)
        {
            // Without a source form Id on the row nothing opens, because the picker needs that Id
            // to know which form's fields to list.
            DynamicObject editRow = this.View.Model.GetValue("FBillFromId", iRow) as DynamicObject;
            if (editRow != null && !string.IsNullOrWhiteSpace(Convert.ToString(editRow["Id"])))
            {
                //显示HS.选择单据字段弹出表单
                DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
                showParameter.FormId = "HS_QuoteProperty";
                showParameter.OpenStyle.ShowType = ShowType.Default;
                // The picker receives the source form Id under the custom parameter "Key".
                showParameter.CustomParams.Add("Key", Convert.ToString(editRow["Id"]));
                this.View.ShowForm(showParameter, delegate(FormResult result)
                {
                    if (result.ReturnData != null)
                    {
                        // The picker's return value is stored as text in the calling cell. A null
                        // return, as on cancel, keeps the old value.
                        this.View.Model.SetValue(strFieldkey, result.ReturnData.ToString(), iRow);
                    }
                }
              );
            }
        }

        /// <summary>
        /// 判断当前字段是否在定义单据中
        /// </summary>
        /// <param name="iRow"></param>
        /// <returns></returns>
        private bool JudgeCurrentFieldIsIn(string strFieldkey, int iRow)
        {
            // Checks that every comma-separated field key in the cell exists on the row's source
            // form. An empty or null cell counts as valid.
            bool bFlag = true;

            object oStockSources = this.View.Model.GetValue(strFieldkey, iRow);
            // The keys are split on commas only and are not trimmed, so "A, B" looks up " B" with
            // its leading space.
            string[] strSziFormID = (oStockSources == null ? "" : oStockSources.ToString()).Split(',');
            if (!string.IsNullOrWhiteSpace(oStockSources == null ? "" : oStockSources.ToString()))
            {
                FormMetadata billFromMetadata = GetBillFormMetadata(iRow);
                foreach (string strfiskey in strSziFormID)
                {
                    // Stops at the first unknown key: it shows a notice naming it, clears the
                    // entire cell instead of only the bad key, and returns false.
                    if (billFromMetadata.BusinessInfo.GetField(strfiskey) == null)
                    {//设置的字段标识不存在，则提示并清空
                        this.View.ShowMessage(string.Format(ResManager.LoadKDString("设置的字段标识<{0}>在定义的单据中不存在，请重新设置", "003043000000721", SubSystemType.FIN), strfiskey), MessageBoxType.Notice);
                        this.View.Model.SetValue(strFieldkey, "", iRow);
                        bFlag = false;
                        break;
                    }
                }
            }
            return bFlag;
        }
        /// <summary>
        /// 获取本位币字段对应的表
        /// </summary>
        /// <param name="strFieldkey"></param>
        private void GetLocalCurrTable(string strFieldkey, int iRow)
        {
            // Writes the table that holds the chosen local-currency field into FLocalCurrTable on
            // the same row.
            FormMetadata billFromMetadata = GetBillFormMetadata(iRow);
            if (billFromMetadata != null)
            {
                object oLocalCurrFieldKey = this.View.Model.GetValue(strFieldkey, iRow);
                if (oLocalCurrFieldKey != null && oLocalCurrFieldKey.ToString() != "")
                {
                    Field fLocalCurr = billFromMetadata.BusinessInfo.GetField(oLocalCurrFieldKey.ToString());
                    this.View.Model.SetValue("FLocalCurrTable", fLocalCurr.TableName, iRow);
                }
            }
        }

        /// <summary>
        /// 获取物料对应的核算成本价和核算费用价表及单据体
        /// </summary>
        /// <param name="strFieldkey"></param>
        private void GetMaterialTable(string strFieldkey, int iRow)
        {
            // From the material field's table name, derives the cost and expense accounting table
            // names, the entry sequence key and, if present, the link table.
            FormMetadata billFromMetadata = GetBillFormMetadata(iRow);
            if (billFromMetadata != null)
            {
                object oMaterialFieldKey = this.View.Model.GetValue(strFieldkey, iRow);
                if (oMaterialFieldKey != null && oMaterialFieldKey.ToString() != "")
                {
                    // Example: a field stored in table T_A inside entity FEntity with sequence key
                    // FSeq gives T_A_C, T_A_CE and FEntity_FSeq.
                    Field fMaterial = billFromMetadata.BusinessInfo.GetField(oMaterialFieldKey.ToString());
                    Entity eMaterial = billFromMetadata.BusinessInfo.GetEntity(fMaterial.EntityKey);
                    string strMaterialTable = fMaterial.TableName;
                    //核算成本价表
                    this.View.Model.SetValue("FCostAcctgTable", string.Format("{0}{1}", strMaterialTable, "_C"), iRow);
                    //核算费用价表
                    this.View.Model.SetValue("FExpenseAcctgTable", string.Format("{0}{1}", strMaterialTable, "_CE"), iRow);
                    //单据序号
                    this.View.Model.SetValue("FBillSeqKey", string.Format("{0}_{1}", eMaterial.Key, eMaterial.SeqFieldKey), iRow);
                    //单据关联实体
                    var linkEntity = billFromMetadata.BusinessInfo.GetEntity(fMaterial.EntityKey + "_Link");
                    // The link entity is looked up as the material entity key plus "_Link". If it
                    // is missing or has no table name, FUpLevelTable keeps its previous value.
                    if (linkEntity != null && linkEntity.TableName != null)
                        this.View.Model.SetValue("FUpLevelTable", linkEntity.TableName, iRow);
                }
            }
        }
        /// <summary>
        /// 获取金额字段对应的单据体
        /// </summary>
        /// <param name="strFieldkey"></param>
        /// <param name="iRow"></param>
        private void GetAmountTable(string strFieldkey, int iRow)
        {
            // Writes the amount field's table into FMaterialTable and its entity's primary-key
            // names into FEntryIdKey and FEntryQutryKey on the same row.
            FormMetadata billFromMetadata = GetBillFormMetadata(iRow);
            if (billFromMetadata != null)
            {
                object oOtherFieldKey = this.View.Model.GetValue(strFieldkey, iRow);
                if (oOtherFieldKey != null && oOtherFieldKey.ToString() != "")
                {
                    Field fMaterial = billFromMetadata.BusinessInfo.GetField(oOtherFieldKey.ToString());
                    Entity eMaterial = billFromMetadata.BusinessInfo.GetEntity(fMaterial.EntityKey);
                    string strMaterialTable = fMaterial.TableName;
                    //金额字段表
                    this.View.Model.SetValue("FMaterialTable", strMaterialTable, iRow);
                    //单据单据体主键
                    this.View.Model.SetValue("FEntryIdKey", eMaterial.EntryPkFieldName, iRow);
                    // Same entity-prefixed form as the expense handler, for example
                    // FEntity_FEntryID.
                    this.View.Model.SetValue("FEntryQutryKey", string.Format("{0}_{1}", eMaterial.Key, eMaterial.EntryPkFieldName), iRow);
                }
            }
        }

        /// <summary>
        /// Fires when the bill-date field key changes, and records the primary-key name and
        /// bill-number field key of the entity that holds that date field.
        /// </summary>
        private void SetBillIdKey(string strFieldKey, int iRow)
        {
            FormMetadata billFromMetadata = GetBillFormMetadata(iRow);
            if (billFromMetadata != null)
            {
                object fieldKey = this.View.Model.GetValue(strFieldKey, iRow);
                // As in the other handlers, an empty string is filtered out here, so it does not
                // go to the field lookup.
                if (fieldKey != null && fieldKey.ToString() != "")
                {
                    Field eMaterial = billFromMetadata.BusinessInfo.GetField(fieldKey.ToString());
                    Entity curEntity = billFromMetadata.BusinessInfo.GetEntity(eMaterial.EntityKey);
                    this.View.Model.SetValue("FBillIdKey", curEntity.EntryPkFieldName, iRow);
                    //获取单据编号
                    IEnumerable<Field> fields = curEntity.Fields.Where(r => r is BillNoField);
                    // Every BillNoField in the entity is written in turn, so the last one found
                    // wins. If there is none, FBillNoKey is not touched.
                    foreach (var item in fields)
                    {
                        this.View.Model.SetValue("FBillNoKey", item.Key, iRow);
                    }
                }
            }
        }

        #region 根据单据类型获取相应的业务对象或检查相关配置

        /// <summary>
        /// 获取单据的元数据信息,借助单据类型解决限定单据范围问题
        /// </summary>
        /// <returns></returns>
        private FormMetadata GetBillFormMetadata(int iRow)
        {
            // Returns null when the row has no source form or its Id is blank, and every caller
            // treats null as "skip".
            FormMetadata billFromMetadata = null;
            DynamicObject currRow = this.View.Model.GetValue("FBillFromId", iRow) as DynamicObject;
            if (currRow != null && !string.IsNullOrWhiteSpace(Convert.ToString(currRow["Id"])))
            {
                // The cache is keyed by the source form Id, so rows that share a source form reuse
                // one metadata object.
                if (_dictFromMetadata.Keys.Contains(Convert.ToString(currRow["Id"])))
                {
                    billFromMetadata = _dictFromMetadata[Convert.ToString(currRow["Id"])];
                }
                // A cached null is treated the same as a cache miss, so a failed lookup is tried
                // again on the next call.
                if (billFromMetadata == null)
                {
                    billFromMetadata = MetaDataServiceHelper.GetFormMetaData(this.View.Context, Convert.ToString(currRow["Id"]));
                    _dictFromMetadata[Convert.ToString(currRow["Id"])] = billFromMetadata;
                }
            }
            return billFromMetadata;
        }

        /// <summary>
        /// 显示消息
        /// </summary>
        /// <param name="operationResult"></param>
        /// <returns></returns>
        private void ShowMessage(IOperationResult operationResult)
        {
            // Merges the operation results and the validation errors into one collection so that
            // both appear in a single batch-tips dialog.
            var result = new OperateResultCollection();
            foreach (var item in operationResult.OperateResult)
            {
                result.Add(item);
            }
            // Each validation error becomes a failed, Normal-type result, with its title used as
            // the name and its message kept as is.
            foreach (var validation in operationResult.ValidationErrors)
            {
                var operateResult = new OperateResult();
                operateResult.Message = validation.Message;
                operateResult.Name = validation.Title;
                operateResult.MessageType = MessageType.Normal;
                operateResult.SuccessStatus = false;
                result.Add(operateResult);
            }
            // The combined results are shown in the BOS_BatchTips form.
            this.View.ShowOperateResult(result, "BOS_BatchTips");
        }
        #endregion
    }

}
