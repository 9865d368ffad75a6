/*
 * Holds four settable values as simple properties on an operation parameter: a form id, a bill id,
 * a print-template switch and a print type. It has no logic of its own.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.StatusElement
{
    /// <summary>
    /// 打印与模板关系映射(需要与PdfResource文件同步)
    /// </summary>
    [Serializable]
	[DataEntityType]
    public class ExportPdfItem : OperationParameter
    {
        public ExportPdfItem()
        {}

		[SimpleProperty]
		public String FormId
		{ get; set; }
		[SimpleProperty]
		public String BillId
		{ get; set; }
		[SimpleProperty]
		public bool IsEnablePrintTemplate
		{ get; set; }
		[SimpleProperty]
		public String PrintType
		{ get; set; }
    }
}
