/*
 * Describes one variable usable in warning message text: the field it reads, its entity and form,
 * and how to show it. Several getters fall back to fixed values when the entity key or name is
 * blank, which is how variables from report sources are told apart from entity fields.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Resource;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn.Message
{
    public class WarnMessageVeriable
    {
        private string entityName = string.Empty;
        public string FiledName { get; set; }
        private int m_filedType;
        public int FiledType
        {
            get { return m_filedType; }
            set { m_filedType = value; }
        }
        public bool IsNumericType
        {
            // True only for the two type codes 56 and 106; every other FiledType counts as
            // non-numeric.
            get { return FiledType == 56 || FiledType == 106; }
        }
        public bool m_isFSeq;
        public bool IsFSeq
        {
            get { return m_isFSeq; }
            set { m_isFSeq = value; }
        }
        private string entityKey = string.Empty;
        public bool IsReport
        {
            // Reads the raw field rather than EntityKey, because the EntityKey getter substitutes
            // "Report" and so is never blank.
            get { return string.IsNullOrWhiteSpace(entityKey); }
        }
        public bool IsBelongToWarnDataSource
        {
            // With no entity key set, this compares "Report" against "WS" and so returns true.
            get { return EntityKey != "WS"; }
        }
        public string EntityName
        {
            get { if (!string.IsNullOrWhiteSpace(entityName)) { return entityName; } return ResManager.LoadKDString("报表", "002024030021605", SubSystemType.BOS, new object[0]); }
            set { entityName = value; }
        }
        /// <summary>
        /// Example: FormName "Sale" with a blank entity name gives "Sale-" followed by the
        /// localized fallback text from EntityName.
        /// </summary>
        public string GroupName
        {
            get { return FormName + "-" + EntityName; }
        }
        public string FormName { get; set; }
        public string Key { get; set; }
        public string Name { get; set; }
        public string EntityKey
        {
            get { if (!string.IsNullOrWhiteSpace(entityKey)) { return entityKey; } return "Report"; }
            set { entityKey = value; }
        }
        public object ParticipantType { get; set; }
        public string SrcDisplayFieldName { get; set; }
        public bool IsBaseDataField
        {
            get
            {
                return !string.IsNullOrEmpty(SrcDisplayFieldName);
            }
        }
        public int EntityType { get; set; }
        public bool IsBillStatusField { get; set; }
        public virtual List<Metadata.StatusElement.StatusItem> StatusItems { get; set; }
        public Field Field { get; set; }
        public string FiledWidth { get; set; }
    }
}
