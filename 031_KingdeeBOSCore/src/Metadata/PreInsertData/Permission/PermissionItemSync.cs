/*
 * Keeps the permission objects under one base object type and hands them out by id. A lookup for
 * an unknown id creates an object carrying that id and registers it, so repeated lookups of the
 * same key return the same instance.
 */
using Kingdee.BOS.Core.Metadata.PreInsertData;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.PreInsertData.Permission
{
    [Serializable]
    public class PermissionItemSync : AbstractPreInsertData
    {
        Dictionary<string, PermissionObject> dctPermissionObject;
        public PermissionItemSync() : base()
        {
            this.PermissionObjects = new List<PermissionObject>();
        }

        /// <summary>
        /// 基础对象类型
        /// </summary>
        [Orm.DataEntity.SimpleProperty]
        public string BaseObjectTypeId { get; set; }

        /// <summary>
        /// 权限对象列表
        /// </summary>
        [Orm.DataEntity.CollectionProperty]
        public List<PermissionObject> PermissionObjects { get; set; }

        /// <summary>
        /// Appends to both the serialized list and the lookup table. The table must already exist,
        /// which TryGetPermissionObject ensures before calling here.
        /// </summary>
        private void AddPermissionObject(PermissionObject permissionObject)
        {
            PermissionObjects.Add(permissionObject);
            dctPermissionObject.Add(permissionObject.Id, permissionObject);
        }

        public void TryGetPermissionObject(string key, out PermissionObject permissionObject)
        {
            // On the first call the table is created empty and the lookup is skipped, so the key
            // goes straight to creation. On later calls a hit returns the stored object and a miss
            // creates and registers a new one.
            if (dctPermissionObject == null)
                dctPermissionObject = new Dictionary<string, PermissionObject>();
            else if (dctPermissionObject.TryGetValue(key, out permissionObject))
                return;
            permissionObject = new PermissionObject() { Id = key };
            AddPermissionObject(permissionObject);
        }
    }



}
