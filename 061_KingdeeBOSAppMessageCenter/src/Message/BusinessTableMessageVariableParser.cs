/*
 * Turns a business document and its message variables into table data for a message: header
 * variables become head values, and entry and sub-entry variables become rows.
 * GetMessageTableVariableValueCollection drives the whole flow. It validates its inputs, fills
 * head values and the document's primary value, then builds a tree of entity nodes and fills it
 * recursively from the document. The rows of the root nodes are cross-joined into the table.
 * Currency digit controls, head values copied to rows, summaries, column names and row keys are
 * added after that, in a fixed order.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.App.MessageCenter.Arithmetic;
using Kingdee.BOS.App.MessageCenter.Arithmetic.Summary;
using Kingdee.BOS.App.MessageCenter.Message.Model;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.JSON;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.MessageCenter.Message
{
    /// <summary>
    /// Uses inherited members that this class does not declare: GetBusinessValue for head values,
    /// GetBusinessEntryValue for row values and BillBusinessInfo for the entity metadata.
    /// </summary>
    public class BusinessTableMessageVariableParser : BusinessMessageVariableParser
    {
        #region 构造
        /// <summary>
        /// Passes the document object and form metadata to the base class and adds no state of its
        /// own.
        /// </summary>
        public BusinessTableMessageVariableParser(DynamicObject dyObject, FormMetadata formMetadata) : base(dyObject, formMetadata)
        {
        }
        #endregion

        /// <summary>
        /// Returns an empty collection rather than null when validation fails. The order of steps
        /// matters: the _CTRL head values from SetControlField exist before SetHeadValueToRows
        /// runs, summaries are computed only once rows and head values are in place, and
        /// InitializeRowKeys runs last, over the finished rows.
        /// </summary>
        public DataTableKeyValueCollection GetMessageTableVariableValueCollection(MessageVariableCollection messageVariables, MessageItemData messageItemData)
        {
            DataTableKeyValueCollection tableDataKeyValueValues = new DataTableKeyValueCollection();
            var isPass = ValidateParameter(messageVariables, messageItemData);
            if (!isPass)
                return tableDataKeyValueValues;

            // Neither cast can give null here, because ValidateParameter has already rejected
            // non-MessageItemDynamicObjectData items and a null Data.
            var messageItemDynamicObjectData = messageItemData as MessageItemDynamicObjectData;
            var tableMessageVariables = MessageVariableHelper.GetTableMessageVariableCollection(messageVariables);
            var dynamicObject = messageItemData.Data as DynamicObject;
            var tableMessageVariable = BusinessTableUtils.GetTableMessageVariableValueCollection(tableMessageVariables);
            SetTableHeadValue(tableDataKeyValueValues, messageItemDynamicObjectData, tableMessageVariable.HeadMessageVariables);
            // The table's primary value is set only when the document object has an "id" property;
            // otherwise it is left unset.
            if (dynamicObject.Contains("id"))
            {
                var primaryValue = dynamicObject["id"];
                tableDataKeyValueValues.PrimaryValue = primaryValue.ToString();
            }
            // With no row variables, no row collection is built and the table carries only head
            // values, control values, summaries and column names.
            if (!tableMessageVariable.RowMessageVariables.IsEmpty())
                SetTableRowValue(tableDataKeyValueValues, dynamicObject, tableMessageVariable.RowMessageVariables);
            SetControlField(tableDataKeyValueValues, tableMessageVariables, dynamicObject);
            tableDataKeyValueValues.SetHeadValueToRows();
            SetSummary(tableDataKeyValueValues, tableMessageVariables);
            SetColumnName(tableDataKeyValueValues, tableMessageVariables);
            tableDataKeyValueValues.InitializeRowKeys();
            return tableDataKeyValueValues;
        }

        /// <summary>
        /// 表头变量值
        /// </summary>
        /// <param name="dataKeyValueCollection"></param>
        /// <param name="messageItemDynamicObjectData"></param>
        /// <param name="headMessageVariables"></param>
        private void SetTableHeadValue(DataTableKeyValueCollection dataKeyValueCollection, MessageItemDynamicObjectData messageItemDynamicObjectData, MessageVariableCollection headMessageVariables)
        {
            // Each head variable yields one head value, keyed by
            // BusinessTableUtils.GetMessageVariableKey and read by the inherited GetBusinessValue
            // from the whole message item.
            foreach (MessageVariable variable in headMessageVariables)
            {
                var fieldVariable = variable as BusinessFieldMessageVariable;
                string key = BusinessTableUtils.GetMessageVariableKey(fieldVariable);
                object value = GetBusinessValue(messageItemDynamicObjectData, fieldVariable);
                dataKeyValueCollection.TryAddHeadValue(key, value);
            }
        }
        /// <summary>
        /// 设置表体变量值
        /// </summary>
        /// <param name="dataKeyValueCollection"></param>
        /// <param name="dynamicObject"></param>
        /// <param name="tableRowMessageVariables"></param>
        private void SetTableRowValue(DataTableKeyValueCollection dataKeyValueCollection, DynamicObject dynamicObject, MessageVariableCollection tableRowMessageVariables)
        {
            // Groups the row variables under the entity nodes they belong to, then fills every
            // root node and its descendants from the document before any rows are joined.
            VariableValueEntityTreeNodeCollection entityTreeNodeCollection = GetEntityTreeNodeCollection(tableRowMessageVariables);
            var entityTreeNodes = entityTreeNodeCollection.GetVariableRootCollection();
            if (entityTreeNodes.IsEmpty())
                return;
            SetTreeNodeMessageVariableValue(entityTreeNodes, dynamicObject);
            // Starts from an empty collection and folds each root's rows into it with
            // DataKeyValueUtils.CrossJoin. A root that produced no rows is skipped, so it takes no
            // part in the join.
            DataKeyValueCollection crossJoin = new DataKeyValueCollection();
            foreach (VariableValueEntityTreeNode node in entityTreeNodes)
            {
                var entityRows = node.GetEntityRowValues();
                if (!entityRows.IsEmpty())
                {
                    crossJoin = DataKeyValueUtils.CrossJoin(crossJoin, entityRows, false);
                }
            }
            if (!crossJoin.IsEmpty())
            {
                dataKeyValueCollection.AddRange(crossJoin);
            }
        }

        /// <summary>
        /// Gives every field variable that has a Field a column title taken from the field's Name.
        /// A null Name gives an empty string; variables that are not field variables, or that have
        /// no field, get no column name.
        /// </summary>
        private void SetColumnName(DataTableKeyValueCollection dataKeyValueCollection, MessageVariableCollection tableMessageVariables)
        {
            foreach (MessageVariable variable in tableMessageVariables)
            {
                var fieldVariable = variable as BusinessFieldMessageVariable;
                if (fieldVariable != null)
                {
                    var field = fieldVariable.Field;
                    if (field != null)
                    {
                        var key = BusinessTableUtils.GetMessageVariableKey(fieldVariable);
                        var name = field.Name != null ? field.Name.ToString() : string.Empty;
                        dataKeyValueCollection.TryAddColumnName(key, name);
                    }
                }
            }
        }

        /// <summary>
        /// Runs after SetHeadValueToRows, so the summary algorithm sees the finished rows. When
        /// GetGroupSummary returns null, no summary values are added.
        /// </summary>
        private void SetSummary(DataTableKeyValueCollection dataKeyValueCollection, MessageVariableCollection tableMessageVariables)
        {
            //取出需要汇总的消息变量
            var groupSummary = BusinessTableUtils.GetGroupSummary(tableMessageVariables);
            if (groupSummary == null)
                return;
            //执行汇总算法
            var groupSummaryResultCollection = groupSummary.ExecuteSummary(dataKeyValueCollection);
            foreach (GroupSummaryResult groupSummaryResult in groupSummaryResultCollection)
            {
                var summaryResultCollection = groupSummaryResult.SummaryResultCollection;
                foreach (ISummary summaryResult in summaryResultCollection)
                {
                    var value = summaryResult.GetValue();
                    var key = summaryResult.SummaryField.FieldKey;
                    //如果设置了合计，表格的数据为金额型的，需要保留小数处理，消息的金额汇总辨识不出表格的格式，所以在这
                    if (value != null && summaryResult.SummaryField.SummaryCategory == SummaryCategory.Sum)
                    {
                        // Only Sum results are rounded. The value goes through its string form, so
                        // a result that does not parse as a decimal is stored unchanged.
                        // Math.Round with two places uses banker's rounding by default, so 12.345
                        // becomes 12.34 while 12.355 becomes 12.36.
                        if (Decimal.TryParse(value.ToString(), out decimal decimalValue))
                        {
                            value = Math.Round(decimalValue, 2);
                        }
                    }
                    dataKeyValueCollection.TryAddSummaryValue(key, value);
                }
            }
        }

        /// <summary>
        /// Fills each node's DataKeyValueCollection with one row per entity object found under
        /// entityParentDyObject, then recurses into child nodes, passing each row as the new
        /// parent. A child node is therefore filled once per parent row and collects the rows of
        /// every parent row. deep only sets the starting depth counter that is handed to
        /// RecursionLimitUtils.
        /// </summary>
        public void SetTreeNodeMessageVariableValue(IEnumerable<VariableValueEntityTreeNode> entityTreeNodes, DynamicObject entityParentDyObject, int deep = 1)
        {
            if (entityTreeNodes.IsEmpty())
                return;
            foreach (var entityTreeNode in entityTreeNodes)
            {
                var entityDyObjectCollection = ObjectValueReader.GetEntityDataObject(entityTreeNode.Entity, entityParentDyObject);
                // An empty entity collection skips only this node; later sibling nodes at this
                // level are still filled.
                if (entityDyObjectCollection.IsEmpty())
                {
                    continue;
                }
                // The parent's primary value is read once per node and becomes the FKValue of
                // every row created under that parent. This is what links a sub-entry row back to
                // its parent entry row.
                string parentPrimaryValue = BusinessTableUtils.GetPrimaryValue(entityParentDyObject, entityTreeNode.ParentEntity);
                foreach (DynamicObject row in entityDyObjectCollection)
                {
                    var dataRowValue = CreateDataRowValue(entityParentDyObject, entityTreeNode.MessageVariableCollection, row);
                    var primaryValue = BusinessTableUtils.GetPrimaryValue(row, entityTreeNode.Entity);
                    dataRowValue.PrimaryValue = primaryValue;
                    dataRowValue.FKValue = parentPrimaryValue;
                    // Adds the row's own primary value under "<EntityKey>_id" (for example
                    // "FEntity_id" for an entity key FEntity), unless a variable already filled
                    // that key.
                    var entityInternalId = String.Format("{0}_{1}", entityTreeNode.EntityKey, "id");
                    if (!dataRowValue.ContainsKey(entityInternalId))
                    {
                        dataRowValue.Add(entityInternalId, primaryValue);
                    }


                    List<VariableValueEntityTreeNode> childs = entityTreeNode.GetVariableChilds();
                    if (!childs.IsEmpty())
                    {
                        // currDepth is a copy passed by ref into RecursionLimitUtils.Run, which
                        // checks it against KDConfiguration.Current.RecursionLevelLimit. The
                        // loop's deep value is left unchanged for the next row.
                        int currDepth = deep;

                        RecursionLimitUtils.Run(ref currDepth, KDConfiguration.Current.RecursionLevelLimit, new Action(() =>
                        {
                            SetTreeNodeMessageVariableValue(childs, row, currDepth);
                        }), "SetTreeNodeMessageVariableValue", null);
                    }


                    // The row is added only after its children are filled, so child rows exist
                    // before the parent row is stored.
                    entityTreeNode.DataKeyValueCollection.Add(dataRowValue);
                }
                // For a child node this runs once for each parent row, so row keys are initialized
                // again each time and FKValue ends up as the parent value from the last call.
                entityTreeNode.DataKeyValueCollection.InitializeRowKeys();
                entityTreeNode.DataKeyValueCollection.FKValue = parentPrimaryValue;
            }
        }

        /// <summary>
        /// 创建一行
        /// </summary>
        /// <param name="entityParentDyObject"></param>
        /// <param name="messageVariableCollection"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private DataRowKeyValue CreateDataRowValue(DynamicObject entityParentDyObject, MessageVariableCollection messageVariableCollection, DynamicObject row)
        {
            // Builds one row with one entry per variable, keyed like the head values. Each value
            // is read by GetBusinessEntryValue from the entity row, with the parent object also
            // passed in.
            var dataRowValue = new DataRowKeyValue();
            foreach (MessageVariable variable in messageVariableCollection)
            {
                var key = BusinessTableUtils.GetMessageVariableKey(variable);
                var fieldVariable = variable as BusinessFieldMessageVariable;
                var value = GetBusinessEntryValue(fieldVariable, row, entityParentDyObject);
                dataRowValue.Set(key, value);
            }
            return dataRowValue;
        }

        /// <summary>
        /// 校验合法性
        /// </summary>
        /// <param name="messageVariables"></param>
        /// <param name="messageItemData"></param>
        /// <returns></returns>
        public bool ValidateParameter(MessageVariableCollection messageVariables, MessageItemData messageItemData)
        {
            // Rejects the input when there are no variables, when the item is not a
            // MessageItemDynamicObjectData, when its Data is not a DynamicObject, or when none of
            // the variables are table variables. GetMessageTableVariableValueCollection returns an
            // empty table on any of these.
            if (messageVariables.IsEmpty())
            {
                return false;
            }
            var messageItemDynamicObjectData = messageItemData as MessageItemDynamicObjectData;
            if (messageItemDynamicObjectData == null)
            {
                return false;
            }
            var dynamicObject = messageItemData.Data as DynamicObject;
            if (dynamicObject == null)
            {
                return false;
            }
            var tableMessageVariables = MessageVariableHelper.GetTableMessageVariableCollection(messageVariables);
            if (tableMessageVariables.IsEmpty())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Entity keys taken from the row variables limit which entities get nodes. Each field
        /// variable is then attached to the node for its field's entity. A variable whose entity
        /// has no node is dropped.
        /// </summary>
        private VariableValueEntityTreeNodeCollection GetEntityTreeNodeCollection(MessageVariableCollection tableRowMessageVariables)
        {
            List<string> entityKeys = BusinessTableUtils.GetEntityKeys(tableRowMessageVariables);
            VariableValueEntityTreeNodeCollection variableValueEntityTreeNodeCollection = GetEntityTreeNodeCollection(BillBusinessInfo, entityKeys);
            foreach (MessageVariable messageVariable in tableRowMessageVariables)
            {
                var variable = messageVariable as BusinessFieldMessageVariable;
                if (variable != null)
                {
                    var field = variable.Field;
                    if (field != null && field.Entity != null)
                    {
                        var entity = field.Entity;
                        EntityTreeNode entityTreeNode = null;
                        if (variableValueEntityTreeNodeCollection.TryGet(entity.Key, out entityTreeNode))
                        {
                            entityTreeNode.MessageVariableCollection.Add(messageVariable);
                        }
                    }
                }
            }
            return variableValueEntityTreeNodeCollection;
        }

        /// <summary>
        /// Builds the sub-entry chains first and then adds the remaining entries as roots. An entry
        /// that already has a node, because it is the parent of a sub-entry, is not added a second
        /// time.
        /// </summary>
        private VariableValueEntityTreeNodeCollection GetEntityTreeNodeCollection(BusinessInfo billBusinessInfo, List<string> entityKes)
        {
            VariableValueEntityTreeNodeCollection entityExtTreeNodeCollection = new VariableValueEntityTreeNodeCollection();
            List<Entity> entrys = billBusinessInfo.Entrys;
            List<SubEntryEntity> subEntryEntitys = new List<SubEntryEntity>();
            foreach (Entity entrity in entrys)
            {
                var subEntryEntity = entrity as SubEntryEntity;
                if (subEntryEntity != null)
                {
                    // An empty key list means no filter, so every sub-entry and every entry of the
                    // bill gets a node.
                    if (!entityKes.IsEmpty())
                    {
                        if (entityKes.Contains(subEntryEntity.Key))
                        {
                            subEntryEntitys.Add(subEntryEntity);
                        }
                    }
                    else
                    {
                        subEntryEntitys.Add(subEntryEntity);
                    }

                }
            }

            TryGetSubEntryEntity(subEntryEntitys, entityExtTreeNodeCollection);
            foreach (Entity entrity in entrys)
            {
                if (entrity is SubEntryEntity)
                {
                    continue;
                }
                if (entityKes.IsEmpty() || entityKes.Contains(entrity.Key))
                {
                    EntityTreeNode entityTreeNode = null;
                    if (!entityExtTreeNodeCollection.TryGet(entrity.Key, out entityTreeNode))
                    {
                        entityTreeNode = new VariableValueEntityTreeNode(entrity);
                        entityExtTreeNodeCollection.Add(entityTreeNode);
                        entityExtTreeNodeCollection.AddRoot(entityTreeNode);
                    }
                }
            }
            return entityExtTreeNodeCollection;
        }

        /// <summary>
        /// Walks upward from each listed sub-entry with a stack, linking every node to its parent
        /// node. Example: sub-entry C under sub-entry B under entry A, with only C listed. Popping
        /// C creates C and B and links C under B, and B is new, so it is pushed. Popping B finds
        /// its node, creates A and links B under A. A is not a sub-entry, so it becomes the single
        /// root.
        /// </summary>
        private void TryGetSubEntryEntity(List<SubEntryEntity> subEntryEntitys, EntityTreeNodeCollection entityExtTreeNodeCollection)
        {
            if (subEntryEntitys.IsEmpty())
            {
                return;
            }
            Dictionary<string, VariableValueEntityTreeNode> dictionary = new Dictionary<string, VariableValueEntityTreeNode>();
            Dictionary<string, VariableValueEntityTreeNode> rootDictionary = new Dictionary<string, VariableValueEntityTreeNode>();
            Stack<SubEntryEntity> subEntryEntityStack = new Stack<SubEntryEntity>();
            foreach (SubEntryEntity entity in subEntryEntitys)
            {
                subEntryEntityStack.Push(entity);
            }

            while (subEntryEntityStack.Count > 0)
            {
                var subEntryEntity = subEntryEntityStack.Pop();
                var parentEntity = subEntryEntity.ParentEntity;
                // A sub-entry whose ParentEntity is null gets no node at all.
                if (parentEntity != null)
                {
                    VariableValueEntityTreeNode subEntryEntityTreeNode = null;
                    if (!dictionary.TryGetValue(subEntryEntity.Key, out subEntryEntityTreeNode))
                    {
                        subEntryEntityTreeNode = new VariableValueEntityTreeNode(subEntryEntity);
                        dictionary.Add(subEntryEntity.Key, subEntryEntityTreeNode);
                    }
                    // The ParentEntity stored here is what SetTreeNodeMessageVariableValue later
                    // uses to read the parent's primary value for FKValue.
                    subEntryEntityTreeNode.ParentEntity = subEntryEntity.ParentEntity;
                    // isHas records whether the parent already had a node. Only a sub-entry parent
                    // that is newly created is pushed, so each ancestor is climbed once.
                    bool isHas = true;
                    VariableValueEntityTreeNode parentSubEntryEntityTreeNode = null;
                    if (!dictionary.TryGetValue(parentEntity.Key, out parentSubEntryEntityTreeNode))
                    {
                        parentSubEntryEntityTreeNode = new VariableValueEntityTreeNode(parentEntity);
                        dictionary.Add(parentEntity.Key, parentSubEntryEntityTreeNode);
                        isHas = false;
                    }
                    // A sub-entry can be reached twice, once from the list and once as someone's
                    // parent, but it is linked to its parent only once.
                    if (!parentSubEntryEntityTreeNode.Childs.Contains(subEntryEntityTreeNode))
                        parentSubEntryEntityTreeNode.Childs.Add(subEntryEntityTreeNode);
                    // A sub-entry parent is never recorded as a root; only a parent that is not a
                    // sub-entry is.
                    if (parentEntity is SubEntryEntity)
                    {
                        if (!isHas)
                            subEntryEntityStack.Push(parentEntity as SubEntryEntity);
                    }
                    else if (!rootDictionary.ContainsKey(parentEntity.Key))
                    {
                        rootDictionary.Add(parentEntity.Key, parentSubEntryEntityTreeNode);
                    }
                }
            }
            // Non-sub-entry parents are added to the collection too, so the entry loop in
            // GetEntityTreeNodeCollection finds them with TryGet and does not create them again.
            foreach (VariableValueEntityTreeNode entityTreeNode in dictionary.Values)
            {
                entityExtTreeNodeCollection.Add(entityTreeNode);
            }
            foreach (VariableValueEntityTreeNode entityTreeNode in rootDictionary.Values)
            {
                entityExtTreeNodeCollection.Roots.Add(entityTreeNode);
            }
        }

        /// <summary>
        /// For each decimal field with a control field whose value on the header document is a
        /// BD_CURRENCY object, stores that currency's PriceDigits and AmountDigits as a JSON head
        /// value. The value goes under the variable key plus "_CTRL", for example "FAmount_CTRL"
        /// for the key FAmount. Control values are read only from the header object, never from
        /// entry rows.
        /// </summary>
        private void SetControlField(DataTableKeyValueCollection dataTableKeyValueCollection, MessageVariableCollection tableMessageVariables, DynamicObject dynamicObject)
        {
            foreach (MessageVariable variable in tableMessageVariables)
            {
                var key = BusinessTableUtils.GetMessageVariableKey(variable);
                BusinessFieldMessageVariable fieldVariable = variable as BusinessFieldMessageVariable;
                if (fieldVariable.Field != null)
                {
                    var decimalField = fieldVariable.Field as DecimalField;
                    if (decimalField != null)
                    {
                        var controlField = decimalField.ControlField;
                        if (controlField != null)
                        {
                            String ctrlKey = String.Format("{0}_CTRL", key);
                            if (dynamicObject.Contains(controlField.PropertyName))
                            {
                                ObjectValueReader.GetValue(controlField, dynamicObject);
                                // The type name is compared case-insensitively, so a control field
                                // holding any other kind of object adds no _CTRL value.
                                if (dynamicObject[controlField.PropertyName] is DynamicObject && StringUtils.EqualsIgnoreCase((dynamicObject[controlField.PropertyName] as DynamicObject).DynamicObjectType.Name, "BD_CURRENCY"))
                                {
                                    JSONObject jsonCtrlValue = new JSONObject();
                                    jsonCtrlValue["PriceDigits"] = (dynamicObject[controlField.PropertyName] as DynamicObject)["PriceDigits"];
                                    jsonCtrlValue["AmountDigits"] = (dynamicObject[controlField.PropertyName] as DynamicObject)["AmountDigits"];
                                    dataTableKeyValueCollection.TryAddHeadValue(ctrlKey, jsonCtrlValue);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
