/*
 * Holds one running activity of a process instance. It works out its incoming lines by matching
 * stored line ids against the line list of the process version, then gathers those lines' custom
 * conditions.
 */
using Kingdee.BOS.Workflow.Interface;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow.Model
{
    public class WfActivityInstance : IActivityInstance
    {
        public string ActivityInstanceId { get; set; }
        public int ActivityDefineId { get; set; }
        public IProcessInstance ProcessInstance { get; set; }
        public LocaleValue ActivityName { get; set; }
        public List<int> PreviousLineIds { get; set; }
        /// <summary>
        /// Rebuilt on every read. Returns an empty list when the process instance, its version,
        /// that version's line list or the id list is null.
        /// </summary>
        public List<ILineDefine> PreviousLines
        {
            get
            {
                var lines = new List<ILineDefine>();
                if (this.ProcessInstance != null && this.PreviousLineIds != null)
                {
                    var pv = this.ProcessInstance.VersionDefine;
                    if (pv != null && pv.LineList != null)
                        lines = pv.LineList.Where(i => this.PreviousLineIds.Contains(i.LineDefineId)).ToList();
                }
                return lines;
            }
        }
        public List<ICustomizeCondition> PreviousCustomizeConditions
        {
            // Flattens the condition lists of all matched lines in line order, so each matched
            // line must carry a non-null condition list.
            get { return this.PreviousLines.SelectMany(i => i.CustomizeConditionList).ToList(); }
        }
        public IDictionary<string, int> HistoryActivityIds { get; set; }

        /// <summary> 接收方实例集 </summary>
        public IEnumerable<IReceiverInstance> ReceiverList { get; set; }

        /// <summary> 当前接收方实例 </summary>
        public IReceiverInstance CurrentReceiver { get; set; }
    }
}
