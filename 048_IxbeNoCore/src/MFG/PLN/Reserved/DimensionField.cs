/*
 * Holds one material's dimension values (material, base quantity, business date, BOM, auxiliary
 * property, MTO number) as a serializable value object. Equality and hashing compare all six
 * properties, so two instances with the same values match even when they are different objects.
 */
using System;

using Kingdee.BOS;
using IxbeNo.Core.MFG.ENG;

namespace IxbeNo.Core.MFG.PLN.Reserved
{
    /// <summary>
    /// 混合物料维度字段
    /// </summary>
    [Serializable]
    public class DimensionField
    {
        #region Field
        private string _mtoNo = string.Empty;
        #endregion
        #region Ctor

        public DimensionField()
        {
            this.MaterialId=0;
            this.BaseQty=0;
            this.BizDate=null;
            this.BomId=0;
            this.AuxProId=0;
            this.MtoNo=string.Empty;
        }
        public DimensionField(Int64 materialId)
        {
            this.MaterialId = materialId;
            this.BaseQty = 0;
            this.BizDate = null;
            this.BomId = 0;
            this.AuxProId = 0;
            this.MtoNo = string.Empty;
        }
        #endregion
        #region property
        public Int64 MaterialId { get; set; }
        public decimal BaseQty { get; set; }
        public DateTime? BizDate { get; set; }
        public Int64 BomId { get; set; }
        public Int64 AuxProId { get; set; }
        /// <summary>
        /// A stored single space reads back as an empty string, so " " and "" compare equal and
        /// hash alike.
        /// </summary>
        public string MtoNo { get { return (_mtoNo == " ") ? "" : _mtoNo; } set { _mtoNo = value; } }
        #endregion

        #region Override

        public override bool Equals(object obj)
        {
            DimensionField dimFieldComparision = obj as DimensionField;
            // The cast to object makes this a reference null test instead of calling the
            // overloaded == operator.
            if ((object)dimFieldComparision == null)
            {
                return false;
            }

            // Delegates to the overloaded operator, so Equals and == always agree.
            return this == dimFieldComparision;
        }

        public override int GetHashCode()
        {
            // A null BizDate hashes to zero.
            return this.MaterialId.GetHashCode()
                ^ this.BaseQty.GetHashCode()
                ^ this.BizDate.GetHashCode()
                ^ this.BomId.GetHashCode()
                ^ this.AuxProId.GetHashCode()
                ^ this.MtoNo.GetHashCode();
        }

        public static bool operator ==(DimensionField b1, DimensionField b2)
        {
            // Covers the same instance and also both operands being null, which count as equal.
            if (object.ReferenceEquals(b1, b2))
            {
                return true;
            }
            // The casts keep this check from calling this operator again.
            if ((object)b1 == null || (object)b2 == null)
            {
                return false;
            }
            if (b1.MaterialId == b2.MaterialId
                && b1.BaseQty == b2.BaseQty
                && b1.BizDate == b2.BizDate
                && b1.BomId == b2.BomId
                && b1.AuxProId == b2.AuxProId
                && b1.MtoNo == b2.MtoNo)
            {
                return true;
            }
            return false;
        }

        public static bool operator !=(DimensionField b1, DimensionField b2)
        {
            return !(b1 == b2);
        }
        #endregion
    }
}
