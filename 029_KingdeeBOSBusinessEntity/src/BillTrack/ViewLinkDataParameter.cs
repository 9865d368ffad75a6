/*
 * Carries the input for a linked-data lookup: the bill built from a form id, flow instances
 * grouped under string keys, and the lookup direction.
 */
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.BillTrack
{
    public class ViewLinkDataParameter
    {
        /// <summary>
        /// DownSearch and UpSearch are aliases with the same values 0 and 1, so they compare equal
        /// to Down and Up.
        /// </summary>
        public enum Enum_LookUpType { Down = 0, Up = 1, /* 移动端下查、上查 */ DownSearch = Down, UpSearch = Up };
        public ViewLinkDataBillInfo BillInfo { get; set; }
        public Dictionary<string, List<BusinessFlowInstance>> Instances { get; set; }
        public Enum_LookUpType LookUpType { get; set; }
        public ViewLinkDataParameter(string formId, Enum_LookUpType lookUpType = Enum_LookUpType.Down)
        {
            this.BillInfo = new ViewLinkDataBillInfo(formId);
            this.Instances = new Dictionary<string, List<BusinessFlowInstance>>();
            this.LookUpType = lookUpType;
        }
    }
}
