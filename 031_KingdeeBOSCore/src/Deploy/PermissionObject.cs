/*
 * Reads a permission object, its subsystem reference and its entries from a DynamicObject into a
 * serializable object. Keys come from private constants, and missing values become empty strings
 * or null. Each element of the entry collection becomes a PermissionObjectEntry through that
 * class's constructor.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Deploy
{
    /// <summary>
    /// 权限对象
    /// </summary>
    [Serializable]
    public class PermissionObject
    {
        private const string IdKey = "Id";
        private const string NumberKey = "Number";
        private const string NameKey = "Name";
        private const string FSubSystemIdKey = "SubSystemId_Id";
        private const string FSubSystemKey = "SubSystemId";
        private const string ForbidStatusKey = "ForbidStatus";
        /// <summary>
        /// The entries are read from the FEntityPermission key, not from a key matching the
        /// property name.
        /// </summary>
        private const string PermissionItemEntryKey = "FEntityPermission";

        public PermissionObject()
        {
        }

        /// <summary>
        /// Unlike PermissionItem, no sequence number is read, so no parse step can fail here; only
        /// the casts can throw.
        /// </summary>
        public PermissionObject(Kingdee.BOS.Orm.DataEntity.DynamicObject dyn)
        {
            if (dyn == null)
            {
                throw new System.ArgumentNullException(Resource.ResManager.LoadKDString("动态实体不能为空", "002024030011545", Resource.SubSystemType.FORM));
            }
            this.Id = dyn[IdKey] == null ? "" : dyn[IdKey].ToString();
            this.Number = dyn[NumberKey] == null ? "" : dyn[NumberKey].ToString();
            // A name that is not a LocaleValue throws InvalidCastException, because the value is
            // cast, not converted.
            this.Name = dyn[NameKey] == null ? null : (LocaleValue)dyn[NameKey];

            this.SubSystemId = dyn[FSubSystemIdKey] == null ? "" : dyn[FSubSystemIdKey].ToString();
            // SubSystem is filled only when the subsystem id key holds a value. It is then cast
            // from the SubSystemId key, so a value there that is not a DynamicObject throws
            // InvalidCastException.
            this.SubSystem = dyn[FSubSystemIdKey] == null ? null : (Kingdee.BOS.Orm.DataEntity.DynamicObject)dyn[FSubSystemKey];
            this.ForbidStatus = dyn[ForbidStatusKey] == null ? "" : dyn[ForbidStatusKey].ToString();
            // The entry list always exists after this constructor. A missing key, a value that is
            // not a DynamicObjectCollection or an empty collection all leave it empty.
            this.PermissionObjectEntry = new System.Collections.Generic.List<PermissionObjectEntry>();
            if (dyn[PermissionItemEntryKey] != null)
            {
                Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection dptlist = dyn[PermissionItemEntryKey] as Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection;
                if (dptlist != null && dptlist.Count > 0)
                {
                    foreach (Kingdee.BOS.Orm.DataEntity.DynamicObject item in dptlist)
                    {
                        this.PermissionObjectEntry.Add(new PermissionObjectEntry(item));
                    }
                }
            }
        }
        /// <summary>
        /// 权限对象ID
        /// </summary>
        public String Id { get; set; }

        /// <summary>
        /// 权限对象编号
        /// </summary>
        public String Number { get; set; }

        /// <summary>
        /// 权限对象名称
        /// </summary>
        public LocaleValue Name { get; set; }

        /// <summary>
        /// 子系统ID
        /// </summary>
        public String SubSystemId { get; set; }

        /// <summary>
        /// 子系统
        /// </summary>
        public Kingdee.BOS.Orm.DataEntity.DynamicObject SubSystem { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public String ForbidStatus { get; set; }

        /// <summary>
        /// 权限对象分录
        /// </summary>
        public List<PermissionObjectEntry> PermissionObjectEntry { get; set; }
    }
}
