/*
 * Exposes a dynamic data row as typed start and end quantities, reading and writing through the
 * DataEntity indexer by field key. A missing (null) value reads as 0, so callers cannot tell an
 * empty field from an explicit zero.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.ENG
{
    public class BomLotBaseRowView : DynamicObjectView
    {
        public BomLotBaseRowView(DynamicObject obj) : base(obj)
        {
        }

        #region 常量

        /// <summary>
        /// Field keys used as indexer names on the wrapped row, so each must match the row's field
        /// names exactly.
        /// </summary>
        public const string FKEY_FENTITY = "FTreeEntity";
        public const string FKEY_FLOTBASEDQTY = "FBOMCHILDLOTBASEDQTY";
        public const string FKEY_EFFECTIVEDATE = "EffectiveDate";
        public const string FKEY_EXPIREEDATE = "ExpireDate";
        public const string FKEY_STARTQTY = "FSTARTQTY";
        public const string FKEY_ENDQTY = "FENDQTY";
        #endregion

        #region 属性

        public double StartQty
        {
            get
            {
                object tmpObj = DataEntity[FKEY_STARTQTY];
                if (tmpObj != null)
                {
                    return Convert.ToDouble(tmpObj);
                }
                return 0;
            }
            set
            {
                // Writes a double, whatever numeric type the field held before.
                DataEntity[FKEY_STARTQTY] = value;
            }
        }

        public double EndQty
        {
            get
            {
                // Same null-to-0 rule as StartQty, applied to the FENDQTY field.
                object tmpObj = DataEntity[FKEY_ENDQTY];
                if (tmpObj != null)
                {
                    return Convert.ToDouble(tmpObj);
                }
                return 0;
            }
            set
            {
                DataEntity[FKEY_ENDQTY] = value;
            }
        }
        #endregion
    }

}
