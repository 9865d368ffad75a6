/*
 * Collects field values from a bill DynamicObject by walking a BillEntityTree, storing them in a
 * DynamicObjectFieldValue keyed by field. Each node's fields are read from the object itself when
 * the node's entity is a HeadEntity, otherwise from every row of that entity's collection, and
 * child nodes are then read against the same object or against each row. Null values and strings
 * that StringUtils.IsEmpty reports as empty are not stored.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.FieldReader
{
    public class BillEntityTreeFieldReader
    { 
        public DynamicObjectFieldValue Read(DynamicObject dyObj, BillEntityTree billEntityTree)
        {
            DynamicObjectFieldValue dataReader = new DynamicObjectFieldValue();
            foreach (var node in billEntityTree.EntityNodes)
            {
                this.Read(dataReader, dyObj, node);
            }

            return dataReader;
        }

        /// <summary>
        /// level counts nesting from 1 at a root node; children are followed only while level is at
        /// most 3, so nodes down to level 4 are read. Trace: root 1, child 2, grandchild 3,
        /// great-grandchild 4, whose own children are skipped.
        /// </summary>
        protected virtual void Read(DynamicObjectFieldValue dynamicObjectFieldValue, DynamicObject dyObj, EntityExt entityExt, int level = 1)
        {
            if (!entityExt.Fields.IsEmpty())
            {
                if (entityExt.Entity is HeadEntity)
                {
                    foreach(var field in entityExt.Fields)
                    {
                        object objVal = field.GetFieldValue(dyObj);
                        if (objVal != null)
                        {
                            var valType = objVal.GetType();
                            if (typeof(string) != valType || !StringUtils.IsEmpty((string)objVal))
                                dynamicObjectFieldValue.AddFieldValue(field, dyObj, objVal);

                        }

                    }
                }
                else
                {
                    // Each row of the entry collection is read separately, so a field yields one
                    // value per row with a non-empty value.
                    var dyObjCollection = dyObj.GetEntityDynamicObjectCollection(entityExt.Entity);
                    if(!dyObjCollection.IsEmpty())
                    {
                        foreach (var entryDynamicObject in dyObjCollection)
                        {
                            foreach (var field in entityExt.Fields)
                            {
                                object objVal = field.GetFieldValue(entryDynamicObject);
                                if (objVal != null)
                                {
                                    var valType = objVal.GetType();
                                    if (typeof(string) != valType || !StringUtils.IsEmpty((string)objVal))
                                        dynamicObjectFieldValue.AddFieldValue(field, entryDynamicObject, objVal);
                                }

                            }

                        }
                    }
                }

            }

            // Children are visited even when this node has no fields of its own.
            if (entityExt.ChildEntitys.IsEmpty())
                return;

            if (level > 3)
                return;

            foreach(var childEntity in entityExt.ChildEntitys)
            {
                if (entityExt.Entity is HeadEntity)
                {
                    this.Read(dynamicObjectFieldValue, dyObj, childEntity, level + 1);
                    continue;
                }

                // Under a non-head entity the child is read once per row, with that row as its
                // source object.
                var dyObjCollection = dyObj.GetEntityDynamicObjectCollection(entityExt.Entity);
                if (!dyObjCollection.IsEmpty())
                {
                    foreach (var entryDynamicObject in dyObjCollection)
                    {
                        this.Read(dynamicObjectFieldValue, entryDynamicObject, childEntity, level + 1);

                    }

                }
            }


        }
    }
}
