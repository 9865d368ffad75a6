/*
 * Turns the entity list of a BusinessInfo into a BillEntityTree of EntityExt nodes and, when
 * fields are given, attaches each field to the node of its entity. BuildTree adds every entity
 * that is not a sub-entry as a root node in EntityNodes, then walks a stack of nodes to link each
 * SubEntryEntity to the node of its ParentEntity, repeating for sub-entries of sub-entries. It
 * also returns a key-to-node dictionary holding every created node, root or sub-entry, which the
 * field-attaching Create uses to place fields.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.FieldReader
{
    public class BillEntityTreeBuilder
    {
        /// <summary>
        /// Builds the tree over all entities and attaches no fields.
        /// </summary>
        public BillEntityTree Create(BusinessInfo businessInfo)
        {
            var returnValue = this.BuildTree(businessInfo);
            return returnValue.Item1;
        }

        public BillEntityTree Create(BusinessInfo businessInfo, List<Field> fields)
        {
            // 记录字段要对应的实体
            var dictFieldEntity = new Dictionary<string, Entity>();
            // Only entities that own at least one given field are kept in the tree; fields with a
            // null Entity are ignored.
            foreach (var field in fields)
            {
                var entity = field.Entity;
                if (entity != null)
                {
                    if (!dictFieldEntity.ContainsKey(entity.Key))
                        dictFieldEntity.Add(entity.Key, entity);
                }
            }

            var returnValue = this.BuildTree(businessInfo, dictFieldEntity);
            BillEntityTree billEntityTree = returnValue.Item1;
            Dictionary<string, EntityExt> billEntityNodes = returnValue.Item2;

            foreach (var entityNode in billEntityNodes)
            {
                string entuyNodeKey = entityNode.Key;
                EntityExt entityExt = entityNode.Value;

                foreach (var field in fields)
                {
                    var fieldEntity = field.Entity;
                    // Matching here ignores case, while the entity filter and node dictionary
                    // compare keys case-sensitively.
                    if (fieldEntity != null && StringUtils.EqualsIgnoreCase(fieldEntity.Key, entuyNodeKey))
                    {
                        entityExt.Fields.Add(field);
                    }
                }

            }
            return billEntityTree;
        }

        protected virtual Tuple<BillEntityTree, Dictionary<string, EntityExt>> BuildTree(BusinessInfo businessInfo, Dictionary<string, Entity> existsEntitys = null)
        {
            var nodeDictionary = new Dictionary<string, EntityExt>();
            var billEntityTree = new BillEntityTree();
            var returnValue = new Tuple<BillEntityTree, Dictionary<string, EntityExt>>(billEntityTree, nodeDictionary);

            var entitys = businessInfo.Entrys;

            var listSubEntrys = new List<SubEntryEntity>();
            Stack<EntityExt> nodeStack = new Stack<EntityExt>();
            foreach (var entity in entitys)
            {
                // The filter also applies to sub-entries: a sub-entry is linked only if its parent
                // entity passed the filter too, e.g. fields only on sub-entry S whose parent E has
                // none leave S out of the dictionary.
                if (existsEntitys == null || existsEntitys.ContainsKey(entity.Key))
                {
                    var subEntry = entity as SubEntryEntity;
                    if (subEntry != null)
                    {
                        listSubEntrys.Add(entity as SubEntryEntity);
                    }
                    else
                    {
                        var entityExt = new EntityExt(entity)
                        {
                            ParentEntityExt = null,
                            EntityKey = entity.Key,
                            ParentEntityKey = null,
                        };

                        // A root with a duplicate key is still added to EntityNodes, but only the
                        // first one is stored in the dictionary and searched for sub-entries.
                        billEntityTree.EntityNodes.Add(entityExt);
                        if (!nodeDictionary.ContainsKey(entityExt.EntityKey))
                        {
                            nodeDictionary.Add(entityExt.EntityKey, entityExt);
                            nodeStack.Push(entityExt);
                        }
                    }
                }
            }
            

            if (listSubEntrys.IsEmpty())
                return returnValue;

            // Stack order makes this depth-first; the whole sub-entry list is scanned once per
            // popped node.
            while (nodeStack.Count > 0)
            {
                EntityExt topNode = nodeStack.Pop();
                foreach (var subEntry in listSubEntrys)
                {
                    // Keys are compared with ==, so the parent match is case-sensitive.
                    if (subEntry.ParentEntity.Key == topNode.EntityKey)
                    {
                        var subEntrySubEntityExt = new SubEntryEntityExt(subEntry)
                        {
                            ParentEntityExt = topNode,
                            Entity = subEntry,
                            EntityKey = subEntry.Key,
                            SubEntryEntity = subEntry,
                        };
                        // A sub-entry key already in the dictionary is skipped, so each sub-entry
                        // node is created and expanded once.
                        if (!nodeDictionary.ContainsKey(subEntrySubEntityExt.EntityKey))
                        {
                            nodeDictionary.Add(subEntrySubEntityExt.EntityKey, subEntrySubEntityExt);
                            nodeStack.Push(subEntrySubEntityExt);
                        }
                    }
                }
            }
            return returnValue;
        }
    }
}
