/*
 * Reads a permission item and its entries from a DynamicObject into a serializable object. Values
 * are fetched through fixed key names held in private constants, and missing values become empty
 * strings, null or -1. Each element of the entry collection becomes a PermissionItemEntry built by
 * that class's own constructor.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Deploy
{
    /// <summary>
    /// 权限项目
    /// </summary>
    [Serializable]
    public class PermissionItem
    {
        /// <summary>
        /// Key names looked up in the source DynamicObject; renaming a field in the source model
        /// means changing these.
        /// </summary>
        private const string IdKey = "Id";
        private const string NumberKey = "Number";
        private const string NameKey = "Name";
        private const string FDescriptionKey = "Description";
        private const string ForbidStatusKey = "ForbidStatus";
        private const string FSeqKey = "Seq";
        private const string PermissionItemEntryKey = "PermissionItemEntry";

        public PermissionItem()
        {
        }

        public PermissionItem(Kingdee.BOS.Orm.DataEntity.DynamicObject dyn)
        {
            if (dyn == null)
            {
                throw new System.ArgumentNullException(Resource.ResManager.LoadKDString("动态实体不能为空", "002024030011545", Resource.SubSystemType.FORM));
            }
            this.Id = dyn[IdKey] == null ? "" : dyn[IdKey].ToString();
            this.Number = dyn[NumberKey] == null ? "" : dyn[NumberKey].ToString();
            // Name is cast, not converted, so a value that is not a LocaleValue throws
            // InvalidCastException.
            this.Name = dyn[NameKey] == null ? null : (LocaleValue)dyn[NameKey];
            this.Des = dyn[FDescriptionKey] == null ? "" : dyn[FDescriptionKey].ToString();
            this.ForbidStatus = dyn[ForbidStatusKey] == null ? "" : dyn[ForbidStatusKey].ToString();
            // A missing sequence becomes -1. A present one must be integer text, so "3" gives 3
            // while "3.0" throws FormatException.
            this.Seq = dyn[FSeqKey] == null ? -1 : int.Parse(dyn[FSeqKey].ToString());
            // The entry list is always created here, even when the source has no entries; only the
            // parameterless constructor leaves it null.
            this.PermissionItemEntry = new System.Collections.Generic.List<PermissionItemEntry>();
            if (dyn[PermissionItemEntryKey] != null)
            {
                // A value that is not a DynamicObjectCollection is treated as having no entries,
                // since the as-cast yields null.
                Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection dptlist = dyn[PermissionItemEntryKey] as Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection;
                if (dptlist != null && dptlist.Count > 0)
                {
                    foreach (Kingdee.BOS.Orm.DataEntity.DynamicObject item in dptlist)
                    {
                        this.PermissionItemEntry.Add(new PermissionItemEntry(item));
                    }
                }
            }
        }

        /// <summary>
        /// 权限项目ID
        /// </summary>
        public String Id { get; set; }

        /// <summary>
        /// 权限项目编号
        /// </summary>
        public String Number { get; set; }

        /// <summary>
        /// 权限项目名称
        /// </summary>
        public LocaleValue Name { get; set; }

        /// <summary>
        /// 权限项目描述
        /// </summary>
        public String Des { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public String ForbidStatus { get; set; }

        /// <summary>
        /// 序号
        /// </summary>
        public int Seq { get; set; }

        /// <summary>
        /// 权限项目分录
        /// </summary>
        public List<PermissionItemEntry> PermissionItemEntry { get; set; }
    }
}
