/*
 * Holds both the query and the result for finding cancellable tasks. The caller picks a lookup
 * mode by calling GetByBill, GetByProcessInstance or GetByAssign, which set GetCancelAssignsType
 * and the matching key. None of these calls clears keys left by an earlier one. Results go into
 * ProcInstCanCancelAssigns as CancelAssignsProcessInstance entries, each carrying its
 * CancelAssignsActivityInstance entries. The lists are created with their objects and have no
 * setter, so callers add to them and they are never null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow.Models.ServiceArgs
{
    public class GetCancelAssignsArgs
    {
        /// <summary>
        /// Sets the mode to ByBillId with form and primary key. Only these methods can set the
        /// mode, FormId and PKValue.
        /// </summary>
        public void GetByBill(string formId, string pkValue)
        {
            this.GetCancelAssignsType = GetCancelAssignsType.ByBillId;
            this.FormId = formId;
            this.PKValue = pkValue;
        }

        /// <summary>
        /// ProcessInstanceId also has a public setter, so it can change without changing the mode.
        /// </summary>
        public void GetByProcessInstance(string procInstId)
        {
            this.GetCancelAssignsType = GetCancelAssignsType.ByProcessInstance;
            this.ProcessInstanceId = procInstId;
        }

        /// <summary>
        /// Sets the ByAssign mode. ActivityInstanceId is separate and must be set directly if
        /// needed.
        /// </summary>
        public void GetByAssign(string assignId)
        {
            this.GetCancelAssignsType = GetCancelAssignsType.ByAssign;
            this.AssignId = assignId;
        }

        /// <summary>
        /// 获取可撤销任务类型，适用场景（用单据Id查询还是用流程实例Id查询）
        /// </summary>
        public GetCancelAssignsType GetCancelAssignsType { get; private set; }

        /// <summary>
        /// 业务对象
        /// </summary>
        public string FormId { get; private set; }
        
        /// <summary>
        /// 单据PK值
        /// </summary>
        public string PKValue { get; private set; }

        /// <summary>
        /// 流程实例Id
        /// </summary>
        public string ProcessInstanceId { set; get; }

        /// <summary>
        /// 当前操作的任务Id
        /// </summary>
        public string AssignId { get; private set; }

        /// <summary>
        /// 当前任务对应的环节实例Id
        /// </summary>
        public string ActivityInstanceId { set; get; }

        /// <summary>
        /// 当不进行撤销时，说明时不能撤销的原因
        /// </summary>
        public string Message { set; get; }

        /// <summary>
        /// 可撤销流程实例对象列表，里面包含可撤销环节实例对象
        /// </summary>
        public List<CancelAssignsProcessInstance> ProcInstCanCancelAssigns
        {
            get
            {
                return this._procInstCanCancelAssigns;
            }
        }
        private List<CancelAssignsProcessInstance> _procInstCanCancelAssigns = new List<CancelAssignsProcessInstance>();
    }

    public class CancelAssignsProcessInstance
    {
        private string _number;
        private string _billNo;
        private List<CancelAssignsActivityInstance> _activityInstanceList = new List<CancelAssignsActivityInstance>();

        /// <summary>
        /// The instance id can only be given here; its setter is private.
        /// </summary>
        public CancelAssignsProcessInstance(string procInstId)
        {
            this.ProcessInstanceId = procInstId;
        }

        /// <summary>
        /// 流程任务实例Id
        /// </summary>
        public string ProcessInstanceId { get; private set; }

        /// <summary>
        /// 流程模板Id
        /// </summary>
        public long TemplateId { set; get; }

        /// <summary>
        /// 流程子模板Id
        /// </summary>
        public long TemplateDetailId { set; get; }

        /// <summary>
        /// 流程定义版本Id
        /// </summary>
        public string VersionId { set; get; }

        /// <summary>
        /// 流程所属组织Id
        /// </summary>
        public long OrgId { set; get; }

        /// <summary>
        /// 流程发起人Id
        /// </summary>
        public long OriginatorId { set; get; }
        
        /// <summary>
        /// 流程单据Id
        /// </summary>
        public string FormId { set; get; }

        /// <summary>
        /// 流程单据主键值
        /// </summary>
        public string KeyValue { set; get; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string Number
        {
            get
            {
                return this._number;
            }
            // Setting Number also recomputes BillNo. The value is split on '_' and every part
            // except the last is rejoined with '_'. Example: "PO_001_3" gives BillNo "PO_001".
            set
            {
                this._number = value;
                // Cleared first, so a number with no underscore (for example "PO001") leaves
                // BillNo empty rather than holding a previous value.
                this._billNo = "";
                string[] tmpArray = this._number.Split('_');
                // Two or more parts means at least one underscore. For example, "A_" splits into
                // "A" and "", which gives BillNo "A".
                if (tmpArray.Length >= 2)
                {
                    var list = new List<string>(tmpArray.Length - 1);
                    for (int i = 0; i < tmpArray.Length - 1; i++)
                    {
                        list.Add(tmpArray[i]);
                    }
                    this._billNo = string.Join("_", list);
                }
            }
        }
        
        /// <summary>
        /// 流程任务实例编号的前置字符串，通常来源于单据编号
        /// </summary>
        public string BillNo
        {
            // Read-only. It is derived only by the Number setter, so it stays null until Number is
            // assigned.
            get { return this._billNo; }
        }

        /// <summary>
        /// 该流程任务实例是否可以撤销（通过撤销引擎执行项确定，并根据撤销操作Key确定废弃任务的处理方式）
        /// </summary>
        public bool CanAbortInstance { set; get; }

        /// <summary>
        /// 如果不可以撤销，说明原因
        /// </summary>
        public string Message { set; get; }

        /// <summary>
        /// 当查询到可撤销的环节实例时，保存到此列表中
        /// </summary>
        public List<CancelAssignsActivityInstance> ActivityInstances
        {
            get
            {
                return this._activityInstanceList;
            }
        }
    }

    public class CancelAssignsActivityInstance
    {
        /// <summary>
        /// 环节Id
        /// </summary>
        public int ActivityId { set; get; }

        /// <summary>
        /// 环节名称
        /// </summary>
        public string ActivityName { set; get; }

        /// <summary>
        /// 环节实例Id
        /// </summary>
        public string ActivityInstanceId { set; get; }

        /// <summary>
        /// 该环节实例中正在等待当前处理人处理的任务Id
        /// </summary>
        public string AssignId { set; get; }

        /// <summary>
        /// 当前环节处理人是否可以撤销自己待办的任务
        /// </summary>
        public bool CanCancel { set; get; }

        /// <summary>
        /// 当自己可撤销时，返回撤销操作类型key
        /// </summary>
        public string CancelOperationKey { set; get; }

        /// <summary>
        /// 当自己不可撤销时，返回原因
        /// </summary>
        public string Message { set; get; }

        /// <summary>
        /// 当前环节实例等待的任务是由另一个环节实例激活时，另一个环节实例的任务将被废弃。
        /// </summary>
        public List<string> DiscardedActivityInstanceIds
        {
            // Getter only, backed by a list created with the object. Callers add ids to it rather
            // than replace it.
            get
            {
                return this._discardedActivityInstanceIds;
            }
        }
        private List<string> _discardedActivityInstanceIds = new List<string>();
    }
}
