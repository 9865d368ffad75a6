/*
 * Plain data holders for one warning-rule run and its detail rows. The run keeps its details in
 * ExecuteResultDetail, and each detail carries an Id as well as its own DetailId. Executor,
 * ReceiverId and SenderId are ints, while the other ids are strings.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.RealTimeWarn
{
    public class WarnExecuteResult
    {
        public string Id { get; set; }
        public string BillNo { get; set; }
        public string Name { get; set; }
        public string ObjectTypeId { get; set; }
        public DateTime ExecuteTime { get; set; }
        public string ExecuteStatus { get; set; }
        public int  Executor { get; set; }
        public string ExecuteInfo { get; set; }

        /// <summary>
        /// This list has no initializer, so it is null until assigned.
        /// </summary>
        public List<WarnExecuteRstDetail> ExecuteResultDetail { get; set; }
    }

    public class WarnExecuteRstDetail
    {
        public string DetailId { get; set; }
        public string Id { get; set; }
        public string RuleId { get; set; }
        public string MessageChannel { get; set; }
        public string WarnLevel { get; set; }
        public string SendStatus { get; set; }
        public int ReceiverId { get; set; }
        public DateTime ReceiveTime { get; set; }
        public int SenderId { get; set; }
        public string Description { get; set; }
    }
}
