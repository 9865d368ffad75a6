/*
 * Client proxy for bill number repair. It builds the repair map table, builds a repair table for
 * one form and rule pair, and clears a form's auto-repair cache, each through one remote call
 * whose result is returned directly.
 */
using System;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.BillCodeRule
{
    public class BillNoRepairServiceProxy : BaseServiceProxy
    {
				public BillNoRepairServiceProxy()
				{
					  // Xml format, compression and a 20-minute timeout apply to calls from this
					  // instance. TimeSpan(0, 20, 0) means 0 hours, 20 minutes and 0 seconds.
					  Format = MessageFormats.Xml;
            Compressed = true;
            TimeOut = new TimeSpan(0, 20, 0);
				}
 
        /// <summary>
        /// 获取服务名称
        /// </summary>
        protected override string ServiceName
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.BillCodeRule.BillNoRepairService";
            }
        }

        public bool BuildBillNoRepairMapTable()
        {
            return ExecuteService<bool>("BuildBillNoRepairMapTable");
        }

        public string BuildBillNoRepairTable(string formId, string ruleId)
        {
            return ExecuteService<string>("BuildBillNoRepairTable", formId, ruleId);
        }

        public bool RemoveFormIsAutoRepairCache(string formId)
        {
            return ExecuteService<bool>("RemoveFormIsAutoRepairCache", formId);
        }
    }
}
