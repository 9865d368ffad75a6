/*
 * Declares the CVP service contract: every member takes a Context first, and only the members
 * marked OperationContract are published through WCF, each with ServiceFault as its declared fault
 * type. Members without that attribute are not part of the WCF contract, so they can be reached
 * only through an in-process implementation.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Core.Cvp;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts.Cvp
{
    /// <summary>
    /// CVP服务
    /// </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface ICvpService
    {
        /// <summary>
        /// Returns only a success flag, so a failed save gives the caller no detail unless the
        /// implementation raises a ServiceFault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool SaveCvpInfo(Context ctx, CvpCreateSetting para);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        CvpInfo GetCvpInfoByField(Context ctx, Field field);

        /// <summary>
        /// The record is selected by the string fid alone; the boolean result tells whether the
        /// refresh succeeded.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool RefreshRoot(Context ctx, string fid);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        CvpActivateView GetCvpActivateView(Context ctx, CvpActivateViewPara para);

        /// <summary>
        /// ProcessCvpActivate, UpgradeCvpActivate and GetProcessDataCountByForms all take
        /// CvpActivateProcessPara, so one parameter object can be built and passed to each of them.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        CvpActivateResult ProcessCvpActivate(Context ctx, CvpActivateProcessPara para);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        CvpCreateTaskResult CreateCvpTasks(Context ctx, CvpCreateTaskPara para);

        /// <summary>
        /// CancelCvpTask and ReStartCvpTask each address a single task by its int id and report
        /// their outcome as an int rather than a bool.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int CancelCvpTask(Context ctx, int taskId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int ReStartCvpTask(Context ctx, int taskId);

        /// <summary>
        /// Takes several task ids but returns one int, so the progress of all listed tasks comes
        /// back as a single value rather than one per task.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int GetCvpsProgress(Context ctx, List<int> taskIds);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        CvpWhiteListView GetCvpWhiteListView(Context ctx);

        /// <summary>
        /// The whitelist is read and written as one whole CvpWhiteListView; CreateCvpWhiteList and
        /// DeleteCvpWhiteList take the same type.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool SaveCvpWhiteListView(Context ctx, CvpWhiteListView para);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        CvpActivateResult UpgradeCvpActivate(Context ctx, CvpActivateProcessPara para);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<CvpProcessDataStatics> GetProcessDataCountByForms(Context ctx, CvpActivateProcessPara para);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        CvpActivateResult CreateCvpWhiteList(Context ctx, CvpWhiteListView para);

        /// <summary>
        /// Unlike CreateCvpWhiteList, which takes the same argument, this member has no
        /// OperationContract and cannot be called remotely.
        /// </summary>
        CvpActivateResult DeleteCvpWhiteList(Context ctx, CvpWhiteListView para);

        /// <summary>
        /// DeCvp and EnCvp are both keyed by fid and map one string to another; neither is exposed
        /// through WCF.
        /// </summary>
        string DeCvp(Context ctx, string fid, string cvpText);
        string EnCvp(Context ctx, string fid, string data);
        
        /// <summary>
        /// 创建加密配置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="cvpSetting">加密配置参数</param>
        /// <returns></returns>
        bool CreateCvpSetting(Context ctx, CvpCreateSetting cvpSetting);
        
        /// <summary>
        /// 判断加密配置是否存在
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fid">加密配置及其历史记录FID</param>
        /// <returns></returns>
        bool IsCvpSettingExists(Context ctx, string fid);

        /// <summary>
        /// 初始化CVP配置-包括主表、主表历史数据、子表、子表历史数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="initPara"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        CvpInitResult InitCvpInfoAndHisDatas(Context ctx, CvpInitPara initPara);


        /// <summary>
        /// 当主从表关系字段为外键时，获取外键关系关联表信息及关联表关系字段名的表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        CvpTableRelation GetCvpRelationFieldsTable(Context ctx, string tableName, List<string> fieldNames);

        /// <summary>
        /// 创建加解密脚本参数对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableName"></param>
        /// <param name="fieldName"></param>
        /// <param name="paraName"></param>
        /// <param name="dbType"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        SqlParam CreateCvpSqlParam(Context ctx, string tableName, string fieldName, string paraName, KDDbType dbType, string value);
    }
}
