/*
 * Holds one work-in-process cache row for a production site: order, product, material, lot,
 * equipment, quantities and material issue data. Identity rests on only four fields, CacheId,
 * MaterialId, LotId and EquipmentId, which Equals, GetHashCode and the == and != operators all
 * use, so rows that differ in quantities or names still compare equal and share a hash key.
 * IssueTypeName turns the IssueType code into a localized label.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace IxbeNo.Core.MFG.SFS.ParamOption
{
    public class SiteWipCacheVO : System.IEquatable<SiteWipCacheVO>
    {
        /// <summary>
        /// CacheId is one of the four identity fields; changing it, MaterialId, LotId or
        /// EquipmentId while the object sits in a hash set or dictionary changes its hash, and the
        /// entry can no longer be found.
        /// </summary>
        public string CacheId { get; set; }

        public string MoBillNo { get; set; }

        public long MoSeq { get; set; }

        public string ProductNumber
        {
            get;
            set;
        }

        public string ProductName
        {
            get;
            set;
        }

        public string ProductSpecMode { get; set; }

        public decimal MoQty { get; set; }

        public long ProductUnitId { get; set; }

        public string ProductUnitNumber { get; set; }

        public string ProductUnitName { get; set; }
        public string Track { get; set; }

        public long MaterialId
        {
            get;
            set;
        }

        public string MaterialNumber
        {
            get;
            set;
        }

        public string MaterialName
        {
            get;
            set;
        }

        public string MaterialSpecMode
        {
            get;
            set;
        }

        public long LotId { get; set; }

        public string LotText
        {
            get;
            set;
        }

        public decimal WipQty { get; set; }

        public long EquipmentId
        {
            get;
            set;
        }

        public string EquipmentName
        {
            get;
            set;
        }

        public string EquipmentNumber
        { get; set; }

        public decimal OfflineCountQty { get; set; }
        public long OPSeqId { get; set; }
        public long ProcessId { get; set; }
        public long PPBomEntryId { get; set; }
        public decimal Numerator { get; set; }
        public decimal Denominator { get; set; }
        public string IssueType { get; set; }
        /// <summary>
        /// Computed on every read from IssueType: codes "1", "2", "3", "4" and "7" get a localized
        /// label, while any other value, null included, falls to the default branch and yields an
        /// empty string.
        /// </summary>
        public string IssueTypeName
        {
            get
            {
                switch (this.IssueType)
                {
                    case "1":
                        return ResManager.LoadKDString("直接领料", "002405000004536", SubSystemType.MFG);
                    case "2":
                        return ResManager.LoadKDString("直接倒冲", "002405000004537", SubSystemType.MFG);
                    case "3":
                        return ResManager.LoadKDString("调拨领料", "002405000004538", SubSystemType.MFG);
                    case "4":
                        return ResManager.LoadKDString("调拨倒冲", "002405000004539", SubSystemType.MFG);
                    case "7":
                        return ResManager.LoadKDString("不发料", "002405000004540", SubSystemType.MFG);
                    default:
                        return "";
                }
            }
        }

        public decimal LoadQty { get; set; }
        public decimal ConsumeQty { get; set; }
        public decimal ReturnQty { get; set; }
        public System.DateTime LoadTime { get; set; }
        public long PPBOMSMTDetailId { get; set; }
        public string ChipMounterLocation { get; set; }
        public long PrdLineId { get; set; }
        public string LoadLot { get; set; }
        public long FeederId { get; set; }

        /// <summary>
        /// 不同批次算不同WIP
        /// </summary>
        public bool Equals(SiteWipCacheVO other)
        {
            // A null argument is never equal, so a.Equals(null) returns false without touching any
            // field.
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The static string.Equals treats two null CacheIds as equal, so two rows with null
            // CacheId and matching MaterialId, LotId and EquipmentId compare equal.
            return string.Equals(CacheId, other.CacheId) && MaterialId == other.MaterialId && LotId == other.LotId && EquipmentId == other.EquipmentId;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Comparing exact runtime types means a derived instance never equals a base instance,
            // which keeps Equals symmetric.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return Equals((SiteWipCacheVO)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The hash combines exactly the fields Equals compares, so equal objects always
                // hash alike; a null CacheId contributes 0, and unchecked lets the multiplications
                // wrap on overflow instead of throwing.
                var hashCode = (CacheId != null ? CacheId.GetHashCode() : 0);
                // Each step multiplies the running value by 397 and XORs in the next field. For
                // example, a null CacheId with MaterialId 5 gives (0 * 397) ^ 5 = 5 before LotId
                // is mixed in.
                hashCode = (hashCode * 397) ^ MaterialId.GetHashCode();
                hashCode = (hashCode * 397) ^ LotId.GetHashCode();
                hashCode = (hashCode * 397) ^ EquipmentId.GetHashCode();
                return hashCode;
            }
        }

        public static bool operator ==(SiteWipCacheVO left, SiteWipCacheVO right)
        {
            // The static object.Equals returns true when both sides are null and false when only
            // one is. Otherwise it calls the overridden Equals(object), so == never throws on null
            // operands.
            return Equals(left, right);
        }

        public static bool operator !=(SiteWipCacheVO left, SiteWipCacheVO right)
        {
            return !Equals(left, right);
        }
    }
}
