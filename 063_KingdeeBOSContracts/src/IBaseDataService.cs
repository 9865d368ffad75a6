using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Base.Object;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.PreInsertData.DataType;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 基础资料接口定义
    /// </summary>
    [RpcServiceError, ServiceContract]
    public interface IBaseDataService
    {
        /// <summary>
        /// 获取基础资料策略类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        string GetBaseDataPolicyType(Context ctx, string formId);

        /// <summary>
        /// 获取基础资料对象名称
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        string GetBaseDataTypeName(Context ctx, string formId);

        /// <summary>
        /// 获取指定基础资料的主键值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessInfo">基础资料元数据</param>
        /// <param name="masterId">解决方案：请使用GetBaseDataPkIdByNumber方法替换</param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        object GetBaseDataPkId(Context ctx, BusinessInfo businessInfo, string formId, object masterId, long userOrgId);

        /// <summary>
        /// 获取指定基础资料的主键值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="number"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        object GetBaseDataPkIdByNumber(Context ctx, string formId, string number, long userOrgId);

        /// <summary>
        /// 获取指定基础资料的主键值
        /// java平台originalmasterid是字符串类型，需新增传入string类型的接口
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="number"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        object GetBaseDataPkIdByNumber(Context ctx, string formId, string number, long userOrgId, string assistantPid);

        /// <summary>
        /// 缓存基础资料的主键值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="masterId"></param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void CacheBaseDataPkId(Context ctx, string formId, object masterId, long userOrgId, object pkId);

        /// <summary>
        /// 获取指定基础资料的被引用信息
        /// 参照影响设计 第三版:功能描述2.2中检查方法一
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseDataFromId"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        BaseDataRefResult[] GetBaseDataRefInfo(Context ctx, string baseDataFromId, object[] ids, Type pkType, List<ObjectTypeRef> exceptItems = null);

        /// <summary>
        /// 获取指定基础资料的被引用信息
        /// 参照影响设计 第三版:功能描述2.2中检查方法一
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseDataFromId"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        List<BaseDataRefResult> CheckBaseDataRefInfo(Context ctx, string baseDataFromId, object[] ids, Type pkType, List<ObjectTypeRef> exceptItems = null,int resultCount=-1);

        /// <summary>
        /// 获取指定基础资料的被引用信息
        /// 参照影响设计 第三版:功能描述2.2中检查方法二
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseDataFromId"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        List<BaseDataRefResult> CheckBaseDataRefInfo(Context ctx, string baseDataFromId, object[] ids, Type pkType, int mode, List<ObjectTypeRef> refList,int resultCount);

        /// <summary>
        /// 获取指定基础资料的被引用信息
        /// 参照影响设计 第三版:功能描述2.1中方法二
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseDataFromId"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        List<BaseDataRefResult> GetBaseDataRefList(Context ctx, string baseDataFromId, object[] ids, Type pkType, List<ObjectTypeRef> exceptItems = null,int resultCount=-1);

        /// <summary>
        /// 获取指定基础资料的被引用信息
        /// 参照影响设计 第三版:功能描述2.2中方法三
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseDataFromId"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        List<BaseDataRefResult> GetBaseDataRefList(Context ctx, string baseDataFromId, object[] ids, Type pkType, int mode, List<ObjectTypeRef> refList,int resultCount);

        /// <summary>
        /// 获取被引用类型列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseDataFromId"></param>
        /// <returns></returns>
        List<BaseDataRefItem> GetBaseDataRefItem(Context ctx, string baseDataFromId, List<ObjectTypeRef> exceptItems = null);

        /// <summary>
        /// 获取被引用类型列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseDataFromId"></param>
        /// <returns></returns>
        List<BaseDataRefItem> GetBaseDataRefItem(Context ctx, string baseDataFromId, List<ObjectTypeRef> exceptItems, bool isInherit);

        /// <summary>
        /// 获取被引用类型列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseDataFromId"></param>
        /// <returns></returns>
        List<BaseDataRefItem> GetBaseDataRefItem(Context ctx, string baseDataFromId, int mode, List<ObjectTypeRef> refList,bool isInherit);


        /// <summary>
        /// 根据被引用类型列表获取引用类型列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseDataFromId"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        List<BaseDataRefResult> GetBaseDataRefResultList(Context ctx, string baseDataFromId, BaseDataRefItem item, object[] ids, Type pkType,int resultCount);

        /// <summary>
        /// 根据被引用类型列表获取引用类型列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseDataFromId"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        List<BaseDataRefResult> GetDataRefList(Context ctx, string baseDataFromId, BaseDataRefItem item, object[] ids,int resultCount);
    }
}
