/*
 * Plain holder of settable string, decimal and long properties that callers fill and read; it has
 * no logic or validation, so each value arrives exactly as it was set.
 */
using Kingdee.BOS.Core.DynamicForm;

namespace IxbeNo.FIN.Core.TALBERIO
{
    public class TALBERIOParameData
    {
        public string SalOderNo { get; set; }

        public string Customer { get; set; }

        public string NotifyUrl { get; set; }

        public string OrgCode { get; set; }

        public decimal Amount { get; set; }

        public long ExpireTimeout { get; set; }

        public string Openid { get; set; }

        public string AppId { get; set; }

        public string Remarks { get; set; }
        public long OrgId { get; set; }
    }
}
