/*
 * Describes SMT equipment and work-order data. Equipment objects compare equal by EquipmentId
 * alone, so sets and dictionaries treat two records with the same id as one even when number, name
 * or material count differ.
 */
using System;

namespace IxbeNo.Core.MFG.SFS.ParamOption
{
    /// <summary>
    /// SMT设备信息
    /// 字段名称，包装类型，备注
    /// </summary>
    public class SMTEquipmentInfoVO : IEquatable<SMTEquipmentInfoVO>
    {
        public long EquipmentId { get; set; } // long
        public string EquipmentNumber { get; set; } // string
        public string EquipmentName { get; set; } // string
        public int MaterialCount { get; set; } // int

        /// <summary>
        /// Handles null and same-reference cases first, then compares ids only. For example, id 5
        /// named A and id 5 named B are equal.
        /// </summary>
        public bool Equals(SMTEquipmentInfoVO other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return EquipmentId == other.EquipmentId;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact runtime type, so a derived-class instance never equals a
            // base-class instance through this overload.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((SMTEquipmentInfoVO)obj);
        }

        /// <summary>
        /// Hashes only EquipmentId, which keeps it consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return EquipmentId.GetHashCode();
        }
    }

    /// <summary>
    /// SMT工单信息
    /// </summary>
    public class SMTMoInfoVO
    {
        public string OldMaterialNumber { get; set; }  // 该字段仅供标签打印使用，string类型
        public long OldMaterialId { get; set; }        // 该字段仅供标签打印使用，long类型
        public string MOBillNo { get; set; }
        public int MOSeq { get; set; }
        public string CacheId { get; set; }
        public long MOEntryId { get; set; }
        public long PPBomEntryId { get; set; }
        public long PrdLineId { get; set; }
    }
}
