/*
 * Checks that each bill's bill type meets the bill type conditions in a conversion rule's filter
 * policy. Validate reads the JSON rows of the first filter policy. SetJsonSetting turns the bill
 * type rows into an expression string, and RemoveKuoHao clears the brackets left empty.
 * GetErrorMessage builds a readable form of the expression that shows bill type names. Each
 * entity's head data is then evaluated against the expression through a model proxy. BillTypeKey
 * and CurRule must be set first; if either is missing, or the rule has no filter setting, nothing
 * is checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Core.PlugInProxy;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.App.ServiceValidator
{
    public class BillTypeValidator : AbstractMfgServiceValidator
    {
        /// <summary>
        /// Key of the bill type field in the business info; the field's rows in the filter JSON are
        /// matched to this key without regard to case.
        /// </summary>
        public string BillTypeKey { get; set; }

        /// <summary>
        /// Conversion rule whose first ConvertFilterPolicyElement supplies the JSON filter rows.
        /// </summary>
        public ConvertRuleElement CurRule { get; set; }


        /// <summary>
        /// Walks every row and keeps the Left and Right bracket text of all rows, but adds field,
        /// operator and quoted value only for rows on the bill type field. Example: a row "("
        /// FBillType Equalto A with logic OR, then an FDate row, then FBillType Unequalto B with
        /// ")" give "(FBillType='A' OR FBillType&lt;&gt;'B')".
        /// </summary>
        protected string SetJsonSetting(BillTypeField billTypeField, string compareId, string jsonString)
        {
            StringBuilder builder = new StringBuilder();
            JSONArray jsonData = new JSONArray(jsonString);
            FilterMetaData metaData = AppServiceContext.GetService<Kingdee.BOS.Contracts.ICommonFilterService>().GetFilterMetaData(Context, "");
            for (int i = 0; i < jsonData.Count; i++)
            {
                Dictionary<string, Object> dct = (Dictionary<string, object>)jsonData[i];
                string fieldName = ObjectUtils.Object2String(dct["FieldName"]);
                builder.Append(ObjectUtils.Object2String(dct["Left"]));
                if (StringUtils.EqualsIgnoreCase(billTypeField.Key, fieldName))
                {
                    // The operator is taken from the compare type whose group id equals compareId
                    // and whose Id matches the row's Compare value, ignoring case.
                    string compare = metaData.CompareTypes.FirstOrDefault(o => o.GroupID == Convert.ToInt32(compareId) && StringUtils.EqualsIgnoreCase(o.Id, ObjectUtils.Object2String(dct["Compare"]))).Operate;
                    builder.Append(fieldName);
                    // Any operator other than the two status comparisons maps to null, which
                    // Append adds as nothing.
                    builder.Append(GetOperateChar(compare));
                    builder.Append(string.Format("'{0}'", ObjectUtils.Object2String(dct["Value"])));
                }
                builder.Append(ObjectUtils.Object2String(dct["Right"]));
                // The logic word is appended only after bill type rows and never after the last
                // bill type row, so a trailing and/or is not emitted.
                if (StringUtils.EqualsIgnoreCase(billTypeField.Key, fieldName) && HasLaterField(jsonData, i, billTypeField.Key))
                {
                    builder.Append(string.Format(" {0} ", ObjectUtils.Object2String(dct["Logic"])));
                }
            }
            return RemoveKuoHao(builder.ToString());
        }

        /// <summary>
        /// Tells whether any row after index is on the same field, comparing names without regard
        /// to case.
        /// </summary>
        private bool HasLaterField(JSONArray jsonData, int index, string key)
        {
            for (int j = index + 1; j < jsonData.Count; j++)
            {
                Dictionary<string, object> row = (Dictionary<string, object>)jsonData[j];
                if (StringUtils.EqualsIgnoreCase(key, ObjectUtils.Object2String(row["FieldName"]))) return true;
            }
            return false;
        }

        /// <summary>
        /// Removes "()" repeatedly until the length stops changing, so nested empty brackets also
        /// collapse: "(())" becomes "()" and then "".
        /// </summary>
        private string RemoveKuoHao(string scrip)
        {
            string curScrip = scrip;
            do
            {
                curScrip = scrip;
                scrip = scrip.Replace("()", "");
            } while (scrip.Length != curScrip.Length);
            return scrip;

        }

        /// <summary>
        /// Maps a filter operator name to its expression symbol; only the two status comparisons
        /// are recognized.
        /// </summary>
        private string GetOperateChar(string operate)
        {
            if (operate == "StatusEqualto")
            {
                return "=";
            }
            else if (operate == "StatusUnequalto")
            {
                return "<>";
            }
            return null;
        }

        /// <summary>
        /// Splits on '=' and keeps the pieces that start with a quote, which are the values right
        /// after an '=' sign. Each value's text up to its closing quote is looked up among the
        /// field's bill type info by Id, ignoring case, and replaced with the name in the user's
        /// locale. Values with no match stay as they are. Finally the field key is replaced by the
        /// field's display name.
        /// </summary>
        private string GetErrorMessage(BillTypeField billTypeField, string validateStr)
        {
            string[] bizObjStrList = validateStr.Split('=');
            IEnumerable<string> strList = bizObjStrList.Where(w => w.StartsWith("'")).ToList();
            Dictionary<string, IGrouping<string, DynamicObject>> billTypeObjList =
                billTypeField.BillTypeInfo.GroupBy(g => g.GetDynamicValue("Id", (string)null))
                 .ToDictionary(d => d.Key.ToUpper());
            foreach (string str in strList)
            {
                string curStr = StringUtils.ReplaceFirst(str, "'", "");
                string strCode = curStr.Substring(0, curStr.IndexOf("'"));
                IGrouping<string, DynamicObject> dynamicObjects;
                if (!billTypeObjList.TryGetValue(strCode.ToUpper(), out dynamicObjects)) continue;
                if (ListUtils.IsEmpty(dynamicObjects.ToList())) continue;
                string name = dynamicObjects.ToList().FirstOrDefault().GetDynamicObjectItemValue("Name", (LocaleValue)null).GetString(Context.UserLocale.LCID);
                validateStr = validateStr.Replace("'" + strCode + "'", name);
            }
            return validateStr.Replace(billTypeField.Key, (string)billTypeField.Name);
        }

        /// <summary>
        /// The compare group is the field's ConditionType from the form's loaded layout, and it
        /// decides which compare types SetJsonSetting accepts.
        /// </summary>
        private string GetGroupCompareId(Context ctx, ValidateContext validateContext, BillTypeField billTypeField)
        {
            FormMetadata orgFormMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, validateContext.BusinessInfo.GetForm().Id, true);
            LayoutInfo layOut = orgFormMeta.GetLayoutInfo();
            FieldAppearance fieldAppearance = layOut.GetFieldAppearance(billTypeField.Key);
            return fieldAppearance.Field.ConditionType;
        }
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            // Checked before base.Validate, so no base setup happens when there is nothing to
            // validate.
            if (string.IsNullOrWhiteSpace(this.BillTypeKey) || CurRule == null) return;
            base.Validate(dataEntities, validateContext, ctx);
            BillTypeField billTypeField = validateContext.BusinessInfo.GetField(this.BillTypeKey) as BillTypeField;
            ConvertFilterPolicyElement policy = CurRule.Policies.OfType<ConvertFilterPolicyElement>().FirstOrDefault();
            if (policy == null || string.IsNullOrEmpty(policy.JsonSetting)) return;
            string compareId = GetGroupCompareId(ctx, validateContext, billTypeField);
            string validateStr = SetJsonSetting(billTypeField, compareId, policy.JsonSetting);
            // A blank string means the filter had no bill type rows, so no condition applies.
            if (string.IsNullOrWhiteSpace(validateStr)) return;
            // One proxy serves every entity; its DataObject is swapped to each bill's head data
            // before evaluation.
            DynamicFormModelProxy _modelProxy = DynamicFormModelHelper.CreateModelProxy(ctx, validateContext.BusinessInfo, null);
            string msg = GetErrorMessage(billTypeField, validateStr);
            foreach (var entity in curDataEntities)
            {
                ((AbstractDynamicFormModel)_modelProxy).DataObject = DynamicFormModelHelper.GetHeadDataObject(entity.DataEntity);
                // Evaluates the expression for the entity under EntityKey; a false result adds an
                // error that names the bill number and the readable condition.
                bool valid = ConditionParser.VerifyExpression(_modelProxy, entity.DataEntity, this.EntityKey, validateStr, validateContext.FunctionLib);
                if (!valid)
                {
                    IxbeNo.Core.MFG.EntityHelper.SysBclExtend.AddError(vContext, entity.DataEntity, entity.DataEntityIndex,
                      string.Format(ResManager.LoadKDString("{0}{1}的单据类型应该满足 {2}，{3}{4}不成功！", "015064000002262", SubSystemType.PLN, new object[0]), BillName, entity.BillNo, msg, BillName, OperationName), "", "");
                }
            }
        }
    }
}
