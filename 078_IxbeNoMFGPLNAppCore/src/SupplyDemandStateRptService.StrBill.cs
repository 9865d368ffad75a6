/*
 * Copies extension-field values from source bills whose ids are text onto the supply-demand detail
 * rows of one source form group. GetBillExtFieldMaps supplies the field map and the entity key,
 * and GetStrBillInfos supplies the matching bill rows. Each detail row is then matched by entry id
 * or by bill id and filled in place. Detail rows that match nothing are left unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using IxbeNo.MFG.App;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.PLN.App.Core
{
    // LoadCustProperty's path for source forms with string primary keys: the same mapping as its long-id path,
    // with the bills read by GetStrBillInfos (ids kept as text).
    public partial class SupplyDemandStateRptService
    {
        private void FillStrBillInfos(Context ctx, FormMetadata srcForm, Field interIdSrcField, Field entryIdSrcField,
            IGrouping<string, KeyValuePair<string, string>> fg, IGrouping<string, DynamicObject> formDetails)
        {
            // fg.Key is the source form id. Its metadata supplies the entity key, the field map
            // and the primary key name.
            var formMeta = AppServiceContext.MetadataService.Load(ctx, fg.Key, true) as FormMetadata;
            string entityKey = string.Empty;
            // entityKey is set through ref. When it stays empty, every detail row is matched on
            // the bill id alone.
            List<KeyValuePair<string, string>> custBillFieldKeys = GetBillExtFieldMaps(ctx, formMeta, fg, ref entityKey);
            if (ListUtils.IsEmpty(custBillFieldKeys))
            {
                return;
            }
            // The primary key goes last: GetStrBillInfos keys the header rows by billFieldKeys.Last().
            var billPkFields = custBillFieldKeys.Select(s => s.Key).ToList();
            billPkFields.Add(formMeta.BusinessInfo.GetForm().PkFieldName);
            var detailEntrys = formDetails.ToList();
            var srcBillProp = new Tuple<string, string, string, string>(fg.Key, entityKey, interIdSrcField.PropertyName, entryIdSrcField.PropertyName);
            var billDetails = GetStrBillInfos(ctx, srcBillProp, billPkFields, detailEntrys);
            if (ListUtils.IsEmpty(billDetails.Item1) && ListUtils.IsEmpty(billDetails.Item2))
            {
                return;
            }
            // TryGetValue sets billObj to null on a miss, so a value from the previous detail row
            // never carries over.
            DynamicObject billObj = null;
            foreach (var dtl in detailEntrys)
            {
                // A null id becomes an empty string, and both ids are trimmed before the lookup.
                var interID = (dtl.GetDynamicValue<string>(interIdSrcField.PropertyName, null) ?? string.Empty).Trim();
                var entryID = (dtl.GetDynamicValue<string>(entryIdSrcField.PropertyName, null) ?? string.Empty).Trim();
                // As GetStrBillInfos split the ids: a row with an entry id other than "0" was looked up by entry.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(entityKey) && entryID.Length > 0 && entryID != "0")
                {
                    billDetails.Item2.TryGetValue(entryID, out billObj);
                }
                else
                {
                    billDetails.Item1.TryGetValue(interID, out billObj);
                }
                // With no matching bill row, this detail row keeps its current values.
                if (ObjectUtils.IsNullOrEmpty(billObj))
                {
                    continue;
                }
                foreach (var cfld in custBillFieldKeys)
                {
                    var targetField = srcForm.BusinessInfo.GetField(cfld.Value);
                    var fldKey = cfld.Key;
                    if (fldKey.Contains(" AS "))
                    {
                        // A mapped key such as "T.FNAME AS FCUSTNAME" becomes "T.FNAME$FCUSTNAME"
                        // and keeps "FCUSTNAME", the column name under which the bill row holds
                        // the value.
                        fldKey = fldKey.Replace(" AS ", "$").Split('$')[1].Trim();
                    }
                    // A mapping is skipped when the target form has no such field or the bill row
                    // lacks the column.
                    if (ObjectUtils.IsNullOrEmpty(targetField) || !billObj.DynamicObjectType.Properties.ContainsKey(fldKey))
                    {
                        continue;
                    }
                    if (targetField is BaseDataField || targetField is RelatedFlexGroupField)
                    {
                        // Base data and related flex fields take the bill value as their id
                        // property.
                        dtl[targetField.PropertyName + "_Id"] = billObj[fldKey];
                        // Lot fields also copy a text column, whose name is the full mapped key
                        // plus "_Text", not the alias.
                        if (targetField is LotField && billObj.DynamicObjectType.Properties.ContainsKey(cfld.Key + "_Text"))
                        {
                            dtl[targetField.PropertyName + "_Text"] = billObj[cfld.Key + "_Text"];
                        }
                    }
                    else
                    {
                        // Every other field type takes the bill value directly under its own
                        // property name.
                        dtl[targetField.PropertyName] = billObj[fldKey];
                    }
                }
            }
        }
    }
}
