using System;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Core.Objects.BillUserParameter;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
	/// <summary>
	/// Per-user form parameter storage. Most members take a parameter object id plus an optional
	/// sKey defaulting to "", so one form can hold several parameter sets per user. Only members
	/// marked OperationContract are exposed through the WCF contract, and the rest are reachable
	/// only in-process.
	/// </summary>
	public interface IUserParameterService
	{
		/// <summary>
        /// 更新用户参数
		/// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void UpdateUserParameter(Context ctx, BusinessInfo info, string parameterObjId);
        
        /// <summary>
        /// 保存通用表单参数（PC端需要，可将Json序列化对象传进来，保存到服务器）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="parameterObjId"></param>
        /// <param name="sContent">序列化的Json字符串</param>
		void SaveFormParameter(Context ctx, string parameterObjId, string sContent);

        /// <summary>
        /// 保存通用表单参数设置（PC端参数设置保存）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="setting">表单参数设置对象</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void SaveFormParaSetting(Context ctx, FormParaSetting setting);

        /// <summary>
        /// 加载通用表单参数设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        FormParaSetting LoadFormParaSetting(Context ctx, string formId);
        
        /// <summary>
        /// 保存通用表单参数（适用于带布局的通用表单：RptParams）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="parameterObjId"></param>
        /// <param name="layoutId">布局号</param>
        /// <param name="sContent">序列化的Json字符串</param>
        void SaveFormParameter(Context ctx, string parameterObjId, string layoutId, string sContent);

        /// <summary>
        /// 加载通用表单参数（适用于带布局的通用表单：RptParams）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="parameterObjId"></param>
        /// <param name="layoutId">布局号</param>
        /// <returns>返回序列化的Json字符串</returns>
        string LoadFormParameter(Context ctx, string parameterObjId, string layoutId);

        /// <summary>
        /// 加载通用表单参数（兼容旧方法：不带布局的）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="parameterObjId"></param>
        /// <returns>返回序列化的Json字符串</returns>
        string LoadFormParameter(Context ctx, string parameterObjId);

		/// <summary>
		/// 载入用户参数
		/// </summary>
		/// <param name="info">单据业务对象对象</param>
		/// <param name="userId">用户内码</param>
		/// <param name="parameterObjId">单据内码</param>
		/// <param name="sKey">辅助参数Key</param>
		/// <returns>动态属性对象</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject Load(Context ctx, BusinessInfo info, Int64 userId, string parameterObjId, string sKey = "");

		/// <summary>
		/// 保存用户参数
		/// </summary>
		/// <param name="info">单据业务对象对象</param>
		/// <param name="obj">动态属性对象</param>
		/// <param name="userId">用户内码</param>
		/// <param name="parameterObjId">单据内码</param>
		/// <param name="sKey">辅助参数Key</param>
		/// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool Save(Context ctx, BusinessInfo info, DynamicObject obj, string parameterObjId, Int64 userId, string sKey = "");

        /// <summary>
        /// 保存用户参数
        /// </summary>
        /// <param name="info">单据业务对象对象</param>
        /// <param name="obj">动态属性对象</param>
        /// <param name="parameterObjId">单据内码</param>
        /// <param name="userId">用户内码</param>
        /// <param name="option">参数集合</param>
        /// <param name="sKey">辅助参数Key</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool Save(Context ctx, BusinessInfo info, DynamicObject obj, string parameterObjId, Int64 userId, OperateOption option, string sKey = "");

        /// <summary>
        /// 保存用户参数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="parameterObjId">单据内码</param>
        /// <param name="userId">用户内码</param>
        /// <param name="xml">动态属性xml</param>
        /// <param name="sKey">辅助参数Key</param>
        /// <param name="bFormatXml">是否优化XML。客户端调用时，已经优化过XML，由于Xml格式优化速度很慢，因此不再重新格式化</param>
        /// <returns></returns>
        bool Save(Context ctx, string parameterObjId, Int64 userId, string xml, string sKey = "", bool bFormatXml = true, string mainOrgId = "", bool isDapper = false);

        /// <summary>
        /// 清除所有用户参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="parameterObjId"></param>
        /// <param name="sKey"></param>
        /// <returns></returns>
        bool Clean(Context ctx, string parameterObjId, string sKey = "");

        /// <summary>
        /// 载入xml数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="parameterObjId">参数</param>
        /// <param name="userId">参数</param>
        /// <param name="sKey">辅助参数Key</param>
        /// <returns>xml格式的动态表单属性对象</returns>
        string Load(Context ctx, string parameterObjId, Int64 userId, string sKey = "", string mainOrgId = "");

        /// <summary>
        /// 载入XML数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="parameterObjId">参数</param>
        /// <param name="userId">参数</param>
        /// <param name="sKey">辅助参数Key</param>
        /// <returns>序列化为xml的字符串</returns>
        string LoadXml(Context ctx, string parameterObjId, Int64 userId, string sKey = "");

        /// <summary>
        /// 参数是否存在
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="parameterObjId"></param>
        /// <param name="userId"></param>
        /// <param name="sKey"></param>
        /// <returns></returns>
        bool IsExistsParameter(Context ctx, string parameterObjId, Int64 userId, string sKey);

        /// <summary>
        /// 根据ParameterObjId，ParameterName获取对应设置的参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="parameterObjId"></param>
        /// <param name="parameterName"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        object GetParamter(Context ctx, Int64 userId, string parameterObjId, string parameterName);

        /// <summary>
        /// 保存用户参数
        /// </summary>
        /// <param name="info">单据业务对象对象</param>
        /// <param name="obj">动态属性对象</param>
        /// <param name="parameterObjId">单据内码</param>
        /// <param name="sId"></param>
        /// <param name="userId">用户内码</param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        string Save(Context ctx, BusinessInfo info, DynamicObject obj, string parameterObjId, string sId, Int64 userId);

        /// <summary>
        /// 保存用户参数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="info">业务对象</param>
        /// <param name="obj">动态对象</param>
        /// <param name="parameterObjId">个性化ID</param>
        /// <param name="sId">交互ID</param>
        /// <param name="userId">用户ID</param>
        /// <param name="option">参数集合</param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        string Save(Context ctx, BusinessInfo info, DynamicObject obj, string parameterObjId, string sId, Int64 userId, OperateOption option);

        /// <summary>
        /// 载入用户参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject Load(Context ctx, string sId);

        /// <summary>
        /// 删除用户参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sId"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool Delete(Context ctx, string sId);

        /// <summary>
        /// 删除个性化参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="parameterObjId"></param>
        /// <param name="userId"></param>
        /// <param name="sKey"></param>
        void Delete(Context ctx, string parameterObjId, Int64 userId, string sKey = "");

        /// <summary>
        /// Deletes the parameters stored under this parameter object id and key for every user
        /// except those listed in withoutUserIds. Unlike the other Delete overload, it takes no
        /// default for sKey, so the key must always be passed explicitly.
        /// </summary>
        void Delete(Context ctx, string parameterObjId, string sKey, Int64[] withoutUserIds);

        /// <summary>
        /// 获取单据体上登录用户下一个操作的分录编号设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetNextEntrySchemeId(Context ctx, string formId);

        /// <summary>
        /// 更新单据体上登录用户下一个操作的分录编号设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="nextEntrySchemeId"></param>
        void UpdateNextEntrySchemeId(Context ctx, string formId, string nextEntrySchemeId);

        /// <summary>
        /// 批量获取单据体上某些用户下一个操作的分录编号设置
        ///     * 用索引FK_FPARAMETEROBJID2获取。
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId">单据编号，null或空字符串无效</param>
        /// <returns></returns>
        List<DynamicObject> BatchGetNextEntryScheme(Context ctx, string formId);

        /// <summary>
        /// 批量清理若干用户下一个操作的分录编号设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId">单据编号，null或空字符串无效</param>
        /// <param name="objs">用户当前编辑界面对象，null表示所有用户的对象</param>
        void BatchClearNextEntryScheme(Context ctx, string formId, List<DynamicObject> objs);

        /// <summary>
        /// 新增一条个性化记录，有此记录是为了表示，此个性化在cacheconfig的标记没有被进行曾用更新
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessInfo"></param>
        /// <param name="parameterObjId"></param>
        /// <param name="userId"></param>
        /// <param name="myParams"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool InsertNewUserParammter(Context ctx, BusinessInfo businessInfo, string parameterObjId, Int64 userId, Dictionary<string, Object> myParams);

        /// <summary>
        /// 清理缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="userId"></param>
        /// <param name="parameterObjId"></param>
        /// <param name="sKey"></param>
        void ClearCache(Context ctx, BusinessInfo info, Int64 userId, string parameterObjId, string sKey = "");

        /// <summary>
        /// 清理缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="parameterObjId"></param>
        /// <param name="userId"></param>
        /// <param name="sKey"></param>
        void ClearCache(Context ctx, string parameterObjId, Int64 userId, string sKey = "");

        /// <summary>
        /// 按key查询SPaaS的个性化参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="keys"></param>
        /// <returns></returns>
        DynamicObjectCollection QueryParametersByKey(Context ctx, List<string> keys);
	}
}
