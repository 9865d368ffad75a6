/*
 * Groups merge fields into rows. Each row holds one field collection and an index, and rows are
 * kept in a list type.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.DataEntity
{
    [Serializable]
    public class KDRichEditMergeRow
    {
        public KDRichEditMergeFieldCollection FieldCollection { get; set; }
        public int RowIndex { get; set; }
        public KDRichEditMergeRow()
        {
            this.RowIndex = 0;
        }
        /// <summary>
        /// RowIndex is not set here and keeps the int default of 0.
        /// </summary>
        public KDRichEditMergeRow(KDRichEditMergeFieldCollection fields)
        {
            FieldCollection = fields;
        }
    }
    public class KDRichEditMergeFieldCollection : List<KDRichEditMergeFieldInfo> {
        /// <summary>
        /// This Add hides List.Add rather than overriding it, so calls through a List reference
        /// bypass it. Either way, the field is appended.
        /// </summary>
        public void Add(KDRichEditMergeFieldInfo field) {
            base.Add(field);
        }
    }
    public class KDRichEditMergeRowCollection : List<KDRichEditMergeRow>
    {
    }
}
