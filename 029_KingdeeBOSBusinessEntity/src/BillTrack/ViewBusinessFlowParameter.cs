/*
 * Plain parameter holders: a bill entry pairs a form id with its row list, and the flow parameter
 * groups flow ids, one such bill and a list of flow instances.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.BillTrack
{
    public class ViewBusinessFlowBillInfo
    {
        public string FormId { get; set; }
        public List<ViewBusinessFlowRowInfo> Rows { get; set; }

        public ViewBusinessFlowBillInfo(string formId)
        {
            this.FormId = formId;
            this.Rows = new List<ViewBusinessFlowRowInfo>();
        }
    }
    public class ViewBusinessFlowParameter
    {
        public List<string> FlowIds { get; set; }
        public ViewBusinessFlowBillInfo BillInfo { get; set; }
        public List<BusinessFlow.BusinessFlowInstance> Instances { get; set; }
        public bool IsRootForceFormId { get; set; }
        /// <summary>
        /// Both lists start empty, but BillInfo stays null until a caller assigns it;
        /// IsRootForceFormId starts false.
        /// </summary>
        public ViewBusinessFlowParameter()
        {
            this.FlowIds = new List<string>();
            this.Instances = new List<BusinessFlow.BusinessFlowInstance>();
            IsRootForceFormId = false;
        }
    }
}
