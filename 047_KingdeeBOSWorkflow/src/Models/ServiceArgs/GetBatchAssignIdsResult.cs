/*
 * Groups assignments into batches that can be handled together. AddAssign puts each
 * BatchAssignItem into the first BatchAssign whose EqualsBatch accepts it, or starts a new batch
 * with that item. An item joins a batch only if its AllowBatchDeal is true and its version id,
 * activity id and form id match the batch's. BatchAssignComparer sorts batches so the largest come
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Workflow.Models.ServiceArgs
{
    public class GetBatchAssignIdsResult
    {
        public GetBatchAssignIdsResult()
        {
            this.BatchAssignList = new List<BatchAssign>();
        }

        public List<BatchAssign> BatchAssignList { set; get; }

        /// <summary>
        /// Returns true on both paths. Example: items A(v1, 3, F, allowed) and B(V1, 3, F, allowed)
        /// share one batch, because version ids compare case-insensitively. Item C(v1, 3, F, not
        /// allowed) starts its own batch.
        /// </summary>
        public bool AddAssign(BatchAssignItem item)
        {
            BatchAssign batch = this.BatchAssignList.FirstOrDefault<BatchAssign>(p => p.EqualsBatch(item));
            if (batch != null)
            {
                batch.Assigns.Add(item);
                return true;
            }
            else
            {
                batch = new BatchAssign(item);
                this.BatchAssignList.Add(batch);
                return true;
            }
        }
    }

    public class BatchAssign
    {
        /// <summary>
        /// The batch key (version, activity, form) is copied from the first item. A batch started
        /// by a non-batchable item can still take later batchable items that match it, because
        /// EqualsBatch checks only the incoming item's flag.
        /// </summary>
        public BatchAssign(BatchAssignItem item)
        {
            this.Assigns = new List<BatchAssignItem>();
            this.Assigns.Add(item);
            this.VersionId = item.VersionId;
            this.ActivityId = item.ActivityId;
            this.FormId = item.FormId;
        }

        public bool HadDeal { set; get; }

        public List<BatchAssignItem> Assigns { set; get; }

        public string VersionId { set; get; }

        public string FormId { set; get; }

        public int ActivityId { set; get; }

        public bool IsShowSignature { set; get; }

        public bool IsMobileEsignature { set; get; }

        /// <summary>
        /// Text is built from the first item plus the item count. The constructor guarantees that
        /// first item.
        /// </summary>
        public string Description
        {
            get
            {
                string result = "";
                BatchAssignItem temp = this.Assigns[0];
                result = string.Format(ResManager.LoadKDString("{0}_{1}_{2} (共{3}条任务)", "002531030017281", SubSystemType.WF, new object[0]),
                    temp.ProcessName, temp.VersionCode, temp.ActivityName, this.Assigns.Count);
                return result;
            }
        }

        public bool EqualsBatch(BatchAssignItem item)
        {
            // An item that does not allow batch handling never matches, so AddAssign always gives
            // it a new batch.
            if (!item.AllowBatchDeal)
            {
                return false;
            }
            else if (!StringUtils.EqualsIgnoreCase(this.VersionId, item.VersionId))
            {
                return false;
            }
            else if(this.ActivityId != item.ActivityId)
            {
                return false;
            }
            else if(this.FormId != item.FormId)
            {
                return false;
            }
            return true;
        }
    }

    public class BatchAssignItem
    {
        /// <summary>
        /// Only these four values are set here. FormId stays null unless assigned, and FormId takes
        /// part in batch matching.
        /// </summary>
        public BatchAssignItem(string assignId, string versionId, int activityId, bool allowBatchDeal)
        {
            this.AssignId = assignId;
            this.VersionId = versionId;
            this.ActivityId = activityId;
            this.AllowBatchDeal = allowBatchDeal;
        }

        public string AssignId { set; get; }

        public int ProcessType { set; get; }

        public string FormId { set; get; }

        public string VersionId { set; get; } //工作流版本ID

        public string VersionCode { set; get; }

        public string ProcessName { set; get; }

        public int ActivityId { set; get; }//环节ID

        public string ActivityName { set; get; }//环节名

        public bool AllowBatchDeal { set; get; }

        public string Title { set; get; }

        public string ProcInstNumber { set; get; }
    }

    public class BatchAssignComparer : IComparer<BatchAssign>
    {
        /// <summary>
        /// Larger batches sort first. Equal counts return 0, and List.Sort is not stable, so
        /// batches of equal size may come out in any order.
        /// </summary>
        public int Compare(BatchAssign x, BatchAssign y)
        {
            if (x.Assigns.Count == y.Assigns.Count)
            {
                return 0;
            }
            else if (x.Assigns.Count > y.Assigns.Count)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }
    }
}
