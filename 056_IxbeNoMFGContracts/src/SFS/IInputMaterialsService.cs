using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using IxbeNo.MFG.SFS.Common.Core.DTO;
using IxbeNo.MFG.SFS.Common.Core.ParamValue.SFSReplateMaterial;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.SFS
{
    /// <summary>
    /// 物料接口服务
    /// </summary>
    public interface IInputMaterialsService
    {
        /// <summary>
        /// 通过物料SN获取批次号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialSNs"></param>
        /// <param name="materialType">领变退类型-领料403,变更目标物料SFSCommon.MATERIALTYPE_REPLACEMATERIALS 退料SFSCommon.MATERIALTYPE_RETURN_MATERIAL </param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, string> GetTrackNumberBySns(Context ctx, List<string> materialSNs, string materialType);

        /// <summary>
        /// 附带生成时否过滤
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialSNs"></param>
        /// <param name="materialType"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, string> GetTrackNumberBySns(Context ctx, List<string> materialSNs, string materialType, bool flag);

        /// <summary>
        /// 通过物料ID,获取物料动态对象集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mtrlIds"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetMaterialDym(Context ctx, List<long> mtrlIds);

        /// <summary>
        /// 通过物料SN 获取投料必录信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialSNs"></param>
        /// <param name="materialType"> 领变退类型-领料403,变更目标物料SFSCommon.MATERIALTYPE_REPLACEMATERIALS 退料SFSCommon.MATERIALTYPE_RETURN_MATERIAL </param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<InputMaterialInfoDTO> GetInputMaterialInfoBySns(Context ctx, List<string> materialSNs, string materialType);

        /// <summary>
        /// 通过子件序列号 追踪号 工序ID 返回是否被替代
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="serialNo"></param>
        /// <param name="trackNo"></param>
        /// <param name="opSeqId"></param>
        /// <returns></returns>
        [OperationContract]
        [System.Obsolete("已废弃")]
        [FaultContract(typeof(ServiceFault))]
        bool IsInputMaterialIsSubstituted(Context ctx, string serialNo, string trackNo, long opSeqId);

        /// <summary>
        /// 通过生产订单 追踪号 序列件 返回有效的领变退类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialSNs"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<Dictionary<string, string>> GetEffectiveMaterialType(Context ctx, List<string> materialSNs);

        /// <summary>
        /// 根据成品物料序列号查生产订单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialSNIds"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<long, long> GetMoByPrdMaterialSN(Context ctx, List<long> materialSNIds);

        /// <summary>
        /// 是否成品物料序列号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="serialId"></param>
        /// <param name="serialNo"></param>
        /// <returns></returns>
        bool IsPrdSerial(Context ctx, long serialId, string serialNo);

        /// <summary>
        /// 返回结果：提示消息内容
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="trackNumber"></param>
        /// <param name="listData"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string HandleInputMaterialWithoutMO(Context ctx, string trackNumber, List<InputMaterial> listData);
    }
}
