/*
 * Carries the three inputs for creating a new form from an existing one: the source form's
 * metadata, the new form id and the new form's localized name.
 */
using System;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Report.PivotReport;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Metadata.FieldElement;


namespace Kingdee.BOS.Core.Metadata
{
    [Serializable]
    public class CreateNewFormParameter
    {
        /// <summary>
        /// 取数来源单据的元数据
        /// </summary>
        public FormMetadata SourceFormMetadata { get; set; }

        /// <summary>
        /// 新单据标识
        /// </summary>
        public string NewFormId { get; set; }

        /// <summary>
        /// 新单据名称
        /// </summary>
        public LocaleValue NewFormName { get; set; }

        /// <summary>
        /// Stores the values as given, with no null or format checks.
        /// </summary>
        public CreateNewFormParameter(FormMetadata sourceFormMetadata, string newFormId, LocaleValue newFormName)
        {
            this.SourceFormMetadata = sourceFormMetadata;
            this.NewFormId = newFormId;
            this.NewFormName = newFormName;
        }
    }
}
