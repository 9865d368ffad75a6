/*
 * Helpers that read the business-field message variables of a message template and shape them for
 * bill data. They split variables into header and entry-row sets, and collect the distinct entry
 * entities or entity keys the variables touch. They also load each entry entity's row collection
 * from a BillDynamicObjectValueReader and turn Group and Summary variables into a GroupSummary.
 * GetMessageVariableKey is the shared naming rule, so the keys GetGroupSummary passes on follow
 * the same entity-prefixed "entity.field" form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.FieldFormatter;
using Kingdee.BOS.App.MessageCenter.Arithmetic;
using Kingdee.BOS.MessageCenter.Model.Summary;
using Kingdee.BOS.App.MessageCenter.Arithmetic.Group;
using Kingdee.BOS.App.MessageCenter.Arithmetic.Summary;


namespace Kingdee.BOS.App.MessageCenter.Message
{
    /// <summary>
    /// 动态表单使用的变量辅助类
    /// </summary>
    public static class BusinessTableUtils
    {


        /// <summary>
        /// 获取变量信息
        /// </summary>
        /// <param name="messageVariables"></param>
        /// <returns></returns>
        public static BusinessTableMessageVariable GetTableMessageVariableValueCollection(MessageVariableCollection messageVariables)
        {
            // Variables that are not BusinessFieldMessageVariable, or whose Field is null, go into
            // neither collection and are left out of the result.
            MessageVariableCollection headMessageVariables = new MessageVariableCollection();
            MessageVariableCollection bodyMessageVariables = new MessageVariableCollection();
            foreach (MessageVariable messageVariable in messageVariables)
            {
                BusinessFieldMessageVariable businessFieldMessageVariable = messageVariable as BusinessFieldMessageVariable;
                if (businessFieldMessageVariable != null)
                {
                    var fieldKey = businessFieldMessageVariable.Key;
                    var field = businessFieldMessageVariable.Field;
                    if (field != null)
                    {
                        // Fields on an EntryEntity or SubEntryEntity become row variables, and any
                        // other entity, the bill header included, counts as head. Each collection
                        // keeps the input order.
                        if (field.Entity is EntryEntity || field.Entity is SubEntryEntity)
                        {
                            bodyMessageVariables.Add(messageVariable);
                            continue;
                        }
                        headMessageVariables.Add(messageVariable);
                    }
                }
            }
            return new BusinessTableMessageVariable()
            {
                HeadMessageVariables = headMessageVariables,
                RowMessageVariables = bodyMessageVariables,
            };
        }
        /// <summary>
        /// 获取分录实体
        /// </summary>
        /// <param name="messageVariables"></param>
        /// <returns></returns>
        public static List<EntryEntity> GetEntryEntitys(MessageVariableCollection messageVariables)
        {
            // Only fields whose entity is an EntryEntity are collected, so header fields are
            // skipped. Duplicates are removed with List.Contains, and the result keeps first-seen
            // order.
            List<EntryEntity> entrys = new List<EntryEntity>();
            foreach (MessageVariable messageVariable in messageVariables)
            {
                BusinessFieldMessageVariable businessFieldMessageVariable = messageVariable as BusinessFieldMessageVariable;
                if (businessFieldMessageVariable != null)
                {
                    var field = businessFieldMessageVariable.Field;
                    if (field != null)
                    {
                        var entryEntity = field.Entity as EntryEntity;
                        if (entryEntity != null && !entrys.Contains(entryEntity))
                        {
                            entrys.Add(entryEntity);
                        }
                    }
                }
            }
            return entrys;
        }
        /// <summary>
        /// 获取单据字段实体标识
        /// </summary>
        public static List<string> GetEntityKeys(MessageVariableCollection messageVariables)
        {
            // Unlike GetEntryEntitys, every kind of entity is collected here, header included.
            // Entities are deduplicated by Key with case-sensitive string comparison, in
            // first-seen order.
            List<string> entityKeys = new List<string>();
            foreach (MessageVariable messageVariable in messageVariables)
            {
                BusinessFieldMessageVariable businessFieldMessageVariable = messageVariable as BusinessFieldMessageVariable;
                if (businessFieldMessageVariable != null)
                {
                    var field = businessFieldMessageVariable.Field;
                    if (field != null)
                    {
                        var entity = field.Entity;
                        if (entity != null && !entityKeys.Contains(entity.Key))
                        {
                            entityKeys.Add(entity.Key);
                        }
                    }
                }
            }
            return entityKeys;
        }

        /// <summary>
        /// 获取分录和数据集的字典 data
        /// </summary>
        /// <param name="objectValueReader"></param>
        /// <param name="entryEntitys"></param>
        /// <returns></returns>
        public static Dictionary<EntryEntity, DynamicObjectCollection> GetEntryDynamicObjectCollections(BillDynamicObjectValueReader objectValueReader, List<EntryEntity> entryEntitys)
        {
            // An entity for which the reader returns null is left out, so callers must not assume
            // every input entity has a key. Dictionary.Add throws on a repeated entity, which the
            // deduplicated output of GetEntryEntitys avoids.
            Dictionary<EntryEntity, DynamicObjectCollection> entityDynamicObjectCollections = new Dictionary<EntryEntity, DynamicObjectCollection>();

            foreach (EntryEntity entryEntity in entryEntitys)
            {
                DynamicObjectCollection dynamicObjectCollection = objectValueReader.GetEntityDataObject(entryEntity);
                if (dynamicObjectCollection != null)
                {
                    entityDynamicObjectCollections.Add(entryEntity, dynamicObjectCollection);
                }
            }
            return entityDynamicObjectCollections;
        }

        /// <summary>
        /// 获取变量的key
        /// </summary>
        /// <param name="messageVariable"></param>
        /// <returns></returns>
        public static string GetMessageVariableKey(this MessageVariable messageVariable)
        {
            // Business-info variables are checked before business-field ones. For both, a
            // non-empty EntityKey is the prefix, and otherwise the variable's Key is: EntityKey
            // "FEntity" with FieldKey "FQty" gives "FEntity.FQty", while an empty EntityKey with
            // Key "FBill" gives "FBill.FQty". Any other variable type returns its Key unchanged.
            BusinessInfoMessageVariable businessInfoMessageVariable = messageVariable as BusinessInfoMessageVariable;
            if (businessInfoMessageVariable != null)
            {
                if (!string.IsNullOrEmpty(businessInfoMessageVariable.EntityKey))
                {
                    return string.Format("{0}.{1}", businessInfoMessageVariable.EntityKey, messageVariable.FieldKey);
                }
                return string.Format("{0}.{1}", businessInfoMessageVariable.Key, messageVariable.FieldKey);
            }
            BusinessFieldMessageVariable businessFieldMessageVariable = messageVariable as BusinessFieldMessageVariable;
            if (businessFieldMessageVariable != null)
            {
                if (!string.IsNullOrEmpty(businessFieldMessageVariable.EntityKey))
                {
                    return string.Format("{0}.{1}", businessFieldMessageVariable.EntityKey, messageVariable.FieldKey);
                }
                return string.Format("{0}.{1}", businessFieldMessageVariable.Key, messageVariable.FieldKey);
            }
            return messageVariable.Key;
        }
        /// <summary>
        /// 获取主键Id的值
        /// </summary>
        /// <param name="dyObject"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static string GetPrimaryValue(DynamicObject dyObject, Entity entity)
        {
            // Returns an empty string for a null object or for one without an "Id" property, and
            // otherwise the string form of that property.
            if (dyObject == null)
            {
                return string.Empty;
            }
            if (dyObject.Contains("Id"))
            {
                return dyObject["Id"].ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Collects Group variable keys, deduplicated in first-seen order, and Summary variable
        /// keys with their SummaryCategory, which are not deduplicated; other categories are
        /// ignored. Returns null when both lists are empty. Otherwise it returns a GroupSummary
        /// whose grouping or summary part is null when its own list is empty. For example, two
        /// Group variables both keyed "E.FDept" plus one Summary variable give one group key and
        /// one summary field.
        /// </summary>
        public static GroupSummary GetGroupSummary(MessageVariableCollection messageVariables)
        {
            #region 汇总分组
            List<string> groupKeys = new List<string>();
            List<SummaryField> summaryFields = new List<SummaryField>();
            foreach (MessageVariable messageVariable in messageVariables)
            {
                string messageVariableKey = GetMessageVariableKey(messageVariable);
                if (messageVariable.Category == MessageVariableCategory.Group)
                {
                    if (!groupKeys.Contains(messageVariableKey))
                    {
                        groupKeys.Add(messageVariableKey);
                    }
                }
                else if (messageVariable.Category == MessageVariableCategory.Summary)
                {
                    SummaryField summaryField = new SummaryField()
                    {
                        FieldKey = messageVariableKey,
                        SummaryCategory = (messageVariable as BusinessFieldMessageVariable).SummaryCategory
                    };
                    summaryFields.Add(summaryField);
                }
            }
            if (ListUtils.IsEmpty(groupKeys) && ListUtils.IsEmpty(summaryFields))
            {
                return null;
            }
            GroupingArithmetic groupingArithmetic = null;
            if (!ListUtils.IsEmpty(groupKeys))
            {
                 groupingArithmetic = new GroupingArithmetic(groupKeys);
            }
             SummaryArithmetic summaryArithmetic = null;
            if (!ListUtils.IsEmpty(summaryFields))
            {
                summaryArithmetic = new SummaryArithmetic(summaryFields);
            }

            return new GroupSummary(groupingArithmetic, summaryArithmetic);
            #endregion

        }
    }
}
