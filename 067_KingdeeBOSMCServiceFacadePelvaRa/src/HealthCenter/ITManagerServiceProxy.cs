/*
 * Client proxy for the IT manager health-check service. Each public method packs its arguments
 * into an object array in parameter order. It hands that array to the inherited ExecuteService
 * together with an operation name string, and returns the typed reply. The service name is kept in
 * one static field that both ServiceName and OnSetServiceName read, so the two always agree.
 * Repairs come in two forms: a blocking form that returns results, and an async form that returns
 * an int.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudHealthCenter.Detection;

namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa.HealthCenter
{
    public class ITManagerServiceProxy : RouterServiceProxy
    {
        private static string _ServiceName = "Kingdee.BOS.MC.ServiceFacade.ServicesStub.HealthCenter.ITManagerService";

        protected override string ServiceName
        {
            get
            {
                return _ServiceName;
            }
        }

        protected override void OnSetServiceName()
        {
            this.serviceName = _ServiceName;
        }

        /// <summary>
        /// isRefresh defaults to false, so a call with no argument sends false. The operation name
        /// string, not the C# method name, selects the operation that runs.
        /// </summary>
        public ResultInfo<ITLightAppDetectionResult> GetLightAppDetectionResult(bool isRefresh = false)
        {
            return base.ExecuteService<ResultInfo<ITLightAppDetectionResult>>("GetLightAppDetectionResult", new Object[] { isRefresh });
        }

        public ResultInfo<SystemRepairResult> RepairSystemDetectionItems(string[] itemCodes, int clientType)
        {
            return base.ExecuteService<ResultInfo<SystemRepairResult>>("RepairSystemDetectionItems", new Object[] { itemCodes, clientType });
        }

        public ResultInfo<ItemRepairResult> RepairHostDetectionItem(string hostId, string itemCode)
        {
            return base.ExecuteService<ResultInfo<ItemRepairResult>>("RepairHostDetectionItem", new Object[] { hostId, itemCode });
        }

        public ResultInfo<List<ItemRepairResult>> RepairHostDetectionItems(string hostId, string[] itemCodes)
        {
            return base.ExecuteService<ResultInfo<List<ItemRepairResult>>>("RepairHostDetectionItems", new Object[] { hostId, itemCodes });
        }

        /// <summary>
        /// Returns an int instead of repair results. GetAsyncRepairDetectionItemsResult takes a
        /// value of that same int type.
        /// </summary>
        public int AsyncRepairHostDetectionItems(string hostId, string[] itemCodes)
        {
            return base.ExecuteService<int>("AsyncRepairHostDetectionItems", new Object[] { hostId, itemCodes });
        }

        /// <summary>
        /// Unlike RepairSystemDetectionItems, clientType has a default here: when the caller omits
        /// it, 1 is sent.
        /// </summary>
        public int AsyncRepairSystemDetectionItems(string[] itemCodes, int clientType = 1)
        {
            return base.ExecuteService<int>("AsyncRepairSystemDetectionItems", new Object[] { itemCodes, clientType });
        }

        /// <summary>
        /// Takes an int handle, the type that both Async repair methods return, and answers with a
        /// SystemRepairResult wrapped in ResultInfo.
        /// </summary>
        public ResultInfo<SystemRepairResult> GetAsyncRepairDetectionItemsResult(int hanlder)
        {
            return base.ExecuteService<ResultInfo<SystemRepairResult>>("GetAsyncRepairDetectionItemsResult", new Object[] { hanlder });
        }
    }
}
