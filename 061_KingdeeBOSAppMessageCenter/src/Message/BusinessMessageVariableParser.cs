/*
 * Resolves message variable values from a bill record, including values held in entry and
 * sub-entry rows. GetMessageVariableValueCollection fills one collection per message data item:
 * non-business variables get empty strings, business ones go to GetBusinessMessageVariableValues,
 * and the bill's primary key is added last. An entry value is read from one row chosen by the
 * message data, or all rows are joined into a bracketed list. Sub-entries are walked through
 * SubEntryEntityExt chains, built once per sub-entry key and cached. Entry lookups read the
 * constructor's record, not the message data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Core.FieldFormatter;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.MessageCenter.Message
{
    public partial class BusinessMessageVariableParser : MessageVariableParser
    {
        /// <summary>
        /// 单据字段值格式化器
        /// </summary>
        public BillFiledValueFormatter FiledValueFormatter { get; private set; }

        /// <summary>
        /// 业务对象对象标识读取器
        /// </summary>
        public BillDynamicObjectValueReader ObjectValueReader { get; private set; }

        /// <summary>
        /// 单据业务对象动态对象
        /// </summary>
        public DynamicObject BillDynamicObject { get; private set; }

        /// <summary>
        /// 单据元数据
        /// </summary>
        public FormMetadata BillFormMetadata { get; private set; }

        /// <summary>
        /// 单据业务对象元数据
        /// </summary>
        public BusinessInfo BillBusinessInfo { get; private set; }

        /// <summary>
        /// 子分录实体扩展
        /// </summary>
        public Dictionary<string, SubEntryEntityExt> SubEntryEntityExts { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dyObject"></param>
        /// <param name="formMetadata"></param>
        public BusinessMessageVariableParser(DynamicObject dyObject, FormMetadata formMetadata)
        {
            // All helpers are bound to the same record and metadata here. formMetadata is
            // dereferenced, so it must not be null.
            this.BillDynamicObject = dyObject;
            this.FiledValueFormatter = new BillFiledValueFormatter(dyObject, formMetadata);
            this.ObjectValueReader = new BillDynamicObjectValueReader(formMetadata.BusinessInfo, dyObject);
            this.BillFormMetadata = formMetadata;
            this.BillBusinessInfo = formMetadata.BusinessInfo;
            this.SubEntryEntityExts = new Dictionary<string, SubEntryEntityExt>();
        }

        /// <summary>
        /// 重载-消息变量值收集
        /// </summary>
        /// <param name="messageVariables"></param>
        /// <param name="messageItemData"></param>
        /// <returns></returns>
        public override MessageVariableValueCollection GetMessageVariableValueCollection(MessageVariableCollection messageVariables, MessageItemData messageItemData)
        {
            MessageVariableValueCollection msgVariableValues = new MessageVariableValueCollection();

            // Three cases return an empty collection: no variables, message data that is not a
            // MessageItemDynamicObjectData, and data whose Data is not a DynamicObject.
            if (messageVariables.IsEmpty())
            {
                return msgVariableValues;
            }

            MessageItemDynamicObjectData msgObjData = messageItemData as MessageItemDynamicObjectData;
            if (msgObjData==null)
            {
                return msgVariableValues;
            }

            DynamicObject dynamicObject = messageItemData.Data as DynamicObject;
            if (dynamicObject == null)
            {
                return msgVariableValues;
            }
            // 非表，只能是单值
            MessageVariableCollection normalMsgVariables = MessageVariableHelper.GetNormalMessageVariableCollection(messageVariables);
            foreach (var msgVariable in normalMsgVariables)
            {
                string fieldKey = msgVariable.FieldKey;
                string msgVariableKey = msgVariable.Key;
                // The first variable with a given key wins, and later duplicates with the same key
                // are skipped.
                if (msgVariableValues.IsExists(msgVariableKey))
                {
                    continue;
                }

                // 系统变量、关联业务对象变量、时间格式变量、自定义变量都这种情况
                if (msgVariable.MessageVariableType != MessageVariableType.Business)
                {
                    // In this method, non-business variables receive only an empty placeholder
                    // value.
                    msgVariableValues.Add(msgVariableKey, string.Empty);
                    continue;
                }

                var businessFieldMessageVariable = msgVariable as BusinessFieldMessageVariable;
                if (businessFieldMessageVariable == null)
                {
                    // ？？？这种情况应该不会出现
                    msgVariableValues.Add(msgVariable.Key, string.Empty);
                    continue;
                }

                GetBusinessMessageVariableValues(msgVariableValues, msgObjData, businessFieldMessageVariable);
            }

            // 单据主键值（系统变量）
            string billHeadPkFieldName = BillBusinessInfo.GetForm().PkFieldName;
            // The key is added only when no variable has supplied it and the record has an "id"
            // property. For example, a record whose id is 1001 makes the key named by PkFieldName
            // hold 1001.
            if (!msgVariableValues.IsExists(billHeadPkFieldName))
            {
                // 目前作为系统变量处理
                if (DynamicObjectUtils.Contains(dynamicObject, "id"))
                {
                    object pkFieldValue = dynamicObject["id"];
                    msgVariableValues.Set(billHeadPkFieldName, pkFieldValue);
                }
            }
            return msgVariableValues;
        }

        /// <summary>
        /// 获取字段子集合分录实体扩展属性
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        private SubEntryEntityExt TryGetFieldSubEntryEntityExt(Field field)
        {
            // Returns null for a null field or for a field that is not on a sub-entry. Otherwise
            // it returns a chain that starts at the outermost level.
            if (field == null)
            {
                return null;
            }

            SubEntryEntity entity = field.Entity as SubEntryEntity;
            if (entity == null)
            {
                return null;
            }

            SubEntryEntityExt subEntryEntityExt = null;
            if (SubEntryEntityExts.TryGetValue(entity.Key, out subEntryEntityExt))
            {
                return subEntryEntityExt;
            }

            subEntryEntityExt = new SubEntryEntityExt()
            {
                SubEntryEntity = entity,
                EntryEntity = entity.ParentEntity
            };

            SubEntryEntity sEntity;
            EntryEntity eEntity;
            // Example: entry E holds sub-entry S1, S1 holds S2, and the field is on S2. The start
            // node is {SubEntryEntity S2, EntryEntity S1}. The loop sees that S1 is a sub-entry
            // and wraps the start node as {SubEntryEntity S1, EntryEntity E, ChildEntryExt start}.
            // The next parent, E, is not a sub-entry, so the loop stops and that wrapper is
            // returned. For a field directly on a sub-entry of E, the loop stops at once and the
            // start node is returned.
            for (Entity parentEntity = entity.ParentEntity as Entity; parentEntity != null; parentEntity = eEntity)
            {
                if (!(parentEntity is SubEntryEntity))
                {
                    break;
                }

                sEntity = (parentEntity as SubEntryEntity);
                eEntity = (parentEntity as SubEntryEntity).ParentEntity;

                subEntryEntityExt = new SubEntryEntityExt()
                {
                    ChildEntryExt = subEntryEntityExt,
                    EntryEntity = eEntity,
                    SubEntryEntity = sEntity
                };
            }
            // The chain is cached under the field's own sub-entry key, so later fields on the same
            // sub-entry reuse it.
            SubEntryEntityExts[entity.Key] = subEntryEntityExt;

            return subEntryEntityExt;
        }

        /// <summary>
        /// 获取子分录字段返回格式化的值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="subEntryEntityExt"></param>
        /// <param name="dyObject"></param>
        /// <param name="deep"></param>
        /// <returns></returns>
        private string GetSubEntryFieldValue(Field field, SubEntryEntityExt subEntryEntityExt, DynamicObject dyObject, int deep = 1)
        {
            DynamicObjectCollection dyObjectCollection = null;
            // The current node's EntryEntity names the collection read from dyObject. A missing
            // node, a missing property or no rows all return an empty string.
            if (subEntryEntityExt != null && subEntryEntityExt.EntryEntity != null && DynamicObjectUtils.Contains(dyObject, subEntryEntityExt.EntryEntity.EntryName))
            {
                dyObjectCollection = dyObject[subEntryEntityExt.EntryEntity.EntryName] as DynamicObjectCollection;
            }

            if (dyObjectCollection.IsEmpty())
            {
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder();
            int iter = 0;
            string fieldValue;
            object fieldFormatValue = null;
            foreach (DynamicObject curDyObject in dyObjectCollection)
            {
                fieldValue = string.Empty;
                // A node with a child recurses into each row with that child node, through
                // RecursionLimitUtils.Run with the configured RecursionLevelLimit and the depth
                // held in currDepth. The last node formats the field for each row.
                if (subEntryEntityExt.ChildEntryExt != null)
                {
                    int currDepth = deep;/*这里处理下多级子分录的情况*/

                    fieldValue = RecursionLimitUtils.Run(ref currDepth, KDConfiguration.Current.RecursionLevelLimit,
                    () => GetSubEntryFieldValue(field, subEntryEntityExt.ChildEntryExt, curDyObject, currDepth),
                    "GetSubEntryFieldValue", null);
                }
                else
                {
                    object fieldObjectValue = field.GetFieldValue(curDyObject);
                    // The formatted value is used when the formatter supplies one, with iter
                    // passed as the row position. Otherwise the raw value is used, and null
                    // becomes an empty string in either case.
                    if (this.FiledValueFormatter.TryGetFormatValue(field, fieldObjectValue, iter, out fieldFormatValue))
                    {
                        fieldValue = fieldFormatValue == null ? string.Empty : fieldFormatValue.ToString();
                    }
                    else
                    {
                        fieldValue = fieldObjectValue == null ? string.Empty : fieldObjectValue.ToString();
                    }
                }

                // Every row adds a comma and its text, so an empty row value still takes a slot.
                sb.AppendFormat(",{0}", fieldValue);
                iter++;
            }

            string switchResult = string.Empty;
            if (sb.Length > 0)
            {
                // Drops the leading comma. Rows "A" and "B" build ",A,B", which returns "[A,B]".
                // Nested levels give results such as "[[A,B],[C]]".
                sb.Remove(0, 1);
                switchResult = string.Format("[{0}]", sb.ToString());
            }

            return switchResult;
        }

        /// <summary>
        /// 获取字段分录的值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="dyObjectCollection"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        private string GetFieldEntryValue(Field field, DynamicObjectCollection dyObjectCollection, string separator = ",")
        {
            // Joins one flat collection with a configurable separator, passing iter to the
            // formatter as the row position. A null value adds nothing after its separator. The
            // values 1, 2 and 3 with "," give "[1,2,3]", and an empty collection gives an empty
            // string.
            StringBuilder sb = new StringBuilder();
            int iter = 0;
            object fieldFormatValue = null;
            foreach (DynamicObject curObject in dyObjectCollection)
            {
                object fieldObjectValue = field.GetFieldValue(curObject);
                if (this.FiledValueFormatter.TryGetFormatValue(field, fieldObjectValue, iter, out fieldFormatValue))
                {
                    sb.AppendFormat("{0}{1}", separator, fieldFormatValue);
                }
                else
                {
                    sb.AppendFormat("{0}{1}", separator, fieldObjectValue);
                }

                iter++;
            }
            if (sb.Length > 0)
            {
                // Only the first separator is removed, whatever its length; "; " would drop two
                // characters.
                sb.Remove(0, separator.Length);
                string result = sb.ToString();
                return string.Format("[{0}]", result);
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取单据体消息变量值
        /// </summary>
        /// <param name="msgVariableValues"></param>
        /// <param name="messageItemData"></param>
        /// <param name="businessFieldMessageVariable"></param>
        private void GetEntryEntityBusinessMessageVariableValues(MessageVariableValueCollection msgVariableValues, MessageItemDynamicObjectData messageItemData, BusinessFieldMessageVariable businessFieldMessageVariable)
        {
            // Returns without adding anything for a null variable, a null field, or a field that
            // sits on neither an entry nor a sub-entry.
            if (businessFieldMessageVariable == null)
            {
                return;
            }
            string key = businessFieldMessageVariable.Key;
            Field field = businessFieldMessageVariable.Field;

            if (field == null)
            {
                return;
            }

            // 内部表数据记录会自动组装成多的列表内容
            if (!(field.Entity is EntryEntity) && !(field.Entity is SubEntryEntity))
            {
                return;
            }

            //判断是否是当前内嵌表
            int rowIndex = messageItemData.GetEntryRowIndex(field.EntityKey);
            // A row index of zero or more from the message data for the field's entity selects a
            // single row. Only that row's value is then read through ObjectValueReader.
            if (rowIndex >= 0)
            {
                object fieldValue = this.ObjectValueReader.GetValue(field, rowIndex);
                msgVariableValues.Set(key, fieldValue);
                return;
            }

            // Otherwise, a sub-entry field gets the nested bracketed list, starting at the bill
            // record with depth 1.
            if (field.Entity is SubEntryEntity)
            {
                SubEntryEntityExt subEntryEntityExt = TryGetFieldSubEntryEntityExt(field);
                string fieldValue = GetSubEntryFieldValue(field, subEntryEntityExt, this.BillDynamicObject, 1);
                msgVariableValues.Add(key, fieldValue);
                return;
            }

            // A plain entry field gets all its rows joined with commas. When there are no rows, no
            // value is added for the key.
            DynamicObjectCollection dyObjectCollection = null;
            if (DynamicObjectUtils.Contains(this.BillDynamicObject, field.Entity.EntryName))
            {
                dyObjectCollection = this.BillDynamicObject[field.Entity.EntryName] as DynamicObjectCollection;
            }

            if (!dyObjectCollection.IsEmpty())
            {
                string entryFieldValue = GetFieldEntryValue(field, dyObjectCollection, ",");
                msgVariableValues.Add(key, entryFieldValue);
            }
        }
    }

    /// <summary>
    /// 子分录实体扩展类
    /// </summary>
    public class SubEntryEntityExt
    {
        /// <summary>
        /// 父实体键
        /// </summary>
        public EntryEntity EntryEntity { get; set; }

        /// <summary>
        /// 子分录实体键
        /// </summary>
        public SubEntryEntity SubEntryEntity { get; set; }

        /// <summary>
        /// 子分录实体扩展
        /// </summary>
        public SubEntryEntityExt ChildEntryExt { get; set; }
    }
}
