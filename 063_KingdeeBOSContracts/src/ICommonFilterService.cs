/*
 * Declares the WCF contract for saved filter schemes: reading filter metadata, listing a form's
 * schemes, reading, saving, updating, deleting and publishing one scheme, changing its auto-filter
 * flag and order, and reading a display limit. Every operation declares ServiceFault as its fault
 * type. GetSchemeData's cache attribute names schemeID as a key argument. The save, delete and
 * update operations list GetSchemeList and GetSchemeData in RelationUpdateSetting, which ties
 * those writes to the two cached reads.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
	[ServiceContract]
	[RpcServiceError]
	public interface ICommonFilterService
	{
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        FilterMetaData GetFilterMetaData(Context ctx, string filter);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<SchemeEntity> GetSchemeList(Context ctx, string formID);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        [RpcServiceCache(Key2ArgName="schemeID")]
        SchemeEntity GetSchemeData(Context ctx, string schemeID);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        [RpcServiceCache(RelationUpdateSetting="GetSchemeList,GetSchemeData")]
        string SaveScheme(Context ctx, SchemeEntity scheme);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        [RpcServiceCache(RelationUpdateSetting = "GetSchemeList,GetSchemeData")]
        bool DeleteScheme(Context ctx, string schemeID);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        [RpcServiceCache(RelationUpdateSetting = "GetSchemeList,GetSchemeData")]
        string UpdateScheme(Context ctx, SchemeEntity scheme);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdateSchemeAutoFilterIn(Context ctx, string formID, string schemeId, bool bAutoFilterIn);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdateFilterSchemeSeq(Context ctx, string strFormId, string strSchemeId);

        /// <summary>
        /// IsH5DataCard defaults to false when a caller omits it.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void PublishScheme(Context ctx, SchemeEntity schemeEntity, bool IsH5DataCard = false);

        /// <summary>
        /// Unlike every other operation in this contract, this one takes no Context.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int GetMaxSchemeShowCount();
	}
}
