/*
 * SQL filter field for lookups, which adds the looked-up field and its source column name to
 * SQLFilterField.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.CommonFilter
{
    [System.Serializable]
    public class SQLFilterLookUpField : SQLFilterField, IFilterLookUpField
    {
        #region IFilterLookUpField 成员

        public ILookUpField LookUpField { get; set; }

        public string SrcFieldName { get; set; }

        #endregion
    }
}
