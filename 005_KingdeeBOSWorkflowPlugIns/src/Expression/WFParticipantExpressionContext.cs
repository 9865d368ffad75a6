/*
 * Resolves variable names in workflow participant expressions to values. TryGetValue is the entry
 * point: names starting with "WF" are answered from the nested "WF" entry of the variable
 * dictionary, and other names get ".Id" appended. Those names are then looked up on the bill,
 * falling back to the variable dictionary. Bill lookups either go through CalcExprParser or, for
 * three-part names, load the referenced base data record to read a further base data field.
 * Multi-value results are flattened into comma-joined id strings, and most empty results become
 * "0".
 */
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.Expression
{
    public class WFParticipantExpressionContext : BOSExpressionContext
    {
        /// <summary>
        /// Workflow variables; the "WF" entry is expected to be a nested dictionary of values and
        /// Func&lt;int, string&gt; callbacks that GetWfWrapperField reads.
        /// </summary>
        private Dictionary<string, object> _variableDictionary;
        private Kingdee.BOS.Core.Metadata.BusinessInfo _businessInfo;
        /// <summary>
        /// Bill row whose ActiveObject is the data source for all bill lookups.
        /// </summary>
        private Kingdee.BOS.Core.DependencyRules.BOSDynamicRow _bosBill;
        private Kingdee.BOS.Context _ctx;
        public WFParticipantExpressionContext(Dictionary<string, object> variableDictionary, Kingdee.BOS.Core.Metadata.BusinessInfo businessInfo, Kingdee.BOS.Core.DependencyRules.BOSDynamicRow bosBill, Kingdee.BOS.Context ctx)
            : base(ctx)
        {
            this._variableDictionary = variableDictionary;
            this._businessInfo = businessInfo;
            this._bosBill = bosBill;
            this._ctx = ctx;
        }

        public override bool TryGetValue(string key, out object value)
        {
            // WF开头的变量名需要特殊处理
            if (key.StartsWith("WF"))
            {
                // Any WF-prefixed name reports success even when GetWfWrapperField yields 0 for an
                // unmatched function.
                value = GetWfWrapperField(key);
                return true;
            }

            // The suffix is added before both the bill lookup and the variable dictionary lookup,
            // so dictionary keys must also carry ".Id"; e.g. "FSupplier" is looked up as
            // "FSupplier.Id".
            key = key + ".Id";
            if (TryGetBillValue(key, out value))
            {
                return true;
            }

            // 取变量字典中的值
            if (_variableDictionary != null && _variableDictionary.TryGetValue(key, out value))
            {
                return true;
            }

            value = null;
            return false;
        }

        protected virtual bool TryGetBillValue(string key, out object value)
        {
            // After the ".Id" suffix a plain field name splits into two parts and a field.property
            // name into three, which selects the branch below.
            string[] items = key.Split('.');
            if (items.Length == 2)
            {
                return DoTryGetBillValue(key, out value);
            }
            else
            {
                // 子单据体字段.基础资料下面的某属性
                try
                {
                    // A name whose first part is an entry base property field is handled by
                    // DoTryGetBillValue whatever its length; lookup errors are swallowed so the
                    // three-part path can still run.
                    Kingdee.BOS.Core.Metadata.FieldElement.Field field = _businessInfo.GetField(items[0]);
                    if (field is BasePropertyField && field.Entity is EntryEntity)
                    {
                        return DoTryGetBillValue(key, out value);
                    }
                }
                catch
                {
                    ;
                }
                // For "FSupplier.FGroup.Id" this reads FGroup from the supplier record via
                // GetBasePropertyObject; a missing value becomes "0" and still counts as found.
                if (items.Length == 3)
                {
                    string strObj = GetBasePropertyObject(items);
                    if (string.IsNullOrWhiteSpace(strObj))
                    {
                        value = "0";
                    }
                    else
                    {
                        value = strObj;
                    }
                    return true;
                }
                value = null;
                return false;
            }
        }

        /// <summary>
        /// Returns false only when an exception is thrown; otherwise it always reports success,
        /// with nulls mapped to "0" or "".
        /// </summary>
        protected virtual bool DoTryGetBillValue(string key, out object value)
        {
            try
            {
                string[] items = key.Split('.');
                Kingdee.BOS.Core.Metadata.FieldElement.Field field = _businessInfo.GetField(items[0]);
                // 单据体中属性字段
                if (field is BasePropertyField && field.Entity is EntryEntity)
                {
                    Kingdee.BOS.Core.Metadata.FieldElement.BasePropertyField bp = field as BasePropertyField;

                    // Entry-level property fields are read directly: each entry row's control
                    // field object, then its source property object, whose first property value
                    // (r[0]) is collected. Rows lacking either object are skipped.
                    DynamicObjectCollection entryObjs = _bosBill.ActiveObject[((Field)bp).ControlField.Entity.EntryName] as DynamicObjectCollection;
                    object[] control = entryObjs.Select(dyo => dyo[((Field)bp).ControlField.PropertyName] as DynamicObject).Where(r => r != null).Select(r => r[bp.SourceField.PropertyName] as DynamicObject).Where(r => r != null).Select(r => r[0]).ToArray();
                    string val = String.Join(",", control);
                    value = val;
                    return true;
                }

                string propertyName = key;

                // Multi-select base data, non-header fields and properties backed by multi-select
                // data are evaluated by field key alone, because their value is a collection
                // rather than a single object with an Id.
                if (field != null && 
                    ((field is MulBaseDataField) || field.Entity.EntityType != EntityType.HEAD 
                    || (field is BasePropertyField && ((BasePropertyField)field).SourceField is MulBaseDataField)))
                {
                    propertyName = items[0];
                }
                else
                {
                    propertyName = key;
                }
                // The field's entity key tells the parser which entity to evaluate in; an unknown
                // field passes an empty key.
                object obj = CalcExprParser.GetExpressionValue(_bosBill, _businessInfo, field != null ? field.EntityKey : string.Empty, _ctx, propertyName);

                if (obj == null)
                {
                    value = "0";                 
                }
                else if (obj is LazyCollection<object, object>)
                {
                    LazyCollection<object, object> dr = obj as LazyCollection<object, object>;
                    List<string> tmpVal = new List<string>();
                    // 多选基础资料字段作为条件时，表达式取的值
                    if ((field is MulBaseDataField) && field.Entity.EntityType != EntityType.HEAD)
                    {
                        foreach (LazyCollection<object, object> per_dr in dr)
                        {
                            if (per_dr == null)
                            {
                                continue;
                            }
                            foreach (DynamicObject per in per_dr)
                            {
                                if (per == null)
                                {
                                    continue;
                                }
                                tmpVal.Add(Convert.ToString(per[0]));
                            }
                        }
                    }
                    else
                    {
                        foreach (DynamicObject per in dr)
                        {
                            if (per == null)
                            {
                                continue;
                            }
                            tmpVal.Add(Convert.ToString(per[0]));
                        }
                    }
                    value = string.Join(",", tmpVal);
                }
                else if ((field is BasePropertyField) && ((BasePropertyField)field).SourceField is MulBaseDataField)
                {
                    // Property fields over multi-select data return rows whose source property
                    // object holds the id at index 0; a non-collection result becomes an empty
                    // string rather than "0".
                    var drs = obj as DynamicObjectCollection;
                    if (drs == null)
                    {
                        value = "";
                    }
                    else
                    {
                        var array = drs.Select(dyo => dyo[((BasePropertyField)field).SourceField.PropertyName] as DynamicObject).Where(r => r != null && r[0] != null).Select(r => r[0].ToString());
                        value = string.Join(",", array);
                    }
                }
                else
                {
                    value = obj;
                }

                return true;
            }
            catch (Exception)
            {
                value = null;
                return false;
            }
        }

        protected virtual object GetWfWrapperField(string key)
        {
            // Skips "WF" and the following separator character; e.g.
            // "WF.GetApprovalActionExecutor(3)" becomes "GetApprovalActionExecutor(3)" with
            // parentheses at 25 and 27.
            key = key.Substring("WF".Length + 1);
            int i = key.IndexOf("(");
            int j = key.IndexOf(")");

            // Returns 0 when the "WF" entry is not a string-keyed dictionary.
            var wfDic = _variableDictionary["WF"] as IDictionary<string, object>;
            if (wfDic == null)
            {
                return 0;
            }

            if (i != -1 && j != -1)
            {
                string rufunName = key.Substring(0, i);
                // Text between the first "(" and first ")" is split on commas; only the first
                // argument is used.
                string condition = key.Substring(i + 1, j - i - 1);
                string[] conditions = condition.Split(',');
                switch (rufunName)
                {
                    case "GetApprovalActionExecutorPost":
                    case "GetApprovalActionExecutor":
                    case "GetApprovalActionExecutors":
                        // The three executor functions share one call shape: the first argument
                        // parsed as int, e.g. "3" calls fun(3); a blank argument returns 0 and
                        // other function names fall through to 0.
                        var fun = wfDic[rufunName] as Func<int, string>;
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(conditions[0]))
                        {
                            return fun(int.Parse(conditions[0]));
                        }
                        return 0;
                }
            }
            else
            {
                // Without parentheses the remaining key names a plain value in the WF dictionary.
                return wfDic[key];
            }

            return 0;
        }

        /// <summary>
        /// keys[0] names a base data field on the bill and keys[1] a base data field on the
        /// referenced form; returns that field's id or comma-joined ids, or null when any step
        /// finds nothing.
        /// </summary>
        internal string GetBasePropertyObject(string[] keys)
        {
            if (_bosBill == null)
            {
                return null;
            }
            if (keys == null || keys.Length < 2)
            {
                return null;
            }
            BaseDataField field = _businessInfo.GetField(keys[0]) as BaseDataField;
            if (field == null)
            {
                return null;
            }
            DynamicObject billObj;
            // 单据体单据处理
            if (field.Entity is SubHeadEntity)
            {
                var objs = (DynamicObjectCollection)field.Entity.DynamicProperty.GetValue(_bosBill.ActiveObject);
                if (objs == null || objs.Count == 0)
                {
                    return null;
                }
                billObj = field.DynamicProperty.GetValue(objs[0]) as DynamicObject;
            }
            else
            {
                billObj = field.DynamicProperty.GetValue(_bosBill.ActiveObject) as DynamicObject;
            }
            if (billObj == null)
            {
                return null;
            }


            var viewService = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.IMetaDataService>(_ctx);
            // The referenced form's metadata is loaded to resolve keys[1] against its own fields.
            var lookupFormMeta = (FormMetadata)viewService.Load(_ctx, field.LookUpObject.FormId, true);

            BaseDataField lookupField = lookupFormMeta.BusinessInfo.GetField(keys[1]) as BaseDataField;
            if (lookupField == null)
            {
                return null;
            }

            object fieldValue;
            // The bill's base data object may hold only some properties; when keys[1] is absent,
            // the full record is loaded by Id.
            if (billObj.DynamicObjectType.Properties.Contains(lookupField.PropertyName))
            {
                fieldValue = billObj[lookupField.PropertyName];
            }
            else
            {
                var id = billObj["Id"];
                // 读基础资料
                var lookupViewService = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.IViewService>(_ctx);
                var dynamicObject = lookupViewService.LoadSingle(_ctx, id, lookupFormMeta.BusinessInfo.GetDynamicObjectType());
                if (dynamicObject == null)
                {
                    // A referenced id with no matching record is an error, not a null result.
                    throw new KDException("wf", string.Format(ResManager.LoadKDString("内码为{0}的{1}不存在", "002529030017068", SubSystemType.BASE), id, field.Name));
                }
                if (lookupField.Entity is SubHeadEntity)
                {
                    var entryRows = (DynamicObjectCollection)lookupField.Entity.DynamicProperty.GetValue(dynamicObject);
                    if (entryRows == null || entryRows.Count == 0)
                    {
                        return null;
                    }
                    fieldValue = lookupField.DynamicProperty.GetValue(entryRows[0]);
                }
                else
                {
                    fieldValue = lookupField.DynamicProperty.GetValue(dynamicObject);
                }
            }

            if (fieldValue == null)
            {
                return null;
            }
            if (lookupField is MulBaseDataField)
            {
                var entryRows = (DynamicObjectCollection)fieldValue;
                // Multi-select values are rows whose ids are read from "<PropertyName>_Id"; an
                // empty selection returns null.
                var list = entryRows.Select(t => t[lookupField.PropertyName + "_Id"].ToString()).ToList();
                if (list.Count == 0)
                {
                    return null;
                }
                return string.Join(",", list);
            }
            // Single base data values are objects, and their "Id" is returned as text.
            return ((DynamicObject)fieldValue)["Id"].ToString();
        }
    }
}
