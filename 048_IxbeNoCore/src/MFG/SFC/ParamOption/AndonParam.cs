/*
 * Carries state through the handling of an andon alert. This covers the context, the alert bill
 * and its number, the handler and receivers, the conclusion and next processor, the send outcomes,
 * and the workflow phases. Most members are plain settable properties. AlertBillMetadata is the
 * exception: it loads the SFC_AlertBill form metadata on first read and caches it.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using IxbeNo.Core.MFG.EnumConst;

namespace IxbeNo.Core.MFG.SFC.ParamOption
{
    public class AndonParam
    {
        public Context Context { get; set; }

        public List<DynamicObject> ReceiveIds { get; set; }

        public DynamicObject CurrentAlertBill { get; set; }

        public string CurrentAlertBillNo { get; set; }

        public long AlertId { get; set; }

        public long HandleId { get; set; }

        public string Conclusion { get; set; }

        public long AbnormalReason { get; set; }

        public DynamicObject NextProcessor { get; set; }

        public long LoginId { get; set; }

        public bool IsSuccess { get; set; }

        public string SendFailMessage { get; set; }

        public string SendErrorMessage { get; set; }

        public List<long> SendSuccessUsers { get; set; }

        /// <summary>
        /// Counterpart of SendSuccessUsers; neither list is created here, so both are null until
        /// assigned.
        /// </summary>
        public List<long> SendFaileUsers { get; set; }

        public string HandleType { get; set; }

        public bool ProxyHandle { get; set; }

        public long OriginalHandlerId { get; set; }

        public DynamicObject OriginalHandlerObj { set; get; }

        private FormMetadata _AlertBillMetadata;

        public FormMetadata AlertBillMetadata
        {
            get
            {
                // Context must be set before the first read, because the load uses it. Once the
                // metadata is cached, later changes to Context do not reload it.
                if (_AlertBillMetadata == null)
                {
                    _AlertBillMetadata = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "SFC_AlertBill", true);
                }
                return _AlertBillMetadata;
            }
        }

        /// <summary>
        /// 下一节点
        /// </summary>
        public Tuple<string,string> NextPhase { get; set; }

        /// <summary>
        /// 当前节点
        /// </summary>
        public string CurPhase { get; set; }
        /// <summary>
        /// 发送的信息
        /// </summary>
        public string SendMessage { get; set; }

        /// <summary>
        /// 延时时间
        /// </summary>
        public long DelayedMin { get; set; }

        /// <summary>
        /// 安灯工作流程所有节点
        /// </summary>
        public List<Tuple<string,string>> currentAllPhase { get; set; }
        
    }
}
