/*
 * Groups link-data rows under one form id; the constructor gives Rows an empty list, so callers
 * can add rows at once.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.BillTrack
{
    public class ViewLinkDataBillInfo
    {
        public string FormId { get; set; }

        public List<ViewLinkDataRowInfo> Rows { get; set; }

        public ViewLinkDataBillInfo(string formId)
        {
            this.FormId = formId;
            this.Rows = new List<ViewLinkDataRowInfo>();
        }
    }
}
