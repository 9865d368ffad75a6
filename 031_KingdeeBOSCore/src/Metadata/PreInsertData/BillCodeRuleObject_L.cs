/*
 * Reads one locale's text for a bill code rule. BillCodeRuleObject_L takes the rule's Name for its
 * LocaleId, plus the PkId and Description from the matching MultiLanguageText row.
 * BillCodeRuleObjects_L collects these per-locale objects. LocaleId must be set before SetValue
 * runs, because every lookup uses it.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;
namespace Kingdee.BOS.Core.Metadata.PreInsertData
{
    /// <summary>
    /// 单据编码规则（多语言）
    /// </summary>
    [Serializable]
    public class BillCodeRuleObject_L : AbstractPreInsertData_L
    {
        public BillCodeRuleObject_L() { }

        /// <summary>
        /// 规则标识
        /// </summary>
        [SimpleProperty]
        public string RuleID { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute("")]
        [SimpleProperty]
        public string Description { get; set; }

        /// <summary>
        /// 映射父类Name属性
        /// </summary>
        public override void SetValue(DynamicObject dynamicObject)
        {
            base.SetValue(dynamicObject);
            // The cast throws if "Name" is not a LocaleValue; the indexer then picks the text
            // stored for this LocaleId.
            this.Name = ((LocaleValue)dynamicObject["Name"])[this.LocaleId];
            LocalDynamicObjectCollection localDynamicObjcectCollection = dynamicObject["MultiLanguageText"] as LocalDynamicObjectCollection;
            if (localDynamicObjcectCollection != null)
            {
                // If this returns null, Id, PkId, Description and RuleID all keep their earlier
                // values.
                DynamicObject currentRow = localDynamicObjcectCollection.GetOrCreateItemByLocaleId(this.LocaleId);
                if (currentRow != null)
                {
                    // Id and PkId both take the row's PkId, and a null PkId gives an empty string
                    // for both.
                    this.Id = this.PkId = currentRow["PkId"] == null ? string.Empty : currentRow["PkId"].ToString();
                    this.Description = currentRow["Description"] == null ? string.Empty : currentRow["Description"].ToString();

                    // RuleID is set only when the row has a PkId. For a row without one, RuleID
                    // keeps its old value, which is null on a new object.
                    if (!string.IsNullOrEmpty(this.Id))
                    {
                        this.RuleID = dynamicObject["Id"].ToString();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 单据编码的所有多语言对象列表
    /// </summary>
    [Serializable]
    public class BillCodeRuleObjects_L : AbstractPreInsertData_L
    {
        public BillCodeRuleObjects_L()
        {
            this.Items = new List<BillCodeRuleObject_L>();
        }

        [CollectionProperty]
        public List<BillCodeRuleObject_L> Items { get; set; }

        /// <summary>
        /// Appends without a duplicate check.
        /// </summary>
        public void Add(BillCodeRuleObject_L obj)
        {
            this.Items.Add(obj);
        }
    }
}
