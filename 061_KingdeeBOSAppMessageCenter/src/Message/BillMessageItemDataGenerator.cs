/*
 * Turns bill data and template variables into structures for message building, using the
 * BusinessInfo taken from the metadata given to the constructor. CreateMessageDataCollection wraps
 * the bill's DynamicObject as one data item. The other methods map business-field variables to the
 * header or entry entities their fields live in. They use that mapping to choose an entry to
 * expand, to list the entities involved, or to group variables by entity.
 */
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Kingdee.BOS.App.MessageCenter;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.App.MessageCenter.Task;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.App.MessageCenter.Log;
using System;
using Kingdee.BOS.App.MessageCenter.MQ.Async;
using Kingdee.BOS.App.MessageCenter.MQ;

namespace Kingdee.BOS.App.MessageCenter.Message
{
    /// <summary>
    /// 单据消息数据生成
    /// </summary>
    public class BillMessageItemDataGenerator : IMessageItemDataGenerator
    {
        public BusinessInfo BillBusinessInfo { get; private set; }
        public FormMetadata BillFormMetadata { get; private set; }

        public BillMessageItemDataGenerator(FormMetadata billFormMetadata)
        {
            BillFormMetadata = billFormMetadata;
            BillBusinessInfo = billFormMetadata.BusinessInfo;
        }

        public MessageItemDataCollection CreateMessageDataCollection(Context ctx, MessageSendData messageSendData, MessageVariableCollection messageVariables)
        {
            MessageItemDataCollection messageEntityCollection = new MessageItemDataCollection();
            DynamicObject dynamicObject = messageSendData.Data as DynamicObject;

            // Anything other than a DynamicObject, including null data, yields an empty collection
            // rather than an error. Otherwise the collection holds exactly one item, which wraps
            // the whole bill.
            if (dynamicObject == null)
            {
                return messageEntityCollection;
            }
            MessageItemDynamicObjectData messageEntity = new MessageItemDynamicObjectData(dynamicObject);
            messageEntityCollection.Add(messageEntity);
            return messageEntityCollection;
        }

        /// <summary>
        /// Picks which entry entity a message should iterate over: the first entry, in BusinessInfo
        /// order, that some business-field variable refers to. A later referenced entry flagged as
        /// the key entry replaces it and ends the search. Example: if entries A (unflagged) and B
        /// (IsKeyEntry 1) are both referenced, the result is B. If only A is referenced, the result
        /// is A. If nothing is referenced, or there are no entries, the result is an empty string.
        /// </summary>
        public string  GeEntryEntityKey(MessageVariableCollection messageVariables)
        {
            string entityKey = string.Empty;
            if (ListUtils.IsEmpty(BillBusinessInfo.Entrys))
            {
                return entityKey;
            }
           
            foreach (Entity entity in BillBusinessInfo.Entrys)
            {
                EntryEntity entryEntity = entity as EntryEntity;
                if (entryEntity == null)
                {
                    continue;
                }
                // Entries that no variable points at are skipped, so an unused key entry never
                // overrides a used one.
                if (!IsExistsEntityKey( messageVariables, entryEntity.Key ))
                {
                    continue;
                }
                if (StringUtils.IsEmpty(entityKey))
                {
                    entityKey = entryEntity.Key;
                    continue;
                }
                if (StringUtils.EqualsIgnoreCase(entityKey, entryEntity.Key))
                {
                    continue;
                }
                if (entryEntity.IsKeyEntry == 1)
                {
                    entityKey = entryEntity.Key;
                    break;
                }
            }

            return entityKey;
        }

        /// <summary>
        /// Collects the distinct keys of every entity, header or entry, that holds a business
        /// variable's field. Variables of other types, or whose fields are unknown, are skipped.
        /// Two variables on the same entity add only one key.
        /// </summary>
        public HashSet<string> GetEntryKeys(MessageVariableCollection messageVariables)
        {
            HashSet<string> entityKeys = new HashSet<string>();
            foreach (MessageVariable messageVariable in messageVariables)
            {
                if (messageVariable.MessageVariableType != MessageVariableType.Business)
                {
                    continue;
                }
                Field field = BillBusinessInfo.GetField(messageVariable.Key);
                if (field == null)
                {
                    continue;
                }

                if (field.Entity == null)
                {
                    continue;
                }

                string entityKey = field.Entity.Key;

                if (entityKeys.Contains(entityKey))
                {
                    continue;
                }
                entityKeys.Add(entityKey);
            }

            return entityKeys;
        }

        /// <summary>
        /// 对消息变量分组
        /// </summary>
        /// <param name="messageVariables"></param>
        /// <returns></returns>
        public MessageVariableCollectionGroup Group(MessageVariableCollection messageVariables)
        {
            // A business variable whose field resolves goes under its entity key; the entry and
            // non-entry branches produce the same key. A system variable goes under SysVariable.
            // Anything else, including a business variable with an unknown field, goes under its
            // own key. Example: two header fields, one entry field and one system variable give
            // three groups.
            MessageVariableCollectionGroup messageVariableCollectionGroups = new MessageVariableCollectionGroup();
            foreach (MessageVariable messageVariable in messageVariables)
            {
                string key = messageVariable.Key;
                string groupKey = key;
                if (messageVariable.MessageVariableType == MessageVariableType.Business)
                {
                    Field field = BillBusinessInfo.GetField(messageVariable.Key);
                    if (field != null && field.Entity != null)
                    {
                        if (field.Entity is EntryEntity)
                        {
                            groupKey = string.Format("{0}", field.Entity.Key);
                        }
                        else
                        {
                            groupKey = field.Entity.Key;
                        }
                    }
                }
                else if (messageVariable.MessageVariableType == MessageVariableType.SysVariable)
                {
                    groupKey = ("SysVariable");
                }

                MessageVariableCollection mesageVariableCollection = null;
                // A group is created the first time its key appears, so only keys that actually
                // occur get a group.
                if (!messageVariableCollectionGroups.TryGetValue(groupKey, out mesageVariableCollection))
                {
                    mesageVariableCollection = new MessageVariableCollection();
                    messageVariableCollectionGroups[groupKey] = mesageVariableCollection;
                }

                mesageVariableCollection.Add(messageVariable);
            }

            return messageVariableCollectionGroups;
        }

        /// <summary>
        /// Tells whether any BusinessFieldMessageVariable has a resolved Field whose EntityKey
        /// matches, ignoring case. Variables whose Field is still null never match, so this relies
        /// on fields having been attached beforehand, as SetBusinessFieldVariables in
        /// ObjectMessageSendHandler does.
        /// </summary>
        private bool IsExistsEntityKey( MessageVariableCollection messageVariables, string strEntityKey)
        {
            bool result = false;
            foreach (MessageVariable messageVariable in messageVariables)
            {
                if (!(messageVariable is BusinessFieldMessageVariable))
                {
                    continue;
                }
                Field field = (messageVariable as BusinessFieldMessageVariable).Field;

                if (field != null && StringUtils.EqualsIgnoreCase(field.EntityKey, strEntityKey))
                {
                    result = true;
                    break;
                }
            }

            return result;
        }


    }
}
