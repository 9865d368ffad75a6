/*
 * Copies custom field values from source bills onto the detail rows of a target form. The map
 * entries come from the parameter expression of one form operation and have the form
 * "formId|billFieldKey" = target field key. Detail rows are grouped by their bill form id value;
 * for each source form, GetBillExtFieldMaps resolves the bill fields and entity, and GetBillInfos
 * loads the bills. Each row is then matched to a bill row by entry id or by bill id, and the
 * mapped values are written onto it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core
{
    public partial class SupplyDemandStateRptService
    {
        /// <summary>
        /// 按扩展字段映射加载自定义字段：the form operation efmOption.OperationNumber of efmOption.FormId lists
        /// "formId|billFieldKey" = target field key; each detail row (efmOption.Details, else the rows of
        /// efmOption.Data[EntryProp]) takes the values of the bill row its BillFormIdKey/BillInterIdKey/
        /// BillEntryIdKey fields point to, as LoadCustProperty does for the supply-demand report.
        /// FuncResult holds the rows changed (null when none).
        /// </summary>
        public IOperationResult LoadCustPropertyByEFM(Context ctx, ExtFieldMapOption efmOption)
        {
            // Every early return hands back this result with IsSuccess unset and no FuncResult.
            IOperationResult result = new OperationResult();
            FormMetadata targetForm = efmOption.OriFormMetaData ?? AppServiceContext.MetadataService.Load(ctx, efmOption.FormId, true) as FormMetadata;
            List<DynamicObject> details = efmOption.Details;
            // Explicit Details take precedence, and Data's entry collection is used only when the
            // entry property exists.
            if (details == null && efmOption.Data != null && efmOption.Data.DynamicObjectType.Properties.ContainsKey(efmOption.EntryProp))
            {
                details = efmOption.Data.GetDynamicValue<DynamicObjectCollection>(efmOption.EntryProp, null)?.ToList();
            }
            if (targetForm == null || ListUtils.IsEmpty(details))
            {
                return result;
            }
            if (!ListUtils.IsEmpty(efmOption.rowIndexs))
            {
                // rowIndexs narrows the rows to a subset. Indexes out of range are dropped, and a
                // repeated index repeats its row.
                details = efmOption.rowIndexs.Where(i => i >= 0 && i < details.Count).Select(i => details[i]).ToList();
            }
            var operation = targetForm.BusinessInfo.GetForm().GetOperation(efmOption.OperationNumber);
            if (ObjectUtils.IsNullOrEmpty(operation) || ObjectUtils.IsNullOrEmpty(operation.Parmeter) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(operation.Parmeter.ExpressValue))
            {
                return result;
            }
            var custFieldMaps = AppServiceContext.Utils.GetParas(operation.Parmeter.ExpressValue);
            Field formIdField = targetForm.BusinessInfo.GetField(efmOption.BillFormIdKey);
            Field interIdField = targetForm.BusinessInfo.GetField(efmOption.BillInterIdKey);
            Field entryIdField = targetForm.BusinessInfo.GetField(efmOption.BillEntryIdKey);
            if (ListUtils.IsEmpty(custFieldMaps) || formIdField == null || interIdField == null)
            {
                return result;
            }
            // A base data field stores its id under "<property>_Id", and the rows are grouped on
            // that id.
            string formIdProp = formIdField is BaseDataField ? formIdField.PropertyName + "_Id" : formIdField.PropertyName;
            string interIdProp = interIdField.PropertyName;
            string entryIdProp = entryIdField == null ? string.Empty : entryIdField.PropertyName;
            // Rows are grouped by the text of their form id. A null value converts to "", so such
            // rows match no map entry.
            Dictionary<string, List<DynamicObject>> formMap = details.GroupBy(g => Convert.ToString(g[formIdProp])).ToDictionary(d => d.Key, d => d.ToList());
            HashSet<DynamicObject> changedRows = new HashSet<DynamicObject>();
            // Map entries are grouped by the form id before the first "|". Forms that no detail
            // row references are skipped.
            foreach (var fg in custFieldMaps.GroupBy(g => g.Key.Split('|')[0]))
            {
                if (!formMap.TryGetValue(fg.Key, out List<DynamicObject> formDetails))
                {
                    continue;
                }
                var formMeta = AppServiceContext.MetadataService.Load(ctx, fg.Key, true) as FormMetadata;
                string entityKey = string.Empty;
                List<KeyValuePair<string, string>> custBillFieldKeys = GetBillExtFieldMaps(ctx, formMeta, fg, ref entityKey);
                if (ListUtils.IsEmpty(custBillFieldKeys))
                {
                    continue;
                }
                var billPkFields = custBillFieldKeys.Select(s => s.Key).ToList();
                // The bill's primary key field is always read as well, besides the mapped fields.
                billPkFields.Add(formMeta.BusinessInfo.GetForm().PkFieldName);
                var billDetails = GetBillInfos(ctx, new Tuple<string, string, string, string>(fg.Key, entityKey, interIdProp, entryIdProp), billPkFields, formDetails);
                foreach (var dtl in formDetails)
                {
                    long.TryParse(Convert.ToString(dtl[interIdProp]), out long interid);
                    long entryid = 0;
                    if (!string.IsNullOrEmpty(entryIdProp))
                    {
                        long.TryParse(Convert.ToString(dtl[entryIdProp]), out entryid);
                    }
                    DynamicObject billObj = null;
                    // A row with a positive entry id is matched against entry rows, but only when
                    // an entity key was resolved. Otherwise it is matched by bill id against the
                    // header rows. Example: entry id 0 with bill id 88 looks up Item1[88].
                    if (entryid > 0 && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(entityKey))
                    {
                        billDetails.Item2.TryGetValue(entryid, out billObj);
                    }
                    else
                    {
                        billDetails.Item1.TryGetValue(interid, out billObj);
                    }
                    if (billObj == null)
                    {
                        continue;
                    }
                    foreach (var cfld in custBillFieldKeys)
                    {
                        var targetField = targetForm.BusinessInfo.GetField(cfld.Value);
                        // A key written "SRC AS ALIAS" is read under its alias. Example: "F_A AS
                        // F_B" reads F_B.
                        var fldKey = cfld.Key.Contains(" AS ") ? cfld.Key.Replace(" AS ", "$").Split('$')[1].Trim() : cfld.Key;
                        if (targetField == null || !billObj.DynamicObjectType.Properties.ContainsKey(fldKey))
                        {
                            continue;
                        }
                        // Base data and related flex group targets receive the id value under
                        // "_Id". Lot targets also get their "_Text" property, which is read under
                        // the unaliased map key.
                        if (targetField is BaseDataField || targetField is RelatedFlexGroupField)
                        {
                            dtl[targetField.PropertyName + "_Id"] = billObj[fldKey];
                            if (targetField is LotField)
                            {
                                dtl[targetField.PropertyName + "_Text"] = billObj[cfld.Key + "_Text"];
                            }
                        }
                        else
                        {
                            dtl[targetField.PropertyName] = billObj[fldKey];
                        }
                        // The HashSet reports each changed row once, however many of its fields
                        // were set.
                        changedRows.Add(dtl);
                    }
                }
            }
            if (changedRows.Count > 0)
            {
                result.FuncResult = changedRows.ToList();
            }
            result.IsSuccess = true;
            return result;
        }
    }
}
